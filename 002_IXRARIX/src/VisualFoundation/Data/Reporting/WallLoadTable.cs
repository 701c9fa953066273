/*
 * Reports member loads on plain walls. It uses MemberLoadTable for columns and rows and supplies
 * only the title, the "Wall" heading and a match rule.
 */
using IXRARIX.Data.Report;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data.Loads;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Table listing the load in member elements of a project.
    /// </summary>
    class WallLoadTable : MemberLoadTable
    {
        public const string TitleString = "Wall Loads";
        
        public WallLoadTable()
            : base("Wall Loads", "Wall")
        { }

        public override ReportTable CloneDefault()
        {
            return new WallLoadTable();
        }

        protected override bool Matches(Member m)
        {
            // Wall-source members that are compound walls are excluded, so only ordinary walls
            // match.
            return m.Source == MemberSource.Wall && !(m is CompoundWall);
        }
    }
}

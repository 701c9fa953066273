/*
 * Reports member loads whose member comes from a grade beam. It reuses all columns and row
 * generation from MemberLoadTable and supplies only its title, the "Grade Beam" heading and the
 * match rule.
 */
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Engineering;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Table to list the grade beam loads
    /// </summary>
    class GradeBeamLoadTable : MemberLoadTable
    {
        public const string TitleString = "Grade Beam Loads";
        
        public GradeBeamLoadTable()
            : base("Grade Beam Loads", "Grade Beam")
        { }

        public override ReportTable CloneDefault()
        {
            return new GradeBeamLoadTable();
        }

        protected override bool Matches(Member m)
        {
            return m.Source == MemberSource.GradeBeam;
        }
    }
}

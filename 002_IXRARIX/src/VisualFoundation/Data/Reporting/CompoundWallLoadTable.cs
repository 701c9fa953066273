/*
 * Reuses MemberLoadTable under the title "Wall Group Loads", passing "Wall Group" to its base and
 * keeping only members that are CompoundWall instances.
 */
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
  class CompoundWallLoadTable : MemberLoadTable
  {
    public const string TitleString = "Wall Group Loads";

		public CompoundWallLoadTable()
			: base(TitleString, "Wall Group")
    {
    }

    public override ReportTable CloneDefault()
    {
      return new CompoundWallLoadTable();
    }

    protected override bool Matches(Member m)
    {
      return m is CompoundWall;
    }
  }
}

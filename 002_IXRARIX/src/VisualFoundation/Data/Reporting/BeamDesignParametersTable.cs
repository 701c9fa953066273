/*
 * Builds the report table of design parameters for concrete grade beams. The constructor defines
 * fourteen columns, and GenerateTable walks the report's design grade beams, adding one row per
 * beam with cells filled in the same order as those columns. Reinforcement cells put the bar text
 * above the longitudinal Fy, and paired start/end settings share one cell split by a colon. The
 * table counts as available when the project has any design members, and for every design view and
 * reinforcing pattern.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Design;

using DataType = System.Type;
using CustomUnit = IXRARIX.Core.Units.ETUnit;
using TypeGrid = System.Collections.Generic.List<System.Collections.Generic.List<System.Type>>;
using IXRARIX.Core.Units;
using System;
using IXRARIX.Core.Geometry;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
	public class BeamDesignParametersTable : BaseReportTable
	{
		public const string TitleString = "Beam Design Parameters";
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public BeamDesignParametersTable() : base(TitleString, TableGroup.Design, false)
		{
			AddTableColumn("Beam");
			AddTableColumn("Long. Fy", CustomUnit.STRESS_UNIT);
			AddTableColumn("Top \nReinforcement");
			AddTableColumn("Bottom \nReinforcement");
			AddTableColumn("Side \nReinforcement");
			AddTableColumn("Shear \nReinforcement");
			AddTableColumn("Cover");
			AddTableColumn("Checks Disabled?", false);
			AddTableColumn("Check Level", false);
			AddTableColumn("Column Width \n(Start : End)", false);
			AddTableColumn("Shear \"@ d\" from \n(Start : End)", false);
			AddTableColumn("Specification", false);
			AddTableColumn("High Seismic?", false);
			AddTableColumn("Overstrength?", false);
			ResetTableDefaults();
			ExtremeFilter = ExtremeFilter.ShowAllDefault;
		}

		public override ReportTable CloneDefault()
		{
			BeamDesignParametersTable toReturn = new BeamDesignParametersTable();
			return toReturn;
		}

		public override string Description
		{
			get
			{
				return @"Displays the Design Parameters for the project's concrete beams.";
			}
		}

		public override DataType DataType { get { return typeof(GradeBeam); } }

		/// <summary>
		/// Availability is judged from project.Design.DesignMembers, not from the report's
		/// DesignGradeBeams that GenerateTable walks.
		/// </summary>
		public override bool IsAvailableForProject(IReadOnlyProject project) => project.Design.DesignMembers.Any();

		public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern) => true;
		
		/// <summary>
		/// With testOnly set, this returns true at the first beam without adding a row, and with no
		/// beams it returns false in either mode. Otherwise each beam gets one row, and the running
		/// index i must step through the cells in the constructor's column order, or values land
		/// under the wrong heading.
		/// </summary>
		protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
		{
			bool toReturn = false;
			foreach(var designMember in report.DesignGradeBeams)
			{
				if(testOnly)
				{
					return true;
				}
				toReturn = true;
				var newRow = AddRow(designMember);
				int i = 0;
				newRow.AddCell(i++, designMember.Name);
				newRow.AddCell(i++, designMember.ConcreteBeamParams.Reinforcement.Fy);
				newRow.AddCell(i++, MainBarText(designMember.ConcreteBeamParams.Reinforcement, bottom:false));
				newRow.AddCell(i++, MainBarText(designMember.ConcreteBeamParams.Reinforcement, bottom:true));
				newRow.AddCell(i++, SideBarText(designMember.ConcreteBeamParams.Reinforcement));
				newRow.AddCell(i++, designMember.ConcreteBeamParams.Stirrups.SizeDisplay + " \n" + designMember.ConcreteBeamParams.Stirrups.SpacingDisplayWithBreaks);
				newRow.AddCell(i++, designMember.ConcreteBeamParams.Cover.TextWithBreaks ?? "");
				newRow.AddCell(i++, YesOrNo(designMember.DisableChecks));
				newRow.AddCell(i++, designMember.ConcreteBeamParams.CheckLevel.DisplayName());
				// Start and end framing sizes are formatted without units and joined as start :
				// end, with the small length unit written once at the end, e.g. 12 : 14 followed
				// by the unit.
				newRow.AddCell(i++, Unit.show(CustomUnit.LENGTH_SMALL_UNIT, designMember.ConcreteBeamParams.FramingSizeAtStart, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) + " : " +
					Unit.show(CustomUnit.LENGTH_SMALL_UNIT, designMember.ConcreteBeamParams.FramingSizeAtEnd, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) + " " + Unit.showUnit(CustomUnit.LENGTH_SMALL_UNIT));
				// Each flag becomes Yes or No, giving e.g. Yes : No when shear is ignored from the
				// start to d but not from d to the end.
				newRow.AddCell(i++, YesOrNo(designMember.ConcreteBeamParams.IgnoreShearFromStartToD) + " : " +
					YesOrNo(designMember.ConcreteBeamParams.IgnoreShearFromDToEnd));
				newRow.AddCell(i++, designMember.ConcreteBeamParams.CodeType.Name());
				newRow.AddCell(i++, YesOrNo(designMember.ConcreteBeamParams.HighSeismic));
				newRow.AddCell(i++, YesOrNo(designMember.ConcreteBeamParams.UseSeismicOverstrength));
			}
			return toReturn;
		}

		private static string MainBarText(BeamReinforcement reinf, bool bottom) => AddFy(reinf.TextWithBreaks(bottom), reinf.Fy);
		private static string SideBarText(BeamReinforcement reinf)
		{
			var sideBars = reinf.BarSet(BeamBarLocation.Side);
			// The Fy line goes through MapIf with the condition that the side bar set has bars, so
			// a beam without side bars shows only the bar text.
			return sideBars.Text(false).MapIf(sideBars.Count > 0, v => AddFy(v, reinf.Fy));
		}

		private static string AddFy(string input, double fy) => input + "\n" + Unit.ShowWithUnit(fy, CustomUnit.STRESS_UNIT);

		internal static string YesOrNo(bool b) => b ? "Yes" : "No";
	}
}

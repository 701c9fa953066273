/*
 * Writes a single text cell summarising whether each design check passes against the preferred
 * success limit. It goes through the stability items, piles, soil bearing, punching groups, slab
 * flexure and shear, and beam members. Each available check adds one line, usually with the worst
 * unity shown to two decimals. A section with no data is omitted, except slab flexure and shear,
 * which print an explicit "No ... checks" line when plates exist. The table is offered only when
 * the project has plate checks.
 */
using System;
using System.Linq;
using IXRARIX.Design.Members;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Stability;

using IXRARIX.Core.Units;
using IXRARIX.Data.Report;


namespace IXRARIX.VisualFoundation.Data.Reporting
{
	internal class DesignSummaryTable : BaseReportTable
	{
		public const string TitleString = "Design Summary";

		public DesignSummaryTable() : base("Design Summary", global::IXRARIX.Data.Report.TableGroup.Design, false)
		{
			this.AddTableColumn("Design Summary", true, false);
			this.ResetTableDefaults();
			this.ShowColumnHeaders = false;
		}

		public override string Description
		{
			get
			{
				return "Displays a summary of the model elements in this foundation.";
			}
		}

		public override global::IXRARIX.Data.Report.ReportTable CloneDefault()
		{
			return new DesignSummaryTable();
		}

		public override global::System.Type DataType
		{
			get
			{
				return typeof(IReadOnlyReport);
			}
		}

		/// <summary>
		/// Without a project the method returns false, even in test mode, because the testOnly
		/// shortcut sits inside the null check.
		/// </summary>
		protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
		{
			bool result = false;
			if (report.Project != null)
			{
				double unityLimit = 0.0;
				IReadOnlyProject project = report.Project;
				if (testOnly)
				{
					return true;
				}
				global::IXRARIX.Data.Report.TableRow tableRow = base.AddRow(null);
				int num = 0;
				string text = "";
				// Every OK/No decision below compares against this limit with <=, so a unity
				// exactly at the limit reads "Yes".
				unityLimit = DesignParameters.GetPreferedSuccessLimit();
				foreach (IStabilityItem item in project.Stability)
				{
					// Stability items that are not StabilityResult contribute only their text,
					// with no pass/fail or unity.
					StabilityResult stabilityResult = item as StabilityResult;
					if (stabilityResult != null)
					{
						double num2 = stabilityResult.WorstUnity;
						text = text + "     " + item.Text + " OK? " + ((num2 <= unityLimit) ? "Yes" : "No") + "  (unity = " + Unit.show(ETUnit.UNITLESS_UNIT, num2, ETUnitFormat.FIXED_UNIT, 2, ETShowUnit.NO_UNIT) + ")\n";
					}
					else
					{
						text = text + "     " + item.Text + "\n";
					}
				}
				// Piles without a check are filtered out first, so Max runs only when at least one
				// checked pile remains.
				DesignPile[] array = (from p in project.Design.DesignPiles
				where p.Check != null
				select p).ToArray<DesignPile>();
				if (array.Any<DesignPile>())
				{
					double num3 = (from dp in array
					select dp.Check.WorstCaseUnity).Max();
					text = text + "     Piles OK? " + ((num3 <= unityLimit) ? "Yes" : "No") + "  (unity = " + Unit.show(ETUnit.UNITLESS_UNIT, num3, ETUnitFormat.FIXED_UNIT, 2, ETShowUnit.NO_UNIT) + ")\n";
				}
				if (project.Design.BearingChecks.HasChecks)
				{
					double maxUnity = project.Design.BearingChecks.MaxUnity;
					text = text + "     Soil Bearing OK? " + ((maxUnity <= unityLimit) ? "Yes" : "No") + "  (unity = " + Unit.show(ETUnit.UNITLESS_UNIT, maxUnity, ETUnitFormat.FIXED_UNIT, 2, ETShowUnit.NO_UNIT) + ")\n";
				}
				if (project.Design.DesignPunchingGroups.Any<DesignPunchingGroup>())
				{
					double num4 = (from dp in project.Design.DesignPunchingGroups
					select dp.Check.WorstCaseUnity).Max();
					text = text + "     Punching OK? " + ((num4 <= unityLimit) ? "Yes" : "No") + "  (unity = " + Unit.show(ETUnit.UNITLESS_UNIT, num4, ETUnitFormat.FIXED_UNIT, 2, ETShowUnit.NO_UNIT) + ")\n";
				}
				if (project.Design.DesignPlates.Any<DesignPlate>())
				{
					// The Any guards keep Max from running on an empty sequence when plates exist
					// but have no flexure or shear checks.
					if (project.Design.DesignPlates.Any((DesignPlate dp) => dp.Check.FlexureChecks.Any<PlateFlexureCheck>()))
					{
						double num5 = (from dp in project.Design.DesignPlates
						from fc in dp.Check.FlexureChecks
						select fc).Max((PlateFlexureCheck fc) => fc.Unity);
						text = text + "     Slab Flexure OK? " + ((num5 <= unityLimit) ? "Yes" : "No") + "  (unity = " + Unit.show(ETUnit.UNITLESS_UNIT, num5, ETUnitFormat.FIXED_UNIT, 2, ETShowUnit.NO_UNIT) + ")\n";
					}
					else
					{
						text += "     No slab flexure checks\n";
					}
					if (project.Design.DesignPlates.Any((DesignPlate dp) => dp.Check.ShearChecks.Any<PlateShearCheck>()))
					{
						double num6 = (from dp in project.Design.DesignPlates
						from fc in dp.Check.ShearChecks
						select fc).Max((PlateShearCheck fc) => fc.Unity);
						text = text + "     Slab Shear OK? " + ((num6 <= unityLimit) ? "Yes" : "No") + "  (unity = " + Unit.show(ETUnit.UNITLESS_UNIT, num6, ETUnitFormat.FIXED_UNIT, 2, ETShowUnit.NO_UNIT) + ")\n";
					}
					else
					{
						text += "     No slab shear checks\n";
					}
				}
				if (project.Design.HaveMemberChecks)
				{
					// Beam design shows only Yes/No, with no unity value; members without a check
					// are ignored, and it reads "No" as soon as one member exceeds the limit.
					text = text + "     Beam Design OK? " + (project.Design.DesignMembers.Any((DesignMember m) => m.Check != null && m.Check.WorstUnity > unityLimit) ? "No" : "Yes") + "\n";
				}
				// All lines go into the single column as one newline-separated string.
				tableRow.AddCell(num++, text, "");
				result = true;
			}
			return result;
		}

		public override bool IsAvailableForProject(IReadOnlyProject project)
		{
			return project.Design.HavePlateChecks;
		}
	}
}

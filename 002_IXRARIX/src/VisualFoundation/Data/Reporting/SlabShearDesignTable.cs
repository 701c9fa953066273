/*
 * Reports one shear row per design plate: the plate's shear check with the highest unity among
 * those whose result case tag the report shows. Checks builds a lazy query that pairs each plate
 * with that maximum and drops plates with no visible check. GenerateTable adds rows from this
 * query and then calls Any on it, so the query is evaluated a second time. Rows are keyed to the
 * underlying Plate, while the cell values come from the chosen PlateShearCheck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
  public class SlabShearDesignTable : BaseReportTable
  {
    public const string TitleString = "Shear Design";

    public SlabShearDesignTable()
      : base(TitleString, TableGroup.Design, true)
    {
      AddTableColumn("Plate", true);
      AddTableColumn("Location");
      AddTableColumn("Result Case", true);
      AddTableColumn("Direction", true);
      AddTableColumn("d", ETUnit.LENGTH_SMALL_UNIT);
      AddTableColumn("Vu", ETUnit.LINEAR_FORCE_UNIT, true);
      AddTableColumn("ϕVc", ETUnit.LINEAR_FORCE_UNIT, true);
      AddTableColumn("Unity Check", ETUnit.UNITLESS_UNIT, true, true);
      AddTableColumn("Details", true);

      ResetTableDefaults();

      ExtremeFilter = ExtremeFilter.UnityDefault;
    }

    public override string Description
    {
      get
      {
        return "Displays one row per plate with shear design results.";
      }
    }

    public override ReportTable CloneDefault()
    {
      return new SlabShearDesignTable();
    }

    public override Type DataType
    {
      get { return typeof(Plate); }
    }

    protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
    {
      // Lazy query; it is enumerated once for the rows and again by Any.
      IEnumerable<Check> checks = Checks(report);

      if (!testOnly)
      {
        foreach (Check check in checks)
          AddRow(check.Plate, check.Max!);
      }

      return checks.Any();
    }

    /// <summary>
    /// Writes nine cells in column order for the single governing check of a plate.
    /// </summary>
    private void AddRow(DesignPlate plate, PlateShearCheck sc)
    {
      //Name, Location, Result Case, Direction, d, Vu, PhiVn, Unity Check, Details
      TableRow row = AddRow(plate.Plate);
      int column = 0;
      row.AddCell(column++, plate.Plate.Name); //Name
      row.AddCell(column++, sc.Point.PrintXY());
      row.AddCell(column++, sc.Combination);
      // A check that is not in the X direction is printed as "Y".
      row.AddCell(column++, sc.IsXDirection ? "X" : "Y");
      row.AddCell(column++, sc.Depth);
      row.AddCell(column++, sc.Vu);
      row.AddCell(column++, sc.PhiVn);
      row.AddCell(column++, sc.Unity);
      row.AddCell(column++, DisplayDetails.Display((from d in sc.Details select d.Display)));
    }

    /// <summary>
    /// Pairs a design plate with its governing visible shear check.
    /// </summary>
    private class Check
    {
      public Check(DesignPlate plate, PlateShearCheck max)
      {
        Plate = plate;
        Max = max; //May be null
      }

      public DesignPlate Plate { get; }
      public PlateShearCheck? Max { get; }
    }

    //Find check with highest unity value that is in visible result case
    private static IEnumerable<Check> Checks(IProgramTextReport report)
    {
      // The let clause computes the maximum once per plate, and the same value is used for both
      // the null test and the new Check.
      return from plate in report.DesignPlates
             let max = MaxOrNull(plate, report)
             where max != null
             select new Check(plate, max);
    }

    private static PlateShearCheck? MaxOrNull(DesignPlate plate, IProgramTextReport report)
    {
      return MaxOrNull(VisibleShearChecks(plate, report));
    }

    private static PlateShearCheck? MaxOrNull(IEnumerable<PlateShearCheck> checks)
    {
      // With no visible checks the plate gets null and is dropped from the table.
      if (!checks.Any())
        return null;
      // For example, unities of 0.4, 0.9 and 0.7 select the 0.9 check.
      return checks.MaxBy(c => c.Unity);
    }

    private static IEnumerable<PlateShearCheck> VisibleShearChecks(DesignPlate plate, IProgramTextReport report)
    {
      return plate.Check.ShearChecks.Where(c => CaseIsVisible(c, report));
    }

    private static bool CaseIsVisible(PlateShearCheck check, IProgramTextReport report)
    {
      // Visibility is decided by the check's result case tag.
      return report.ShowResultCase(check.ResultCaseTag);
    }

    public override bool IsAvailableForProject(IReadOnlyProject project)
    {
      // Any design plate makes the table available, even if the plate has no shear checks.
      return project.Design.DesignPlates.Any();
    }

    public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern)
    {
      // Offered only for the shear factor design view.
      return designType == DesignViewResult.ShearFactor;
    }
  }
}

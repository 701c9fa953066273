/*
 * Builds a report table of soil bearing results, one row per plate corner for each bearing design
 * set whose combination the report shows. The constructor defines seven columns, resets the table
 * defaults, then replaces the extreme filter with a copy of the unity default that has
 * ShowAllExtremes turned off. GenerateTable walks the report's plates against the filtered sets
 * and reads location, demand and unity by plate ID and corner index. Capacity is one value per
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
  public class BearingDesignTable : BaseReportTable
  {
    public const string TitleString = "Soil Bearing Capacity";

    public BearingDesignTable()
      : base(TitleString, TableGroup.Design, true)
    {
      AddTableColumn("Plate", true);
      AddTableColumn("Combination Name", true);
      AddTableColumn("Effective Equation");
      AddTableColumn("Location", true);
      AddTableColumn("Demand", ETUnit.PRESSURE_UNIT, true);
      AddTableColumn("Capacity", ETUnit.PRESSURE_UNIT, true);
      AddTableColumn("Unity", ETUnit.UNITLESS_UNIT, true, true);

      // Runs after the full column list is defined.
      ResetTableDefaults();

      // The change is made on a builder taken from UnityDefault, and a new immutable filter is
      // assigned, so UnityDefault itself is not edited.
      var copy = ExtremeFilter.UnityDefault.ToBuilder();
      copy.ShowAllExtremes = false;
      ExtremeFilter = copy.ToImmutable();
    }

    public override ReportTable CloneDefault()
    {
      return new BearingDesignTable();
    }

    public override string Description
    {
      get
      {
        return "Displays one row per plate, result case, and location with soil bearing design results.";
      }
    }

    public override Type DataType
    {
      get { return typeof(Plate); }
    }

    protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
    {
      var added = false;
      //Plates
      foreach (var plate in report.Plates)
      {
        foreach (BearingDesignSet set in Sets(report) )
        {
          // In test mode the answer is true once any plate meets any visible set; the plate's
          // corner count is not looked at.
          if (testOnly)
            return true; //Found one for this plate
          // One row per corner: a plate with 4 corners and 2 visible sets gives 8 rows.
          for (int c = 0; c < plate.CornerCount; c++)
          {
            TableRow row = AddRow(plate);
            int column = 0;
            row.AddCell(column++, plate.Name);                  //Plate
            row.AddCell(column++, set.Combo.CombinationName);   //Combination Name
            row.AddCell(column++, set.Combo.EffectiveEquation); //Effective Equation
            row.AddCell(column++, set.Location(plate.ID, c).PrintXY());     //Location
            row.AddCell(column++, set.Demand(plate.ID, c));     //Demand
            // Capacity is read from the set alone, so it repeats on every plate and corner row of
            // that set.
            row.AddCell(column++, set.Capacity);                //Capacity
            row.AddCell(column++, set.Unity(plate.ID, c));      //Unity
            added = true;
          }
        }
      }

      return added;
    }

    private IEnumerable<BearingDesignSet> Sets(IProgramTextReport report)
    {
      // The Where is lazy, so the filter runs again for each plate in the outer loop.
      return report.Project.Design.BearingChecks.Sets
                   .Where(x => report.ShowResultCase(x.Combo.CombinationName));
    }

    public override bool IsAvailableForProject(IReadOnlyProject project)
    {
      // Availability depends only on the project having bearing checks, not on which result cases
      // a report shows.
      return project.Design.BearingChecks.HasChecks;
    }

    public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern)
    {
      return designType == DesignViewResult.BearingUnity;
    }
  }
}

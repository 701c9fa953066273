/*
 * Lists non-uniform area loads, one row per load in each service case the report supplies.
 * GenerateTable asks the report for each case's area loads, skips any with Uniform pressure type,
 * and writes eleven cells in the same order as the eleven columns added in the constructor.
 * IsAvailableForProject applies the same non-uniform test across all of the project's service
 * cases, without the report's own case filtering.
 */
using System;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
  class LinearAreaLoadTable : BaseReportTable
  {
    public const string TitleString = "Area Linear Loads";

    public LinearAreaLoadTable()
      : base(TitleString, TableGroup.Loads, true)
    {
      AddTableColumn("Service Case", true);
      AddTableColumn("Center", true);
      AddTableColumn("Type", true);
      AddTableColumn("Direction", true);
      AddTableColumn("Start", ETUnit.LENGTH_LARGE_UNIT, true);
      AddTableColumn("End", ETUnit.LENGTH_LARGE_UNIT, true);
      AddTableColumn("Start Pressure", ETUnit.PRESSURE_UNIT, true);
      AddTableColumn("End Pressure", ETUnit.PRESSURE_UNIT, true);
      AddTableColumn("Moment X", ETUnit.MOMENT_UNIT, true);
      AddTableColumn("Moment Y", ETUnit.MOMENT_UNIT, true);
      AddTableColumn("Load Area", ETUnit.AREA_LARGE_UNIT, true);

      ResetTableDefaults();
    }

    public override string Description
    {
      get
      {
        return "Displays one row area linear load in each reported load case, with input information.";
      }
    }

    public override ReportTable CloneDefault()
    {
      return new LinearAreaLoadTable();
    }

    public override Type DataType
    {
      get { return typeof(AreaLoad); }
    }

    protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
    {
      var added = false;
      //One row for each load in each visible case
      foreach (ServiceCase serviceCase in report.ServiceCases)
      {
        foreach (AreaLoad areaLoad in report.AreaLoads(serviceCase))
        {
          // Uniform loads are left out; only loads whose pressure varies across the area get a
          // row.
          if (areaLoad.PressureLoadType != AreaLoad.PressureType.Uniform)
          {
            //Write the row
            added = true;
            // added is set before the test-mode exit, so it is true whenever a row would have been
            // written.
            if (testOnly)
              return true;

            TableRow row = AddRow(areaLoad);
            int column = 0;
            row.AddCell(column++, serviceCase.Name); //Service Case
            row.AddCell(column++, areaLoad.Center.PrintXY()); //Center
            row.AddCell(column++, areaLoad.Type.ToString()); //Type
            // Every non-uniform type other than LinearX is labelled "Linear in Y".
            if (areaLoad.PressureLoadType == AreaLoad.PressureType.LinearX)
              row.AddCell(column++, "Linear in X"); //Direction
            else row.AddCell(column++, "Linear in Y");
            // Cells are placed by the running column index, so their order must match the
            // AddTableColumn order; Start and End use the large length unit of those columns.
            row.AddCell(column++, areaLoad.Start); //Start
            row.AddCell(column++, areaLoad.End);   //End
            row.AddCell(column++, areaLoad.StartPressure); //Start Pressure
            row.AddCell(column++, areaLoad.EndPressure);  //End Pressure
            row.AddCell(column++, areaLoad.Mx); //Moment X
            row.AddCell(column++, areaLoad.My); //Moment Y
            row.AddCell(column++, areaLoad.LoadArea); //Load Area
          }
        }
      }

      return added;
    }

    public override bool IsAvailableForProject(IReadOnlyProject project)
    {
      // Checks every load of every service case in the project, so the table can be offered even
      // when a particular report hides all matching cases.
      return project.ServiceCases.Any(sc => sc.AreaLoads.Any(al => al.PressureLoadType != AreaLoad.PressureType.Uniform));
    }
  }
}

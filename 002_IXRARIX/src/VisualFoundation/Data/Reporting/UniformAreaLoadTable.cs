/*
 * Lists area loads whose pressure type is Uniform, with one row per such load in each of the
 * report's service cases. Each row shows slab, case, pressure, moments, center, load type and load
 * area. Rows are filled by an incrementing column index in the order of the eight declared
 * columns. Availability is checked on the project's service cases, while rows come from the
 * report's area loads for each case.
 */
using System;
using System.Linq;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Table to list the Area Loads on the element with Type Uniform-Pressure load type.
    /// </summary>
    class UniformAreaLoadTable : BaseReportTable
    {
        public const string TitleString = "Area Uniform Loads";
        
        public UniformAreaLoadTable()
            : base(TitleString, TableGroup.Loads, true)
        {
            AddTableColumn("Slab", true);
            AddTableColumn("Service Case", true);
            AddTableColumn("Uniform Pressure", ETUnit.PRESSURE_UNIT, true);
            AddTableColumn("Moment-X", ETUnit.MOMENT_UNIT, true);
            AddTableColumn("Moment-Y", ETUnit.MOMENT_UNIT, true);
            AddTableColumn("Center", true);
            AddTableColumn("Type", true);
            AddTableColumn("Load Area", ETUnit.AREA_LARGE_UNIT, true);
            ResetTableDefaults();
        }

        public override string Description
        {
            get 
            {
                return "Displays one row area uniform load in each reported load case, with input information.";
            }
        }

        public override ReportTable CloneDefault()
        {
            return new UniformAreaLoadTable();
        }

        public override Type DataType
        {
            get 
            {
                return typeof(AreaLoad);
            }
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool found = false;
            
            // Iterate through all Service cases and its area loads
            foreach (ServiceCase sc in report.ServiceCases)
            {
                // The report supplies the area loads per service case, so a load listed under
                // several cases yields one row per case.
                foreach (AreaLoad al in report.AreaLoads(sc))
                {
                    // Add a new row to table if this area load satisfies the condition
                    if(al.PressureLoadType == IXRARIX.VisualFoundation.Data.Loads.AreaLoad.PressureType.Uniform)
                    {
                        found = true;

                        if (testOnly)
                            return true;

                        TableRow row = AddRow(al);

                        int col = 0;
                        // The slab name is shown only for area-specific loads that have an area
                        // attached. Any other load type, or a missing area, shows "N.A.".
                        if (al.Type == Loads.AreaLoad.AreaLoadType.AreaSpecificLoad && al.Area != null)
                            row.AddCell(col++, al.Area.Name);
                        else
                            row.AddCell(col++, "N.A.");
                        row.AddCell(col++, sc.Name);
                        // The start pressure fills the Uniform Pressure column.
                        row.AddCell(col++, al.StartPressure);
                        row.AddCell(col++, al.Mx);
                        row.AddCell(col++, al.My);
                        // A load without a center shows "N.A." instead of printed coordinates.
                        if (al.Center != null)
                            row.AddCell(col++, al.Center.Print() );
                        else
                            row.AddCell(col++, "N.A.");

                        // The type label is looked up in AreaLoadTypeName by the load's type.
                        row.AddCell(col++, al.AreaLoadTypeName[al.Type]);
                        row.AddCell(col++, al.LoadArea); 
                    }
                }
            }

            return found;
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            // Return true if some service case has an area load with uniform pressure.
            return project.ServiceCases.Any(sc => sc.AreaLoads.Any(al => al.PressureLoadType == AreaLoad.PressureType.Uniform));
        }
    }
}

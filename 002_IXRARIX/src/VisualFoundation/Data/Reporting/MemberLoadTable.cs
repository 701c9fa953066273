/*
 * Shared base for tables that list loads on members. Each table has one row per member load per
 * service case, showing the member name, the case and five resultant components. Subclasses only
 * provide a title, an object heading and Matches, which decides which members belong in the table.
 * Both availability and row generation filter through Matches.
 */
using System;
using System.Linq;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Table to list the Loads on members
    /// </summary>
    abstract class MemberLoadTable : BaseReportTable
    {
        private readonly string description;

        protected MemberLoadTable(string title, string objectHeading)
            : base(title, TableGroup.Loads, true)
        {
            // The heading is lower-cased into the description, so "Grade Beam" gives "one row per
            // grade beam load".
            description = "Displays one row per " + objectHeading.ToLower() + " load in each reported load case, with input information."; ;
            
            AddTableColumn(objectHeading, true);
            AddTableColumn("Service Case", true);
            AddTableColumn("Sliding X", ETUnit.FORCE_UNIT, true);
            AddTableColumn("Sliding Y", ETUnit.FORCE_UNIT, true);
            AddTableColumn("Axial", ETUnit.FORCE_UNIT, true);
            AddTableColumn("Moment X", ETUnit.MOMENT_UNIT, true);
            AddTableColumn("Moment Y", ETUnit.MOMENT_UNIT, true); 

            ResetTableDefaults();
        }

        public override string Description
        {
            get 
            {
                return description;
            }
        }

        public override Type DataType
        {
            get 
            {
                return typeof(MemberLoad);
            }
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            // The table is available when any service case in the project has at least one load on
            // a matching member. This is checked on the project rather than on a particular
            // report.
            return project.ServiceCases.Any(sc => sc.MemberLoads.Any(ml => Matches(ml.Element)));
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool found = false;

            foreach (ServiceCase sc in report.ServiceCases)
            {
                foreach (MemberLoad ld in sc.MemberLoads)
                {
                    Member m = ld.Element;
                    // Loads with no member, members of another kind and members the report does
                    // not show are skipped. found is set before the test-mode exit, so that exit
                    // reports true.
                    if (m != null && Matches(m) && report.Show(m))
                    {
                        found = true;

                        if (testOnly)
                            return true;

                        TableRow row = AddRow(ld);

                        int col = 0;
                        row.AddCell(col++, m.Name);
                        row.AddCell(col++, sc.Name);
                        // The five cells take the load's resultant along global X, Y and Z and
                        // about X and Y. These match the Sliding X, Sliding Y, Axial, Moment X and
                        // Moment Y columns in that order.
                        row.AddCell(col++, ld.Resultant(GlobalDOF.DX));
                        row.AddCell(col++, ld.Resultant(GlobalDOF.DY));
                        row.AddCell(col++, ld.Resultant(GlobalDOF.DZ));
                        row.AddCell(col++, ld.Resultant(GlobalDOF.RX));
                        row.AddCell(col++, ld.Resultant(GlobalDOF.RY)); 
                    }
                }
            }

            return found;
        }

        protected abstract bool Matches(Member m);        
    }
}

/*
 * Renders the project's design criteria and load settings as one block of text in a single cell of
 * a single-column table. GenerateTable reads the criteria and the load manager, then appends
 * sections for enabled building codes, safety factors, seismic data, sliding criteria, soil
 * criteria, analysis information and project notes. The finished string is written as one row.
 * Forces and pressures go through Unit.show for unit formatting, while plain factors use ToString.
 * The table is always offered but produces nothing when the report has no project.
 */
using System;
using System.Linq;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.TwoD;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    class ProjectSettingsTable : BaseReportTable
    {
        public const String TitleString = "Project Settings";

        public ProjectSettingsTable()
            : base(TitleString, TableGroup.Project, false)
        {
            // The only column reuses the table title, and headers are hidden because the text
            // block labels its own sections.
            AddTableColumn(TitleString, true);
            ResetTableDefaults();
            ShowColumnHeaders = false;
        }

        public override String Description
        {
            get { return "Displays a list of input information for the project."; }
        }

        public override ReportTable CloneDefault()
        {
            return new ProjectSettingsTable();
        }

        public override Type DataType
        {
            get { return typeof(Int32); }
        }

        protected override bool GenerateTable(IProgramTextReport report, Boolean testOnly)
        {
            bool haveData = false;
            if (report.Project != null)
            {
                Criteria criteria = report.Project.Criteria;
                IReadonlyLoadManager lmgr = report.Project.LoadManager;

                // Test mode answers true for any existing project, before the text is built.
                if (testOnly)
                    return true;

                var row = AddRow(null);
                Int32 cell = 0;

                // Only codes the load manager reports as enabled are listed, each indented five
                // spaces on its own line.
                String data = "Building Code Load Combinations:\n";
                foreach (string code in lmgr.BuildingCodeNames)
                    if (lmgr.IsCodeEnabled(code))
                        data += "     " + code + "\n";

                data += "Safety Factors:\n";
                String type;
                // Any check level other than Strength is reported as service level loads.
                if (criteria.StabilityCheckLevel == GeotechCheckLevel.Strength)
                    type = "Strength Level Loads";
                else
                    type = "Service Level Loads";
                data += "     Load Type Checked: " + type + "\n";
                data += "     Uplift F. S. = " + criteria.UpliftSafetyFactor.ToString() + "\n";
                data += "     Overturning F. S. = " + criteria.OverturningSafetyFactor.ToString() + "\n";
                data += "     Sliding F. S. = " + criteria.SlidingSafetyFactor.ToString() + "\n";

                // The seismic section appears only if at least one factored combination contains
                // seismic load; otherwise a single "No seismic loading" line is written.
                if (lmgr.FactoredCombinations.Any(fc => fc.ContainsSeismic))
                {
                    data += "Seismic Data:\n";
                    data += "     Occupancy Risk Category: " + criteria.RiskCategory.ToString() + "\n";
                    data += "     Seismic Design Category: " + criteria.SeismicDesignCategory.ToString() + "\n";
                    data += "     Spectral Acceleration SDS: " + criteria.SDS.ToString() + "\n";
                    data += "     Overstrength (Omega) X: " + criteria.OmegaX.ToString() + ", Y: " + criteria.OmegaY.ToString() + ", Z: " + criteria.OmegaZ.ToString() + "\n";
                    data += "     Redundancy (Rho) X:" + criteria.RhoX.ToString() + ", Y: " + criteria.RhoY.ToString() + ", Z: " + criteria.RhoZ.ToString() + "\n";
                }
                else
                    data += "No seismic loading\n";

                data += "Sliding Criteria:\n";
                data += "     Additional Resistance X: " + Unit.show(ETUnit.FORCE_UNIT, criteria.AdditionalSlidingResistanceX) + "\n";
                data += "     Additional Resistance Y: " + Unit.show(ETUnit.FORCE_UNIT, criteria.AdditionalSlidingResistanceY) + "\n";
                data += "     Passive Pressure: " + Unit.show(ETUnit.PRESSURE_UNIT, criteria.PassivePressure) + "\n";
                data += "     Friction Coefficient: " + criteria.SlidingCoefficientOfFriction.ToString() + "\n";

                data += "Soil Criteria:\n";
                data += "     Allowable Bearing: " + Unit.show(ETUnit.PRESSURE_UNIT, criteria.AllowableBearingPressure) + "\n";
                // The bearing increase is formatted as unitless with the unit suffix suppressed.
                data += "     Wind & Seismic Bearing Increase: " + Unit.show(ETUnit.UNITLESS_UNIT, criteria.WindAndSeismicBearingIncrease, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) + "\n";

                data += "Analysis Information:\n";
                data += "     Concrete E Factor: " + criteria.ConcreteEFactor.ToString() + "\n";

                // Null or empty notes skip the heading entirely; non-empty notes are appended last
                // without a trailing newline.
                if (!String.IsNullOrEmpty(criteria.ProjectNotes))
                {
                    data += "Project Notes:\n";
                    data += criteria.ProjectNotes;
                }

                // The whole text goes into column 0 of the single row.
                row.AddCell(cell++, data);

                haveData = true;
            }

            return haveData;
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            // The table is always offered; GenerateTable returns false when the report has no
            // project.
            return true;
        }
    }
}

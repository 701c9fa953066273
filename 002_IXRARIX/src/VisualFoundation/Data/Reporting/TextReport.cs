/*
 * Builds a project text report whose tables and rows are limited by per-type model filters plus
 * service-case and result-case name filters. Each constructor stores the project, creates one
 * fresh filter per filterable type, and then may narrow the report: to one load case and the
 * selected model items, to one result case and the selected results, or to design tables for a
 * design view. The collection properties return project data narrowed by those filters, so report
 * tables see only what the filters allow. GetGeneratedReportTables runs generation and flattens
 * the included tables into the list handed back to callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Materials;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Properties;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Combines the shared text-report machinery from the base class with project-specific data
    /// access, so the project must be available when tables query these properties.
    /// </summary>
    public class TextReport : BaseTextReport, IProgramTextReport
    {
        //Output
        private List<IReportTable> mReportedTables;

        /// <summary>
        /// May be null only through the style constructor with a style status, so data properties
        /// must not be read in that case.
        /// </summary>
        private readonly IReadOnlyProject project;

        /// <summary>
        /// Used for all non-preview cases.
        /// </summary>
        /// <param name="project">The saved/autosaved project.</param>
        public TextReport(IReadOnlyProject project, ReportStatus status = ReportStatus.SystemReport)
            : base (status)
        {
            this.project = project;
            // Filters must exist before any constructor path changes a filter setting or asks a
            // table whether it would generate rows.
            SetupFilters();
        }

        public TextReport(IReadOnlyProject project, ReportStatus status, ITextReport style)
            : base(status)
        {
            Debugging.AssertObject(style, "must not be null");
            // Style-only reports (CustomerStyle or IXRARIXStyle) may be built without a project;
            // every other status asserts that one is supplied.
            if (status != ReportStatus.CustomerStyle && status != ReportStatus.IXRARIXStyle)
            {
                Debugging.AssertObject(project, "project must be defined");
            }
            this.project = project;
            SetupFilters();
            // Runs after the filters are created, so the copied style is applied on top of the
            // freshly initialised filter set.
            CopyStyle(style);
        }

        public TextReport(IReadOnlyProject project, LoadCase lc, IEnumerable<IBaseData> selectedModelItems) : base(ReportStatus.SystemReport)
        {
            Debugging.CheckCondition(lc != null);
            this.project = project;
            SetupFilters();
            // Restricts service cases to this one name before the tables are chosen, because
            // WouldGenerateRows consults this report and its filters; a null load case passes a
            // null name through the null-conditional.
            SetSingleLoadCaseFilter(lc?.Name);
            AddTablesForTypes(selectedModelItems);
        }

        public TextReport(IReadOnlyProject project, ResultCase rc, IEnumerable<Result> selectedResultItems) : base(ReportStatus.SystemReport)
        {
            Debugging.CheckCondition(rc != null);
            this.project = project;
            SetupFilters();
            // Restricts the report to this one result case, using the full name and not the short
            // one, before result tables are chosen.
            SetSingleResultCaseFilter(rc?.FullName);
            AddTablesForTypes(selectedResultItems);
        }

        public TextReport(IReadOnlyProject project, DesignViewResult type, ReinforcingPatternBoundary pattern) : base(ReportStatus.SystemReport)
        {
            this.project = project;
            SetupFilters();
            AddTablesForTypes(type, pattern);
        }


        public IReadOnlyList<IReportTable> GetGeneratedReportTables()
        {
            // Each call regenerates the report and rebuilds the returned list from scratch, so
            // earlier lists are not updated.
            GenerateReport();
            SetupReportedTables();
            return mReportedTables;
        }

        private void SetupReportedTables()
        {
            mReportedTables = new List<IReportTable>();

            // Flattens the included tables: a table with sub-tables contributes every sub-table
            // without a row check, while a plain table is kept only if it generated rows. For
            // example, one table with three sub-tables plus two empty plain tables yields a list
            // of three.
            foreach (var table in IncludedTables)
            {
                if (table.HasSubTables)
                {
                    foreach (var st in table.SubTables)
                        mReportedTables.Add(st);
                }
                else if (table.HaveGeneratedRows)
                    mReportedTables.Add(table);
            }
        }

        private void SetupFilters()
        {
            //If we don't initialize the dictionary now, all of the named filters get mixed up
            //because they are all static and will share the last one we create
            foreach (var t in ReportTypeDefinitions.FilterTypes)
                mFilters.Add(t, new ModelFilter());
        }

        private void AddTablesForTypes(IEnumerable<IBaseData> items)
        {
            // Tracks types already handled so that ten selected walls trigger one table scan for
            // Wall, not ten.
            var AddedTableTypes = new List<Type>();

            foreach (var item in items)
            {
                // Plain Member items are remapped to Wall or GradeBeam here, so they match tables
                // declared for those types.
                Type T = FixTheHackedTypeSystem(item);

                if (!AddedTableTypes.Contains(T))
                {
                    AddedTableTypes.Add(T);

                    foreach (var table in AvailableTables)
                    {
                        // Model selection matches only the exact data type and skips result and
                        // design tables, which have their own paths below.
                        if (table.DataType == T &&
                            table.WouldGenerateRows(this) &&
                             (table.Group != TableGroup.Results && table.Group != TableGroup.Design))
                        {
                            AddTable(table);

                            // Only an exact key match switches the filter to selected items; a
                            // type without its own filter entry leaves the report unfiltered for
                            // that type.
                            if (mFilters.ContainsKey(T))
                                mFilters[T].FilterSetting = ModelObjectFilter.ShowSelected;
                        }



                    }
                }
            }
        }

        private void AddTablesForTypes(IEnumerable<Result> items)
        {
            var AddedTableTypes = new List<Type>();

            foreach (var item in items)
            {
                // Results are keyed by the type of the object they report on, after the same
                // Member remapping as the model path.
                Type T = FixTheHackedTypeSystem(item.DataObject);

                if (!AddedTableTypes.Contains(T))
                {
                    AddedTableTypes.Add(T);

                    foreach (var table in AvailableTables)
                    {
                        // Unlike the model path, a table declared for a base type also matches
                        // here, and only result-group tables are considered.
                        if (table.DataType.IsAssignableFrom(T) && 
                            table.WouldGenerateRows(this) && table.Group == TableGroup.Results)
                        {
                            AddTable(table);

                            //The filter doesn't handle items that have derived types well (the filter needs to be 
                            //the most derived class to match in the dictionary. For example, if we attempt
                            //to filter on ReaSPring, which is a ReaMem, no filter will be done and that is bad.
                            //This next bit of code helps take care of that situation.
                            if (mFilters.ContainsKey(T))
                                mFilters[T].FilterSetting = ModelObjectFilter.ShowSelected;
                            else
                            {
                                Type matchedFilterType;
                                
                                // When no filter exists for the exact type, a filter keyed on a
                                // base type of it is used instead, and it is switched only when
                                // SingleOrFalse reports a match.
                                if(mFilters.Keys.SingleOrFalse(k=>k.IsAssignableFrom(T), out matchedFilterType))
                                    mFilters[matchedFilterType].FilterSetting = ModelObjectFilter.ShowSelected;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Limit the report to available design tables, so we can report on design data in a design pattern editor
        /// </summary>
        private void AddTablesForTypes(DesignViewResult type, ReinforcingPatternBoundary pattern)
        {
            // A null project makes each flag false because null == true is false, so no design
            // table is added.
            var hasPlates = this.Project?.Design.DesignPlates.Any(p => p.IsSelected) == true;
            var hasGradeBeams = this.Project?.Design.DesignMembers.Any(m => m.IsSelected) == true;
            var hasPiles = this.Project?.Design.DesignPiles.Any(m => m.IsSelected) == true;
            var hasPiers = this.Project?.Design.DesignPiers.Any(m => m.IsSelected) == true;

            //Use selection behavior similar to model and results to control report generation
            //but not for geotech because we can get different behavior for our results manager
            foreach (var table in AvailableTables)
            {
                // Each && binds tighter than ||, so a table is kept only if it is a design table
                // and its data type pairs with a selection flag that is true, e.g. a Pile table
                // only when some design pile is selected.
                if (table.Group == TableGroup.Design &&
                    (hasPlates && table.DataType == typeof(Plate) ||
                     hasGradeBeams && table.DataType == typeof(GradeBeam) ||
                     hasPiles && table.DataType == typeof(Pile) ||
                     hasPiers && table.DataType == typeof(Pier)))
                {
                    // Tables that are not BaseReportTable cannot be checked for availability in
                    // this view and pattern, so they are skipped.
                    var dt = table as BaseReportTable;
                    if (dt != null && dt.IsAvailableDesignTable(type, pattern))
                    {
                        // The filter is switched before WouldGenerateRows runs, so the row check
                        // already sees only the selected objects; the indexer expects a filter
                        // entry for each of the four design data types.
                        mFilters[table.DataType].FilterSetting = ModelObjectFilter.ShowSelected;
                        if (table.WouldGenerateRows(this))
                            AddTable(table);
                    }
                }
            }
        }

        #region Filtering
        public bool HasFilters
        {
            get
            {
                // True when any service-case name, result-case name, selection or named filter is
                // in force.
                return mServiceCaseNameFilter.Any() ||
                       mResultCaseNameFilterList.Any() ||
                       HasSelectionFilter || HasNamedFilter;
            }
        }
        #endregion

        #region ProgramReportInterface Members

        public IEnumerable<ServiceCase> ServiceCases
        {
            get
            {
                // Empty service cases are dropped before the name filter, and ToList returns a
                // fixed list taken at the time of access.
                return project.LoadManager.ServiceCases.Where(sc => !sc.IsEmpty).Where(sc => ShowServiceCase(sc.Name)).ToList();
            }
        }

        public IEnumerable<FactoredCombination> FactoredCombinations
        {
            get
            {
                return project.LoadManager.FactoredCombinations.ToList();
            }
        }

        public IReadOnlyList<ResultCase> ResultCases
        {
            get
            {
                // Filtered by full name, matching the name used by the single result case
                // constructor.
                return project.Results.Where(rc => ShowResultCase(rc.FullName)).ToList();
            }
        }

        public bool ShowResultCase(int tag)
        {
            // Rebuilds the filtered result-case list on every call, so checking n tags against m
            // cases costs about n times m name checks.
            return ResultCases.Any(r => r.Tag == tag);
        }

        public string GetResultCaseID(ResultCase rc)
        {
            // The tag, written in decimal, serves as the result case ID, matching the tags tested
            // by ShowResultCase.
            return rc.Tag.ToString();
        }

        public IReadOnlyProject Project
        {
            get { return project; }
        }

        public Concrete Concrete
        {
            get
            {
                return this.Project.Model.Concrete;
            }
        }
        public IEnumerable<Member> Walls
        {
            get
            {
                // The filter setting is read when the property is read, but Where runs lazily, so
                // the name filter is looked up again for each wall when the sequence is
                // enumerated.
                switch (Filter<Wall>())
                {
                    case ModelObjectFilter.ShowSelected:
                        return this.Project.Walls.Where(d => d.IsSelected);

                    case ModelObjectFilter.ShowNameMatch:
                        return this.Project.Walls.Where(o => NameFilter<Wall>().IsMatch(o.Name));

                    default:
                        return this.Project.Walls;
                }
            }
        }

        public IEnumerable<Member> GradeBeams
        {
            get
            {
                switch (Filter<GradeBeam>())
                {
                    case ModelObjectFilter.ShowSelected:
                        return this.Project.GradeBeams.Where(d => d.IsSelected);
                    case ModelObjectFilter.ShowNameMatch:
                        // Any setting other than selected or name match returns every grade beam.
                        return this.Project.GradeBeams.Where(o => NameFilter<GradeBeam>().IsMatch(o.Name));
                    default:
                        return this.Project.GradeBeams;
                }
             }
        }

        public IEnumerable<CompoundWall> CompoundWalls
        {
            get
            {
                return FilteredObjects<CompoundWall>(this.Project.CompoundWalls);
            }
        }

        public IEnumerable<Plate> Plates
        {
            get
            {
                return FilteredObjects<Plate>(this.Project.Model.Plates);
            }
        }

        public IEnumerable<Pile> Piles
        {
            get
            {
                return FilteredObjects<Pile>(this.Project.Piles);
            }
        }

        public IEnumerable<Pier> Piers
        {
            get
            {
                return FilteredObjects<Pier>(this.Project.Piers);
            }
        }

        public IEnumerable<Pier> Columns
        {
            // Columns and Piers return the same piers under the same Pier filter.
            get { return FilteredObjects<Pier>(this.Project.Piers); }
        }

        public IEnumerable<Area> Areas
        {
            get
            {
                return FilteredObjects<Area>(this.Project.Areas);
            }
        }

        public IEnumerable<Vertex> Vertices
        {
            get
            {
                return FilteredObjects<Vertex>(this.Project.Vertices);
            }
        }
        public IEnumerable<AreaLoad> AreaLoads(ServiceCase sc)
        {
            // Loads are filtered by the filter for their own load type, not by the filter of the
            // objects they act on.
            return FilteredObjects<AreaLoad>(sc.AreaLoads);
        }

        public IEnumerable<MemberLoad> MemberLoads(ServiceCase sc)
        {
            return FilteredObjects<MemberLoad>(sc.MemberLoads);
        }

        public IEnumerable<PierLoad> NodeLoads(ServiceCase sc)
        {

            return FilteredObjects<PierLoad>(sc.PierLoads);
        }
        #region Design

        public IEnumerable<DesignPlate> DesignPlates
        {
            get
            {
                // Passes a selector that maps each design plate to its Plate, with Plate as the
                // second type argument of FilterByOther.
                return FilterByOther<DesignPlate, Plate>(this.Project.Design.DesignPlates, x => x.Plate);
            }
        }

        public IEnumerable<DesignMember> DesignGradeBeams
        {
            get
            {
                // Uses the GradeBeam filter setting but tests the design member's own IsSelected
                // and Name, not those of an underlying member.
                switch (Filter<GradeBeam>())
                {
                    case ModelObjectFilter.ShowSelected:
                        return this.Project.Design.DesignMembers.Where(b => b.IsSelected);
                    case ModelObjectFilter.ShowNameMatch:
                        return this.Project.Design.DesignMembers.Where(o => NameFilter<GradeBeam>().IsMatch(o.Name));
                    default:
                        return this.Project.Design.DesignMembers;
                }
            }
        }

        public IEnumerable<DesignPile> DesignPiles
        {
            get
            {
                return FilterByOther<DesignPile, Pile>(this.Project.Design.DesignPiles, x => x.Pile);
            }
        }

        public IEnumerable<DesignPier> DesignPiers
        {
            get
            {
                return FilterByOther<DesignPier, Pier>(this.Project.Design.DesignPiers, x => x.Pier);
            }
        }

        #endregion Design

        public double PerProjectWidth(double area)
        {
            // Converts an area to a quantity per unit width using the project's concrete criteria;
            // UnitWidthText below gives the matching unit label.
            return this.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(area);
        }

        public string ProjectWidthText()
        {
            return this.Project.Criteria.ConcreteCriteria.UnitWidthText;
        }

        public bool EquationUsedForBearing(CombinationType type)
        {
            // Maps the bearing check level to the combination types it uses: Service accepts
            // Allowable and AllowableAndDeflections, Strength accepts Strength, and any other
            // level accepts none. For example, with Service, a Strength combination returns false.
            switch (this.Project.Criteria.BearingPressureType)
            {
                case GeotechCheckLevel.Service:
                    return type == CombinationType.Allowable || type == CombinationType.AllowableAndDeflections;

                case GeotechCheckLevel.Strength:
                    return type == CombinationType.Strength;

                default:
                    return false;
            }
        }

        public bool EquationUsedForStability(CombinationType type)
        {
            // Same mapping as the bearing check, but driven by the stability check level, so the
            // two can use different combinations.
            switch (this.Project.Criteria.StabilityCheckLevel)
            {
                case GeotechCheckLevel.Service:
                    return type == CombinationType.Allowable || type == CombinationType.AllowableAndDeflections;

                case GeotechCheckLevel.Strength:
                    return type == CombinationType.Strength;

                default:
                    return false;
            }
        }

        #endregion ProgramReportInterface Members

        #region Helpers

        static Type FixTheHackedTypeSystem(IBaseData dataObject)
        {
            // A null data object throws at GetType, so callers must pass only non-null items.
            Type t = dataObject.GetType();
            // Plain members come back as Member, so a Member whose Source is Wall is
            // reported as a Wall and any other Member as a GradeBeam. Only the exact Member type
            // is remapped; any other type is returned unchanged.
            if (t == typeof(Member) && dataObject is Member d)
            {
                Debugging.CheckCondition(d != null);
                if (d != null)
                {
                    // A Member whose Source is Wall maps to Wall; any other source maps to
                    // GradeBeam.
                    return d.Source == MemberSource.Wall ? typeof(Wall) : typeof(GradeBeam);
                }
                    
            }
            return t;

        }

        #endregion

        bool IProgramTextReport.ShowResultCase(string resultCaseName)
        {
            // The interface's name-based check forwards to the inherited overload that takes a
            // result case name.
            return ShowResultCase(resultCaseName);
        }
    }
}

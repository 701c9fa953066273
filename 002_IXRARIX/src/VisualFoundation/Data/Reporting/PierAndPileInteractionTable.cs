/*
 * Builds a design report of concrete interaction diagrams, with one graphic sub-table for each
 * pile or pier whose check is a concrete column check. GenerateTable collects name and check
 * pairs. Unless it is only testing availability, it rebuilds the sub-table list with a Graphic for
 * each pair. Each Graphic gets its image from the shared plotter function, so SetPlotter has to be
 * called before generation or no image is produced.
 */
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Concrete.Column;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public partial class PierAndPileInteraction : BaseReportTable
    {
        /// <summary>
        /// Static, so one plotter serves every instance of the table; it stays null until
        /// SetPlotter installs one.
        /// </summary>
        private static PlottingFunc mPlotter = null;

        public static void SetPlotter(PlottingFunc function)
        {
            mPlotter = function;
        }

        public PierAndPileInteraction() : base("Pier and Pile Interaction", TableGroup.Design, false)
        {
        }

        public override string Description => "Displays concrete interaction diagrams for concrete piers and piles.";

        public override ReportTable CloneDefault()
        {
            return new PierAndPileInteraction();
        }

        public override Type DataType => typeof(Data.Design.DesignPier);

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Piers.Any() || project.Piles.Any();
        }

        public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern)
        {
            return true;
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            // Piles come before piers in this lazy query, so it runs once in the loop and again in
            // Any. FindCheck supplies each member's check, and the as-cast plus the null filter
            // drop anything that is not a ConcreteColumnCheck.
            var tup = report.DesignPiles.Concat<IXRARIX.Data.BaseData>(report.DesignPiers)
                .Select(d => (d.Name, check: FindCheck(d) as ConcreteColumnCheck))
                .Where(item => item.check != null);

            if (!testOnly)
            {
                // Clearing first keeps a regeneration from adding graphics on top of those from an
                // earlier run.
                mSubTables.Clear();
                foreach (var item in tup)
                {
                    var graph = new Graphic(this, item.Item1, item.Item2);
                    graph.Generate(report);
                    mSubTables.Add(graph);
                }
            }

            // True when at least one member has a concrete column check, even in test-only mode,
            // where no sub-tables are built.
            return tup.Any();
        }

        private partial class Graphic : GraphicTable
        {
            private static System.Windows.Media.Imaging.BitmapSource GetIt(String name, ConcreteColumnCheck check)
            {
                // Returns no image when no plotter is installed, or when the check or its
                // interaction data is missing.
                if (mPlotter == null || check?.Interaction == null)
                    return null;
                return mPlotter(name, check.Interaction, check.Demands().ToList());
            }
        }

        internal static IXRARIX.Design.Members.Results.MemberCheck FindCheck(IXRARIX.Data.BaseData data)
        {
            // A pile with no check yields null here, and so does a pile check without a strength
            // check.
            if (data is Data.Design.DesignPile p) return p.Check?.StrengthCheck;
            if (data is Data.Design.DesignPier pi) return pi.Check;
            // Any other data type has no check, so the caller filters it out.
            return null;
        }
    }
}

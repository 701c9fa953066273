/*
 * Holds the result of splitting a seismic base shear over the levels of a structure: the period T,
 * exponent k, base shear V, the sum of wi*hi^k, and one ForceAtLevel record per level. Nothing is
 * computed here; every number is stored as supplied. The constructor orders the level records from
 * the highest Level down. GetForcesTable turns each record into a row of six cells, matched by
 * position to TableColumns, and passes the title, columns and rows to Utilities.GetDataTable.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Report;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Distribution of Forces")]
    public class DistributionOfForces : UIObject
    {
        /// <summary>
        /// forces must not be null, since OrderByDescending throws on a null source; the values are
        /// not checked against each other, such as whether the Cv factors add up to 1.
        /// </summary>
        public DistributionOfForces(double t, double k, double baseShear, double sum_whk, 
                                    IReadOnlyList<ForceAtLevel> forces)
        {
            T = t;
            Kexponent = k;
            V = baseShear;
            SumWHk = sum_whk;
            // The ordering is deferred: it keeps the given list and sorts again on each
            // enumeration, so levels 0, 1, 2 come out as 2, 1, 0 every time Forces or the table is
            // read.
            Forces = forces.OrderByDescending(f => f.Level);
        }

        [Browsable(false)]
        public IOrderedEnumerable<ForceAtLevel> Forces { get; }

        [DisplayName("Period, T")]
        [Units(ETUnit.TIME_UNIT)]
        [Description("The approximate fundamental period of the structure.")]
        public double T { get; }

        [DisplayName("k")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The distribution exponent based on the structure's period.")]
        public double Kexponent { get; }

        [DisplayName("Seismic Base Shear, V")]
        [Units(ETUnit.FORCE_UNIT)]
        [Description("The total design seismic shear force at the base of the structure.")]
        public double V { get; }

        [DisplayName("Sum( wi*hi^k )")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The denominator of the Cvx factor.")]
        public double SumWHk { get; }

        /// <summary>
        /// Puts every property into one group, in place of a Category attribute on each property.
        /// </summary>
        public override string Category(string propertyName) => "Distribution of Forces";

        /// <summary>
        /// Rows follow the order of Forces, so the table lists the top level first.
        /// </summary>
        public DataTable GetForcesTable() =>
            Utilities.GetDataTable("Vertical Distribution of Forces", TableColumns, Forces.Select(SingleRow));

        /// <summary>
        /// Builds a new array on each read. The six columns must stay in the same order as the
        /// cells in SingleRow, because cells are matched to columns by position.
        /// </summary>
        private static IReadOnlyList<ITableColumn> TableColumns => new[]
        {
            new TableColumn("Name"),
            new TableColumn("wx", ETUnit.FORCE_UNIT),
            new TableColumn("hx", ETUnit.LENGTH_LARGE_UNIT),
            new TableColumn("wx*hx^k", ETUnit.UNITLESS_UNIT),
            new TableColumn("Cv", ETUnit.UNITLESS_UNIT),
            new TableColumn("Force", ETUnit.FORCE_UNIT)
        };

        private static TableCell[] SingleRow(ForceAtLevel f)
        {
            // n is post-incremented, so the six cells take columns 0 through 5 in turn; adding or
            // moving a column needs the same change in both lists.
            int n = 0;

            return new[]
            {
                new TableCell(TableColumns[n++], f.Name),
                new TableCell(TableColumns[n++], f.W),
                new TableCell(TableColumns[n++], f.H),
                new TableCell(TableColumns[n++], f.WHk),
                new TableCell(TableColumns[n++], f.Cv),
                new TableCell(TableColumns[n++], f.F)
            };
        }

        /// <summary>
        /// One level's values. Level is zero-based and the display name is one-based, so level 0 is
        /// named "Level 1".
        /// </summary>
        public class ForceAtLevel : UIObject
        {
            public ForceAtLevel(int level, double w, double h, double whk, double cv, double f)
            {
                Name = $"Level {level + 1}";
                Level = level;
                W = w;
                H = h;
                WHk = whk;
                Cv = cv;
                F = f;
            }

            [Description("The level within the structure.")]
            public string Name { get; }

            /// <summary>
            /// Hidden from the display and used for the top-down ordering in the parent.
            /// </summary>
            [Browsable(false)]
            public int Level { get; }

            [DisplayName("wx")]
            [Units(ETUnit.FORCE_UNIT)]
            [Description("The portion of the total effective seismic weight at each level.")]
            public double W { get; }

            [DisplayName("hx")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            [Description("The height from the base to the indicated level.")]
            public double H { get; }

            [DisplayName("wx*hx^k")]
            [Units(ETUnit.UNITLESS_UNIT)]
            [Description("The numerator of the Cvx factor at the indicated level.")]
            public double WHk { get; }

            [DisplayName("Cvx")]
            [Units(ETUnit.UNITLESS_UNIT)]
            [Description("The vertical distribution factor, Cvx, at the indicated level.")]
            public double Cv { get; }

            [DisplayName("Fx")]
            [Units(ETUnit.FORCE_UNIT)]
            [Format(ETUnitFormat.NICE_UNIT)]
            [Description("The laterial seismic force at the indicated level.")]
            public double F { get; }
        }
    }
}

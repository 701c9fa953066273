using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Report;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
    /// <summary>
    /// Structural eccentricities at each level within the building.  This is different from
    /// the <see cref="EccentricitySpecification"/> class which is the requested value for
    /// eccentricity for three types of eccentricity.  This class holds the calculated eccentricities
    /// which may be applied to a computer model.
    /// </summary>
    public class StoryEccentricities : IReadOnlyList<StoryEccentricities.LevelEccentricity>
    {
        /// <summary>
        /// Represents the calculated eccentricities for a single building storey. This is different from
        /// the <see cref="EccentricitySpecification"/> class which is the requested value for
        /// eccentricity for three types of eccentricity.  This class holds the calculated eccentricities
        /// which may be applied to a computer model.
        /// </summary>
        /// <remarks>These are not a specified value.</remarks>
        public class LevelEccentricity : UIObject
        {
            /// <summary>
            /// Building level information
            /// </summary>
            private readonly BuildingParameters.SingleStory mStory;

            /// <summary>
            /// Wind Direction of the primary story direction
            /// </summary>
            private readonly CardinalDirection mPrimaryDir;
            /// <summary>
            /// Wind direction of the secondary story direction, code page <i>27.1.7.1.3</i>
            /// </summary>
            private readonly CardinalDirection mSecDir1;
            /// <summary>
            /// Wind direction of the secondary story loading direction which is opposite <see cref="mSecDir1"/>, code page <i>27.1.7.1.3</i>
            /// </summary>
            private readonly CardinalDirection mSecDir2;

            /// <summary>
            /// Primary Driving Direction Eccentricity
            /// </summary>
            private readonly double mPrimaryEccentricity;
            /// <summary>
            /// Secondary Driving Direction Eccentricity
            /// </summary>
            private readonly double mSecEccentricity1;
            /// <summary>
            /// Secondary Driving Direction Eccentricity
            /// </summary>
            private readonly double mSecEccentricity2;

            /// <summary>
            /// Create a story eccentricity instance.  This is used to load the eccentricities for the driving directions.
            /// </summary>
            /// <param name="level">is the story</param>
            /// <param name="primaryDirection">is the Basic Wind Force direction for <paramref name="primaryEcc"/></param>
            /// <param name="primaryEcc">is the eccentricity as measured in design wind (basic wind) direction</param>
            /// <param name="secondaryDir1">is the secondary wind direction for <paramref name="secondaryEcc1"/></param>
            /// <param name="secondaryEcc1">is the eccentricity when the building is acted upon wind in the secondary story direction</param>
            /// <param name="secondaryDir2">if the opposite secondary wind direction for <paramref name="secondaryEcc2"/></param>
            /// <param name="secondaryEcc2">is the eccentricity when the building is acted upon wind in the opposite of the secondary story direction</param>
            public LevelEccentricity(BuildingParameters.SingleStory level,
                CardinalDirection primaryDirection, double primaryEcc,
                CardinalDirection secondaryDir1, double secondaryEcc1, CardinalDirection secondaryDir2, double secondaryEcc2)
            {
                // The constructor only stores the values it is given. Directions and
                // eccentricities are kept exactly as passed in, with no check that the two
                // secondary directions are actually opposite.
                mStory = level;
                mPrimaryDir = primaryDirection;
                mSecDir1 = secondaryDir1;
                mSecDir2 = secondaryDir2;
                mPrimaryEccentricity = primaryEcc;
                mSecEccentricity1 = secondaryEcc1;
                mSecEccentricity2 = secondaryEcc2;
            }

            /// <summary>
            /// The story / level within the building
            /// </summary>
            [Browsable(false)]
            public BuildingParameters.SingleStory Level => mStory;

            /// <summary>
            /// Wind direction of the primary story direction
            /// </summary>
            [Browsable(false)]
            public CardinalDirection PrimaryDirection => mPrimaryDir;

            /// <summary>
            /// Wind direction of the secondary story direction, code page <i>27.1.7.1.3</i>
            /// </summary>
            [Browsable(false)]
            public CardinalDirection SecondaryDirection1 => mSecDir1;
            /// <summary>
            /// Wind direction of the <u>opposite</u> of the secondary story loading direction which is identified in
            /// <see cref="SecondaryDirection1"/>, code page <i>27.1.7.1.3</i>
            /// </summary>
            [Browsable(false)]
            public CardinalDirection SecondaryDirection2 => mSecDir2;

            /// <summary>
            /// The story / level within the building
            /// </summary>
            [DisplayName("Building Level"), Description("The level within the building.")]
            public string LevelName => this.Level.Name;

            /// <summary>
            /// Height of the Story
            /// </summary>
            [DisplayName("Level Height"), Units(ETUnit.LENGTH_LARGE_UNIT), Description("The height from the ground to the story level.")]
            public double LevelHeight => this.Level.LevelHeight;

            /// <summary>
            /// Primary Driving Direction Eccentricity
            /// </summary>
            [DisplayName("Ecc."), Description("The eccentricity of the primary force when the design wind load case consists of wind acting in two directions."), Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double PrimaryEcc => mPrimaryEccentricity;
            /// <summary>
            /// Secondary Driving Direction Eccentricity
            /// </summary>
            [DisplayName("Ecc."), Description("The eccentricity of the force in the secondary direction when the design wind load case consists of wind acting in two directions."), Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double SecondaryEcc1 => mSecEccentricity1;
            /// <summary>
            /// Secondary Driving Direction Eccentricity
            /// </summary>
            [DisplayName("Ecc."), Units(ETUnit.LENGTH_LARGE_UNIT), Description("The eccentricity of the force in the secondary direction when the design wind load case consists of wind acting in two directions.")]
            public double SecondaryEcc2 => mSecEccentricity2;

            /// <summary>
            /// The direction name is added in brackets to the base name for the three eccentricity
            /// properties. For example, "Ecc." with a primary direction named North becomes "Ecc.
            /// (North)". This is needed because all three properties share the DisplayName "Ecc."
            /// and would otherwise be indistinguishable.
            /// </summary>
            public override string DisplayName(string propertyName)
            {
                var result = base.DisplayName(propertyName);

                if (propertyName == nameof(this.PrimaryEcc))
                    return result + " (" + Utilities.Name(PrimaryDirection) + ")";

                if (propertyName == nameof(this.SecondaryEcc1))
                    return result + " (" + Utilities.Name(SecondaryDirection1) + ")";

                if (propertyName == nameof(this.SecondaryEcc2))
                    return result + " (" + Utilities.Name(SecondaryDirection2) + ")";

                // Any other property gets the plain base display name, the same as result.
                return base.DisplayName(propertyName);
            }

            /// <summary>
            /// The eccentricity values are prefixed with "+/- " because each eccentricity is
            /// applied in either sense about the centre. For example, a base value of "2.5" is
            /// shown as "+/- 2.5".
            /// </summary>
            public override string DisplayValue(string propertyName, bool showUnit)
            {
                var result = base.DisplayValue(propertyName, showUnit);

                // Only the three eccentricity properties get the prefix. LevelName and LevelHeight
                // are passed through unchanged.
                if (propertyName == nameof(this.PrimaryEcc) || propertyName == nameof(this.SecondaryEcc1) || propertyName == nameof(this.SecondaryEcc2))
                    return "+/- " + result;
                return result;
            }
        }

        /// <summary>
        /// Eccentricities by level
        /// </summary>
        private readonly LevelEccentricity[] mData;

        /// <summary>
        /// Level count
        /// </summary>
        private readonly int mLevelCount;

        /// <summary>
        /// Create an eccentricity related data.  This keeps track of the eccentricities of all levels, sorted
        /// from the highest level to the lowest.
        /// </summary>
        /// <param name="eccs"></param>
        public StoryEccentricities(IEnumerable<LevelEccentricity> eccs)
        {
            // Sorting by LevelHeight puts index 0 at the highest storey, and both the indexer and
            // enumeration follow that order. For example, heights of 10, 30 and 20 are stored as
            // 30, 20, 10. OrderByDescending is a stable sort, so two storeys at the same height
            // keep the order in which they were passed in. The array is copied once here, so later
            // changes to the source sequence do not alter this list.
            mData = eccs.OrderByDescending(i => i.LevelHeight).ToArray();
            // The count is fixed at construction because mData is never replaced. An empty input
            // gives a Count of zero.
            mLevelCount = mData.Length;
        }

        /// <summary>
        /// The array is cast to IReadOnlyList so that it yields a generic enumerator. Array's own
        /// GetEnumerator is non-generic and would not match this method's return type.
        /// </summary>
        public IEnumerator<LevelEccentricity> GetEnumerator() => ((IReadOnlyList<LevelEccentricity>)mData).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Total number of levels
        /// </summary>
        public int Count => mLevelCount;

        /// <summary>
        /// Get the eccentricities of the level at <paramref name="index"/>, levels being ordered from the highest to the lowest.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>The LevelEccentricity for the story <paramref name="index"/></returns>
        public LevelEccentricity this[int index] => mData[index];

        /// <summary>
        /// Get the report <see cref="DataTable"/> which captures eccentricity load for each drive.
        /// </summary>
        /// <param name="title">is the title as shown in the report and for <see cref="DataColumn.Caption"/> instance</param>
        /// <returns>the report <see cref="DataTable"/></returns>
        public DataTable GetReportTable(string title)
        {
            // The eccentricity column headers are taken from the first storey only, so every row
            // is labelled with the wind directions of mData[0]. This relies on all levels sharing
            // the same primary and secondary directions. With no levels, mData[0] throws before
            // any table is built.
            var columns = new[]
            {
                new TableColumn("Building Level"),
                new TableColumn("Level Height", ETUnit.LENGTH_LARGE_UNIT),
                new TableColumn(mData[0].DisplayName(nameof(LevelEccentricity.PrimaryEcc)), Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT)),
                new TableColumn(mData[0].DisplayName(nameof(LevelEccentricity.SecondaryEcc1)), Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT)),
                new TableColumn(mData[0].DisplayName(nameof(LevelEccentricity.SecondaryEcc2)), Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT))
            };

            // The rows are built in enumeration order, so the report lists levels from highest to
            // lowest.
            DataTable dt = Utilities.GetDataTable(title, columns, this.Select(i => MakeRow(i, columns)));

            return dt;
        }
        
        /// <summary>
        /// The order of the cells must match the order of the columns array in GetReportTable. The
        /// i++ index pairs each cell with the column at the same position, so adding or reordering
        /// a cell requires the same change to the columns.
        /// </summary>
        private static TableCell[] MakeRow(LevelEccentricity d, IReadOnlyList<ITableColumn> columns)
        {
            // The index is incremented after each cell, so the cells fill columns 0 to 4 in turn.
            int i = 0;
            return new[]
            {
                new TableCell(columns[i++], d.LevelName),
                new TableCell(columns[i++], d.LevelHeight),
                new TableCell(columns[i++], d.DisplayValue(nameof(LevelEccentricity.PrimaryEcc), false)),
                new TableCell(columns[i++], d.DisplayValue(nameof(LevelEccentricity.SecondaryEcc1), false)),
                new TableCell(columns[i++], d.DisplayValue(nameof(LevelEccentricity.SecondaryEcc2), false))
            };
        }
    }
}

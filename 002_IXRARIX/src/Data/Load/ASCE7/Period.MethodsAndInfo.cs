/*
 * Stores how a building's approximate fundamental period was found, together with the inputs
 * behind it. Two small Period subclasses keep the extra values used by the moment-frame and
 * shear-wall equations. PeriodInfo is an immutable snapshot with validation and value equality.
 * Its nested Builder is the editable form: ToBuilder copies a PeriodInfo into it, an
 * attribute-driven editor changes it and shows or hides groups by Mode, and ToImmutable turns it
 * back into a new PeriodInfo. The Builder also writes and reads itself as a binary record that
 * begins and ends with a version marker.
 */
using System.ComponentModel;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// Keeps a period found with the moment-frame equation and the story count behind it; the
    /// period itself goes to the Period base, tagged Eqn_12_8_8.
    /// </summary>
    [DisplayName("Building Period")]
    public class MomentFramePeriodMethod : Period // Equation 12.8-8
    {
        private readonly int mNumberOfStories;

        /// <summary>
        /// Concrete/Steel Moment Frame Structures
        /// </summary>
        /// <param name="ta">Approximate fundamental period of the building in seconds.</param>
        /// <param name="n">Number of stories.</param>
        public MomentFramePeriodMethod(double ta, int n) : base(PeriodCalculation.Eqn_12_8_8, ta)
        {
            mNumberOfStories = n;
        }

        /// <summary>
        /// Read-only, and shown under Details next to the period that the base class holds.
        /// </summary>
        [Description("The total number of stories in the structure.")]
        [Category("Details")]
        [DisplayName("Number of stories")]
        public int N { get { return mNumberOfStories; } }
    }

    /// <summary>
    /// Keeps a period found with the shear-wall equation, together with the coefficient and height
    /// used; the period goes to the Period base, tagged Eqn_12_8_9.
    /// </summary>
    [DisplayName("Building Period")]
    public class ShearWallPeriodMethod : Period // Equation 12.8-9
    {
        private readonly double mCw;
        private readonly double mHn;

        /// <summary>
        /// Masonry/Concrete Shear Wall Structures
        /// </summary>
        /// <param name="ta">Approximate fundamental period of the building in seconds.</param>
        /// <param name="cw">Building period coefficient.</param>
        /// <param name="hn">Height of the structure in feet.</param>
        public ShearWallPeriodMethod(double ta, double cw, double hn) : base(PeriodCalculation.Eqn_12_8_9, ta)
        {
            mCw = cw;
            mHn = hn;
        }

        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT)]
        [Category("Details")]
        [Description("The building period coefficient.")]
        [DisplayName("Cw")]
        public double Cw { get { return mCw; } }

        /// <summary>
        /// The constructor documents feet for this value, but the number is stored exactly as the
        /// caller passed it; the attribute only tags its unit kind.
        /// </summary>
        [Description("The total height of the structure.")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Category("Details")]
        [DisplayName("Structure Height, hn")]
        public double Hn { get { return mHn; } }
    }

    /// <summary>
    /// Immutable record of every period input for each calculation mode, so one instance can be
    /// kept no matter which equation is selected.
    /// </summary>
    [DisplayName("Period Information")]
    public class PeriodInfo : Building_Codes.ASCE7.IASCE7Data
    {
        /// <summary>
        /// One shared instance, returned on every access: Eqn_12_8_7 mode, Ta 1.0, CT 0.02,
        /// exponent 0.75, base area 14400, and a single wall set of one wall with web area 1440 and
        /// length 120 (the same per-wall values the Builder gives to new sets).
        /// </summary>
        private static readonly PeriodInfo mDefault = new PeriodInfo(PeriodCalculation.Eqn_12_8_7, 1.0, 0.02, 0.75, 14400.0, 1, new[] { 1 }, new[] { 1440.0 }, new[] { 120.0 });
        /// <summary>
        /// Default PeriodInfo
        /// </summary>
        public static PeriodInfo Default { get { return mDefault; } }

        private readonly PeriodCalculation mMode;
        private readonly double mTa;
        private readonly double mCT;
        private readonly double mCTExponent;
        private readonly double mBaseArea;
        private readonly int mWallSets;
        /// <summary>
        /// These three lists run in parallel: entry k describes wall set k+1. IsValid checks that
        /// their counts match, but nothing here ties them to mWallSets.
        /// </summary>
        private readonly System.Collections.Generic.IReadOnlyList<int> mWallsPerSet;
        private readonly System.Collections.Generic.IReadOnlyList<double> mWebAreas;
        private readonly System.Collections.Generic.IReadOnlyList<double> mWallLengths;

        /// <summary>
        /// ToArray copies each sequence, so later changes to the caller's collections don't reach
        /// this instance; the arguments are stored without checks, so call IsValid to find bad
        /// values.
        /// </summary>
        public PeriodInfo(PeriodCalculation mode, double ta, double ct, double ctExponent, double baseArea, int wallSets, System.Collections.Generic.IEnumerable<int> wallsPerSet, System.Collections.Generic.IEnumerable<double> webAreas, System.Collections.Generic.IEnumerable<double> wallLengths)
        {
            mMode = mode;
            mTa = ta;
            mCT = ct;
            mCTExponent = ctExponent;
            mBaseArea = baseArea;
            mWallSets = wallSets;
            mWallsPerSet = System.Linq.Enumerable.ToArray(wallsPerSet);
            mWebAreas = System.Linq.Enumerable.ToArray(webAreas);
            mWallLengths = System.Linq.Enumerable.ToArray(wallLengths);
        }

        public Builder ToBuilder()
        {
            return new Builder(this);
        }

        /// <summary>
        /// Explicit interface form, so callers holding the interface still get the editable
        /// Builder, typed as UIObject.
        /// </summary>
        UIObject Building_Codes.ASCE7.IASCE7Data.ToBuilder()
        {
            return ToBuilder();
        }

        public PeriodCalculation Mode { get { return mMode; } }

        /// <summary>
        /// The approximate fundamental period.
        /// </summary>
        public double Ta { get { return mTa; } }

        /// <summary>
        /// Building period coefficient, only with morment frame structures.
        /// </summary>
        public double CT { get { return mCT; } }

        /// <summary>
        /// Building period exponent value.
        /// </summary>
        public double CTExponent { get { return mCTExponent; } }

        /// <summary>
        /// Base area of the structure.
        /// </summary>
        public double BaseArea { get { return mBaseArea; } }

        /// <summary>
        /// Number of shear wall sets.
        /// </summary>
        public int WallSets { get { return mWallSets; } }

        /// <summary>
        /// The number of walls it each set.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<int> WallsPerSet { get { return mWallsPerSet; } }

        /// <summary>
        /// The web area of each shear wall in each set.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<double> WebAreas { get { return mWebAreas; } }
        
        /// <summary>
        /// The length of each shear wall in each set.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<double> WallLengths { get { return mWallLengths; } }

        /// <summary>
        /// Check the validity of the information.
        /// </summary>
        /// <returns>The error message or null;</returns>
        public string IsValid()
        {
            // The ?? chain returns the first failing message in this order, and null only if every
            // check passes. For example, Ta = 0 returns "Ta must be positive." and nothing later
            // is checked. Every field is checked whatever the Mode, so CT and the wall lists must
            // be positive even when they are not used.
            return CheckPositive("Ta", Ta) ??
                   CheckPositive("CT", CT) ??
                   CheckPositive("CTExponent", CTExponent) ??
                   CheckPositive("BaseArea", BaseArea) ??
                   CheckPositive("WallSets", WallSets) ??
                   CheckSameCount() ??
                   CheckPositive("WallsPerSet", WallsPerSet) ??
                   CheckPositive("WebAreas", WebAreas) ??
                   CheckPositive("WallLengths", WallLengths);
        }

        private string CheckPositive(string name, double d)
        {
            // Written as !(d > 0) so that NaN fails as well, because every comparison with NaN is
            // false; int values such as WallSets reach this overload through implicit widening.
            if (!(d > 0)) return name + " must be positive.";
            return null;
        }

        private string CheckPositive(string name, System.Collections.Generic.IEnumerable<int> collection)
        {
            // Maps each element to its message or null; FirstOrDefault with the predicate gives
            // the first non-null message, or null when every element passes or the list is empty.
            return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Select(collection, (i) => CheckPositive(name, i)), (s) => s != null);
        }

        private string CheckPositive(string name, System.Collections.Generic.IEnumerable<double> collection)
        {
            return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Select(collection, (i) => CheckPositive(name, i)), (s) => s != null);
        }

        private string CheckSameCount()
        {
            // At least one set is needed, and all three lists must have the same count: counts of
            // 2, 2 and 1 fail, while an empty set of lists is caught here before the element
            // checks.
            if (WallsPerSet.Count < 1 || WallsPerSet.Count != WebAreas.Count || WallsPerSet.Count != WallLengths.Count) return "Walls per set, web areas, and wall lengths must have the same number of items.";
            return null;
        }

        #region Equality
        public override bool Equals(object obj)
        {
            // The as cast turns any object that isn't a PeriodInfo into null, and the typed
            // overload rejects null.
            return Equals(obj as PeriodInfo);
        }

        public override int GetHashCode()
        {
            // Only WallSets feeds the hash; it is compared exactly in Equals, so instances that
            // Equals accepts always hash the same, though many different instances share a bucket.
            return WallSets;
        }

        public bool Equals(PeriodInfo other)
        {
            // Compares every field. Doubles go through DoubleUtility, both singly and as
            // sequences, and ints use plain equality; SequenceEqual depends on order, so the same
            // sets listed in another order are not equal.
            return !ReferenceEquals(other, null) &&
                   Mode == other.Mode &&
                   Core.Utility.DoubleUtility.Equals(Ta, other.Ta) &&
                   Core.Utility.DoubleUtility.Equals(CT, other.CT) &&
                   Core.Utility.DoubleUtility.Equals(CTExponent, other.CTExponent) &&
                   Core.Utility.DoubleUtility.Equals(BaseArea, other.BaseArea) &&
                   WallSets == other.WallSets &&
                   System.Linq.Enumerable.SequenceEqual(WallsPerSet, other.WallsPerSet) &&
                   System.Linq.Enumerable.SequenceEqual(WebAreas, other.WebAreas, Core.Utility.DoubleUtility.EqualityComparer) &&
                   System.Linq.Enumerable.SequenceEqual(WallLengths, other.WallLengths, Core.Utility.DoubleUtility.EqualityComparer);
        }

        /// <summary>
        /// Checking references first makes null == null true without a call; after that, a single
        /// null gives false before Equals is reached.
        /// </summary>
        public static bool operator ==(PeriodInfo a, PeriodInfo b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return a.Equals(b);
        }

        public static bool operator !=(PeriodInfo a, PeriodInfo b)
        {
            return !(a == b);
        }
        #endregion

        /// <summary>
        /// Mutable editing copy of a PeriodInfo. The three per-set lists are kept the same length
        /// as mWallSets, and each per-set value is shown as an entry in a dictionary keyed by set
        /// number.
        /// </summary>
        [DisplayName("Building Period")]
        public class Builder : UIObject, Core.Interfaces.IReadWrite
        {
            /// <summary>
            /// Display names for the PeriodCalculation values, built on first use and shared by
            /// every Builder; EnumConverter returns it for the Mode property.
            /// </summary>
            private static readonly System.Lazy<System.Collections.Generic.IReadOnlyDictionary<string, System.Enum>> mPeriodCalcMap = MakeLazyMap(LoadUtilities.PeriodCalculationsTypes, (t) => LoadUtilities.Name(t));

            private int mWallSets;
            private System.Collections.Generic.List<int> mWallsPerSet;
            private System.Collections.Generic.List<double> mWebAreaPerWallPerSet;
            private System.Collections.Generic.List<double> mLengthPerWallPerSet;

            public Builder(PeriodInfo p)
            {
                mWallSets = 1;
                mWallsPerSet = new System.Collections.Generic.List<int>(new[] { 1 });
                mWebAreaPerWallPerSet = new System.Collections.Generic.List<double>(new[] { 1440.0 });
                mLengthPerWallPerSet = new System.Collections.Generic.List<double>(new[] { 120.0 });

                // Scalar values go through their auto-properties, which replace the initializer
                // defaults declared below.
                Mode = p.Mode;
                Ta = p.Ta;
                CT = p.CT;
                CTExponent = p.CTExponent;
                BaseArea = p.BaseArea;
                // Set on the field, not through WallSets, so that the setter's resizing and
                // InvalidateCategories don't run; the three lists are then replaced with fresh
                // copies, so edits here never reach p.
                mWallSets = p.WallSets;
                mWallsPerSet = System.Linq.Enumerable.ToList(p.WallsPerSet);
                mWebAreaPerWallPerSet = System.Linq.Enumerable.ToList(p.WebAreas);
                mLengthPerWallPerSet = System.Linq.Enumerable.ToList(p.WallLengths);
            }

            /// <summary>
            /// The PeriodInfo constructor copies the lists again, so later Builder edits leave the
            /// returned instance unchanged.
            /// </summary>
            public PeriodInfo ToImmutable()
            {
                return new PeriodInfo(Mode, Ta, CT, CTExponent, BaseArea, WallSets, mWallsPerSet, mWebAreaPerWallPerSet, mLengthPerWallPerSet);
            }

            #region Properties
            [DisplayName("Calculation Mode")]
            [Description("The method used to calculate the approximate fundamental period of the structure.")]
            [Category("General")]
            public PeriodCalculation Mode { get; set; } = PeriodCalculation.Eqn_12_8_7;

            /// <summary>
            /// Period Ta
            /// </summary>
            [Category("General")]
            [DisplayName("Period, Ta")]
            [Description("The approximate fundamental period of the structure.")]
            [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.TIME_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
            public double Ta { get; set; } = 1.0;

            /// <summary>
            /// Building period coefficient, only with morment frame structures.
            /// </summary>
            [DisplayName("CT")]
            [Category("Approximate Method")]
            [Description("The building period coefficient.")]
            [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
            public double CT { get; set; } = 1;

            /// <summary>
            /// Building period exponent value.
            /// </summary>
            [Description("The building period exponent value.")]
            [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
            [Category("Approximate Method")]
            [DisplayName("x")]
            public double CTExponent { get; set; } = 1;

            /// <summary>
            /// BaseArea
            /// </summary>
            [Description("The area of the base of the structure.")]
            [Category("Masonry/Concrete Shear Wall Structures")]
            [DisplayName("Base Area")]
            [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.AREA_LARGE_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
            public double BaseArea { get; set; } = 1;

            /// <summary>
            /// Number of shear wall sets. 
            /// </summary>
            [Category("Masonry/Concrete Shear Wall Structures")]
            [Description("The number of shear wall sets within the structure.")]    
            [DisplayName("Wall sets")]
            [IXRARIX.Core.Utility.Reflection.IntValueRange(10, 1)]
            public int WallSets {
                get { return mWallSets; }
                set {
                    // Does nothing when the count is unchanged, so no list change and no category
                    // refresh happen.
                    if (mWallSets != value)
                    {
                        // Shrinking removes trailing sets; from 3 to 1, RemoveRange(1, 2) drops
                        // sets 2 and 3 from each list. A negative value makes RemoveRange throw.
                        if (value < mWallSets)
                        {
                            mWallsPerSet.RemoveRange(value, mWallSets - value);
                            mWebAreaPerWallPerSet.RemoveRange(value, mWallSets - value);
                            mLengthPerWallPerSet.RemoveRange(value, mWallSets - value);
                        }
                        else
                        {
                            // Growing appends sets with default values; from 1 to 3, each list
                            // gets two entries (1 wall, 1440 web area, 120 length).
                            mWallsPerSet.AddRange(System.Linq.Enumerable.Repeat(1, value - mWallSets));
                            mWebAreaPerWallPerSet.AddRange(System.Linq.Enumerable.Repeat(1440.0, value - mWallSets));
                            mLengthPerWallPerSet.AddRange(System.Linq.Enumerable.Repeat(120.0, value - mWallSets));
                        }

                        // The count is updated only once all three lists have their new length, so
                        // the lists and the count agree before InvalidateCategories runs.
                        mWallSets = value;
                        InvalidateCategories();
                    }
                }
            }

            /// <summary>
            /// Derived on each read, never stored; with walls per set [2, 3] it returns 5.
            /// </summary>
            [Category("Masonry/Concrete Shear Wall Structures")]
            [Description("The total number of shear walls to consider as part of the Cw factor.")]
            [DisplayName("Total shear walls")]
            public int TotalNumberOfWalls { get { return System.Linq.Enumerable.Sum(mWallsPerSet); } }

            /// <summary>
            /// Zip pairs each set's wall count with its per-wall area, so counts [2, 3] and areas
            /// [1440, 1000] give 2*1440 + 3*1000 = 5880. Zip stops at the shorter list.
            /// </summary>
            [Category("Masonry/Concrete Shear Wall Structures")]
            [DisplayName("Total web area of shear walls")]
            [Description("The sum of web areas of all shear walls.")]
            [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.AREA_LARGE_UNIT)]
            public double TotalWebAreaOfWalls { get { return System.Linq.Enumerable.Sum(System.Linq.Enumerable.Zip(mWallsPerSet, mWebAreaPerWallPerSet, (i, a) => i * a)); } }

            /// <summary>
            /// Same pairing as the area total: counts [2, 3] with lengths [120, 100] give 2*120 +
            /// 3*100 = 540.
            /// </summary>
            [Category("Masonry/Concrete Shear Wall Structures")]
            [DisplayName("Total length of shear walls")]
            [Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
            [Description("The sum of wall lengths of all shear walls.")]
            public double TotalLengthOfWalls { get { return System.Linq.Enumerable.Sum(System.Linq.Enumerable.Zip(mWallsPerSet, mLengthPerWallPerSet, (i, l) => i * l)); } }

            /// <summary>
            /// Builds a new dictionary on every read, keyed "Set 1: Number of walls", "Set 2: ...".
            /// Writing into the returned dictionary changes nothing; edits come back through
            /// SetDynamicValue, which reads the set number from the key.
            /// </summary>
            [Description("The number of shear walls in each wall set.")]
            [IXRARIX.Core.Utility.Reflection.IntValueRange(100, 1)]
            [Category("Number of walls PER SET")]
            public System.Collections.Generic.Dictionary<string, int> WallsPerSet { get { return System.Linq.Enumerable.ToDictionary(System.Linq.Enumerable.Select(mWallsPerSet, (x, i) => (Name: string.Format("Set {0}: Number of walls", i + 1), Value: x)), (p) => p.Name, (p) => p.Value); } }
                
            /// <summary>
            /// Same keyed form, "Set n: Web area per wall", over the per-wall areas; it is
            /// read-only in the same way as WallsPerSet.
            /// </summary>
            [Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.AREA_LARGE_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
            [Description("The web area of each shear wall within the wall set.")]
            [Category("Shear wall web area PER WALL")]
            public System.Collections.Generic.Dictionary<string, double> WebAreas { get { return System.Linq.Enumerable.ToDictionary(System.Linq.Enumerable.Select(mWebAreaPerWallPerSet, (x, i) => (Name: string.Format("Set {0}: Web area per wall", i + 1), Value: x)), (p) => p.Name, (p) => p.Value); } }

            /// <summary>
            /// Same keyed form, "Set n: Length per wall", over the per-wall lengths.
            /// </summary>
            [Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
            [Category("Shear wall length PER WALL")]
            [Description("The length of each shear wall within the wall set.")]
            public System.Collections.Generic.Dictionary<string, double> WallLengths { get { return System.Linq.Enumerable.ToDictionary(System.Linq.Enumerable.Select(mLengthPerWallPerSet, (x, i) => (Name: string.Format("Set {0}: Length per wall", i + 1), Value: x)), (p) => p.Name, (p) => p.Value); } }
            #endregion

            public override bool Visible(string propertyName, string categoryName)
            {
                // Ta is matched by property name first, so it shows only in User mode, since in
                // the other modes it is the result of an equation.
                switch (propertyName)
                {
                    case nameof(Ta): return Mode == PeriodCalculation.User;
                }
                // Whole categories follow the mode; for example, in Eqn_12_8_7 mode BaseArea,
                // WallSets and the wall totals are hidden because their category belongs to
                // Eqn_12_8_9.
                switch (categoryName)
                {
                    case "Approximate Method": return Mode == PeriodCalculation.Eqn_12_8_7;
                    case "Concrete/Steel Moment Frame Structures": return Mode == PeriodCalculation.Eqn_12_8_8;
                    case "Masonry/Concrete Shear Wall Structures": return Mode == PeriodCalculation.Eqn_12_8_9;
                    default:
                        // The per-set dictionaries have their own categories, so they are matched
                        // here by property name and shown only in shear-wall mode.
                        switch (propertyName)
                        {
                            case nameof(WallsPerSet): return Mode == PeriodCalculation.Eqn_12_8_9;
                            case nameof(WebAreas): return Mode == PeriodCalculation.Eqn_12_8_9;
                            case nameof(WallLengths): return Mode == PeriodCalculation.Eqn_12_8_9;
                            default: return base.Visible(propertyName, categoryName);
                        }
                }
            }

            public override System.Collections.Generic.IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
            {
                switch (propertyName)
                {
                    // Mode lists its choices by display name instead of by raw enum value.
                    case nameof(Mode): return mPeriodCalcMap.Value;
                    default: return base.EnumConverter(propertyName);
                }
            }

            /// <summary>
            /// Per-set edits arrive with keys such as "Set 2: Number of walls"; the base method is
            /// called afterwards for every property, including these ones.
            /// </summary>
            public override void SetDynamicValue(string propertyName, string key, object value)
            {
                switch (propertyName)
                {
                    case nameof(WallsPerSet): SetListFor<int>(mWallsPerSet); break;
                    case nameof(WebAreas): SetListFor<double>(mWebAreaPerWallPerSet); break;
                    case nameof(WallLengths): SetListFor<double>(mLengthPerWallPerSet); break;
                }

                base.SetDynamicValue(propertyName, key, value);
                
                void SetListFor<T>(System.Collections.Generic.List<T> collection)
                {
                    // Splitting on space and colon gives "Set", "2", "", "Number", ..., so token 1
                    // is the set number and "2" writes index 1. A non-numeric token is skipped.
                    // The value must be a boxed T, so a boxed int sent to a double list throws.
                    if (int.TryParse(key.Split(new[] { ' ', ':' })[1], out var i)) collection[i - 1] = (T)value;
                }
            }

            /// <summary>
            /// Layout: version marker, Mode as int, Ta, CT, CTExponent, BaseArea, WallSets, the
            /// three sequences, then the marker again. Read must use exactly this order.
            /// </summary>
            public void Write(System.IO.BinaryWriter stream)
            {
                stream.Write(20201022);
                stream.Write((int)Mode);
                stream.Write(Ta);
                stream.Write(CT);
                stream.Write(CTExponent);
                stream.Write(BaseArea);
                stream.Write(WallSets);
                Core.Interfaces.ReadFile.WriteSeq(stream, (System.Collections.Generic.IEnumerable<int>)mWallsPerSet);
                Core.Interfaces.ReadFile.WriteSeq(stream, (System.Collections.Generic.IEnumerable<double>)mWebAreaPerWallPerSet);
                Core.Interfaces.ReadFile.WriteSeq(stream, (System.Collections.Generic.IEnumerable<double>)mLengthPerWallPerSet);
                stream.Write(20201022);
            }

            public void Read(System.IO.BinaryReader stream)
            {
                // Reads and checks the leading marker; the v it returns is passed to
                // DoubleCheckVersion to check the trailing marker, which catches a record that was
                // read out of step.
                var v = Core.Interfaces.ReadFile.CheckVersion(stream, "Builder", 20201022);
                Mode = (PeriodCalculation)stream.ReadInt32();
                Ta = stream.ReadDouble();
                CT = stream.ReadDouble();
                CTExponent = stream.ReadDouble();
                BaseArea = stream.ReadDouble();
                // Goes through the property, so the lists are resized to the stored count before
                // the sequences are read into them.
                WallSets = stream.ReadInt32();
                Core.Interfaces.ReadFile.ReadSeq(stream, (System.Collections.Generic.IList<int>)mWallsPerSet);
                Core.Interfaces.ReadFile.ReadSeq(stream, (System.Collections.Generic.IList<double>)mWebAreaPerWallPerSet);
                Core.Interfaces.ReadFile.ReadSeq(stream, (System.Collections.Generic.IList<double>)mLengthPerWallPerSet);
                Core.Interfaces.ReadFile.DoubleCheckVersion(stream, v);
            }
        }
    }
}

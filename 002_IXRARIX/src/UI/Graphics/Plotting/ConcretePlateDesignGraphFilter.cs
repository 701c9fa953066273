/*
 * Holds one shared set of display options for concrete plate design plots: a slice direction and
 * coordinate, a reinforcement direction and layer, and an ordered list of design results to plot.
 * The instance is created on first access to Filter. Its constructor seeds the list with every
 * DesignResult value and sets the slice, X reinforcement and top layer. The UIObject overrides
 * serve a property grid: they relabel Location by slice direction, hide the layer when told to,
 * supply combo-box choices and enum names, and write edits of "Plot n" entries back into the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.UI.Graphics.Plotting
{
    public class ConcretePlateDesignGraphFilter : UIObject
    {
        public enum DesignResult
        {
            AsRequired,
            ShearUnity,
        }
        /// <summary>
        /// Backing field for Filter, so every caller shares the same instance.
        /// </summary>
        private static ConcretePlateDesignGraphFilter mInstance;

        /// <summary>
        /// Kept equal to mPlotTypes.Count by the N setter.
        /// </summary>
        private int                 mNumberOfPlots;
        private List<DesignResult>  mPlotTypes;

        [Browsable(false)]
        public static ConcretePlateDesignGraphFilter    Filter    { get { return mInstance ?? (mInstance = new ConcretePlateDesignGraphFilter()); } }

        /// <summary>
        /// Private, so instances come only through Filter.
        /// </summary>
        private ConcretePlateDesignGraphFilter()
        {
            mPlotTypes          = AllDesignPlots().ToList();
            mNumberOfPlots      = mPlotTypes.Count;

            SetLocation         (new Line3D());
            IsXDirectionReinforcementDropdown = REINFORCEMENT_X;
            ReinforcementLayer  = TOPLAYER;
            DisplayReinforcementLayer = true;
        }

        public void             SetLocation(ILine3D l)
        {
            // A line with equal start and end Y, as DoubleUtility.Equals judges it, runs along
            // global X and Location takes its Y. Any other line gives a Global Y slice at the
            // start point's X. For example, (0,5) to (10,5) gives "Global X" and Location 5.
            bool    xdir    = DoubleUtility.Equals(l.StartPoint.Y, l.EndPoint.Y);

            IsXDirectionSliceDropdown    = xdir ? GLOBALX : GLOBALY;
            Location            = xdir ? l.StartPoint.Y : l.StartPoint.X;
        }

        public bool             XDirectionSlice()
        {
            return IsXDirectionSliceDropdown == GLOBALX;
        }

        public bool             XDirectionReinforcement()
        {
            return IsXDirectionReinforcementDropdown == REINFORCEMENT_X;
        }

        public bool             IsTopReinforcement()
        {
            return ReinforcementLayer == TOPLAYER;
        }

        private static IReadOnlyList<DesignResult> AllDesignPlots()
        {
            // The N setter indexes into this sequence when it extends the list.
            return EnumHelpers.EnumerateEnum<DesignResult>().ToArray();
        }
        /// <summary>
        /// The slice dropdown stores these exact strings, and XDirectionSlice compares against
        /// them, so the text must match exactly.
        /// </summary>
        public const string GLOBALX       = "Global X";
        public const string GLOBALY       = "Global Y";
        
        [DisplayName("Slice Direction")]
        [Category("Design Location")]
        [Description("The direction of the design result display.")]
        [StringComboBox]
        public string IsXDirectionSliceDropdown     { get; set; }

        [Description("The location of the design result display.")]
        [Category("Design Location")]
        [Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        public double Location                  { get; set; }

        public const string REINFORCEMENT_X = "X";
        public const string REINFORCEMENT_Y = "Y";

        [Description("Reinforcing direction to be displayed.")]
        [StringComboBox]
        [DisplayName("Reinforcement Direction")]
        [Category("Result Location")]
        public string IsXDirectionReinforcementDropdown { get; set; }

        public const string TOPLAYER    = "Top";
        public const string BOTTOMLAYER = "Bottom";

        [Category("Result Location")]
        [DisplayName("Layer")]
        [Description("Reinforcing layer to be displayed. For a single mat of reinforcement, this setting has no effect.")]
        [StringComboBox]
        public string ReinforcementLayer { get; set; }

        [Browsable(false)]
        public bool DisplayReinforcementLayer { get; set; }

        [Category("Plots")]
        [DisplayName("Count")]
        [IntValueRange(2, 1)]
        public int N
        {
            get { return mNumberOfPlots; }
            set
            {
                // With the list [AsRequired, ShearUnity], setting N to 1 removes one entry from
                // index 1. Setting N back to 2 appends all[1], ShearUnity, so an earlier edit at
                // that position is not restored.
                if (mNumberOfPlots != value)
                {
                    if (value < mNumberOfPlots)
                        mPlotTypes.RemoveRange(value, mNumberOfPlots - value);
                    else
                    {
                        var all = AllDesignPlots();
                        for (var i = mNumberOfPlots; i < value; ++i)
                            mPlotTypes.Add(all[i]);
                    }
                    // The count is updated before InvalidateCategories runs.
                    mNumberOfPlots = value;

                    InvalidateCategories();
                }
            }
        }

        [Category("Plots")]
        public Dictionary<string, DesignResult> PlotTypes
        {
            get
            {
                // Keys are built from list position, "Plot 1" to "Plot n", which is the form
                // SetListValue parses back.
                return mPlotTypes
                    .Select((x, i) => (string.Format("Plot {0}", i + 1), x))
                    .ToDictionary(p => p.Item1, p => p.Item2);
            }
        }


        /// <summary>
        /// Maps nice names to DesignResult values, built on first use. EnumConverter returns it for
        /// PlotTypes.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>>    mDesignResultMap = 
                MakeLazyMap(EnumHelpers.BuildLazyCollection<DesignResult>().Value, i => EnumHelpers.GetNiceName(i));

        public override                             string  DisplayName(string propertyName)
        {
            // The label names the coordinate Location holds: Y for a Global X slice, X otherwise.
            if (propertyName == nameof(Location))
                return XDirectionSlice() ? "Y Coordinate" : "X Coordinate";

            return base.DisplayName(propertyName);
        }

        public override                             bool    Visible(string propertyName, string categoryName)
        {
            // The layer row is shown only while DisplayReinforcementLayer is true, which the
            // constructor sets.
            if (propertyName ==  nameof(ReinforcementLayer))
                return DisplayReinforcementLayer;

            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Each option list is created once, on first request, and returned by
        /// StringDropDownOptions.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<string>>         SliceOptions = new Lazy<IReadOnlyList<string>>(() => new[] { GLOBALX, GLOBALY });

        private static readonly Lazy<IReadOnlyList<string>>         ReinfDirectionOptions = 
                                                        new Lazy<IReadOnlyList<string>>(() => new[] { REINFORCEMENT_X, REINFORCEMENT_Y });

        private static readonly Lazy<IReadOnlyList<string>>         LayerOptions = 
                                                        new Lazy<IReadOnlyList<string>>(() => new[] { TOPLAYER, BOTTOMLAYER });

        public override                 IReadOnlyList<string>   StringDropDownOptions(string propertyName)
        {
            if (propertyName == nameof(IsXDirectionSliceDropdown))
                return SliceOptions.Value;

            if (propertyName == nameof(IsXDirectionReinforcementDropdown))
                return ReinfDirectionOptions.Value;

            if (propertyName == nameof(ReinforcementLayer))
                return LayerOptions.Value;

            return base.StringDropDownOptions(propertyName);
        }


        public override IReadOnlyDictionary<string, Enum>           EnumConverter(string propertyName) 
        {
            if (propertyName == nameof(PlotTypes))
                return mDesignResultMap.Value;

            return base.EnumConverter(propertyName);
        }

        public override                             void    SetDynamicValue(string propertyName, string key, object value)
        {
            // The list entry is updated first, and base.SetDynamicValue still runs for this and
            // every other property.
            if (propertyName ==  nameof(PlotTypes))
                SetListValue(mPlotTypes, key, value);

            base.SetDynamicValue(propertyName, key, value);
        }

        private static               void            SetListValue<T>(List<T> collection, string key, object value)
        {
            // The key "Plot 2" splits into "Plot" and "2" and writes index 1. If the second part
            // is not a number, the list is left unchanged.
            var s   = key.Split(' ');
            if (int.TryParse(s[1], out int i))
                collection[i - 1] = (T)value;
        }
    }
}

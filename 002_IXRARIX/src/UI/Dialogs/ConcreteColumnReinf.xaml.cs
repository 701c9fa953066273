/*
 * Runs a modal WPF dialog that edits a column reinforcement description through a property
 * inspector and returns the edited value. The dialog wraps the incoming reinforcement in a
 * UIReinforcement, which holds a rectangular or round pattern editor; that editor's property
 * setters replace its immutable reinforcement with a modified copy on each edit. Switching the
 * pattern swaps in a fresh default editor and keeps the metric or imperial bar choice.
 * SetImagePath is given to the inspector as its change callback, so the preview image follows the
 * chosen pattern. OK checks Result for an error before closing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete.Column;

using IXRARIX.Core.Utility.Reflection;

using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for ConcreteColumnReinf.xaml
    /// </summary>
    public partial class ConcreteColumnReinf : INotifyPropertyChanged
    {
        public ConcreteColumnReinf(Window owner,
            IColumnReinforcement reinforcement,
            bool useMetricBars)
        {
            // Binding to itself lets the XAML read ImageSource from the dialog, which is why the
            // class raises PropertyChanged.
            DataContext = this;
            Owner = owner;
            InitializeComponent();
            // The inspector must be assigned before SetImagePath runs, because SetImagePath reads
            // the pattern back through mInspector.Inspector.
            mInspector.Inspector = new PrivateInspector(
                new UIReinforcement(reinforcement, useMetricBars), SetImagePath);
            mInspector.NameWidth = 175;
            SetImagePath();
        }

        /// <summary>
        /// Rebuilt on every read from the inspector's current editor, so it reflects every edit
        /// made so far; after a pattern switch it starts from that pattern's default.
        /// </summary>
        public IColumnReinforcement Result
        {
            get
            {
                return (mInspector.Inspector as PrivateInspector).UIReinf.GetReinf();
            }
        }

        /// <summary>
        /// Null means Result has no validation message; OnOK closes the dialog only in that case.
        /// </summary>
        private string Error
        {
            get
            {
                return Result.Error();
            }
        }

        /// <summary>
        /// Adapts UIReinforcement to the inspector: it keeps a typed reference for Result and
        /// SetImagePath and forwards the change callback to the base class.
        /// </summary>
        private class PrivateInspector : UI.Inspector.NotifyInspector
        {
            public UIReinforcement UIReinf { get; }

            /// <summary>
            /// Fixed display order for the three categories used by the attributes below; the names
            /// must match those Category strings exactly.
            /// </summary>
            private static readonly IEnumerable<string> mCategoryOrder = ImmutableList<string>.Empty
                .Add("Reinforcement Pattern")
                .Add("Longitudinal Reinforcement")
                .Add("Confining Reinforcement");

            public PrivateInspector(UIReinforcement obj, Action onChange) : base(obj, onChange)
            {
                this.UIReinf = obj;
            }
            protected override System.Collections.Generic.IEnumerable<UIObject> Objects => this.UIReinf.SequenceOne();

            /// <summary>
            /// Ignores categoryNames and always returns the fixed order.
            /// </summary>
            protected override System.Collections.Generic.List<string> CustomCategoryOrder(System.Collections.Generic.IEnumerable<string> categoryNames)
            {
                return mCategoryOrder.ToList();
            }
        }

        /// <summary>
        /// Top-level inspected object, which holds the pattern choice and the pattern-specific
        /// editor in BaseReinforcement.
        /// </summary>
        private class UIReinforcement : UIObject
        {
            public enum Pattern
            {
                Rectangular,
                Round
            }

            private Pattern mPattern;

            public UIReinforcement(IColumnReinforcement reinforcement, bool useMetricBars)
            {
                // IsRectanglePattern decides both the enum value and which editor wraps the input;
                // the matching `as` cast assumes the reinforcement's concrete type agrees with
                // that test.
                mPattern = reinforcement.IsRectanglePattern() ? Pattern.Rectangular : Pattern.Round;
                BaseReinforcement = reinforcement.IsRectanglePattern() ?
                    (UIBaseReinf)new UIRectanglePattern((reinforcement as RectangularPattern), useMetricBars) :
                    new UIRoundPattern((reinforcement as RoundPattern), useMetricBars);
            }

            public UIBaseReinf BaseReinforcement { get; set; }

            /// <summary>
            /// Delegates to whichever pattern editor is current, so a pattern switch changes which
            /// object comes back.
            /// </summary>
            internal IColumnReinforcement GetReinf()
            {
                return BaseReinforcement.GetReinforcement();
            }

            /// <summary>
            /// Non-generic base, so UIReinforcement can hold either pattern editor and read
            /// UseMetricBars without knowing its type.
            /// </summary>
            public abstract class UIBaseReinf : UIObject
            {
                public abstract IColumnReinforcement GetReinforcement();

                [Browsable(false)]
                public bool UseMetricBars { get; protected set; }
            }

            /// <summary>
            /// Shared editor for the properties common to both patterns. Every setter calls a With
            /// method and stores the returned object in Reinf instead of changing the object it
            /// had.
            /// </summary>
            public abstract class UIBaseReinf<T> : UIBaseReinf where T : IColumnReinforcement
            {
                public UIBaseReinf(T reinforcement, bool useMetricBars)
                {
                    UseMetricBars = useMetricBars;
                    Reinf = reinforcement;
                }

                /// <summary>
                /// Returns the latest copy held in Reinf, not the instance passed to the
                /// constructor.
                /// </summary>
                public override IColumnReinforcement GetReinforcement()
                {
                    return Reinf;
                }

                [System.ComponentModel.Browsable(false)]
                public T Reinf { get; protected set; }

                [Category("Longitudinal Reinforcement")]
                [DisplayName("Size")]
                [Description("Size of longitudinal reinforcement.")]
                public RebarSize ColumnRebarSize
                {
                    get
                    {
                        return Reinf.BarSize;
                    }
                    set
                    {
                        // The With method returns the interface type, so it is cast back to T; the
                        // cast throws if the returned object is not a T.
                        Reinf = (T)Reinf.WithBarSize(value);
                    }
                }

                [Category("Longitudinal Reinforcement")]
                [DisplayName("Main Fy")]
                [Description("The yield strength of the main longitudinal reinforcement.")]
                [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
                public double FyMain
                {
                    get
                    {
                        return Reinf.MainFy;
                    }
                    set
                    {
                        Reinf = (T)Reinf.WithMainFy(value);
                    }
                }

                [Category("Confining Reinforcement")]
                [DisplayName("Size")]
                [Description("The size of the column confinement reinforcement.")]
                public RebarSize ConfinementSize
                {
                    get
                    {
                        return Reinf.ConfinementSize;
                    }
                    set
                    {
                        Reinf = (T)Reinf.WithConfinementSize(value);
                    }
                }

                [Category("Confining Reinforcement")]
                [DisplayName("Fy")]
                [Description("The yield strength of the confining reinforcement.")]
                [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
                public double FyConfinement
                {
                    get
                    {
                        return Reinf.ConfinementFy;
                    }
                    set
                    {
                        Reinf = (T)Reinf.WithConfinementFy(value);
                    }
                }

                /// <summary>
                /// Any property whose lower-cased name contains "size" gets the bar-size names for
                /// the unit system; for example "ColumnRebarSize" becomes "columnrebarsize", which
                /// matches, and so does "ConfinementSize".
                /// </summary>
                public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
                {
                    if (propertyName.ToLower().Contains("size"))
                    {
                        if (UseMetricBars)
                        {
                            return Rebar.MetricSizeMap;
                        }
                        else
                        {
                            return Rebar.ImperialSizeMap;
                        }
                    }

                    return base.EnumConverter(propertyName);
                }
            }

            [Category("Reinforcement Pattern")]
            [DisplayName("Reinforcement Pattern")]
            [Description("The longitudinal rebar pattern used for the column.")]
            public Pattern RebarPattern
            {
                get
                {
                    return mPattern;
                }
                set
                {
                    // Setting the same value again does nothing, so re-selecting the current
                    // pattern keeps the user's edits.
                    if(RebarPattern != value)
                    {
                        mPattern = value;
                        // A different pattern drops the current edits and starts from that
                        // pattern's default reinforcement, keeping only the metric or imperial
                        // choice.
                        BaseReinforcement = value == Pattern.Rectangular ?
                            (UIBaseReinf)new UIRectanglePattern(RectangularPattern.FourNumberSixes, BaseReinforcement.UseMetricBars) :
                            new UIRoundPattern(RoundPattern.SixNumberFours, BaseReinforcement.UseMetricBars);
                        // Called after the editor swap, because the properties on show now come
                        // from a different pattern class.
                        InvalidateCategories();
                    }
                }
            }

            /// <summary>
            /// Maps the display text of each pattern to its enum value for RebarPattern.
            /// </summary>
            private static readonly Dictionary<string, Enum> mRebarPatternDictionary = new Dictionary<string, Enum>
            {
                {"Rectangular", Pattern.Rectangular},
                {"Round", Pattern.Round}
            };

            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {
                // Only RebarPattern uses this map; all other names go to the base class, which
                // handles the bar-size names.
                if (propertyName == "RebarPattern")
                {
                    return mRebarPatternDictionary;
                }

                return base.EnumConverter(propertyName);
            }

            /// <summary>
            /// Rectangular editor, which adds intermediate bar counts per face and the tie spacing.
            /// </summary>
            private class UIRectanglePattern : UIBaseReinf<RectangularPattern>
            {
                public UIRectanglePattern(RectangularPattern reinforcement, bool useMetricBars) : base(reinforcement, useMetricBars)
                {
                }

                [DisplayName("Total Bar Count")]             
                [Description("Total number of longitudinal bars in the cross-section.")]             
                [Category("Longitudinal Reinforcement")]
                public int TotalBarCount
                {
                    get
                    {
                        return Reinf.TotalBarCount;
                    }
                }

                [DisplayName("Intermediate Count, z face")]
                [Description("Number of intermediate bars on each local-z column face \n(i.e. number of bars per face, excluding the corners).")]
                [Category("Longitudinal Reinforcement")]
                [IntValueRange(0)]
                public int ZIntermediateCount
                {
                    get
                    {
                        return Reinf.ZIntermediateCount;
                    }
                    set
                    {
                        // WithZCount already returns RectangularPattern, so no cast is needed,
                        // unlike the inherited setters.
                        Reinf = Reinf.WithZCount(value);
                    }
                }

                [DisplayName("Intermediate Count, y face")]
                [Description("Number of intermediate bars on each local-y column face \n(i.e. number of bars per face, excluding the corners).")]
                [IntValueRange(0)]
                [Category("Longitudinal Reinforcement")]
                public int YIntermediateCount
                {
                    get
                    {
                        return Reinf.YIntermediateCount;
                    }
                    set
                    {
                        Reinf = Reinf.WithYCount(value);
                    }
                }

                [Category("Confining Reinforcement")]
                [DisplayName("Spacing")]
                [Description("The spacing (or pitch for spirals) of the column confinement reinforcement.")]
                [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
                public double ColumnTieSpacing
                {
                    get
                    {
                        return Reinf.ConfinementSpacing;
                    }
                    set
                    {
                        // `as` yields null instead of throwing if the returned object is not a
                        // RectangularPattern.
                        Reinf = Reinf.WithConfinementSpacing(value) as RectangularPattern;
                    }
                }
            }

            /// <summary>
            /// Round editor, which adds an editable total bar count and the spiral option.
            /// </summary>
            private class UIRoundPattern : UIBaseReinf<RoundPattern>
            {
                public UIRoundPattern(RoundPattern reinforcement, bool useMetricBars) : base(reinforcement, useMetricBars)
                {
                }

                /// <summary>
                /// At least six bars, matching the SixNumberFours default used when switching to
                /// this pattern.
                /// </summary>
                [IntValueRange(6)]
                [DisplayName("Total Bar Count")]
                [Description("Total number of longitudinal bars in the cross-section.")]
                [Category("Longitudinal Reinforcement")]
                public int TotalBarCount
                {
                    get
                    {
                        return Reinf.TotalBarCount;
                    }
                    set
                    {
                        Reinf = Reinf.WithCount(value);
                    }
                }

                [Category("Confining Reinforcement")]
                [Description("The spacing (or pitch for spirals) of the column confinement reinforcement.")]
                [DisplayName("Spacing")]
                [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
                public double ColumnTieSpacing
                {
                    get
                    {
                        return Reinf.ConfinementSpacing;
                    }
                    set
                    {
                        // `as` yields null instead of throwing if the returned object is not a
                        // RoundPattern.
                        Reinf = Reinf.WithConfinementSpacing(value) as RoundPattern;
                    }
                }

                [DisplayName("Is Confinement Spiral")]
                [Description("Is the column confinement reinforcement spiral ties?")]
                [Category("Confining Reinforcement")]
                [BooleanText("Yes","No")]
                public bool IsSpiral
                {
                    get
                    {
                        return Reinf.IsConfinementSpiral;
                    }
                    set
                    {
                        Reinf = Reinf.WithSpiralConfinement(value);
                    }
                }

                /// <summary>
                /// The spacing label depends on the current IsSpiral value: "Pitch" for spirals,
                /// otherwise the base name, which is normally "Spacing" from the attribute.
                /// </summary>
                public override string DisplayName(string propertyName)
                {
                    if(propertyName == nameof(ColumnTieSpacing) && IsSpiral)
                    {
                        return "Pitch";
                    }
                    return base.DisplayName(propertyName);
                }
            }
        }

        /// <summary>
        /// A plain auto-property with no notification of its own, so SetImagePath raises
        /// PropertyChanged after setting it.
        /// </summary>
        public string ImageSource { get; set; }

        /// <summary>
        /// Picks the preview image for the current pattern; the constructor calls it, and the
        /// inspector is given it as the change callback.
        /// </summary>
        private void SetImagePath()
        {
            // Reads the pattern through the inspector, so it fails if the inspector has not been
            // assigned yet.
            switch ((mInspector.Inspector as PrivateInspector).UIReinf.RebarPattern)
            {
                case UIReinforcement.Pattern.Rectangular:
                    ImageSource = "pack://application:,,,/VisualFoundation;component/Resources/ConcreteColumns/RectanglePattern.png";
                    break;
                case UIReinforcement.Pattern.Round:
                    ImageSource = "pack://application:,,,/VisualFoundation;component/Resources/ConcreteColumns/RoundPattern.png";
                    break;
                default:
                    // Throws for any enum value that has no image, so each new pattern needs a
                    // case here.
                    throw new IXRARIXException("Added a new UIReinforcement.Pattern");
            }
            // Without this event the bound image would keep showing the previous pattern.
            OnPropertyChanged(nameof(ImageSource));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Uses the null-conditional operator, so nothing happens when no one is listening.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void OnOK(object sender, RoutedEventArgs e)
        {
            // Error rebuilds Result and validates it on each read, so this check and the message
            // read below both run the validation.
            if (this.Error != null)
            {
                System.Windows.MessageBox.Show(this.Error,
                    Product.Information.Name,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Asterisk);
                // Returning without setting DialogResult keeps the dialog open so the user can
                // correct the input.
                return;
            }

            // Setting DialogResult on a modal window closes it, and ShowDialog returns true; the
            // caller then reads Result.
            this.DialogResult = true;
        }

        public void OnCancel(object sender, RoutedEventArgs e)
        {
            // False tells the caller to ignore Result.
            this.DialogResult = false;
        }
    }
}

/*
 * Exposes a concrete slab/wall design parameter set as a property-grid object. Edits are held as a
 * pending change rather than written straight into the parameters. Each setter discards any
 * pending copy, compares the new value with `mOriginal`, and only when they differ copies
 * `mOriginal` into `mTemplate` and applies that single change. Getters keep reading `mOriginal`,
 * so an edit shows only after `ClearTemplate` supplies a new original. Bar sizes and spacings live
 * in `Bars`, and environmental settings in `EnviroParameters`. The `Template` getter derives a
 * pending copy from those two when no setter has made one. Overrides of the UIObject members
 * decide visibility, read-only state, category order and dropdown labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.Immutable;

using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

using AceCommon;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Engine.Concrete.Code;
using IXRARIX.Core.Geometry;

namespace IXRARIX.Design.Plates.Concrete
{
  /// <summary>
  /// Grid object whose property values come from one ConcreteSlabParameterBuilder plus a fixed slab
  /// thickness.
  /// </summary>
  [DisplayName("Slab Design")]
  public class UISlabParameters : UIObject {
    /// <summary>
    /// Current committed parameters; every getter reads from here, and `ClearTemplate` replaces it.
    /// </summary>
    private ConcreteSlabParameterBuilder mOriginal;
    /// <summary>
    /// Pending edited copy of `mOriginal`, or null when nothing differs; each setter nulls it
    /// first, so at most one change is pending at a time.
    /// </summary>
    private ConcreteSlabParameterBuilder mTemplate;

    /// <summary>
    /// Thickness given to the constructor; the cover getters pass it to the reinforcement to
    /// compute top and bottom cover.
    /// </summary>
    private readonly double mThickness;
    /// <summary>
    /// UI choice for the x-bar direction, kept separately because CUSTOM has no vector of its own
    /// until one is set.
    /// </summary>
    private ETRebarXDirection mXDirectionType;
    /// <summary>
    /// Editable bar sizes and spacings, seeded from the original reinforcement by `GetSlabBars`.
    /// </summary>
    private readonly UISlabBars mBars;

    /// <summary>
    /// Environmental sub-object; its own template is compared against the original's environmental
    /// parameters in the `Template` getter.
    /// </summary>
    private UIEnviroParameters mEnviroParameters;
    /// <summary>
    /// Bars subclass whose labels name the local direction, e.g. an x location gives "Size (x-dir)"
    /// and "Spacing (x-dir)".
    /// </summary>
    private class UIBars : UISlabBars {
      public UIBars(bool oneLayer, SlabBars bars, bool? useMetric)
        : base(oneLayer, bars, useMetric)
      { }
      protected override string SizeName(Location location) {
        return "Size (" + Dir(location) + "-dir)";
      }
      protected override string SizeDescription(Location location) {
        return Description(location);
      }
      protected override string SpacingName(Location location) {
        return "Spacing (" + Dir(location) + "-dir)";
      }
      protected override string SpacingDescription(Location location) {
        return Description(location);
      }

      /// <summary>
      /// Builds a sentence from the mat name of the location and its direction letter; size and
      /// spacing share it.
      /// </summary>
      private static string Description(Location location) {
        return MatName(location) + " reinforcement details in the local " +
          Dir(location) + "-direction for the wall/slab.";
      }
      /// <summary>
      /// Any location for which `IsX` is false is reported as "y".
      /// </summary>
      private static string Dir(Location location) {
        return IsX(location) ? "x" : "y";
      }
    }

    [Browsable(false)]
    public ConcreteSlabParameterBuilder Original { get {
      return mOriginal;
    } }

    /// <summary>
    /// Returns the pending change. A setter may already have made one. Otherwise an environmental
    /// edit is checked first, and bar edits only when there is none.
    /// </summary>
    [Browsable(false)]
    public ConcreteSlabParameterBuilder Template { get {
      // Only computed when no setter has already produced a template; an existing template is
      // returned as is.
      if (mTemplate == null) {
        // An environmental change wins: if it differs, bar edits made in `Bars` are not picked up
        // in this call.
        if (EnviroParameters.Template != null && EnviroParameters.Template != mOriginal.EnviroParameters) {
          UpdateTemplate();
          mTemplate.EnviroParameters = EnviroParameters.Template;
        } else {
          // Rebuilds the reinforcement from the current `Bars` values; the template is only
          // created when that differs from the original's reinforcement, so an unedited grid
          // returns null.
          var newReinf = GetReinf();
          if (newReinf != null && !newReinf.Equals(mOriginal.Reinforcement)) {
            UpdateTemplate();
            mTemplate.Reinforcement = newReinf;
          }
        }
      }
      return mTemplate;
    } }

    /// <summary>
    /// Commits a new original and resynchronises all derived UI state from it, returning true when
    /// the refreshed bar set compares equal (==) to the previous one.
    /// </summary>
    public bool ClearTemplate(ConcreteSlabParameterBuilder original) {
      mOriginal = original;
      mTemplate = null;
      // The direction is recomputed from the vector, so a CUSTOM choice made without setting a
      // vector is replaced by whichever axis the original vector lies on.
      mXDirectionType = SetRebarXDirection(mOriginal.RebarXVector);
      // Resets the environmental sub-object so its template no longer differs from the new
      // original's environmental parameters.
      EnviroParameters.ResetTemplate(mOriginal.EnviroParameters, mOriginal.CodeType);

      // Keeps the old bars so the return value can tell callers whether the bar set changed.
      var oldBars = Bars.Bars;
      Bars.Bars = GetSlabBars();
      Bars.UseOneLayer = mOriginal.UseOneLayer;
      Bars.UseMetric = mOriginal.UseMetricBars;
      return Bars.Bars == oldBars;
    }

    /// <summary>
    /// Starts a fresh copy of the original; callers must call it before writing to `mTemplate`,
    /// since it is null otherwise.
    /// </summary>
    public void UpdateTemplate() {
      mTemplate = new ConcreteSlabParameterBuilder(mOriginal);
    }

    /// <summary>
    /// Used for custom x-bar vectors, which the CUSTOM branch of `RebarXDirection` does not set.
    /// </summary>
    public void SetCustomRebarXVector(ImmutableVector barX) {
      UpdateTemplate();
      mTemplate.RebarXVector = barX;
    }

    /// <summary>
    /// Seeds all UI state from the given parameters.
    /// </summary>
    public UISlabParameters(ConcreteSlabParameterBuilder parameters, double thickness) {
      // `mOriginal` must be set before `GetSlabBars` runs, since that helper reads its
      // reinforcement.
      Debugging.AssertObject(parameters, "parameters sent to UISlabParameters");
      mOriginal = parameters;
      EnviroParameters = new UIEnviroParameters(mOriginal.EnviroParameters, mOriginal.CodeType);
      mBars = new UISlabBars(parameters.UseOneLayer, GetSlabBars(), parameters.UseMetricBars);
      mTemplate = null;
      mThickness = thickness;
      // Classifies the original x-bar vector so the direction dropdown starts on the matching
      // choice.
      mXDirectionType = SetRebarXDirection(mOriginal.RebarXVector);
    }
  
    /// <summary>
    /// Tests the vector against global X, then Y, then Z, returning the first axis it aligns with
    /// and CUSTOM when none match.
    /// </summary>
    private ETRebarXDirection SetRebarXDirection(ImmutableVector rebarXVector) {
	    if (rebarXVector.IsAligned(Cartesian.X, true))
        return ETRebarXDirection.GLOBAL_X;
      if (rebarXVector.IsAligned(Cartesian.Y, true))
        return ETRebarXDirection.GLOBAL_Y;
      if (rebarXVector.IsAligned(Cartesian.Z, true))
        return ETRebarXDirection.GLOBAL_Z;
      return ETRebarXDirection.CUSTOM;
	  }

    /// <summary>
    /// Read-only; the thickness is fixed when this object is built.
    /// </summary>
    [Description("Concrete slab thickness.")]
    [Category("Concrete")]
    [DisplayName("Thickness")]
    [UnitsAttribute(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Thickness { get { return mThickness; } }

    [DisplayName("Specification")]
    [Category("Concrete")]
    [Description("The specification used for code checks and design.")]
    public ConcreteCodes.Specification CodeType {
      get { return mOriginal.CodeType; }
      // Setting the current value clears any pending template and creates none.
      set {
        mTemplate = null;
        if (mOriginal.CodeType != value) {
          UpdateTemplate();
          mTemplate.CodeType = value;
          // Visibility of other properties depends on the code type, so the grid's categories must
          // be rebuilt.
          InvalidateCategories(); // changes to isEnvironmental (etc)
        }
      }
    }

    [Category("Concrete")]
    [DisplayName("High Seismic?")]
    [BooleanText("Yes", "No")]
    [Description("When this box is checked, lower capacity reduction factors (phi) will be used. See ACI 21.2.4")]
    public bool HighSeismic {
      get { return mOriginal.HighSeismic; }
      set {
        // Same pattern as the other setters: drop the pending copy, then copy and change only when
        // the value differs.
        mTemplate = null;
        if (HighSeismic != value) {
          UpdateTemplate();
          mTemplate.HighSeismic = value;
        }
      }
    }
    
    [Category("Concrete")]
    [BooleanText("Yes", "No")]
    [Description("Should the elements use the seismic overstrength load combinations for design?")]
    [DisplayName("Overstrength?")]
    public bool UseSeismicOverstrength {
      get { return mOriginal.UseSeismicOverstrength; }
      set {
        mTemplate = null;
        if (UseSeismicOverstrength != value) {
          UpdateTemplate();
          mTemplate.UseSeismicOverstrength = value;
        }
      }
    }

    [Category("Concrete")]
    [DisplayName("Disable Checks?")]
    [Description("When turned on, plates in this mesh will not be checked.")]
    [BooleanText("Yes", "No")]
    public bool DisableChecks {
      // The builder stores an enabled flag, so this property is its negation in both directions.
      get { return !mOriginal.Enabled; }
      set {
        mTemplate = null;
        if (DisableChecks != value) {
          UpdateTemplate();
          mTemplate.Enabled = !value;
        }
      }
    }

    [Description("Select the method used to calculate the minimum reinforcement ratio for design checks.")]
    [DisplayName("Min. Steel Ratio")]
    [Category("Minimum Steel")]
    public MinimumSteelOption MinimumSteelOption {
      get { return mOriginal.MinimumSteelOption; }
      set {
        mTemplate = null;
        if (MinimumSteelOption != value) {
          UpdateTemplate();
          mTemplate.MinimumSteelOption = value;
        }
      }
    }

    [Description("Should the flexural AsMin provisions be included in checking the minimum required area of flexural reinforcement?")]
    [DisplayName("Check Flexural AsMin Provision?")]
    [Category("Minimum Steel")]
    [BooleanText("Yes", "No")]
    public bool CheckFlexuralAsMin {
      get { return mOriginal.CheckFlexuralAsMin; }
      set {
        mTemplate = null;
        if(CheckFlexuralAsMin != value) {
          UpdateTemplate();
          mTemplate.CheckFlexuralAsMin = value;
        }
      }
    }

    [Description("Select the method used to check the maximum bar spacing limits.\r\nMinimum spacing limits are always checked.")]
    [Category("Minimum Steel")]
    [DisplayName("Max Spacing Limits")]
    public SpacingCheckOption SpacingCheckOption {
      get { return mOriginal.SpacingCheckOption; }
      set {
        mTemplate = null;
        if (SpacingCheckOption != value) {
          UpdateTemplate();
          mTemplate.SpacingCheckOption = value;
        }
      }
    }

    [Category("Minimum Steel")]
    [Description("Select where the minimum steel should be placed in the cross section during desing checks.")]
    [DisplayName("Min. Steel Placement")]
    public MinimumSteelPlacement MinimumSteelPlacement {
      get { return mOriginal.MinimumSteelPlacement; }
      set {
        mTemplate = null;
        if (MinimumSteelPlacement != value) {
          UpdateTemplate();
          mTemplate.MinimumSteelPlacement = value;
        }
      }
    }

    [Description("Are the x-direction bars oriented vertically? Used for wall minimum steel calculations.")]
    [DisplayName("Are x-bars Vertical?")]
    [BooleanText("Yes", "No")]
    [Category("Minimum Steel")]
    public bool IsXVerticalDirection {
      get { return mOriginal.IsXVerticalDirection; }
      set {
        mTemplate = null;
        if (IsXVerticalDirection != value) {
          UpdateTemplate();
          mTemplate.IsXVerticalDirection = value;
        }
      }
    }

    [DisplayName("As/Ag (x-dir)")]
    [Description("Minimum reinforcement ratio to be used for the x-direction bars during design checks.")]
    [Category("Minimum Steel")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 1)]
    public double CustomXRhoMin {
      get { return mOriginal.XdirectionRhoMin; }
      set {
        mTemplate = null;
        // Doubles are compared with `DoubleUtility.Equals` rather than ==, so the template is
        // created only when the value really differs.
        if (!DoubleUtility.Equals(CustomXRhoMin, value)) {
          UpdateTemplate();
          mTemplate.XdirectionRhoMin = value;
        }
      }
    }

    [Description("Minimum reinforcement ratio to be used for the y-direction bars during design checks.")]
    [DisplayName("As/Ag (y-dir)")]
    [Category("Minimum Steel")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 1)]
    public double CustomYRhoMin {
      get { return mOriginal.YdirectionRhoMin; }
      set {
        mTemplate = null;
        if (!DoubleUtility.Equals(CustomYRhoMin, value)) {
          UpdateTemplate();
          mTemplate.YdirectionRhoMin = value;
        }
      }
    }

    private ISlabReinforcement Reinf {
      get { return mOriginal.Reinforcement; }
    }

    [Category("Reinforcement (General)")]
    [DisplayName("Use Metric Bars?")]
    [BooleanText("Yes", "No")]
    [Description("Use metric rebar sizes during design checks?  \r\nAlso causes design results to be reported on a per meter basis.\r\nUnits for spacing and yield stress are set globally in the Project Units Dialog.")]
    public bool UseMetricBars {
      get { return mOriginal.UseMetricBars; }
      set {
        mTemplate = null;
        if (UseMetricBars != value) {
          UpdateTemplate();
          mTemplate.UseMetricBars = value;
        }
      }
    }

    [UnitsAttribute(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [DisplayName("Steel Fy")]
    [Category("Reinforcement (General)")]
    [Description("Yield stress of the main longitudinal steel reinforcement in the wall/slab.")]
    public double SteelFy {
      // Yield stress lives on the reinforcement object, so the setter stores a new reinforcement
      // built with `WithFy` instead of a field.
      get { return Reinf.Fy; }
      set {
        mTemplate = null;
        if (!DoubleUtility.Equals(SteelFy, value)) {
          UpdateTemplate();
          mTemplate.Reinforcement = Reinf.WithFy(value);
        }
      }
    }

    [Category("Reinforcement (General)")]
    [DisplayName("Direction of x-bars")]
    [Description("Choose the global direction for the x-reinforcement.")]
    public ETRebarXDirection RebarXDirection {
      // Returns the UI choice, which may be CUSTOM even when the stored vector lies on an axis.
      get { return mXDirectionType; }
      set {
        mTemplate = null;
        if (RebarXDirection != value) {
          mXDirectionType = value;
          // Axis choices write the matching global unit vector into the template; CUSTOM only
          // records the choice and reveals `CustomXVector`, leaving the vector unchanged.
          switch (value) {
            case ETRebarXDirection.GLOBAL_X:
              UpdateTemplate();
              mTemplate.RebarXVector = ImmutableVector.GlobalX;
              break;
            case ETRebarXDirection.GLOBAL_Y:
              UpdateTemplate();
              mTemplate.RebarXVector = ImmutableVector.GlobalY;
              break;
            case ETRebarXDirection.GLOBAL_Z:
              UpdateTemplate();
              mTemplate.RebarXVector = ImmutableVector.GlobalZ;
              break;
            case ETRebarXDirection.CUSTOM:
              break;
          }
        }
      }
    }

    [DialogControl]
    [DisplayName("  X-Bar Vector")]
    [Category("Reinforcement (General)")]
    public string CustomXVector {
      // Shows the original x-bar vector as text with no unit label; visible only when the
      // direction is CUSTOM.
      get { return mOriginal.RebarXVector.PrintVector(ETUnitFormat.NICE_UNIT, 1, ETShowUnit.NO_UNIT); }
    }

    [Browsable(false)]
    public double DeltaX {
      get { return mOriginal.RebarXVector.X; }
      // Each component setter keeps the other two components from the original vector, e.g.
      // setting `DeltaX` to 0.5 on (1,0,0) stores (0.5,0,0).
      set {
        mTemplate = null;
        if (!DoubleUtility.Equals(DeltaX, value)) {
          UpdateTemplate();
          mTemplate.SetCustomRebarXVector(value, DeltaY, DeltaZ);
        }
      }
    }

    [Browsable(false)]
    public double DeltaY {
      get { return mOriginal.RebarXVector.Y; }
      set {
        mTemplate = null;
        if (!DoubleUtility.Equals(DeltaY, value)) {
          UpdateTemplate();
          mTemplate.SetCustomRebarXVector(DeltaX, value, DeltaZ);
        }
      }
    }

    [Browsable(false)]
    public double DeltaZ {
      get { return mOriginal.RebarXVector.Z; }
      set {
        mTemplate = null;
        if (!DoubleUtility.Equals(DeltaZ, value)) {
          UpdateTemplate();
          mTemplate.SetCustomRebarXVector(DeltaX, DeltaY, value);
        }
      }
    }

    [Description("Configuration of the reinforcement in the wall/slab.")]
    [StringComboBox()]
    [DisplayName("Bar Configuration")]
    [Category("Reinforcement (General)")]
    public string BarConfiguration {
      // Maps the one-layer flag to the two dropdown strings offered in `StringDropDownOptions`.
      get { return mOriginal.UseOneLayer ? "Single Mat" : "Double Mat"; }
      set {
        mTemplate = null;
        if (BarConfiguration != value) {
          UpdateTemplate();
          // Any string other than "Single Mat" yields a two-layer configuration.
          mTemplate.UseOneLayer = value == "Single Mat";
        }
      }
    }

    [DisplayName("Top Cover")]
    [UnitsAttribute(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Description("Clear distance between the outter reinforcing mat and the top of the wall/slab.")]
    [Category("Reinforcement (General)")]
    public double TopCover {
      // Cover is computed by the reinforcement from the slab thickness.
      get { return Reinf.GetTopCover(mThickness); }
      set {
        mTemplate = null;
        if (!DoubleUtility.Equals(TopCover, value)) {
          UpdateTemplate();
          // Only two-mat reinforcement has a separate top cover; `IsPropertyReadOnly` locks this
          // property for a single mat.
          var twoMat = Reinf as TwoMatReinforcement;
          if (twoMat != null) {
            mTemplate.Reinforcement = twoMat.WithTopCover(value);
          }
        }
      }
    }

    [Description("Clear distance between the outter reinforcing mat and the bottom of the wall/slab.")]
    [UnitsAttribute(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [DisplayName("Bottom Cover")]
    [Category("Reinforcement (General)")]
    public double BottomCover {
      get { return Reinf.GetBottomCover(mThickness); }
      set {
        mTemplate = null;
        if (!DoubleUtility.Equals(BottomCover, value)) {
          UpdateTemplate();
          // Both layouts have a bottom cover, so each is handled with its own `WithBottomCover`.
          var twoMat = Reinf as TwoMatReinforcement;
          if (twoMat != null) {
            mTemplate.Reinforcement = twoMat.WithBottomCover(value);
          } else {
            var singleMat = Reinf as SingleMatReinforcement;
            if (singleMat != null) {
              mTemplate.Reinforcement = singleMat.WithBottomCover(value);
            }
          }
        }
      }
    }

    /// <summary>
    /// Bar sizes and spacings are edited through this object; `GetReinf` reads them back when
    /// `Template` is requested.
    /// </summary>
    public UISlabBars Bars { get { return mBars; } }

    [DisplayName("Are x-bars Top Layer?")]
    [BooleanText("Yes", "No")]
    [Category("Reinforcement (Top Mat)")]
    [Description("Are the x-direction bars the top layer (local +z side) of the mat?")]
    public bool AreTopMatXBarsTopLayer {
      // Reports false when the reinforcement is not two-mat; the category is hidden in that case.
      get { return GetDoubleMatOrientation(isTop: true); }
      set {
        mTemplate = null;
        if (AreTopMatXBarsTopLayer != value) {
          UpdateTemplate();
          SetDoubleMatOrientation(value, isTopMat: true);
        }
      }
    }

    [Category("Reinforcement (Bottom Mat)")]
    [BooleanText("Yes", "No")]
    [DisplayName("Are x-bars Top Layer?")]
    [Description("Are the x-direction bars the top layer (local +z side) of the mat?")]
    public bool AreBottomMatXBarsTopLayer {
      get { return GetDoubleMatOrientation(isTop: false); }
      set {
        mTemplate = null;
        if (AreBottomMatXBarsTopLayer != value) {
          UpdateTemplate();
          SetDoubleMatOrientation(value, isTopMat: false);
        }
      }
    }

    [Description("Are the x-direction bars the top layer (local +z side) of the mat?")]
    [DisplayName("Are x-bars Top Layer?")]
    [BooleanText("Yes", "No")]
    [Category("Reinforcement (Single Mat)")]
    public bool AreSingleMatXBarsTopLayer {
      get { return GetSingleMatOrientation(); }
      set {
        mTemplate = null;
        if (AreSingleMatXBarsTopLayer != value) {
          UpdateTemplate();
          SetSingleMatOrientation(value);
        }
      }
    }

    /// <summary>
    /// Set once in the constructor; `ClearTemplate` resets its contents instead of replacing it.
    /// </summary>
    public UIEnviroParameters EnviroParameters { get { return mEnviroParameters; } private set { mEnviroParameters = value; } }

    #region UIObject members

    /// <summary>
    /// Property rules are checked first and only hide properties; the category rules then decide
    /// outright. Anything unmatched falls back to the base class.
    /// </summary>
    public override bool Visible(string propertyName, string categoryName) {
      if (propertyName == "IsXVerticalDirection"
        && MinimumSteelOption != MinimumSteelOption.Wall) {
        return false;
      }

      if (propertyName == "MinimumSteelPlacement") {
		    // Placement is hidden when there is no minimum steel or only one mat of bars.
		    if (MinimumSteelOption == MinimumSteelOption.None || mOriginal.UseOneLayer) {
          return false;
        }
      }
      
      if (propertyName == "CustomXRhoMin"
        && MinimumSteelOption != MinimumSteelOption.UserSpecifiedRatio) {
        return false;
      }

      if (propertyName == "CustomYRhoMin"
        && MinimumSteelOption != MinimumSteelOption.UserSpecifiedRatio) {
          return false;
      }

      if (propertyName == "CustomXVector"
          && RebarXDirection != ETRebarXDirection.CUSTOM) {
          return false;
      } 

      // Top and bottom mat categories show only for two layers, and the single-mat category only
      // for one.
      if (categoryName == "Reinforcement (Top Mat)" ||
            categoryName == "Reinforcement (Bottom Mat)") {
          return !mOriginal.UseOneLayer;

      }

      if (categoryName == "Reinforcement (Single Mat)") {
        return mOriginal.UseOneLayer;
      }

      // Environmental settings apply only to ACI 350 specifications.
      if(propertyName == "EnviroParameters") {
        return ConcreteCodes.IsACI350Spec(mOriginal.CodeType);
      }

      if (propertyName == "HighSeismic") {
        return ConcreteCodes.IsACI318Spec(mOriginal.CodeType) || ConcreteCodes.IsACI350Spec(mOriginal.CodeType);
      }

      return base.Visible(propertyName, categoryName);
    }

    /// <summary>
    /// Top cover cannot be edited for a single mat, since the setter only changes two-mat
    /// reinforcement.
    /// </summary>
    public override bool IsPropertyReadOnly(string propertyName) {
      if (propertyName == "TopCover") {
        return mOriginal.UseOneLayer;
      }
      return base.IsPropertyReadOnly(propertyName);
    }

    /// <summary>
    /// Display order of categories; `BrowsableProperties` sorts by position in this list.
    /// </summary>
    static private readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
      .Add("Concrete")
      .Add("Minimum Steel")
      .Add("Reinforcement (General)")
      .Add("Reinforcement (Top Mat)")
      .Add("Reinforcement (Bottom Mat)")
      .Add("Reinforcement (Single Mat)")
      .Add("Environmental Structures")
    ;

    /// <summary>
    /// Groups properties by category and orders groups by list position. A category missing from
    /// the list gets index -1 and sorts first. OrderBy is stable, so order inside each group is
    /// kept.
    /// </summary>
    public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties() {
      return base.BrowsableProperties()
        .GroupBy(p => p.Category)
        .OrderBy(category => mCategoryOrder.IndexOf(category.Key))
        .SelectMany(group => group)
      ;
    }

    public override IReadOnlyList<string> StringDropDownOptions(string propertyName) {
      if (propertyName == "BarConfiguration") {
        // Order here is the dropdown order, so "Double Mat" appears first.
        return new List<string>() { "Double Mat", "Single Mat" };
      }
      return new List<string>() { "work needed" };
    }

    /// <summary>
    /// Lazy maps are built on first request, turning display names into enum values for the
    /// dropdowns.
    /// </summary>
    static private readonly Lazy<IReadOnlyDictionary<string, Enum>> mCodeTypeMap
      = MakeLazyMap(ConcreteCodes.SlabSpecifications, s => ConcreteCodes.Name(s));

    static private readonly Lazy<IReadOnlyDictionary<string, Enum>> mMinimumSteelPlacementDictionary
      = MakeLazyMap(ConcreteSlabUtility.MinSteelPlacementTypes, p => ConcreteSlabUtility.Description(p));

    static private readonly Lazy<IReadOnlyDictionary<string, Enum>> mMinimumSteelOptionDictionary 
      = MakeLazyMap(ConcreteSlabUtility.MinSteelOptionTypes, m => ConcreteSlabUtility.Description(m));

    /// <summary>
    /// Fixed label-to-value maps for spacing checks and x-bar direction.
    /// </summary>
    static private readonly Dictionary<string, Enum> mSpacingCheckDictionary
      = new Dictionary<string, Enum>() {
      { "One-Way Slab", SpacingCheckOption.ONEWAYSLAB },
      { "Two-Way Slab", SpacingCheckOption.TWOWAYSLAB },
      { "Wall", SpacingCheckOption.WALL },
      { "None", SpacingCheckOption.NONE },
    };

    static private readonly Dictionary<string, Enum> mReinforcementLayoutDictionary
      = new Dictionary<string, Enum>() {
      { "Global X", ETRebarXDirection.GLOBAL_X },
      { "Global Y", ETRebarXDirection.GLOBAL_Y },
      { "Global Z", ETRebarXDirection.GLOBAL_Z },
      { "Custom Direction", ETRebarXDirection.CUSTOM },
    };

    /// <summary>
    /// Exact property names are matched first, so a listed name containing "size" never reaches the
    /// rebar size check.
    /// </summary>
    public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName) {
      if (propertyName == "MinimumSteelOption") {
        return mMinimumSteelOptionDictionary.Value;
      }
      if (propertyName == "MinimumSteelPlacement") {
        return mMinimumSteelPlacementDictionary.Value;
      }
      if(propertyName == "SpacingCheckOption") {
        return mSpacingCheckDictionary;
      }
      if (propertyName == "RebarXDirection") {
        return mReinforcementLayoutDictionary;
      }
      if (propertyName == "CodeType") {
        return mCodeTypeMap.Value;
      }
      // Any other property whose name contains "size" in any case gets the metric or imperial
      // rebar size map, chosen from the original's metric setting.
      if (propertyName.ToLower().Contains("size")) {
        return UseMetricBars ? Rebar.MetricSizeMap : Rebar.ImperialSizeMap;
      }
      return base.EnumConverter(propertyName);
    }

    /// <summary>
    /// The flexural minimum-steel label and description name the code clause, so they change with
    /// the selected specification.
    /// </summary>
    public override string DisplayName(string propertyName) {
      if (propertyName == "CheckFlexuralAsMin") {
        return FlexuralAsMinReference() + " Min Steel";
      }
      return base.DisplayName(propertyName);
    }

    public override string Description(string propertyName) {
      if (propertyName == "CheckFlexuralAsMin") {
        return "Should the minimum steel requirements of " + FlexuralAsMinReference() + " be checked for " + "flexural bars in tension?";
      }
      return base.Description(propertyName);
    }
    
    private string FlexuralAsMinReference() {
      return ConcreteCodes.FlexuralAsMinReference(mOriginal.CodeType);
    }

    #endregion // UIObject members
    #region local helper methods
    /// <summary>
    /// False for anything but two-mat reinforcement; otherwise reads the chosen mat's x-on-top
    /// flag.
    /// </summary>
    private bool GetDoubleMatOrientation(bool isTop) {
      var twoMat = Reinf as TwoMatReinforcement;
      return twoMat != null && (isTop ? twoMat.Top.IsXOnTop : twoMat.Bottom.IsXOnTop);
    }

    /// <summary>
    /// Writes to `mTemplate`, so `UpdateTemplate` must run first; a single-mat reinforcement leaves
    /// the template unchanged.
    /// </summary>
    private void SetDoubleMatOrientation(bool isXTopLayer, bool isTopMat) {
      var twoMat = Reinf as TwoMatReinforcement;
      if (twoMat != null) {
        var newMat = isXTopLayer
          ? (isTopMat ? twoMat.Top.WithXOnTop() : twoMat.Bottom.WithXOnTop())
          : (isTopMat ? twoMat.Top.WithYOnTop() : twoMat.Bottom.WithYOnTop());
        // Only the chosen mat is replaced; the other mat is carried over from the original.
        mTemplate.Reinforcement = isTopMat
          ? twoMat.WithTopMat(newMat)
          : twoMat.WithBottomMat(newMat);
      }
    }

    /// <summary>
    /// False when the reinforcement is not single-mat.
    /// </summary>
    private bool GetSingleMatOrientation() {
      var singleMat = Reinf as SingleMatReinforcement;
      return singleMat != null && singleMat.Mat.IsXOnTop;
    }

    /// <summary>
    /// Like `SetDoubleMatOrientation`, this writes into an existing template and does nothing for
    /// two-mat reinforcement.
    /// </summary>
    private void SetSingleMatOrientation(bool isXTopLayer) {
      var singleMat = Reinf as SingleMatReinforcement;
      if (singleMat != null) {
        var newMat = isXTopLayer
          ? singleMat.Mat.WithXOnTop()
          : singleMat.Mat.WithYOnTop();
        mTemplate.Reinforcement = singleMat.WithMat(newMat);
      }
    }

    /// <summary>
    /// Packs the original bars into the six SlabBars slots: single x/y, top x/y, bottom x/y, with
    /// unused slots null.
    /// </summary>
    private SlabBars GetSlabBars() {
      var singleMat = mOriginal.Reinforcement as SingleMatReinforcement;
      if (singleMat != null) {
        return new SlabBars(
          singleMat.Mat.XBars, singleMat.Mat.YBars,
          null, null, null, null
        );
      }

      // Any reinforcement that is not single-mat is treated as two-mat here.
      var twoMat = mOriginal.Reinforcement as TwoMatReinforcement;
      return new SlabBars(
        null, null,
        twoMat.Top.XBars, twoMat.Top.YBars,
        twoMat.Bottom.XBars, twoMat.Bottom.YBars
      );
    }

    /// <summary>
    /// Inverse of `GetSlabBars`: copies the edited bars back onto the original layout, keeping its
    /// orientation, cover and yield stress.
    /// </summary>
    private ISlabReinforcement GetReinf() {
      var bars = Bars.Bars;
      var singleMat = mOriginal.Reinforcement as SingleMatReinforcement;
      if (singleMat != null) {
        var newMat = singleMat.Mat
          .WithXBars(bars.SingleX)
          .WithYBars(bars.SingleY)
        ;
        return singleMat.WithMat(newMat);
      }
      var twoMat = mOriginal.Reinforcement as TwoMatReinforcement;
      // Both mats are rebuilt even if only one changed; `Template` then compares the whole result
      // with `Equals`.
      var top = twoMat.Top.WithXBars(bars.TopX).WithYBars(bars.TopY);
      var bottom = twoMat.Bottom.WithXBars(bars.BottomX).WithYBars(bars.BottomY);
      return twoMat.WithTopMat(top).WithBottomMat(bottom);
    }
    #endregion
    /// <summary>
    /// Direction choices for the x-bars; `mReinforcementLayoutDictionary` gives their dropdown
    /// labels.
    /// </summary>
    public enum ETRebarXDirection {
      GLOBAL_X,
      GLOBAL_Y,
      GLOBAL_Z,
      CUSTOM
    }


  }
}

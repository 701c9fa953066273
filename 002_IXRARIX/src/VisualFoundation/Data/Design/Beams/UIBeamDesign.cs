/*
 * Presents a concrete beam's design settings as editable, categorized properties for a
 * property-grid style editor. Every displayed value is read from the wrapped original member,
 * while edits are staged in a separate template member. Each setter drops any earlier template and
 * compares the new value with the original's. Only when the two differ does it copy the original
 * into a new template and rebuild that template's immutable concrete beam parameters through a
 * builder, so the template carries one change from the original at a time. Overrides at the end
 * supply enum name tables, drop-down strings and property visibility for the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using static IXRARIX.Design.Members.Concrete.ConcreteCodes;

namespace IXRARIX.VisualFoundation.Data.Design.Beams
{
  /// <summary>
  /// The display name labels this object in the editor, and the Category attributes below group its
  /// properties into sections.
  /// </summary>
  [DisplayName("Beam Design")]
  public class UIBeamDesign : UIObject
  {
    /// <summary>
    /// The member being edited. It is only read here, so every getter reflects its state and never
    /// the staged template.
    /// </summary>
    private readonly DesignMember mOriginal;
    /// <summary>
    /// Staged copy holding the one pending edit. It is null when the last value set matched the
    /// original or the template was cleared.
    /// </summary>
    private DesignMember mTemplate;

    [Browsable(false)]
    public DesignMember Original
    {
      get { return mOriginal; }
    }

    /// <summary>
    /// Callers read this to find the edit a setter made. Edits from several setters do not
    /// accumulate, because each setter clears it and starts again from the original.
    /// </summary>
    [Browsable(false)]
    public DesignMember Template
    {
      get { return mTemplate; }
      private set { mTemplate = value; }
    }

    /// <summary>
    /// Every setter calls this first, so a set that matches the original leaves no template behind.
    /// </summary>
    public void ClearTemplate()
    {
      Template = null;
    }

    /// <summary>
    /// Must run before GetBuilder, which dereferences Template and would throw a
    /// NullReferenceException if the template were still null.
    /// </summary>
    private void UpdateTemplate()
    {
      Template = new DesignMember(Original);
    }

    /// <summary>
    /// Wraps the member without staging anything; the template stays null until a setter sees a
    /// changed value.
    /// </summary>
    public UIBeamDesign(DesignMember m)
    {
      mOriginal = m;
      Template = null;
    }

    [Description("The specification used for code checks and design.")]
    [DisplayName("Specification")]
    [Category("Beam Details")]
    public Specification CodeType
    {
      get { return Original.ConcreteBeamParams.CodeType; }
      // The comparison is against the original's code, so setting the current specification again
      // leaves Template null. A different value copies the original and swaps in parameters
      // rebuilt with only the code replaced.
      set
      {
        ClearTemplate();
        if (CodeType != value)
        {
          UpdateTemplate();
          var builder = GetBuilder();
          builder.CodeType = value;
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [BooleanText("Yes", "No")]
    [Category("Beam Details")]
    [Description("Disable Design Checks")]
    [DisplayName("Disable Checks")]
    public bool DisableChecks
    {
      get { return Original.DisableChecks; }
      // This flag lives on the member itself rather than in its concrete beam parameters, so it is
      // written to the template directly with no builder.
      set
      {
        ClearTemplate();
        if (DisableChecks != value)
        {
          UpdateTemplate();
          Template.DisableChecks = value;
        }
      }
    }

    [BooleanText("Yes", "No")]
    [Category("Beam Details")]
    [Description("When this box is checked, lower capacity reduction factors (phi) will be used. See ACI 21.2.4")]
    [DisplayName("High Seismic?")]
    public bool HighSeismic
    {
      get { return Original.ConcreteBeamParams.HighSeismic; }
      // Visible below shows this only when the original uses ACI2014, but the setter itself does
      // not check the code.
      set
      {
        ClearTemplate();
        if (HighSeismic != value)
        {
          UpdateTemplate();
          var builder = GetBuilder();
          builder.HighSeismic = value;
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [DisplayName("Overstrength?")]
    [Category("Beam Details")]
    [Description("Should the elements use the seismic overstrength load combinations for design?")]
    [BooleanText("Yes", "No")]
    public bool Overstrength
    {
      get { return Original.ConcreteBeamParams.UseSeismicOverstrength; }
      set
      {
        // Follows the same clear, compare, copy and rebuild order as the other parameter setters,
        // writing only UseSeismicOverstrength.
        ClearTemplate();
        if (Overstrength != value)
        {
          UpdateTemplate();
          var builder = GetBuilder();
          builder.UseSeismicOverstrength = value;
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [StringComboBox]
    [DisplayName("Check Level")]
    [Description(
      "Determines the level of detail reported from design checks.\r\n" +
      "Each Limit State: \r\n" +
      "    Checks each limit state even if a previous limit state failed.\r\n" +
      "    This level will only consider the controlling location and result case\r\n" +
      "    for each limit state.\r\n" +
      "All:\r\n" +
      "    No attempt is made to search for extremes during the design checks. \r\n" +
      "    Every point along the member and every result case is checked\r\n" +
      "    and reported. This is the slowest options and may lead to very\r\n" +
      "    large reports.")]
    [Category("Beam Details")]
    public String Level
    {
      // Translates the stored check level to its display text. A check level with no entry in
      // mCheckLevelMap makes the indexer throw KeyNotFoundException.
      get { return mCheckLevelMap[Original.ConcreteBeamParams.CheckLevel]; }
      set
      {
        ClearTemplate();
        if (Level != value)
        {
          UpdateTemplate();
          var builder = GetBuilder();
          // Reverse lookup by display text. For example, "All" maps back to CheckLevel.All, while
          // text matching no entry yields the default KeyValuePair and so default(CheckLevel).
          builder.CheckLevel = mCheckLevelMap.FirstOrDefault(p => p.Value == value).Key;
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [Category("Beam Details")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    [Description("Width of supporting columns at start of beam.  \r\n" +
                 "The width is used for determining where critical shear \r\n" +
                 "and moment sections are at the ends of the beam.")]
    [DisplayName("Start Column Width")]
    public double StartFramingWidth
    {
      get { return Original.ConcreteBeamParams.FramingSizeAtStart; }
      set
      {
        ClearTemplate();
        // Doubles are compared through DoubleUtility.Equals rather than ==, so whether a nearly
        // equal width counts as unchanged is decided by that helper.
        if (!DoubleUtility.Equals(StartFramingWidth, value))
        {
          UpdateTemplate();
          var builder = GetBuilder();
          builder.FramingSizeAtStart = value;
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [Description("Width of supporting columns at end of beam.  \r\n" +
                 "The width is used for determining where critical shear \r\n" +
                 "and moment sections are at the ends of the beam.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    [Category("Beam Details")]
    [DisplayName("End Column Width")]
    public double EndFramingWidth
    {
      get { return Original.ConcreteBeamParams.FramingSizeAtEnd; }
      set
      {
        ClearTemplate();
        if (!DoubleUtility.Equals(EndFramingWidth, value))
        {
          UpdateTemplate();
          var builder = GetBuilder();
          builder.FramingSizeAtEnd = value;
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [DisplayName("Shear \"@ d\" from start?")]
    [Category("Beam Details")]
    [Description("Calcualtes the critical shear at \"d\" from the face of the supporting member.")]
    [BooleanText("Yes", "No")]
    public bool ShearAtDFromStart
    {
      get { return Original.ConcreteBeamParams.IgnoreShearFromStartToD; }
      // Reads and writes IgnoreShearFromStartToD directly with no inversion, so Yes in the grid
      // stores true in that parameter.
      set
      {
        ClearTemplate();
        if (ShearAtDFromStart != value)
        {
          UpdateTemplate();
          var builder = GetBuilder();
          builder.IgnoreShearFromStartToD = value;
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [Description("Calcualtes the critical shear at \"d\" from the face of the supporting member.")]
    [DisplayName("Shear \"@ d\" from end?")]
    [Category("Beam Details")]
    [BooleanText("Yes", "No")]
    public bool ShearAtDFromEnd
    {
      get { return Original.ConcreteBeamParams.IgnoreShearFromDToEnd; }
      // Like the start flag, this maps straight onto IgnoreShearFromDToEnd with no inversion.
      set
      {
        ClearTemplate();
        if (ShearAtDFromEnd != value)
        {
          UpdateTemplate();
          var builder = GetBuilder();
          builder.IgnoreShearFromDToEnd = value;
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [Description("Use metric rebar sizes during design checks?  \r\n" +
                 "Units for length and stress fields are set globally in the Project Units Dialog.")]
    [DisplayName("Use Metric Bars?")]
    [Category("Reinforcement Details")]
    [BooleanText("Yes", "No")]
    public bool UseMetricBars
    {
      get { return Original.ConcreteBeamParams.MetricRebarSizes; }
      set
      {
        // The check compares against the original's flag, so switching back to the original's unit
        // system stages nothing.
        ClearTemplate();
        if (UseMetricBars != value)
        {
          UpdateTemplate();
          var builder = GetBuilder();
          builder.MetricRebarSizes = value;
          // Alongside the flag, the existing longitudinal bar sets and the stirrups are passed
          // through ToggleUSorMetric with the new flag. All three changes land in the same rebuilt
          // parameters.
          builder.Reinforcement = builder.Reinforcement.ToggleUSorMetric(value);
          builder.Stirrups = builder.Stirrups.ToggleUSorMetric(value);
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [DisplayName("Longitudinal Fy")]
    [Description("The yield strength of the longitudinal reinforcement.")]
    [Category("Reinforcement Details")]
    public double LongFy
    {
      get { return Original.ConcreteBeamParams.Reinforcement.Fy; }
      set
      {
        ClearTemplate();
        if (!DoubleUtility.Equals(LongFy, value))
        {
          UpdateTemplate();
          var builder = GetBuilder();
          // Only the yield strength is passed to With on the builder's reinforcement; the bar sets
          // themselves are not touched here.
          builder.Reinforcement = builder.Reinforcement.With(value);
          Template.ConcreteBeamParams = builder.ToImmutable();
        }
      }
    }

    [DialogControl]
    [Category("Reinforcement Details")]
    [DisplayName("Reinforcement Definitions")]
    public string ReinforcementDefinitions
    {
      // Fixed label text for a dialog-launching field. There is no setter, so the grid cannot
      // stage an edit through it.
      get { return "Definitions..."; }
    }

    [Category("Top Reinforcing")]
    [DisplayName("Size (Continuous)")]
    [Description("Rebar size of top reinforcing continuous along the full length of the member.")]
    public RebarSize TopContinuousSize
    {
      // Read from the original's bar set at this location, as are all the size and count getters
      // below.
      get { return GetSize(BeamBarLocation.TopContinuous); }
      set
      {
        ClearTemplate();
        if (TopContinuousSize != value)
        {
          UpdateTemplate();
          // SetLongitudinalSize keeps the count the original stores for this location, so changing
          // the size leaves the bar quantity as it was.
          Template.ConcreteBeamParams = SetLongitudinalSize(BeamBarLocation.TopContinuous, value);
        }
      }
    }

    /// <summary>
    /// IntValueRange(1) here, against IntValueRange(0) on the partial-length counts, marks one as
    /// the lowest value for continuous top bars. The setter applies no check of its own.
    /// </summary>
    [IntValueRange(1)]
    [Description("Quantity of rebar used for the continuous top reinforcement.\r\n" +
                 "Note: Concrete beams require a minimum of one top bar at all locations.")]
    [DisplayName("Count (Continuous)")]
    [Category("Top Reinforcing")]
    public int TopContinuousCount
    {
      get { return GetCount(BeamBarLocation.TopContinuous); }
      set
      {
        ClearTemplate();
        if (TopContinuousCount != value)
        {
          UpdateTemplate();
          // SetLongitudinalCount keeps the original's size for this location and replaces only the
          // count.
          Template.ConcreteBeamParams = SetLongitudinalCount(BeamBarLocation.TopContinuous, value);
        }
      }
    }


    [Category("Top Reinforcing")]
    [DisplayName("Size (Left 1/3)")]
    [Description("Rebar size of top reinforcing located only in the left 1/3 of the member.\r\n" +
                 "Top left reinforcement is in addition to the top continuous reinforcement.")]
    public RebarSize TopLeftSize
    {
      get { return GetSize(BeamBarLocation.TopLeft); }
      set
      {
        ClearTemplate();
        if (TopLeftSize != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalSize(BeamBarLocation.TopLeft, value);
        }
      }
    }

    [IntValueRange(0)]
    [DisplayName("Count (Left 1/3)")]
    [Category("Top Reinforcing")]
    [Description("Quantity of rebar used for the top left 1/3 of the member.")]
    public int TopLeftCount
    {
      get { return GetCount(BeamBarLocation.TopLeft); }
      set
      {
        ClearTemplate();
        if (TopLeftCount != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalCount(BeamBarLocation.TopLeft, value);
        }
      }
    }

    [DisplayName("Size (Right 1/3)")]
    [Category("Top Reinforcing")]
    [Description("Rebar size of top reinforcing located only in the right 1/3 of the member.\r\n" +
                 "Top right reinforcement is in addition to the top continuous reinforcement.")]
    public RebarSize TopRightSize
    {
      get { return GetSize(BeamBarLocation.TopRight); }
      set
      {
        ClearTemplate();
        if (TopRightSize != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalSize(BeamBarLocation.TopRight, value);
        }
      }
    }

    [DisplayName("Count (Right 1/3)")]
    [Category("Top Reinforcing")]
    [Description("Quantity of rebar used for the top right 1/3 of the member.")]
    [IntValueRange(0)]
    public int TopRightCount
    {
      get { return GetCount(BeamBarLocation.TopRight); }
      set
      {
        ClearTemplate();
        if (TopRightCount != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalCount(BeamBarLocation.TopRight, value);
        }
      }
    }

    [Description("Rebar size of bottom reinforcing continuous along the full length of the member.")]
    [Category("Bottom Reinforcing")]
    [DisplayName("Size (Continuous)")]
    public RebarSize BottomContinuousSize
    {
      get { return GetSize(BeamBarLocation.BottomContinuous); }
      set
      {
        ClearTemplate();
        if (BottomContinuousSize != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalSize(BeamBarLocation.BottomContinuous, value);
        }
      }
    }

    /// <summary>
    /// As with the top bars, IntValueRange(1) sets one as the lowest continuous bottom count, while
    /// the center count below allows zero.
    /// </summary>
    [Description("Quantity of rebar used for the continuous bottom reinforcement.\r\n" +
                 "Note: Concrete beams require a minimum of one bottom bar at all locations.")]
    [IntValueRange(1)]
    [Category("Bottom Reinforcing")]
    [DisplayName("Count (Continuous)")]
    public int BottomContinuousCount
    {
      get { return GetCount(BeamBarLocation.BottomContinuous); }
      set
      {
        ClearTemplate();
        if (BottomContinuousCount != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalCount(BeamBarLocation.BottomContinuous, value);
        }
      }
    }

    [DisplayName("Size (Center 1/3)")]
    [Description("Rebar size of bottom reinforcing located only in the center 1/3 of the member.\r\n" +
                 "Bottom center reinforcement is in addition to the bottom continuous reinforcement.")]
    [Category("Bottom Reinforcing")]
    public RebarSize BottomCenterSize
    {
      get { return GetSize(BeamBarLocation.BottomCenter); }
      set
      {
        ClearTemplate();
        if (BottomCenterSize != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalSize(BeamBarLocation.BottomCenter, value);
        }
      }
    }

    [Category("Bottom Reinforcing")]
    [IntValueRange(0)]
    [Description("Quantity of rebar used for the bottom center 1/3 of the member.")]
    [DisplayName("Count (Center 1/3)")]
    public int BottomCenterCount
    {
      get { return GetCount(BeamBarLocation.BottomCenter); }
      set
      {
        ClearTemplate();
        if (BottomCenterCount != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalCount(BeamBarLocation.BottomCenter, value);
        }
      }
    }

    [Description("Rebar size of side (torsional) reinforcing continuous along the full length of the member.")]
    [Category("Side (Torsional) Reinforcing")]
    [DisplayName("Size")]
    public RebarSize SideReinfSize
    {
      get { return GetSize(BeamBarLocation.Side); }
      set
      {
        ClearTemplate();
        if (SideReinfSize != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalSize(BeamBarLocation.Side, value);
        }
      }
    }

    [DisplayName("Count (Each Side)")]
    [Description("Quantity of rebar used EACH side of the member, continuous along the full length of the member.")]
    [IntValueRange(0)]
    [Category("Side (Torsional) Reinforcing")]
    public int SideReinfCount
    {
      // The stored count is per side of the member, not the total for both sides.
      get { return GetCount(BeamBarLocation.Side); }
      set
      {
        ClearTemplate();
        if (SideReinfCount != value)
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetLongitudinalCount(BeamBarLocation.Side, value);
        }
      }
    }

    [Description("The yield strength of the shear reinforcement.")]
    [Category("Shear Reinforcement")]
    [DisplayName("Fy")]
    [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double StirrupFy
    {
      get { return Original.ConcreteBeamParams.Stirrups.Stirrup.Fy; }
      set
      {
        ClearTemplate();
        if (!DoubleUtility.Equals(StirrupFy, value))
        {
          UpdateTemplate();
          // Stirrup edits start from the template's current stirrup, which is the original's right
          // after UpdateTemplate. One attribute is replaced with a With method, and SetStirrup
          // rebuilds the parameters from the result.
          var stirrup = Template.ConcreteBeamParams.Stirrups.Stirrup.WithFy(value);
          Template.ConcreteBeamParams = SetStirrup(stirrup);
        }
      }
    }

    [Category("Shear Reinforcement")]
    [DisplayName("Size")]
    [Description("The size of the stirrup reinforcement.")]
    public RebarSize StirrupSize
    {
      get { return Original.ConcreteBeamParams.Stirrups.Stirrup.Size; }
      set
      {
        ClearTemplate();
        if (StirrupSize != value)
        {
          UpdateTemplate();
          var stirrup = Template.ConcreteBeamParams.Stirrups.Stirrup.WithSize(value);
          Template.ConcreteBeamParams = SetStirrup(stirrup);
        }
      }
    }

    /// <summary>
    /// IntValueRange(2) makes two legs the lowest value the editor offers; the setter itself passes
    /// any value through WithLegs.
    /// </summary>
    [IntValueRange(2)]
    [Description("The number of legs used for shear reinforcement.")]
    [DisplayName("Number of Legs")]
    [Category("Shear Reinforcement")]
    public int StirrupLegCount
    {
      get { return Original.ConcreteBeamParams.Stirrups.Stirrup.Legs; }
      set
      {
        ClearTemplate();
        if (StirrupLegCount != value)
        {
          UpdateTemplate();
          var stirrup = Template.ConcreteBeamParams.Stirrups.Stirrup.WithLegs(value);
          Template.ConcreteBeamParams = SetStirrup(stirrup);
        }
      }
    }

    [BooleanText("Yes", "No")]
    [Description("Do stirrups meet ACI318-14 Provision 25.7.1.6 for stirrups used to resist torsion?")]
    [DisplayName("Are Stirrups Closed?")]
    [Category("Shear Reinforcement")]
    public bool AreStirrupsClosed
    {
      get { return Original.ConcreteBeamParams.Stirrups.Stirrup.AreClosed; }
      set
      {
        ClearTemplate();
        if (AreStirrupsClosed != value)
        {
          UpdateTemplate();
          var stirrup = Template.ConcreteBeamParams.Stirrups.Stirrup.WithClosed(value);
          Template.ConcreteBeamParams = SetStirrup(stirrup);
        }
      }
    }

    [Description("Stirrup spacing over the left 1/3 of the member\r\n" +
                 "Enter zero to design the member without steel shear reinforcement in this region.")]
    [DisplayName("Spacing, Left 1/3")]
    [Category("Shear Reinforcement")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    public double StirrupLeftSpacing
    {
      get { return GetStirrupSpacing(BeamRegion.Left); }
      set
      {
        ClearTemplate();
        // The comparison uses the displayed value, where a missing spacing reads as zero. Entering
        // zero for a region that has no spacing therefore stages nothing.
        if (!DoubleUtility.Equals(StirrupLeftSpacing, value))
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetStirrupSpacing(BeamRegion.Left, value);
        }
      }
    }

    [Description("Stirrup spacing over the center 1/3 of the member.\r\n" +
                 "Enter zero to design the member without steel shear reinforcement in this region.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    [Category("Shear Reinforcement")]
    [DisplayName("Spacing, Center 1/3")]
    public double StirrupCenterSpacing
    {
      get { return GetStirrupSpacing(BeamRegion.Center); }
      set
      {
        ClearTemplate();
        if (!DoubleUtility.Equals(StirrupCenterSpacing, value))
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetStirrupSpacing(BeamRegion.Center, value);
        }
      }
    }

    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    [Description("Stirrup spacing over the right 1/3 of the member.\r\n" +
                 "Enter zero to design the member without steel shear reinforcement in this region.")]
    [DisplayName("Spacing, Right 1/3")]
    [Category("Shear Reinforcement")]
    public double StirrupRightSpacing
    {
      get { return GetStirrupSpacing(BeamRegion.Right); }
      set
      {
        ClearTemplate();
        if (!DoubleUtility.Equals(StirrupRightSpacing, value))
        {
          UpdateTemplate();
          Template.ConcreteBeamParams = SetStirrupSpacing(BeamRegion.Right, value);
        }
      }
    }

    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Beam Cover")]
    [DisplayName("Top Cover")]
    [Description("Clear distance between the top of the beam and the stirrups.")]
    public double TopCover
    {
      get { return Original.ConcreteBeamParams.Cover.Top; }
      set
      {
        ClearTemplate();
        if (!DoubleUtility.Equals(TopCover, value))
        {
          UpdateTemplate();
          // SetCover receives a method bound to the template's current cover, so only the top
          // value is passed in as new.
          Template.ConcreteBeamParams =
            SetCover(value, Template.ConcreteBeamParams.Cover.WithTop);
        }
      }
    }

    [DisplayName("Bottom Cover")]
    [Description("Clear distance between the bottom of the beam and the stirrups.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Beam Cover")]
    public double BottomCover
    {
      get { return Original.ConcreteBeamParams.Cover.Bottom; }
      set
      {
        ClearTemplate();
        if (!DoubleUtility.Equals(BottomCover, value))
        {
          UpdateTemplate();
          Template.ConcreteBeamParams =
            SetCover(value, Template.ConcreteBeamParams.Cover.WithBottom);
        }
      }
    }

    [DisplayName("Side Cover")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Beam Cover")]
    [Description("Clear distance between the sides of the beam and the stirrups.")]
    public double SideCover
    {
      get { return Original.ConcreteBeamParams.Cover.Side; }
      set
      {
        ClearTemplate();
        if (!DoubleUtility.Equals(SideCover, value))
        {
          UpdateTemplate();
          Template.ConcreteBeamParams =
            SetCover(value, Template.ConcreteBeamParams.Cover.WithSide);
        }
      }
    }

    /// <summary>
    /// Builders always start from the template's parameters, never the original's, so every helper
    /// below relies on UpdateTemplate having run first.
    /// </summary>
    private ConcreteBeamParameterBuilder GetBuilder()
    {
      return Template.ConcreteBeamParams.ToBuilder();
    }

    /// <summary>
    /// Takes the cover field to change as a delegate, which lets the three cover setters share one
    /// rebuild path. The delegate alone decides which cover value is replaced.
    /// </summary>
    private ConcreteBeamParameters SetCover(double newCover, Func<double, ConcreteBeamCover> with)
    {
      var builder = GetBuilder();
      builder.Cover = with(newCover);
      return builder.ToImmutable();
    }

    private RebarSize GetSize(BeamBarLocation location)
    {
      return GetSet(location).Size;
    }

    private int GetCount(BeamBarLocation location)
    {
      return GetSet(location).Count;
    }

    /// <summary>
    /// Bar sets come from the original. The grid's displayed sizes and counts, and the unchanged
    /// half of a size or count edit, therefore come from the unedited member.
    /// </summary>
    private RebarSet GetSet(BeamBarLocation location)
    {
      return Original.ConcreteBeamParams.Reinforcement.BarSet(location);
    }

    /// <summary>
    /// Rebuilds the bar set at one location with the new size and the count read through GetCount.
    /// For example, if the original has 3 bars at TopLeft, changing the size there writes 3 bars of
    /// the new size.
    /// </summary>
    private ConcreteBeamParameters SetLongitudinalSize(BeamBarLocation location, RebarSize size)
    {
      var builder = GetBuilder();
      builder.Reinforcement =
        Template.ConcreteBeamParams.Reinforcement.With(location, GetCount(location), size);
      return builder.ToImmutable();
    }

    /// <summary>
    /// Mirror of SetLongitudinalSize: the count is new and the size is taken from the original, so
    /// setting a count of 0 still records the location's size.
    /// </summary>
    private ConcreteBeamParameters SetLongitudinalCount(BeamBarLocation location, int count)
    {
      var builder = GetBuilder();
      builder.Reinforcement =
        Template.ConcreteBeamParams.Reinforcement.With(location, count, GetSize(location));
      return builder.ToImmutable();
    }

    private ConcreteBeamParameters SetStirrup(Stirrup newStirrup)
    {
      var builder = GetBuilder();
      builder.Stirrups = Template.ConcreteBeamParams.Stirrups.WithStirrup(newStirrup);
      return builder.ToImmutable();
    }

    /// <summary>
    /// A region with no stored spacing (null) is shown as 0.0, which matches the descriptions' rule
    /// that zero means no steel shear reinforcement.
    /// </summary>
    private double GetStirrupSpacing(BeamRegion region)
    {
      return Original.ConcreteBeamParams.Stirrups.Spacing(region) ?? 0.0;
    }

    private ConcreteBeamParameters SetStirrupSpacing(BeamRegion region, double value)
    {
      var builder = GetBuilder();
      // Reverses the getter's mapping. A value that DoubleUtility.IsZero treats as zero is stored
      // as null, and any other value is stored as given, so 6.0 stays 6.0 while 0.0 clears the
      // region's spacing.
      var spacing = !DoubleUtility.IsZero(value) ? (double?) value : null;
      builder.Stirrups = Template.ConcreteBeamParams.Stirrups.WithSpacing(region, spacing);
      return builder.ToImmutable();
    }

    /// <summary>
    /// Supplies the name-to-enum tables the editor uses to show and parse enum-typed properties.
    /// </summary>
    public override IReadOnlyDictionary<String, Enum> EnumConverter(String propertyName)
    {
      if (propertyName == "CodeType")
        return mCodeTypeMap.Value;

      // Matching is a case-insensitive substring test, so every property whose name contains
      // "size", including StirrupSize and SideReinfSize, gets a rebar size table. The table
      // follows the original's metric flag, not a staged UseMetricBars change.
      if (propertyName.ToLower().Contains("size"))
        return Original.ConcreteBeamParams.MetricRebarSizes
          ? Rebar.MetricSizeMap
          : Rebar.ImperialSizeMap;
      return base.EnumConverter(propertyName);
    }

    public override IReadOnlyList<String> StringDropDownOptions(String propertyName)
    {
      // Offers exactly the display texts in mCheckLevelMap, which are the only strings the Level
      // setter can map back to a defined entry.
      if (propertyName == "Level")
        return mCheckLevelMap.Values.ToList();
      return base.StringDropDownOptions(propertyName);
    }

    /// <summary>
    /// Static and lazy, so the table is built on first access to Value and then shared by all
    /// instances. Its keys come from ConcreteCodes.Name for each member specification.
    /// </summary>
    private static readonly Lazy<IReadOnlyDictionary<String, Enum>> mCodeTypeMap
      = MakeLazyMap(ConcreteCodes.MemberSpecifications, s => ConcreteCodes.Name(s));

    /// <summary>
    /// The one table linking check levels to their display text. Level's getter, setter and
    /// drop-down all depend on it, so a CheckLevel without an entry here cannot be shown.
    /// </summary>
    private static readonly IReadOnlyDictionary<CheckLevel, String> mCheckLevelMap =
      new Dictionary<CheckLevel, string>()
      {
        {CheckLevel.EachLimitState, "Each Limit State"},
        {CheckLevel.All, "All"}
      };

    public override Boolean Visible(String propertyName, String categoryName)
    {
      // HighSeismic is offered only when the original's code is ACI2014, and every other property
      // defers to the base rule.
      if (propertyName == nameof(HighSeismic))
        return Original.ConcreteBeamParams.CodeType == Specification.ACI2014;
      return base.Visible(propertyName, categoryName);
    }
  }
}

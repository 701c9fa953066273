/*
 * Adapts a SteelParameters.Builder for a property-grid editor. Each public property reads its
 * value from mOriginal. When a value changes, the edit goes into mTemplate, a fresh builder copied
 * from mOriginal with that one field altered. Composite slab, deck and stud values, torsion values
 * and bracing values each live in their own object, so setters replace them through With...
 * copies. The overridden EnumConverter, Category, Visible, CategoryStartsExpanded and
 * GetOrderedCategories tell the editor how to convert, label, show, expand and order these
 * properties. Most of those answers depend on whether the member is a composite beam and which
 * AISC code year is selected.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Design.Members.Model;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// Appears in the editor as "Steel Design"; mTemplate is assigned SteelParameters.Builder
    /// instances copied from mOriginal, and each edit produces at most one such pending builder.
    /// </summary>
    [DisplayName("Steel Design")]
    public class UISteelParameters : UIDesignParameters<SteelParameters.Builder>
    {
        /* ========== FIELDS ========== */
        #region Fields
        /* ========== Enum Maps ========== */
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mCodeTypeMap
            = MakeLazyMap(SteelCodes.Specifications, s => SteelCodes.Name(s));
        /// <summary>
        /// Each map, including mCodeTypeMap above, is built on first use and then shared by every
        /// instance. It pairs the display name returned by SteelCodes.Name or
        /// SteelParameterEnums.Name with its enum value, and EnumConverter hands it out by property
        /// name.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mConcreteWeightMap
            = MakeLazyMap(SteelParameterEnums.ConcreteWeights, cw => SteelParameterEnums.Name(cw));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mDeckTypeMap
            = MakeLazyMap(SteelParameterEnums.MetalDecks, md => SteelParameterEnums.Name(md));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoundaryConditionMap
            = MakeLazyMap(SteelParameterEnums.TorsionBCs, tbc => SteelParameterEnums.Name(tbc));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mSeismicCompactMap
            = MakeLazyMap(SteelParameterEnums.SeismicCompact2005Types, sc => SteelParameterEnums.Name(sc));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mSeismicCompact2010Map
            = MakeLazyMap(SteelParameterEnums.SeismicDuctilityTypes, sd => SteelParameterEnums.Name(sd));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mCompositeConstructionMap
            = MakeLazyMap(SteelParameterEnums.CompositeConstructionTypes, i => SteelParameterEnums.Name(i));

        /* ========== Categories & Ordering  ========== */
        private static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
            .Add("Steel")
            .Add("Composite Beam")
            .Add("Bracing")
            .Add("Bracing (Pre-composite)")
            .Add("Torsional Bracing")
            .Add("Deflections - Strong (dy)")
            .Add("Deflections - Weak (dz)")
            .Add("Concrete Slab")
            .Add("Deck and Anchors")
            .Add("Axial")
            .Add("Size Constraints")
            .Add("Overrides");
        #endregion

        /* ========== INITIALIZATION ========== */
        #region Initialization and Update Template
        protected override void UpdateTemplate()
        {
            // Rebuilds from mOriginal every time, so a template left by an earlier edit is
            // dropped; the template therefore only ever carries the change made by the most recent
            // setter or Set... method.
            mTemplate = new SteelParameters.Builder(mOriginal);
        }

        /// <summary>
        /// Getters for slab, deck and construction values read through this, so a member without
        /// composite settings shows the values of CompositeBeamParameters.Default instead of
        /// dereferencing null. Setters write through mOriginal.CompositeBeamParameters itself, and
        /// Visible hides those rows unless the member is composite.
        /// </summary>
        private CompositeBeamParameters CompositeParams
            => mOriginal.CompositeBeamParameters ?? CompositeBeamParameters.Default;

        /// <summary>
        /// The live-load reductions are passed through to the base unchanged.
        /// </summary>
        public UISteelParameters(SteelParameters.Builder parameters, IEnumerable<double> LLReductions)
            : base(parameters, LLReductions) { }

        public void SetDeckProperties(SteelDeck deck)
        {
            // The four deck values go into a single template. Setting DeckRibHeight, DeckRibWidth,
            // DeckRibSpacing and DeckWeight one by one would instead leave only the last change,
            // since each setter rebuilds the template from mOriginal.
            UpdateTemplate();
            mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                .WithDeckRibHeight(deck.RibHeight)
                .WithDeckRibWidth(deck.RibWidth)
                .WithDeckRibSpacing(deck.RibSpacing)
                .WithDeckWeight(deck.Weight);
        }

        public void SetStudParameters(StudParameters studs)
        {
            UpdateTemplate();
            // The whole stud set is replaced in one call; StudText and StudSpacingText print from
            // this object.
            mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithStuds(studs);
        }
        #endregion

        /* ========== USER-FACING PARAMETERS ========== */
        #region Change This
        [Category("Change This")]
        [DisplayName("Specification")]
        [Description("The specification used for code checks and design.")]
        public SteelCodes.Specification CodeType
        {
            // Reads mOriginal, never mTemplate, so both the value shown and the comparison in the
            // setter ignore any pending edit.
            get => mOriginal.CodeType;
            set
            {
                // The template is cleared before comparing, so re-entering the current value
                // leaves no pending edit. For example, choosing the specification already stored
                // in mOriginal skips the branch and mTemplate stays null. Every setter below
                // follows this same clear, compare, rebuild, write order.
                mTemplate = null;
                if (CodeType != value)
                {
                    UpdateTemplate();
                    mTemplate.CodeType = value;
                }
            }
        }

        [BooleanText("Yes", "No")]
        [DisplayName("Composite Beam?")]
        [Description("Is the member intended to be a composite beam?")]
        [Category("Change This")]
        public bool IsCompositeBeam
        {
            // Composite status is not a separate flag; it is only whether CompositeBeamParameters
            // is non-null.
            get => mOriginal.CompositeBeamParameters != null;
            set
            {
                mTemplate = null;
                if (IsCompositeBeam != value)
                {
                    UpdateTemplate();
                    // Switching on starts from CompositeBeamParameters.GetPrefered(). Switching
                    // off stores null, so slab, deck and stud values are removed from the
                    // template, not just hidden.
                    mTemplate.CompositeBeamParameters = value ? CompositeBeamParameters.GetPrefered() : null;
                }
            }
        }

        [Category("Change This")]
        [DisplayName("Seismic Compactness")]
        [Description(@"Specify whether sections should be checked for seismic compactness per the AISC
Seismic Provisions (341). Special Moment Frame and Buckling-Restrained Braced 
Frame systems have special compactness criteria.")]
        public SeismicCompact2005 SeismicCompact
        {
            // SeismicCompact and SeismicCompact2010 share a display name and category. Visible
            // chooses between them by code: this one for AISC 2005 codes, the other for 2010, 2016
            // and 2022.
            get => mOriginal.SeismicCompact2005;
            set
            {
                mTemplate = null;
                if (SeismicCompact != value)
                {
                    UpdateTemplate();
                    mTemplate.SeismicCompact2005 = value;
                }
            }
        }

        [Description(@"Specify whether sections should be checked for seismic compactness per the AISC
Seismic Provisions (341).")]
        [DisplayName("Seismic Compactness")]
        [Category("Change This")]
        public SeismicDuctility2010 SeismicCompact2010
        {
            // Stored as SeismicDuctileType. Its value also gates MaterialRy for AISC 2022, where
            // NonSeismic hides that row.
            get => mOriginal.SeismicDuctileType;
            set
            {
                mTemplate = null;
                if (SeismicCompact2010 != value)
                {
                    UpdateTemplate();
                    mTemplate.SeismicDuctileType = value;
                }
            }
        }

        [Category("Change This")]
        [Description("Ratio of the expected yield stress to the specified minimum yield stress, Fy")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 1.0, 2.0)]
        [DisplayName("  Material Ry")]
        public double MaterialRy
        {
            // The Units attribute limits the entry to 1.0 through 2.0. Visible shows it for AISC
            // 2016, and for AISC 2022 only when a seismic ductility type is chosen.
            get => mOriginal.MaterialRy;
            set
            {
                mTemplate = null;
                // Doubles are compared through DoubleUtility.Equals rather than !=; every numeric
                // setter in this class does the same before deciding whether to record a change.
                if (!DoubleUtility.Equals(MaterialRy, value))
                {
                    UpdateTemplate();
                    mTemplate.MaterialRy = value;
                }
            }
        }

        [Category("Change This")]
        [BooleanText("Yes", "No")]
        [Description(@"Should the limit state of Constrained Axis Flexural-Torsional Buckling be checked?
This Limit State only applies to I-shaped members with minor-axis lateral bracing at the flange. See AISC 360 Section E4.(d)")]
        [DisplayName("Check Constrained Axis FTB?")]
        public bool CheckConstrainedFTB
        {
            // Shown only for AISC 2016 and AISC 2022 codes, per Visible.
            get => mOriginal.CheckConstrainedFTB;
            set
            {
                mTemplate = null;
                if (CheckConstrainedFTB != value)
                {
                    UpdateTemplate();
                    mTemplate.CheckConstrainedFTB = value;
                }
            }
        }
        #endregion

        #region Composite Concrete Slab

        [Category("Concrete Slab")]
        [Description(@"Define the pre-composite demands (strength and deflection) for the beam-slab system.
Shored: The beam is continuously shored during construction resulting in no pre-composite demands.
Unshored (Approximate): Calculate the pre-composite demands using a simple-span beam model loaded uniformly by the weight of the beam, slab, and deck.
Unshored (Defined Loads): Use the analysis results from load combinations marked as 'Construction' to determine pre-composite demands.")]
        [DisplayName("Construction Type")]
        public CompositeConstructionType ConstructionType
        {
            // Through CompositeParams, a non-composite member reports the default construction
            // type. When the member is composite and this is Shored, Visible hides every bracing
            // category except Torsional Bracing, which is already hidden for composite beams.
            get => CompositeParams.ConstructionType;
            set
            {
                mTemplate = null;
                if (ConstructionType != value)
                {
                    UpdateTemplate();
                    // As in every composite setter, the immutable parameters are copied with one
                    // value changed and the copy becomes the template's CompositeBeamParameters.
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithConstructionType(value);
                }
            }
        }

        [Description(@"Specifies the 28-day compressive strength of the concrete.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Concrete Slab")]
        [DisplayName("Strength, f'c")]
        public double Fc
        {
            // Declared with a positive-value stress unit; a non-composite member shows the
            // default's value here.
            get => CompositeParams.Fc;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Fc, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithFc(value);
                }
            }
        }

        [Category("Concrete Slab")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Thickness")]
        [Description(@"Specifies the slab height, as measured from the top of the slab to the top of the steel beam.")]
        public double SlabThickness
        {
            get => CompositeParams.SlabThickness;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(SlabThickness, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithSlabThickness(value);
                }
            }
        }

        [DisplayName("Weight")]
        [Category("Concrete Slab")]
        [Description(@"Selects from typical concrete unit weights.  Normal-weight concrete is the default.  
Lightweight concrete may reduce shear stud capacities.")]
        public ConcreteWeight ConcreteWeight
        {
            // Compared with this.ConcreteWeight, the property, because the type and property share
            // a name.
            get => CompositeParams.ConcreteWeight;
            set
            {
                mTemplate = null;
                if (this.ConcreteWeight != value)
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithConcreteWeight(value);
                }
            }
        }

        [Category("Concrete Slab")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Beam Spacing")]
        [Description(@"Defines the distance between adjacent beams.  Effective slab width is based on this value.
You should conservatively use the smallest applicable distance.")]
        public double BeamSpacing
        {
            get => CompositeParams.BeamSpacing;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(BeamSpacing, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithBeamSpacing(value);
                }
            }
        }

        [Category("Concrete Slab")]
        [BooleanText("Yes", "No")]
        [DisplayName("Is Spandrel?")]
        [Description(@"If members in this group are spandrel beams (at the edge of the slab), check this box and
enter the slab overhang below.")]
        public bool IsSpandrel
        {
            // Besides being stored, this value decides whether SpandrelOverhang is shown.
            get => CompositeParams.IsSpandrel;
            set
            {
                mTemplate = null;
                if (IsSpandrel != value)
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithIsSpandrel(value);
                }
            }
        }

        [Category("Concrete Slab")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Overhang")]
        [Description(@"Specifies the distance from the centerline of the beam to the edge of the slab for spandrel beams.
This value is used in determining the effective width of the slab.")]
        public double SpandrelOverhang
        {
            // Backed by EdgeDistance in the composite parameters, although it is presented as the
            // overhang.
            get => CompositeParams.EdgeDistance;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(SpandrelOverhang, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithEdgeDistance(value);
                }
            }
        }
        #endregion

        #region Studs and Deck

        /// <summary>
        /// Returns fixed text and has no setter; stud values change only through SetStudParameters,
        /// not through this property.
        /// </summary>
        [DialogControl]
        [Category("Deck and Anchors")]
        [DisplayName("Anchors")]
        [Description("Click to define the anchor parameters.")]
        public string StudParameters => "Define...";

        /// <summary>
        /// StudText and StudSpacingText use ?. so they give null when the member is not composite;
        /// Visible hides them in that case.
        /// </summary>
        [Category("Deck and Anchors")]
        [DisplayName("  Type")]
        [Description("The stud Type, Length, and Number of transverse rows.")]
        public string StudText => mOriginal.CompositeBeamParameters?.Studs.PrintStuds;

        [Category("Deck and Anchors")]
        [DisplayName("  Spacing")]
        [Description("The number of equal member divisions and the corresponding stud spacing values.")]
        public string StudSpacingText => mOriginal.CompositeBeamParameters?.Studs.PrintSpacing;

        [Description(@"Selects whether or not there is a metal deck and the deck's orientation.  This choice
affects shear stud capacities, size and spacing requirements.")]
        [DisplayName("Deck Type")]
        [Category("Deck and Anchors")]
        public MetalDeck DeckType
        {
            // Choosing MetalDeck.None hides DatabaseDeckProfile and the four rib and weight rows
            // in Visible.
            get => CompositeParams.DeckType;
            set
            {
                mTemplate = null;
                if (DeckType != value)
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithDeckType(value);
                }
            }
        }

        /// <summary>
        /// Returns fixed text and has no setter; values taken from a deck profile arrive through
        /// SetDeckProperties.
        /// </summary>
        [Category("Deck and Anchors")]
        [DisplayName("  Database Profile")]
        [Description(@"Select deck properties from the steel deck database.")]
        [DialogControl]
        public string DatabaseDeckProfile => "Select...";

        [Category("Deck and Anchors")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Rib Height")]
        [Description(@"Total height, or depth, of the metal deck.  This height reduces the effective thickness of the slab.")]
        public double DeckRibHeight
        {
            get => CompositeParams.DeckRibHeight;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeckRibHeight, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithDeckRibHeight(value);
                }
            }
        }

        [Category("Deck and Anchors")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Rib Width")]
        [Description(@"Specifies the average rib width of the metal deck.  You may enter the haunch width
if the deck is split over the beam.")]
        public double DeckRibWidth
        {
            get => CompositeParams.DeckRibWidth;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeckRibWidth, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithDeckRibWidth(value);
                }
            }
        }

        [Category("Deck and Anchors")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Rib Spacing")]
        [Description(@"Specifies the rib spacing of the metal deck.")]
        public double DeckRibSpacing
        {
            get => CompositeParams.DeckRibSpacing;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeckRibSpacing, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithDeckRibSpacing(value);
                }
            }
        }

        [Category("Deck and Anchors")]
        [Units(ETUnit.PRESSURE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [DisplayName("  Deck Weight")]
        [Description(@"The weight of the metal decking.")]
        public double DeckWeight
        {
            // Unlike the rib dimensions, which must be positive, the Units attribute lets deck
            // weight be zero.
            get => CompositeParams.DeckWeight;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeckWeight, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters
                        .WithDeckWeight(value);
                }
            }
        }
        #endregion

        #region Overrides
        [Category("Overrides")]
        [BooleanText("Yes", "No")]
        [DisplayName("Override Fy?")]
        [Description(@"Specify a Fy value to use in all checks, and ignore material Fy defined in the model 
and the design material.  (If you have mill certification that a material yield is 
greater than the minimum you may be able to use the extra capacity.)")]
        public bool OverrideFy
        {
            // The override is on exactly when Fy has a value; there is no separate flag.
            get => mOriginal.Fy.HasValue;
            set
            {
                mTemplate = null;
                if (OverrideFy != value)
                {
                    UpdateTemplate();
                    // Switching on seeds Fy with 36.0, and switching off clears it. Once cleared,
                    // Visible hides the Fy row.
                    mTemplate.Fy = value ? 36.0 : default(double?);
                }
            }
        }

        [Category("Overrides")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName(" Fy")]
        [Description(@"Enter a yield stress to use for material properties instead of the minimum yield stress
specified in the database material.  This is an optional override.")]
        public double Fy
        {
            // Without an override this reports 50.0. Setting 50.0 then equals the getter, so
            // nothing is recorded. Any other value, for example 46.0, is written to Fy and so also
            // turns the override on.
            get => mOriginal.Fy ?? 50.0;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Fy, value))
                {
                    UpdateTemplate();
                    mTemplate.Fy = value;
                }
            }
        }

        [Category("Overrides")]
        [BooleanText("Yes", "No")]
        [DisplayName("Override Cb?")]
        [Description(@"Disables the automatic determination of Cb.  In situations where beams are split into 
multiple elements, Cb may be conservatively determined in the software.  Checking this
allows you to perform your own calculation.")]
        public bool OverrideCb
        {
            get => mOriginal.Cb.HasValue;
            set
            {
                mTemplate = null;
                if (OverrideCb != value)
                {
                    UpdateTemplate();
                    // The seed of 1.0 equals the getter's default for Cb, so switching the
                    // override on does not change the value displayed.
                    mTemplate.Cb = value ? 1.0 : default(double?);
                }
            }
        }

        [Category("Overrides")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName(" Cb")]
        [Description("The Bending Coefficient (Cb), which depends on the moment gradient along the member.")]
        public double Cb
        {
            // As with Fy, setting any value other than 1.0 while no override exists stores it and
            // so turns the override on.
            get => mOriginal.Cb ?? 1.0;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cb, value))
                {
                    UpdateTemplate();
                    mTemplate.Cb = value;
                }
            }
        }

        [Category("Overrides")]
        [BooleanText("Yes", "No")]
        [DisplayName("Override HSS t_des?")]
        [Description(@"Allows for the HSS design wall thickness, t_des, to be overridden.
This setting is ignored for shapes that do not have a rectangular tube or pipe profile.")]
        public bool OverrideHSStdes
        {
            get => mOriginal.HSStdes.HasValue;
            set
            {
                mTemplate = null;
                if (OverrideHSStdes != value)
                {
                    UpdateTemplate();
                    // Seeded with 0.01, the same value the getter reports when no override exists.
                    mTemplate.HSStdes = value ? 0.01 : default(double?);
                }
            }
        }

        [Category("Overrides")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName(" HSS t_des")]
        [Description(@"The HSS design wall thickness, t_des, to be used in calculations involving wall thickness.
Note, this does not affect overall section properties of the shape.")]
        public double HSStdes
        {
            get => mOriginal.HSStdes ?? 0.01;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(HSStdes, value))
                {
                    UpdateTemplate();
                    mTemplate.HSStdes = value;
                }
            }
        }

        [Category("Overrides")]
        [BooleanText("Yes", "No")]
        [Description("Calculate warping stresses for torsion.")]
        [DisplayName("Advanced Torsion")]
        public bool AdvancedTorsionCheck
        {
            // The start and end warping restraints are shown only while this is true and the
            // member is not composite.
            get => mOriginal.TorsionParameters.PerformAdvancedTorsion;
            set
            {
                mTemplate = null;
                if (AdvancedTorsionCheck != value)
                {
                    UpdateTemplate();
                    // Torsion settings are immutable; the copy keeps mOriginal's boundary
                    // conditions and changes only the advanced flag.
                    mTemplate.TorsionParameters = mOriginal.TorsionParameters.WithAdvancedTorsionCheck(value);
                }
            }
        }

        [Category("Overrides")]
        [Description("Specify the type of warping restraint at the start of the member.")]
        [DisplayName(" Start Boundary")]
        public TorsionBC StartTorsionBC
        {
            get => mOriginal.TorsionParameters.StartBC;
            set
            {
                mTemplate = null;
                if (StartTorsionBC != value)
                {
                    UpdateTemplate();
                    // Only the start restraint changes; EndTorsionBC uses the same pattern with
                    // WithEndBC.
                    mTemplate.TorsionParameters = mOriginal.TorsionParameters.WithStartBC(value);
                }
            }
        }

        [Category("Overrides")]
        [Description("Specify the type of warping restraint at the end of the member.")]
        [DisplayName(" End Boundary")]
        public TorsionBC EndTorsionBC
        {
            get => mOriginal.TorsionParameters.EndBC;
            set
            {
                mTemplate = null;
                if (EndTorsionBC != value)
                {
                    UpdateTemplate();
                    mTemplate.TorsionParameters = mOriginal.TorsionParameters.WithEndBC(value);
                }
            }
        }
        #endregion

        #region Torsional Bracing
        [Category("Torsional Bracing")]
        [DisplayName("Lateral Top (+y)")]
        [BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        [Description(@"Do the braces at the specified locations provide torsional restraint?
This is used to determine the Torsional Unbraced Length")]
        public bool TopBraceIsTorsion
        {
            // Each torsional bracing property reads and writes one BraceLocation in
            // mOriginal.Bracing. The whole category is hidden for composite beams.
            get => mOriginal.Bracing.IsTorsionalRestraint(BraceLocation.TopLateral);
            set
            {
                mTemplate = null;
                if (TopBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    // The bracing copy changes only the torsional flag for the top lateral
                    // location; the other locations keep mOriginal's settings.
                    mTemplate.Bracing = mOriginal.Bracing
                        .WithTorsionalRestraint(BraceLocation.TopLateral, value);
                }
            }
        }

        [Category("Torsional Bracing")]
        [DisplayName("Lateral Bottom (-y)")]
        [BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        [Description(@"Do the braces at the specified locations provide torsional restraint?
This is used to determine the Torsional Unbraced Length")]
        public bool BottomBraceIsTorsion
        {
            get => mOriginal.Bracing.IsTorsionalRestraint(BraceLocation.BottomLateral);
            set
            {
                mTemplate = null;
                if (BottomBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    mTemplate.Bracing = mOriginal.Bracing
                        .WithTorsionalRestraint(BraceLocation.BottomLateral, value);
                }
            }
        }

        [Category("Torsional Bracing")]
        [DisplayName("Strong (z)")]
        [BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        [Description(@"Do the braces at the specified locations provide torsional restraint?
This is used to determine the Torsional Unbraced Length")]
        public bool StrongBraceIsTorsion
        {
            get => mOriginal.Bracing.IsTorsionalRestraint(BraceLocation.Strong);
            set
            {
                mTemplate = null;
                if (StrongBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    mTemplate.Bracing = mOriginal.Bracing
                        .WithTorsionalRestraint(BraceLocation.Strong, value);
                }
            }
        }
        #endregion

        /* ========== GENERIC QUERIES ========== */
        #region Control Visibility
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            // Matches exact property names. StartTorsionBC and EndTorsionBC share one
            // boundary-condition map, and any other name falls back to the base.
            if (propertyName == "CodeType") { return mCodeTypeMap.Value; }
            if (propertyName == "StartTorsionBC" || propertyName == "EndTorsionBC") { return mBoundaryConditionMap.Value; }
            if (propertyName == "ConstructionType") { return mCompositeConstructionMap.Value; }
            if (propertyName == "ConcreteWeight") { return mConcreteWeightMap.Value; }
            if (propertyName == "DeckType") { return mDeckTypeMap.Value; }
            if (propertyName == "SeismicCompact") { return mSeismicCompactMap.Value; }
            if (propertyName == "SeismicCompact2010") { return mSeismicCompact2010Map.Value; }
            return base.EnumConverter(propertyName);
        }

        public override string Category(string propertyName)
        {
            // The base supplies the declared category name, which is then adjusted to the member's
            // composite status.
            var category = base.Category(propertyName);
            // "Change This" is never returned; it becomes "Composite Beam" or "Steel", the names
            // listed in mCategoryOrder.
            if (category == "Change This") { return IsCompositeBeam ? "Composite Beam" : "Steel"; }
            // For a composite beam, "Bracing" becomes "Bracing (Pre-composite)"; other categories,
            // and bracing on non-composite members, are returned unchanged.
            return (category == "Bracing" && IsCompositeBeam) ? category + " (Pre-composite)" : category;
        }

        /// <summary>
        /// Checks run in order and the first match decides. Category rules placed above therefore
        /// override property rules below. For example, SpandrelOverhang on a non-composite member
        /// returns false at the Concrete Slab check before its own rule is reached.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // Torsional bracing is irrelevant for composite beams
            if (categoryName == "Torsional Bracing") { return !IsCompositeBeam; }

            // Torsional Bracing has already returned, so this matches the other bracing
            // categories, including the "Bracing (Pre-composite)" name produced by Category. A
            // shored composite beam shows none of them.
            if (categoryName.Contains("Bracing") && IsCompositeBeam &&
                ConstructionType == CompositeConstructionType.Shored) { return false; }

            if (propertyName == "StrongBraceType") { return !IsCompositeBeam; }

            if (categoryName == "Concrete Slab" || categoryName == "Deck and Anchors")
            {
                if (!IsCompositeBeam) { return false; }
            }

            if (propertyName == "WeakDeflectionType" || propertyName == "LiveDeflectionLimitWeak" 
                || propertyName == "WindOrSnowDeflectionLimitWeak" || propertyName == "DeadPlusLiveDeflectionLimitWeak"
                || propertyName == "OtherDeflectionLimitWeak")
            {
                // Weak-axis deflection rows are hidden for composite beams; otherwise the base
                // decides.
                return !IsCompositeBeam && base.Visible(propertyName, categoryName);
            }

            // The value rows for Fy, Cb and HSStdes appear only while their override holds a
            // value.
            if (propertyName == "Fy") { return mOriginal.Fy.HasValue; }

            if (propertyName == "Cb")
            {
                // Even with an override set, Cb stays hidden for composite beams.
                return IsCompositeBeam ? false : mOriginal.Cb.HasValue;
            }

            if (propertyName == "HSStdes") { return mOriginal.HSStdes.HasValue; }

            if (propertyName == "AdvancedTorsionCheck") { return !IsCompositeBeam; }

            if (propertyName == "StartTorsionBC" || propertyName == "EndTorsionBC") { return !IsCompositeBeam && AdvancedTorsionCheck; }

            if (propertyName == "SeismicCompact") { return SteelCodes.IsAISC2005(mOriginal.CodeType); }

            if (propertyName == "SeismicCompact2010")
            {
                // AISC 2010, 2016 and 2022 use the ductility type instead of the 2005 compactness
                // choice.
                return SteelCodes.IsAISC2010(mOriginal.CodeType)
                    || SteelCodes.IsAISC2016(mOriginal.CodeType)
                    || SteelCodes.IsAISC2022(mOriginal.CodeType);
            }

            if (propertyName == "MaterialRy") 
            {
                // For example, AISC 2022 with NonSeismic hides Ry, while AISC 2016 shows it
                // whatever the ductility type.
                return SteelCodes.IsAISC2016(mOriginal.CodeType) ||
                    (SteelCodes.IsAISC2022(mOriginal.CodeType) 
                        && mOriginal.SeismicDuctileType != SeismicDuctility2010.NonSeismic);
            }

            if (propertyName == "CheckConstrainedFTB") 
            { 
                return SteelCodes.IsAISC2016(mOriginal.CodeType) || SteelCodes.IsAISC2022(mOriginal.CodeType);
            }

            // Both the composite and spandrel conditions must hold; IsSpandrel is read through
            // CompositeParams, so a missing parameter object gives the default's value.
            if (propertyName == "SpandrelOverhang") { return IsCompositeBeam && CompositeParams.IsSpandrel; }

            if (propertyName == "DatabaseDeckProfile" || propertyName == "DeckRibHeight" 
                || propertyName == "DeckRibWidth" || propertyName == "DeckRibSpacing" || propertyName == "DeckWeight")
            {
                // The deck geometry rows and the database profile entry appear only for a
                // composite beam that has a metal deck.
                return IsCompositeBeam && CompositeParams.DeckType != MetalDeck.None;
            }

            if (propertyName == "StudParameters" || propertyName == "StudText"
                || propertyName == "StudSpacingText")
            {
                return IsCompositeBeam;
            }

            // Use base visibility
            return base.Visible(propertyName, categoryName);
        }

        public override bool CategoryStartsExpanded(string categoryName)
        {
            // Returns true for categories that should open expanded and false for those that start
            // collapsed; unmatched names defer to the base.
            if (categoryName == "Steel") { return true; }
            // "Bracing" and "Bracing (Pre-composite)" start expanded, while "Torsional Bracing"
            // starts collapsed.
            if (categoryName.Contains("Bracing")) { return !categoryName.Contains("Torsional"); }
            if (categoryName == "Deflections - Strong (dy)") { return true; }
            if (categoryName == "Deflections - Weak (dz)") { return true; }
            if (categoryName == "Axial") { return false; }
            if (categoryName == "Size Constraints") { return true; }
            if (categoryName == "Overrides") { return false; }
            // "Composite Beam", "Concrete Slab" and "Deck and Anchors" are not matched above, so
            // the base decides for them.
            return base.CategoryStartsExpanded(categoryName);
        }

        public override ImmutableList<string> GetOrderedCategories()
        {
            // Returns the shared immutable list, from Steel and Composite Beam through to
            // Overrides. "Change This" is absent because Category always renames it, and the names
            // match the ones Category produces.
            return mCategoryOrder;
        }
        #endregion
    }
}

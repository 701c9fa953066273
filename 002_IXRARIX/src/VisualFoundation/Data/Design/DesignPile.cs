using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Steel;
using IXRARIX.Design.Members.Wood;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Design
{
    /// <summary>
    /// <see cref="DesignPile" /> is a concrete, steel, or wooden pile that is designed using member design.
    /// </summary>
    public class DesignPile : BaseData
    {
        /// <summary>
        /// A function that creates the corresponding 3D model shapes. This is set by the engine.
        /// </summary>
        public static Action<DesignPile> GraphicsFactory;
        /// <summary>
        /// Property names hidden for every design pile regardless of material; matched exactly and
        /// case-sensitively by HideProperty.
        /// </summary>
        private static readonly IReadOnlyList<string> HiddenProperties = new[] { "LLReduction", "Level", "TopBraceType", "BottomBraceType", "StrongBraceType", "IsSideSway" };
        /// <summary>
        /// Category names hidden for every design pile regardless of material; matched exactly by
        /// HideCategory.
        /// </summary>
        private static readonly IReadOnlyList<string> HiddenCategories = new[] { "Constraints", "Torsional Bracing", "Deflections - Strong (dy)", "Deflections - Weak (dz)" };

        private Pile mPile;
        private ParametersBuilder mParameters;
        private double? mOverridePunchOffset;
        private IXRARIX.Design.Plates.Concrete.PunchingReinforcement mPunchingReinforcement;
        private PileSoilCapacity mSoilParameters;
        private PileCheck mCheck;

        /// <summary>
        /// Constructs a new <see cref="DesignPile" />.
        /// </summary>
        public DesignPile() : base("DesignPile")
        {
            // SetPile is called even with null so that any earlier subscription is dropped and
            // mPile starts cleared; with null no parameters are built, so mParameters stays null.
            SetPile(null);
            SetParameters(null, false);
            mOverridePunchOffset = null;
            mPunchingReinforcement = null;
            mSoilParameters = PileSoilCapacity.Default;
            mCheck = null;
        }

        /// <summary>
        /// Constructs a new <see cref="DesignPile" /> using an existing pile and design parameters.
        /// </summary>
        /// <param name="pile">The <see cref="Pile" /> associated with the <see cref="DesignPile" />.</param>
        /// <param name="useMetric">Whether or not metric units are used.</param>
        public DesignPile(Pile pile, bool useMetric) : base("DesignPile")
        {
            // The pile must be set before GetParameters, because the parameter type is chosen from
            // mPile's material and section.
            SetPile(pile);
            SetParameters(GetParameters(useMetric), false);
            mOverridePunchOffset = null;
            mPunchingReinforcement = null;
            mSoilParameters = PileSoilCapacity.Default;
            mCheck = null;
        }

        /// <summary>
        /// Constructs a new <see cref="DesignPile" /> using an existing <see cref="DesignPile" />.
        /// </summary>
        /// <param name="other">The design pile to copy information from.</param>
        public DesignPile(DesignPile other) : base(other)
        {
            // Copy shares the punching, soil and check objects with the source; only the
            // parameters are cloned.
            Copy(other);
        }

        /// <summary>
        /// Gets the pile associated with this <see cref="DesignPile"/>.
        /// </summary>
        public Pile Pile => mPile;

        /// <summary>
        /// Gets or sets the design parameters for the pile.
        /// </summary>
        public ParametersBuilder Parameters
        {
            get => mParameters;
            set
            {
                // CheckID runs before every setter, so each setter first passes the same check the
                // base class applies to this object's ID.
                CheckID();
                // The incoming builder is cloned and frozen, so later edits made by the caller to
                // its own builder do not reach this pile.
                SetParameters(value, true);
            }
        }

        /// <summary>
        /// Gets or sets the length at which the design checks for punching are done.
        /// </summary>
        public double? OverridePunchingOffset
        {
            get => mOverridePunchOffset;
            set
            {
                CheckID();
                mOverridePunchOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets the parameters used for punching shear.
        /// </summary>
        public IXRARIX.Design.Plates.Concrete.PunchingReinforcement PunchingReinforcement
        {
            get => mPunchingReinforcement;
            set
            {
                CheckID();
                mPunchingReinforcement = value;
            }
        }

        /// <summary>
        /// Gets or sets the results of a pile check (if any).
        /// </summary>
        public PileCheck Check
        {
            get => mCheck;
            set
            {
                CheckID();
                mCheck = value;
            }
        }

        /// <summary>
        /// Gets or sets the parameters used to check soil demands (axial).
        /// </summary>
        public PileSoilCapacity SoilCapacity
        {
            get => mSoilParameters;
            set
            {
                CheckID();
                mSoilParameters = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the design pile.
        /// </summary>
        public override string Name
        {
            // The design pile has no name of its own; it always shows its pile's name, and the
            // setter ignores assignments.
            get => mPile?.Name ?? "DesignPile";
            set { }
        }

        /// <summary>
        /// Takes on another design pile's state, including a fresh subscription to that pile's
        /// change events.
        /// </summary>
        public override void PrivateProjectAssignment(IBaseData idata)
        {
            DesignPile other = idata as DesignPile;
            base.PrivateProjectAssignment(other);
            Copy(other);
        }

        /// <summary>
        /// Check if the design parameters are valid.
        /// </summary>
        /// <returns>null if valid, otherwise a string describing why the parameters are not valid.</returns>
        public override string IsValid()
        {
            // Returns the first failure in this order: parameters, punching reinforcement, soil
            // capacity, offset. A null offset compares false with 0 and counts as valid, but an
            // offset of 0 is rejected.
            return mParameters?.IsValid() ?? mPunchingReinforcement?.IsValid() ?? mSoilParameters?.IsValid() ?? (mOverridePunchOffset <= 0 ? "Offset must be positive" : null);
        }

        protected override void CreateVisual()
        {
            GraphicsFactory?.Invoke(this);
        }

        /// <summary>
        /// Selection is forwarded to the pile, so selecting a design pile selects its pile.
        /// </summary>
        public override void PrivateProjectSelect(SelectAction action)
        {
            mPile?.PrivateProjectSelect(action);
        }

        public override bool IsSelected => mPile?.IsSelected ?? false;

        /// <summary>
        /// Selection is deferred, which pairs with IsSelected always reflecting the pile's state.
        /// </summary>
        public override bool DefersSelection => true;

        protected override void OnReferenceNotification(object sender, DataChangeEventArgs args)
        {
            // Only reacts once this object has an ID (ID > -1) and only to events from its own
            // pile.
            if (ID > -1 && sender == mPile)
            {
                if (args.State == DataState.NeedsDelete)
                {
                    NotifyDelete(args);
                }
                else if (args.State == DataState.Modified)
                {
                    // If the pile's material or round shape changes, the parameter type may
                    // change, for example from steel to wood. Only then are the parameters
                    // replaced with defaults; same-type edits keep the user's settings. Imperial
                    // units are assumed for the new defaults.
                    var newParameters = GetParameters(false);
                    if (mParameters?.GetType() != newParameters?.GetType())
                    {
                        SetParameters(newParameters, false);
                    }
                    NotifyModify(args);
                }
            }
        }

        public override void PrivateProjectDelete()
        {
            // Unsubscribing first keeps a deleted design pile from receiving further pile change
            // events.
            Unsubscribe();

            base.PrivateProjectDelete();
        }

        public override void Write(BinaryWriter stream)
        {
            // The version tag is written at both ends of the record. Read checks both, so a field
            // added here needs a newer tag and a matching branch in Read.
            stream.Write(20210908);
            base.Write(stream);
            // Requires a pile; a design pile created without one cannot be written.
            stream.Write(Pile.ID);
            ReadFile.WriteNull(mParameters, () => ParameterFactory.Write(stream, mParameters), stream);
            ReadFile.WriteNull(mPunchingReinforcement, () => mPunchingReinforcement?.Write(stream), stream);
            mSoilParameters.Write(stream);
            ReadFile.WriteNull(mOverridePunchOffset, stream);
            stream.Write(20210908);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            // The fields below are read in the same order Write emits them. Files older than a
            // field get its default instead of reading it.
            int version = ReadFile.CheckVersion(stream, "DesignPile", 20210908);
            base.Read(stream, project);

            SetPile(project.ReadProjectID<Pile>(stream));
            var parameters = ReadFile.ReadNull(() => ParameterFactory.Read(stream, project), stream);
            SetParameters(parameters, false);

            // Punching reinforcement only exists from version 20210830 on; older files get null.
            mPunchingReinforcement = version >= 20210830 ? ReadFile.ReadNull(() => new IXRARIX.Design.Plates.Concrete.PunchingReinforcement(stream), stream) : null;

            // Soil capacity only exists from version 20180518 on; older files get the default
            // (service level, 1 for tension and compression).
            mSoilParameters = version < 20180518 ? PileSoilCapacity.Default : new PileSoilCapacity(stream);
            // Before 20210908 the punching offset was stored on the pile, so it is carried over
            // from there.
            mOverridePunchOffset = version >= 20210908 ? ReadFile.ReadNullDouble(stream) : mPile?.OldOffsetOverride;
            ReadFile.DoubleCheckVersion(stream, version);

            // Check results are never persisted; they must be recomputed after loading.
            mCheck = null;
        }

        private void SetParameters(ParametersBuilder parameters, bool clone)
        {
            // Freezing here means every stored builder is immutable. Edits must go through the
            // Parameters setter with a new builder.
            mParameters = clone ? parameters?.Clone() : parameters;
            mParameters?.Freeze();
        }

        private ParametersBuilder GetParameters(bool useMetric)
        {
            // A round section selects different concrete parameters; a pile with no section counts
            // as not round. Any material other than concrete, steel or wood yields null, which
            // means no member design.
            switch (mPile?.Material)
            {
                case Concrete concrete:
                    return DesignController.GetParameters(mPile?.Section?.IsRound() ?? false, useMetric);

                case Steel steel:
                    return new SteelParameters.Builder(LoadCaseSummary.Default);

                case IWood wood:
                    return new WoodParameters.Builder(LoadCaseSummary.Default);

                default:
                    return null;
            }
        }

        private void SetPile(Pile pile)
        {
            // Unsubscribing from the previous pile before switching prevents duplicate or stale
            // handlers.
            Unsubscribe();

            mPile = pile;
            if (mPile == null) return;
            mPile.ChangeEvent += OnReferenceNotification;
        }

        public void Unsubscribe()
        {
            if (mPile == null) return;
            mPile.ChangeEvent -= OnReferenceNotification;
        }

        private void Copy(DesignPile other)
        {
            SetPile(other.mPile);
            SetParameters(other.mParameters, true);
            mOverridePunchOffset = other.mOverridePunchOffset;
            mPunchingReinforcement = other.mPunchingReinforcement;
            mSoilParameters = other.mSoilParameters;
            mCheck = other.mCheck;
        }

        /// <summary>
        /// Gets the UI wrapper for editing the parameters.
        /// </summary>
        /// <returns>A UI wrapper designed for display in a property grid.</returns>
        public UIObject GetUIParams() => GetUIParams(mParameters);

        /// <summary>
        /// Builders of unsupported types, or null, show a read-only note instead of editable
        /// fields.
        /// </summary>
        private static UIObject GetUIParams(ParametersBuilder param)
        {
            switch (param)
            {
                case SteelParameters.Builder sb:
                    return new UISteel(sb);

                case WoodParameters.Builder wb:
                    return new UIWood(wb);

                case ConcreteParametersBuilder cb:
                    return new UIConcrete(cb);

                default:
                    return new UINoDesign();
            }
        }
        
        /// <summary>
        /// Determines whether or not a property should be hidden.
        /// </summary>
        /// <param name="propID">The display name of the property (e.g., "Ky").</param>
        public static bool HideProperty(string propID) => HiddenProperties.Contains(propID);

        /// <summary>
        /// Determines whether or not a category should be hidden.
        /// </summary>
        /// <param name="category">The display name of the category (e.g., "Axial").</param>
        public static bool HideCategory(string category) => HiddenCategories.Contains(category);

        public class UISteel : UISteelParameters
        {
            public UISteel(SteelParameters.Builder parameters) : base(parameters, Enumerable.Empty<double>())
            {
            }

            public override bool Visible(string property, string category)
            {
                if (property == "Constraints") return false;
                if (category == "Overrides") return false;
                if (property == "IsCompositeBeam") return false;
                if (property == "CheckConstrainedFTB") return false;

                return base.Visible(property, category);
            }
        } // UISteel

        public class UIWood : UIWoodParameters
        {
            public UIWood(WoodParameters.Builder parameters) : base(parameters, Enumerable.Empty<double>())
            {
            }

            public override bool Visible(string propertyName, string categoryName)
            {
                if (propertyName == "Constraints") return false;

                return base.Visible(propertyName, categoryName);
            }
        } // UIWood

        public class UIConcrete : UIConcreteColumnParams
        {
            public UIConcrete(ConcreteParametersBuilder parameters) : base(parameters, Enumerable.Empty<double>())
            {
            }

            /// <summary>
            /// Only these categories are listed, in this order, for concrete piles.
            /// </summary>
            private static readonly System.Collections.Immutable.ImmutableList<string> mCategoryOrder = System.Collections.Immutable.ImmutableList<string>.Empty
                .Add("Concrete")
                .Add("Column Reinforcement")
                .Add("Axial");

            public override bool Visible(string propertyName, string categoryName)
            {
                if (propertyName == "Constraints") return false;
                if (propertyName == "ParmeBeta") return false;
                if (propertyName == "MagnifierY") return false;
                if (propertyName == "MagnifierZ") return false;
                if (propertyName == "MemberType") return false;
                if (propertyName == "AllowSlender") return false;
                if (propertyName == "Kz" || propertyName == "Ky") return false;

                return base.Visible(propertyName, categoryName);
            }

            public override System.Collections.Immutable.ImmutableList<string> GetOrderedCategories()
            {
                return mCategoryOrder;
            }
        } // UIConcrete

        public class UINoDesign : UIObject
        {
            [Category("Design")]
            public string Material => "Only steel, wood, and concrete piles can be designed.";
        } // UINoDesign
    } // DesignPile
}

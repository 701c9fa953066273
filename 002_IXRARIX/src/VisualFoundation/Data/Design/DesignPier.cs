/*
 * Holds the design settings for one pier: concrete parameters, optional punching reinforcement, an
 * optional punching offset override, an effective area reduction factor and the last MemberCheck.
 * The pier is referenced, not owned: SetPier subscribes to its ChangeEvent, SetPier and deletion
 * unsubscribe, and the name and selection come from the pier. Public setters call CheckID before
 * storing, and parameters arriving from outside are cloned and frozen. Write and Read must keep
 * the same field order, and Read branches on the stored version so older files still load.
 */
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.IO;
using System.Linq;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Members.Results;

namespace IXRARIX.VisualFoundation.Data.Design
{
    public partial class DesignPier : BaseData
    {
        /// <summary>
        /// Assigned from outside; while it is null, CreateVisual does nothing.
        /// </summary>
        public static Action<DesignPier> GraphicsFactory;
        Pier mPier;
        ConcreteParametersBuilder mParameters;
        double? mOverridePunchOffset;
        PunchingReinforcement mPunchingReinforcement;
        MemberCheck mCheck;
        /// <summary>
        /// IsValid keeps this between 0.5 and 1.0, and new objects start at 1.0.
        /// </summary>
        double mAreaReductionFactor;
        public DesignPier() : base("DesignPier") 
        {
            SetPier(null); SetParameters(null,false);
            mOverridePunchOffset = null;
            mPunchingReinforcement = null;
            mCheck = null;
            mAreaReductionFactor = 1.0;
        }
        public DesignPier(Pier pier, bool useMetric) : base("DesignPier") 
        {
            // SetPier must run first because GetParameters reads mPier to choose between circular
            // and other default parameters.
            SetPier(pier); SetParameters(GetParameters(useMetric), false);
            mOverridePunchOffset = null;
            mPunchingReinforcement = null;
            mCheck = null;
            mAreaReductionFactor = 1.0;
        }
        public DesignPier(DesignPier other) : base(other) 
        { 
            Copy(other);
        }
        public Pier Pier => mPier;
        
        
        public ConcreteParametersBuilder Parameters 
        {
            get => mParameters;
            set
            {
                CheckID();
                // Cloned, so later edits to the caller's builder do not reach this object; the
                // stored copy is then frozen.
                SetParameters(value, true);
            }
        }
        public double AreaReductionFactor
        {
            get => mAreaReductionFactor;
            set
            {
                CheckID();
                mAreaReductionFactor = value;
            }
        }
        public double? OverridePunchingOffset 
        {
            get => mOverridePunchOffset;
            set 
            {
                CheckID();
                mOverridePunchOffset = value;
            }
        }
        public PunchingReinforcement PunchingReinforcement
        {
            get => mPunchingReinforcement;
            set 
            {
                CheckID();
                mPunchingReinforcement = value;
            }
        }

       
        public MemberCheck Check 
        {
            get => mCheck;
            set
            {
                CheckID();
                mCheck = value;
            }
        }

        public override string Name 
        {
            get => mPier?.Name ?? "DesignPier"; 
            // Assignments are ignored; the name always follows the pier or falls back to
            // DesignPier.
            set {}
        }
        public override void PrivateProjectAssignment(IBaseData idata)
        {
            var other = idata as DesignPier;
            base.PrivateProjectAssignment(other);
            Copy(other);
        }
        public override string IsValid()
        {
            // Returns the first non-null message in this order. A null offset compares false with
            // 0 and passes, while 0 or -1 fails. A factor of 0.4 gives the less-than message and
            // 1.2 the larger-than message, and both 0.5 and 1.0 pass.
            return mParameters?.IsValid() ??
                mPunchingReinforcement?.IsValid() ??
                (mOverridePunchOffset <= 0 ? "Offset must be positive" : null) ??
                (mAreaReductionFactor < 0.5 ? "Effective area reduction factor cannot be less than 0.5" : null)??
                (mAreaReductionFactor > 1.0 ? "Effective area reduction factor cannot be larger than 1.0" : null)??
                null;
        }

        protected override void CreateVisual()
        {
            GraphicsFactory?.Invoke(this);
        }
        public override void PrivateProjectSelect(SelectAction action)
        {
            // Selection is forwarded to the pier, and IsSelected reads it back from the pier.
            mPier?.PrivateProjectSelect(action);
        }
        public override bool IsSelected=>mPier?.IsSelected ?? false;
        public override bool DefersSelection => true;
        public override void PrivateProjectDelete()
        {
            // The pier's ChangeEvent handler is removed before the base deletion, so the deleted
            // object stops receiving pier notifications.
            Unsubscribe();
            base.PrivateProjectDelete();
        }
        public override void Write(BinaryWriter stream)
        {
            const int VERSION = 20240910;
            // The version is written at the start and again at the end, and Read compares both
            // through CheckVersion and DoubleCheckVersion.
            stream.Write(VERSION);

            base.Write(stream);
            // Only the pier's ID is stored; Read resolves it back through the project.
            stream.Write(Pier.ID);

            ReadFile.WriteNull(mParameters, ()=> ParameterFactory.Write(stream, mParameters), stream);
            ReadFile.WriteNull(mPunchingReinforcement, ()=> mPunchingReinforcement?.Write(stream), stream);
            ReadFile.WriteNull(mOverridePunchOffset, stream);
            stream.Write(mAreaReductionFactor);

            //output version for DesignPier
            stream.Write(VERSION);
        }



        public override void Read(BinaryReader stream, IReadReference project)
        {
            int VERSION = ReadFile.CheckVersion(stream, nameof(DesignPier), 20240910);

            base.Read(stream, project);
            SetPier(project.ReadProjectID<Pier>(stream));

            var parameters = ReadFile.ReadNull(() => ParameterFactory.Read(stream, project), stream);
            SetParameters(parameters as ConcreteParametersBuilder, false);
            // Fields added in later versions fall back when the stored version is older: no
            // punching reinforcement, the pier's OldOffsetOverride as the offset, and a factor of
            // 1.
            mPunchingReinforcement = VERSION >= 20210830? ReadFile.ReadNull(()=> new PunchingReinforcement(stream), stream): null;
            mOverridePunchOffset = VERSION >= 20210908? ReadFile.ReadNullDouble(stream): mPier?.OldOffsetOverride;
            mAreaReductionFactor = VERSION >= 20240910? stream.ReadDouble(): 1;
            ReadFile.DoubleCheckVersion(stream, VERSION);
            // The check result is not serialized, so a loaded object starts with no check.
            mCheck = null;
        }
        void SetParameters(ConcreteParametersBuilder parameters, bool clone)
        {
            // Callers pass clone as true for builders from outside, and the constructors pass
            // their builders without cloning; either way the stored builder is frozen.
            mParameters = clone ? parameters?.Clone() as ConcreteParametersBuilder : parameters;
            mParameters?.Freeze();
        }
        ConcreteParametersBuilder GetParameters(bool useMetric) => DesignController.GetParameters(mPier?.Shape == PierShape.Circle, useMetric);
        void SetPier(Pier pier)
        {
            // The handler is removed from the previous pier first, so swapping piers leaves a
            // single subscription.
            Unsubscribe();
            mPier = pier;
            if (mPier == null) return;
            mPier.ChangeEvent += OnReferenceNotification;
        }
        public void Unsubscribe()
        {
            if (mPier == null) return;
            mPier.ChangeEvent -= OnReferenceNotification;
        }

        private void Copy(DesignPier other)
        {
            // Goes through SetPier so this object gets its own ChangeEvent subscription.
            // Parameters are cloned, and the other fields are assigned as they are.
            SetPier(other.mPier);
            SetParameters(other.mParameters, true);
            mOverridePunchOffset = other.mOverridePunchOffset;
            mPunchingReinforcement = other.mPunchingReinforcement;
            mCheck = other.mCheck;
            mAreaReductionFactor = other.mAreaReductionFactor;
        }

        public partial class UI : IXRARIX.Design.Members.Concrete.UIConcreteColumnParams
        {
            /// <summary>
            /// Piers offer no live load reduction (the row is hidden).
            /// </summary>
            public UI(ConcreteParametersBuilder parameters) : base(parameters, Enumerable.Empty<double>())
            {
            }

            public override bool Visible(string propertyName, string categoryName)
            {
                // These rows are hidden for piers; any property not listed falls back to the base
                // rule.
                if (propertyName == nameof(Constraints)) return false;
                if (propertyName == nameof(StrongLimit)) return false;
                if (propertyName == nameof(WeakLimit)) return false;
                if (propertyName == nameof(LLReduction)) return false;
                if (propertyName == nameof(Level)) return false;
                if (propertyName == nameof(ParmeBeta)) return false;
                if (propertyName == nameof(MagnifierY)) return false;
                if (propertyName == nameof(MagnifierZ)) return false;
                if (propertyName == nameof(MemberType)) return false;
                if (propertyName == nameof(AllowSlender)) return false;
                return base.Visible(propertyName, categoryName);
            }
            public override System.Collections.Generic.IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
            {
                // Drops the property whose ID is IsSideSway from the base list.
                return base.BrowsableProperties().Where(p => "IsSideSway" != p.ID).ToList();
            }
            /// <summary>
            /// Categories are shown in this fixed order.
            /// </summary>
            readonly static System.Collections.Immutable.ImmutableList<string> mCategoryOrder = System.Collections.Immutable.ImmutableList<string>.Empty
                .Add("Concrete")
                .Add("Column Reinforcement")
                .Add("Axial");
            public override System.Collections.Immutable.ImmutableList<string> GetOrderedCategories() => mCategoryOrder;

        }
        public UI GetUI()
        {
            // No UI is offered while parameters are null, as after the parameterless constructor.
            if (mParameters == null) return null;
            return new UI(mParameters);
        }
    }
}

using System;
using System.IO;
using System.Linq;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Results;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Design
{
    /// <summary>
    /// A design specification for a particular member in the project.
    /// </summary>
    public class DesignMember : BaseData, ILine3D, IVector3D
    {
        /// <summary>
        /// A GUI element will set this trigger for the project to create
        /// appropriate graphics for this DesignMember.
        /// </summary>
        public static Action<DesignMember> GraphicsFactory = null;

        /// <summary>
        /// The data member this member is designated for.
        /// </summary>
        private Member mMember;

        /// <summary>
        /// A cached store of the design check results for this beam.
        /// Should be empty if design preferences have changed, or if we don't
        /// know whether the current data is valid.
        /// </summary>
        private MemberCheck mCheck;

        /// <summary>
        /// Concrete design preferences/parameters.
        /// </summary>
        private ConcreteBeamParameters mConcreteBeamParams;

        /// <summary>
        /// Whether to disable design checks.
        /// </summary>
        private bool mDisableChecks;

        /// <summary>
        /// Create an Empty DesignMember. This must have set DesignMemberElement after
        /// constructing before it is used, or will be rejected by a project.
        /// </summary>
        /// <remarks>This is used by DataFactory for file loading.</remarks>
        public DesignMember() : 
            base("DesignMember")
        {
            // The member stays null until PrivateProjectAssignment or Read sets it. Until then
            // Name, IsSelected, Write and the geometry members would fail on the null reference.
            mMember = null;
            mCheck = null;
            mConcreteBeamParams = GoodDefaultParams();
            mDisableChecks = false;
        }

        /// <summary>
        /// Create a DesignMember for the given Member.
        /// </summary>
        public DesignMember(Member member) : 
            base("DesignMember")
        {
            // The member is required here because the event subscription on the next lines
            // dereferences it.
            Debugging.AssertObject(member, "member sent to DesignMember");

            mMember = member;
            mMember.ChangeEvent += OnReferenceNotification;
            mCheck = null;
            mConcreteBeamParams = GoodDefaultParams();
            mDisableChecks = false;
        }

        /// <summary>
        /// Gets a set of parameters made to be a reasonable default.
        /// </summary>
        private static ConcreteBeamParameters GoodDefaultParams()
        {
            // Defaults: a 1.0 factor, a 12.0 value, code and cover defaults, two #3 continuous
            // bars at top and at bottom, no shear reinforcement, and checks at each limit state.
            return new ConcreteBeamParameters(
                1.0,
                false,
                default(double?),
                null,
                null,
                SizeConstraint.None,
                ConcreteCodes.Default,
                false,
                false,
                ConcreteBeamCover.Default,
                12.0,
                0.0,
                0.0,
                false,
                false,
                BeamReinforcement.Empty
                    .With(BeamBarLocation.TopContinuous, 2, RebarSize.REBAR_3)
                    .With(BeamBarLocation.BottomContinuous, 2, RebarSize.REBAR_3),
                ShearReinforcement.Empty,
                CheckLevel.EachLimitState
            );
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public DesignMember(DesignMember toCopy) :
            base(toCopy)
        {
            mMember = toCopy.Member;
            // Assume that check can be copied - project is responsible for confirming that.
            mCheck = toCopy.Check;
            mConcreteBeamParams = toCopy.ConcreteBeamParams;
            mDisableChecks = toCopy.DisableChecks;
        }

        /// <summary>
        /// The member being designed Another design member may also design this member in another design method.
        /// </summary>
        public Member Member
        {
            get
            {
                return mMember;
            }
        }

        /// <summary>
        /// Current analysis and check results. May be null if no check has been performed, or
        /// the preferences might have changed since last inquiring.
        /// </summary>
        public MemberCheck Check
        {
            get
            {
                return mCheck;
            }
            set
            {
                // Every setter calls CheckID before storing, so check results, parameters and the
                // disable flag all go through the same ID check as other data changes.
                CheckID();
                mCheck = value;
            }
        }

        /// <summary>
        /// The concrete preferences for this member.
        /// </summary>
        public ConcreteBeamParameters ConcreteBeamParams
        {
            get
            {
                return mConcreteBeamParams;
            }
            set
            {
                CheckID();
                mConcreteBeamParams = value;
            }
        }

        /// <summary>
        /// Whether to disable checks for this member.
        /// </summary>
        public bool DisableChecks
        {
            get
            {
                return mDisableChecks;
            }
            set
            {
                CheckID();
                mDisableChecks = value;
            }
        }

        /// <summary>
        /// Create the graphical representation for this design member.
        /// </summary>
        /// <remarks>
        /// This implementation activates a delegate that will try to create a
        /// matching graphical element.
        /// </remarks>
        protected override void CreateVisual()
        {
            // Does nothing when no GUI has registered a factory, so data-only use creates no
            // graphics.
            GraphicsFactory?.Invoke(this);
        }

        /// <summary>
        /// Whether this data item is ready to be boarded by a project, or should be
        /// rejected.
        /// </summary>
        /// <remarks>
        /// DesignMember checks its ConcreteParameters.
        /// </remarks>
        public override string IsValid()
        {
            // Validity depends only on the concrete parameters; the member link is not tested
            // here.
            return mConcreteBeamParams.IsValid();
        }

        /// <summary>
        /// Whether the data item is selected.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                // Selection state lives on the member, so this object reports the member's state
                // and never keeps its own.
                return Member.IsSelected;
            }
        }

        /// <summary>
        /// Whether the selection of this item should be deferred to member.
        /// </summary>
        public override bool DefersSelection
        {
            get { return true; }
        }

        /// <summary>
        /// Set the selection state of the design member. This gets called by
        /// the Select methods of IXRARIXProject if DefersSelection is true.
        /// </summary>
        public override void PrivateProjectSelect(SelectAction action)
        {
            // The selection action is forwarded to the member, matching DefersSelection returning
            // true.
            Member.PrivateProjectSelect(action);
        }

        /// <summary>
        /// Name of a design member is always the member it represents. The user is able
        /// to set or change names of the members normally.
        /// </summary>
        public override String Name
        {
            get
            {
                return Member.Name;
            }
            set
            {
                // The name always comes from the member, so any attempt to set it throws; rename
                // the member instead.
                throw new IXRARIXException("DesignMembers use their member's name.");
            }
        }

        protected override void OnReferenceNotification(System.Object sender, DataChangeEventArgs args)
        {
            // Only change events coming from the designed member are passed on to the base
            // handling; notifications from any other sender are ignored.
            if (sender == mMember)
            {
                base.OnReferenceNotification(sender, args);
            }
        }

        /// <summary>
        /// Project will set the member being designed, and raises the change event.
        /// project checks whether the member already has a design member for the
        /// selected design method though.
        /// </summary>
        public override void PrivateProjectAssignment(IBaseData idata)
        {
            // Assumes the argument is a DesignMember. Any other type gives a null here, and the
            // property reads below would then fail. The member, check, parameters and flag are
            // taken over as they stand, without adding a new ChangeEvent subscription.
            var toCopy = idata as DesignMember;
            base.PrivateProjectAssignment(toCopy);
            mMember = toCopy.Member;
            mCheck = toCopy.Check;
            mConcreteBeamParams = toCopy.ConcreteBeamParams;
            mDisableChecks = toCopy.DisableChecks;
        }

        /// <summary>
        /// Serialize the DesignMember to a binary file.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            // The same constant is written before and after the payload. Read compares the two, so
            // the field order here must stay identical to Read, and a layout change needs a new
            // version value on both sides.
            const int firstVersion = 20180618;
            stream.Write(firstVersion);
            base.Write(stream);
            // Only the member's ID is stored, not the member. On load it is resolved through the
            // project, so the member must be readable by the project when this object is read.
            stream.Write(mMember.ID);
            mConcreteBeamParams.ToBuilder().Write(stream);
            stream.Write(mDisableChecks);
            stream.Write(firstVersion);
        }

        /// <summary>
        /// Read DesignMemberElement information from a binary file.
        /// </summary>
        public override void Read(BinaryReader stream, IReadReference project)
        {
            const int firstVersion = 20180618;

            int version = ReadFile.CheckVersion(stream, "DesignMember", firstVersion);

            base.Read(stream, project);
            // Resolves the stored ID back to a Member object. The subscription that follows
            // reconnects change notifications, which the parameterless constructor never sets up.
            mMember = project.ReadProjectID<Member>(stream);
            mMember.ChangeEvent += OnReferenceNotification;

            mConcreteBeamParams = new ConcreteBeamParameterBuilder(stream).ToImmutable();
            mDisableChecks = stream.ReadBoolean();

            // Reads the trailing version stamp, which must match the leading one, so any mismatch
            // in the bytes consumed by base, the member ID, the parameter builder or the flag is
            // caught here and not by the next object's read.
            ReadFile.DoubleCheckVersion(stream, version);

            #region Move concrete settings from Criteria to here.

            // Version-gated migration: only files whose stamp predates this layout carry concrete
            // settings in the project's Criteria. The first Criteria found supplies HighSeismic,
            // UseSeismicOverstrength and the reinforcement Fy. If there is no Criteria object, or
            // it has no ConcreteCriteria, the parameters just read stay as they are.
            if (version < firstVersion)
            {
                // Try to retrieve legacy concrete criteria from the project.
                var concreteCriteria = project.ObjectsByType<Criteria>().FirstOrDefault()?.ConcreteCriteria;
                if (concreteCriteria != null)
                {
                    var builder = mConcreteBeamParams.ToBuilder();
                    builder.HighSeismic = concreteCriteria.HighSeismic;
                    builder.UseSeismicOverstrength = concreteCriteria.UseSeismicOverstrength;
                    builder.Reinforcement = builder.Reinforcement.With(concreteCriteria.Fy);
                    mConcreteBeamParams = builder.ToImmutable();
                }
            }
            #endregion

            // Consider any design checks obsolete after a read.
            mCheck = null;
        }

        #region ILine3D Members

        /// <summary>
        /// Geometry is always taken from the member's nodes and vector, so it follows member edits
        /// with no copy kept here.
        /// </summary>
        IPoint3D ILine3D.StartPoint => mMember.Node1;

        /// <summary>
        ///Return the EndPoint of the member
        /// </summary>
        /// <returns>IPoint3D</returns>
        IPoint3D ILine3D.EndPoint => mMember.Node2;

        #endregion

        #region IVector3D Members

        double IVector3D.X => mMember.X;

        /// <summary>
        /// Return the Y of the Vector from Point1 to Point2
        /// </summary>
        /// <returns>double</returns>
        double IVector3D.Y => mMember.Y;

        /// <summary>
        /// Return the Z of the Vector from Point1 to Point2
        /// </summary>
        /// <returns>double</returns>
        double IVector3D.Z => mMember.Z;

        /// <summary>
        /// Return the length of the member
        /// </summary>
        /// <returns>double</returns>
        public double Length => mMember.Length;

        #endregion
    }
}

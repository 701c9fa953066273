/*
 * Wraps a MemberLoad for a property grid and offers its forces and moments in four interchangeable
 * groups: point resultants or distributed values, each in global X/Y directions or in member-local
 * parallel/perpendicular directions. Getters read the wrapped load, while setters leave it
 * untouched and build an edited copy held in Template. Visible picks which group is shown from the
 * wrapped load's local flag and resultant flag, and handles the vertical Z entries and the two
 * mode switches separately. Local values pass through GetLocal and SetLocal, which delegate to the
 * load and skip entries that did not change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    [ DisplayName( "Member Load" ) ]
    public class UIMemberLoad : IXRARIX.Data.UIObject
    {
        /// <summary>
        /// Used in place of the boolean EditInLocalCoordinates so the grid offers two named
        /// choices; mLocalGlobalMap supplies their labels.
        /// </summary>
        public enum MemberLoadDirection
        {
            Local,
            Global
        }
        /// <summary>
        /// The load every getter reads; assigning WrappedLoad replaces it and drops any template.
        /// </summary>
        private MemberLoad mWrappedLoad;
        /// <summary>
        /// Pending edited copy of the wrapped load, or null. Each setter rebuilds it from
        /// mWrappedLoad, so only the latest edit is held and an earlier one is lost.
        /// </summary>
        private MemberLoad mTemplate;
        private static readonly IReadOnlyDictionary< string, Enum > mLocalGlobalMap = new Dictionary< string, Enum >()
                                                                                      {
                                                                                          { "Local", MemberLoadDirection.Local },
                                                                                          { "Global", MemberLoadDirection.Global }
                                                                                      };

        /// <summary>
        /// Asserts a load was passed and starts with no pending edit; newLoadDialog is not stored.
        /// </summary>
        public UIMemberLoad( MemberLoad load, bool newLoadDialog = false )
        {
            Debugging.AssertObject( load, "load sent to UIMemberLoad" );
            mWrappedLoad = load;
            mTemplate = null;
        }

        [ DisplayName( "Load Direction" ) ]
        [ Category( "Load" ) ]
        [ Description("Should the loads be applied in the Global X & Y directions or in the member local direction (perpendicular, parallel)?") ]
        public MemberLoadDirection IsLocal
        {
            get
            {
                // A false flag maps to Global and a true flag maps to Local.
                if ( !mWrappedLoad.EditInLocalCoordinates )
                {
                    return MemberLoadDirection.Global;
                }
                else
                {
                    return MemberLoadDirection.Local;
                }    
            }
            set
            {
                // The copy differs only in the direction flag, and it is built even when the
                // choice is unchanged. Visible reads the wrapped load, so the shown group does not
                // switch until the wrapped load itself changes.
                mTemplate = new MemberLoad( mWrappedLoad ) { EditInLocalCoordinates = value == MemberLoadDirection.Local };
            }
        }
        [ Category( "Load" ) ]
        [ BooleanText( "Yes", "No" ) ]
        [ DisplayName( "Enter Resultants" ) ]
        [ Description("Do you want to enter load resultants rather than distributed load?") ]
        public bool Resultants
        {
            get
            {
                return mWrappedLoad.IsResultantLoad;
            }
            set
            {
                // As with IsLocal, the shown group of entries keeps following the wrapped load's
                // flag, not this copy.
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.IsResultantLoad = value;
            }
        }

        [ Description("Axial load applied at the member or wall mid-length in the global Z direction. \r\nThe sign should be negative if the load is downward on the foundation.") ]
        [ DisplayName( "Vertical Force Z" ) ]
        [ Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double Axial
        {
            get
            {
                // Resultant along global Z, read from the load whether or not resultants are being
                // entered.
                return mWrappedLoad.Resultant( GlobalDOF.DZ );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                // Global setters all follow this pattern: copy the wrapped load and set one degree
                // of freedom on the copy, as a resultant here or as a distribution below.
                mTemplate.SetResultant( GlobalDOF.DZ, value );
            }
        }
        [ DisplayName( "Uniform Vertical Force Z" ) ]
        [ Description("Uniform axial load applied in the global Z direction.\r\nThe sign should be negative if the load is downward on the foundation.") ]
        [ Units( ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double UniformAxial
        {
            get
            {
                // Distributed value along global Z; its units are linear force rather than force.
                return mWrappedLoad.Distribution( GlobalDOF.DZ );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.SetDistributed( GlobalDOF.DZ, value );
            }
        }
        [ DisplayName( "Sliding Force X" ) ]
        [ Description("Force applied in the global X direction.  \r\nFor walls this load is applied at the top of the wall.  \r\nFor grade beams the load is applied at the top of the slab.") ]
        [ Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double ForceX
        {
            get
            {
                // Global X resultant; the Y and rotational entries below read the other GlobalDOF
                // values the same way.
                return mWrappedLoad.Resultant( GlobalDOF.DX );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.SetResultant( GlobalDOF.DX, value );
            }
        }
        [ DisplayName( "Sliding Force Y" ) ]
        [ Description("Force applied in the global Y direction.  \r\nFor walls this load is applied at the top of the wall.  \r\nFor grade beams the load is applied at the top of the slab.") ]
        [ Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double ForceY
        {
            get
            {
                return mWrappedLoad.Resultant( GlobalDOF.DY );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.SetResultant( GlobalDOF.DY, value );
            }
        }
        [ DisplayName( "Moment X" ) ]
        [ Description("Moment about the global X axis for this load.") ]
        [ Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double MomentX
        {
            get
            {
                return mWrappedLoad.Resultant( GlobalDOF.RX );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.SetResultant( GlobalDOF.RX, value );
            }
        }
        [ DisplayName( "Moment Y" ) ]
        [ Description("Moment about the global Y axis for this load.") ]
        [ Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double MomentY
        {
            get
            {
                return mWrappedLoad.Resultant( GlobalDOF.RY );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.SetResultant( GlobalDOF.RY, value );
            }
        }

        [ DisplayName( "Uniform Sliding Force X" ) ]
        [ Description("Force applied in the global X direction.\r\nFor grade beams this load is applied at the top of the slab.\r\nFor walls this load is applied at the top of the wall.") ]
        [ Units( ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double UniformForceX
        {
            get
            {
                return mWrappedLoad.Distribution( GlobalDOF.DX );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.SetDistributed( GlobalDOF.DX, value );
            }
        }
        [ DisplayName( "Uniform Sliding Force Y" )  ]
        [ Description("Force applied in the global Y direction.\r\nFor grade beams this load is applied at the top of the slab.\r\nFor walls this load is applied at the top of the wall.") ]
        [ Units( ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double UniformForceY
        {
            get
            {
                return mWrappedLoad.Distribution( GlobalDOF.DY );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.SetDistributed( GlobalDOF.DY, value );
            }
        }
        [ DisplayName( "Uniform Moment X" ) ]
        [ Description("Moment about the global X axis for this load.") ]
        [ Units( ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double UniformMomentX
        {
            get
            {
                return mWrappedLoad.Distribution( GlobalDOF.RX );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.SetDistributed( GlobalDOF.RX, value );
            }
        }
        [ DisplayName( "Uniform Moment Y" ) ]
        [ Description("Moment about the global Y axis for this load.") ]
        [ Units( ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double UniformMomentY
        {
            get
            {
                return mWrappedLoad.Distribution( GlobalDOF.RY );
            }
            set
            {
                mTemplate = new MemberLoad( mWrappedLoad );
                mTemplate.SetDistributed( GlobalDOF.RY, value );
            }
        }

        [ DisplayName( "Sliding Force Parallel" ) ]
        [ Description("Force applied parallel to the member.\r\nFor walls this load is applied at the top of the wall.  \r\nFor grade beams the load is applied at the top of the slab.") ]
        [ Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double ForceParallel
        {
            get
            {
                // Flags are (isForce, isParallel, wantUniform), so this is the force parallel to
                // the member, as a resultant.
                return GetLocal( true, true, false );
            }
            set
            {
                SetLocal( true, true, false, value );
            }
        }
        [ DisplayName( "Sliding Force Perpendicular" ) ]
        [ Description("Force applied perpendicular to the member.\r\nFor walls this load is applied at the top of the wall.  \r\nFor grade beams the load is applied at the top of the slab.") ]
        [ Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double ForcePerpendicular
        {
            get
            {
                // isParallel false selects the perpendicular direction.
                return GetLocal( true, false, false );
            }
            set
            {
                SetLocal( true, false, false, value );
            }
        }
        [ DisplayName( "Moment Parallel" ) ]
        [ Description("Moment about the axis parallel to the member.") ]
        [ Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double MomentParallel
        {
            get
            {
                // isForce false selects a moment instead of a force.
                return GetLocal( false, true, false );
            }
            set
            {
                SetLocal( false, true, false, value );
            }
        }
        [ DisplayName( "Moment Perpendicular" ) ]
        [ Description("Moment about the axis perpendicular to the member.") ]
        [ Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double MomentPerpendicular
        {
            get
            {
                // Moment about the perpendicular axis, as a resultant.
                return GetLocal( false, false, false );
            }
            set
            {
                SetLocal( false, false, false, value );
            }
        }
        [ DisplayName( "Uniform Sliding Force Parallel" ) ]
        [ Description("Force applied parallel to the member.\r\nFor walls this load is applied at the top of the wall.  \r\nFor grade beams the load is applied at the top of the slab.") ]
        [ Units( ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double UniformForceParallel
        {
            get
            {
                // wantUniform true selects the distributed form of the same force.
                return GetLocal( true, true, true );
            }
            set
            {
                SetLocal( true, true, true, value );
            }
        }
        [ DisplayName( "Uniform Sliding Force Perpendicular" ) ]
        [ Description("Force applied perpendicular to the member.\r\nFor walls this load is applied at the top of the wall.  \r\nFor grade beams the load is applied at the top of the slab.") ]
        [ Units( ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double UniformForcePerpendicular
        {
            get
            {
                // Distributed force perpendicular to the member.
                return GetLocal( true, false, true );
            }
            set
            {
                SetLocal( true, false, true, value );
            }
        }
        [ DisplayName( "Uniform Moment Parallel" ) ]
        [ Description("Moment about the axis parallel to the member.") ]
        [ Units( ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double UniformMomentParallel
        {
            get
            {
                // Distributed moment about the parallel axis.
                return GetLocal( false, true, true );
            }
            set
            {
                SetLocal( false, true, true, value );
            }
        }
        [ DisplayName( "Uniform Moment Perpendicular" ) ]
        [ Description("Moment about the axis perpendicular to the member.") ]
        [ Units( ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Category( "Load" ) ]
        public double UniformMomentPerpendicular
        {
            get
            {
                // All three flags false except wantUniform: the distributed moment about the
                // perpendicular axis.
                return GetLocal( false, false, true );
            }
            set
            {
                SetLocal( false, false, true, value );
            }
        }

        /// <summary>
        /// Always forwards to the wrapped load, never the template, so a pending edit does not show
        /// in the local getters.
        /// </summary>
        private double GetLocal( bool isForce, bool isParallel, bool wantUniform )
        {
            return mWrappedLoad.GetLocal( isForce, isParallel, wantUniform );
        }
        private void SetLocal( bool isForce, bool isParallel, bool wantUniform, double value )
        {
            // Starting from null means entering the value already on the wrapped load discards any
            // pending edit, even one made through a different property.
            mTemplate = null;
            double v = GetLocal( isForce, isParallel, wantUniform );
            // The comparison uses DoubleUtility.Equals rather than ==, so whether a value counts
            // as unchanged follows that utility's rule.
            if ( DoubleUtility.Equals( value, v ) )
            {
                return;
            }
            // Only a value that differs produces a copy, with the one local component set on it.
            mTemplate = new MemberLoad( mWrappedLoad );
            mTemplate.SetLocal( isForce, isParallel, wantUniform, value );
            
        }
        [ Browsable( false ) ]
        public MemberLoad WrappedLoad
        {
            get
            {
                return mWrappedLoad;
            }
            set
            {
                // Asserts the new load is present. Any pending edit is dropped because it was
                // copied from the previous load.
                Debugging.AssertObject( value, "MemberLoad passed to UIMemberLoad.WrappedLoad.Set" );
                mWrappedLoad = value;
                mTemplate = null;
            }
        }

        [ Browsable( false ) ]
        public MemberLoad Template
        {
            get
            {
                return mTemplate;
            }
            set
            {
                // Lets outside code clear or replace the pending edit directly.
                mTemplate = value;
            }
        }

        public override IReadOnlyDictionary< string, Enum > EnumConverter( string propertyName )
        {
            // Only IsLocal gets the Local/Global labels; other properties defer to the base class.
            if ( propertyName == "IsLocal" )
            {
                return mLocalGlobalMap;
            }
            else
            {
                return base.EnumConverter( propertyName );
            }
        }

        public override bool Visible( string propertyName, string CategoryName )
        {
            // The resultant switch is always shown.
            if ( propertyName == "Resultants" )
            {
                return true;
            }
            if ( propertyName == "IsLocal" )
            {
                // The direction choice is hidden when the load belongs to a CompoundWall.
                return !( WrappedLoad.Element is CompoundWall );
            }
            // Read from the wrapped load through the getter, so pending template edits do not
            // affect visibility.
            bool isLocal = this.IsLocal == UIMemberLoad.MemberLoadDirection.Local;
            if ( propertyName == "ForceParallel" || propertyName == "ForcePerpendicular" || propertyName == "MomentParallel" || propertyName == "MomentPerpendicular" )
            {
                // Example: Local with Resultants true shows these four point entries and hides the
                // X/Y, uniform and local-uniform groups.
                return isLocal && this.Resultants;
            }
            else if ( propertyName == "UniformForceParallel" || propertyName == "UniformForcePerpendicular" || propertyName == "UniformMomentParallel" || propertyName == "UniformMomentPerpendicular" )
            {
                // Local with distributed entry shows the four uniform parallel/perpendicular
                // entries.
                return isLocal && !this.Resultants;
            }
            else if ( propertyName == "ForceX" || propertyName == "ForceY" || propertyName == "MomentX" || propertyName == "MomentY" )
            {
                // Global with resultants shows the four point X/Y entries.
                return !isLocal && this.Resultants;
            }
            else if ( propertyName == "UniformForceX" || propertyName == "UniformForceY" || propertyName == "UniformMomentX" || propertyName == "UniformMomentY" )
            {
                // Global with distributed entry shows the four uniform X/Y entries.
                return !isLocal && !this.Resultants;
            }
            else if ( propertyName.Contains( "Uniform" ) )
            {
                // Remaining names containing "Uniform", such as UniformAxial, show whenever
                // distributed entry is chosen, in either direction mode.
                return !this.Resultants;
            }
            else
            {
                // Everything else, such as Axial, shows only when resultants are chosen.
                return this.Resultants;
            }
        }

        public override bool IsPropertyReadOnly( string propertyName )
        {
            if ( propertyName == "Resultants" )
            {
                // For CompoundWall loads the resultant choice is locked, matching the hidden
                // direction choice in Visible.
                return WrappedLoad.Element is CompoundWall;        
            }
            else
            {
                return base.IsPropertyReadOnly( propertyName );
            }
        }

        /// <summary>
        /// Loads whose element is not a grade beam are titled as wall loads.
        /// The plural flag does not change the text.
        /// </summary>
        public override string Heading( bool plural )
        {
            // Needs the wrapped load's Element to be set, since its Source is read directly.
            if ( mWrappedLoad.Element.Source != MemberSource.GradeBeam )
            {
                return "Wall Load";
            }
            else
            {
                return "Grade Beam Load";
            }
        }
    }
}

/*
 * Presents one PierLoad as a "Pier Load" object whose forces and moments are grouped under "Load"
 * in a property display. Getters read straight from the wrapped load, while setters leave it
 * untouched and put the edit into a separate template load. Callers read Template to get the
 * edited values, and call Update or set WrappedLoad to swap in a new wrapped load.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    [DisplayName("Pier Load")]
    public class UIPierLoad : UIObject
    {
        #region Fields

        /// <summary>
        /// Source of every value the five load properties report; their setters never write to it.
        /// </summary>
        private PierLoad mWrappedLoad;
        /// <summary>
        /// Pending edited copy of the wrapped load, or null when nothing has been edited since
        /// construction or the last WrappedLoad set.
        /// </summary>
        private PierLoad mTemplate;

        #endregion

        #region Constructor

        public UIPierLoad( PierLoad load )
        {
            Debugging.AssertObject( load, "load sent to UPierLoad" );

            mWrappedLoad = load;
            mTemplate = null;
        }

        #endregion

        #region Properties

        [Browsable( false )]
        public PierLoad WrappedLoad
        {
            get { return mWrappedLoad; }
            set
            {
                // The new value is checked with Debugging.AssertObject before being stored, the
                // same as in the constructor.
                Debugging.AssertObject( value, "null passed to PierLoad.WrappedLoad.Set" );
                mWrappedLoad = value;
                // Clearing the template here stops an edit made against the old wrapped load from
                // surviving the swap.
                mTemplate = null;

            }
        }

        [DisplayName( "Sliding Force X" )]
        [Description( @"Force applied at the pier's top in the global X direction." )]
        [Category( "Load" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public double ForceX
        {
            get { return mWrappedLoad.Fx; }
            set
            {
                // Each setter builds a new template from the wrapped load rather than from the
                // existing template. Setting ForceX to 5 and then ForceY to 3 leaves a template
                // whose Fx equals the wrapped Fx, not 5.
                mTemplate = new PierLoad( mWrappedLoad );
                mTemplate.Fx = value;
            }
        }

        [DisplayName( "Sliding Force Y" )]
        [Description( @"Force applied at the pier's top in the global Y direction." )]
        [Category( "Load" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public double ForceY
        {
            get { return mWrappedLoad.Fy; }
            set
            {
                mTemplate = new PierLoad( mWrappedLoad );
                mTemplate.Fy = value;
            }
        }

        [DisplayName( "Vertical Force Z" )]
        [Description( "Axial load applied at the pier in the global Z direction.\r\nThe sign should be negative if the pier is in compression." )]
        [Category( "Load" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public double Axial
        {
            get { return mWrappedLoad.Fz; }
            set
            {
                mTemplate = new PierLoad( mWrappedLoad );
                mTemplate.Fz = value;
            }
        }

        [DisplayName( "Moment X" )]
        [Description( @"Moment about the global X axis for this load." )]
        [Category( "Load" )]
        [Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE )]
        public double MomentX
        {
            get { return mWrappedLoad.Mx; }
            set
            {
                mTemplate = new PierLoad( mWrappedLoad );
                mTemplate.Mx = value;
            }
        }

        [DisplayName( "Moment Y" )]
        [Description( @"Moment about the global Y axis for this load." )]
        [Category( "Load" )]
        [Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE )]
        public double MomentY
        {
            get { return mWrappedLoad.My; }
            set
            {
                mTemplate = new PierLoad( mWrappedLoad );
                mTemplate.My = value;
            }
        }

        /// <summary>
        /// Lets callers read or replace the pending edit directly; assigning null discards it.
        /// </summary>
        [Browsable( false )]
        public PierLoad Template
        {
            get { return mTemplate; }
            set { mTemplate = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike the WrappedLoad setter, this neither runs the assertion nor clears the template,
        /// so a pending edit is kept.
        /// </summary>
        public void Update( PierLoad m )
        {
            mWrappedLoad = m;
        }

        /// <summary>
        /// Defers entirely to the base rule, so all browsable load properties follow the base
        /// visibility logic.
        /// </summary>
        public override bool Visible( string propertyName, string categoryName )
        {
            return base.Visible( propertyName, categoryName );
        }
        
        #endregion
    }
}

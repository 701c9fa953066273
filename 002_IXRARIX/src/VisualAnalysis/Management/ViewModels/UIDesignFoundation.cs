/**************************************************************/
/**
*** \file IXRARIX.VisualAnalysis.Management/Foundations/UIDesignFoundation.cs
*** \namespace IXRARIX.VisualAnalysis.Management.ViewModels
***
*** \class IXRARIX.VisualAnalysis.Management.ViewModels::UIDesignFoundation
*** \brief Wraps foundation information to give to the user using designviews.
***/
/**************************************************************/

#region Using Directives

using System.ComponentModel;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

using IXRARIX.Data;
using IXRARIX.Data.ViewModels;

using IXRARIX.VisualAnalysis.Data.Structure;

#endregion

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// Presents one Foundation as read-only properties for a property grid, with attributes giving
    /// each property's category, display name, description and units. Every getter reads the
    /// wrapped foundation at call time, so the grid shows its current values. Centroid and normal
    /// direction are turned into text with Unit.show. The template field starts null, and
    /// ClearTemplates sets it back to null.
    /// </summary>
    [DisplayName("Foundation Design")]
    public class UIDesignFoundation : UIObject
    {
        /// <summary>
        /// Set once in the constructor; every browsable property dereferences it.
        /// </summary>
        private readonly Foundation mOriginal;

        /// <summary>
        /// Exposed read-only through Template; the constructor and ClearTemplates set it to null.
        /// </summary>
        private Foundation mTemplate;

        #region Main Parameters

        public UIDesignFoundation( Foundation f )
        {
            // Checked before storing, because every getter dereferences mOriginal.
            Debugging.AssertObject( f, "foundation sent to UIDesignFoundation" );
            mOriginal = f;

            mTemplate = null;
        }

        [Description( "Enter a descriptive name for the foundation.  Good names make it easier to keep track of results." )]
        [Category( "General" )]
        public string Name
        {
            get
            {
                return mOriginal.Name;
            }
        }

        [DisplayName( "VisualFoundation" )]
        [DialogControl]
        [Category( "General" )]
        [Description( "Use VisualFoundation to design this foundation." )]
        public string DesignFoundation
        {
            get
            {
                // Returns fixed label text rather than foundation data.
                return "Design...";
            }
            // Discards the assigned value, so an edit in this row leaves the foundation unchanged.
            set
            {
            }
        }

        [DisplayName( "Thickness" )]
        [Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
        [Description( "Specify the thickness used for the foundation." )]
        [Category( "General" )]
        public double Thickness
        {
            get
            {
                // Shown as a positive small length, per the Units attribute.
                return mOriginal.Thickness;
            }
        }
        #endregion
        #region Information Parameters

        [Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        [Category( "Information" )]
        [Description( "Shows the net area of the selected area." )]
        [DisplayName( "Net Area" )]
        public double NetArea
        {
            get
            {
                return mOriginal.NetArea;
            }
        }

        [Category( "Information" )]
        [Description( "Shows the centroid of the selected area." )]
        [DisplayName( "Centroid" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE )]
        public string Centroid
        {
            get
            {
                // Converts to the large length unit like the Units attribute; each coordinate is
                // formatted separately.
                var c = mOriginal.Centroid;
                var x = Unit.show( ETUnit.LENGTH_LARGE_UNIT, c.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT );
                var y = Unit.show( ETUnit.LENGTH_LARGE_UNIT, c.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT );
                // Only z gets SHOW_UNIT, so the unit suffix appears once after the last coordinate
                // instead of three times.
                var z = Unit.show( ETUnit.LENGTH_LARGE_UNIT, c.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT );

                return string.Format( "({0}, {1}, {2})", x, y, z );
            }
        }

        [Category( "Information" )]
        [Description( "Shows the direction of the area's normal vector." )]
        [DisplayName( "Normal Direction" )]
        public string NormalDirection
        {
            get
            {
                // Formats with the small length unit and no unit suffix on any component.
                var n = mOriginal.NormalDirection;
                var x = Unit.show( ETUnit.LENGTH_SMALL_UNIT, n.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT );
                var y = Unit.show( ETUnit.LENGTH_SMALL_UNIT, n.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT );
                var z = Unit.show( ETUnit.LENGTH_SMALL_UNIT, n.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT );

                // Angle brackets mark a direction vector, as opposed to the parenthesised centroid
                // point.
                return string.Format( "<{0}, {1}, {2}>", x, y, z );
            }
        }

        #endregion

        /// <summary>
        /// Hidden from the grid; gives callers the foundation object itself rather than formatted
        /// values.
        /// </summary>
        [Browsable( false )]
        public Foundation WrappedFoundation
        {
            get
            {
                return this.mOriginal;
            }
        }

        [Browsable( false )]
        public Foundation Template
        {
            get
            {
                return this.mTemplate;
            }
        }

        /// <summary>
        /// Resets the template to null and leaves the wrapped foundation untouched.
        /// </summary>
        public void ClearTemplates()
        {
            mTemplate = null;
        }
    }
}

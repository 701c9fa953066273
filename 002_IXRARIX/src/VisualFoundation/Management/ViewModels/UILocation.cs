/*
 * Presents a 2D point in a property sheet either as X and Y or as a radius R and an angle Theta,
 * depending on the open project's coordinate system. Edits never change the wrapped point. Instead
 * each setter drops any earlier pending edit, clones the wrapped point and applies only its own
 * change to that clone, which it stores as Template. A value equal to the current one leaves
 * Template null. Visible picks which of X, Y, R and Theta appear for the current system, while
 * Category and Description supply labels from the object name.
 */
using System;
using IXRARIX.Core.Engineering.ModelObjects;
using IXRARIX.Data;
using IXRARIX.Core.Interfaces;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    /// <summary>
    /// Wraps a location into a property sheet. Since the location will be changeable by the user,
    /// we also hold in a template of the user defined changes.
    /// </summary>
    public class UILocation : UIObject
    {
        #region Wrapped data members
        /// <summary>
        /// The point being shown and the base that every edit is cloned from; the coordinate
        /// setters never write to it.
        /// </summary>
        IMutablePoint2D mWrappedNode;
        /// <summary>
        /// Pending user edit: null means no change, otherwise a clone of the wrapped point with one
        /// coordinate altered.
        /// </summary>
        IMutablePoint2D mTemplate;
        string mObjectName;
        #endregion

        #region Construction
        /// <summary>
        /// Constructs a UILocation view model out of a location.
        /// </summary>
        /// <param name="node">The base location to use for collecting our values.</param>
        /// <param name="objectName">The name of the object type we're wrapping.</param>
        public UILocation(IMutablePoint2D node, string objectName)
        {
            mWrappedNode = node;
            CategoryName = objectName;
            // Lowercased for use mid-sentence in Description, so "Column" gives "The global X
            // coordinate of the column."; a null name throws a NullReferenceException here.
            mObjectName = objectName.ToLower();
            mTemplate = null;
        }
        #endregion

        #region Exposed Properties
        [Browsable(false)]
        public IMutablePoint2D Wrapped
        {
            get { return mWrappedNode; }
            set
            {
                Debugging.AssertObject(value, "Value sent to UILocation.Wrapped");
                mWrappedNode = value;
                // Cleared because a template cloned from the previous point would no longer match
                // the new one.
                mTemplate = null;
            }
        }

        /// <summary>
        /// The public setter lets outside code clear or replace the pending edit directly.
        /// </summary>
        [Browsable(false)]
        public IMutablePoint2D Template
        {
            get { return mTemplate; }
            set { mTemplate = value; }
        }

        /// <summary>
        /// Gets and sets the X coordinate for this location view model.
        /// </summary>
        [Category("Location")]
        [DisplayName("X")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double X
        {
            get
            {
                return mWrappedNode.X;
            }
            set
            {
                // Reset first so that an unchanged value leaves no pending edit and only the
                // latest edit survives. On a point (1, 2), setting X to 5 gives the template (5,
                // 2); setting Y to 7 next gives (1, 7), because the clone is always taken from the
                // wrapped point.
                mTemplate = null;
                if (!DoubleUtility.Equals(value, this.X))
                {
                    mTemplate = mWrappedNode.Clone();
                    mTemplate.X = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the Y coordinate for this location view model.
        /// </summary>
        [Category("Location")]
        [DisplayName("Y")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Y
        {
            get
            {
                return mWrappedNode.Y;
            }
            set
            {
                // Same pattern as X: any earlier pending edit is dropped before the comparison.
                mTemplate = null;
                if (!DoubleUtility.Equals(value, this.Y))
                {
                    mTemplate = mWrappedNode.Clone();
                    mTemplate.Y = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the radial coordinate for this location view model.
        /// </summary>
        [Category("Location")]
        [DisplayName("R")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double R
        {
            get
            {
                // In spherical mode the radius is spherical rho; otherwise it is the cylindrical
                // radius about the axis chosen by CylindricalAxis.
                if (System == DefaultCoordinateSystem.Spherical)
                    return mWrappedNode.SphericalRho();
                else
                    return mWrappedNode.CylindricalRadius(CylindricalAxis);
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, this.R))
                {
                    mTemplate = mWrappedNode.Clone();
                    // Rebuilds the point from the new radius, the current Theta and 0 as the axial
                    // coordinate about CylindricalAxis. Only the resulting X and Y are copied into
                    // the template, so the clone's other data stays as on the wrapped point.
                    IPoint3D pt = IPoint3DExtensions.SetCylindrical(CylindricalAxis, value, Theta, 0d);
                    mTemplate.X = pt.X;
                    mTemplate.Y = pt.Y;
                }
            }
        }

        /// <summary>
        /// Gets and sets the theta coordinate for this location view model.
        /// </summary>
        [Category("Location")]
        [DisplayName("Theta")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Theta
        {
            get
            {
                if (System == DefaultCoordinateSystem.Spherical)
                    return mWrappedNode.SphericalTheta();
                else
                    return mWrappedNode.CylindricalTheta(CylindricalAxis);
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, this.Theta))
                {
                    mTemplate = mWrappedNode.Clone();
                    // Keeps the current R and swaps in the new angle, then copies only X and Y
                    // into the template.
                    IPoint3D pt = IPoint3DExtensions.SetCylindrical(CylindricalAxis, this.R, value, 0d);
                    mTemplate.X = pt.X;
                    mTemplate.Y = pt.Y;
                }
            }
        }

        [Browsable(false)]
        public string CategoryName { get; set; }

        #endregion

        #region Private Properties
        /// <summary>
        /// With no project open this falls back to Cartesian, so the sheet shows X and Y and the
        /// polar axis defaults to X.
        /// </summary>
        DefaultCoordinateSystem System
        {
            get 
            {
                if (VF.Controller.IsProjectOpen)
                {
                    return VF.Controller.Project.Criteria.CoordinateSystem;
                }
                else
                {
                    return DefaultCoordinateSystem.Cartesian;
                }
            }
        }
        
        Cartesian CylindricalAxis
        {
            get 
            {
                // Cartesian and Spherical both reach the default case and use the X axis.
                switch (System)
                {
                case DefaultCoordinateSystem.PolarX:
                    return Cartesian.X;
                case DefaultCoordinateSystem.PolarY:
                    return Cartesian.Y;
                case DefaultCoordinateSystem.PolarZ:
                    return Cartesian.Z;
                default:
                    return Cartesian.X;
                }
            }
        }
        #endregion

        #region Overridden functions
        public override bool Visible(string propertyName, string categoryName)
		{
			// Each case answers only for the names it lists; any other property name, or a system
			// not listed, is decided by the base class. For example, PolarX shows X, R and Theta
			// and hides Y.
			switch (System)
			{
				case DefaultCoordinateSystem.Cartesian:
					if (propertyName == "X" || propertyName == "Y") return true;
					if (propertyName == "R" || propertyName == "Theta") return false;
					break;
				case DefaultCoordinateSystem.PolarX:
					if (propertyName == "X" || propertyName == "R" || propertyName == "Theta") return true;
					if (propertyName == "Y") return false;
					break;
				case DefaultCoordinateSystem.PolarY:
					if (propertyName == "Y" || propertyName == "R" || propertyName == "Theta") return true;
					if (propertyName == "X" || propertyName == "Phi") return false;
					break;
				case DefaultCoordinateSystem.PolarZ:
					if (propertyName == "R" || propertyName == "Theta") return true;
					if (propertyName == "X" || propertyName == "Y") return false;
					break;
				case DefaultCoordinateSystem.Spherical:
					if (propertyName == "R" || propertyName == "Theta") return true;
					if (propertyName == "X" || propertyName == "Y") return false;
					break;
				default:
					break;
			}
			return base.Visible(propertyName, categoryName);
		}
		
        public override string Category(string propertyName)
        {
            // A non-empty CategoryName groups every property under that one heading; a null or
            // empty name keeps the base category.
            if (CategoryName != null && CategoryName.Length > 0)
                return CategoryName;
            return base.Category(propertyName);
        }
		
		public override string Description(string propertyName)
		{
			// Property names other than these four fall through to the base description.
			if (propertyName == "X")
				return String.Format("The global X coordinate of the {0}.", mObjectName);
			if (propertyName == "Y")
				return String.Format("The global Y coordinate of the {0}.", mObjectName);
			if (propertyName == "R")
				return String.Format("The radial coordinate of the {0}.", mObjectName);
			if (propertyName == "Theta")
				return String.Format("The theta coordinate of the {0}.", mObjectName);
			return base.Description(propertyName);
		}
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using VF = IXRARIX.VisualFoundation.Management.VF;

namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    /// Utility class so an UIObject can be used within a rotate dialog's inspector.
    /// </summary>
    public class Rotator : UIObject
    {
        /// <summary>
        /// Rotation method: addresses the geometry to rotate
        /// </summary>
        public enum RotationMethod
        {
            /// <summary>
            /// Only the current selection
            /// </summary>
            SelectedItems,
            /// <summary>
            /// The entire model
            /// </summary>
            EntireModel
        }
        /// <summary>
        /// The possible methods for determining the center of rotation of the specified geometry.
        /// </summary>
        public enum CenterOfRotation
        {
            /// <summary>
            /// The center is determined by a named object in the model
            /// </summary>
            Node,
            /// <summary>
            /// The center of rotation is a user-specified X and Y coordinate.
            /// </summary>
            SpecifyPoint
        }
        
        private RotationMethod mRotationMethod;
        private CenterOfRotation mCenterType;
        private double mRotationAngle;
        private NamedPoint mCenterNode;
        private Point3D mCenterPoint;
        private IReadOnlyList<NamedPoint> mNamedPoints;

        public Rotator()
        {
            if (VF.Controller.Project.AllSelectableModelObjects.Any(o => o.IsSelected))
            {
                mRotationMethod = RotationMethod.SelectedItems;
            }
            else
            {
                mRotationMethod = RotationMethod.EntireModel;
            }
            // The default angle is about pi/2, a quarter turn in radians.
            mRotationAngle = 1.570796327;
            mNamedPoints = VF.Controller.Project.GetNamedPoints();
            // A selected named point becomes the centre; otherwise the first named point is kept
            // as the object choice, with the typed point as the active type.
            mCenterNode = mNamedPoints.FirstOrDefault(n => n.IsSelected);
            if (mCenterNode != null)
            {
                mCenterType = CenterOfRotation.Node;
            }
            else
            {
                // This is null when the project has no named points.
                mCenterNode = mNamedPoints.FirstOrDefault();
                mCenterType = CenterOfRotation.SpecifyPoint;
            }
            // The typed centre starts at the default Point3D.
            mCenterPoint = new Point3D();
        }

        /// <summary>
        /// Selects the method of rotation: rotate either the entire model, or the selected items.
        /// </summary>
        [Category("Rotate Model")]
        [DisplayName("Rotation Method")]
        [Description("Choose whether to rotate only the selected items or the entire model.")]
        public RotationMethod Method
        {
            get { return mRotationMethod; }
            set { mRotationMethod = value; }
        }

        /// <summary>
        /// Degrees to rotate model (converted to radians)
        /// </summary>
        [Category("Rotate Model")]
        [DisplayName("Rotation Angle")]
        [Description("The angle through which to rotate the specified objects.")]
        [Units(IXRARIX.Core.Units.ETUnit.ANGLE_UNIT)]
        public double RotationAngle
        {
            get
            {
                return mRotationAngle;
            }
            set
            {
                if (mRotationAngle != value)
                    mRotationAngle = value;
            }
        }

        [Category("Center of Rotation")]
        [DisplayName("Center Type")]
        [Description("Choose whether to center the rotation about a model object or about a custom point.")]
        public CenterOfRotation CenterType
        {
            get { return mCenterType; }
            set {
                if (mCenterType != value)
                {
                    mCenterType = value;
                    // CenterPoint changes source when the type changes, so bindings that depend on
                    // it are told to refresh.
                    OnPropertyChanged("CenterPoint");
                }
            }
        }

        [Browsable(false)]
        public IPoint3D CenterPoint
        {
            get
            {
                switch (CenterType)
                {
                    case CenterOfRotation.Node:
                        // Null when the project has no named points, so callers must allow for a
                        // null centre.
                        return mCenterNode;
                    case CenterOfRotation.SpecifyPoint:
                        return mCenterPoint;
                }
                return null;
            }
        }

        [StringComboBox]
        [DisplayName("Center Object")]
        [Description("The model object representing the center of rotation.")]
        [Category("Center of Rotation")]
        public string CenterNode
        {
            get
            {
                // An empty string stands for no centre object.
                return mCenterNode != null ? mCenterNode.Name : "";
            }
            set
            {
                string newName = value;
                if (CenterNode != newName)
                {
                    var newNode = mNamedPoints.FirstOrDefault(n => n.Name == newName);
                    // A name that matches no named point is ignored and the previous centre is
                    // kept.
                    if (newNode != null)
                    {
                        mCenterNode = newNode;
                    }
                }
            }
        }
        /// <summary>
        /// X coordinate of the center of rotation, if the CenterType is SpecifyPoint
        /// </summary>
        [Category("Center of Rotation")]
        [DisplayName("X")]
        [Description("The global X coordinate of the center of rotation.")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        public double XCoordinate
        {
            // This reads the active centre, so with Node chosen it shows the node's X while the
            // setter writes the typed point.
            get { return CenterPoint.X; }
            set {
                if (mCenterPoint.X != value)
                {
                    mCenterPoint.X = value;
                }
            }
        }
        /// <summary>
        /// Y coordinate of the center of rotation, if the CenterType is SpecifyPoint
        /// </summary>
        [Category("Center of Rotation")]
        [DisplayName("Y")]
        [Description("The global Y coordinate of the center of rotation.")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        public double YCoordinate
        {
            get { return CenterPoint.Y; }
            set
            {
                if (mCenterPoint.Y != value)
                {
                    mCenterPoint.Y = value;
                }
            }
        }

        /// <summary>
        /// Selected axis representation property: fixed at Z-axis.
        /// </summary>
        [Category("Rotation Axis")]
        [DisplayName("Axis")]
        [Description("Select a global axis to rotate about or specify a custom direction.")]
        public string SelectedDirection
        {
            get { return "Z-Axis"; }
        }

        private static Dictionary<string, Enum> mMethodMap = new Dictionary<string, Enum>
        {
            { "Rotate selected items", RotationMethod.SelectedItems },
            { "Rotate entire model", RotationMethod.EntireModel }
        };

        /// <summary>
        /// With nothing selected only the entire-model choice is offered, matching the
        /// constructor's default.
        /// </summary>
        private static Dictionary<string, Enum> mMethodMapWithoutSelection = new Dictionary<string, Enum>
        {
            { "Rotate entire model", RotationMethod.EntireModel }
        };

        private static Dictionary<string, Enum> mCenterTypeMap = new Dictionary<string, Enum>
        {
            { "Model Object", CenterOfRotation.Node},
            { "Specify Point", CenterOfRotation.SpecifyPoint }
        };

        /// <summary>
        /// Without named points only the typed point is offered, since there is no object to
        /// choose.
        /// </summary>
        private static Dictionary<string, Enum> mCenterTypeMapWithoutNodes = new Dictionary<string, Enum>
        {
            { "Custom point", CenterOfRotation.SpecifyPoint }
        };

        /// <summary>
        /// Validator for the rotate dialog input.
        /// </summary>
        /// <returns>null, since all relevant validation is done to the inputs</returns>
        public string IsValid()
        {
            return null;
        } // IsValid()

        /// <summary>
        /// Override of UIObject method
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "Method")
            {
                // The selection is checked each time the inspector asks, not once at construction.
                if (VF.Controller.Project.AllSelectableModelObjects.Any(o => o.IsSelected))
                    return mMethodMap;
                else
                    return mMethodMapWithoutSelection;
            }
            else if (propertyName == "CenterType")
            {
                // mNamedPoints is read once in the constructor, so later changes to the model are
                // not seen here.
                if (mNamedPoints.Any())
                {
                    return mCenterTypeMap;
                }
                else
                {
                    return mCenterTypeMapWithoutNodes;
                }
            }
            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// Override of UIObject method - only makes center node visible when center type is node
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "CenterNode")
            {
                return CenterType == CenterOfRotation.Node;
            }

            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Override of UIObject method: creates the string drop down options
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "CenterNode")
            {
                return mNamedPoints.Select(pt => pt.Name).ToList();
            }
            return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// Only allows setting the X and Y coordinates when the CenterType is SpecifyPoint
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            if (propertyName == "XCoordinate" || propertyName == "YCoordinate")
            {
                // The coordinates can be edited only for a typed centre; with Node chosen they
                // show the node's position.
                return CenterType == CenterOfRotation.Node;
            }
            return base.IsPropertyReadOnly(propertyName);

        }
    } // class Rotator
} // IXRARIX.VisualFoundation.Dialogs namespace

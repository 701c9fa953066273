using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using VF = IXRARIX.VisualFoundation.Management.VF;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    /// Utility class so that a UIObject can be used as the Data Context for the move dialog inspector.
    /// </summary>
    public class MoveData : UIObject
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public MoveData()
        {
            // The first option depends on state: with no node and no selection it is "Move entire
            // model", since the node and selection options are left out of the list.
            Method = StringDropDownOptions("Method").FirstOrDefault();
            mDistanceX = 12;
            mDistanceY = 24;
            mSelectedNode = null;
        }

        /// <summary>
        /// Secondary constructor for case in which the main window has a single point selected.
        /// </summary>
        /// <param name="n"></param>
        public MoveData(IPoint3D n)
        {
            // This constructor pre-fills the distances from the node's X and Y, so the origin
            // option opens already set up.
            Debugging.AssertObject(n, "Node sent to MoveData constructor");
            mMethod = StructureObject.MoveMethod.MoveOrigin;
            mSelectedNode = n;
            MoveOriginToSelectedNode();
        }

        /// <summary>
        /// Describes method of moving: origin, model, or selected geometry
        /// </summary>
        [StringComboBox]
        [DisplayName("Move Method")]
        [Description("Choose whether to move the selected items, the entire model, or to change the origin to the selected object.")]
        [Category("Move Model")]
        public string Method
        {
            get
            {
                // mMethodStrings holds every MoveMethod value used here, so this lookup succeeds
                // for any value mMethod can hold.
                return mMethodStrings[mMethod];
            }
            set
            {
                // Writing the current display string back changes nothing and does not recompute
                // the origin distances.
                if (mMethodStrings[mMethod] != value)
                {
                    // An unknown string throws KeyNotFoundException here; only the keys in
                    // mMethodMap are accepted.
                    if (mMethodMap[value] == StructureObject.MoveMethod.MoveOrigin)
                    {
                        // If the origin was selected, but no node was sent to the constructor, then revert to the default.
                        if (mSelectedNode == null)
                            return;
                        // The distances are recomputed before the method changes, so the node's
                        // offsets are in place once the origin method is active.
                        MoveOriginToSelectedNode();
                    }
                    // Choosing any other method keeps the distances already stored, including
                    // offsets left from an earlier origin choice.
                    mMethod = mMethodMap[value];
                }
            }
        }

        [Browsable(false)]
        public StructureObject.MoveMethod MoveType
        {
            get
            {
                return mMethod;
            }
        }

        /// <summary>
        /// Distance of movement in X direction
        /// </summary>
        [DisplayName("X")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Category("Distances")]
        [Description("The distance in the global X direction to move the specified items.")]
        public double DistanceX
        {
            get
            {
                // For the two to-origin methods the distance is read live from the model and is
                // the negated coordinate, e.g. a centroid at X = 30 gives a move of -30.
                if (MoveType == StructureObject.MoveMethod.EntireModelToGeometricCenter)
                    return -VF.Controller.Project.Model.GeometricCentroid.X;
                else if (MoveType == StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate)
                    return -VF.Controller.Project.Model.MinimumCoordinates.X;
                // Only the other methods return the stored value, which the user edits while the
                // field is writable.
                return mDistanceX;
            }
            set
            {
                if (mDistanceX != value)
                    mDistanceX = value;
            }
        }

        /// <summary>
        /// Distance of movement in Y direction
        /// </summary>
        [DisplayName("Y")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Category("Distances")]
        [Description("The distance in the global X direction to move the specified items.")]
        public double DistanceY
        {
            get
            {
                if (MoveType == StructureObject.MoveMethod.EntireModelToGeometricCenter)
                    return -VF.Controller.Project.Model.GeometricCentroid.Y;
                else if (MoveType == StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate)
                    return -VF.Controller.Project.Model.MinimumCoordinates.Y;
                return mDistanceY;
            }
            set
            {
                if (mDistanceY != value)
                    mDistanceY = value;
            }
        }

        /// <summary>
        /// Sets distances to be move of origin to selected node
        /// </summary>
        private void MoveOriginToSelectedNode()
        {
            Debugging.AssertObject(mSelectedNode, "SelectedNode in MoveData cannot be null for origin change.");
            // The origin move is the negated node position: a node at (5, -2) gives distances (-5,
            // 2).
            mDistanceX = -mSelectedNode.X;
            mDistanceY = -mSelectedNode.Y;
        } // void MoveOriginToSelectedNode

        /// <summary>
        /// Override of UIObject: implements the string-driven combo box for method
        /// </summary>
        /// <param name="propertyName">Name of property to get drop down options</param>
        /// <returns></returns>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "Method")
            {
                List<string> optionsList = new List<string>();
                // The origin option is listed only when a single node was handed to the
                // constructor.
                if (mSelectedNode != null)
                {
                    optionsList.Add("Move origin to this object");
                }
                // The selected-items option appears only while some model object is selected.
                if (VF.Controller.Project.AllSelectableModelObjects.Any(o => o.IsSelected))
                {
                    optionsList.Add("Move selected items");
                }
                optionsList.Add("Move entire model");
                optionsList.Add("Move geometric center to origin");
                optionsList.Add("Move minimum coordinate to origin");
                return optionsList;
            }

            return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// Overrriding UIObject's isPropertyReadOnly method to disable editing distances for which data come from
        /// other sources
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            if (propertyName == "DistanceX" || propertyName == "DistanceY" || propertyName == "DistanceZ")
            {
                // Distances that come from the node or the model cannot be edited; only the
                // selected-items and entire-model methods take typed distances.
                return (mMethod == StructureObject.MoveMethod.MoveOrigin) ||
                       (mMethod == StructureObject.MoveMethod.EntireModelToGeometricCenter) ||
                       (mMethod == StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate);
            }

            return base.IsPropertyReadOnly(propertyName);
        }

        /// <summary>
        /// Validator - if anything entirely invalid about input, returns an error message - otherwise, returns null.
        /// </summary>
        /// <returns>Error message or null</returns>
        public string IsValid()
        {
            // This checks the stored fields rather than DistanceX/DistanceY, so the two to-origin
            // methods are judged by values left from earlier input.
            if (DoubleUtility.IsZero(mDistanceX) && DoubleUtility.IsZero(mDistanceY))
                return "Please enter a nonzero move distance in at least one direction.";
            return null;
        } // IsValid()

        private StructureObject.MoveMethod mMethod;
        private double mDistanceX;
        private double mDistanceY;
        private IPoint3D mSelectedNode;

        /// <summary>
        /// The keys must match the strings in StringDropDownOptions and mMethodStrings exactly; the
        /// Method setter looks up whatever string the combo box returns.
        /// </summary>
        private static Dictionary<string, StructureObject.MoveMethod> mMethodMap = new Dictionary<string, StructureObject.MoveMethod>
        {
            {"Move origin to this object", StructureObject.MoveMethod.MoveOrigin },
            {"Move selected items", StructureObject.MoveMethod.Selected },
            {"Move entire model", StructureObject.MoveMethod.EntireModel },
            {"Move geometric center to origin", StructureObject.MoveMethod.EntireModelToGeometricCenter },
            {"Move minimum coordinate to origin", StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate }
        };

        /// <summary>
        /// This maps the other way from mMethodMap and must stay its exact inverse.
        /// </summary>
        private static Dictionary<Enum, string> mMethodStrings = new Dictionary<Enum, string>
        {
            {StructureObject.MoveMethod.MoveOrigin, "Move origin to this object"},
            {StructureObject.MoveMethod.Selected, "Move selected items"},
            {StructureObject.MoveMethod.EntireModel, "Move entire model"},
            {StructureObject.MoveMethod.EntireModelToGeometricCenter, "Move geometric center to origin"},
            {StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate, "Move minimum coordinate to origin"}
        };

    } // MoveData
} // Dialogs

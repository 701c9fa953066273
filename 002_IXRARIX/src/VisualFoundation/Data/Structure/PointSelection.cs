/*
 * Represents one point input in the property grid. The point is either picked from a shared list
 * of named model points or typed as custom X and Y. Picking a named point copies its X and Y into
 * mPoint, so X, Y and Point always read mPoint, and later moves of the named point are not
 * followed. The overrides give every property the owner's category and prefix each display name
 * with the point's label. That lets several selections in one category be told apart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

using IXRARIX.Core.Geometry;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class PointSelection : UIObject
    {
        #region Initialization

        private PointType mPointType;
        private NamedPoint mNode;
        private Point3D mPoint;
        private string mCategory;
        private string mPointName;

        private IReadOnlyList<NamedPoint> mAvailableNodes;

        /// <summary>
        /// Starts as a custom point, with mNode preset to the first available node, or null when
        /// the list is empty. availableNodes must not be null, since FirstOrDefault is called on
        /// it. The list is kept by reference, so the drop-down lists its current contents.
        /// </summary>
        public PointSelection(string category, string pointName, IReadOnlyList<NamedPoint> availableNodes)
        {
            mPointType = PointType.SpecifiedPoint;
            mAvailableNodes = availableNodes;
            mNode = mAvailableNodes.FirstOrDefault();
            mPoint = new Point3D();
            Debugging.AssertObject(category, "Category passed to PointSelection");
            mCategory = category;
            mPointName = pointName;
        }

        #endregion

        #region xyz Data

        [Browsable(false)]
        public Point3D Point
        {
            // Returns the held Point3D itself, so callers see later edits to X and Y.
            get { return mPoint; }
        }

        [Category("Model Objects")]
        [Description("Choose whether to specify a model object location or a custom point.")]
        [DisplayName("Point Type")]
        public PointType TypeOfPoint
        {
            get { return mPointType; }
            // Switching to Node copies the current node's X and Y into the point. With an empty
            // list, mNode is null and the coordinates stay as they were. Switching back to a
            // specified point keeps the copied values as the starting custom coordinates.
            set
            {
                if (mPointType != value)
                {
                    mPointType = value;
                    if (mPointType == PointType.Node && mNode != null)
                    {
                        mPoint.X = mNode.X;
                        mPoint.Y = mNode.Y;
                    }
                }
            }
        }

        [Category("Model Objects")]
        [DisplayName("Model Location")]
        [StringComboBox]
        [Description("The model object location corresponding to the point you are interested in.")]
        public string Node
        {
            // Shows "Custom Point" whenever the type is a specified point or no node is set.
            get
            {
                if (mPointType == PointType.Node && mNode != null)
                {
                    return mNode.Name;
                }
                return "Custom Point";
            }
            // Accepts only names found in the list; any other text is ignored. With duplicate
            // names, the first match wins. The type is not changed. Because the getter shows
            // "Custom Point" for a specified point, picking a node's name in that mode still
            // updates mNode and the coordinates.
            set
            {
                if (Node != value)
                {
                    var node = mAvailableNodes.FirstOrDefault(n => n.Name == value);
                    if (node != null)
                    {
                        mNode = node;
                        mPoint.X = mNode.X;
                        mPoint.Y = mNode.Y;
                    }
                }
            }
        }

        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        [DisplayName("X")]
        [Description("The global X coordinate of the point.")]
        [Category("Model Objects")]
        public double X
        {
            get => mPoint.X;
            set
            {
                // The setter writes in either mode. The grid locks editing through
                // IsPropertyReadOnly when a model object is chosen.
                if (mPoint.X != value)
                {
                    mPoint.X = value;
                }
            }
        }

        [Description("The global Y coordinate of the point.")]
        [DisplayName("Y")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        [Category("Model Objects")]
        public double Y
        {
            get => mPoint.Y;
            set
            {
                if (mPoint.Y != value)
                {
                    mPoint.Y = value;
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Maps the grid's display text to the PointType values.
        /// </summary>
        private static Dictionary<string, Enum> mPointTypeMap = new Dictionary<string, Enum>()
        {
            {"Model Object", PointType.Node},
            {"Specify Point", PointType.SpecifiedPoint}
        };

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "TypeOfPoint")
            {
                return mPointTypeMap;
            }
            return base.EnumConverter(propertyName);
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "Node")
            {
                return mAvailableNodes.Select(n => n.Name).ToList();
            }
            return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// The node drop-down appears only in model-object mode.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "Node")
            {
                return mPointType == PointType.Node;
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// X and Y are locked unless the point is specified by hand, so in node mode they keep the
        /// copied node coordinates.
        /// </summary>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            if (propertyName == "X" || propertyName == "Y")
            {
                return mPointType != PointType.SpecifiedPoint;
            }
            return base.IsPropertyReadOnly(propertyName);
        }

        /// <summary>
        /// Every property, whatever its name, is placed in the owner's category.
        /// </summary>
        public override string Category(string propertyName)
        {
            return mCategory;
        }

        /// <summary>
        /// With label "Center", the grid shows "Center Type", "Center Node", "Center X" and "Center
        /// Y". With label "Pt. 1:", X shows as "Pt. 1: X".
        /// </summary>
        public override string DisplayName(string propertyName)
        {
            switch (propertyName)
            {
                case "TypeOfPoint":
                    return mPointName + " Type";
                case "Node":
                    return mPointName + " Node";
                case "X":
                    return mPointName + " X";
                case "Y":
                    return mPointName + " Y";
                default:
                    return base.DisplayName(propertyName);
            }
        }

        #endregion
    }
}

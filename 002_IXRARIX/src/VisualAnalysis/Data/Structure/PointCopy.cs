/*
 * Lets the user give a point either by picking a named node from a supplied list or by typing X, Y
 * and Z. In both modes the coordinates live in one Point3D. Picking a node copies that node's
 * coordinates into it, and X, Y and Z become read-only in node mode. The overrides for category,
 * display name, visibility, read-only state, enum labels and node drop-down let the owning pattern
 * embed several selections under its own category with distinct labels.
 */
using IXRARIX.Core.Utility.Reflection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Node means the coordinates come from a chosen named node, and SpecifiedPoint means they are
    /// typed in.
    /// </summary>
    public enum PointType
    {
        Node, SpecifiedPoint
    }

    public class PointSelection : UIObject
    {
        private PointType mPointType;
        private INamedPoint mNode;
        /// <summary>
        /// Holds the working coordinates in both modes. In node mode these are values copied from
        /// mNode when it was chosen, so they stay as they were until a node is chosen again.
        /// </summary>
        private Point3D mPoint;
        private String mCategory;
        private String mPointName;

        [Browsable(false)]
        public Point3D Point => mPoint;

        [Category("Model Objects")]
        [Description("Choose whether to specify a predefined node/vertex or a custom point.")]
        [DisplayName("Point Type")]
        public PointType TypeOfPoint
        {
            get
            {
                return mPointType;
            }
            set
            {
                if (mPointType != value)
                {
                    // Switching to Node refreshes the coordinates from the remembered node.
                    // Switching to SpecifiedPoint keeps the last coordinates as the starting
                    // values for editing.
                    if (value == PointType.Node && mNode != null)
                    {
                        mPoint.X = mNode.X;
                        mPoint.Y = mNode.Y;
                        mPoint.Z = mNode.Z;
                    }
                    mPointType = value;
                }
            }
        }

        private IReadOnlyList<INamedPoint> mAvailableNodes;

        [StringComboBox]
        [Category("Model Objects")]
        [DisplayName("Node")]
        [Description("The node or vertex corresponding to the point you are interested in.")]
        public String Node
        {
            get
            {
                // Outside node mode, or with no node available, the label "Custom Point" is shown
                // in place of a node name.
                if (mPointType == PointType.Node && mNode != null)
                {
                    return mNode.Name;
                }
                else
                {
                    return "Custom Point";
                }
            }
            set
            {
                var valueStr = value;
                if (Node != valueStr)
                {
                    // Takes the first node whose name matches. A name with no match, such as
                    // "Custom Point", leaves the node and coordinates unchanged. This setter does
                    // not change TypeOfPoint.
                    var candidateNode = mAvailableNodes.FirstOrDefault(n => n.Name == valueStr);

                    if (candidateNode != null)
                    {
                        mNode = candidateNode;
                        mPoint.X = mNode.X;
                        mPoint.Y = mNode.Y;
                        mPoint.Z = mNode.Z;
                    }
                }
            }
        }

        [Description("The global X coordinate of the point.")]
        [Category("Model Objects")]
        [DisplayName("X")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public Double X
        {
            get
            {
                return mPoint.X;
            }
            set
            {
                if (mPoint.X != value)
                {
                    mPoint.X = value;
                }
            }
        }

        [Description("The global Y coordinate of the point.")]
        [DisplayName("Y")]
        [Category("Model Objects")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public Double Y
        {
            get
            {
                return mPoint.Y;
            }
            set
            {
                if (mPoint.Y != value)
                {
                    mPoint.Y = value;
                }
            }
        }

        [Description("The global Z coordinate of the point.")]
        [DisplayName("Z")]
        [Category("Model Objects")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public Double Z
        {
            get
            {
                return mPoint.Z;
            }
            set
            {
                if (mPoint.Z != value)
                {
                    mPoint.Z = value;
                }
            }
        }

        private static Dictionary<String, Enum> mPointTypeMap = new Dictionary<String, Enum>() {
            { "Node or Vertex", PointType.Node },
            { "Specify point", PointType.SpecifiedPoint }
        };

        /// <summary>
        /// Starts in SpecifiedPoint mode at a default Point3D. The node list is kept by reference,
        /// so later drop-downs and lookups see that same list.
        /// </summary>
        public PointSelection(String category, String pointName, IReadOnlyList<INamedPoint> availableNodes)
        {
            mPointType = PointType.SpecifiedPoint;
            mAvailableNodes = availableNodes;
            // The first node becomes the remembered node, so switching to Node mode right away has
            // coordinates to copy. With an empty list it is null, and TypeOfPoint then switches
            // modes without touching the coordinates.
            mNode = mAvailableNodes.FirstOrDefault();
            mPoint = new Point3D();
            Utility.Debugging.AssertObject(category, "Category passed to PointSelection");
            mCategory = category;
            mPointName = pointName;
        }

        public override IReadOnlyDictionary<String, Enum> EnumConverter(String propertyName)
        {
            if (propertyName == "TypeOfPoint")
            {
                return mPointTypeMap;
            }
            else
            {
                return base.EnumConverter(propertyName);
            }
        }

        public override IReadOnlyList<String> StringDropDownOptions(String propertyName)
        {
            if (propertyName == "Node")
            {
                return mAvailableNodes.Select(n => n.Name).ToList(); ;
            }

            return base.StringDropDownOptions(propertyName);
        }

        public override Boolean Visible(String propertyName, String categoryName)
        {
            if (propertyName == "Node")
            {
                return mPointType == PointType.Node;
            }
            return base.Visible(propertyName, categoryName);
        }

        public override Boolean IsPropertyReadOnly(String propertyName)
        {
            // Locks the coordinates in node mode so they stay equal to the chosen node's values.
            if (propertyName == "X" || propertyName == "Y" || propertyName == "Z")
            {
                return mPointType != PointType.SpecifiedPoint;
            }
            return base.IsPropertyReadOnly(propertyName);
        }

        /// <summary>
        /// Ignores the property name and returns the owner's category for every property, so a
        /// center or plane point is grouped with its pattern's settings.
        /// </summary>
        public override String Category(String propertyName)
        {
            return mCategory;
        }

        public override String DisplayName(String propertyName)
        {
            // Prefixes each label with the point's name; for example, a selection named "Pt. 1:"
            // shows its X coordinate as "Pt. 1: X".
            switch (propertyName)
            {
                case "TypeOfPoint":
                    return mPointName + " Type";
                case "Node":
                    return mPointName + " Node/Vertex";
                case "X":
                    return mPointName + " X";
                case "Y":
                    return mPointName + " Y";
                case "Z":
                    return mPointName + " Z";
                default:
                    return base.DisplayName(propertyName);
            }
        }
    }
}

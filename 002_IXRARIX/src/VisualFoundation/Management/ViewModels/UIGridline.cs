/*
 * Lets the property grid edit the label and position of a ColumnLineXY on a clone, leaving the
 * wrapped line untouched. The clone is made once in the constructor and every setter changes it in
 * place, so edits accumulate. HasChanged compares it with the original, and IsValid checks it
 * against the project's other grid lines. Only the coordinate that fixes the line's position is
 * shown, chosen by the original line's direction.
 */
using System.Collections.Generic;
using System.ComponentModel;

using IXRARIX.VisualFoundation;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;

using IXRARIX.Data.UI;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    [DisplayName("Column Line")]
    public class UIGridline : IXRARIX.Data.UIObject
    {
        /// <summary>
        /// Line being edited; used only for comparison, for its direction and for exclusion in
        /// IsValid.
        /// </summary>
        private ColumnLineXY mOriginal;
        /// <summary>
        /// Working clone made in the constructor, changed in place by every setter and handed out
        /// as ModifiedGridline.
        /// </summary>
        private ColumnLineXY mTemplate;

        public UIGridline (ColumnLineXY gl)
        {
            Debugging.AssertObject (gl, "gridline sent to UIGridline");
            mOriginal = gl;
            mTemplate = gl.clone ();
        }

        [DisplayName("Name"), Description("Enter a name for the gridline."), Category("General")]
        public string Name
        {
            get { return mTemplate.Label; }
            set { if (value != Name) { mTemplate.Label = value; } }
        }

        [DisplayName("X Coordinate"), Description("The X coordinate of this vertical column line."), Category("Position")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double X
        {
            get { return mTemplate.X; }
            // Moves both ends to the new X and keeps each end's Y, so a line from (5, 0) to (5,
            // 30) set to X = 8 becomes (8, 0) to (8, 30); values DoubleUtility counts as equal
            // change nothing.
            set
            {
                if (!DoubleUtility.Equals (value, X))
                {
                    mTemplate.StartPos = new Point3D (value, mTemplate.StartPos.Y);
                    mTemplate.EndPos = new Point3D (value, mTemplate.EndPos.Y);
                }
            }
        }

        [DisplayName("Y Coordinate"), Description("The Y coordinate of this horizontal column line."), Category("Position")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Y
        {
            get { return mTemplate.Y; }
            // Mirror of X: both ends take the new Y and keep their own X.
            set
            {
                if (!DoubleUtility.Equals (value, Y))
                {
                    mTemplate.StartPos = new Point3D (mTemplate.StartPos.X, value);
                    mTemplate.EndPos = new Point3D (mTemplate.EndPos.X, value);
                }
            }
        }

        [Browsable (false)]
        public ColumnLineXY ModifiedGridline { get { return mTemplate; } }
        [Browsable (false)]
        public ColumnLineXY WrappedGridline { get { return mOriginal; } }
        /// <summary>
        /// Compares only the label and the start point; any nonzero squared distance between the
        /// two start points counts as a move.
        /// </summary>
        [Browsable (false)]
        public bool HasChanged { get { return (mTemplate.Label != mOriginal.Label || mTemplate.StartPos.DistanceSquaredTo (mOriginal.StartPos).NotZero ()); } }

        /// <summary>
        /// X is offered only for lines whose direction is Y, and Y only for direction X; other
        /// properties defer to the base class.
        /// </summary>
        public override bool Visible (string propertyName, string categoryName)
        {
            if (propertyName == "X") { return (mOriginal.Direction == ColumnLineXY.ETGridLineXYDir.Y); }
            if (propertyName == "Y") { return (mOriginal.Direction == ColumnLineXY.ETGridLineXYDir.X); }

            return base.Visible (propertyName, categoryName);
        }

        public override bool IsPropertyReadOnly (string propertyName) { return base.IsPropertyReadOnly (propertyName); }

        /// <summary>
        /// Removes the wrapped line from the project's grid line list so the clone is not checked
        /// against the line it replaces, then returns the clone's IsValid result for the rest.
        /// </summary>
        public string IsValid ()
        {
            List<ColumnLineXY> others = VF.Controller.Project.ColumnLines.GridLines;
            others.Remove (mOriginal);

            return mTemplate.IsValid (others);
        }
    }
}

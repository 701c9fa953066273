/*
 * Holds an immutable named 2D point with a selection flag, exposed as a 3D point that lies in the
 * Z = 0 plane.
 */
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualFoundation.Data
{
    public class NamedPoint : IPoint3D
    {
        private readonly string mName;
        private readonly double mX;
        private readonly double mY;
        private readonly bool mIsSelected;

        public string Name => mName;

        public double X => mX;

        public double Y => mY;
        /// <summary>
        /// Explicit implementation, so Z is reachable only through IPoint3D, and it is always 0.
        /// </summary>
        double IPoint3D.Z => 0;

        public bool IsSelected => mIsSelected;

        public NamedPoint(string name, double x, double y, bool isSelected)
        {
            mName = name;
            mX = x;
            mY = y;
            mIsSelected = isSelected;
        }
    }
}

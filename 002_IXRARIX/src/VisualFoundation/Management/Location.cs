/*
 * Immutable two-dimensional point that can be passed wherever an IPoint3D is expected.
 */
namespace IXRARIX.VisualFoundation.Management
{
    public class Location : IXRARIX.Core.Interfaces.IPoint3D
    {
        private readonly double x;
        private readonly double y;

        public double X { get { return x; } }
        public double Y { get { return y; } }

        /// <summary>
        /// Explicit member: Z is reached only through IPoint3D and always reads 0.
        /// </summary>
        double Core.Interfaces.IPoint3D.Z => 0;

        public Location(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}

using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.TwoD;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// A plan point that slab and hole outlines share. Z is always 0.
    /// </summary>
    public class Vertex : StructureObject, IVertex, IMutablePoint2D, IBoundsProvider, IBox3D
    {
        private readonly Point3D mLocation;

        public Vertex() : base("new vertex")
        {
            mLocation = new Point3D();
        }

        public Vertex(Vertex toCopy) : base(toCopy)
        {
            mLocation = new Point3D(toCopy.mLocation);
        }

        public Vertex(string name, IPoint3D pt) : base(name)
        {
            mLocation = new Point3D(pt.X, pt.Y, 0);
        }

        public Vertex(double x, double y, string name) : base(name)
        {
            mLocation = new Point3D(x, y, 0);
        }

        public Vertex Clone() => new Vertex(this);

        IMutablePoint2D IMutablePoint2D.Clone() => Clone();

        public double X
        {
            get => mLocation.X;
            set
            {
                CheckID();
                mLocation.X = value;
            }
        }

        public double Y
        {
            get => mLocation.Y;
            set
            {
                CheckID();
                mLocation.Y = value;
            }
        }

        double IPoint3D.Z => 0;

        public IBox3D Bounds => this;
        IPoint3D IBox3D.MinimumPoint => this;
        IPoint3D IBox3D.MaximumPoint => this;

        public override string IsValid()
        {
            return double.IsNaN(X) || double.IsNaN(Y) || double.IsInfinity(X) || double.IsInfinity(Y) ? "Vertex location is not defined." : null;
        }

        public override void PrivateProjectAssignment(IBaseData data)
        {
            var other = (Vertex)data;
            base.PrivateProjectAssignment(other);
            mLocation.X = other.X;
            mLocation.Y = other.Y;
        }

        public override void Write(BinaryWriter stream)
        {
            stream.Write(20160620);
            base.Write(stream);
            mLocation.Write(stream);
            stream.Write(20160620);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, "Vertex", 20160620);
            base.Read(stream, project);
            mLocation.Read(stream);
            mLocation.Z = 0;
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}

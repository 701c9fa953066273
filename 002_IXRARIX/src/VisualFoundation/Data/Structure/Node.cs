/*
 * A named structural node that stores a Point3D and exposes it through plan-point, 3D-point and
 * bounds interfaces. X and Y are edited through setters that call CheckID first, and IPoint3D.Z is
 * fixed at 0. The node serves as its own zero-size bounding box. ToFEA hands the name and location
 * to an analysis-model node. Write and Read save and restore the base data and the location,
 * framed by a version marker, and Read discards fields left in older streams.
 */
using System.IO;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class Node : StructureObject, IMutablePoint2D, IPoint3D, IBoundsProvider, IBox3D, INode, IID
    {
        #region Initialization

        /// <summary>
        /// The reference is readonly, so the location is changed in place through X, Y and MoveTo
        /// and is never replaced.
        /// </summary>
        private readonly Point3D mLocation;

        public Node() : base("new node")
        {
            mLocation = new Point3D();
        }

        public Node(double x, double y, string name) : base(name)
        {
            mLocation = new Point3D(x, y, 0);
        }

        public Node(IPoint3D pt, string name) : base(name)
        {
            mLocation = new Point3D(pt);
        }

        public Node(Node n) : base(n)
        {
            mLocation = new Point3D(n.mLocation);
        }

        IMutablePoint2D IMutablePoint2D.Clone()
        {
            return new Node(this);
        }

        #endregion

        public override string IsValid()
        {
            return null;
        }

        /// <summary>
        /// idata is expected to be a Node, because the as-cast gives null for anything else. The
        /// base data is assigned first, then the location is moved to the other node's point.
        /// </summary>
        public override void PrivateProjectAssignment(IBaseData idata)
        {
            Node n = idata as Node;
            base.PrivateProjectAssignment(n);
            mLocation.MoveTo(n);
        }

        #region Location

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

        /// <summary>
        /// Reading the node as an IPoint3D always gives Z = 0, whatever Z the stored point holds.
        /// </summary>
        double IPoint3D.Z => 0;

        /// <summary>
        /// Goes through the X and Y setters, so CheckID runs for each. The Z of pt is ignored.
        /// </summary>
        public void MoveTo(IPoint3D pt)
        {
            X = pt.X;
            Y = pt.Y;
        }

        /// <summary>
        /// The plan location; setting it moves the node (X and Y only).
        /// </summary>
        public IPoint3D Point
        {
            get => new Point3D(mLocation.X, mLocation.Y, 0);
            set => MoveTo(value);
        }

        /// <summary>
        /// True when other is this very node.
        /// </summary>
        public bool Is(Node other) => ReferenceEquals(this, other);

        /// <summary>
        /// The squared plan distance to pt.
        /// </summary>
        public double Difference(IPoint3D pt)
        {
            double dx = pt.X - mLocation.X;
            double dy = pt.Y - mLocation.Y;
            return dx * dx + dy * dy;
        }

        #endregion
        
        #region Serialization

        /// <summary>
        /// Converts this nodal data into a simpler finite element model node
        /// </summary>
        /// <param name="support">Supports associated at this point.</param>
        /// <returns>FEA node generated from this node.</returns>
        public IXRARIX.FEA.Model.Node ToFEA(SupportDOFs support)
        {
            // Passes the node's name, its stored location and the given supports. The other three
            // arguments are fixed values.
            return new IXRARIX.FEA.Model.Node(Name, mLocation, support, 0, 0, false);
        }

        public override void Write(BinaryWriter stream)
        {
            // The same version marker is written before and after the payload. Read checks the
            // leading one with CheckVersion and the trailing one with DoubleCheckVersion.
            stream.Write(20170914);
            base.Write(stream);
            mLocation.Write(stream);
            stream.Write(20170914);
        }

        /// <summary>
        /// Fields must be read in Write's order: base data, then location.
        /// </summary>
        public override void Read(BinaryReader stream, IReadReference project)
        {
            int ver = stream.CheckVersion("Node", 20170914);
            base.Read(stream, project);
            mLocation.Read(stream);

            // Streams older than the marker hold twelve more fields after the location. They are
            // read and thrown away so the trailing marker lines up.
            if (ver < 20170914)
            {
                stream.ReadInt32();
                stream.ReadInt32();
                stream.ReadInt32();
                stream.ReadString();
                stream.ReadBoolean();
                stream.ReadBoolean();
                stream.ReadInt16();
                stream.ReadBoolean();
                stream.ReadInt32();
                stream.ReadInt16();
                stream.ReadDouble();
                stream.ReadBoolean();
            }
            
            stream.DoubleCheckVersion(ver);
        }

        #endregion

        /// <summary>
        /// The node is its own bounds: both corners are the node itself, giving a zero-size box at
        /// its location.
        /// </summary>
        public IBox3D Bounds => this;
        IPoint3D IBox3D.MinimumPoint => this;
        IPoint3D IBox3D.MaximumPoint => this;
    }
}

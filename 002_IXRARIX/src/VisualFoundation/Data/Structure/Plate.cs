/*
 * Models a three- or four-node slab plate. Its geometry is rebuilt on each use from the nodes'
 * plan positions with Z set to 0, so area, weight, polygon queries and the normal follow any node
 * move. It subscribes OnReferenceNotification to the ChangeEvent of each distinct node, and it
 * moves those subscriptions whenever the node list changes: on a corner swap, a project assignment
 * or a read. It converts itself to an analysis plate and to the slab design geometry. It stores
 * its nodes by ID between two copies of a version number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Plates.Model;
using FEAModel = IXRARIX.FEA.Model;
using MeshPlate = IXRARIX.Core.Engineering.MemberMesh.IPlate;
using ResultPlate = IXRARIX.Core.Engineering.Plate.IPlate;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// A three- or four-node slab plate. It observes its nodes; its outline is the polygon of the
    /// nodes in node order.
    /// </summary>
    public class Plate : StructureObject, IPolygon3D, MeshPlate, ResultPlate
    {
        /// <summary>
        /// The node order fixes the corner order, the outline and the sign of the normal. A node
        /// can appear twice until IsValid rejects the plate.
        /// </summary>
        private readonly List<Node> mNodes;
        private double mThickness;
        private bool mMembraneOnly;
        private Material mMaterial;

        public Plate() : base("new plate")
        {
            mNodes = new List<Node>();
        }

        public Plate(string name, IEnumerable<Node> nodes, double thickness, bool membraneOnly, Material mat) : base(name)
        {
            mNodes = nodes.ToList();
            mThickness = thickness;
            mMembraneOnly = membraneOnly;
            mMaterial = mat;
            // Distinct keeps a node that is listed twice from being subscribed twice.
            foreach (var node in mNodes.Distinct())
                node.ChangeEvent += OnReferenceNotification;
        }

        #region Nodes

        public int NodeCount => mNodes.Count;

        public bool IsATriangle => mNodes.Count == 3;

        public Node ReferencedNode(int index) => mNodes[index];

        /// <summary>
        /// Puts another node in the place of a corner (the same corner of a copied model).
        /// </summary>
        public void ReferencedNode(int index, Node node)
        {
            var old = mNodes[index];
            mNodes[index] = node;
            // The old node is unsubscribed only if it no longer fills another corner.
            if (!mNodes.Contains(old))
                old.ChangeEvent -= OnReferenceNotification;
            // Removing the handler before adding it keeps a node that already fills another corner
            // subscribed just once.
            node.ChangeEvent -= OnReferenceNotification;
            node.ChangeEvent += OnReferenceNotification;
        }

        public IEnumerable<Node> ReferencedNodes => mNodes;

        IEnumerable<INode> MeshPlate.Nodes => mNodes;

        public bool HasMemberAttached(Node node) => mNodes.Contains(node);

        /// <summary>
        /// Where results are reported: each corner, then the centroid.
        /// </summary>
        public IEnumerable<PlanarLocation> ResultLocations()
        {
            // Corners are cast from their indices, so a four-node plate yields 0, 1, 2, 3 and then
            // Centroid.
            return Enumerable.Range(0, mNodes.Count).Select(i => (PlanarLocation)i).Append(PlanarLocation.Centroid);
        }

        #endregion

        #region Properties

        public double Thickness => mThickness;

        public bool MembraneOnly => mMembraneOnly;

        public Material Material => mMaterial;

        /// <summary>
        /// Plan area times thickness times the material's Gamma. With no material the weight is 0.
        /// </summary>
        public double Weight => Area * mThickness * (mMaterial?.Gamma ?? 0);

        /// <summary>
        /// Unit vector from the first node to the second.
        /// </summary>
        public IVector3D LocalX
        {
            get
            {
                // Built from the nodes themselves, not from the flattened plan points.
                var x = new Vector3D(mNodes[0], mNodes[1]);
                x.Normalize();
                return x;
            }
        }

        /// <summary>
        /// Unit normal that the node order gives.
        /// </summary>
        public IVector3D LocalZ => Polygon.Normal;

        #endregion

        #region Polygon

        /// <summary>
        /// Nothing is cached: every polygon member builds a new polygon from the current node
        /// positions.
        /// </summary>
        private Polygon3D Polygon => new Polygon3D(mNodes.Select(n => (IPoint3D)new Point3D(n.X, n.Y, 0)));

        public IReadOnlyList<IPoint3D> CornerPoints => Polygon.CornerPoints;
        public int CornerCount => mNodes.Count;
        public IPoint3D Corner(int index) => new Point3D(mNodes[index].X, mNodes[index].Y, 0);
        public IReadOnlyList<ILine3D> Sides => Polygon.Sides;
        public ILine3D Side(int index) => Polygon.Side(index);

        /// <summary>
        /// Plan area (positive whatever the node order).
        /// </summary>
        public double Area => Math.Abs(Polygon.Area);

        /// <summary>
        /// Through the interface, the area keeps the sign that the node order gives. The public
        /// Area returns its absolute value.
        /// </summary>
        double IPolygon3D.Area => Polygon.Area;
        public IPoint3D Centroid => Polygon.Centroid;
        public double Perimeter => Polygon.Perimeter;
        public double LongestSide => Polygon.LongestSide;
        public bool HasClockwiseOrdering => Polygon.HasClockwiseOrdering;
        public bool IsWellDefined => Polygon.IsWellDefined;
        public IBox3D Bounds => Polygon.Bounds;
        public bool IsPointContained(IPoint3D point, bool includeBoundary = true, double? tolerance = null) => Polygon.IsPointContained(point, includeBoundary, tolerance);
        public bool IsPointOnBoundary(IPoint3D point) => Polygon.IsPointOnBoundary(point);
        public List<IPoint3D> GetAllBoundaryCrossings(ILine3D line, bool withinSegment) => Polygon.GetAllBoundaryCrossings(line, withinSegment);
        public bool Overlaps(IPolygon3D other) => Polygon.Overlaps(other);
        public IPolygon3D Shrink(double factor) => Polygon.Shrink(factor);

        #endregion

        /// <summary>
        /// The analysis plate over the given analysis nodes (in this plate's node order), with the
        /// modulus of elasticity scaled by the factor.
        /// </summary>
        public FEAModel.Plate ToFEA(FEAModel.Node[] nodes, double eFactor)
        {
            // Thickness and the membrane-only flag pass through unchanged. Only the material is
            // converted, with eFactor applied.
            return new FEAModel.Plate(Name, nodes, mThickness, FEAController.FEAMaterial(mMaterial, eFactor, 1.0), mMembraneOnly);
        }

        /// <summary>
        /// The plate as slab design sees it: its name, plan corners in node order and thickness.
        /// </summary>
        public PlateGeometry ToImmutable() => new PlateGeometry(Name, mNodes.Select(n => (IPoint3D)new Point3D(n.X, n.Y, 0)), mThickness);

        public override string IsValid()
        {
            // Checks are made in order (node count, repeated nodes, thickness), and the first
            // failure is returned.
            if (mNodes.Count < 3 || mNodes.Count > 4)
                return "A plate needs three or four nodes.";
            if (mNodes.Distinct().Count() != mNodes.Count)
                return "Plate nodes must be different.";
            // Written as a negated comparison, so a NaN thickness also fails.
            if (!(mThickness > 0))
                return "Plate thickness must be greater than zero.";
            return null;
        }

        public override void PrivateProjectAssignment(IBaseData data)
        {
            var other = (Plate)data;
            base.PrivateProjectAssignment(other);
            // The handlers come off the current nodes before the list is replaced and go onto the
            // other plate's nodes afterwards. This keeps exactly one subscription on each distinct
            // node.
            foreach (var node in mNodes.Distinct())
                node.ChangeEvent -= OnReferenceNotification;
            mNodes.Clear();
            mNodes.AddRange(other.mNodes);
            foreach (var node in mNodes.Distinct())
                node.ChangeEvent += OnReferenceNotification;
            mThickness = other.mThickness;
            mMembraneOnly = other.mMembraneOnly;
            mMaterial = other.mMaterial;
        }

        public override void Write(BinaryWriter stream)
        {
            // The same version is written before and after the fields, so Read can check both ends
            // of the record.
            const int version = 20160620;
            stream.Write(version);
            base.Write(stream);
            stream.Write(mNodes.Count);
            foreach (var node in mNodes)
                stream.Write(node.ID);
            stream.Write(mThickness);
            stream.Write(mMembraneOnly);
            MaterialFactory.Write(stream, mMaterial);
            stream.Write(version);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, "Plate", 20160620);
            base.Read(stream, project);
            var count = stream.ReadInt32();
            mNodes.Clear();
            for (int i = 0; i < count; i++)
                mNodes.Add(project.FindObjectByID<Node>(stream.ReadInt32()));
            // Null entries are skipped when subscribing.
            foreach (var node in mNodes.Where(n => n != null).Distinct())
                node.ChangeEvent += OnReferenceNotification;
            mThickness = stream.ReadDouble();
            mMembraneOnly = stream.ReadBoolean();
            mMaterial = MaterialFactory.Read(stream);
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}

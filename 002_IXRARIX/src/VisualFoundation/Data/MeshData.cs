/*
 * Holds a frozen mesh together with the meshed nodes and plates built on it. It can deep-clone the
 * nodes and plates by sending them through an in-memory binary stream and reading them back. The
 * stream holds the node count, each node, the plate count and each plate, and it is read back in
 * that same order. Each rebuilt object is handed to the project, while the mesh itself is shared
 * with the copy, not cloned.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data
{
    /// <summary>
    /// Implements the basic functionality to export a mesh for results
    /// </summary>
    public class MeshData
    {
        private readonly ImmutableArray<MeshedNode> mNodes;
        private readonly ImmutableArray<MeshedPlate> mPlates;
        private readonly Core.Mesher.Mesh mBasicMesh;

        public MeshData(Core.Mesher.Mesh mesh, IEnumerable<MeshedNode> nodes, IEnumerable<MeshedPlate> plates)
        {
            // DeepClone passes this same mesh instance to the new MeshData, so the original and
            // the copy share one frozen mesh.
            Core.Utility.Debugging.AssertCondition(mesh.IsFrozen, "mesh should be frozen in MeshData");
            mBasicMesh = mesh;
            mNodes = nodes.ToImmutableArray();
            mPlates = plates.ToImmutableArray();
        }

        /// <summary>
        /// The ImmutableArray of MeshedNode is boxed to a read-only list, which interface
        /// covariance lets stand as a list of the Node base type.
        /// </summary>
        public IReadOnlyList<Node> DataNodes => mNodes;

        public IReadOnlyList<Plate> DataPlates => mPlates;

        public Core.Mesher.Mesh BasicMesh => mBasicMesh;

        public MeshData DeepClone(IReadReference project)
        {
            MeshData data = null;

            // write to stream
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                Write(writer);
                // Rewind so that the reader starts at the node count just written.
                stream.Seek(0, SeekOrigin.Begin);

                BinaryReader reader = new BinaryReader(stream);
                Core.Utility.Debugging.AssertCondition(mBasicMesh.IsFrozen, "Mesh should be frozen in MeshData.DeepClone");
                // Read creates new MeshedNode and MeshedPlate objects from the bytes, so the clone
                // does not share node or plate instances with this object.
                Read(reader, project, out List<MeshedNode> nodes, out List<MeshedPlate> plates);
                data = new MeshData(mBasicMesh, nodes, plates);
            }

            return data;
        }

        /// <summary>
        /// Layout: an Int32 count followed by that many node records, then an Int32 count followed
        /// by that many plate records. Read must consume them in exactly this order.
        /// </summary>
        private void Write(BinaryWriter stream)
        {
            // data
            stream.Write(mNodes.Length);
            foreach (MeshedNode entity in mNodes)
            {
                entity.Write(stream);
            }

            // child data
            stream.Write(mPlates.Length);
            foreach (MeshedPlate plate in mPlates)
            {
                plate.Write(stream);
            }
        }

        private static void Read(BinaryReader stream, IReadReference project, out List<MeshedNode> nodes, out List<MeshedPlate> plates)
        {
            nodes = new List<MeshedNode>();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var entity = new MeshedNode();
                entity.Read(stream, project);
                nodes.Add(entity);
                // Each node is passed to project.SetObject as soon as it is read, so every node
                // reaches the project before any plate does.
                project.SetObject(entity);
            }

            plates = new List<MeshedPlate>();
            count = stream.ReadInt32();
            for (int c = 0; c < count; c++)
            {
                MeshedPlate child = new MeshedPlate();
                child.Read(stream, project);
                plates.Add(child);
                project.SetObject(child);
            }
        }
    }
}

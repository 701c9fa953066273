/*
 * Holds pairs of original and new structure objects, with one typed list per kind so each kind's
 * pairs stay apart from the others.
 */
using System.Collections.Generic;

namespace IXRARIX.VisualFoundation.Data.Structure {
    /// <summary>
    /// The constraint limits pairing to StructureObject types; both fields are public and
    /// unchecked, so either may be null.
    /// </summary>
    public class CopyItem<T> where T : StructureObject { public T Original; public T New; }
    public class CopyMap {
        public readonly List<CopyItem<Node>> Nodes;
        public readonly List<CopyItem<Member>> Members;
        public readonly List<CopyItem<Vertex>> Vertices;
        public readonly List<CopyItem<Area>> Areas;
        public readonly List<CopyItem<Pile>> Piles;
        public readonly List<CopyItem<Pier>> Piers;
        public readonly List<CopyItem<CompoundWall>> CompoundWalls;
        /// <summary>
        /// All seven lists are created here, and because the fields are readonly, their references
        /// never change after construction.
        /// </summary>
        public CopyMap() {
            Nodes = new List<CopyItem<Node>>();
            Members = new List<CopyItem<Member>>();
            Vertices = new List<CopyItem<Vertex>>();
            Areas = new List<CopyItem<Area>>();
            Piles = new List<CopyItem<Pile>>();
            Piers = new List<CopyItem<Pier>>();
            CompoundWalls = new List<CopyItem<CompoundWall>>();
        }
    }
}

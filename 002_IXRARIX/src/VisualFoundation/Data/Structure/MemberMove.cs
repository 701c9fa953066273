/*
 * Bundles a member, a start flag and a target point into a read-only value; the point is stored as
 * returned by ToImmutable when the object is constructed.
 */
using IXRARIX.Core.Interfaces;
namespace IXRARIX.VisualFoundation.Data.Structure {
    public class MemberMove {
        private readonly Member _member;
        private readonly bool _start;
        private readonly IXRARIX.Core.Interfaces.IPoint3D _to;
        
        public Member Member => _member;
        public bool Start => _start;
        public IXRARIX.Core.Interfaces.IPoint3D To => _to;
        public MemberMove(Member m, bool isStart, IXRARIX.Core.Interfaces.IPoint3D to) {
            _member = m; _start = isStart; _to = to.ToImmutable();
        }
    }
}

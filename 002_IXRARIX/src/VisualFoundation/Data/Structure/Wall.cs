using System;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Walls are members (MemberSource.Wall); this type names them where objects are told apart
    /// by type, as in the report filters, and holds the hook that draws them.
    /// </summary>
    public sealed class Wall
    {
        /// <summary>
        /// Set by the graphics layer; while it is null, a wall draws nothing.
        /// </summary>
        public static Action<Member> GraphicsFactory;

        private Wall()
        {
        }
    }
}

using System;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Walls are plain members (MemberSource.Wall); this type, never made, names them where
    /// objects are told apart by type (report filters, report tables' DataType, which count as
    /// Member tables where a change to a Member is checked) and holds the hook that draws them.
    /// </summary>
    public sealed class Wall : Member
    {
        /// <summary>
        /// Set by the graphics layer; while it is null, a wall draws nothing.
        /// </summary>
        public static Action<Member> GraphicsFactory;

        private Wall() : base(MemberSource.Wall)
        {
        }
    }
}

using System;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Grade beams are plain members (MemberSource.GradeBeam); this type, never made, names them
    /// where objects are told apart by type (report filters, report tables' DataType, which count
    /// as Member tables where a change to a Member is checked) and holds the hook that draws them.
    /// </summary>
    public sealed class GradeBeam : Member
    {
        /// <summary>
        /// Set by the graphics layer; while it is null, a grade beam draws nothing.
        /// </summary>
        public static Action<Member> GraphicsFactory;

        private GradeBeam() : base(MemberSource.GradeBeam)
        {
        }
    }
}

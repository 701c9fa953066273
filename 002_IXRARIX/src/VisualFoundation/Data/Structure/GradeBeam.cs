using System;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Grade beams are members (MemberSource.GradeBeam); this type names them where objects are
    /// told apart by type, as in the report filters, and holds the hook that draws them.
    /// </summary>
    public sealed class GradeBeam
    {
        /// <summary>
        /// Set by the graphics layer; while it is null, a grade beam draws nothing.
        /// </summary>
        public static Action<Member> GraphicsFactory;

        private GradeBeam()
        {
        }
    }
}

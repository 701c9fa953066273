namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Grade beams are members (MemberSource.GradeBeam); this type names them where objects are
    /// told apart by type, as in the report filters.
    /// </summary>
    public sealed class GradeBeam
    {
        private GradeBeam()
        {
        }
    }
}

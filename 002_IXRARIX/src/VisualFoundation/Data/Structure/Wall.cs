namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Walls are members (MemberSource.Wall); this type names them where objects are told apart
    /// by type, as in the report filters.
    /// </summary>
    public sealed class Wall
    {
        private Wall()
        {
        }
    }
}

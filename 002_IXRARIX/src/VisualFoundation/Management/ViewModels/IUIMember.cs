using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    /// <summary>
    /// Common interface for WallOptionControlModeler and GradeBeamOptionControlModeler
    /// </summary>
    public interface IUIMember
    {
        /// <summary>
        /// Get the start of the member
        /// </summary>
        UILocation Location1 { get; }

        /// <summary>
        /// Get the end of the member
        /// </summary>
        UILocation Location2 { get; }

        /// <summary>
        /// Wrapped member
        /// </summary>
        Member WrappedMember { get; }
    }
}

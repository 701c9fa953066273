using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// This interface provides information about the criteria in a model used for meshin
    /// </summary>
    public interface IModelCriteria
    {
        /// <summary>
        /// What is the nodal tolerance value being used
        /// </summary>
        double NodalTolerance { get; }

        /// <summary>
        /// What is the vertical direction
        /// </summary>
        Cartesian VerticalDirection { get; }

        /// <summary>
        /// The user chosen approximate number of elements for the model
        /// </summary>
        int ApproximateElementCount { get; }

        /// <summary>
        /// The thickness type that provides the most unity
        /// </summary>
        FoundationBoundary.OverlapThickness OverlapThicknessType { get; }

        /// <summary>
        /// How the subgrade moduli of overlapping slabs combine
        /// </summary>
        FoundationBoundary.OverlapModulus OverlapModulusType { get; }
    }
}

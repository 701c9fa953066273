using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Helpers over the model's structural objects.
    /// </summary>
    public static class ModelExtensions
    {
        /// <summary>
        /// Return Piles, Piers, and Walls in a single collection
        /// </summary>
        public static IEnumerable<StructureObject> Punchers(this IReadonlyModel model)
            => model.Piles.Concat<StructureObject>(model.Piers).Concat(model.Walls);

    }
}

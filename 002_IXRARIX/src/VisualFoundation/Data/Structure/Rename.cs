using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// The kinds of model objects the rename dialog offers.
    /// </summary>
    public static class Rename
    {
        /// <summary>
        /// The labels of the collections that hold anything to rename, in the order given.
        /// </summary>
        public static IEnumerable<string> Options(IEnumerable<(IEnumerable<object> Items, string Label)> kinds)
            => kinds.Where(k => k.Items.Any()).Select(k => k.Label).ToList();
    }
}

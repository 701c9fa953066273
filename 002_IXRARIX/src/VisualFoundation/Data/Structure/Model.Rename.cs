using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.UI;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public partial class Model
    {
        /// <summary>
        /// Renames every object of one collection when the renamer includes its label (a null
        /// label stands for the type's plural, "Piles", "Piers"): the prefix and a number counting
        /// up, in plan order (by Y, then X, of the point locate gives; objects without one last).
        /// Returns the collection's validation message, or null.
        /// </summary>
        private string RenameItems<T>(IReadOnlyList<T> items, Func<T, IPoint3D> locate, string label, RenameData renamer, Change change)
            where T : BaseData
        {
            if (!renamer.Includes(label ?? typeof(T).Name + "s"))
            {
                return null;
            }
            var ordered = items.Select(item => (Item: item, At: locate(item)))
                .OrderBy(p => p.At == null).ThenBy(p => p.At?.Y ?? 0.0).ThenBy(p => p.At?.X ?? 0.0)
                .Select(p => p.Item).ToList();
            for (int i = 0; i < ordered.Count; i++)
            {
                string name = renamer.NameAt(i);
                Modify(ordered[i], change, o => o.Name = name);
            }
            return (items as IManagingCollection)?.IsValid();
        }
    }
}

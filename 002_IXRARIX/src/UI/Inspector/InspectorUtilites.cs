using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    public static class InspectorUtilites
    {
        /// <summary>
        /// The pairs of the view models that hold an edit; getPair gives null for the others.
        /// </summary>
        public static ModificationSet<T> CollectModifiedObjects<T, TUI>(IEnumerable<TUI> objects, Func<TUI, ModificationPair<T>> getPair)
            => new ModificationSet<T>(objects.Select(getPair).Where(p => p != null));

        /// <summary>
        /// Hands the edited objects' pairs to modify, when there are any.
        /// </summary>
        public static void ModifyObjects<T, TUI>(this IEnumerable<TUI> objects, Func<TUI, ModificationPair<T>> getPair, Func<ModificationSet<T>, bool> modify)
        {
            var set = CollectModifiedObjects(objects, getPair);
            if (set.Count > 0)
                modify(set);
        }
    }
}

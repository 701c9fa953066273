using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// The rows an InspectorControl shows for a set of UIObjects. A property shared by every
    /// inspected object is one row that edits them all; after an edit OnObjectsModified commits.
    /// </summary>
    public abstract class Inspector
    {
        private List<IXRARIXPropertyInfo> mItems;

        protected abstract IEnumerable<UIObject> Objects { get; }

        /// <summary>
        /// Raised with null when every row must show its value again, or with a property ID when
        /// only that row must.
        /// </summary>
        internal event Action<string> ValuesChanged;

        /// <summary>
        /// Raised when the rows themselves must be built again.
        /// </summary>
        internal event Action ItemsChanged;

        /// <summary>
        /// The inspected objects' title, plural when there are several.
        /// </summary>
        public virtual string Heading
        {
            get
            {
                var objects = Objects.ToList();
                return objects.Count == 0 ? "" : objects[0].Heading(objects.Count > 1);
            }
        }

        internal IReadOnlyList<IXRARIXPropertyInfo> Items => mItems ??= InspectorItems();

        /// <summary>
        /// The rows of the first object that every other object shares, each editing all of them.
        /// </summary>
        protected virtual List<IXRARIXPropertyInfo> InspectorItems()
        {
            var objects = Objects.ToList();
            var items = new List<IXRARIXPropertyInfo>();
            if (objects.Count == 0)
                return items;
            foreach (var obj in objects)
                obj.CategoriesInvalid = OnCategoriesInvalid;
            var others = objects.Skip(1).Select(o => o.BrowsableProperties().ToList()).ToList();
            foreach (var prop in objects[0].BrowsableProperties())
            {
                var same = others.Select(rows => rows.FirstOrDefault(r => r.IsSameProperty(prop))).ToList();
                if (same.Any(r => r == null))
                    continue;
                var row = new IXRARIXPropertyInfoCollection(ShowDialog, OnObjectsModified, prop);
                same.ForEach(row.Add);
                items.Add(row);
            }
            return items;
        }

        /// <summary>
        /// Category names in the order the control shows them; by default in order of first use.
        /// </summary>
        protected virtual List<string> CustomCategoryOrder(IEnumerable<string> categoryNames) => categoryNames.Distinct().ToList();

        internal List<string> CategoryOrder(IEnumerable<string> categoryNames) => CustomCategoryOrder(categoryNames);

        protected virtual bool CategoryStartsExpanded(string categoryName) => Objects.All(o => o.CategoryStartsExpanded(categoryName));

        internal bool StartsExpanded(string categoryName) => CategoryStartsExpanded(categoryName);

        /// <summary>
        /// The objects changed their set of rows: the control builds them again.
        /// </summary>
        protected void OnCategoriesInvalid()
        {
            mItems = null;
            ItemsChanged?.Invoke();
        }

        /// <summary>
        /// Shows every row's current value.
        /// </summary>
        public void Refresh() => RefreshInspectorLevelItems();

        /// <summary>
        /// Shows the current value of the row of one property.
        /// </summary>
        public void Refresh(string propertyName) => ValuesChanged?.Invoke(propertyName);

        /// <summary>
        /// Derived inspectors bring their own rows up to date here before the base shows all
        /// values again.
        /// </summary>
        protected virtual void RefreshInspectorLevelItems() => ValuesChanged?.Invoke(null);

        /// <summary>
        /// Called after a row changed the inspected objects; derived inspectors hand the edits to
        /// the controller, the base shows the new values.
        /// </summary>
        public virtual void OnObjectsModified() => Refresh();

        /// <summary>
        /// Opens the dialog of a dialog row on every inspected object.
        /// </summary>
        public virtual void ShowDialog(string propertyName)
        {
            foreach (var obj in Objects.ToList())
                obj.ShowDialog(propertyName);
            Refresh();
        }
    }
}

/*
 * Keeps one lazily created selection of Change objects, telling the base Selection how to build a
 * selection change, test visibility, record items and name them.
 */
using System;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data
{
    public class VASelection : Selection<Change>
    {
        /// <summary>
        /// Lazy builds the instance on first read of Instance, thread-safe by default.
        /// </summary>
        private static Lazy<VASelection> mInstance = new( () => new VASelection());
        private VASelection() {
        }
        public static VASelection Instance
        {
            get { return mInstance.Value; }
        }

        protected override Change BuildSelectionChange() => new(ChangeType.Selection);

        protected override bool IsGraphicsVisible(BaseData item) => item.IsGraphicsVisible;

        protected override void Modify(Change change, BaseData item) => change.Modify(item);

        /// <summary>
        /// A Result takes its DataObject's name; other items, or null names, fall back to
        /// item.Name.
        /// </summary>
        protected override string PrefixName(BaseData item) => (item as Result)?.DataObject.Name ?? item.Name;
    }

}

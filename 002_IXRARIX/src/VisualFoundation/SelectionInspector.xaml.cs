/*
 * Shows one of several property inspectors for the current selection and lets the user choose
 * which through a combo box. Subclasses supply factories. OnChange either rebuilds the cached
 * inspector list from those factories or lets each cached inspector handle the change, dropping
 * the ones that report false. The chosen inspector lives in mInspectorControl, and the nested
 * UISelection, shown in mSelectionInspector, reads and writes that choice by heading, so both
 * controls share mCachedInspectors.
 */
using IXRARIX.UI.Inspector;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Inspectors;
using VF = IXRARIX.VisualFoundation.Management.VF;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IXRARIX.VisualFoundation
{
    public abstract partial class SelectionInspector : UserControl
    {
        private List<BaseInspector> mCachedInspectors = new List<BaseInspector>();

        public SelectionInspector()
        {
            InitializeComponent();
            mSelectionInspector.Inspector = new SingleInspector(new UISelection(this));
        }

        /// <summary>
        /// Rebuilds on selection or project changes and whenever no inspector is current, including
        /// when every factory returned null; any other change goes to the cached inspectors. The
        /// combo box is refreshed afterwards so its options follow the list. With no project open,
        /// the cache and the current inspector are cleared.
        /// </summary>
        public void OnChange(Change change)
        {
            if (VF.Controller.IsProjectOpen)
            {
                if (FirstChangeWithProjectOpen || change.Type == ChangeType.Selection || change.Type == ChangeType.Project)
                {
                    mCachedInspectors = CreateInspectors();
                    mCurrentInspector = mCachedInspectors.FirstOrDefault();
                }
                else
                    RebuildOrRefresh(change);

                mSelectionInspector.Inspector.Refresh();
            }
            else
            {
                mCurrentInspector = null;
                mCachedInspectors.Clear();
            }
        }

        private void RebuildOrRefresh(Change change)
        {
            bool currentInspectorRemoved = false;

            // Walks backwards so RemoveAt does not shift entries still to be visited. If any
            // inspector is dropped, the current choice resets to the first one left, or to null if
            // none remain.
            for (int i = mCachedInspectors.Count - 1; i >= 0; i--)
                if (!mCachedInspectors[i].HandleChange(change))
                {
                    currentInspectorRemoved = true;
                    mCachedInspectors.RemoveAt(i);
                }

            if (currentInspectorRemoved)
                mCurrentInspector = mCachedInspectors.FirstOrDefault();
        }

        protected abstract string DisplayName { get; }
        protected abstract string Category { get; }
        protected abstract string Description { get; }

        /// <summary>
        /// Backed by the inspector control itself, and assigning a non-null inspector also
        /// refreshes it.
        /// </summary>
        private Inspector mCurrentInspector
        {
            get
            {
                return mInspectorControl.Inspector;
            }
            set
            {
                mInspectorControl.Inspector = value;
                if (mInspectorControl.Inspector != null)
                    mInspectorControl.Inspector.Refresh();
            }
        }

        private bool FirstChangeWithProjectOpen
        {
            get
            {
                return mCurrentInspector == null;
            }
        }

        /// <summary>
        /// Skips factories that return null and keeps the order, so the first factory's inspector
        /// becomes the default.
        /// </summary>
        private List<BaseInspector> CreateInspectors()
        {
            return InspectorFactories.Select(f => f()).Where(ins => ins != null).ToList();
        }

        protected abstract IEnumerable<System.Func<BaseInspector>> InspectorFactories { get; }

        private class UISelection : IXRARIX.Data.UIObject
        {
            public UISelection(SelectionInspector parent)
            {
                mParent = parent;
            }

            [StringComboBox]
            public string SelectedInspector
            {
                get
                {
                    return mParent.mCurrentInspector?.Heading;
                }
                set
                {
                    // Picks the first cached inspector with that heading. The object casts force a
                    // reference comparison, so choosing the inspector already shown causes no
                    // reassignment or refresh.
                    BaseInspector newInspector = mParent.mCachedInspectors.FirstOrDefault(ins => ins.Heading == value);
                    if (newInspector != null && (object)newInspector != (object)mParent.mCurrentInspector)
                        mParent.mCurrentInspector = newInspector;
                }
            }

            /// <summary>
            /// Offers the cached headings in list order.
            /// </summary>
            public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
            {
                return mParent.mCachedInspectors.Select(insp => insp.Heading).ToList();
            }

            public override string DisplayName(string propertyName)
            {
                return mParent.DisplayName;
            }

            public override string Category(string propertyName)
            {
                return mParent.Category;
            }

            public override string Description(string propertyName)
            {
                return mParent.Description;
            }

            private SelectionInspector mParent;
        }
        
    }
}

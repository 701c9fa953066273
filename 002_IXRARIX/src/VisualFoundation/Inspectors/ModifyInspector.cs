/*
 * Defines the "Modify" selection inspector, which offers a fixed, ordered list of factory methods
 * for the editable object kinds. These kinds cover structural members, vertices, piles and piers,
 * loads, column lines and settings. Each factory returns an inspector, or null when nothing of its
 * kind is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class ModifyInspector : SelectionInspector
    {
        public ModifyInspector()
        {
        }

        protected override string DisplayName
        {
            get { return "Modify"; }
        }

        protected override string Category
        {
            get { return "Modify"; }
        }
        
        protected override string Description
        {
            get { return "Select a subset of the graphically selected objects you would like to modify in the Project Manager"; }
        }

        protected override IEnumerable<Func<BaseInspector>> InspectorFactories
        {
            get { return smInspectorFactories; }
        }

        /// <summary>
        /// The factory list is built once per type and shared by every ModifyInspector instance.
        /// </summary>
        static ModifyInspector()
        {
            smInspectorFactories = new List<Func<BaseInspector>>()
            {
                GradeBeamInspector.TryConstruct,
                WallInspector.TryConstruct,
                CompoundWallInspector.TryConstruct,
                AreaInspector.TryConstruct,
                VertexInspector.TryConstruct,
                PileInspector.TryConstruct,
                PierInspector.TryConstruct,
                PierLoadInspector.TryConstruct,
                MemberLoadInspector.TryConstruct,
                AreaLoadInspector.TryConstruct,
                ColumnLineInspector.TryConstruct,
                SettingsInspector.TryConstruct,
            };
        }
        
        /// <summary>
        /// Holds method references, not inspectors, so each call to a factory rebuilds its
        /// inspector from the current selection.
        /// </summary>
        private static IEnumerable<Func<BaseInspector>> smInspectorFactories;
    }
}

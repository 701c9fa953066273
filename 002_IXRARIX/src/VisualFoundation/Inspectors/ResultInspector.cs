/*
 * Defines the "Results" selection inspector, which offers factory methods for member, plate, pile
 * and result-case result inspectors. Each factory returns null when nothing of its kind is
 * available in the visible result case. The list is built once in the static constructor and
 * shared by every instance.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class ResultInspector : SelectionInspector
    {
        public ResultInspector()
        {
        }

        protected override string DisplayName
        {
            get { return "Results"; }
        }

        protected override string Category
        {
            get { return "Results"; }
        }

        protected override string Description
        {
            get { return "Select a subset of the graphically selected objects you would like to view results for in the Project Manager"; }
        }

        protected override IEnumerable<Func<BaseInspector>> InspectorFactories
        {
            get { return smInspectorFactories; }
        }

        static ResultInspector()
        {
            smInspectorFactories = new List<Func<BaseInspector>>()
            {
                MemberResultInspector.TryConstruct,
                PlateResultInspector.TryConstruct,
                PileResultInspector.TryConstruct,
                ResultCaseInspector.TryConstruct,
            };
        }
        
        private static IEnumerable<Func<BaseInspector>> smInspectorFactories;
    }
}

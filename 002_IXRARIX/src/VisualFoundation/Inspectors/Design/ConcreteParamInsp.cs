/*
 * Inspects the project's concrete slab parameters by wrapping the concrete criteria and the
 * model's concrete in one UISlabParameters; on an edit it sends the first object's template to the
 * controller and then clears every template.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VisualFoundation.Inspectors.Design
{
    public class ConcreteParamInsp : BaseInspector<UISlabParameters>
    {
        /// <summary>
        /// Returns null when no project is open, so callers must check before use.
        /// </summary>
        public static ConcreteParamInsp TryConstruct()
        {
            if (VF.Controller.IsProjectOpen)
                return new ConcreteParamInsp(new UISlabParameters(VF.Controller.Project.Criteria.ConcreteCriteria,
                    VF.Controller.Project.Model.Concrete));
            return null;
        }
        public ConcreteParamInsp(UISlabParameters settings) : base(settings)
        {
            
        }

        /// <summary>
        /// Builds a fresh wrapper from the current project on each call, or yields nothing when no
        /// project is open.
        /// </summary>
        protected override IEnumerable<UISlabParameters> GetUIObjects()
        {
            if (VF.Controller.IsProjectOpen) return new[] { new UISlabParameters(VF.Controller.Project.Criteria.ConcreteCriteria, VF.Controller.Project.Model.Concrete) };
            return Enumerable.Empty<UISlabParameters>();
        }

        public override void OnObjectsModified()
        {
            var concParams = mObjects.FirstOrDefault();
            if (concParams?.Template != null)
                VF.Controller.ModifyConcreteParameters(concParams.Template);
            mObjects.ForEach(o => o.ClearTemplate());
            base.OnObjectsModified();
        }
    }
}

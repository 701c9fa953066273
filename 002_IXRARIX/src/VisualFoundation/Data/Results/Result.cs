/*
 * Generic base for results tied to one structure object. Selection state and selection actions are
 * forwarded to that object, so selecting a result selects its model item.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Results
{
    public abstract partial class Result<ModelType> : Result where ModelType : StructureObject
    {
        private ModelType mModelObject;

        protected Result(string name, ModelType modelObject) : base(name)
        {
            // Asserted non-null because selection and DataObject dereference it.
            Debugging.AssertObject(modelObject, "modelObject sent to Result of T");
            mModelObject = modelObject;
        }

        public override void PrivateProjectSelect(SelectAction action)
        {
            mModelObject.PrivateProjectSelect(action);
        }

        public override bool IsSelected => mModelObject.IsSelected;
        /// <summary>
        /// True for every result, matching the forwarding of selection to the model object.
        /// </summary>
        public override bool DefersSelection => true;

        public ModelType ModelObject
        {
            get => mModelObject;
            set
            {
                CheckID();
                mModelObject = value;
            }
        }

        //For the generic objects this returns the ModelObject.
        public override BaseData DataObject => ModelObject;
    }
}

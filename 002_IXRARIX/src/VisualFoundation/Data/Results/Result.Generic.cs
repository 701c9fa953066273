using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualFoundation.Data.Results
{
    public abstract partial class Result<ModelType>
    {
        /// <summary>
        /// A copy for another project: the same name, tied to that project's object with the
        /// original model object's ID.
        /// </summary>
        protected Result(IReadReference reference, Result<ModelType> toClone) : base(toClone.Name)
        {
            mModelObject = reference.FindObjectByID<ModelType>(toClone.mModelObject.ID);
        }
    }
}

using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Results
{
    //we need a non-generic class from which to inherit throughout the system
    public abstract class Result : BaseData
    {
        /// <summary>
        /// Common non-generic base so results of every kind can be stored together, for example in
        /// ResultCase.Results.
        /// </summary>
        public Result(string name) : base(name)
        {
        }

        public override string IsValid()
        {
            // A result has no validation rules of its own. Null means no error.
            return null;
        }

        //For the generic objects this returns the ModelObject.
        public abstract BaseData DataObject { get; }
    }
}

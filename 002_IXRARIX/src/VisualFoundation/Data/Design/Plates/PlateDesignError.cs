/*
 * Holds one plate design error: the constructor stores its four arguments unchecked, and the
 * get-only properties return them unchanged afterwards.
 */
using IXRARIX.Design.Plates.Concrete;

namespace IXRARIX.VisualFoundation.Data.Design.Plates
{
    public class PlateDesignError
    {
        public PlateDesignError(string message, string repeatedError, bool specifiedReinf, ISlabReinforcement closest)
        {
            this.FullMessage = message;
            this.RepeatedError = repeatedError;
            this.SpecifiedReinf = specifiedReinf;
            this.Closest = closest;
        }

        public string FullMessage { get; }

        public string RepeatedError { get; }

        public bool SpecifiedReinf { get; }

        /// <summary>
        /// The constructor does no null check, so this is null whenever the caller passes null.
        /// </summary>
        public ISlabReinforcement Closest { get; }
    }
}

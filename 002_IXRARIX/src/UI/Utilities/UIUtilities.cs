using IXRARIX.Core.Units;
using IXRARIX.Core.Units.Support;

namespace IXRARIX.UI.Utilities
{
    public static class UIUtilities
    {
        /// <summary>
        /// One more decimal place for displayed values; after the most it starts again at none.
        /// </summary>
        public static void IncrementDecimals()
        {
            Unit.DisplayDecimalPlaces = (Unit.DisplayDecimalPlaces + 1) % (DisplayPrecision.MaxDecimals + 1);
        }
    }
}

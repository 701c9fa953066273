/*
 * Converts the program's colour to a WPF colour, copying alpha, red, green and blue unchanged.
 */
using System.Windows.Media;
using IXRARIX.Data.Preferences;

namespace IXRARIX.UI.Utilities
{
    public static class ColorUtility
    {
        public static Color ToMediaColor(this IXRARIXColor color) => Color.FromArgb(color.A, color.R, color.G, color.B);
    }
}

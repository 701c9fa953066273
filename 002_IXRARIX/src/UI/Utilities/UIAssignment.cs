using System.Windows;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Hands the user interface's message boxes to the layers below it.
    /// </summary>
    public static class UIAssignment
    {
        public static void SetUI()
        {
            MessageBoxLink.ShowInfoCallback = (message, caption) => MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
            MessageBoxLink.ShowWarningCallback = (message, caption) => MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}

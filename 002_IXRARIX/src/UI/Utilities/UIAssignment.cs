using System.Windows;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using Microsoft.Win32;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Hands the user interface's message boxes and the project file dialogs to the layers below
    /// it.
    /// </summary>
    public static class UIAssignment
    {
        public static void SetUI()
        {
            MessageBoxLink.ShowInfoCallback = (message, caption) => MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
            MessageBoxLink.ShowWarningCallback = (message, caption) => MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            ProjectFile.OpenFileDialog = (title, filter, folder) =>
            {
                var dialog = new OpenFileDialog { Title = title, Filter = filter, InitialDirectory = folder };
                return dialog.ShowDialog() == true ? dialog.FileName : null;
            };
            ProjectFile.SaveFileDialog = (title, filter, folder, name) =>
            {
                var dialog = new SaveFileDialog { Title = title, Filter = filter, InitialDirectory = folder, FileName = name, AddExtension = true };
                return dialog.ShowDialog() == true ? dialog.FileName : null;
            };
        }
    }
}

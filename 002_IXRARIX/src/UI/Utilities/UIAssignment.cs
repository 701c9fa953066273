/*
 * SetUI fills static callbacks in the lower layers with WPF message boxes, Win32 file dialogs and
 * the combination editor, so those layers can ask the user things without referring to the UI. It
 * has to run before any of those callbacks is used.
 */
using System.Windows;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.UI.Dialogs;
using Microsoft.Win32;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Hands the user interface's message boxes, the project file dialogs and the combination
    /// editor to the layers below it.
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
                // A cancelled dialog yields null instead of a file name; the save dialog below
                // does the same.
                return dialog.ShowDialog() == true ? dialog.FileName : null;
            };
            ProjectFile.SaveFileDialog = (title, filter, folder, name) =>
            {
                var dialog = new SaveFileDialog { Title = title, Filter = filter, InitialDirectory = folder, FileName = name, AddExtension = true };
                return dialog.ShowDialog() == true ? dialog.FileName : null;
            };
            // The main window, when there is one, owns the editor; the callback returns true only
            // when the editor closes with a true result.
            BuildingCodes.ShowCombinationEditorCallback = () => new CombinationEditorDialog(Application.Current?.MainWindow).ShowDialog() == true;
        }
    }
}

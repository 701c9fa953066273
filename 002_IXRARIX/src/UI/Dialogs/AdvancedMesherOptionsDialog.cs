using System.Windows;
using IXRARIX.Core.Mesher;
using IXRARIX.UI.Inspector;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Edits the mesher's advanced options.
    /// </summary>
    public class AdvancedMesherOptionsDialog : Window
    {
        private readonly UIMesherOptions mOptions;

        private AdvancedMesherOptionsDialog(MesherOptions options)
        {
            mOptions = new UIMesherOptions(options);
            var inspector = new InspectorControl { Width = 420, NameWidth = 180, Inspector = new SingleInspector(mOptions) };
            DialogLayout.Setup(this, Application.Current?.MainWindow, "Advanced Mesher Options", inspector, null);
        }

        /// <summary>
        /// The edited options, or null when the user cancels.
        /// </summary>
        public static MesherOptions SetMesherOptions(MesherOptions options)
        {
            var dialog = new AdvancedMesherOptionsDialog(options);
            // ShowDialog returns a nullable bool; only an explicit true gives the edited options,
            // and false or null gives null.
            return dialog.ShowDialog() == true ? dialog.mOptions.GetResult() : null;
        }
    }
}

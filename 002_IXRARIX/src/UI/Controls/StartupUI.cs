using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Preferences;
using IXRARIX.UI.Dialogs;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// The user interface the controller talks to while the program starts, before the main
    /// window exists: a small start window, message boxes for questions, and a store for the UI
    /// part of a project opened from the command line, which the main window reads later.
    /// </summary>
    public class StartupUI<T> : IMessageBroadcaster<T>, IMessenger
    {
        private readonly string mProductName;
        private readonly Window mWindow;
        private byte[] mUIData;

        public StartupUI(string productName)
        {
            mProductName = productName;
            mWindow = new Window
            {
                Title = productName,
                Width = 320,
                Height = 90,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = true,
                Background = Brushes.White,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Content = new System.Windows.Controls.TextBlock
                {
                    Text = "Starting " + productName + "...",
                    FontSize = 16,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                },
            };
            mWindow.Show();
        }

        /// <summary>
        /// The UI part of the project opened during start-up, or null when none was opened.
        /// </summary>
        public BinaryReader Reader => mUIData == null ? null : new BinaryReader(new MemoryStream(mUIData));

        public void Close() => mWindow.Close();

        /// <summary>
        /// No view exists yet, so a change needs no display; the main window reads the
        /// controller's state when it is made.
        /// </summary>
        public void BroadcastChangeMessage(T change)
        {
        }

        public void BroadcastFailure(string message)
        {
            BroadcastReady();
            MessageBox.Show(message, mProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void BroadcastMessage(string format, params object[] args)
            => MessageBox.Show(string.Format(format, args), mProductName, MessageBoxButton.OK, MessageBoxImage.Information);

        public void BroadcastBusy(bool expectLong)
        {
            if (expectLong)
                Mouse.OverrideCursor = Cursors.Wait;
        }

        public void BroadcastReady() => Mouse.OverrideCursor = null;

        public bool AskQuestion(string format, params object[] args)
            => MessageBox.Show(string.Format(format, args), mProductName, MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK;

        public int? AskMultipleChoice(string question, string[] options)
        {
            var choice = new MultipleChoice(mWindow.IsVisible ? mWindow : null, mProductName, question, options);
            choice.ShowDialog();
            return choice.DialogResult == true ? choice.Choice : (int?)null;
        }

        public bool IsControlKeyDown => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

        public bool IsShiftKeyDown => Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

        /// <summary>
        /// Writes back the UI part read at start-up, so a save before the main window keeps it.
        /// </summary>
        public void WriteUI(BinaryWriter stream)
        {
            if (mUIData != null)
                stream.Write(mUIData);
        }

        /// <summary>
        /// Keeps the rest of the stream, the UI part of the project, for the main window.
        /// </summary>
        public void ReadUI(BinaryReader stream)
        {
            using var copy = new MemoryStream();
            stream.BaseStream.CopyTo(copy);
            mUIData = copy.ToArray();
        }

        public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings)
        {
            new UserPreferencesDialog(mProductName + " Preferences", prefs, settings, null).ShowDialog();
        }

        public bool IsObjectVisible(BaseData dataItem) => false;

        public bool IsVisibleForDelete(BaseData dataItem) => false;
    }
}

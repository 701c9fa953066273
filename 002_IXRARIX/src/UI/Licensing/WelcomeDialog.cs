/*
 * Builds a modal window in code with four tabs of labelled editors and buttons that call into the
 * licence manager passed in. Every button goes through Action, which clears the shared red status
 * line, runs its lambda and closes the dialog with true when the lambda returns true. Otherwise
 * the status line shows the manager's last licence error, except on the trial buttons. The lambdas
 * capture the editor controls, so their text is read at click time, not when the window is built.
 * Exit and Escape close it with false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXRARIX.Licensing;

namespace IXRARIX.UI.Licensing
{
    /// <summary>
    /// Shown when no licence is found: the user activates a single-user, network or cloud
    /// licence, or registers and unlocks a free trial. It closes with true once one of them
    /// succeeds, and with false when the user gives up.
    /// </summary>
    class WelcomeDialog : Window
    {
        private readonly LicenseManager mManager;
        /// <summary>
        /// One status line shared by all tabs; Action empties it before each attempt, so an error
        /// left by another tab does not stay beside a new result.
        /// </summary>
        private readonly TextBlock mStatus = new TextBlock { Foreground = Brushes.Red, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) };

        internal WelcomeDialog(LicenseManager manager)
        {
            mManager = manager;
            Title = "Welcome to " + manager.ProductNameAndVersion;
            Width = 480;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var tabs = new TabControl();

            var single = Page(tabs, "Single-User License");
            var id = Field(single, "License ID", new TextBox());
            var password = Field(single, "Password", new PasswordBox());
            // ParseID turns text that is not a whole number into -1, so a mistyped ID reaches the
            // manager as -1 instead of throwing here.
            Action(single, "Activate", () => manager.ActivateSingleUserLicense(ParseID(id.Text), password.Password));

            var network = Page(tabs, "Network License");
            var share = Field(network, "Shared folder", new TextBox { Text = manager.DefaultNetworkShareFolder });
            var engineer = Field(network, "Engineer", new TextBox());
            // Connect and "Activate on the share" both read share.Text when clicked, so editing
            // the folder between the two uses the new value.
            Action(network, "Connect", () => manager.ConnectToNetwork(share.Text, engineer.Text));
            var networkID = Field(network, "License ID", new TextBox());
            var networkPassword = Field(network, "Password", new PasswordBox());
            Action(network, "Activate on the share", () => manager.ActivateNetworkLicense(share.Text, ParseID(networkID.Text), networkPassword.Password));

            var cloud = Page(tabs, "Cloud License");
            var cloudID = Field(cloud, "License ID", new TextBox());
            var cloudPassword = Field(cloud, "Password", new PasswordBox());
            var cloudEngineer = Field(cloud, "Engineer", new TextBox());
            Action(cloud, "Connect", () => manager.ConnectToCCNFL(ParseID(cloudID.Text), cloudPassword.Password, cloudEngineer.Text));

            var trial = Page(tabs, "Free Trial");
            var email = Field(trial, "Email", new TextBox { Text = manager.FreeTrialEmail ?? "" });
            // The trial buttons report TrialUnlocked instead of a manager result and pass false,
            // so LastLicenseError is not shown; a registration that leaves the trial locked keeps
            // the dialog open with an empty status line.
            Action(trial, "Register", () =>
            {
                manager.RegisterFreeTrial(email.Text);
                return TrialUnlocked;
            }, false);
            var code = Field(trial, "Unlock code", new TextBox());
            Action(trial, "Unlock", () =>
            {
                manager.UnlockFreeTrial(code.Text);
                return TrialUnlocked;
            }, false);

            var exit = new Button { Content = "Exit", Width = 75, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            // IsCancel lets Escape press this button too; setting DialogResult to false closes the
            // modal window.
            exit.Click += (s, e) => DialogResult = false;
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "No license was found on this computer. Activate your license or start a free trial.", TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) });
            panel.Children.Add(tabs);
            panel.Children.Add(mStatus);
            panel.Children.Add(exit);
            Content = panel;
        }

        /// <summary>
        /// Read after a trial call, so it reflects the state that call left behind.
        /// </summary>
        private bool TrialUnlocked => mManager.FreeTrialState == FreeTrialState.Unlocked;

        /// <summary>
        /// Trims the text and parses it with the invariant culture: " 1234 " gives 1234, while
        /// "12a" or an empty box gives -1.
        /// </summary>
        private static int ParseID(string text) => int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int id) ? id : -1;

        private static StackPanel Page(TabControl tabs, string header)
        {
            var panel = new StackPanel { Margin = new Thickness(6) };
            tabs.Items.Add(new TabItem { Header = header, Content = panel });
            return panel;
        }

        /// <summary>
        /// Returns the editor with its own type, so callers keep a TextBox or PasswordBox and can
        /// read Text or Password later.
        /// </summary>
        private static T Field<T>(StackPanel page, string label, T editor) where T : Control
        {
            var line = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
            var text = new TextBlock { Text = label + ":", Width = 100, VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(text, Dock.Left);
            line.Children.Add(text);
            // Added last, the editor fills the width the 100-wide label leaves, because a
            // DockPanel stretches its last child.
            line.Children.Add(editor);
            page.Children.Add(line);
            return editor;
        }

        /// <summary>
        /// A button whose action reports whether a licence or trial is now in force; a refused
        /// licence request shows the licence client's reason (the trial manager tells its own).
        /// </summary>
        private void Action(StackPanel page, string text, Func<bool> action, bool showLicenseError = true)
        {
            var button = new Button { Content = text, HorizontalAlignment = HorizontalAlignment.Right, Padding = new Thickness(10, 2, 10, 2), Margin = new Thickness(0, 6, 0, 0) };
            button.Click += (s, e) =>
            {
                mStatus.Text = "";
                // The action runs synchronously on the UI thread; setting DialogResult to true
                // closes the window, which requires it to have been opened with ShowDialog.
                if (action())
                    DialogResult = true;
                else if (showLicenseError)
                    mStatus.Text = mManager.LastLicenseError;
            };
            page.Children.Add(button);
        }
    }
}

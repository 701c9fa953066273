/*
 * Starts the WPF application by creating the startup UI, optionally hooking crash handlers,
 * registering the product and starting licensing. It then takes one of two paths. In validation
 * mode, chosen from the command-line arguments, it switches the controller to the validation UI
 * and runs validation. Otherwise the controller starts on the startup UI and the main window
 * opens, unless that start asks to exit. On a crash it logs the active graphic view, reports
 * through the controller and ends the process.
 */
using IXRARIX.Core.Licensing;
using IXRARIX.Licensing;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Validation;
using System;
using System.Windows;
using System.Windows.Threading;

namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Created at the start of OnStartup, so reading UIStream before startup throws a
        /// NullReferenceException.
        /// </summary>
        UI.Controls.StartupUI<Data.Change> StartUp;

        /// <summary>
        /// Stream supplied to UI from management layer
        /// </summary>
        public System.IO.BinaryReader UIStream { get { return StartUp.Reader; } }

        /// <summary>
        /// Start up process by determining whether in batch or validation mode or starting
        /// graphical mode
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event data</param>
        void OnStartup(object sender, StartupEventArgs e)
        {
            StartUp = new IXRARIX.UI.Controls.StartupUI<Data.Change>("VisualFoundation");

            if (Core.Utility.CrashHandler.HandleCrashes())
            {
                Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledExceptionEventHandler;
            }

            // With explicit shutdown, closing windows (the startup UI or the main window) does not
            // end the application; only Shutdown or Environment.Exit does.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            SetUI();

            Product.Construct(IXRARIXProduct.VF, "VisualFoundation", 13, "13.00.0002", new DateTime(2024, 11, 1), "A8AC");
            
            LicensingServices.CommercialStartup(false);
            // Validation mode starts the controller with null arguments and validates files
            // carrying the VF file extension, without ever creating a main window.
            if (UI.Validation.Validator.Process.WantValidationMode(e.Args))
            {
                StartUp.Close();
                Management.VF.Controller.SetUI(ValidationUI.Instance);
                Management.VF.Controller.Startup(null);
                ValidationActions.AddCommands();
                UI.Validation.Validator.Process.RunValidation(IXRARIX.Data.Management.Controller<Data.Project, Data.Change>.ProductName, ValidationActions.Open, new string[] { VF.FileExtension });
            }
            else
            {
                Management.VF.Controller.SetUI(StartUp);
                // An Exit launch action stops startup before any main window exists; returning
                // keeps the rest of the method from running after Shutdown.
                if (Management.VF.Controller.Startup(e.Args) == IXRARIX.Data.Management.LaunchAction.Exit)
                {
                    Shutdown();
                    return;
                }

                StartUp.Close();

                MainWindow window = new MainWindow();
                this.MainWindow = window;
                window.Show();
                
                // Licensing startup UI is shown only after the main window is visible and is
                // passed that window.
                LicensingServices.ShowStartupUI(window);
            }
        }

        /// <inheritdoc/>
        protected override void OnExit(ExitEventArgs e)
        {
            LicensingServices.OnExit();
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            SendCrashReport(e.Exception);
        }

        private void OnUnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // A non-Exception crash object becomes null here, and that null is what gets reported.
            SendCrashReport(e.ExceptionObject as Exception);
        }

        private void SendCrashReport(Exception ex)
        {
            // Unhooked first, so a second dispatcher exception raised while reporting does not
            // re-enter this method before the process exits with code -1.
            Current.DispatcherUnhandledException -= OnDispatcherUnhandledException;

            Core.Utility.Log.Error($"Crash: Graphic view is {UI.Graphics.BaseGraphics.ActiveViewType}");
            VF.Controller.ReportCrash(ex);

            Environment.Exit(-1);
        }

        static void SetUI()
        {
            UI.Utilities.UIAssignment.SetUI();
            PierAndPileInteraction.SetPlotter(UI.Utilities.PlotInteraction.Plot);
        }
    }
}

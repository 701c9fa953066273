using System;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// The product, its build and release, who it is licensed to and the system it runs on.
    /// </summary>
    public class AboutDialog : Window
    {
        public AboutDialog()
        {
            var product = Product.Information;
            var body = new StackPanel { MinWidth = 320 };
            body.Children.Add(new TextBlock { Text = product.ProductNameAndVersion, FontSize = 18, FontWeight = FontWeights.Bold });
            body.Children.Add(Line("Build", product.BuildNumber));
            body.Children.Add(Line("Released", product.ReleaseDate.ToShortDateString()));
            body.Children.Add(Line("License", LicenseeInformation.LicenseText(LicenseeInformation.License) + (LicenseeInformation.IsFreeTrial ? " (free trial)" : "")));
            body.Children.Add(Line("Company", LicenseeInformation.Company));
            body.Children.Add(Line("Engineer", LicenseeInformation.Engineer));
            // The 64-bit suffix describes the process, not the operating system.
            body.Children.Add(Line("System", Environment.OSVersion.VersionString + (Environment.Is64BitProcess ? ", 64-bit" : "")));
            body.Children.Add(Line(".NET", Environment.Version.ToString()));
            body.Children.Add(new TextBlock { Text = $"Copyright © {product.ReleaseDate.Year} IXRARIX. All rights reserved.", Margin = new Thickness(0, 10, 0, 0) });
            // With no application there is no main window, and null is passed.
            DialogLayout.Setup(this, Application.Current?.MainWindow, "About " + product.Name, body, null, false);
        }

        private static UIElement Line(string label, string value)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 0) };
            row.Children.Add(new TextBlock { Text = label + ":", Width = 80 });
            // A null value shows as empty.
            row.Children.Add(new TextBlock { Text = value ?? "" });
            return row;
        }
    }
}

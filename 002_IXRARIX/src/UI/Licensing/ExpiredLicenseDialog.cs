using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Licensing
{
    /// <summary>
    /// Tells the user that the licence's maintenance has run out.
    /// </summary>
    public class ExpiredLicenseDialog : Window
    {
        public ExpiredLicenseDialog()
        {
            Title = Product.Information.Name;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var ok = new Button { Content = "OK", Width = 75, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            ok.Click += (s, e) => DialogResult = true;
            var panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 420 };
            panel.Children.Add(new TextBlock
            {
                Text = "The maintenance of your license has expired. This version keeps working, but updates "
                     + "released after the expiry need a renewed maintenance plan. Please contact sales to renew it.",
                TextWrapping = TextWrapping.Wrap,
            });
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}

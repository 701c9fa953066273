using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// A window showing one picture, such as a diagram of definitions; it can be launched again
    /// after the user closes it.
    /// </summary>
    public class PictureWindow
    {
        private readonly string mImageUri;
        private readonly double mWidth;
        private readonly string mTitle;
        private readonly Window mOwner;
        private Window mWindow;

        public PictureWindow(string imageUri, double width, string title, Window owner)
        {
            mImageUri = imageUri;
            mWidth = width;
            mTitle = title;
            mOwner = owner;
        }

        /// <summary>
        /// Shows the window, or brings it to the front when it is already open.
        /// </summary>
        public void Launch()
        {
            if (mWindow == null)
            {
                mWindow = new Window
                {
                    Title = mTitle,
                    Width = mWidth,
                    SizeToContent = SizeToContent.Height,
                    Owner = mOwner,
                    ShowInTaskbar = false,
                    WindowStartupLocation = mOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                    Content = new Image { Source = new BitmapImage(new Uri(mImageUri)), Stretch = Stretch.Uniform },
                };
                mWindow.Closed += (s, e) => mWindow = null;
                mWindow.Show();
            }
            else
                mWindow.Activate();
        }
    }
}

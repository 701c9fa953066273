/*
 * Wraps an inner inspector control in a scrolling user control and passes the Inspector property
 * straight through to it.
 */
using IXRARIX.UI.Inspector;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// Interaction logic for ScrollingInspector.xaml
    /// </summary>
    public partial class ScrollingInspector : UserControl
    {
        public ScrollingInspector()
        {
            InitializeComponent();
        }
        public IXRARIX.UI.Inspector.Inspector Inspector
        {
            get { return Control.Inspector; }
            set { Control.Inspector = value; }
        }
    }
}

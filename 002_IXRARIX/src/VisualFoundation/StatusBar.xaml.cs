/*
 * Status bar control that shows the open project's background progress and, in some graphic views,
 * the mouse position. ProgressGrid binds to a VFProgressVM that SetProgress points at the
 * project's Progress, or at null when no project is open. The rest of the control binds to itself
 * and learns of MouseLocation updates through PropertyChanged.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data;
using VF = IXRARIX.VisualFoundation.Management.VF;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXRARIX.VisualFoundation
{
    public partial class StatusBar : UserControl, INotifyPropertyChanged
    {
        private VFProgressVM mModel = new VFProgressVM();
        private string mMouseLocation = null;

        public StatusBar()
        {
            SetProgress();
            InitializeComponent();
            ProgressGrid.DataContext = mModel;
            DataContext = this;
        }

        public void OnChange(Change change)
        {
            // A window change can switch the active view, and the view decides whether
            // MouseLocation is shown, so the binding is told to read it again.
            if (change.Type == ChangeType.Project) SetProgress();
            else if (change.Type == ChangeType.Window) OnPropertyChanged("MouseLocation");
        }

        public void SetMouseLocation(string position)
        {
            mMouseLocation = position;
            OnPropertyChanged("MouseLocation");
        }

        public string MouseLocation
        {
            get
            {
                // Physical, Results and Design views show the stored position and other views get
                // null. The stored text is kept, so it shows again once one of those views is
                // active.
                if (BaseGraphics.ActiveViewType == GraphicMode.Physical || BaseGraphics.ActiveViewType == GraphicMode.Results || BaseGraphics.ActiveViewType == GraphicMode.Design)
                    return mMouseLocation;

                return null;
            }
        }

        private void SetProgress()
        {
            if (VF.Controller.IsProjectOpen)
                mModel.SetTask(VF.Controller.Project.Progress);
            else
                mModel.SetTask(null);
        }

        void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click runs the ShowBackgroundProgress command.
            if (e.ClickCount == 2)
                UICommands.ShowBackgroundProgress.Execute(null, this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

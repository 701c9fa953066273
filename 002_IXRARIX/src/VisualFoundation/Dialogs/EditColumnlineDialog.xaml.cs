/*
 * A dialog for editing a ColumnLineXY. The gridline is wrapped in a UIGridline view model, which
 * is shown in an inspector once the window has loaded. OK runs the view model's IsValid and closes
 * with a true result only when it returns null; otherwise the message is shown as a warning. Data
 * then returns the view model's ModifiedGridline, not the gridline that was passed in.
 */
using System.Windows;
using System.Windows.Controls;

using IXRARIX.Data.Management;
using IXRARIX.Data.UI;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;

namespace IXRARIX.VisualFoundation.Dialogs
  {
  /// <summary>
  /// Interaction logic for EditColumnlineDialog.xaml
  /// </summary>
  public partial class EditColumnlineDialog : Window
    {
    #region Data

		ColumnLineXY            mGridline;
    IXRARIX.VisualFoundation.Management.ViewModels.UIGridline mUI;
    #endregion

    #region Constructors

    public EditColumnlineDialog(Window owner, ColumnLineXY gridline)
      {
      Core.Utility.Debugging.AssertObject(gridline, "Null gridline");

      this.DataContext = this;
      this.Owner = owner;

      this.mGridline = gridline;
      // mUI is built before InitializeComponent, so it already exists when OnLoaded hands it to
      // the inspector.
      this.mUI = new IXRARIX.VisualFoundation.Management.ViewModels.UIGridline(mGridline);

      InitializeComponent();
      }

    #endregion // Constructors

    #region Events

    private void OnLoaded(object sender, RoutedEventArgs e)
      {
      this.mInspector.Inspector = new SingleInspector(mUI);
      }

    private void OnOK(object sender, RoutedEventArgs e)
      {
      string msg = mUI.IsValid();
      if (msg != null)
        {
        MessageBox.Show(msg, Controller<Project, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
        return;
        }

      DialogResult = true;
      this.Close();
      }

    private void OnCancel(object sender, RoutedEventArgs e)
      {
      DialogResult = false;
      this.Close();
      }
    #endregion // Events

    #region Accessors

    public ColumnLineXY Data
      {
      get { return mUI.ModifiedGridline; }
      }

    #endregion // Accessors
    }
  }

/*
 * A dialog that gathers settings for copying structure objects and loads. The constructor builds a
 * CopyInformation from the given control, objects and loads, adds the open project's piers, grade
 * beams, walls, areas, service cases and named points, and shows it in an inspector. OK closes
 * with a true result only when IsValid returns null; otherwise the returned message is shown as a
 * warning and the dialog stays open. Callers read CopyData after a true result.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using IXRARIX.Data.Management;
using IXRARIX.Data.UI;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Dialogs
  {
  /// <summary>
  /// Interaction logic for CopyObjectsDialog.xaml
  /// </summary>
  public partial class CopyObjectsDialog : Window
    {
    #region Data

    CopyInformation         mCopyData;

    #endregion

    #region Constructors

    public CopyObjectsDialog(IGenerateCopiesControl control, System.Collections.Generic.IEnumerable<StructureObject> model, IEnumerable<Load> loads, bool loadsToObjects)
      {
      // The window itself is the binding source for the XAML.
      DataContext = this;
  
      InitializeComponent();

      this.mCopyData = new CopyInformation(
        control, model, loads,
        VF.Controller.Project.Piers,
        VF.Controller.Project.GradeBeams,
        VF.Controller.Project.Walls,
        VF.Controller.Project.Areas,
        VF.Controller.Project.ServiceCases,
        VF.Controller.Project.GetNamedPoints(),
        loadsToObjects);

      // mInspector is created by InitializeComponent, so this assignment must come after that
      // call.
      this.mInspector.Inspector = new SingleInspector(mCopyData);
      }

    #endregion // Constructors

    #region Accessors

    public CopyInformation CopyData
      {
      get { return mCopyData; }
      }

    #endregion // Accecors

    #region Events

    private void OnOK(object sender, RoutedEventArgs e)
      {
      string msg = mCopyData.IsValid();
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
    }
  }

  /*
   * Shows at most one column grid line in the inspector: the one selected in the open project. Get
   * builds a fresh UIGridline wrapper on each call. When edits are committed, the wrapper's
   * original and modified grid lines go to the controller together.
   */
  using System.Collections.Generic;
  using System.Linq;
  using IXRARIX.UI.Inspector;
  using IXRARIX.VisualFoundation.Management;

  namespace IXRARIX.VisualFoundation.Inspectors;
  public class ColumnLineInspector : BaseInspector<Management.ViewModels.UIGridline>
  {
    /// <summary>
    /// Returns null when no project is open or no grid line is selected.
    /// </summary>
    public static ColumnLineInspector? TryConstruct()
    {
      var objects = Get().FirstOrDefault();
      return objects is null ? null : new ColumnLineInspector(objects);
    }

    public ColumnLineInspector(Management.ViewModels.UIGridline settings)
      : base(settings)
    {
      // Empty
    }

    protected override IEnumerable<Management.ViewModels.UIGridline> GetUIObjects()
    {
      return Get();
    }

    private static IEnumerable<Management.ViewModels.UIGridline> Get()
    {
      var columnLine = VF.Controller.IsProjectOpen && VF.Controller.Project.ColumnLines.GridLineSelected ? new Management.ViewModels.UIGridline(VF.Controller.Project.ColumnLines.SelectedGridLine) : null;
      return columnLine is null ? Enumerable.Empty<Management.ViewModels.UIGridline>() : new[] { columnLine };
    }

    public override void OnObjectsModified()
    {
      if (Objects.Any())
      {
        // Only element 0 is sent, since Get yields at most one grid line.
        var l = ((Management.ViewModels.UIGridline)Objects.ElementAt(0));
        VF.Controller.ModifyColumnLine(l.WrappedGridline, l.ModifiedGridline);
      }

      base.OnObjectsModified();
    }
  }

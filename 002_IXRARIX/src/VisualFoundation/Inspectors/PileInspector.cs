  /*
   * Edits the piles currently selected in the open project, each wrapped in a UIPile whose edits
   * build a Template. OnObjectsModified pairs each template with its original pile, sends the
   * pairs to the controller in one call, then clears the templates. ShowDialog applies a dialog
   * result to every selected pile and commits through the same path. HandleChange rebuilds the
   * wrappers when the mesh refinement drifts.
   */
  using System.Collections.Generic;
  using System.Linq;
  using IXRARIX.UI.Inspector;
  using IXRARIX.VisualFoundation.Management.ViewModels.Model;
  using IXRARIX.VisualFoundation.Management;
  using IXRARIX.Data;
  using IXRARIX.VisualFoundation.Data.Structure;
  using IXRARIX.Data.Shapes.Parametric;
  using IXRARIX.UI.Controls;
  using IXRARIX.UI.Dialogs.Shapes;
  using IXRARIX.Data.Materials;
  using IXRARIX.UI.Dialogs.Materials;
  using IXRARIX.Data.Shapes.Database;

  namespace IXRARIX.VisualFoundation.Inspectors;

  public class PileInspector : BaseInspector<UIPile>
  {
    public static PileInspector? TryConstruct()
    {
      var uiMembers = GetUIPiles();
      var anyUIMembers = uiMembers.Any();
      return anyUIMembers ? new PileInspector(uiMembers) : null;
    }

    private static IEnumerable<UIPile> GetUIPiles()
    {
      // ToList materialises the selection once, so the Any check in TryConstruct and the base
      // constructor see the same list.
      return VF.Controller.IsProjectOpen ? VF.Controller.Project.Piles.Where(s => s.IsSelected).Select(s => new UIPile(s)).ToList() : Enumerable.Empty<UIPile>();
    }

    public PileInspector(IEnumerable<UIPile> uiPiles) : base(uiPiles)
    {
      // Empty
    }
    protected override IEnumerable<UIPile> GetUIObjects()
    {
      return GetUIPiles();
    }

    public override void OnObjectsModified()
    {
      var modifiedpiles = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);

      if (modifiedpiles.Count > 0)
      {
        VF.Controller.ModifyPiles(modifiedpiles);
      }

      // Templates are cleared even when nothing was sent, so the next edit starts from the
      // original pile.
      mObjects.ForEach(o => o.ClearTemplates());
      base.OnObjectsModified();
    }

    private ModificationPair<Pile>? GetPair(UIPile pile)
    {
      // A pile without a template was not edited and gives no pair.
      return pile is not null && pile.Template is not null ? new ModificationPair<Pile>(pile.Original, pile.Template) : null;
    }

    protected override List<IXRARIXPropertyInfo> InspectorItems()
    {
      return base.InspectorItems();
    }

    public override void ShowDialog(string propertyName)
    {
      // The first selected pile seeds each dialog, and the dialog's result is applied to all of
      // them.
      var pile = mObjects[0].Original;

      if (propertyName == "Material")
      {
        var mat = MaterialDialog.Show(pile.Material);
        if (mat is not null)
        {
          foreach (var wall in mObjects)
            wall.SetMaterial(mat);
          OnObjectsModified();
        }
      }
      else if (propertyName == "ParametricShape")
      {
        // If the current section is not a parametric shape, the cast gives null and the dialog
        // receives null.
        BaseParametricShape? shape = ParametricDialog.ShowShapeDialog(pile.Section?.CloneIfMutable() as BaseParametricShape);
        if (shape is not null)
        {
          foreach (var wall in mObjects)
            wall.SetSection(shape);
          OnObjectsModified();
        }
      }
      else if (propertyName == "DatabaseShape")
      {
        DB_Base? shape = ShapeDialog.Show(pile.Section?.CloneIfMutable() as DB_Base);
        if (shape is not null)
        {
          foreach (var wall in mObjects)
            wall.SetSection(shape);
          OnObjectsModified();
        }
      }
      base.ShowDialog(propertyName);
    }


    protected override void RefreshInspectorLevelItems()
    {
      base.RefreshInspectorLevelItems();
    }

    public override bool HandleChange(IXRARIX.VisualFoundation.Data.Change change)
    {
      if (!base.HandleChange(change))
        return false;

      // True when any pile's stored refinement no longer matches the value its wrapper holds; the
      // wrappers are then rebuilt from the selection.
      var anyChange = mObjects.Any(o => o.Original.Refinement != o.MeshRefinement.ToImmutable());

      if (anyChange)
        return ResetObjects();

      return true;
    }
  }

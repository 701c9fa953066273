  /*
   * Edits the walls currently selected in the open project, each wrapped in a UIWall bound to the
   * service case visible through ModelFilter. OnObjectsModified pairs each edited wrapper's
   * Template with its wrapped member and sends the pairs to the controller in one batch, then
   * clears the templates. For a multi-selection, two read-only rows show the total length and
   * weight. CalculateTotals recomputes them whenever the list is built or refreshed.
   */
  using System.Collections.Generic;
  using System.Linq;
  using IXRARIX.UI.Inspector;
  using IXRARIX.VisualFoundation.Data.Structure;
  using IXRARIX.VisualFoundation.Management.ViewModels;
  using IXRARIX.VisualFoundation.Management;
  using IXRARIX.Data;
  using IXRARIX.Data.Materials;
  using IXRARIX.UI.Dialogs.Materials;
  using IXRARIX.Core.Units;

  namespace IXRARIX.VisualFoundation.Inspectors;
  public class WallInspector : BaseInspector<UIWall>
  {
    /// <summary>
    /// Read-only summary rows reused across refreshes; CalculateTotals replaces their placeholder
    /// value before they are listed.
    /// </summary>
    private readonly ReadOnlyPropertyInfo mTotalLength;
    private readonly ReadOnlyPropertyInfo mTotalWeight;

    public static WallInspector? TryConstruct()
    {
      var uiMembers = GetUIMembers();
      var anyUIMembers = uiMembers.Any();
      return anyUIMembers ? new WallInspector(uiMembers) : null;
    }

    private static IEnumerable<UIWall> GetUIMembers()
    {
      return VF.Controller.IsProjectOpen ? VF.Controller.Project.Walls.Where(d => d.IsSelected).Select(d => new UIWall(d, ModelFilter.Filter.VisibleServiceCase, false)).ToList() : Enumerable.Empty<UIWall>();
    }

    public WallInspector(IEnumerable<UIWall> uiMembers) : base(uiMembers)
    {
      mTotalLength = new ReadOnlyPropertyInfo("TotalLength", "Total Length", "Cumulative length of all the selected walls", "Information", "error");
      mTotalWeight = new ReadOnlyPropertyInfo("TotalWeight", "Total Weight", "Cumulative weight of all the selected walls", "Information", "error");
    }

    protected override IEnumerable<UIWall> GetUIObjects()
    {
      return GetUIMembers();
    }


    public override void OnObjectsModified()
    {
      var modifiedMembers = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);

      if (modifiedMembers.Count > 0)
      {
        VF.Controller.ModifyWalls(modifiedMembers);
      }
      else
      {
        // Reached when no modification pair was collected.
        BaseInspector.MemberMove(mObjects);
      }

      mObjects.ForEach(o => o.ClearTemplates());
      base.OnObjectsModified();
    }

    private ModificationPair<Member>? GetPair(UIWall member)
    {
      return member is not null && member.Template is not null ? new ModificationPair<Member>(member.WrappedMember, member.Template) : null;
    }

    protected override List<IXRARIXPropertyInfo> InspectorItems()
    {
      var items = base.InspectorItems();

      // Totals appear only for two or more walls.
      if (mObjects.Count > 1)
      {
        CalculateTotals();
        items.Add(mTotalLength);
        items.Add(mTotalWeight);
      }

      return items;
    }

    protected override void RefreshInspectorLevelItems()
    {
      // Runs on every refresh, even for a single wall whose totals are not listed.
      CalculateTotals();
      base.RefreshInspectorLevelItems();
    }

    private void CalculateTotals()
    {
      double totalLength = 0;
      double totalWeight = 0;

      foreach (UIWall member in mObjects)
      {
        // Example: walls of length 3 and 5 give 8, which Unit.show formats in the large length
        // unit.
        totalLength += member.WrappedMember.Length;
        // Each weight uses the wall's own material gamma.
        totalWeight += member.WrappedMember.Weight(member.WrappedMember.WallMaterial.Gamma);
      }

      var totalLengthStr = Unit.show(ETUnit.LENGTH_LARGE_UNIT, totalLength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
      this.mTotalLength.UpdateValue(totalLengthStr);
      var totalWeightStr = Unit.show(ETUnit.FORCE_UNIT, totalWeight, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
      this.mTotalWeight.UpdateValue(totalWeightStr);
    }

    public override void ShowDialog(string propertyName)
    {
      if (propertyName == "Material")
      {
        // The first wall's material seeds the dialog; a result that is not Concrete becomes null,
        // and nothing is applied.
        Concrete? mat = MaterialDialog.ShowConcrete(mObjects[0].WrappedMember.WallMaterial) as Concrete;
        if (mat is not null)
        {
          foreach (var member in mObjects)
            member.SetMaterial(mat);
          this.OnObjectsModified();
        }
      }
      // Called for every property name, whether or not a material was chosen.
      base.ShowDialog(propertyName);
    }
  }

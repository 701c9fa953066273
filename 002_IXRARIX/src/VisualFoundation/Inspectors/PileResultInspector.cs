  /*
   * Displays the selected pile results of the result case currently visible through ResultFilter.
   * Any change notification rebuilds the wrappers from the selection. When several results are
   * selected, the property list comes from one combined UIPileResult, and a single row naming all
   * piles replaces the per-pile name.
   */
  using System.Collections.Generic;
  using System.Linq;
  using IXRARIX.UI.Inspector;
  using IXRARIX.VisualFoundation.Management.ViewModels.Results;
  using IXRARIX.VisualFoundation.Management;
  using IXRARIX.VisualFoundation.Data.Results;
  using IXRARIX.VisualFoundation.Data;
  using IXRARIX.Data;

  namespace IXRARIX.VisualFoundation.Inspectors;
  public class PileResultInspector : BaseInspector<UIPileResult>
  {
    public static PileResultInspector? TryConstruct()
    {
      var uiMembers = GetUIPileResults();
      var anyUIMembers = uiMembers.Any();
      return anyUIMembers ? new PileResultInspector(uiMembers) : null;
    }

    private static IEnumerable<UIPileResult> GetUIPileResults()
    {
      ResultCase? resultCase = ResultFilter.Filter.VisibleResultCase;
      // Empty when no project is open or no result case is visible.
      return VF.Controller.IsProjectOpen && resultCase is not null ? resultCase.PileResults.Where(d => d.IsSelected).Select(d => new UIPileResult(d)).ToList() : Enumerable.Empty<UIPileResult>();
    }

    public PileResultInspector(UIPileResult uiPileResult)
      : base(uiPileResult)
    {
      // Empty
    }

    public PileResultInspector(IEnumerable<UIPileResult> uiPileResult)
      : base(uiPileResult)
    {
      // Empty
    }

    protected override IEnumerable<UIPileResult> GetUIObjects()
    {
      return GetUIPileResults();
    }

    public override bool HandleChange(Change changeInfo)
    {
      return ResetObjects();
    }

    protected override List<IXRARIXPropertyInfo> InspectorItems()
    {
      List<IXRARIXPropertyInfo> items = new();
      if (mObjects.Count > 0)
      {
        foreach (UIPileResult resultPile in mObjects)
          resultPile.CategoriesInvalid = OnCategoriesInvalid;

        // One wrapper over all selected results supplies the shared property list.
        var props = new UIPileResult(mObjects, false).BrowsableProperties();
        foreach (IXRARIXPropertyInfo info in props)
        {
          if (info.ID == "PileName" && mObjects.Count > 1)
            continue;
          items.Add(info);
        }

        if (mObjects.Count > 1)
        {
          // Joins names with a comma and space and no trailing separator: piles P1, P2 and P3 give
          // "P1, P2, P3".
          string pileNames = "";
          for (int i = 0; i < mObjects.Count; i++)
          {
            pileNames += mObjects[i].PileName;
            if (i < mObjects.Count - 1)
              pileNames += ", ";
          }

          var wallmembers = new ReadOnlyPropertyInfo("Piles", "Piles", "The currently selected results", "Selected", pileNames);
          // Inserted at index 0 so the combined name row heads the list.
          items.Insert(0, wallmembers);
        }
      }

      return items;
    }
  }

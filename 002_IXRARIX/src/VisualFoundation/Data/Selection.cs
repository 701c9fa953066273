#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;

#endregion


namespace IXRARIX.VisualFoundation.Data
{
  /// <summary>
  /// Each public operation returns a Selection change listing only the objects whose IsSelected
  /// flag actually changed.
  /// </summary>
  public static class Selection
  {
    /// <summary>
    /// Returns a materialized list, so later selection changes do not alter it.
    /// </summary>
    public static IEnumerable<BaseData> SelectedItems(IEnumerable<BaseData> allObjects)
    {
      return allObjects.Where(obj => obj.IsSelected).ToList();
    }

    /// <summary>
    /// Set all data to unselected state. Returns the change log.
    /// </summary>
    /// <param name="allObjects"></param>
    public static Change UnselectAllData(IEnumerable<BaseData> allObjects)
    {
      // Snapshot taken before any change; BuildChange compares it position by position, so this
      // must run first.
      var previous = allObjects.Select(o => o.IsSelected).ToList();
      InternalUnselectAllData(allObjects);

      return BuildChange(previous, allObjects);
    }

    private static void InternalUnselectAllData(IEnumerable<BaseData> allObjects)
    {
      foreach (var item in allObjects)
        if (item.IsSelected == true)
          item.PrivateProjectSelect(BaseData.SelectAction.Unset);
    }

    /// <summary>
    /// Toggle the selection of every object that does not defer its selection. Returns the change log.
    /// </summary>
    /// <param name="allObjects"></param>
    public static Change InvertSelection(IEnumerable<BaseData> allObjects)
    {
      var currentSelection = allObjects.Select(o => o.IsSelected).ToList();
      // Objects that defer selection keep their state, and so never show up in the change.
      foreach (var item in allObjects)
        if (item.DefersSelection == false)
          item.PrivateProjectSelect(BaseData.SelectAction.Toggle);

      return BuildChange(currentSelection, allObjects);
    }

    /// <summary>
    /// Set the selection.
    /// </summary>
    /// <param name="allObjects">All objects in file.</param>
    /// <param name="item">New object to be selected.</param>
    /// <param name="isCtrlKeyDown">Is the control key held down</param>
    /// <param name="isShiftKeyDown">Is the shift key held down</param>
    public static Change ChangeSelection(IEnumerable<BaseData> allObjects, BaseData item, Boolean isCtrlKeyDown, Boolean isShiftKeyDown)
    {
      Debugging.AssertObject(item, "item");
      var currentSelection = allObjects.Select(o => o.IsSelected).ToList();
      // Without Ctrl the pick replaces the selection; with Ctrl the existing selection is kept and
      // the item is toggled instead.
      if (!isCtrlKeyDown)
        InternalUnselectAllData(allObjects);

      SetDataSelection(allObjects, item, isCtrlKeyDown, isShiftKeyDown);

      return BuildChange(currentSelection, allObjects);
    }

    public static Change ChangeSelection(IEnumerable<BaseData> allObjects, IEnumerable<BaseData> itemList, Boolean isCtrlKeyDown)
    {
      Debugging.AssertObject(itemList, "itemList");
      var currentSelection = allObjects.Select(o => o.IsSelected).ToList();
      if (!isCtrlKeyDown)
        InternalUnselectAllData(allObjects);

      // An empty list still clears the selection when Ctrl is up, and the change records that
      // clearing.
      if (itemList.Count() == 0)
        return BuildChange(currentSelection, allObjects);

      SetListSelection(allObjects, itemList, isCtrlKeyDown);

      return BuildChange(currentSelection, allObjects);
    }

    private static void SetListSelection(IEnumerable<BaseData> allObjects, IEnumerable<BaseData> itemList, Boolean isCtrlKeyDown)
    {
      foreach (var item in itemList)
      {
        // Shift is always off here, so each listed item is set or toggled on its own.
        SetDataSelection(allObjects, item, isCtrlKeyDown, false);
      }
    }

    private static void SetDataSelection(IEnumerable<BaseData> allObjects, BaseData item, Boolean isCtrlKeyDown, Boolean isShiftKeyDown)
    {
      var selectAction = BaseData.SelectAction.Set;
      if (isCtrlKeyDown)
        selectAction = BaseData.SelectAction.Toggle;

      if (isShiftKeyDown)
      {
        //
        // Unlike nodes, all the graphic objects for a given member
        // share the same frame. Therefore the "Shift" select all should
        // be restricted to just the associated member.
        //
        var type = item.GetType();
        // Shift picks every visible object of exactly the clicked runtime type, not subclasses,
        // and for members only those sharing its Source.
        IEnumerable<BaseData> selectItems = allObjects.Where(obj => obj.GetType() == type).ToList();
        if (type == typeof(Member))
        {
          var member = item as Member;
          selectItems = selectItems.Where(m => ((Member)m).Source == member.Source).ToList();
        }

        //
        // We should only select items that are visible.
        //
        selectItems = selectItems.Where(obj => obj.IsGraphicsVisible).ToList();

        // With Ctrl and Shift together the toggle is replaced by Set, so a range pick never
        // deselects; without a name prefix only the clicked item is set.
        if (isCtrlKeyDown)
        {
          //
          // Calipers are selected using the format of AA:BB where AA is the caliper number,
          // and BB is the node.  Therefore a single caliper will have a prefix of AA:, but
          // all nodes associated with AA: will select the entire caliper.
          // Note that the point graphic has a different TAG of AA which wouldn't match.
          //
          var nameExistsInPrefix = NameComparer.HasNamePrefix(item.Name, out string prefix);
          if (nameExistsInPrefix)
            selectItems = selectItems.Where(obj => NameComparer.HasSameNamePrefix(obj.Name, prefix))
                                   .ToList();
          else
            selectItems = new BaseData[] { item };
          selectAction = BaseData.SelectAction.Set;
        }

        foreach (var selectItem in selectItems)
          selectItem.PrivateProjectSelect(selectAction);
      }
      else
      {
        item.PrivateProjectSelect(selectAction);
      }
    }

    private static Change BuildChange(List<Boolean> previous, IEnumerable<BaseData> allData)
    {
      var change = new Change(ChangeType.Selection);
      using (var prev = previous.GetEnumerator())
      using (var all = allData.GetEnumerator())
      {
        // Pairs each snapshot flag with the object at the same position, so allData must enumerate
        // in the same order every time; only objects whose flag differs are logged, and extra
        // items on either side are ignored.
        while (prev.MoveNext() && all.MoveNext())
        {
          if (prev.Current != all.Current.IsSelected)
            change.Modify(all.Current);
        }
      }
      return change;
    }
  }
}

#region

using System.Collections.Generic;
using System.Linq;

#endregion

namespace IXRARIX.VisualFoundation.Data;

/// <summary>
///     Class that represents a criteria change
/// </summary>
public class CriteriaChange : Change
{
    private readonly List<ChangedItem> mChanges;

    public CriteriaChange() :
        base(ChangeType.Criteria)
    {
        // The list starts empty, so Contains reports Other until Compare records a difference.
        mChanges = new List<ChangedItem>();
    }

    /// <summary>
    ///     Whether the criteria change contains the given item
    /// </summary>
    /// <param name="item">
    ///     <see cref="ChangedItem" />
    /// </param>
    public bool Contains(ChangedItem item)
    {
        // An empty list means Compare found no difference or was never called; then only Other
        // reports as changed, so callers that check Other still react. Any recorded change makes
        // Other report false.
        return mChanges.Contains(item) || (!mChanges.Any() && item == ChangedItem.Other);
    }

    /// <summary>
    ///     Compares the original Criteria to the template. This will check if any values were changed.
    /// </summary>
    public void Compare(Criteria original, Criteria template)
    {
        // Each call starts over, so items from an earlier comparison never carry into this one.
        mChanges.Clear();

        if (original.VerticalDirection != template.VerticalDirection)
        {
            mChanges.Add(ChangedItem.VerticalDirection);
        }

        if (original.ProjectNotes != template.ProjectNotes)
        {
            mChanges.Add(ChangedItem.ProjectNotes);
        }

        if (original.ApproximateElementCount != template.ApproximateElementCount)
        {
            mChanges.Add(ChangedItem.MeshInformation);
        }

        // A change in both element count and overlap thickness adds MeshInformation twice;
        // Contains still answers the same.
        if (original.OverlapThicknessType != template.OverlapThicknessType)
        {
            mChanges.Add(ChangedItem.MeshInformation);
        }
    }

    #region ChangedItem enum

    /// <summary>
    ///     Enum representing what was changed.
    /// </summary>
    public enum ChangedItem
    {
        VerticalDirection,
        NorthAxis,
        ProjectNotes,
        IgnoreOffsets,
        MeshInformation,
        Other
    }

    #endregion
}

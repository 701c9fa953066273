namespace IXRARIX.VisualFoundation.Controls
{
    public partial class UIReportGroup
    {
        /// <summary>
        /// Sets the group's expanded state after its items were refilled; a group without items
        /// stays closed.
        /// </summary>
        public void RestoreExpandedState(bool expand)
        {
            IsExpanded = expand && mItems.Count > 0;
        }
    }
}

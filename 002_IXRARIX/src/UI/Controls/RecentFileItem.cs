namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// A project file offered on the start screen or in the recent file list.
    /// </summary>
    public class RecentFileItem
    {
        public RecentFileItem(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}

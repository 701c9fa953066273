using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using IXRARIX.UI.Controls;

namespace IXRARIX.UI.Utilities
{
    public static class RecentFileExtensions
    {
        /// <summary>
        /// The example projects shipped in the Examples folder beside the program, by name.
        /// </summary>
        public static ObservableCollection<RecentFileItem> SetupExampleFiles(string extension)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Examples");
            if (!Directory.Exists(folder))
                return new ObservableCollection<RecentFileItem>();
            return new ObservableCollection<RecentFileItem>(Directory.GetFiles(folder, "*" + extension)
                .OrderBy(f => f, StringComparer.CurrentCultureIgnoreCase)
                .Select(f => new RecentFileItem(f)));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using IXRARIX.Data.Preferences;
using IXRARIX.UI.Controls;

namespace IXRARIX.UI.Utilities
{
    public static class RecentFileExtensions
    {
        /// <summary>
        /// The recently used project files, newest first.
        /// </summary>
        public static IEnumerable<RecentFileItem> Items(this HistoryFiles files) => files.Files.Select(f => new RecentFileItem(f)).ToList();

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

using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Data
{
    /// <summary>
    /// One edit of the project as its listeners see it: the objects it added, modified and
    /// removed (in the order recorded), the derived results it threw away, the report tables it
    /// touched, and the error that stopped it (null when it succeeded).
    /// </summary>
    public class Change : IChange
    {
        private readonly List<BaseData> mAdded = new List<BaseData>();
        private readonly List<BaseData> mModified = new List<BaseData>();
        private readonly List<BaseData> mRemoved = new List<BaseData>();
        private readonly List<IReportTable> mTables = new List<IReportTable>();

        public Change(ChangeType type)
        {
            Type = type;
            TrySelectNew = true;
        }

        public Change(ChangeType type, string errorMsg) : this(type)
        {
            ErrorMsg = errorMsg;
        }

        public ChangeType Type { get; }

        public string ErrorMsg { get; set; }

        public bool HasError => ErrorMsg != null;

        /// <summary>
        /// After the change the views select the new objects, unless the edit turned this off.
        /// </summary>
        public bool TrySelectNew { get; set; }

        public bool IsDesignChange { get; set; }

        public bool DeleteStability { get; set; }
        public bool DeleteMesh { get; set; }
        public bool DeleteMemberMesh { get; set; }
        public bool DeleteAreaLoads { get; set; }
        public bool DeleteAnalysisResults { get; set; }
        public bool DeleteUnityChecks { get; set; }

        public IEnumerable<BaseData> Added => mAdded;
        public IEnumerable<BaseData> Modified => mModified;
        public IEnumerable<BaseData> Removed => mRemoved;
        public IEnumerable<BaseData> AddedModifiedOrRemoved => mAdded.Concat(mModified).Concat(mRemoved);

        public bool IncludedDelete => mRemoved.Count > 0;

        public IReadOnlyList<IReportTable> Tables => mTables;

        public void Add(BaseData item) => mAdded.Add(item);
        public void AddRange(IEnumerable<BaseData> items) => mAdded.AddRange(items);
        public void Modify(BaseData item) => mModified.Add(item);
        public void ModifyRange(IEnumerable<BaseData> items) => mModified.AddRange(items);
        public void Remove(BaseData item) => mRemoved.Add(item);
        public void RemoveRange(IEnumerable<BaseData> items) => mRemoved.AddRange(items);

        void IChange.Remove(object item) => Remove((BaseData)item);

        public void AddTable(IReportTable table) => mTables.Add(table);
        public void AddTables(IEnumerable<IReportTable> tables) => mTables.AddRange(tables);

        /// <summary>
        /// Keeps the first entry of each object in each list.
        /// </summary>
        public void ElimiateDuplicates()
        {
            Distinct(mAdded);
            Distinct(mModified);
            Distinct(mRemoved);
        }

        /// <summary>
        /// Leaves each object in one list only: a removed object is neither added nor modified,
        /// and an added one is not also modified.
        /// </summary>
        public void Clean()
        {
            ElimiateDuplicates();
            var removed = new HashSet<BaseData>(mRemoved);
            mAdded.RemoveAll(removed.Contains);
            var added = new HashSet<BaseData>(mAdded);
            mModified.RemoveAll(d => removed.Contains(d) || added.Contains(d));
        }

        private static void Distinct(List<BaseData> list)
        {
            var unique = list.Distinct().ToList();
            list.Clear();
            list.AddRange(unique);
        }
    }
}

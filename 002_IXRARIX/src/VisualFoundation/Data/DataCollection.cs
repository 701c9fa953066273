using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data
{
    public partial class DataCollection<T>
    {
        public DataCollection() : base("collection")
        {
            mData = new List<T>();
        }
    }

    /// <summary>
    /// This is a way to group together generic data in a collection so that perhaps
    /// we don't need to code as much for these types of collections.
    /// </summary>
    public partial class DataCollection<T> : BaseData, IReadOnlyList<T> where T : BaseData, new()
    {
        #region Fields
        readonly List<T> mData;
        private bool _lastWasRemove = false;
        #endregion

        #region Constructor
        public DataCollection(IEnumerable<T> items)
            : this()
        {
            AddRange(items);
        }
        #endregion

        #region Methods
        public override string IsValid()
        {
            foreach (BaseData anItem in mData)
            {
                Debugging.AssertObject(anItem, "items shouldn't be null in DataCollection");
                string result = anItem.IsValid();
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        public override void PrivateProjectAssignment(IBaseData idata)
        {
            DataCollection<T> dataCollection = idata as DataCollection<T>;
            base.PrivateProjectAssignment(dataCollection);
            // Clear first so the old items lose their handlers before the source items are added
            // and subscribed.
            Clear();
            foreach (var someData in dataCollection.mData)
            {
                Add(someData);
            }
        }
        public bool LastWasRemove
        {
            get { return _lastWasRemove; }
            private set { _lastWasRemove = value; }
        }
        /// <summary>
        /// LastWasRemove is cleared on every notification, so it only describes the most recent
        /// one.
        /// </summary>
        protected override void OnReferenceNotification(object sender, DataChangeEventArgs args)
        {
            LastWasRemove = false;
            switch (args.State)
            {
                case DataState.Unchanged:
                    NotifyUnchanged(args);
                    break;
                // A delete request removes the item from this collection and is passed up as a
                // modification of the collection; if the sender was not held here it is passed on
                // as unchanged.
                case DataState.NeedsDelete:
                    // remove the item then forward that we need to be deleted...
                    T item = sender as T;
                    if (item != null && mData.Remove(item))
                    {
                        item.ChangeEvent -= OnReferenceNotification;

                        LastWasRemove = true;
                        NotifyModify(args);
                    }
                    else
                    {
                        NotifyUnchanged(args);
                    }
                    break;
                case DataState.Invalid:
                    NotifyInvalid(args);
                    break;
                case DataState.Modified:
                    NotifyModify(args);
                    break;
                default:
                    Debugging.CheckCondition(false);
                    break;
            }
        }

        #region IReadOnlyList Implementation
        #region Properties
        public int Count
        {
            get { return mData.Count; }
        }
        #endregion

        #region Operations
        public void Add(T dataItem)
        {
            Debugging.AssertObject(dataItem, "dataItem sent to DataCollection.Add");
            dataItem.ChangeEvent += OnReferenceNotification;
            mData.Add(dataItem);
        }

        internal void AddRange(IEnumerable<T> items)
        {
            foreach (var someData in items)
            {
                Add(someData);
            }
        }

        public bool Remove(T dataItem)
        {
            Debugging.AssertObject(dataItem, "dataItem sent to DataCollection.Remove");
            // The handler is removed even when the item is not in the list, so a missing item
            // makes no difference apart from the false return.
            dataItem.ChangeEvent -= OnReferenceNotification;
            return mData.Remove(dataItem);
        }

        public void Clear()
        {
            foreach (T item in mData)
            {
                item.ChangeEvent -= OnReferenceNotification;
            }
            mData.Clear();
        }
        #endregion

        #region List like operations
        public T this[int index]
        {
            get { return mData[index]; }
        }
        #endregion
        #endregion

        #region IReadWrite Implementation
        public override void Write(System.IO.BinaryWriter stream)
        {
            stream.Write(20141006);//version
            base.Write(stream);
            stream.Write((Int32)mData.Count);
            foreach (T dataItem in mData)
            {
                dataItem.Write(stream);
            }
            // Write it twice so we know we're done writing this data
            stream.Write(20141006);
        }

        public override void Read(System.IO.BinaryReader stream, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, "DataCollection of T", 20141006);
            base.Read(stream, project);
            // Clearing before the read lets the same collection be loaded again without keeping or
            // staying subscribed to old items.
            Clear();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                T dataItem = new T();
                dataItem.Read(stream, project);
                dataItem.ChangeEvent += OnReferenceNotification;
                mData.Add(dataItem);
                // Each item is registered with the project right after it is read so later reads
                // can find it by id.
                project.SetObject(dataItem);
            }
            ReadFile.DoubleCheckVersion(stream, version);
        }
        #endregion

        #endregion
    }

    #region IEnumerator implementation
    public partial class DataCollection<T> : IReadOnlyList<T> where T : BaseData, new()
    {
        #region Methods
        #region IReadOnlyList implementation
        /// <summary>
        /// Gets the enumerator, calls mData's enumerator.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return mData.GetEnumerator();
        }

        /// <summary>
        /// Gets the enumerator, calls mData's enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
        #endregion
    }
    #endregion
}

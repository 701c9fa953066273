using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Preferences;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data
{
	/// <summary>
	/// A Note for any element in the structure.
	/// </summary>
	public class StickeyNote : BaseData
	{
		#region Static
		public enum NoteType
		{
			Absolute3D,
			Absolute2D,
			Relative3D,
			Relative2D
		}
		public enum NoteView
		{
			AllViewsNote,
			ModelViewNote,
			ResultViewNote,
			DesignViewNote
		}
		#endregion

		#region Fields
		string mText;
		Point3D mLocation;
		bool mLocationInitialized;
		StructureObject mConnectedObject;
		NoteType mType;
        NoteView mViewType;
        bool mIsHighlighted;
		#endregion

		#region Constructor
		/// <summary>
		/// Notes made by the default constructor count as unplaced until Location is set or the
		/// note is read from a file.
		/// </summary>
		public StickeyNote()
			: base("new note")
		{
			mText = "A Note";
			mLocation = new Point3D();
			mConnectedObject = null;
			mType = NoteType.Absolute2D;
            mIsHighlighted = false;
            mViewType = NoteView.AllViewsNote;
        }

		/// <summary>
		/// Subscribing to the connected object's changes lets the note react when that object is
		/// modified or deleted.
		/// </summary>
		public StickeyNote(string name, string text, Point3D location, StructureObject dataObject, NoteType type, NoteView view)
			: base(name)
		{
			mText = text;
			mLocation = location;
			mConnectedObject = dataObject;
			if (dataObject != null)
			{
				dataObject.ChangeEvent += OnReferenceNotification;
			}
			mType = type;
            mIsHighlighted = false;

            mViewType = view;
            mLocationInitialized = true;
		}

		/// <summary>
		/// The copy attaches its own handler, so the original and the copy each get events from the
		/// shared connected object.
		/// </summary>
		public StickeyNote(StickeyNote note)
			: base(note)
		{
			mType = note.mType;
			mText = note.mText;
			mLocation = new Point3D();
			mLocation.MoveTo(note.mLocation);
			mConnectedObject = note.mConnectedObject;
			if (mConnectedObject != null)
			{
				mConnectedObject.ChangeEvent += OnReferenceNotification;
			}
            mIsHighlighted = note.mIsHighlighted;
            
            mLocationInitialized = note.mLocationInitialized;

            mViewType = note.mViewType;
        }
        #endregion

        #region Properties
        public string Text
		{
			get
			{
				// get rid of newline characters at the end of the string...
				if (!string.IsNullOrEmpty(mText) && mText[mText.Length - 1] == '\n')
					mText = mText.Remove(mText.Length - 1);
				return mText;
			}
			set
			{
				CheckID();
				mText = value;
			}
		}

		public NoteType Type
		{
			get { return mType; }
			set
			{
				CheckID();
				mType = value;
			}
		}

        public NoteView ViewType
        {
            get { return mViewType; }
            set
            {
                CheckID();
                mViewType = value;
            }
        }

        public IPoint3D Location
		{
			get { return mLocation; }
			set
			{
				CheckID();
				// A null location is ignored instead of clearing the point, and the existing point
				// is moved in place so holders of the returned reference see the change.
				if (value != null)
				{
					mLocation.MoveTo(value);
					mLocationInitialized = true;
				}
			}
		}

		public bool LocationHasBeenInitialized
		{
			get { return mLocationInitialized; }
		}

		public StructureObject ConnectedTo
		{
			get { return mConnectedObject; }
			set
			{
				CheckID();
				if (mConnectedObject != null)
				{
					mConnectedObject.ChangeEvent -= OnReferenceNotification;
				}
				mConnectedObject = value;
				if (mConnectedObject != null)
				{
					mConnectedObject.ChangeEvent += OnReferenceNotification;
				}
			}
		}

        public bool IsHighlighted
        {
            get { return mIsHighlighted; }
            set
            {
                mIsHighlighted = value;
            }
        }

        public override bool IsGraphicsVisible
        {
            get { return true; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// A note is valid only when it has at least one character of text.
        /// </summary>
        public override string IsValid()
		{
			if (mText == null || mText.Length < 1)
			{
				return "Invalid text";
			}
			return null;
		}

		public override void PrivateProjectAssignment(IBaseData idata)
		{
			StickeyNote NoteObject = idata as StickeyNote;
			base.PrivateProjectAssignment(NoteObject);
			mType = NoteObject.mType;
			mText = NoteObject.mText;
			mLocation.MoveTo(NoteObject.mLocation);
			// remove ourselves from existing references
			if (mConnectedObject != null)
			{
				mConnectedObject.ChangeEvent -= OnReferenceNotification;
			}
			// Assign ourselves to the new references.
			mConnectedObject = NoteObject.mConnectedObject;
			if (mConnectedObject != null)
			{
				mConnectedObject.ChangeEvent += OnReferenceNotification;
			}
            mIsHighlighted = NoteObject.mIsHighlighted;
            
            mLocationInitialized = NoteObject.mLocationInitialized;

            mViewType = NoteObject.mViewType;
		}
        public override void Write(System.IO.BinaryWriter stream)
        {
            stream.Write((int)20160808);//verion
            base.Write(stream);
            stream.Write(mText);
            stream.Write((UInt16)mType);
            mLocation.Write(stream);
            int id = -1;
            if(mConnectedObject != null)
            {
                id = mConnectedObject.ID;
            }
            stream.Write((int)id);
            // The view type is written after the connected object id so the fields before it keep
            // the same layout as older files, and Read only adds one trailing field for newer
            // versions.
            stream.Write((UInt16)mViewType);//this is after the id so that I wouldn't have to change
            // how we read that.
            stream.Write((int)20160808);//make sure that no one messed with the file
        }

        public override void Read(System.IO.BinaryReader stream, IReadReference project)
        {
            // Files older than this version have no view type after the connected object id, so
            // those notes fall back to showing in all views.
            int version = ReadFile.CheckVersion(stream, "StickeyNote", (int)20160808);
            base.Read(stream, project);
            mText = stream.ReadString();
            mType = (NoteType)stream.ReadUInt16();
            mLocation.Read(stream);
            // An id of zero or below means no connected object, which matches the -1 that Write
            // stores when the note is attached to nothing.
            int id = stream.ReadInt32();
            if (id > 0)
            {
                mConnectedObject = project.FindObjectByID<StructureObject>(id);
            }
            else
            {
                mConnectedObject = null;
            }
            if (mConnectedObject != null)
            {
                mConnectedObject.ChangeEvent += OnReferenceNotification;
            }
            if (version >= 20160808)
            {
                mViewType = (NoteView)stream.ReadUInt16();
            }
            else
            {
                mViewType = NoteView.AllViewsNote;
            }
            
            ReadFile.DoubleCheckVersion(stream, version);
            // A note loaded from a file is always treated as placed, even if it was saved before
            // its location was ever set.
            mLocationInitialized = true;
        }
        #endregion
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
            stream.Write((int)20141006);//version
            base.Write(stream);
            stream.Write((Int32)mData.Count);
            foreach (T dataItem in mData)
            {
                dataItem.Write(stream);
            }
            // Write it twice so we know we're done writing this data
            stream.Write((int)20141006);
        }

        public override void Read(System.IO.BinaryReader stream, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, "DataCollection of T", (int)20141006);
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

    #region Midas options
    public class MeshSettings : BaseData
    {
        #region Fields
        private double mThickness;
        private bool mIncludeSelfWeight;
        private bool mMembraneOnly;
        private bool mOverrideSize;
        private double mMaxElementArea;
        #endregion

        #region Constructor
        public MeshSettings(double thickness) : base("settings")
        {
            mMembraneOnly = false;
            mThickness = thickness;
            mOverrideSize = false;
            // The default max element area is 10 and OverrideSize starts off, so the area only
            // takes effect once that option is turned on.
            mMaxElementArea = 10;
            mIncludeSelfWeight = true;
        }

        public MeshSettings(MeshSettings toCopy) : base(toCopy)
        {
            Copy(toCopy);
        }
        #endregion

        #region Methods
        public override string IsValid()
        {
            // Thickness must be strictly positive, while a max element area of zero is allowed.
            if (mThickness <= 0)
            {
                return "Mesh Thickness must be greater than zero.";
            }
            if (mMaxElementArea < 0)
            {
                return "Element Area cannot be negative.";
            }
            return null;
        }

        public override void PrivateProjectAssignment(IBaseData idata)
        {
            MeshSettings source = idata as MeshSettings;
            base.PrivateProjectAssignment(source);
            Copy(source);
        }

        #region Properties
        public double Thickness
        {
            get { return mThickness; }
            set 
            {
                CheckID();
                mThickness = value; 
            }
        }

        public bool IncludeSelfWeight
        {
        	get { return mIncludeSelfWeight; }
        	set { 
                CheckID();
                mIncludeSelfWeight = value;
            }
        }

        public bool MembraneOnly
        {
            get { return mMembraneOnly; }
            set 
            {
                CheckID();
                mMembraneOnly = value;
            }
        }

        public bool OverrideSize
        {
            get { return mOverrideSize; }
            set 
            { 
                CheckID();
                mOverrideSize = value; 
            }
        }

        public double MaxElementArea
        {
            get { return mMaxElementArea; }
            set 
            {
                CheckID();
                mMaxElementArea = value; 
            }
        }
        #endregion

        #region IReadWrite Implementation
        public override void Write(System.IO.BinaryWriter stream)
        {
            stream.Write((int)20160620);//version
            base.Write(stream);
            stream.Write(mThickness);
            stream.Write(mIncludeSelfWeight);
            stream.Write(mMembraneOnly);
            stream.Write(mOverrideSize);
            stream.Write(mMaxElementArea);
            stream.Write((int)20160620);
        }

        public override void Read(System.IO.BinaryReader stream, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, "MeshSettings", (int)20160620);
            base.Read(stream, project);
            mThickness = stream.ReadDouble();
            // Older files store a material after the thickness; it is read and thrown away to keep
            // the stream in step.
            if(version < 20160620)
            {
                IXRARIX.Data.Materials.MaterialFactory.Read(stream);
            }
            mIncludeSelfWeight = stream.ReadBoolean();
            mMembraneOnly = stream.ReadBoolean();
            mOverrideSize = stream.ReadBoolean();
            mMaxElementArea = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }
        #endregion

        private void Copy(MeshSettings toCopy)
        {
            mMembraneOnly = toCopy.mMembraneOnly;
            mThickness = toCopy.mThickness;
            mOverrideSize = toCopy.mOverrideSize;
            mMaxElementArea = toCopy.mMaxElementArea;
            mIncludeSelfWeight = toCopy.mIncludeSelfWeight;
        }
        #endregion
    }
    #endregion
}

/*
 * Represents a text note that has a name, a 3D position, a placement type and the views it belongs
 * to, and it can be tied to one StructureObject. While it is tied to an object, the note
 * subscribes its OnReferenceNotification handler to that object's ChangeEvent. The constructors,
 * ConnectedTo, PrivateProjectAssignment and Read each wire that subscription. Notes are saved and
 * loaded with a binary layout that is framed by a version marker at its start and its end.
 */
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
		/// <summary>
		/// Write stores this as a UInt16 ordinal, so reordering members changes how saved notes are
		/// read.
		/// </summary>
		public enum NoteType
		{
			Absolute3D,
			Absolute2D,
			Relative3D,
			Relative2D
		}
		/// <summary>
		/// Also saved by ordinal after the connected object's ID; files older than the version
		/// marker default to AllViewsNote on read.
		/// </summary>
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
		/// <summary>
		/// Records whether a position has been set; of the constructors, only the parameterless one
		/// leaves it false.
		/// </summary>
		bool mLocationInitialized;
		StructureObject mConnectedObject;
		NoteType mType;
        NoteView mViewType;
        bool mIsHighlighted;
		#endregion

		#region Constructor
		/// <summary>
		/// Starts with placeholder text, a default point, no connected object and an uninitialized
		/// location.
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
		/// Subscribes to the given object's ChangeEvent right away, and the location passed in
		/// counts as initialized.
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
		/// Gives the copy its own point, moved to the source's position, but shares the same
		/// connected object and adds a second subscription to its ChangeEvent.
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

        /// <summary>
        /// A null value is ignored. Otherwise the note's own point moves to the given position
        /// instead of keeping the caller's object.
        /// </summary>
        public IPoint3D Location
		{
			get { return mLocation; }
			set
			{
				CheckID();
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

		/// <summary>
		/// Unsubscribes from the previous object before subscribing to the new one, so a note never
		/// receives changes from an object it has left.
		/// </summary>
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

        /// <summary>
        /// Unlike the other setters, this one does not call CheckID, and Write does not save this
        /// value.
        /// </summary>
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
        /// Returns null when the note is valid, or a message when the text is null or empty.
        /// </summary>
        public override string IsValid()
		{
			if (mText == null || mText.Length < 1)
			{
				return "Invalid text";
			}
			return null;
		}

		/// <summary>
		/// Expects idata to be a StickeyNote. It copies all the note's state and moves the
		/// ChangeEvent subscription from the old connected object to the new one.
		/// </summary>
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
            // The layout is: marker, base data, text, type as UInt16, location, connected ID, view
            // type as UInt16, marker again. Read consumes it in the same order.
            stream.Write(20160808);//verion
            base.Write(stream);
            stream.Write(mText);
            stream.Write((UInt16)mType);
            mLocation.Write(stream);
            // -1 is written when no object is connected.
            int id = -1;
            if(mConnectedObject != null)
            {
                id = mConnectedObject.ID;
            }
            stream.Write((int)id);
            // The view type follows the ID so that everything before it keeps its older layout.
            stream.Write((UInt16)mViewType);//this is after the id so that I wouldn't have to change
            // how we read that.
            stream.Write(20160808);//make sure that no one messed with the file
        }

        public override void Read(System.IO.BinaryReader stream, IReadReference project)
        {
            // Reads the fields in the order Write stores them; the version returned decides
            // whether a view type is present.
            int version = ReadFile.CheckVersion(stream, "StickeyNote", 20160808);
            base.Read(stream, project);
            mText = stream.ReadString();
            mType = (NoteType)stream.ReadUInt16();
            mLocation.Read(stream);
            int id = stream.ReadInt32();
            // Only positive IDs are looked up, so both -1 and 0 mean no connected object.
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
            // Older files stop before the view type, so AllViewsNote is assumed.
            if (version >= 20160808)
            {
                mViewType = (NoteView)stream.ReadUInt16();
            }
            else
            {
                mViewType = NoteView.AllViewsNote;
            }
            
            ReadFile.DoubleCheckVersion(stream, version);
            // A loaded note always counts as positioned, because the location has just been read
            // from the file.
            mLocationInitialized = true;
        }
        #endregion
    }
}

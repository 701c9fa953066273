/*
 * Holds the lookup state used while reading a saved project: objects registered by integer ID,
 * error and warning logs, and two read-time material settings. ReadProjectID reads an Int32 from
 * the stream and resolves it through the ID dictionary, so an object must be registered with
 * SetObject before any reference to it is read. Type queries match exact runtime types only. Add
 * merges two instances into a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data
{
    public class ReadReference : IReadReference
    {
        private readonly List<string> mErrorMessages;
        private readonly List<string> mWarningMessages; 
        /// <summary>
        /// Keyed by each object's IID.ID.
        /// </summary>
        private readonly Dictionary<int, IID> mObjects;

        public ReadReference() : base()
        {
            mErrorMessages = new List<string>();
            mWarningMessages = new List<string>();
            mObjects = new Dictionary<int, IID>();
        }

		/// <summary>
		/// Used only by Add: this() creates empty logs, and the merged dictionary then replaces the
		/// empty one.
		/// </summary>
		private ReadReference(Dictionary<int, IID> objects) : this()
		{
		    mObjects = objects;
		}

		#region Methods

		public T FindObjectByID<T>(int objectID) where T:class, IID
		{
		    // Throws KeyNotFoundException for an unregistered ID and InvalidCastException when the
		    // stored object is not a T.
		    return (T)mObjects[objectID];
		}

		public IEnumerable<T> ObjectsByType<T>() where T:class, IID
		{
		    var ret = new List<T>();
            foreach (var obj in mObjects.Values)
            {
                // Exact type comparison, so objects of subclasses of T are not returned.
                if(obj.GetType() == typeof(T))
                    ret.Add((T)obj);
            }
		    return ret;
		}

		public T ReadProjectID<T>(BinaryReader stream) where T:class, IID
		{
			var id = stream.ReadInt32();

			return FindObjectByID<T>(id);
		}

	    public IEnumerable<BaseData> GetObjectsByType(Type t)
	    {
	        var ret = new List<BaseData>();
	        // The loop variable is cast to BaseData, so any registered object that is not BaseData
	        // throws InvalidCastException.
	        foreach (BaseData obj in mObjects.Values)
	        {
	            if(obj.GetType() == t)
	                ret.Add(obj);
	        }
	        return ret;

	    }

        public void SetObject(IID obj)
        {
            // Registering the same instance twice is ignored, but a different object with an
            // existing ID makes Add throw ArgumentException.
            if (mObjects.ContainsKey(obj.ID) && ReferenceEquals(mObjects[obj.ID], obj))
                return;

            mObjects.Add(obj.ID, obj);
        }

        public ReadReference Add(ReadReference toAdd)
        {
            // The pairs of both dictionaries are flattened into a new one and neither source
            // changes. An ID present in both makes ToDictionary throw. The result starts with
            // empty logs and unset material properties.
            return new ReadReference(MoreLinq.Enumerate(mObjects, toAdd.mObjects)
                .SelectMany(dict => dict)
                .ToDictionary(p => p.Key, p => p.Value));
        }
		#endregion

		#region Properties

        public Concrete FootingMaterial { get; set; }

        public SlabReinforcement SlabReinforcement { get; set; }

		#endregion

        #region IErrorLog Members

        public void SetError(string errorMsg)
        {
            mErrorMessages.Add(errorMsg);
        }

        public string FirstError
        {
            get
            {
                // Null when no error has been logged.
                if (mErrorMessages.Count > 0)
                    return mErrorMessages[0];
                return null;
            }
        }

        #endregion

        #region IWarningLog Members

        public void SetWarning(string msg)
        {
            mWarningMessages.Add(msg);
        }

        public string FirstWarning
        {
            get
            {
                if (mWarningMessages.Count > 0)
                    return mWarningMessages[0];
                return null;
            }
        }

        #endregion


    }
}

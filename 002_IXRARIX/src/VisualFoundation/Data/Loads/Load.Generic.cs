using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    /// <summary>
    /// A load placed on one model object. The load observes its element, so a change to the
    /// element reaches the load and a deleted element takes its loads with it.
    /// </summary>
    public abstract class Load<T> : Load where T : BaseData
    {
        private T mElement;

        protected Load() : base("new load")
        {
        }

        protected Load(T element) : base("new load")
        {
            Subscribe(element);
        }

        protected Load(Load<T> toCopy) : base(toCopy)
        {
            Subscribe(toCopy.mElement);
        }

        protected Load(Load<T> toCopy, T newElement) : base(toCopy)
        {
            Subscribe(newElement);
        }

        public T Element
        {
            get => mElement;
            set
            {
                CheckID();
                Subscribe(value);
            }
        }

        public override BaseData DataElement => mElement;

        /// <summary>
        /// Scales every value by the factor.
        /// </summary>
        public void Scale(double factor) => Scale(factor, 0);

        /// <summary>
        /// Makes the element the loaded one and observes it; observing the same element again
        /// keeps a single subscription.
        /// </summary>
        protected void Subscribe(T element)
        {
            if (mElement != null)
                mElement.ChangeEvent -= OnReferenceNotification;
            mElement = element;
            if (mElement != null)
            {
                mElement.ChangeEvent -= OnReferenceNotification;
                mElement.ChangeEvent += OnReferenceNotification;
            }
        }

        public override void PrivateProjectAssignment(IBaseData data)
        {
            base.PrivateProjectAssignment(data);
            if (data is Load<T> other && !ReferenceEquals(other.mElement, mElement))
                Subscribe(other.mElement);
        }

        public override void PrivateProjectDelete()
        {
            base.PrivateProjectDelete();
            if (mElement != null)
                mElement.ChangeEvent -= OnReferenceNotification;
        }

        public override void Write(BinaryWriter stream)
        {
            const int version = 20140923;
            stream.Write(version);
            base.Write(stream);
            stream.Write(mElement?.ID ?? -1);
            stream.Write(version);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, "Load<T>", 20140923);
            base.Read(stream, project);
            var id = stream.ReadInt32();
            Subscribe(id < 0 ? null : project.FindObjectByID<T>(id));
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}

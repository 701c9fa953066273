/*
 * Defines the abstract base for loads, each tied to an optional parent LoadCase. Derived loads
 * supply cloning, scaling and the data element they act on, and the overlap check compares those
 * elements. Serialization frames the base data and the parent's ID between two copies of a version
 * number, and Read resolves the parent back into an object through the project reader.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    public abstract class Load : BaseData
    {
        #region Properties

        public LoadCase Parent
        {
            get => mParent;

            set => mParent = value;
        }

        private LoadCase mParent;

        #endregion Properties

        #region Constructors

        protected Load(string name) : base(name)
        {
            mParent = null;
        }

        protected Load(Load load) : base(load)
        {
            mParent = load.mParent;
        }

        #endregion Constructors

        #region Public Methods

        public abstract Load Clone();
        public abstract void Scale(double factor, double increment);
        public abstract BaseData DataElement { get; }

        public virtual bool HasInvalidOverlap(Load other)
        {
            var invalid = false;
            // Two loads clash only when they share a case or either one has no case; two loads on
            // the same element in different cases are allowed.
            if (other != null && other != this &&
                (other.Parent == Parent || Parent == null || other.Parent == null))
                    invalid = other.DataElement == DataElement;
            return invalid;
        }

        #endregion Public Methods

        #region Write and Read

        public override void Write(BinaryWriter stream)
        {
            // The version is written before and after the payload so that Read can check both ends
            // and catch a misaligned stream.
            const int version = 20140923;
            stream.Write(version);
            base.Write(stream);
            stream.Write(mParent.ID);
            stream.Write(version);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, "Load", 20140923);
            base.Read(stream, project);
            // The parent is stored as a project ID and resolved here, so this read must follow
            // base.Read in the same order that Write used.
            mParent = project.ReadProjectID<LoadCase>(stream);
            ReadFile.DoubleCheckVersion(stream, version);
        }

        #endregion Write and Read
    }
}

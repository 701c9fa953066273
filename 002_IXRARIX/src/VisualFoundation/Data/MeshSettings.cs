/*
 * Holds the plate meshing options: thickness, whether self weight is included, membrane-only
 * behaviour, a size override flag and a maximum element area. The constructor sets defaults, and
 * every setter calls CheckID before storing a value. The copy constructor and
 * PrivateProjectAssignment both go through Copy, which sets all five fields directly. Write and
 * Read serialize the base data and the fields between two copies of a version number, and Read
 * also accepts an older layout.
 */
using IXRARIX.Data;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data
{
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
        /// <summary>
        /// Only the thickness comes from the caller; it must be positive to pass IsValid.
        /// </summary>
        public MeshSettings(double thickness) : base("settings")
        {
            mMembraneOnly = false;
            mThickness = thickness;
            mOverrideSize = false;
            // The default maximum element area is 10, with the override flag off.
            mMaxElementArea = 10;
            mIncludeSelfWeight = true;
        }

        public MeshSettings(MeshSettings toCopy) : base(toCopy)
        {
            Copy(toCopy);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks run in order and the first failure is returned; null means valid, and a
        /// MaxElementArea of 0 passes.
        /// </summary>
        public override string IsValid()
        {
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
            // The source is expected to be a MeshSettings so that Copy can take all its fields.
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
            // The same version number is written before and after the fields, and Read checks
            // both.
            stream.Write(20160620);//version
            base.Write(stream);
            stream.Write(mThickness);
            stream.Write(mIncludeSelfWeight);
            stream.Write(mMembraneOnly);
            stream.Write(mOverrideSize);
            stream.Write(mMaxElementArea);
            stream.Write(20160620);
        }

        public override void Read(System.IO.BinaryReader stream, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, "MeshSettings", 20160620);
            base.Read(stream, project);
            mThickness = stream.ReadDouble();
            // Files with an earlier version store a material record after the thickness; it is
            // read and discarded to keep the stream aligned for the fields that follow.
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

        /// <summary>
        /// Sets the fields directly, so it does not go through the CheckID calls in the setters.
        /// </summary>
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

/*
 * A load case that adds to the base LoadCase a load source, a building-code flag, a pattern
 * number, a self-weight setting with per-axis gravity factors, and the values of a load spread
 * over all boundaries. Write and Read must keep the same field order. The stream carries the
 * version number before and after the fields, and Read also consumes and discards the wind-load
 * block and drag flag that lower-version streams hold. The full-boundary fields mirror the case's
 * AllBoundariesLoad area load: SetFullBoundaryLoad edits that load, and each full-boundary getter
 * reloads the values from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    [DebuggerDisplay("{Name}, {LoadSource}, {LoadCount} Loads")]
    public class ServiceCase : LoadCase, IServiceCase
    {
        #region Enum

        public enum SelfWeight
        {
            Exclude,
            VerticalDirection
        }

        #endregion Enum

        #region Fields

        private IXRARIX.Data.Load.LoadSource mLoadSource;
        private bool mIncludeInBuildingCodes;
        private int mLoadPattern;
        private SelfWeight mSelfWeightType;
        private readonly double[] mGravityFactors;
        private bool mIsUserDefined;
        private double mFullBoundaryPressure;
        private double mFullBoundaryMomentX;
        private double mFullBoundaryMomentY;

        #endregion Fields
        #region Constructor

        public ServiceCase()
            : this("new service case", IXRARIX.Data.Load.LoadSource.Dead_Loads, false, true, false)
        {
            // Overrides the Exclude default that the chained constructor sets.
            mSelfWeightType = SelfWeight.VerticalDirection;
        }

        public ServiceCase(string name, IXRARIX.Data.Load.LoadSource source, bool includeInAnalysis, bool includeInBC, bool isUserDefined, SelfWeight selfWeight = SelfWeight.Exclude)
            : base(name, includeInAnalysis)
        {
            mLoadSource = source;
            mIncludeInBuildingCodes = includeInBC;
            mLoadPattern = 0;
            mSelfWeightType = selfWeight;
            // Always three entries, indexed by the Cartesian direction cast to int.
            mGravityFactors = new double[3];
            mIsUserDefined = isUserDefined;
            mFullBoundaryMomentX = 0;
            mFullBoundaryMomentY = 0;
            mFullBoundaryPressure = 0;
        }

        public ServiceCase(ServiceCase toCopy)
            : base(toCopy)
        {
            // The array is readonly, so it must be allocated here. Copy then fills it with values
            // instead of sharing the source's array.
            mGravityFactors = new double[3];
            Copy(toCopy);
        }

        private void Copy(ServiceCase toCopy)
        {
            mLoadSource = toCopy.mLoadSource;
            mIncludeInBuildingCodes = toCopy.mIncludeInBuildingCodes;
            mLoadPattern = toCopy.mLoadPattern;
            mSelfWeightType = toCopy.mSelfWeightType;
            toCopy.mGravityFactors.CopyTo(mGravityFactors, 0);
            mIsUserDefined = toCopy.mIsUserDefined;
            mFullBoundaryMomentX = toCopy.mFullBoundaryMomentX;
            mFullBoundaryMomentY = toCopy.mFullBoundaryMomentY;
            mFullBoundaryPressure = toCopy.mFullBoundaryPressure;
        }

        #endregion Constructor
        #region Functions

        //Version 20160621: Fixed a the orientation vector attribute
        //Version 20160429: Reference Wind has changed
        public override void Write(BinaryWriter stream)
        {
            // Read takes this number first and hands it to DoubleCheckVersion after the last
            // field, so a field added here must be read back at the same position.
            stream.Write(20160621);
            base.Write(stream);
            stream.Write((int)mLoadSource);
            stream.Write(mIncludeInBuildingCodes);
            stream.Write(mLoadPattern);
            // Written as a short to match ReadInt16 in Read.
            stream.Write((short)mSelfWeightType);
            foreach (double d in mGravityFactors)
                stream.Write(d);
            stream.Write(mIsUserDefined);
            stream.Write(mFullBoundaryPressure);
            stream.Write(mFullBoundaryMomentX);
            stream.Write(mFullBoundaryMomentY);

            stream.Write(20160621);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, "ServiceCase", 20160621);//Set to current version now
            base.Read(stream, project);
            project.SetObject(this);
            mLoadSource = (IXRARIX.Data.Load.LoadSource)stream.ReadInt32();
            mIncludeInBuildingCodes = stream.ReadBoolean();
            mLoadPattern = stream.ReadInt32();
            mSelfWeightType = (SelfWeight)stream.ReadInt16();
            for (int i = 0; i < 3; i++)
                mGravityFactors[i] = stream.ReadDouble();
            mIsUserDefined = stream.ReadBoolean();
            // Streams below 20160621 with a wind source carry a wind block after the user flag.
            // ReadWind reads and discards it so the following doubles line up.
            if(version < 20160621 && LoadUtilities.IsWind(mLoadSource))//ServiceCase can no longer do wind
                ReadWind(stream, project);
            // Streams below 20160429 carry one extra boolean, which is skipped.
            if(version < 20160429) //WindLoad is gone
                stream.ReadBoolean();//mDrag
            mFullBoundaryPressure = stream.ReadDouble();
            mFullBoundaryMomentX = stream.ReadDouble();
            mFullBoundaryMomentY = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        /// <summary>
        /// Consumes a wind block field by field without keeping any value. The sequence of reads
        /// decides how many bytes are skipped, so it must match the stored layout exactly.
        /// </summary>
        private static void ReadWind(BinaryReader stream, IReadReference reader)
        {
            int version = ReadFile.CheckVersion(stream, "WindLoad", 20160621);
            stream.ReadInt16();//WindSpeedBasisType -- short
            stream.ReadInt16();//StructureType
            stream.ReadDouble();//Kd
            stream.ReadDouble();//Ke
            stream.ReadInt16();//RiskCategory
            stream.ReadInt16();//ExposureCategoryType
            stream.ReadDouble();//StructureResponseFactor = 1.0;
            stream.ReadBoolean();//DriftControl
            stream.ReadInt16();//WindAngleController
            stream.ReadDouble();//Resiliency factor = 0.0;
            stream.ReadDouble();//XAngle = 0.0;
            stream.ReadDouble();//YAngle = 0.0;
            stream.ReadBoolean();//TornadoWind = false;
            stream.ReadDouble();//ExposureCategoryWindSpeedFactor
            stream.ReadDouble();//OpenBuildingWindFactor = 0.18;
            stream.ReadBoolean();//IPCompatible = false;
            stream.ReadDouble();//LoadFactor = 1;

            ReadFile.DoubleCheckVersion(stream, version);
        }

        #endregion Functions
        #region Properties

        public LoadSource LoadSource
        {
            get { return mLoadSource; }
            set { CheckID(); mLoadSource = value; }
        }

        public bool IncludeInBuildingCodes
        {
            get { return mIncludeInBuildingCodes; }
            set { CheckID(); mIncludeInBuildingCodes = value; }
        }

        public bool IsLoadPattern
        {
            // False for directional sources, since LoadPattern reports 0 for them whatever is
            // stored.
            get { return LoadPattern != 0; }
        }

        public int LoadPattern
        {
            // The stored pattern is kept and shows again if the source becomes non-directional.
            get { return IsDirectional ? 0 : mLoadPattern; }
            set { CheckID(); mLoadPattern = value; }
        }

        public SelfWeight SelfWeightType
        {
            get { return mSelfWeightType; }
            set { CheckID(); mSelfWeightType = value; }
        }

        public bool HasSelfWeight
        {
            get { return mSelfWeightType == SelfWeight.VerticalDirection; }
        }

        public bool IncludeInAnalysis
        {
            get
            {
                // Always false; the setter runs CheckID and then discards the value.
                return false;
            }
            set
            {
                CheckID();
            }
        }

        public bool IsDirectional
        {
            get { return mLoadSource.IsDirectionalSource(); }
        }

        public override bool IsEmpty
        {
            // A case with self weight is not empty even when it has no loads.
            get { return base.IsEmpty && !HasSelfWeight; }
        }

        public virtual string Information
        {
            get
            {
                // For example, a non-directional case with 3 loads, pattern 2 and self weight
                // gives "3 Loads. Pattern = 2. Includes self weight when specified."
                string mInfo = string.Format(LoadCount.ToString() + " Loads.");
                if (this.IsDirectional)
                    mInfo += " Dir. = " + LoadSource.SourceDirectionVector().PrintVector();
                if (IsLoadPattern)
                    mInfo += " Pattern = " + LoadPattern.ToString() + ".";
                if (HasSelfWeight)
                    mInfo += " Includes self weight when specified.";
                return mInfo;
            }
        }

        public bool IsUserDefined
        {
            get { return mIsUserDefined; }
        }

        public string LoadSourceName
        {
            get { return mLoadSource.LoadSourceNameLong(); }
        }

        public bool HasFullBoundaryLoad
        {
            get
            {
                // Refreshes from the loads first, so the result reflects the current
                // AllBoundariesLoad rather than the last values passed to SetFullBoundaryLoad.
                this.UpdateFullBoundaryValues();
                return mFullBoundaryPressure.NotZero() || mFullBoundaryMomentX.NotZero() || mFullBoundaryMomentY.NotZero();
            }
        }

        public double FullBoundaryLoadPressure
        {
            get
            {
                this.UpdateFullBoundaryValues();
                return mFullBoundaryPressure;
            }
        }

        public double FullBoundaryLoadMomentX
        {
            get
            {
                this.UpdateFullBoundaryValues();
                return mFullBoundaryMomentX;
            }
        }

        public double FullBoundaryLoadMomentY
        {
            get
            {
                this.UpdateFullBoundaryValues();
                return mFullBoundaryMomentY;
            }
        }

        #endregion Properties
        #region IServiceCase

        /// <summary>
        /// Stores the values, then acts on the first AllBoundariesLoad. If hasFullLoad is false it
        /// is removed; otherwise it is replaced through ModifyLoad. When none exists, a new load is
        /// added only if its IsValid returns null. The next UpdateFullBoundaryValues overwrites the
        /// stored values from the loads.
        /// </summary>
        public void SetFullBoundaryLoad(bool hasFullLoad, double pressure, double mx, double my, Func<AreaLoad, IEnumerable<IMeshArea>> geometryGenerator, Change change)
        {
            mFullBoundaryPressure = pressure;
            mFullBoundaryMomentX = mx;
            mFullBoundaryMomentY = my;
            AreaLoad fullLoad = null;
            if (hasFullLoad)
            {
                fullLoad = new AreaLoad(pressure, mx, my, geometryGenerator);
                fullLoad.Parent = this;
            }
            var existLoad = AreaLoads.FirstOrDefault(al => al.Type == AreaLoad.AreaLoadType.AllBoundariesLoad);
            if (existLoad != null)
            {
                if (!hasFullLoad)
                    change.Remove(existLoad);
                else
                    this.ModifyLoad(existLoad, fullLoad, change);
            }
            else
            {
                if (hasFullLoad && (fullLoad.IsValid() == null))
                    this.AddLoad(fullLoad, change);
            }

        }

        public void UpdateFullBoundaryValues()
        {
            // Reset first so a case without such a load reports zeros.
            mFullBoundaryMomentX = 0;
            mFullBoundaryMomentY = 0;
            mFullBoundaryPressure = 0;
            var existLoad = AreaLoads.FirstOrDefault(al => al.Type == AreaLoad.AreaLoadType.AllBoundariesLoad);
            if (existLoad != null)
            {
                mFullBoundaryPressure = existLoad.StartPressure;
                mFullBoundaryMomentX = existLoad.Mx;
                mFullBoundaryMomentY = existLoad.My;
            }
        }

        #endregion IServiceCase

        #region IIESLoadCase2 Members

        /// <summary>
        /// The factor is added to the dead load
        /// </summary>
        public void SelfWeightFactor(double factor, Cartesian dir)
        {
            CheckID();
            // Setting any factor also turns self weight on.
            mSelfWeightType = SelfWeight.VerticalDirection;
            mGravityFactors[(int)dir] = factor;
        }

        /// <summary>
        /// The gravity multiplier to keep track of when IncludeSelfWeight is true
        /// Members or plates only
        /// </summary>
        /// <param name="dir">Direction: X, Y or Z</param>
        public double SelfWeightFactor(Cartesian dir, Cartesian vertDirection)
        {
            // Depends only on the self-weight type and on whether dir equals vertDirection: it
            // gives -1 on the vertical axis and 0 otherwise.
            double am = 0;
            switch (mSelfWeightType)
            {
                case SelfWeight.VerticalDirection:
                    am = dir == vertDirection ? -1 : 0;
                    break;

                default:
                    break;
            }
            return am;
        }

        #endregion IIESLoadCase2 Members
        #region ValidationCheck

        public override string IsValid()
        {

            string isValidInfo = base.IsValid();
            // Base failures come first; null means valid at both levels.
            if (isValidInfo != null) return isValidInfo;
            if (mLoadPattern < 0)
                return "Pattern cannot be negative.";
            else
                return null;
        }

        #endregion ValidationCheck
        #region Project Assignment

        public override void PrivateProjectAssignment(IBaseData idata)
        {
            base.PrivateProjectAssignment(idata);
            // idata must be a ServiceCase; otherwise toCopy is null and Copy throws.
            ServiceCase toCopy = idata as ServiceCase;
            Copy(toCopy);
        }

        #endregion Project Assignment
        #region Change Notification Handling

        protected override void Subscribe(BaseData loadCollection)
        {
            loadCollection.ChangeEvent += new EventHandler<DataChangeEventArgs>(OnReferenceNotification);
        }

        protected override void OnReferenceNotification(object sender, DataChangeEventArgs args)
        {
            if (args.State == DataState.Modified)
            {
                // Only Modified notifications are passed on, and only while this case is empty.
                if (IsEmpty) NotifyModify(args);
            }
        }

        #endregion Change Notification Handling
    }
}

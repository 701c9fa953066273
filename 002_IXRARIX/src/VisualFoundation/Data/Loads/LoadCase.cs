using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    /// <summary>
    /// A named set of pier, member and area loads. Each kind is kept in its own collection, which
    /// the case observes; a load deleted with its element leaves its collection by itself.
    /// </summary>
    public abstract class LoadCase : BaseData
    {
        private readonly DataCollection<PierLoad> mPierLoads;
        private readonly DataCollection<MemberLoad> mMemberLoads;
        private readonly DataCollection<AreaLoad> mAreaLoads;
        private bool mIncludeInAnalysis;

        protected LoadCase(string name, bool includeInAnalysis) : base(name)
        {
            mIncludeInAnalysis = includeInAnalysis;
            mPierLoads = new DataCollection<PierLoad>();
            mMemberLoads = new DataCollection<MemberLoad>();
            mAreaLoads = new DataCollection<AreaLoad>();
            SubscribeCollections();
        }

        /// <summary>
        /// The copy lists the same loads.
        /// </summary>
        protected LoadCase(LoadCase toCopy) : base(toCopy)
        {
            mIncludeInAnalysis = toCopy.mIncludeInAnalysis;
            mPierLoads = new DataCollection<PierLoad>(toCopy.mPierLoads);
            mMemberLoads = new DataCollection<MemberLoad>(toCopy.mMemberLoads);
            mAreaLoads = new DataCollection<AreaLoad>(toCopy.mAreaLoads);
            SubscribeCollections();
        }

        private void SubscribeCollections()
        {
            Subscribe(mPierLoads);
            Subscribe(mMemberLoads);
            Subscribe(mAreaLoads);
        }

        protected virtual void Subscribe(BaseData loadCollection)
        {
            loadCollection.ChangeEvent += OnReferenceNotification;
        }

        #region Loads

        public IEnumerable<PierLoad> PierLoads => mPierLoads;

        public IEnumerable<MemberLoad> MemberLoads => mMemberLoads;

        public IEnumerable<AreaLoad> AreaLoads => mAreaLoads;

        public IEnumerable<Load> Loads => mPierLoads.Cast<Load>().Concat(mMemberLoads).Concat(mAreaLoads);

        /// <summary>
        /// Every load as a total force and moment at a point: pier and member loads, and the area
        /// loads through the plate loads generated from them.
        /// </summary>
        public IEnumerable<IResultant> ResultantLoads =>
            mPierLoads.Cast<IResultant>().Concat(mMemberLoads).Concat(mAreaLoads.SelectMany(a => a.GeneratePlateLoads));

        public int LoadCount => mPierLoads.Count + mMemberLoads.Count + mAreaLoads.Count;

        public virtual bool IsEmpty => LoadCount == 0;

        /// <summary>
        /// Loads are added only to a case that belongs to the project.
        /// </summary>
        public bool AcceptsNewLoads => ID != -1;

        public bool ContainsLoad(Load load) => Loads.Contains(load);

        public void AddLoad<T>(T load, Change change) where T : Load
        {
            load.Parent = this;
            change.ErrorMsg = load.IsValid();
            if (change.ErrorMsg != null)
                return;
            if (Loads.Any(l => l.HasInvalidOverlap(load)))
            {
                change.ErrorMsg = "A load of this kind is already on '" + load.DataElement?.Name + "' in " + Name + ".";
                return;
            }
            switch ((Load)load)
            {
                case PierLoad p:
                    mPierLoads.Add(p);
                    break;
                case MemberLoad m:
                    mMemberLoads.Add(m);
                    break;
                case AreaLoad a:
                    mAreaLoads.Add(a);
                    break;
                default:
                    throw new ArgumentException("Unknown load type " + load.GetType().Name);
            }
            change.Add(load);
        }

        public void AddLoads<T>(IEnumerable<T> loads, Change change) where T : Load
        {
            foreach (var load in loads)
            {
                AddLoad(load, change);
                if (change.ErrorMsg != null)
                    return;
            }
        }

        public void ModifyLoad<T>(T original, T template, Change change) where T : Load
        {
            ModifyLoads(ModificationSet.Create(original, template), change);
        }

        /// <summary>
        /// The templates take this case as their parent; overlaps are checked once every load has
        /// its new values.
        /// </summary>
        public void ModifyLoads<T>(ModificationSet<T> loads, Change change) where T : Load
        {
            foreach (var pair in loads)
                pair.Template.Parent = this;
            ManagingCollection.ModifyData(loads, change, Loads.OfType<T>().ToList(), "ModifyLoads", IsValid);
        }

        #endregion

        public override string IsValid()
        {
            var loads = Loads.ToList();
            for (var i = 0; i < loads.Count; i++)
            {
                var msg = loads[i].IsValid();
                if (msg != null)
                    return msg;
                for (var j = i + 1; j < loads.Count; j++)
                {
                    if (loads[i].HasInvalidOverlap(loads[j]))
                        return "Loads '" + loads[i].Name + "' and '" + loads[j].Name + "' in " + Name + " overlap.";
                }
            }
            return null;
        }

        public override void PrivateProjectAssignment(IBaseData data)
        {
            base.PrivateProjectAssignment(data);
            mIncludeInAnalysis = ((LoadCase)data).mIncludeInAnalysis;
        }

        /// <summary>
        /// A load reads its parent case by ID, so the case registers itself before its loads.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            const int version = 20140923;
            stream.Write(version);
            base.Write(stream);
            stream.Write(mIncludeInAnalysis);
            mPierLoads.Write(stream);
            mMemberLoads.Write(stream);
            mAreaLoads.Write(stream);
            stream.Write(version);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, "LoadCase", 20140923);
            base.Read(stream, project);
            project.SetObject(this);
            mIncludeInAnalysis = stream.ReadBoolean();
            mPierLoads.Read(stream, project);
            mMemberLoads.Read(stream, project);
            mAreaLoads.Read(stream, project);
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}

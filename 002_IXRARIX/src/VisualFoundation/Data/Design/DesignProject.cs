/*
 * Keeps the design-side state that sits on top of an analysis Project: design wrappers for grade
 * beams, piles and piers, plus plate designs, punching groups and bearing checks. Design objects
 * are added as the model grows and edited through modification sets. Members, piles and piers are
 * saved in a versioned binary block framed by two version stamps. Results come in through
 * DesignDone or AdoptResults and are routed to the matching design objects by ID. DeleteResults
 * wipes them, and Read calls it so freshly loaded objects carry no checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using IXRARIX.Core;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Plates.Concrete.SlabDesign.Punching;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Design
{

    /// <summary>
    /// acts as a proxy to all the design criteria, you have a design project around analysis model
    /// </summary>
    public class DesignProject : IReadOnlyDesignProject
    {
        /// <summary>
        /// Passed to the version check on read so a bad or mismatched stamp can be reported against
        /// this type.
        /// </summary>
        private const string TypeName = "VADesignProject";
        /// <summary>
        /// Written both before and after the saved collections; Read compares the trailing stamp
        /// against the leading one.
        /// </summary>
        private const int ValidVersionNumber = 20180601;

        private readonly Project mAnalysisProject;
        /// <summary>
        /// Plates are never written or read; this list only ever holds objects built from incoming
        /// results.
        /// </summary>
        private readonly List<DesignPlate> mDesignPlates;
        private readonly DesignMemberCollection mDesignMembers;
        private readonly DesignPileCollection mDesignPiles;
        private readonly DesignPierCollection mDesignPiers;
        /// <summary>
        /// Like the plates, punching groups exist only as results and are rebuilt from scratch
        /// whenever a design is set.
        /// </summary>
        private readonly List<DesignPunchingGroup> mPunchingShearGroups;
        /// <summary>
        /// Replaced as a whole rather than edited, and reset to BearingDesign.Empty instead of null
        /// when results are deleted.
        /// </summary>
        private BearingDesign mBearingChecks;

        /// <summary>
        /// Adds cloning to the managed collections by serializing the collection and reading it
        /// back into a fresh instance of the same concrete type.
        /// </summary>
        abstract class DesignCollection<T> : ManagingCollection<T>
            where T : BaseData, new()
        {
            /// <summary>
            /// Each subclass returns a new empty collection of its own type, so Clone reads into a
            /// collection with the right type name and prefix.
            /// </summary>
            protected abstract DesignCollection<T> New();
            public DesignCollection(string typeName)
                : base(typeName)
            { }
            /// <summary>
            /// Writes every item to an in-memory stream and reads them back into the new
            /// collection, resolving references against the given project rather than this one.
            /// </summary>
            public IReadOnlyList<T> Clone(IReadReference project)
            {
                var result = New();
                using (var stream = new MemoryStream())
                {
                    var writer = new BinaryWriter(stream);
                    Write(writer);
                    // Writing leaves the position at the end; without rewinding, Read would start
                    // at end of stream and find nothing.
                    stream.Seek(0, SeekOrigin.Begin);
                    var reader = new BinaryReader(stream);
                    result.Read(reader, project);
                }
                return result;
            }
        }
        class DesignMemberCollection : DesignCollection<DesignMember>
        {
            public DesignMemberCollection()
                : base("Design Member")
            { }
            protected override string DefaultPrefix
            {
                get { return "DesignMember"; }
            }
            /// <summary>
            /// Returning null reports no conflict, so this check accepts any pair of design
            /// members; the pile and pier collections below do the same.
            /// </summary>
            protected override string Validate(DesignMember a, DesignMember b)
            {
                return null;
            }
            protected override DesignCollection<DesignMember> New()
            {
                return new DesignMemberCollection();
            }
        }
        class DesignPileCollection : DesignCollection<DesignPile>
        {
            public DesignPileCollection()
                : base("Design Pile")
            { }
            protected override string DefaultPrefix
            {
                get { return "DesignPile"; }
            }
            protected override string Validate(DesignPile a, DesignPile b)
            {
                return null;
            }
            protected override DesignCollection<DesignPile> New()
            {
                return new DesignPileCollection();
            }
        }
        class DesignPierCollection : DesignCollection<DesignPier>
        {
            public DesignPierCollection()
                : base("Design Pier")
            { }
            protected override string DefaultPrefix
            {
                get { return "DesignPier"; }
            }
            protected override string Validate(DesignPier a, DesignPier b)
            {
                return null;
            }
            protected override DesignCollection<DesignPier> New()
            {
                return new DesignPierCollection();
            }
        }

        /// <summary>
        /// Starts with every collection empty and bearing checks set to the empty value, so nothing
        /// is null before the first design.
        /// </summary>
        public DesignProject(Project project, Criteria criteria)
        {
            mAnalysisProject = project;
            mDesignPlates = new List<DesignPlate>();
            mDesignMembers = new DesignMemberCollection();
            mDesignPiles = new DesignPileCollection();
            mDesignPiers = new DesignPierCollection();
            mPunchingShearGroups = new List<DesignPunchingGroup>();
            mBearingChecks = BearingDesign.Empty;
        }

        /// <summary>
        /// On an invalid template the error is left on the change and the criteria stay untouched;
        /// otherwise the template's values go into the project's live concrete criteria object,
        /// which is then recorded as modified.
        /// </summary>
        public void ModifyParameters(ConcreteParameters template, Change change)
        {
            Debugging.AssertObject(template, "template sent to ModifyConcreteParameters");

            change.ErrorMsg = template.IsValid();
            if (change.ErrorMsg != null) return;

            // This is the project's own criteria instance, changed in place, not a copy.
            var final = mAnalysisProject.Criteria.ConcreteCriteria;
            final.PrivateProjectAssignment(template);
            change.Modify(final);
        }
        public void AddDesignObjects(IReadonlyModel model, Change change)
        {
            // can only grow
            bool useMetric = mAnalysisProject.Criteria.ConcreteCriteria.UnitWidth == SlabUnitWidth.PerMeter;

            // Each call pairs a model list with its design collection, a way to get the model
            // object back from a design object, and a constructor for new ones.
            AddNewDesignObjects(model.GradeBeams, mDesignMembers, d => d.Member, m => new DesignMember(m), change);
            AddNewDesignObjects(model.Piles, mDesignPiles, p => p.Pile, p => new DesignPile(p, useMetric), change);
            AddNewDesignObjects(model.Piers, mDesignPiers, p => p.Pier, p => new DesignPier(p, useMetric), change);

            // because plates can change their region reference after wiping
            // their design out, no way to recreate
        }
        public void ModifyDesignMembers(ModificationSet<DesignMember> members, Change change)
        {
            mDesignMembers.Modify(members, change);
        }
        public void ModifyDesignPiles(ModificationSet<DesignPile> piles, Change change)
        {
            mDesignPiles.Modify(piles, change);
        }
        public void ModifyDesignPiers(ModificationSet<DesignPier> piers, Change change)
        {
            mDesignPiers.Modify(piers, change);
        }

        /// <summary>
        /// The order members, piles, piers must match the order Read expects.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(ValidVersionNumber);
            mDesignMembers.Write(stream);
            mDesignPiles.Write(stream);
            mDesignPiers.Write(stream);
            stream.Write(ValidVersionNumber);
        }
        public void Read(BinaryReader stream, IReadReference proj)
        {
            // Returns the version stored in the stream, which may be older than the current one.
            int version = ReadFile.CheckVersion(stream, TypeName, ValidVersionNumber);
            // Each collection is read only if the file is new enough to contain it. For example, a
            // file stamped 20180515 loads members and piles but skips piers, while one stamped
            // 20140812 or earlier loads none of the three.
            if (version > 20140812)
            {
                mDesignMembers.Read(stream, proj);
            }
            if (version >= 20180515)
            {
                mDesignPiles.Read(stream, proj);
            }
            if (version >= 20180601)
            {
                mDesignPiers.Read(stream, proj);
            }
            // Confirms the trailing stamp matches the leading one, so a misaligned read is caught
            // here.
            ReadFile.DoubleCheckVersion(stream, version);
            // Clears every check after loading, since results are not saved with the design
            // objects.
            DeleteResults(new Change(ChangeType.Data));
        }

        public IReadOnlyList<DesignMember> CloneMembers(IReadReference project)
        {
            return mDesignMembers.Clone(project);
        }
        public IReadOnlyList<DesignPile> ClonePiles(IReadReference project)
        {
            return mDesignPiles.Clone(project);
        }
        public IReadOnlyList<DesignPier> ClonePiers(IReadReference project)
        {
            return mDesignPiers.Clone(project);
        }

        /// <summary>
        /// piles as well beams
        /// </summary>
        public IEnumerable<DesignPile> DesignPiles
        {
            get { return mDesignPiles; }
        }
        public IEnumerable<DesignPier> DesignPiers
        {
            get { return mDesignPiers; }
        }
        public BearingDesign BearingChecks
        {
            get { return mBearingChecks; }
        }
        /// <summary>
        /// Built on each read, from the model and design settings as they are then.
        /// </summary>
        public PunchingModel PunchingModel => new PunchingModel(mAnalysisProject.Model, DesignPiers, DesignPiles);

        public IReadOnlyList<DesignPunchingGroup> DesignPunchingGroups
        {
            get { return mPunchingShearGroups; }
        }
        public IEnumerable<DesignMember> DesignMembers
        {
            get { return mDesignMembers; }
        }
        public IEnumerable<DesignPlate> DesignPlates
        {
            get { return mDesignPlates; }
        }
        public bool HaveMemberChecks
        {
            // True whenever any design member exists, even if none of them has a Check set yet.
            get { return mDesignMembers.Any(); }
        }
        public bool HavePlateChecks
        {
            get { return mDesignPlates.Any(); }
        }

        /// <summary>
        /// all the potential parent objects for DesignChecks
        /// </summary>
        public IEnumerable<BaseData> AllSelectableObjects
        {
            get
            {
                // Materialized with ToList, so callers get a snapshot of members, plates, piles
                // and piers in that order.
                return mDesignMembers.Concat<BaseData>(mDesignPlates)
                    .Concat(mDesignPiles).Concat(mDesignPiers).ToList();
            }
        }

        /// <summary>
        /// Keeps only factored combinations that at least one kind of design would use, then asks
        /// whether any of them contains the service case.
        /// </summary>
        public bool DependsOn(ServiceCase serviceCase)
        {
            return mAnalysisProject.LoadManager.FactoredCombinations
                .Where(the => UsedForPlates(the) || UsedForBeams(the) || UsedForPiles(the)
                    || UsedForBearing(the) || UsedForPunching(the))
                .Any(the => the.ContainsServiceCase(serviceCase));
        }
        bool UsedForPlates(FactoredCombination combo)
        {
            return CheckPointModel.UseForDesign(combo, mAnalysisProject.Criteria.ConcreteCriteria.UseSeismicOverstrength);
        }
        bool UsedForBeams(FactoredCombination combo)
        {
            // Uses each member's own seismic overstrength flag, so a combination counts if any
            // single member would use it; with no members this is false.
            return mDesignMembers.Any(m => CheckPointModel.UseForDesign(combo, m.ConcreteBeamParams.UseSeismicOverstrength));
        }
        bool UsedForPiles(FactoredCombination combo)
        {
            // A combination counts when its type fits the soil capacity demand level of at least
            // one design pile.
            return mDesignPiles.Any(p => PileDesigner.PileDesignMatches(p.SoilCapacity.DemandLevel, combo.CombinationType));
        }
        bool UsedForBearing(FactoredCombination combo)
        {
            return mAnalysisProject.Criteria.IsUsedForBearing(combo);
        }
        bool UsedForPunching(FactoredCombination combo)
        {
            // Punching counts only when the analysis model has at least one pile, pier or wall,
            // and then only for strength combinations.
            return mAnalysisProject.Piles.Concat<BaseData>(mAnalysisProject.Piers).Concat(mAnalysisProject.Walls).Any()
                && combo.CombinationType == CombinationType.Strength;
        }

        /// <summary>
        /// Plates and punching groups are dropped entirely because they exist only as results;
        /// members, piles and piers keep their objects but lose their Check.
        /// </summary>
        internal void DeleteResults(Change change)
        {
            mDesignPlates.Clear();
            mDesignMembers.ModifyData(p => p.Check = null);
            mDesignPiles.ModifyData(p => p.Check = null);
            mDesignPiers.ModifyData(p => p.Check = null);
            mBearingChecks = BearingDesign.Empty;
            mPunchingShearGroups.Clear();

            change.DeleteUnityChecks = true;
        }
        internal void DesignDone(DesignResult result)
        {
            SetDesign(result);
        }

        /// <summary>
        /// copy design from design project to this design project
        /// </summary>
        internal void AdoptResults(DesignProject other)
        {
            // Results are cleared first so plates or punching groups that are absent from the
            // other project do not linger here.
            DeleteResults(new Change(ChangeType.Data));
            SetDesign(new DesignResult(
                other.mDesignMembers.Select(designMember => designMember.Check),
                other.mDesignPlates.Select(designPlate => designPlate.Check),
                other.mPunchingShearGroups.Select(punch => punch.Check),
                other.mDesignPiles.Select(designPile => designPile.Check),
                other.mDesignPiers.Select(designPier => designPier.Check),
                other.mBearingChecks));
        }

        void SetDesign(DesignResult result)
        {
            // Plates and punching groups are rebuilt from the results, while members, piles and
            // piers are matched to existing objects by ID.
            SetDesign(mDesignPlates, result.MeshResults, MakeDesignPlate);
            SetDesign(mDesignMembers, result.MemberResults, (m, c) => m.Member.ID == c.MemberID, (m, c) => m.Check = c);
            SetDesign(mDesignPiles, result.PileResults, (p, c) => p.Pile.ID == c.PileID, (p, c) => p.Check = c);
            // Pier checks are matched through their MemberID field against the pier's ID.
            SetDesign(mDesignPiers, result.PierResults, (p, c) => p.Pier.ID == c.MemberID, (p, c) => p.Check = c);
            mBearingChecks = result.BearingResults;
            SetDesign(mPunchingShearGroups, result.PunchingResults, MakePunchingGroup);
        }
        /// <summary>
        /// Replaces the list's whole contents with one transformed item per check, in the order the
        /// checks arrive.
        /// </summary>
        static void SetDesign<TCheck, TDesign>(List<TDesign> collection,
            IEnumerable<TCheck> checks, Func<TCheck, TDesign> transform)
        {
            collection.Clear();
            collection.AddRange(checks.Select(check => transform(check)));
        }
        DesignPlate MakeDesignPlate(PlateDesign check)
        {
            // FirstOrDefault yields null when no plate in AllPlates has the check's PlateID, and
            // that null goes into the DesignPlate.
            return new DesignPlate(FindModelPlate(check.PlateID), check);
        }

        private DesignPunchingGroup MakePunchingGroup(PunchingCheck check)
        {
            return new DesignPunchingGroup(check.GroupName, check);
        }

        Plate FindModelPlate(int id)
        {
            return mAnalysisProject.AllPlates.FirstOrDefault(plate => plate.ID == id);
        }

        internal static void AddNewDesignObjects<TModel, TDesign>(IEnumerable<TModel> all,
            ManagingCollection<TDesign> current, Func<TDesign, TModel> getModel, Func<TModel, TDesign> build,
            Change change)
            where TDesign : BaseData, new()
        {
            // Except compares model objects and yields no duplicates, so only models not yet
            // wrapped get a new design object. For example, if the model has beams A, B and C and
            // A is already wrapped, only B and C are added. Design objects whose model has gone
            // are left in place.
            foreach (var model in all.Except(current.Select(getModel)))
            {
                var design = build(model);
                current.Add(design);
                change.Add(design);
            }
        }
        internal static void SetDesign<TData, TCheck>(IEnumerable<TData> dataObjects,
            IEnumerable<TCheck> checks, Func<TData, TCheck, bool> find, Action<TData, TCheck> set)
            where TData : BaseData
        {
            // Null checks are skipped, checks that match no object are dropped, and when several
            // objects match, only the first gets the check.
            foreach (var check in checks.Where(c => c != null))
            {
                var data = dataObjects.FirstOrDefault(d => find(d, check));
                if (data == null) continue;
                data.ModifyData(x => set(x, check));
            }
        }
    }
}

/*
 * Holds one foundation structure: nodes, grade beams, walls, compound walls, piles and piers in
 * their own collections, with areas and vertices delegated to an AreaModel, plus an optional mesh
 * and member meshing results. Edits go through a Change object. Each add method builds a candidate
 * from a template, checks the candidate's own IsValid and then the collection's Validate, and only
 * when both pass stores it and records it in the change. Callers read change.ErrorMsg to learn the
 * outcome. Grade beams and walls are built from point pairs that are first resolved to existing or
 * new nodes. Query methods find the areas at a point to derive slab thickness and reinforcement.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Collections;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public partial class Model : IReadonlyModel
    {

        /// <summary>
        /// Static preferences are shared by every Model. Each is built from a key string, a number
        /// and a default value.
        /// </summary>
        public static readonly StringPreference DefaultAreaNamePrefix = new StringPreference("DefaultAreaNamePrefix", 7, "A");

        public static readonly StringPreference DefaultGradeBeamNamePrefix = new StringPreference("DefaultGradeBeamNamePrefix", 10, "GB");
        public static readonly BoolPreference NameGradeBeamsByOrientation = new BoolPreference("NameGradeBeamsByOrientation", 11, false);

        public static readonly IXRARIX.Data.Preferences.StringPreference DefaultWallNamePrefix = new StringPreference("DefaultWallNamePrefix", 14, "W");
        public static readonly IXRARIX.Data.Preferences.BoolPreference NameWallsByOrientation = new BoolPreference("NameWallsByOrientation", 15, false);

        public static readonly StringPreference DefaultCompoundWallNamePrefix = new StringPreference("DefaultCompoundWallNamePrefix", 8, "CW");

        public static readonly StringPreference DefaultNodeNamePrefix = new StringPreference("DefaultNodeNamePrefix", 13, "N");


        #region Containers

        /// <summary>
        /// These readonly collections are created once in the constructor and never replaced, so
        /// the lists handed out by the public properties stay the same objects for the model's
        /// lifetime.
        /// </summary>
        private readonly NodeCollection mNodes;
        private readonly GradeBeamCollection mGradeBeams;
        private readonly WallCollection mWalls;
        private readonly CompoundWallCollection mCompoundWalls;
        private readonly PileCollection mPiles;
        private readonly PierCollection mPiers;
        private readonly AreaModel mAreaModel;
        /// <summary>
        /// This is a fixed list of the six collections above followed by the area model's
        /// collections, in that order. AllSelectableObjects walks it to gather selectable children.
        /// </summary>
        private readonly IEnumerable<IModelCollection> mAllCollections;

        /// <summary>
        /// mMesh stays null until a mesh is assigned. DeepClone copies it apart from the binary
        /// round trip, and AllSelectableObjects adds its nodes and plates only when it is set.
        /// </summary>
        private MeshData mMesh;
        /// <summary>
        /// DeepClone shares this object by reference. ElementsAt counts its members only when
        /// TaskInfo is present and reports no error.
        /// </summary>
        private MemberMeshResult mMemberMeshingResults;

        // only to pass into children
        private readonly IModelCriteria mCriteria;

        /// <summary>
        /// Starts with empty collections. Nodes, piles, piers and the area model receive the
        /// criteria; the grade beam, wall and compound wall collections do not.
        /// </summary>
        public Model(IModelCriteria criteria)
        {
            // Sends Debugging output to the shared Logger instance each time a model is
            // constructed.
            Debugging.SetCurrentLog(Logger.Instance);
            mNodes = new NodeCollection(criteria);
            mGradeBeams = new GradeBeamCollection();
            mWalls = new WallCollection();
            mCompoundWalls = new CompoundWallCollection();
            mPiles = new PileCollection(criteria);
            mPiers = new PierCollection(criteria);
            mCriteria = criteria;
            mAreaModel = new AreaModel(mCriteria);
            mMesh = null;
            // The order here fixes the order in which AllSelectableObjects returns children:
            // structural collections first, then the area collections appended below.
            var mutableEnumerable = new List<IModelCollection>{mNodes,
                mGradeBeams,
                mWalls,
                mCompoundWalls,
                mPiles,
                mPiers};
            mutableEnumerable.AddRange(mAreaModel.AllCollections);
            mAllCollections = mutableEnumerable;
            mMemberMeshingResults = null;
        }

        /// <summary>
        /// duplicates model, using the entire criteria (not just the states it references)
        /// </summary>
        /// <param name="project"></param>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public Model DeepClone(ReadReference project, IModelCriteria criteria)
        {
            // Copies by writing this model to an in-memory stream and reading it back into a fresh
            // Model built on the given criteria, so the copy gets new collections. The mesh is
            // cloned on its own after the round trip, and member meshing results are passed by
            // reference.
            Model copy = null;
            using (MemoryStream stream = new MemoryStream())
            {
                var br = new BinaryWriter(stream);
                this.Write(br);
                // Rewinds to the start so the reader sees what Write just produced rather than the
                // end of the stream.
                stream.Seek(0, SeekOrigin.Begin);
                var r = new BinaryReader(stream);
                copy = new Model(criteria);
                copy.Read(r, project);
            }
            // Anything Read left in mMesh is discarded, so the copy has a mesh only when this
            // model has one.
            copy.mMesh = null; // explicitly removes mesh
            if (this.mMesh != null)
            {
                MeshData clonedMesh = this.mMesh.DeepClone(project);
                copy.mMesh = clonedMesh;
            }
            // Both models now reference the same result object, so changes made to it through one
            // show in the other.
            copy.mMemberMeshingResults = this.mMemberMeshingResults;
            return copy;
        }

        public IEnumerable<IModelCollection> AllCollections { get { return mAllCollections; } }


        #endregion


        #region Model

        public IXRARIX.Data.Materials.Concrete Concrete
        {
            get { return mAreaModel.Concrete; }
        }


        /// <summary>
        /// Only when the area model accepts the new concrete, returning a null message, are all
        /// areas, grade beams and walls marked modified in the change. On failure the message stays
        /// in change and nothing is marked.
        /// </summary>
        public void ChangeMaterial(IXRARIX.Data.Materials.Concrete newMaterial, Change change)
        {
            change.ErrorMsg = mAreaModel.ChangeMaterial(newMaterial);
            if (change.ErrorMsg == null)
            {
                change.ModifyRange(this.Areas);
                change.ModifyRange(this.GradeBeams);
                change.ModifyRange(this.Walls);
            }
        }


        #endregion

        #region Nodes

        public IReadOnlyList<Node> Nodes
        {
            get { return this.mNodes; }
        }

        // used by UI
        void AddNode(double x, double y, double z, Change change)
        {
            var pt = new Point3D(x, y, z);
            AddNodes(new IPoint3D[] { pt }, change);
        }

        // using param "IEnumerable" allows this to be used in AddGradeBeams(IEnumerable<IPoint3D> members...) to add nodes
        void AddNodes(IEnumerable<IPoint3D> locations, Change change)
        {
            // Stops at the first point whose node fails validation. Nodes added before it stay in
            // the collection and in the change.
            foreach (var pt in locations)
            {
                Node n;
                this.InternalAddNode(pt, change, out n);
                if (change.ErrorMsg != null)
                {
                    break;
                }
            }
        }

        void ModifyNode(Node original, Node template, Change change)
        {
            this.mNodes.Modify(original, template, change);
        }

        /// <summary>
        /// For each move, looks up a node at the target within the nodal tolerance and reconnects
        /// the member end to it if one exists. Otherwise it creates a new node when the current end
        /// node is shared, or moves that node in place when it is not. Validation runs once after
        /// all moves.
        /// </summary>
        public void MoveMembers(IReadOnlyList<MemberMove> moves, Change change)
        {
            foreach (var move in moves)
            {
                var node = mNodes.FirstAt(move.To, mCriteria.NodalTolerance);
                if (node != null) // move so they are both connected to this new node
                {
                    ChangeMemberNode(move.Member, node, move.Start, change);
                }
                else
                { 
                    var toMove = move.Member.GetNode(move.Start);
                    // if nothing else is using this node, just update its location
                    var otherMembers = GradeBeams.Concat(Walls).Where(m => m != move.Member).SelectMany(m => m.Nodes);
                    if (otherMembers.Any(n => n.Is(toMove)))
                    {
                        // node is shared; create a new node
                        //   and reconnect  this member
                        var newNode = new Node(move.To, mNodes.NextName());
                        // The new node goes straight into the collection and the change without
                        // InternalAddNode. The collection-wide IsValid after the loop is what
                        // checks it.
                        mNodes.Add(newNode);
                        change.Add(newNode);
                        ChangeMemberNode(move.Member, newNode, move.Start, change);
                    }
                    else // just move the node
                    {
                        Modify(toMove, change, (n) => n.Point = move.To);
                    }
                }
            }
            // With ??, the first failing collection's message is kept in node, grade beam, wall
            // order. A fully valid model writes null, which replaces any earlier message in
            // change.
            change.ErrorMsg = mNodes.IsValid() ?? mGradeBeams.IsValid() ?? mWalls.IsValid();
        }

        private void ChangeMemberNode(Member member, Node newNode, bool atStart, Change change)
        {
            Modify(member, change, (m) => m.SetNode(atStart, newNode));
        }

        /// <summary>
        /// Turns off the object's ID check while the action runs, turns it back on, and then
        /// records the object as modified in the change.
        /// </summary>
        private void Modify<T>(T data, Change change, System.Action<T> modify) 
            where T: BaseData
        {
            data.PrivateProjectSuppressIDCheck(true);
            modify(data);
            data.PrivateProjectSuppressIDCheck(false);
            change.Modify(data);
        }

        /// <summary>
        /// The name is reserved from NextName before the node is validated.
        /// </summary>
        void InternalAddNode(IPoint3D pt, Change change, out Node newNode)
        {
            var name = mNodes.NextName();
            InternalAddNode(pt, name, change, out newNode);
        }
        /// <summary>
        /// Checks the node on its own first, then against the collection, and stores and records it
        /// only when both pass. When the collection rejects it, newNode is set to null. When the
        /// node's own IsValid fails, newNode still holds the unsaved node.
        /// </summary>
        void InternalAddNode(IPoint3D pt, string name, Change change, out Node newNode)
        {
            Debugging.AssertObject(pt, "bad pt sent to InternalAddNode");
            newNode = new Node(pt, name);
            change.ErrorMsg = newNode.IsValid();
            if (change.ErrorMsg == null)
            {
                change.ErrorMsg = this.mNodes.Validate(newNode);
                if (change.ErrorMsg == null)
                {
                    this.mNodes.Add(newNode);
                    change.Add(newNode);
                }
                else
                {
                    newNode = null;
                }
            }
        }

        /// <summary>
        /// Resolves each point in order to the node found there or a new one, producing one entry
        /// per input point. ToList runs the creation immediately. A repeated point maps to the node
        /// created for its first occurrence, because that node is already in the collection when
        /// Find runs again.
        /// </summary>
        List<Node> FindOrCreateNodes(IEnumerable<IPoint3D> pts, Change change)
        {
            return pts.Select(pt => FindOrCreateNode(pt, change)).ToList();
        }


        /// <summary>
        /// Goes through AddNode and then takes the collection's last node as the one just appended.
        /// If AddNode fails, this returns null with isNew false.
        /// </summary>
        Node FindOrCreateNode(IPoint3D pt, Change change, out bool isNew)
        {
            var n = mNodes.Find(pt);
            isNew = false;
            if (n == null)
            {
                AddNode(pt.X, pt.Y, pt.Z, change);
                if (change.ErrorMsg == null)
                {
                    n = this.mNodes.Last();
                    isNew = true;
                }
            }
            return n;
        }

        /// <summary>
        /// On failure this only asserts. The returned node may then be null, with the message left
        /// in change.
        /// </summary>
        Node FindOrCreateNode(IPoint3D pt, Change change)
        {
            var n = mNodes.Find(pt);
            if (n == null)
            {
                InternalAddNode(pt, change, out n);
                Debugging.AssertCondition(change.ErrorMsg == null && n != null, "failed in FindOrCreateNode");
            }
            return n;
        }

        #endregion


        #region Grade Beams

        public IReadOnlyList<Member> GradeBeams
        {
            get { return mGradeBeams; }
        }



        // used by UI
        public Member NextGradeBeamTemplate
        {
            // When DefaultPersistantProperties is off, or no grade beam exists yet, the template
            // starts from a fresh grade beam with placeholder nodes. Otherwise it copies the last
            // grade beam's properties without nodes. Either way it gets the collection's next
            // name.
            get
            {
                Member Template;
                if (DefaultPersistantProperties.BoolValue == false)
                {
                    Template = PreferenceGradeBeam();
                    Template.Name = mGradeBeams.NextName();
                }
                else
                {
                    Member member = mGradeBeams.LastOrDefault();
                    if (member == null)
                    {
                        Template = PreferenceGradeBeam();
                        Template.Name = mGradeBeams.NextName();
                    }
                    else
                    {
                        Template = Member.BuildFromTemplate(null, null, mGradeBeams.NextName(), member);
                    }
                }
                return Template;
            }
        }

        /// <summary>
        /// The placeholder nodes sit ten units apart along x. NextGradeBeam passes the real nodes
        /// to BuildFromTemplate when it builds an actual beam.
        /// </summary>
        private static Member PreferenceGradeBeam()
        {
            return new Member(MemberSource.GradeBeam)
            {
                Node1 = new Node(0, 0, "TestNode1"),
                Node2 = new Node(10, 0, "TestNode2"),
            };
        }

        public void AddGradeBeam(IPoint3D p1, IPoint3D p2, Member templateMember, Change change)
        {
            AddGradeBeams(new IPoint3D[] { p1, p2 }.Enumerate(), change, templateMember);
        }

        /// <summary>
        /// Consumes the resolved nodes in pairs, because i is advanced inside the body as well as
        /// by the loop. With four points, i=0 makes a beam from nodes 0 and 1, the next pass starts
        /// at i=2 for nodes 2 and 3, and i=4 ends the loop. With three points, the third gets a
        /// node but no beam.
        /// </summary>
        void AddGradeBeams(IEnumerable<IPoint3D> members, Change change, Member templateMember = null)
        {
            var newNodes = FindOrCreateNodes(members, change);
            for (int i = 0; i < newNodes.Count - 1; i++)
            {
                var n1 = newNodes[i];
                // The pre-increment moves i to the second point of the pair, and the loop's own
                // i++ then steps to the first point of the next pair.
                var n2 = newNodes[++i];
                Member beam = NextGradeBeam(n1, n2, templateMember);
                change.ErrorMsg = beam.IsValid();
                if (change.ErrorMsg == null)
                {
                    change.ErrorMsg = mGradeBeams.Validate(beam);
                    if (change.ErrorMsg == null)
                    {
                        mGradeBeams.Add(beam);
                        change.Add(beam);
                    }
                }
                // Stops at the first beam that fails. Beams and nodes added before it remain.
                if (change.ErrorMsg != null)
                {
                    break;
                }
            }
        }

        public void ModifyGradeBeams(ModificationSet<Member> members, Change change)
        {
            mGradeBeams.Modify(members, change);
        }

        /// <summary>
        /// The beam is built with a placeholder name and then renamed by NextName, which receives
        /// the built beam and the vertical direction.
        /// </summary>
        Member NextGradeBeam(Node n1, Node n2, Member templateMember = null)
        {
            templateMember = templateMember ?? NextGradeBeamTemplate;
            var retMember = Member.BuildFromTemplate(n1, n2, "member", templateMember);
            retMember.Name = mGradeBeams.NextName(retMember, mCriteria.VerticalDirection);
            return retMember;
        }




        #endregion

        #region Walls

        public IReadOnlyList<Member> Walls
        {
            get { return mWalls; }
        }

        // For walls because are are extruded, the template member will have default values for loads, rebar, etc.
        public Member NextWallTemplate
        {
            // Follows the same template choice as grade beams. Afterwards the nodes are
            // overwritten with placeholders 19 units apart in every case, including when the
            // template was copied from the last wall.
            get
            {
                Member Template;
                if (DefaultPersistantProperties.BoolValue == false)
                {
                    Template = PreferenceWall();
                    Template.Name = mWalls.NextName();
                }
                else
                {
                    Member member = mWalls.LastOrDefault();
                    if (member == null)
                    {
                        Template = PreferenceWall();
                        Template.Name = mWalls.NextName();
                    }
                    else
                    {
                        Template = Member.BuildFromTemplate(null, null, mWalls.NextName(), member);
                    }
                }
                Template.Node1 = new Node(0, 0, "TestNode1");
                Template.Node2 = new Node(19, 0, "TestNode2");
                return Template;
            }
        }

        private static CompoundWall PreferenceCompoundWall()
        {
            //    CompoundWalls should not use grade beam or wall defaults for wall thickness, width, or height. 
            //        Default those to 60"

            return new CompoundWall(new Point3D(), 60, 60);
        }


        /// <summary>
        /// The two points go through AddWalls, so each point is found or created as a node and
        /// joined by one wall.
        /// </summary>
        public void AddWall(IPoint3D p1, IPoint3D p2, Member templateMember, Change change)
        {
            AddWalls(new IPoint3D[] { p1, p2 }, change, templateMember);
        }

        /// <summary>
        /// The name is computed from the suggestion before the wall is added. The wall first
        /// receives its automatic name, and the suggested one is applied to the last wall only when
        /// the add succeeded.
        /// </summary>
        public void AddWall(IPoint3D p1, IPoint3D p2, string suggestedName, Member templateMember, Change change)
        {
            // first check for name errors so we don't have to go through recovering everything
            string name = mWalls.NextNameFromSuggestion(suggestedName);
            AddWall(p1, p2, templateMember, change);
            if (change.ErrorMsg == null)
            {
                mWalls.Last().Name = name;
            }
        }

        /// <summary>
        /// Uses the same pairing as AddGradeBeams: points 0-1, 2-3 and so on become walls, and an
        /// unpaired last point becomes only a node.
        /// </summary>
        void AddWalls(IEnumerable<IPoint3D> members, Change change, Member templateMember = null)
        {
            var newNodes = FindOrCreateNodes(members, change);
            for (int i = 0; i < newNodes.Count - 1; i++)
            {
                var n1 = newNodes[i];
                var n2 = newNodes[++i];
                Member wall = NextWall(n1, n2, templateMember);
                change.ErrorMsg = wall.IsValid();
                if (change.ErrorMsg == null)
                {
                    change.ErrorMsg = mWalls.Validate(wall);
                    if (change.ErrorMsg == null)
                    {
                        mWalls.Add(wall);
                        change.Add(wall);
                    }
                }
                if (change.ErrorMsg != null)
                {
                    break;
                }
            }
        }

        public void ModifyWall(Member original, Member template, Change change)
        {
            this.mWalls.Modify(original, template, change);
        }

        public void ModifyWalls(ModificationSet<Member> members, Change change)
        {
            mWalls.Modify(members, change);
        }

        Member NextWall(Node n1, Node n2, Member templateMember = null)
        {
            templateMember = templateMember ?? NextWallTemplate;
            var wall = Member.BuildFromTemplate(n1, n2, "member", templateMember);
            wall.Name = mWalls.NextName(wall, mCriteria.VerticalDirection);
            return wall;
        }


        #endregion

        #region Compound Walls

        public IReadOnlyList<CompoundWall> CompoundWalls
        {
            get { return mCompoundWalls; }
        }

        // For CompoundWalls because are are extruded, the template member will have default values for loads, rebar, etc.
        public CompoundWall NextCompoundWallTemplate
        {
            // Uses the same template choice as walls. A copied template is centred on a default
            // point, and the real center is supplied when NextCompoundWall builds from it.
            get
            {
                CompoundWall Template;
                if (DefaultPersistantProperties.BoolValue == false)
                {
                    Template = PreferenceCompoundWall();
                    Template.Name = mCompoundWalls.NextName();
                }
                else
                {
                    CompoundWall member = mCompoundWalls.LastOrDefault();
                    if (member == null)
                    {
                        Template = PreferenceCompoundWall();
                        Template.Name = mCompoundWalls.NextName();
                    }
                    else
                    {
                        // Copies the last compound wall's properties under the collection's next
                        // name.
                        Template = CompoundWall.BuildFromTemplate(new Point3D(), mCompoundWalls.NextName(), member);
                    }
                }
                return Template;
            }
        }

        private static Member PreferenceWall()
        {
            return new Member(MemberSource.Wall);
        }

        public void AddCompoundWall(IPoint3D center, CompoundWall templateMember, Change change)
        {
            AddCompoundWalls(new IPoint3D[] { center }, change, templateMember);
        }

        /// <summary>
        /// Builds a template from a center and a radius, then adds one compound wall at that
        /// center.
        /// </summary>
        public void AddCompoundWall(IPoint3D center, double radius, Change change)
        {
            CompoundWall templateMember = new CompoundWall(center, radius);
            AddCompoundWalls(new IPoint3D[] { center }, change, templateMember);
        }

        /// <summary>
        /// Builds a template from a center, a width and a height, then adds one compound wall at
        /// that center.
        /// </summary>
        public void AddCompoundWall(IPoint3D center, double width, double height, Change change)
        {
            CompoundWall templateMember = new CompoundWall(center, width, height);
            AddCompoundWalls(new IPoint3D[] { center }, change, templateMember);
        }

        /// <summary>
        /// Works like the named AddWall: the suggested name is resolved first and applied to the
        /// last compound wall only when the add succeeds.
        /// </summary>
        public void AddCompoundWall(IPoint3D center, string suggestedName, CompoundWall templateMember, Change change)
        {
            // first check for name errors so we don't have to go through recovering everything
            string name = mCompoundWalls.NextNameFromSuggestion(suggestedName);
            AddCompoundWall(center, templateMember, change);
            if (change.ErrorMsg == null)
            {
                mCompoundWalls.Last().Name = name;
            }
        }

        /// <summary>
        /// Each center becomes one compound wall. Unlike walls, centers are not turned into nodes.
        /// The loop stops at the first failure.
        /// </summary>
        void AddCompoundWalls(IEnumerable<IPoint3D> centers, Change change, CompoundWall templateMember = null)
        {
            for (int i = 0; i < centers.Count(); i++)
            {
                var n1 = centers.ElementAt(i);
                var n2 = NextCompoundWall(n1, templateMember);

                change.ErrorMsg = n2.IsValid();
                if (change.ErrorMsg == null)
                {
                    change.ErrorMsg = mCompoundWalls.Validate(n2);
                    if (change.ErrorMsg == null)
                    {
                        mCompoundWalls.Add(n2);
                        change.Add(n2);
                    }
                }

                if (change.ErrorMsg != null)
                {
                    break;
                }
            }
        }

        public void ModifyCompoundWall(CompoundWall original, CompoundWall template, Change change)
        {
            this.mCompoundWalls.Modify(original, template, change);
        }

        public void ModifyCompoundWalls(ModificationSet<CompoundWall> members, Change change)
        {
            mCompoundWalls.Modify(members, change);
        }

        /// <summary>
        /// The wall is built with a placeholder name, and then NextName names it from the built
        /// wall and the vertical direction.
        /// </summary>
        CompoundWall NextCompoundWall(IPoint3D center, CompoundWall templateMember = null)
        {
            templateMember = templateMember ?? NextCompoundWallTemplate;
            var cw = CompoundWall.BuildFromTemplate(center, "compoundwall", templateMember);
            cw.Name = mCompoundWalls.NextName(cw, mCriteria.VerticalDirection);
            return cw;
        }


        #endregion

        #region Member Meshing Results

        /// <summary>
        /// The setter stores any value, including null. ElementsAt and DeepClone read the stored
        /// result as it is.
        /// </summary>
        public MemberMeshResult MemberMeshResults
        {
            get
            {
                return mMemberMeshingResults;
            }
            set
            {
                this.mMemberMeshingResults = value;
            }
        }
        #endregion

        #region Piles

        public IReadOnlyList<Pile> Piles
        {
            get { return mPiles; }
        }

        // this is called by PileSpecifier in the UI, so we know that p is not at an excluded location
        //     regular dev doesn't know this, and calls AddPile as a helper method elsewhere.
        // We can't just prevent it in AddPile, because it also gets used for brand new piles too.


        public void AddPile(IPoint3D p, Change change, string name = null)
        {
            // An optional name replaces the generated one before any check, so that is the name
            // IsValid and Validate see.
            var template = NextPile(p);
            if (name != null)
            {
                template.Name = name;
            }
            change.ErrorMsg = template.IsValid();
            if (change.ErrorMsg == null)
            {
                change.ErrorMsg = mPiles.Validate(template);
                if (change.ErrorMsg == null)
                {
                    mPiles.Add(template);
                    change.Add(template);
                }
            }
        }

        /// <summary>
        /// Returns the new pile even when validation fails. Callers must check change.ErrorMsg to
        /// know whether it was stored.
        /// </summary>
        Pile AddPile(IPoint3D p, Change change, Pile template)
        {
            var newPile = NextPile(p, template);
            change.ErrorMsg = newPile.IsValid();
            if (change.ErrorMsg == null)
            {
                change.ErrorMsg = mPiles.Validate(newPile);
                if (change.ErrorMsg == null)
                {
                    mPiles.Add(newPile);
                    change.Add(newPile);
                }
            }
            return newPile;
        }

        void ModifyPile(Pile original, Pile template, Change change)
        {
            this.mPiles.Modify(original, template, change);
        }

        public void ModifyPiles(ModificationSet<Pile> piles, Change change)
        {
            mPiles.Modify(piles, change);
        }

        /// <summary>
        /// Each new pile takes the next name from the pile collection.
        /// </summary>
        Pile NextPile(IPoint3D p)
        {
            return new Pile(mPiles.NextName(), p);
        }

        Pile NextPile(IPoint3D p, Pile template)
        {
            return new Pile(mPiles.NextName(), p, template);
        }



        #endregion

        #region Piers

        public IReadOnlyList<Pier> Piers
        {
            get { return mPiers; }
        }

        // this is called by PierSpecifier in the UI, so we know that p is not at an excluded location
        //     regular dev doesn't know this, and calls AddPier as a helper method elsewhere.
        // We can't just prevent it in AddPier, because it also gets used for brand new piers too.

        public void AddPier(IPoint3D p, Change change, string name = null)
        {
            // An optional name replaces the generated one before IsValid and Validate run.
            var template = NextPier(p);
            if (name != null)
            {
                template.Name = name;
            }
            change.ErrorMsg = template.IsValid();
            if (change.ErrorMsg == null)
            {
                change.ErrorMsg = mPiers.Validate(template);
                if (change.ErrorMsg == null)
                {
                    mPiers.Add(template);
                    change.Add(template);
                }
            }
        }

        /// <summary>
        /// Returns the new pier whether or not it was stored. change.ErrorMsg tells which.
        /// </summary>
        public Pier AddPier(IPoint3D p, Change change, Pier template)
        {
            var newPier = NextPier(p, template);
            change.ErrorMsg = newPier.IsValid();
            if (change.ErrorMsg == null)
            {
                change.ErrorMsg = mPiers.Validate(newPier);
                if (change.ErrorMsg == null)
                {
                    mPiers.Add(newPier);
                    change.Add(newPier);
                }
            }
            return newPier;
        }

        void ModifyPier(Pier original, Pier template, Change change)
        {
            this.mPiers.Modify(original, template, change);
        }

        public void ModifyPiers(ModificationSet<Pier> piers, Change change)
        {
            mPiers.Modify(piers, change);
        }

        Pier NextPier(IPoint3D p)
        {
            return new Pier(mPiers.NextName(), p);
        }

        Pier NextPier(IPoint3D p, Pier template)
        {
            return new Pier(mPiers.NextName(), p, template);
        }



        #endregion

        #region Areas
 
        
        /// <summary>
        /// Area editing is handed to the area model, and the same Change is passed through for it
        /// to record into.
        /// </summary>
        internal void AddArea(IEnumerable<IPoint3D> nodes, Change change)
        {
            mAreaModel.AddArea(nodes, change);
        }

        void AddArea(IEnumerable<IPoint3D> nodes, Area template, Change change)
        {
            mAreaModel.AddArea(nodes, template, change);
        }


        void AddArea(
            IPoint3D center,
            IEnumerable<IPoint3D> nodes,
            Area.AreaType type,
            double meshThickness,
            Change change)
        {
            mAreaModel.AddArea(center, nodes, type, meshThickness, change);
        }

        internal void ModifyArea(Area original, Area template, Change change)
        {
            mAreaModel.ModifyArea(original, template, change);
        }

        internal void ModifyAreas(ModificationSet<Area> areas, Change change)
        {
            mAreaModel.ModifyAreas(areas, change);
        }

        internal void ModifyAreaReinforcement(ModificationSet<Area> areas, Change change)
        {
            mAreaModel.ModifyAreaReinforcement(areas, change);
        }

        /// <summary>
        /// Merging is done entirely by the area model, which reports through the given change.
        /// </summary>
        public void MergeAreas(Change change)
        {
            mAreaModel.MergeAreas(change);
        }

        internal void ModifyVertices(ModificationSet<Vertex> verts, Change change)
        {
            mAreaModel.ModifyVertices(verts, change);
        }
        


        #endregion

        #region IReadOnlyModel

        public IReadOnlyList<Area> Areas
        {
            get
            {
                return mAreaModel.Areas;
            }
        }

        public IReadOnlyList<Vertex> Vertices 
        { 
            get
            {
                return mAreaModel.Vertices;
            }
        }




        public Area NextAreaTemplate
        {
            get
            {
                return mAreaModel.NextAreaTemplate;
            }
        }

        public bool HasBoundaryAt(double x, double y)
        {
            return BoundaryAt(x, y) != null;
        }

        /// <summary>
        /// Returns the first matching area in Areas order, or null when none matches.
        /// </summary>
        public Area BoundaryAt(double x, double y)
        {
            return BoundariesAt(x, y).FirstOrDefault();
        }

        public IEnumerable<Area> BoundariesAt(double x, double y)
        {
            // mutiple boundaries can be at this point, so selecting one could be ambiguous
            return this.Areas.Where(q => q.IsInByMesh(x, y));
        }

        public void AddRectangleBoundary(IPoint3D center, double width, double height, Change change)
        {
            mAreaModel.AddRectangleBoundary(center, width, height, change);
        }

        public void AddCircleBoundary(IPoint3D center, double radius, Change change)
        {
            mAreaModel.AddCircleBoundary(center, radius, change);
        }

        public void AddEqualSidePolygonBoundary(IPoint3D center, double radius, int sides, double angle, Change change)
        {
            mAreaModel.AddEqualSidePolygonBoundary(center, radius, sides, angle, change);
        }

        public FoundationBoundary Foundation
        {
            get
            {
                return mAreaModel.Foundation;
            }
        }

        public void ResetFoundation()
        {
            mAreaModel.ResetFoundation();
        }

        /// <summary>
        /// A null point gives an empty list. Areas that pass IsIn with the flag false are all
        /// returned. Only when none pass and the point has Z exactly zero is the test repeated with
        /// the flag true, returning at most one area. Any other point with no first-pass hit gets
        /// an empty list.
        /// </summary>
        public IReadOnlyList<Area> AreasAt(IPoint3D pt)
        {
            if (pt == null)
            {
                return ImmutableList<Area>.Empty;
            }
            
            var areas = this.Areas.Where(q => q.IsIn(pt.X, pt.Y, false)).ToArray();
            if (areas.Any())
            {
                return areas;
            }

            if (pt.Z == 0)
            {
                // model nodes on point, limit to 1 because we don't 
                // currently support adding different thicknesses in 
                // the same mesh region.
                return this.Areas.Where(q => q.IsIn(pt.X, pt.Y, true)).Take(1).ToArray();
            }
            return ImmutableList<Area>.Empty;
        }

        /// <summary>
        /// Returns zero when no area covers the point. Overlapping areas are combined as the
        /// criteria say: for thicknesses 6 and 8, UseSum gives 14, UseLargest gives 8 and
        /// UseSmallest gives 6. Any other enum value throws.
        /// </summary>
        public double Thickness(IPoint3D pt)
        {
            double[] thicknesses = AreasAt(pt).Select(a => a.Thickness).ToArray();
            if (!thicknesses.Any())
            {
                return 0;
            }

            switch(this.mCriteria.OverlapThicknessType)
            {
                case FoundationBoundary.OverlapThickness.UseSum:
                    return thicknesses.Sum();
                case FoundationBoundary.OverlapThickness.UseLargest:
                    return thicknesses.Max();
                case FoundationBoundary.OverlapThickness.UseSmallest:
                    return thicknesses.Min();
                default: throw new IXRARIXException("add a new OverlapThickness?");
            }
        }

        /// <summary>
        /// The point is placed at Z zero, so the Z-zero fallback in AreasAt applies.
        /// </summary>
        public double Thickness(double x, double y)
        {
            return Thickness(new Point3D(x, y, 0));
        }

        /// <summary>
        /// Only the line's midpoint is sampled, so areas that cover other parts of the line are not
        /// considered.
        /// </summary>
        public double Thickness(ILine3D line)
        {
            return this.Thickness(line.MidPoint());
        }

        public double MinD(IPoint3D pt, bool bottomTension)
        {
            // Returns 0 when no area covers the point. Otherwise the thinnest covering area's
            // reinforcement is asked, using the combined thickness at the point, which may differ
            // from that area's own thickness.
            return Reinforcement(pt)?.MinD(Thickness(pt), bottomTension) ?? 0;
        }

        public SlabReinforcement Reinforcement(IPoint3D pt)
        {
            var areas = AreasAt(pt).ToArray();
            if (!areas.Any())
            {
                return null;
            }

            // Takes the reinforcement of the thinnest area covering the point.
            return areas.MinBy(q => q.Thickness).SlabReinforcement;
        }


        /// <summary>
        /// Counts grade beams, walls and plates that report the node as attached. Meshed members
        /// near the node within the nodal tolerance are added only when member meshing results
        /// exist and report no error.
        /// </summary>
        public int ElementsAt(Node n)
        {
            int count = GradeBeams.Count(m => m.HasMemberAttached(n)) +
                Walls.Count(m => m.HasMemberAttached(n)) +
                Plates.Count(m => m.HasMemberAttached(n));
            if (mMemberMeshingResults?.TaskInfo != null && !mMemberMeshingResults.TaskInfo.HasError)
            {
                count += mMemberMeshingResults.MembersAt(n, this.AllMembers, mCriteria.NodalTolerance).Count();
            }
            return count;
        }

        /// <summary>
        /// Builds a new list on every access: children of each collection in mAllCollections order,
        /// then the mesh's data nodes and plates when a mesh is set.
        /// </summary>
        public IEnumerable<StructureObject> AllSelectableObjects
        {
            get
            {
                var ret = new List<StructureObject>();
                ret.AddRange(mAllCollections.SelectMany(m => m.SelectableChildren));
                if (mMesh != null)
                {
                    ret.AddRange(mMesh.DataNodes);
                    ret.AddRange(mMesh.DataPlates);
                }

                return ret;
            }
        }

        /// <summary>
        /// Builds the full selectable list on each call and searches it with default equality.
        /// </summary>
        public bool Contains(BaseData baseData)
        {
            return AllSelectableObjects.Contains(baseData);
        }
        #endregion

        /// <summary>
        /// When true, new grade beam, wall and compound wall templates copy the last existing
        /// object of their kind instead of starting from defaults. It defaults to false.
        /// </summary>
        public static readonly BoolPreference DefaultPersistantProperties = new BoolPreference("PersistantProperties", 6, false);
        private bool mShowImportMessages = false;
    }



}

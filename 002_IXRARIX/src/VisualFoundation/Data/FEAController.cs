/*
 * Builds a finite-element model from the read-only foundation model, runs the analysis, and maps
 * the results back onto the model's plates, grade beams, piles and piers. RunAnalysis clears the
 * shared id maps, calls CreateProject to fill them while adding nodes, piles, piers, members,
 * plates, soil springs, free-node supports and load cases, then calls CreateResults, which reads
 * those maps to turn FEA ids back into model ids. Because the maps are filled only during
 * CreateProject, results can be mapped only after that call on the same instance. Any failure is
 * returned as an AnalysisResult carrying a PipelineError.
 */
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Shapes;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.FEA;
using IXRARIX.FEA.Engine;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results.Engine;
using IXRARIX.FEA.Calculations;
using System.Collections.Immutable;
using Model = IXRARIX.FEA.Model;
using ResultCase = IXRARIX.VisualFoundation.Data.Results.ResultCase;
using PlateResult = IXRARIX.VisualFoundation.Data.Results.PlateResult;
using MemberResult = IXRARIX.VisualFoundation.Data.Results.MemberResult;
using MeshResult = IXRARIX.Core.Engineering.MeshResults.MeshResult;
using DataMaterial = IXRARIX.Data.Materials.Material;

namespace IXRARIX.VisualFoundation.Data
{
    /// <summary>
    /// The instance keeps per-run maps, so one analysis at a time should run through it;
    /// RunAnalysis empties the maps before each run.
    /// </summary>
    public class FEAController
    {
        /// <summary>
        /// Source of nodes, piles, piers, members, plates, thickness and mesh data; only read here.
        /// </summary>
        readonly IReadonlyModel mModel;
        /// <summary>
        /// Cancellation callback handed to the FEA project and to the progress counter.
        /// </summary>
        readonly Action mCheckForCancel;
        /// <summary>
        /// Supplies the factored combinations that become load cases and that BuildStaticCase looks
        /// up again by id.
        /// </summary>
        readonly IReadonlyLoadManager mLoadManager;
        /// <summary>
        /// Supplies the nodal tolerance, concrete E factor, analysis method and vertical direction.
        /// </summary>
        readonly Criteria mModelCriteria;
        /// <summary>
        /// Progress sink; RunAnalysis resets it on success and on every failure path.
        /// </summary>
        readonly TaskProgress mProgress;

        /// <summary>
        /// Tracks the FEA id of the objects in the model.  Keys are fea id of model
        /// </summary>
        readonly Dictionary<int, int> mFEAMap;

        /// <summary>
        /// Tracks individual result cases so we can go from the FEA result ID to 
        /// the model result ID.
        /// </summary>
        readonly Dictionary<int, int[]> mMemberFeaMap;

        /// <summary>
        /// Springs belonging to piles, used in getting results
        /// </summary>
        readonly HashSet<int> mPileSprings;

        /// <summary>
        /// The debug assertions check that no argument is null; the id maps start empty and are
        /// filled by CreateProject.
        /// </summary>
        public FEAController(IReadonlyModel model, IReadonlyLoadManager loadManager, Criteria modelCriteria, TaskProgress progress, Action checkForCancel)
        {
            Debugging.AssertObject(model, "model sent to FEAController");
            Debugging.AssertObject(loadManager, "loadManager sent to FEAController");
            Debugging.AssertObject(modelCriteria, "modelCriteria sent to FEAController");
            Debugging.AssertObject(progress, "progress sent to FEAController");
            Debugging.AssertObject(checkForCancel, "checkForCancel sent to FEAController");

            mModel = model;
            mLoadManager = loadManager;
            mModelCriteria = modelCriteria;
            mProgress = progress;
            mCheckForCancel = checkForCancel;
            mFEAMap = new Dictionary<int, int>();
            mMemberFeaMap = new Dictionary<int, int[]>();
            mPileSprings = new HashSet<int>();
        }

        /// <summary>
        /// Returns either the mapped result cases or an error; FEAStopException keeps its own
        /// message and details, while any other exception becomes a generic message plus the
        /// collected exception messages.
        /// </summary>
        public AnalysisResult RunAnalysis()
        {
            mProgress.StartNew("Finite Element Analysis");

            // CreateProject fills these maps with Dictionary.Add, which throws on a duplicate key,
            // so a second run on the same instance would fail without this clearing.
            mFEAMap.Clear();
            mMemberFeaMap.Clear();
            mPileSprings.Clear();

            try
            {
                var fea = CreateProject();

                fea.PerformTheAnalysis();

                var results = CreateResults(fea);

                mProgress.Reset();

                return new AnalysisResult(results);
            }
            catch (FEAStopException ex)
            {
                mProgress.Reset();

                return new AnalysisResult(new PipelineError(ex.Message, ex.ErrorDetails));
            }
            catch (Exception e)
            {
                mProgress.Reset();
                return new AnalysisResult(new PipelineError("Analysis failed unexpectedly.", IXRARIXException.GetExceptionMessages(e)));
            }
        }

        /// <summary>
        /// Name, Tension, Compression, reverse direction
        /// </summary>
        class SpringBuilder
        {
            /// <summary>
            /// Taken from the first pile when several piles are merged.
            /// </summary>
            public string Name { get; }
            /// <summary>
            /// Model id of the first merged pile; every spring built from this builder maps back to
            /// it.
            /// </summary>
            public int ID { get; }
            /// <summary>
            /// A null value is turned into an infinitely stiff spring by MakeOptional; zero means
            /// no tension stiffness.
            /// </summary>
            public double? Tension { get; }
            public double? Compression { get; }
            /// <summary>
            /// Negation of the direction given to the constructor; used only by the "_HD" spring.
            /// </summary>
            public IVector3D Direction { get; }
            /// <summary>
            /// Holds the direction passed to the constructor unchanged, which the main spring uses.
            /// </summary>
            public IVector3D ReverseDirection { get; }
            
            public SpringBuilder(string name, int id, double? tension, double? compression, IVector3D direction)
            {
                Name = name;
                ID = id;
                Tension = tension;
                Compression = compression;
                ReverseDirection = direction;

                // A GlobalZ input yields the shared MinusGlobalZ vector rather than a new one, so
                // it compares equal to the vector the soil-spring code searches for.
                Direction = (direction != ImmutableVector.GlobalZ) 
                    ? new Vector3D(-direction.X, -direction.Y, -direction.Z)
                    : ImmutableVector.MinusGlobalZ;
            }
        }

        /// <summary>
        /// Folds all piles at one node into one builder: name, id and direction come from the first
        /// pile, and tension and compression stiffnesses are summed. With lifted nullable addition
        /// a null on either side gives null, which later means an infinite spring. Example: a
        /// compression-only pile of 100 and a normal pile of 50 give tension 0 + 50 = 50 and
        /// compression 100 + 50 = 150. Aggregate throws on an empty sequence, so callers pass
        /// non-empty groups.
        /// </summary>
        static SpringBuilder MergeSprings(IEnumerable<Pile> piles) => 
            piles.Select(CreateSpringBuilder).Aggregate((a, b) => 
                new SpringBuilder(a.Name, a.ID, 
                    a.Tension + b.Tension, a.Compression + b.Compression,
                    a.ReverseDirection));

        /// <summary>
        /// A compression-only pile gets zero tension stiffness, a tension-only pile gets zero
        /// compression stiffness, and any other type gets its stiffness on both sides.
        /// </summary>
        static SpringBuilder CreateSpringBuilder(Pile pile)
        {
            var stiffness = pile.Stiffness;

            return new SpringBuilder(pile.Name, pile.ID,
                (pile.CapacityType == PileCapacity.CompressionOnly) ? 0.0 : new double?(stiffness),
                (pile.CapacityType == PileCapacity.TensionOnly) ? 0.0 : new double?(stiffness), 
                pile.DirectionVector);
        }

        /// <summary>
        /// Turns a builder into zero, one or two springs at the node, as described step by step
        /// below.
        /// </summary>
        static IEnumerable<Spring> CreateSpringsOn(SpringBuilder builder, Model.Node node)
        {
            // With neither side set, the piles add no restraint at this node.
            if (!IsValid(builder.Tension, builder.Compression))
            {
                yield break;
            }

            // Unequal non-zero tension and compression need two compression-only springs: the
            // "_HD" one pointing the opposite way carries the tension stiffness, and the main one
            // carries the compression stiffness. Example: tension 50 and compression 150 give both
            // springs.
            if (NeedsHammerhead(builder.Tension, builder.Compression))
            {
                yield return MakeOptional(builder.Name + "_HD", builder.Tension, node, OneWayAction.CompressionOnly, builder.Direction);
                yield return MakeOptional(builder.Name, builder.Compression, node, OneWayAction.CompressionOnly, builder.ReverseDirection);
            }
            else
            {
                // Equal stiffnesses on both sides give one two-way spring; otherwise only one side
                // is set, giving a tension-only or a compression-only spring. Example: tension 0
                // and compression 100 give a single compression-only spring of 100.
                yield return NeedsRegular(builder.Tension, builder.Compression)
                    ? MakeOptional(builder.Name, builder.Tension, node, OneWayAction.Normal, builder.ReverseDirection)
                    : IsSet(builder.Tension) 
                        ? MakeOptional(builder.Name, builder.Tension, node, OneWayAction.TensionOnly, builder.ReverseDirection) 
                        : MakeOptional(builder.Name, builder.Compression, node, OneWayAction.CompressionOnly, builder.ReverseDirection);
            }
        }

        /// <summary>
        /// A missing stiffness builds an infinitely stiff spring instead of using a numeric value.
        /// </summary>
        static Spring MakeOptional(string name, double? k, Model.Node feaNode, OneWayAction action, IVector3D direction)
        {
            if (!k.HasValue)
            {
                return Spring.BuildInfinite(name, feaNode, direction, DOFType.Translation, action);
            }

            return Spring.Build(name, feaNode, direction, DOFType.Translation, action, k.Value);
        }

        /// <summary>
        /// Zero is tested through DoubleUtility, so values within its tolerance of zero count as
        /// unset.
        /// </summary>
        static bool IsSet(double? k)
        {
            return !DoubleUtility.Equals(k, 0.0);
        }

        static bool IsValid(double? tension, double? compression)
        {
            return IsSet(tension) || IsSet(compression);
        }

        /// <summary>
        /// True only when both sides are set and differ according to DoubleUtility.
        /// </summary>
        static bool NeedsHammerhead(double? tension, double? compression)
        {
            return NeedsRegular(tension, compression) && !DoubleUtility.Equals(tension, compression);
        }

        static bool NeedsRegular(double? tension, double? compression)
        {
            return IsSet(tension) && IsSet(compression);
        }

        /// <summary>
        /// Exact equality is checked first, then the angular test with the given tolerance.
        /// </summary>
        static bool SameDirection(IVector3D a, IVector3D b)
        {
            return a == b || a.IsSameDirection(b, 0.034906585);
        }

        /// <summary>
        /// The pier's top lies the pier length above its bottom point, along +Z.
        /// </summary>
        private IPoint3D PierTop(Pier pier) => PierBottom(pier).WithAdd(0, 0, pier.Length);

        /// <summary>
        /// The bottom point is the pier location raised by half the thickness the model reports for
        /// that pier.
        /// </summary>
        IPoint3D PierBottom(Pier pier) =>
            pier.WithAdd(0, 0, mModel.Thickness(pier) / 2);

        /// <summary>
        /// Scales E by efactor and unit weight by gammaFactor; a gammaFactor of 0 gives a member
        /// that adds no self weight.
        /// </summary>
        public static Model.Material FEAMaterial(DataMaterial material, double efactor, double gammaFactor)
        {
            return new Model.Material(material.ShortName, efactor * material.E, material.Nu, material.Alpha, gammaFactor * material.Gamma, null);
        }

        /// <summary>
        /// Creates the fea body of the model
        /// </summary>
        public StructuralProject CreateProject()
        {
            // Build order matters: model nodes first, then piles on those nodes, then piers and
            // members, which may add nodes, then plates, springs, supports and load cases.
            mProgress.ReportProgress("Creating FEA Model", 0.0);

            var feaProject = new StructuralProject(CreateCriteria(), StructureType.SpaceFrame, mProgress, mCheckForCancel, false, OneWayAction.CompressionOnly);
            var counter = new Counter(mProgress, mCheckForCancel);

            // Restarts the counter with a label and the collection size; Count() enumerates the
            // collection once.
            Action<string, IEnumerable<BaseData>> reset = (n, c) =>
                counter.Reset(("Creating FEA Model - Adding " + n), c.Count());

            // The same support flags are passed to the ToFEA call of every model node.
            const SupportDOFs dofs = SupportDOFs.None | SupportDOFs.DX | SupportDOFs.DY | SupportDOFs.RZ;

            reset("Node", mModel.AllNodes);
            var nodeMap = new Dictionary<Structure.Node, Model.Node>();
            foreach (var imNode in mModel.AllNodes)
            {
                counter.CheckIn();
                var feaNode = imNode.ToFEA(dofs);
                feaProject.theModel.Add(feaNode);
                // Maps FEA node id to model node id; nodeMap keeps the object pairing that plates
                // and soil springs use.
                mFEAMap.Add(feaNode.ID, imNode.ID);
                nodeMap.Add(imNode, feaNode);
            }

            reset("Pile", mModel.Piles);
            // At this point only model nodes exist, so piles can attach only to model nodes.
            AddPiles(feaProject.theModel, counter.CheckIn);

            // Returns the first FEA node within the nodal tolerance of the point, or null.
            Model.Node FindNode(IPoint3D point) => feaProject.theModel.Nodes.FirstAt(point, mModelCriteria.NodalTolerance);

            Model.Node ClosestNode(IPoint3D point) => feaProject.theModel.Nodes.Closest(point);

            // Adds a new node named after the point; it is not tied to any model node in mFEAMap.
            Model.Node CreateNode(IPoint3D point)
            {
                var node = new Model.Node("fea_" + point, point, false);
                feaProject.theModel.Add(node);
                return node;
            }

            // Reuses a node within tolerance before creating one, so members meeting at a point
            // share one FEA node.
            Model.Node NodeAt(IPoint3D point) => FindNode(point) ?? CreateNode(point);

            // Models a pier as a lower segment "1" from the nearest existing node to a new node at
            // PierBottom, and, when the pier has length, an upper segment "2" from there to a new
            // node at PierTop. The lower segment never carries self weight; the upper one does
            // only when NeedSelfWeight is set. mMemberFeaMap keeps the ids in that order, and
            // MapPierResults relies on it.
            void CreateFEAPier(Pier pier)
            {
                var top = ClosestNode(pier);
                var bottom = CreateNode(PierBottom(pier));
                var section = pier.BuildSection();
                // When Iy exceeds Ix the section is turned a quarter turn, and the pier's own
                // Theta is added on top.
                var rotated = section is ICrossSectionProperties properties && properties.Iy > properties.Ix;
                var beta = (rotated ? Math.PI / 2 : 0.0) + pier.Theta;
                // Without a torsion constant from the section, a solid circle of diameter twice
                // the radius is used.
                var torsion = section.J ?? CircleShape.CalcJ(pier.Radius * 2);
                var shape = new MemberShape(section.Area, section.I1, section.I2, torsion, section.Cw, section.S2Plus, section.S2Minus, section.S1Plus, section.S1Minus, 0, 0, null);

                var lower = PierMember("1", top, bottom, false);
                feaProject.theModel.Add(lower);
                var ids = new List<int> { lower.ID };

                // A pier of zero or negative length gets only the lower segment, so it later
                // yields no pier result.
                if (pier.Length > 0)
                {
                    var end = CreateNode(PierTop(pier));
                    var upper = PierMember("2", bottom, end, pier.NeedSelfWeight);
                    feaProject.theModel.Add(upper);
                    ids.Add(upper.ID);
                }

                mMemberFeaMap.Add(pier.ID, ids.ToArray());

                Model.Member PierMember(string suffix, Model.Node n1, Model.Node n2, bool selfWeight) =>
                    new Model.Member(pier.Name + "-" + suffix, n1, n2, FEAMaterial(pier.Material, 1, selfWeight ? 1 : 0), shape,
                        EndReleases.None, OneWayAction.Normal, beta, 0, 0, 1, 1, 1, 1, 1, SemiRigidSet.None, null);
            }


            reset("Pier", mModel.Piers);
            foreach (var imPier in mModel.Piers)
            {
                counter.CheckIn();
                CreateFEAPier(imPier);
            }

            reset("Member", mModel.AllMembers);
            foreach (var imm in mModel.AllMembers)
            {
                counter.CheckIn();
                // A member with no mesh entry is passed an empty list of positions to ToFEA.
                var mesh = Enumerable.Empty<double>();
                if (mModel.MemberMeshResults != null && mModel.MemberMeshResults.Results(imm.ID) != null)
                {
                    mesh = mModel.MemberMeshResults.Results(imm.ID);
                }

                // NodeAt lets member ends snap to existing nodes or create them; thickness is
                // looked up for this member and concrete stiffness is scaled by the criteria
                // factor.
                var feaMembers = imm.ToFEA(NodeAt, mesh, mModel.Thickness(imm), mModel.Concrete, mModelCriteria.ConcreteEFactor);
                // When a member is split into several FEA members, the suffixes _0, _1 and so on
                // tell their ProductIDs apart.
                if (feaMembers.Count() > 1)
                {
                    var c = 0;

                    foreach (var f in feaMembers)
                    {
                        f.ProductID = f.ProductID + "_" + c;
                        c++;
                    }
                }

                foreach (var feaMember in feaMembers)
                {
                    feaProject.theModel.Add(feaMember);
                }

                // Stores every FEA segment id in order under the model member id; loads and
                // results are later resolved through this list.
                mMemberFeaMap.Add(imm.ID, feaMembers.Select(m => m.ID).ToArray());
            }

            reset("Plate", mModel.Plates);
            var plateMap = new Dictionary<int, Model.Plate>();
            foreach (var imPlate in mModel.Plates)
            {
                counter.CheckIn();
                // Plates reference model nodes only, so nodeMap must hold each referenced node, or
                // the lookup throws.
                var nodeCount = imPlate.IsATriangle ? 3 : 4;
                var nodes = new Model.Node[nodeCount];
                for (var i = 0; i < nodeCount; i++)
                {
                    nodes[i] = nodeMap[imPlate.ReferencedNode(i)];
                }

                var feaPlate = imPlate.ToFEA(nodes, mModelCriteria.ConcreteEFactor);
                feaProject.theModel.Add(feaPlate);
                // mFEAMap maps the FEA plate id back to the model plate; plateMap goes the other
                // way for area loads.
                mFEAMap.Add(feaPlate.ID, imPlate.ID);
                plateMap.Add(imPlate.ID, feaPlate);
            }

            // soil springs
            reset("Soil Springs", mModel.Plates);
            foreach (var plate in mModel.Plates)
            {
                counter.CheckIn();
                var areas = new double[4];
                // The cast requires every plate to be a MeshedPlate; any other type throws
                // InvalidCastException.
                var plateModulus = ((MeshedPlate)plate).SubgradeModulus;

                // Fills areas with each corner's tributary area; stiffness at a corner is that
                // area times the subgrade modulus. Example: an area of 2 with modulus 100 adds
                // 200, and a neighbouring plate's share at the same node is summed by
                // AddSoilSpringAt.
                AnalysisPlate.CalculateTributaryAreas(plate.CornerPoints, out areas, plate.Name);

                AddSoilSpringAt(nodeMap[plate.ReferencedNode(0)], (areas[0] * plateModulus), feaProject);
                AddSoilSpringAt(nodeMap[plate.ReferencedNode(1)], (areas[1] * plateModulus), feaProject);
                AddSoilSpringAt(nodeMap[plate.ReferencedNode(2)], (areas[2] * plateModulus), feaProject);

                if (!plate.IsATriangle)
                {
                    AddSoilSpringAt(nodeMap[plate.ReferencedNode(3)], (areas[3] * plateModulus), feaProject);
                }
            }

            foreach (var member in mModel.AllMembers)
            {
                // Extra subgrade along a member is split half to each end of every FEA segment.
                // Example: width 2, increment 10 and segment length 3 add 2·10·3/2 = 30 at each
                // end.
                if (member.ModifySubgrade && DoubleUtility.NotZero(member.SubgradeIncrement))
                {
                    foreach (var feaID in mMemberFeaMap[member.ID])
                    {
                        var feaMember = feaProject.theModel.FindMember(feaID);

                        if (feaMember == null)
                        {
                            // Segment ids that no longer resolve to a member are skipped.
                            continue;
                        }

                        var springForce = member.Width * member.SubgradeIncrement * feaMember.Length / 2;

                        var rebarStart = feaMember.Node1;
                        AddSoilSpringAt(rebarStart, springForce, feaProject);

                        var rebarEnd = feaMember.Node2;
                        AddSoilSpringAt(rebarEnd, springForce, feaProject);
                    }
                }
            }

            var results = feaProject.theModel;

            // Collects every node used by a plate, a member end or a spring.
            var nodesWithPlates = from p in results.Plates from n in p.Nodes select n;

            var nodesWithMembers = from m in results.Members from n in MoreLinq.Enumerate(m.Node1, m.Node2) select n;

            var nodesWithSprings = from s in results.Springs select s.Node;
           
            var nodesWithLoads = nodesWithPlates.Concat(nodesWithMembers).Concat(nodesWithSprings);

            // A node attached to nothing has no stiffness of its own, so it is fully fixed to keep
            // it out of the solution.
            foreach (var node in results.Nodes.Except(nodesWithLoads))
            {
                node.AddSupport(SupportDOFs.Fixed);
            }

            // assign loads
            reset("Load Combination", mLoadManager.FactoredCombinations);
            foreach (var loadCombination in mLoadManager.FactoredCombinations)
            {
                // Combinations not marked for analysis produce no load case and so no result case.
                if (!loadCombination.IncludeInAnalysis)
                {
                    continue;
                }

                var loadCase = CreateLoadCase(feaProject, loadCombination, plateMap, mMemberFeaMap);
                counter.CheckIn();
                feaProject.Add(loadCase);
                // Maps the FEA load case id to the combination id; BuildStaticCase uses this to
                // find the combination behind each result.
                mFEAMap.Add(loadCase.ID, loadCombination.ID);
            }

            return feaProject;
        }

        /// <summary>
        /// Merges soil stiffness into one compression-only spring per node pointing along -Z; a
        /// null node is ignored.
        /// </summary>
        void AddSoilSpringAt(Model.Node node, double stiffness, StructuralProject feaProject)
        {
            if (node == null)
            {
                return;
            }

            // Matches by node object and -Z translation, so a pile spring with that direction at
            // the node is also found and changed.
            var existing = feaProject.theModel.Springs.FirstOrDefault(s =>
                ReferenceEquals(s.Node, node) && s.Type == DOFType.Translation && SameDirection(s.Direction, ImmutableVector.MinusGlobalZ));

            if (existing != null)
            {
                // Infinitely stiff springs are left unchanged.
                if (!existing.InfinitelyStiff)
                {
                    var total = existing.Stiffness + stiffness;
                    // A total of zero or less is held at 1e-05 rather than removed. Example: an
                    // existing 200 plus -250 gives -50, so the stiffness becomes 1e-05.
                    if (total > 0)
                    {
                        existing.UpdateStiffness(total);
                        return;
                    }

                    existing.UpdateStiffness(1e-05);
                }
            }
            else if (stiffness > 0)
            {
                // A new spring is added only for positive stiffness, so zero or negative amounts
                // never create a spring.
                feaProject.theModel.Add(Spring.Build("Soil@" + node.ID, node, ImmutableVector.MinusGlobalZ, DOFType.Translation, OneWayAction.CompressionOnly, stiffness));
            }
        }

        void AddPiles(StructuralModel feaModel, Action checkIn)
        {
            // Sentinel key for piles with no FEA node in tolerance; it is never added to the
            // model.
            var missing = new Model.Node("Missing", Point3D.Origin, false);

            Dictionary<Model.Node, List<Pile>> PilesByNode(IEnumerable<Model.Node> nodes) =>
                mModel.Piles
                    .GroupBy(pile => nodes.FirstAt(pile, mModelCriteria.NodalTolerance) ?? missing)
                    .ToDictionary(group => group.Key, group => group.ToList());

            // Each group holds all piles at one node and becomes one merged set of springs; the
            // counter checks in once per group.
            foreach (var pair in PilesByNode(feaModel.Nodes))
            {
                checkIn();

                if (!pair.Value.Any())
                {
                    continue;
                }

                // Any pile without a node stops the analysis with the names of every such pile.
                if (ReferenceEquals(pair.Key, missing))
                {
                    var names = string.Join(", ", pair.Value.Select(p => p.Name));
                    throw new FEAStopException("Unable to create FEA pile(s) for: '" + names + "'.\nLook for misaligned objects (e.g. columns, walls, or grade beams) near these locations.", ETTaskError.BAD_MODEL);
                }

                var builder = MergeSprings(pair.Value);
                foreach (var spring in CreateSpringsOn(builder, pair.Key))
                {
                    feaModel.Add(spring);
                    // Each spring maps to the first pile of its group, and mPileSprings marks it
                    // so MapPileResults can pick pile springs out of all spring results.
                    mFEAMap.Add(spring.ID, builder.ID);
                    mPileSprings.Add(spring.ID);
                }
            }
        }

        /// <summary>
        /// Produces one nodal load per degree of freedom whose factored magnitude is non-zero, each
        /// tagged with the combination info. Example: Fz = -10 with factor 1.2 gives a DZ load of
        /// -12, while Fx = 0 gives no load.
        /// </summary>
        static IEnumerable<NodalLoad> ToFEA(PierLoad pierLoad, Model.Node feaNode, double factor, CombinationCase info)
        {
            var all = from dof in DegreesOfFreedom.DOFs
                select new { DOF = dof, Mag = factor * DoF(dof) };

            var nonZero = from k in all where DoubleUtility.NotZero(k.Mag) select k;

            var feaLoad = from k in nonZero select new NodalLoad(pierLoad.Name, feaNode, k.Mag, k.DOF);

            return feaLoad.TeeSequence(load => load.CaseInfo = info);

            double DoF(GlobalDOF dof)
            {
                switch (dof)
                {
                    case GlobalDOF.DX:
                        return pierLoad.Fx;
                    case GlobalDOF.DY:
                        return pierLoad.Fy;
                    case GlobalDOF.DZ:
                        return pierLoad.Fz;
                    case GlobalDOF.RX:
                        return pierLoad.Mx;
                    case GlobalDOF.RY:
                        return pierLoad.My;
                    case GlobalDOF.RZ:
                        return pierLoad.Mz;
                    default:
                        // Any degree of freedom not covered here throws.
                        throw new IXRARIXException("Add a new dof?");
                }
            }
        }

        static CombinationCase GetCombinationInfo(double factor, ServiceCase sc, Cartesian verticalDirection)
        {
            // Records the case name, factor, load source and the case's self-weight factor along
            // each axis.
            return new CombinationCase(sc.Name, factor, LoadUtilities.LoadSourceNameShort(sc.LoadSource),
                new ImmutableVector(sc.SelfWeightFactor(Cartesian.X, verticalDirection), sc.SelfWeightFactor(Cartesian.Y, verticalDirection), sc.SelfWeightFactor(Cartesian.Z, verticalDirection)));
        }

        /// <summary>
        /// Create a fea load case.
        /// </summary>
        StaticLoadCase CreateLoadCase(StructuralProject feaProject, FactoredCombination combo, Dictionary<int, Model.Plate> plateMap, Dictionary<int, int[]> memberFeaMap)
        {
            // Sums factor times self-weight factor per axis over all service cases. Example: Z
            // self-weight factors of 1 and 0 at factors 1.2 and 1.6 give a Z gravity factor of
            // 1.2.
            var gravityFactors = new double[3];
            var lc = new StaticLoadCase(combo.Name, feaProject.theModel);
            foreach (var cs in combo.CasesAndFactors)
            {
                var factor = cs.Value;
                // A zero factor skips the case entirely: no loads, no combo info and no gravity
                // share.
                if (DoubleUtility.IsZero(factor))
                {
                    continue;
                }

                var sc = cs.Key;
                var info = GetCombinationInfo(factor, sc, feaProject.Criteria.VerticalDirection);
                lc.AddComboInfo(info);
                foreach (var pl in sc.PierLoads)
                {
                    // Each pier load goes to the FEA node nearest the pier's top point.
                    var node = feaProject.theModel.NearestNode(PierTop(pl.Element));
                    foreach (var nodalLoad in ToFEA(pl, node, factor, info))
                    {
                        lc.AddNodalLoad(nodalLoad);
                    }
                }

                foreach (var al in sc.AreaLoads)
                {
                    // Throws before any of this load is added if too much of it failed to reach
                    // the plates.
                    CheckForMissingLoad(sc, al);
                    foreach (var gpl in al.GeneratePlateLoads)
                    {
                        var modelPlate = gpl.Plate;
                        // Generated plate loads must refer to plates already in plateMap.
                        var feaPlate = plateMap[modelPlate.ID];
                        var feaLoad = gpl.Core.ToFEA("PL-" + sc.Name + "-" + feaPlate.ProductID, feaPlate, factor);

                        feaLoad.CaseInfo = info;

                        lc.AddPlateLoad(feaLoad);
                    }
                }


                foreach (var ml in sc.MemberLoads)
                {
                    // Resolves the model member to its FEA segments through the stored ids and
                    // passes the thickness at the member's midpoint for the load conversion.
                    void AddMemberLoadFromModelMember(Structure.Member m)
                    {
                        var imperialMemberIDs = memberFeaMap[m.ID];
                        var imperialMidpoint = m.MidPoint();
                        var imperialThickness = mModel.Thickness(imperialMidpoint);

                        var feaMembers = new List<Model.Member>();

                        foreach (var fid in imperialMemberIDs)
                        {
                            var feaMember = feaProject.theModel.FindMember(fid);
                            feaMembers.Add(feaMember);
                        }

                        var feaLoads = ml.ToFEA(ml.Name, feaMembers, factor, imperialThickness);

                        foreach (var feaLoad in feaLoads)
                        {
                            feaLoad.CaseInfo = info;
                            lc.AddMemberLoad(feaLoad);
                        }
                    }

                    // A compound wall's load is applied to each member of its wall model in turn.
                    if (ml.Element is CompoundWall wall)
                    {
                        foreach (var m in wall.WallModel)
                        {
                            AddMemberLoadFromModelMember(m);
                        }
                    }
                    else
                    {
                        AddMemberLoadFromModelMember(ml.Element);
                    }
                }
                // Now has the self weight factors that need added
                var adjustments = new double[3];
                for (var i = 0; i < 3; i++)
                {
                    adjustments[i] = (factor * sc.SelfWeightFactor((Cartesian)i, feaProject.Criteria.VerticalDirection));
                    gravityFactors[i] += adjustments[i];
                }
            }

            // Gravity is set once, after all service cases have added their share.
            lc.GravityFactors(gravityFactors);
            
            return lc;
        }

        /// <summary>
        /// Compares an area load's total resultant with the DZ resultants its plate loads carry,
        /// and stops the analysis when the gap is both large and a large share. Example: total 10
        /// and modelled 7 give 3 missing, which is 30%, so it throws; total 1 and modelled 0.6
        /// leave 0.4 missing, under 0.5, so it passes.
        /// </summary>
        static void CheckForMissingLoad(ServiceCase sc, AreaLoad al)
        {
            const double MinMissingResultant = 0.5; // Too small and we don't care
            const double MaxMissingPercent = 0.25; // Too much and user should tweak mesh density

            var totalResultant = al.CalculateResultant();
            var modelizedResultant = al.GeneratePlateLoads.Sum(x => x.Resultant(GlobalDOF.DZ));
            var missing = totalResultant - modelizedResultant;
            // Double division by a zero total gives NaN or infinity instead of throwing, and the
            // NotZero test below keeps that case from stopping anything.
            var percent = Math.Abs(missing / totalResultant);

            if (DoubleUtility.NotZero(totalResultant) && Math.Abs(missing) > MinMissingResultant && percent > MaxMissingPercent)
            {
                throw new FEAStopException($"A significant amount of generated load is missing from your {sc.Name} service case. Try a finer mesh or editing the load definition.", ETTaskError.BAD_MODEL);
            }
        }

        /// <summary>
        /// Creates an fea criteria for the model.
        /// </summary>
        AnalysisCriteria CreateCriteria()
        {
            // Method, nodal tolerance and vertical direction come from the model criteria; the
            // other settings are fixed here.
            return new AnalysisCriteria(mModelCriteria.StaticAnalysisMethod, PerformanceOption.Auto, AnalysisPerformance.Default, mModelCriteria.NodalTolerance, 0.1, 0.010, 0.5, 15, mModelCriteria.VerticalDirection, 31);
        }

        List<ResultCase> CreateResults(StructuralProject feaProject)
        {
            var results = new List<ResultCase>();

            var tag = 0;

            // Computed once and shared by all result cases.
            var nodePileMap = NodesOverPiles(feaProject.theModel.Nodes);

            foreach (var feaResult in feaProject.Results)
            {
                if (feaResult.IsEmpty)
                {
                    // This is not an FEAStopException, so RunAnalysis reports it as an unexpected
                    // failure with its message.
                    throw new IXRARIXException($"{feaResult.FullName} contained no results.");
                }

                // Tags start at 1 and follow the order of the project's results.
                results.Add(BuildStaticCase(feaResult, ++tag, nodePileMap));
            }

            return results;
        }

        ResultCase BuildStaticCase(FEA.Results.Engine.ResultCase result, int tag, Dictionary<Model.Node, bool> nodePileMap)
        {
            // A result scale other than 1 is reported as non-convergence and stops the analysis.
            if (!DoubleUtility.Equals(1, result.Scale))
            {
                throw new FEAStopException("Analysis failed to converge.", ETTaskError.CONVERGENCE_FAILED);
            }

            Debugging.AssertCondition(!result.IncludesGeometricK, "not expecting geometric stiffness");

            var sc = result as NonlinearStaticResultCase;
            Debugging.AssertCondition(sc != null && result.IsNonlinear, "expecting nonlinear results");

            // find the matching case data, result.CaseData keeps the id for us
            var caseData = mLoadManager.FactoredCombinations.FirstOrDefault(c => c.ID == mFEAMap[result.Owner.ID]);

            Debugging.AssertObject(caseData, "couldn't find result case data parent");

            // Also returns the bearing mesh built from the plate pressures after the zeroing over
            // piles.
            var allBearings = MapResults(result.PlateResults, result.FullName, nodePileMap, out var bearingResults);
            
            return new ResultCase(tag, caseData, 
                                        allBearings, bearingResults,
                                        MapResults(result.MemberResults, result.FullName), 
                                        MapPileResults(result.SpringResults, result.FullName),
                                        MapPierResults(result.MemberResults, result.FullName),
                                        result.StaticsCheck, sc.SelfWeight, sc.SelfWeightLocation);
        }

        ImmutableArray<PileResult> MapPileResults(IEnumerable<SpringResult> feaResults, string caseName)
        {
            // Springs map to piles through mFEAMap, so each resolved id must belong to a pile in
            // the model.
            var modelPiles = mModel.Piles.ToDictionary(pile => pile.ID);
            
            return feaResults
                .Where(result => (mPileSprings.Contains(result.Spring.ID) && !result.IsRemoved))
                .Select(result =>
                {
                    var pile = modelPiles[mFEAMap[result.Spring.ID]];
                    return new PileResult(MakeName(pile.Name, caseName), pile,
                        result.Core.LocalForce * result.Spring.Direction.Dot(ImmutableVector.MinusGlobalZ),
                        result.Core.Displacement(GlobalDOF.DZ));
                })
                .ToImmutableArray();
        }

        /// <summary>
        /// Gets the generated plate results from the analysis.
        /// </summary>
        ImmutableArray<PlateResult> MapResults(IEnumerable<FEA.Results.Engine.PlateResult> feaResults, string caseName, Dictionary<Model.Node, bool> nodePileMap, out MeshResult bearing)
        {
            // Keys are model plate ids, so every model plate must have an FEA result or the lookup
            // below throws.
            var feaLookup = feaResults.ToDictionary(r => mFEAMap[r.Plate.ID]);

            var results = mModel.Plates.Select(plate => new PlateResult(MakeName(plate.Name, caseName), plate,
                ClearBearingOverPiles(feaLookup[plate.ID]))).ToImmutableArray();

            bearing = new MeshResult(mModel.Mesh.BasicMesh, MakeElementPressures());

            return results;

            ImmutablePlateResult ClearBearingOverPiles(FEA.Results.Engine.PlateResult result)
            {
                // Bearing pressure at each plate node inside a pile outline is set to zero before
                // Core is returned, so piles rather than soil carry that load in the reported
                // results.
                for (var i = 0; i < result.Plate.NodeCount; i++)
                {
                    if (IsOverPile(result.Plate.Node(i)))
                    {
                        result.SetBearingPressure(i, 0);
                    }
                }

                return result.Core;
            }

            bool IsOverPile(Model.Node node) => nodePileMap[node];

            // Yields one array of corner bearing pressures per plate, in the same order as the
            // plate results.
            IEnumerable<double[]> MakeElementPressures()
            {
                foreach (var plateResult in results)
                {
                    var count = plateResult.ModelObject.NodeCount;
                    var values = new double[count];

                    for (var i = 0; i < count; i++)
                    {
                        values[i] = plateResult.Result(i).BearingPressure;
                    }
                    
                    yield return values;
                }
            }
        }

        Dictionary<Model.Node, bool> NodesOverPiles(IReadOnlyList<Model.Node> nodes)
        {
            const Cartesian sort = Cartesian.X;

            // Pile outlines with zero offset are sorted by their minimum X so the iteration can
            // search them along X.
            var pileBoundaries =
                SpacialComparison.SortByMinimum(mModel.Piles.Select(p => p.OutlineWithOffset(0.0)), sort);

            // A node maps to true when any pile outline contains it, within the 0.01 tolerance
            // used for the search.
            var nodePileMap = nodes.ToDictionary(n => n, 
                n => SpacialComparison.Iterate(n, pileBoundaries, sort, 
                    0.01, (node, bnd) => bnd.IsPointContained(node, true)).Any(result => result));

            return nodePileMap;
        }

        /// <summary>
        /// Gets the generated member results from the analysis.
        /// </summary>
        ImmutableArray<MemberResult> MapResults(IEnumerable<FEA.Results.Engine.MemberResult> feaResults, string caseName)
        {
            var lookup = MemberLookup(feaResults);

            MemberResult CreateGB(Structure.Member modelMember)
            {
                // A grade beam gets no result when it has no entry or when any of its segments was
                // removed.
                if (lookup.TryGetValue(modelMember.ID, out var result))
                {
                    if (!result.Any(r => r.IsRemoved))
                    {
                        // A single segment is used directly; several are joined into a
                        // CombinedMemberResult.
                        if (result.Count <= 1)
                        {
                            return new MemberResult(MakeName(modelMember, caseName), modelMember, result[0].Core);
                        }

                        return new MemberResult(MakeName(modelMember, caseName), modelMember, new CombinedMemberResult(result.Select(r => r.Core), modelMember, modelMember.Name));
                    }
                }

                return null;
            }

            return mModel.GradeBeams.Select(CreateGB).Where(result => (result != null)).ToImmutableArray();
        }

        /// <summary>
        /// Gets the generated pier results from the analysis.
        /// </summary>
        ImmutableArray<PierResult> MapPierResults(IEnumerable<FEA.Results.Engine.MemberResult> feaResults, string caseName)
        {
            var lookup = MemberLookup(feaResults);

            PierResult CreatePier(Pier pier)
            {
                if (lookup.TryGetValue(pier.ID, out var result))
                {
                    // A pier result needs both segments, and comes from the upper segment "2",
                    // which must not be removed.
                    if (result == null || (result.Count != 2) || result[1].IsRemoved)
                    {
                        return null;
                    }

                    var resultName = MakeName(pier, caseName);

                    return new PierResult(resultName, pier, result[1].Core);
                }

                return null;
            }

            return mModel.Piers.Select(CreatePier).Where(result => (result != null)).ToImmutableArray();
        }

        Dictionary<int, List<FEA.Results.Engine.MemberResult>> MemberLookup(IEnumerable<FEA.Results.Engine.MemberResult> feaResults)
        {
            // Covers both members and piers through mMemberFeaMap; every stored FEA id must have a
            // result, or the lookup throws.
            var feaLookup = feaResults.ToDictionary(r => r.Member.ID);

            var memberLookup =
                mMemberFeaMap.ToDictionary(m => m.Key, m => m.Value.Select(i => feaLookup[i]).ToList());
            return memberLookup;
        }

        string MakeName(BaseData obj, string caseName)
        {
            return MakeName(obj.Name, caseName);
        }

        string MakeName(string objName, string caseName)
        {
            // Example: "GB1" and "1.2D+1.6L" give "GB1 Result: 1.2D+1.6L".
            return objName + " Result: " + caseName;
        }
    }
}

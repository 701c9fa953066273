/*
 * Runs a static finite element analysis of a project's model. Run calls Check, Number, Build and
 * Assemble in that order, and each fills fields the next one reads: the node index and model size,
 * the fixed degrees of freedom, the elements and spring list, then the equation numbers and base
 * stiffness. Each load case then builds its load vector and solves repeatedly, taking one-way
 * members and springs out or back until none changes or the iteration limit is reached. It then
 * turns the displacements into results and a statics check. Solving only reads the shared fields,
 * so cases may run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results;
using IXRARIX.FEA.Results.Engine;

namespace IXRARIX.FEA.Engine
{
	/// <summary>
	/// One run of a project's analysis: numbers the degrees of freedom, builds the elements,
	/// assembles and factors the stiffness, and solves each load case, iterating its one-way
	/// elements.
	/// </summary>
	internal class Analysis
	{
		/// <summary>
		/// A spring of the model, or (Spring null) a one-way support made into a stiff spring.
		/// </summary>
		private class SpringItem
		{
			/// <summary>
			/// The model spring, or null for a support turned into a one-way spring in Number; only
			/// springs that have one are reported and counted in plate bearing.
			/// </summary>
			public Spring Spring;
			/// <summary>
			/// Position of the node in the model's node list, so the spring's translations are
			/// global degrees of freedom 6*Node to 6*Node+2.
			/// </summary>
			public int Node;
			/// <summary>
			/// Direction of action as global X, Y, Z components; the spring acts only on
			/// translations, with stiffness K·D·Dᵀ.
			/// </summary>
			public double[] D;
			public double K;
			/// <summary>
			/// When set, Assemble overwrites K with a penalty stiffness 1e7 times the largest
			/// diagonal term.
			/// </summary>
			public bool Infinite;
			public OneWayAction Action;
		}

		private readonly StructuralProject mProject;
		private readonly StructuralModel mModel;
		private readonly AnalysisCriteria mCriteria;
		private readonly TaskProgress mProgress;
		/// <summary>
		/// Node to its position in mModel.Nodes, filled by Check; every global degree-of-freedom
		/// index is 6 times this position plus the DOF number.
		/// </summary>
		private readonly Dictionary<Node, int> mIndex = new Dictionary<Node, int>();
		private readonly List<BeamElement> mBeams = new List<BeamElement>();
		/// <summary>
		/// Member to its position in mBeams, used to send member loads to their element.
		/// </summary>
		private readonly Dictionary<Member, int> mBeamIndex = new Dictionary<Member, int>();
		private readonly List<PlateElement> mPlates = new List<PlateElement>();
		private readonly List<SpringItem> mSprings = new List<SpringItem>();
		private readonly double[] mUp = new double[3];
		/// <summary>
		/// Six flags per node, indexed 6*node+dof; set by Number and possibly extended in Assemble
		/// when unstable DOFs are locked.
		/// </summary>
		private bool[] mFixed;
		/// <summary>
		/// Global DOF to equation number, or -1 for a fixed DOF.
		/// </summary>
		private int[] mEquation;
		private int mEquations;
		/// <summary>
		/// Per node, the summed corner areas of its plates that are not membrane-only; spring
		/// forces are divided by it to give bearing pressures.
		/// </summary>
		private double[] mTributary;
		/// <summary>
		/// Diagonal of the nodes' bounding box, or 1.0 when that is not positive; the yardstick for
		/// the instability test.
		/// </summary>
		private double mSize;
		/// <summary>
		/// Stiffness of everything that always acts: elements other than one-way members, node
		/// springs and two-way springs.
		/// </summary>
		private SparseSystem mBase;
		/// <summary>
		/// Factor with every one-way element in action, built on first use and then shared by all
		/// load cases.
		/// </summary>
		private Lazy<SparseSystem.Factor> mAllActive;
		/// <summary>
		/// Indices into mBeams and mSprings of the one-way members and springs, the only elements
		/// UpdateStates switches.
		/// </summary>
		private int[] mOneWayBeams;
		private int[] mOneWaySprings;
		/// <summary>
		/// Spring indices grouped by node index, used by the statics check.
		/// </summary>
		private ILookup<int, int> mSpringsAt;

		public Analysis(StructuralProject project)
		{
			mProject = project;
			mModel = project.theModel;
			mCriteria = project.Criteria;
			mProgress = project.Progress;
			// The vertical direction's integer value picks the component set to 1, so it has to be
			// 0, 1 or 2.
			mUp[(int)mCriteria.VerticalDirection] = 1.0;
		}

		public IReadOnlyList<ResultCase> Run()
		{
			Report("Checking the model", 0.0);
			Check();
			Number();
			Build();
			Report("Assembling the stiffness", 0.0);
			Assemble();

			var cases = mProject.LoadCases;
			var results = new ResultCase[cases.Count];
			int done = 0;
			// Each case writes only its own slot of results; the counter goes through Interlocked
			// because Solve may run on several threads at once.
			void Solve(int i)
			{
				results[i] = SolveCase(cases[i]);
				Report("Solved " + cases[i].Name, (double)System.Threading.Interlocked.Increment(ref done) / cases.Count);
			}

			// Parallel only when the option is Auto and there is more than one case and more than
			// one processor; otherwise cases are solved in order.
			if (mCriteria.Option == PerformanceOption.Auto && cases.Count > 1 && Environment.ProcessorCount > 1)
			{
				try
				{
					Parallel.For(0, cases.Count, Solve);
				}
				catch (AggregateException e)
				{
					// Rethrows the first failure of the parallel loop as itself, with its original
					// stack, so callers see the same exception type as on the sequential path.
					ExceptionDispatchInfo.Capture(e.Flatten().InnerExceptions.First()).Throw();
				}
			}
			else
			{
				for (int i = 0; i < cases.Count; i++)
				{
					Solve(i);
				}
			}
			return results;
		}

		private void Report(string message, double fraction)
		{
			mProgress?.ReportProgress("Finite Element Analysis - " + message, fraction);
		}

		private void Log(string message)
		{
			if (mProgress != null)
			{
				mProgress.LogMessage = message;
			}
		}

		private static FEAStopException Stop(string message, params string[] details)
		{
			return new FEAStopException(message, ETTaskError.BAD_MODEL, details);
		}

		private void Check()
		{
			// Each node's position in the list becomes its index; all later DOF numbering rests on
			// this map.
			for (int i = 0; i < mModel.Nodes.Count; i++)
			{
				mIndex[mModel.Nodes[i]] = i;
			}

			void Known(Node node, string what)
			{
				if (!mIndex.ContainsKey(node))
				{
					throw Stop("The model is not complete.", $"{what} uses node {node.ProductID}, which is not in the model.");
				}
			}

			foreach (var member in mModel.Members)
			{
				Known(member.Node1, "Member " + member.ProductID);
				Known(member.Node2, "Member " + member.ProductID);
				// A member no longer than the nodal tolerance counts as joining coincident nodes.
				if (member.Length <= mCriteria.NodalTolerance)
				{
					throw Stop("The model has a member of no length.", $"Member {member.ProductID} is shorter than the nodal tolerance.");
				}
				// The flexible length left after both offsets has to be positive and neither
				// offset may be negative; for example, length 3 with offsets 1.5 and 1.5 fails.
				if (member.Length - member.StartOffset - member.EndOffset <= 0.0 || member.StartOffset < 0.0 || member.EndOffset < 0.0)
				{
					throw Stop("The model has a member with bad end offsets.", $"The end offsets of member {member.ProductID} leave it no flexible length.");
				}
				var problem = member.Shape.Problem();
				// Problem() gives a message or null, and any message goes into the detail; the !(E
				// > 0) form also rejects a NaN modulus.
				if (problem != null || !(member.Material.E > 0.0))
				{
					string section = member.Shape.Name == null ? "The section" : "The section " + member.Shape.Name;
					throw Stop("The model has a member that cannot be analysed.", $"{section} of member {member.ProductID} {problem ?? "has a material with no stiffness"}.");
				}
			}

			foreach (var plate in mModel.Plates)
			{
				foreach (var node in plate.Nodes)
				{
					Known(node, "Plate " + plate.ProductID);
				}
				// Same NaN-rejecting form for thickness and modulus; plates with 3 or 4 nodes are
				// the only ones accepted.
				if (plate.NodeCount < 3 || plate.NodeCount > 4 || !(plate.Thickness > 0.0) || !(plate.Material.E > 0.0))
				{
					throw Stop("The model has a plate that cannot be analysed.", $"Plate {plate.ProductID} needs 3 or 4 nodes, a thickness and a stiff material.");
				}
			}

			foreach (var spring in mModel.Springs)
			{
				Known(spring.Node, "Spring " + spring.ProductID);
				// Zero stiffness is allowed; only a negative one stops the run.
				if (spring.Stiffness < 0.0)
				{
					throw Stop("The model has a spring that cannot be analysed.", $"Spring {spring.ProductID} has a negative stiffness.");
				}
			}

			if (mModel.Nodes.Count > 0)
			{
				// Example: nodes spanning 3 in X, 4 in Y and 0 in Z give mSize 5.
				double dx = mModel.Nodes.Max(n => n.X) - mModel.Nodes.Min(n => n.X);
				double dy = mModel.Nodes.Max(n => n.Y) - mModel.Nodes.Min(n => n.Y);
				double dz = mModel.Nodes.Max(n => n.Z) - mModel.Nodes.Min(n => n.Z);
				mSize = Math.Sqrt(dx * dx + dy * dy + dz * dz);
			}
			// With no nodes, all nodes at one point, or a NaN coordinate, the size falls back to
			// 1.0 so the instability test still has a scale.
			if (!(mSize > 0.0))
			{
				mSize = 1.0;
			}
		}

		/// <summary>
		/// Marks the fixed degrees of freedom: the nodes' supports and those the structure type
		/// rules out. A support along the vertical that is one-way becomes a one-way stiff spring.
		/// </summary>
		private void Number()
		{
			int n = mModel.Nodes.Count;
			mFixed = new bool[6 * n];
			bool plane = mProject.IsPlane;
			bool truss = mProject.IsTruss;
			int vertical = (int)mCriteria.VerticalDirection;
			for (int i = 0; i < n; i++)
			{
				var node = mModel.Nodes[i];
				foreach (var dof in DegreesOfFreedom.DOFs)
				{
					mFixed[6 * i + (int)dof] = node.IsFixed(dof);
				}
				// Only when the project's support action is one-way: a fixed vertical translation
				// is freed and replaced by an infinitely stiff one-way spring pointing down (minus
				// mUp), so a downward movement is positive along it. A plane model with Z vertical
				// is skipped, since plane models fix Z anyway.
				if (mProject.SupportAction != OneWayAction.Normal && mFixed[6 * i + vertical] && !(plane && vertical == 2))
				{
					mFixed[6 * i + vertical] = false;
					mSprings.Add(new SpringItem { Node = i, D = mUp.Select(c => -c).ToArray(), Infinite = true, Action = mProject.SupportAction });
				}
				if (plane)
				{
					// Plane models keep only in-plane motion: the Z translation and the rotations
					// about X and Y are fixed.
					mFixed[6 * i + 2] = mFixed[6 * i + 3] = mFixed[6 * i + 4] = true;
				}
				if (truss)
				{
					// Truss models carry no rotations, so all three rotations are fixed.
					mFixed[6 * i + 3] = mFixed[6 * i + 4] = mFixed[6 * i + 5] = true;
				}
			}
		}

		private int[] Dofs(IEnumerable<Node> nodes)
		{
			// Six consecutive global DOFs per node, in the order given; for example, nodes at
			// positions 2 and 5 give 12 to 17 and then 30 to 35.
			return nodes.SelectMany(node => Enumerable.Range(6 * mIndex[node], 6)).ToArray();
		}

		private void Build()
		{
			bool truss = mProject.IsTruss;
			foreach (var member in mModel.Members)
			{
				// Stores the index before adding, so it equals the new element's position.
				mBeamIndex[member] = mBeams.Count;
				mBeams.Add(new BeamElement(member, Dofs(new[] { member.Node1, member.Node2 }), truss));
			}

			mTributary = new double[mModel.Nodes.Count];
			var warped = new List<string>();
			foreach (var plate in mModel.Plates)
			{
				var element = new PlateElement(plate, Dofs(plate.Nodes), mUp);
				mPlates.Add(element);
				// Membrane-only plates are left out of the tributary area that later turns spring
				// forces into bearing pressures.
				if (!plate.MembraneOnly)
				{
					for (int i = 0; i < plate.NodeCount; i++)
					{
						mTributary[mIndex[plate.Node(i)]] += element.TributaryAreas[i];
					}
				}
				// Only quadrilaterals can warp; those past the tolerance are still analysed and
				// are only reported.
				if (plate.NodeCount == 4 && element.Warping > mCriteria.WarpingTolerance)
				{
					warped.Add(plate.ProductID);
				}
			}
			if (warped.Count > 0)
			{
				// At most ten plate IDs are listed.
				Log($"{warped.Count} plate(s) are warped and were analysed flat: {string.Join(", ", warped.Take(10))}{(warped.Count > 10 ? ", ..." : "")}.");
			}

			// Model springs go after any support springs added in Number, so the support springs
			// take the lowest spring indices.
			foreach (var spring in mModel.Springs)
			{
				mSprings.Add(new SpringItem
				{
					Spring = spring,
					Node = mIndex[spring.Node],
					D = new[] { spring.Direction.X, spring.Direction.Y, spring.Direction.Z },
					K = spring.Stiffness,
					Infinite = spring.InfinitelyStiff,
					Action = spring.Action
				});
			}

			// Built after both kinds of springs are in mSprings, so it covers support springs too.
			mSpringsAt = Enumerable.Range(0, mSprings.Count).ToLookup(i => mSprings[i].Node);
			mOneWayBeams = Enumerable.Range(0, mBeams.Count).Where(i => mBeams[i].Member.Action != OneWayAction.Normal).ToArray();
			mOneWaySprings = Enumerable.Range(0, mSprings.Count).Where(i => mSprings[i].Action != OneWayAction.Normal).ToArray();
		}

		/// <summary>
		/// Checks that every free degree of freedom is stiffened by something, numbers the free
		/// ones and assembles the stiffness of the elements that always act.
		/// </summary>
		private void Assemble()
		{
			// A first pass, with one-way members counted as active, estimates each DOF's diagonal
			// stiffness to find loose DOFs and to size the penalty.
			var diagonal = new double[mFixed.Length];
			foreach (var (k, dofs) in Elements(true))
			{
				for (int a = 0; a < dofs.Length; a++)
				{
					diagonal[dofs[a]] += k[a, a];
				}
			}
			for (int i = 0; i < mModel.Nodes.Count; i++)
			{
				for (int d = 0; d < 6; d++)
				{
					diagonal[6 * i + d] += d < 3 ? mModel.Nodes[i].TranslationSpring : mModel.Nodes[i].RotationSpring;
				}
			}
			// The largest diagonal is taken before springs are added, so the penalty and the
			// looseness threshold come only from elements and node springs; for example, largest
			// 2e5 gives penalty 2e12 and threshold 2e-7.
			double largest = diagonal.DefaultIfEmpty(0.0).Max();
			double penalty = 1e7 * (largest > 0.0 ? largest : 1.0);
			foreach (var spring in mSprings.Where(s => s.Infinite))
			{
				spring.K = penalty;
			}
			foreach (var spring in mSprings)
			{
				for (int a = 0; a < 3; a++)
				{
					diagonal[6 * spring.Node + a] += spring.K * spring.D[a] * spring.D[a];
				}
			}

			var loose = new List<string>();
			for (int dof = 0; dof < mFixed.Length; dof++)
			{
				// A free DOF whose diagonal does not exceed 1e-12 of the largest, or is NaN, is
				// loose; with LockUnstableDOFs it is fixed instead of stopping the run.
				if (!mFixed[dof] && !(diagonal[dof] > 1e-12 * largest))
				{
					loose.Add($"Node {mModel.Nodes[dof / 6].ProductID} has no stiffness in {(GlobalDOF)(dof % 6)}.");
					if (mProject.LockUnstableDOFs)
					{
						mFixed[dof] = true;
					}
				}
			}
			if (loose.Count > 0)
			{
				if (!mProject.LockUnstableDOFs)
				{
					// Lists the first ten loose DOFs and counts the rest.
					throw Stop("The model is unstable.", loose.Take(10).Concat(loose.Count > 10 ? new[] { $"... and {loose.Count - 10} more." } : new string[0]).ToArray());
				}
				Log($"{loose.Count} degree(s) of freedom with no stiffness were fixed.");
			}

			mEquation = new int[mFixed.Length];
			mEquations = 0;
			// Fixed DOFs get -1 and free ones consecutive numbers; for example, flags fixed, free,
			// free, fixed give -1, 0, 1, -1 and two equations. This has to follow the locking
			// above.
			for (int dof = 0; dof < mFixed.Length; dof++)
			{
				mEquation[dof] = mFixed[dof] ? -1 : mEquations++;
			}

			mBase = new SparseSystem(mEquations);
			// One-way members are left out of the base; elastic node springs go on the diagonal of
			// free DOFs only.
			foreach (var (k, dofs) in Elements(false))
			{
				Add(mBase, k, dofs);
			}
			for (int i = 0; i < mModel.Nodes.Count; i++)
			{
				for (int d = 0; d < 6; d++)
				{
					int e = mEquation[6 * i + d];
					if (e >= 0)
					{
						mBase.Add(e, e, d < 3 ? mModel.Nodes[i].TranslationSpring : mModel.Nodes[i].RotationSpring);
					}
				}
			}
			// Only two-way springs join the base; one-way springs, support springs included, are
			// added for each state.
			foreach (var spring in mSprings.Where(s => s.Action == OneWayAction.Normal))
			{
				AddSpring(mBase, spring);
			}

			// A copy of the base with every one-way element added, which is the state every load
			// case starts in; Lazy's default mode lets only one thread build the factor when cases
			// run in parallel.
			var all = new SparseSystem(mBase);
			foreach (int i in mOneWayBeams)
			{
				Add(all, mBeams[i].GlobalStiffness, mBeams[i].Dofs);
			}
			foreach (int i in mOneWaySprings)
			{
				AddSpring(all, mSprings[i]);
			}
			mAllActive = new Lazy<SparseSystem.Factor>(() => Factor(all, null));
		}

		/// <summary>
		/// The stiffness and equation numbers of the members and plates; with oneWay, the one-way
		/// members too.
		/// </summary>
		private IEnumerable<(double[,], int[])> Elements(bool oneWay)
		{
			foreach (var beam in mBeams)
			{
				if (oneWay || beam.Member.Action == OneWayAction.Normal)
				{
					yield return (beam.GlobalStiffness, beam.Dofs);
				}
			}
			foreach (var plate in mPlates)
			{
				yield return (plate.GlobalStiffness, plate.Dofs);
			}
		}

		private void Add(SparseSystem system, double[,] k, int[] dofs)
		{
			// Rows and columns of fixed DOFs are dropped, since their displacement is zero; the
			// rest are scattered by equation number.
			for (int a = 0; a < dofs.Length; a++)
			{
				int ea = mEquation[dofs[a]];
				if (ea < 0)
				{
					continue;
				}
				for (int b = 0; b < dofs.Length; b++)
				{
					int eb = mEquation[dofs[b]];
					if (eb >= 0)
					{
						system.Add(ea, eb, k[a, b]);
					}
				}
			}
		}

		private void AddSpring(SparseSystem system, SpringItem spring)
		{
			// Adds K·D·Dᵀ on the node's three translations, skipping any fixed one.
			for (int a = 0; a < 3; a++)
			{
				for (int b = 0; b < 3; b++)
				{
					int ea = mEquation[6 * spring.Node + a];
					int eb = mEquation[6 * spring.Node + b];
					if (ea >= 0 && eb >= 0)
					{
						system.Add(ea, eb, spring.K * spring.D[a] * spring.D[b]);
					}
				}
			}
		}

		private SparseSystem.Factor Factor(SparseSystem system, string situation)
		{
			try
			{
				return system.Factorize(mCriteria.Performance.Ordering);
			}
			catch (Exception e) when (!(e is OperationCanceledException))
			{
				// Any failure to factor, apart from cancellation, is reported as an unstable
				// model; the situation line is added only when one is given.
				throw Stop("The model is unstable.", new[] { "The stiffness matrix is singular or not positive definite: part of the model can move freely.", situation }.Where(s => s != null).ToArray());
			}
		}

		private NonlinearStaticResultCase SolveCase(StaticLoadCase loadCase)
		{
			// The index maps and elements belong to mModel, so a case of another model cannot be
			// solved.
			if (loadCase.Model != mModel)
			{
				throw Stop("The analysis has a load case of another model.", $"Load case {loadCase.Name} was made for another model.");
			}
			// One list per member, filled by Loads with member loads and self weight, and kept for
			// equivalent loads, axial forces and member results.
			var beamLoads = mBeams.Select(b => new List<BeamElement.Distributed>()).ToArray();
			var loads = Loads(loadCase, beamLoads, out var selfWeight, out var selfWeightLocation);
			if (loadCase.Combination.Count > 0)
			{
				Log($"{loadCase.Name} = {string.Join(" + ", loadCase.Combination)}");
			}

			// Every case starts with all one-way elements in action, so the first solve uses the
			// shared all-active factor.
			var springActive = Enumerable.Repeat(true, mSprings.Count).ToArray();
			var beamActive = Enumerable.Repeat(true, mBeams.Count).ToArray();
			double[] u = null;
			bool converged = false;
			int iteration = 0;
			while (iteration < mCriteria.MaximumIterations && !converged)
			{
				mProject.CheckForCancel();
				iteration++;
				// Any other state needs its own system built and factored afresh; if that fails,
				// the message says how many elements were out.
				var factor = mOneWayBeams.All(i => beamActive[i]) && mOneWaySprings.All(i => springActive[i])
					? mAllActive.Value
					: Factor(Current(springActive, beamActive), $"{loadCase.Name}: {mOneWaySprings.Count(i => !springActive[i])} one-way spring(s) and {mOneWayBeams.Count(i => !beamActive[i])} one-way member(s) had been taken out.");
				// Loads at fixed DOFs are not put into the right-hand side; they appear as
				// reactions in the statics check.
				var b = new double[mEquations];
				for (int dof = 0; dof < mEquation.Length; dof++)
				{
					if (mEquation[dof] >= 0)
					{
						b[mEquation[dof]] = loads[dof];
					}
				}
				var x = factor.Solve(b);
				u = new double[mEquation.Length];
				for (int dof = 0; dof < mEquation.Length; dof++)
				{
					// Fixed DOFs get zero displacement.
					u[dof] = mEquation[dof] >= 0 ? x[mEquation[dof]] : 0.0;
				}
				CheckStable(u, loadCase);
				// Converged once an iteration changes no one-way element.
				converged = !UpdateStates(u, beamLoads, springActive, beamActive);
			}

			int lifted = mOneWaySprings.Count(i => !springActive[i]);
			Log(converged
				? $"{loadCase.Name}: solved in {iteration} iteration(s); {lifted} one-way spring(s) out of action."
				: $"{loadCase.Name}: one-way elements still changed state after {iteration} iterations.");

			// The scale passed is 1.0 when converged and 0.0 otherwise.
			return Results(loadCase, converged ? 1.0 : 0.0, u, loads, beamLoads, springActive, beamActive, selfWeight, selfWeightLocation);
		}

		private SparseSystem Current(bool[] springActive, bool[] beamActive)
		{
			// Starts from a copy of the base and adds only the one-way elements now in action.
			var system = new SparseSystem(mBase);
			foreach (int i in mOneWayBeams.Where(i => beamActive[i]))
			{
				Add(system, mBeams[i].GlobalStiffness, mBeams[i].Dofs);
			}
			foreach (int i in mOneWaySprings.Where(i => springActive[i]))
			{
				AddSpring(system, mSprings[i]);
			}
			return system;
		}

		private void CheckStable(double[] u, StaticLoadCase loadCase)
		{
			for (int i = 0; i < mModel.Nodes.Count; i++)
			{
				// Only translations are checked; for example, with InstabilityRatio 0.1 and mSize
				// 5, any node moving more than 0.5 stops the run, as does a NaN movement.
				double move = Math.Sqrt(u[6 * i] * u[6 * i] + u[6 * i + 1] * u[6 * i + 1] + u[6 * i + 2] * u[6 * i + 2]);
				if (double.IsNaN(move) || move > mCriteria.InstabilityRatio * mSize)
				{
					throw Stop("The model is unstable.", $"{loadCase.Name}: node {mModel.Nodes[i].ProductID} moves {move:G4}, far more than the model could.");
				}
			}
		}

		/// <summary>
		/// Takes out the one-way elements acting the wrong way and brings back those pressed (or
		/// pulled) clearly the right way again. True when any changed.
		/// </summary>
		private bool UpdateStates(double[] u, List<BeamElement.Distributed>[] beamLoads, bool[] springActive, bool[] beamActive)
		{
			bool changed = false;
			double SpringPress(SpringItem s)
			{
				// Movement of the node along the spring's direction; for the downward support
				// springs, a downward movement is positive.
				double delta = u[6 * s.Node] * s.D[0] + u[6 * s.Node + 1] * s.D[1] + u[6 * s.Node + 2] * s.D[2];
				// Press is positive when the element acts the way it may: for compression-only it
				// is movement along D, and for the other action the sign flips.
				return s.Action == OneWayAction.CompressionOnly ? delta : -delta;
			}
			var springPress = mOneWaySprings.ToDictionary(i => i, i => SpringPress(mSprings[i]));
			// Thresholds scale with the largest press magnitude among one-way springs, or with 0
			// when there are none.
			double springScale = springPress.Values.Select(Math.Abs).DefaultIfEmpty(0.0).Max();
			foreach (int i in mOneWaySprings)
			{
				changed |= Update(ref springActive[i], springPress[i], springScale);
			}

			var beamPress = mOneWayBeams.ToDictionary(i => i, i =>
			{
				// An inactive member is judged by its elongation, with shortening counting as
				// positive press for compression-only members.
				double elongation = mBeams[i].Elongation(Pick(u, mBeams[i].Dofs));
				return mBeams[i].Member.Action == OneWayAction.CompressionOnly ? -elongation : elongation;
			});
			double beamScale = beamPress.Values.Select(Math.Abs).DefaultIfEmpty(0.0).Max();
			foreach (int i in mOneWayBeams)
			{
				double press = beamPress[i];
				if (beamActive[i])
				{
					// An active member is judged instead by its axial force, worked out from its
					// displacements and the loads along it.
					double axial = mBeams[i].AxialForce(Pick(u, mBeams[i].Dofs), beamLoads[i]);
					press = mBeams[i].Member.Action == OneWayAction.CompressionOnly ? axial : -axial;
				}
				// For active members the scale is at least 1.0, because their press is a force
				// while beamScale comes from elongations.
				changed |= Update(ref beamActive[i], press, beamActive[i] ? Math.Max(beamScale, 1.0) : beamScale);
			}
			return changed;
		}

		private bool Update(ref bool active, double press, double scale)
		{
			// An active element goes out on any press below -1e-9 of the scale, but an inactive
			// one comes back only above OneWayTolerance of the scale; for example, tolerance 0.01
			// and scale 2e-3 bring a spring back only above 2e-5 and take one out below -2e-12.
			if (active && press < -1e-9 * scale)
			{
				active = false;
				return true;
			}
			if (!active && press > mCriteria.OneWayTolerance * scale)
			{
				active = true;
				return true;
			}
			return false;
		}

		private static double[] Pick(double[] u, int[] dofs) => dofs.Select(d => u[d]).ToArray();

		/// <summary>
		/// The load vector of a case: nodal loads, the work-equivalent loads of the member loads
		/// and member self weight, plate loads and plate self weight.
		/// </summary>
		private double[] Loads(StaticLoadCase loadCase, List<BeamElement.Distributed>[] beamLoads, out IVector3D selfWeight, out IPoint3D selfWeightLocation)
		{
			// Sized over all global DOFs, fixed ones included, so loads at supports are kept for
			// the statics check.
			var f = new double[mEquation.Length];
			foreach (var load in loadCase.NodalLoads)
			{
				f[6 * mIndex[load.Node] + (int)load.DOF] += load.Magnitude;
			}

			foreach (var load in loadCase.MemberLoads)
			{
				int i = mBeamIndex[load.Member];
				double length = load.Member.Length;
				// Load positions are clamped to the member; for example, length 10 with D1 = -2
				// and D2 = 4 loads 0 to 4. A load whose clamped end is not past its clamped start
				// adds nothing.
				double a = Math.Max(0.0, Math.Min(length, load.D1));
				double b = Math.Max(0.0, Math.Min(length, load.D2));
				double wa = load.D1 <= load.D2 ? load.W1 : load.W2;
				double wb = load.D1 <= load.D2 ? load.W2 : load.W1;
				if (b - a <= 0.0)
				{
					continue;
				}
				var atA = new double[6];
				var atB = new double[6];
				atA[(int)load.DOF] = wa;
				atB[(int)load.DOF] = wb;
				// Member loads do not go into f directly; they collect in beamLoads and become
				// equivalent nodal loads further down.
				beamLoads[i].Add(mBeams[i].Local(Math.Min(a, b), Math.Max(a, b), atA, atB));
			}

			foreach (var load in loadCase.PlateLoads)
			{
				for (int c = 0; c < load.Plate.NodeCount; c++)
				{
					// Plate loads arrive as one force per corner, in the load's direction.
					f[6 * mIndex[load.Plate.Node(c)] + (int)load.Direction] += load.CornerForces[c];
				}
			}

			var g = loadCase.Gravity;
			double total = 0.0;
			var moment = new double[3];
			var force = new double[3];
			// Adds a weight to the total, its first moments about the origin, and its force along
			// gravity g.
			void Weigh(double weight, double x, double y, double z)
			{
				total += weight;
				moment[0] += weight * x;
				moment[1] += weight * y;
				moment[2] += weight * z;
				for (int k = 0; k < 3; k++)
				{
					force[k] += weight * g[k];
				}
			}

			// Self weight is added only when the case has gravity.
			if (g.Any(c => c != 0.0))
			{
				for (int i = 0; i < mBeams.Count; i++)
				{
					var member = mBeams[i].Member;
					// Weight per length; members with none are skipped.
					double perLength = member.Material.UnitWeight * member.Shape.Area * member.WeightFactor;
					if (perLength == 0.0)
					{
						continue;
					}
					// Uniform along the whole member, with gravity components on the translations
					// only.
					var q = new[] { perLength * g[0], perLength * g[1], perLength * g[2], 0.0, 0.0, 0.0 };
					beamLoads[i].Add(mBeams[i].Local(0.0, member.Length, q, q));
					// The member's weight is placed at the midpoint of its two nodes for the
					// centroid.
					Weigh(perLength * member.Length, 0.5 * (member.Node1.X + member.Node2.X), 0.5 * (member.Node1.Y + member.Node2.Y), 0.5 * (member.Node1.Z + member.Node2.Z));
				}

				foreach (var plate in mPlates)
				{
					// Plate self weight goes straight to the corners by tributary area, and
					// membrane-only plates are included here.
					double perArea = plate.Plate.Material.UnitWeight * plate.Plate.Thickness;
					for (int c = 0; c < plate.Plate.NodeCount; c++)
					{
						var node = plate.Plate.Node(c);
						double weight = perArea * plate.TributaryAreas[c];
						if (weight == 0.0)
						{
							continue;
						}
						for (int k = 0; k < 3; k++)
						{
							f[6 * mIndex[node] + k] += weight * g[k];
						}
						Weigh(weight, node.X, node.Y, node.Z);
					}
				}
			}

			// Once member loads and self weight are both in beamLoads, each loaded member's twelve
			// equivalent loads go to its DOFs.
			for (int i = 0; i < mBeams.Count; i++)
			{
				if (beamLoads[i].Count > 0)
				{
					var p = mBeams[i].EquivalentLoads(beamLoads[i]);
					for (int a = 0; a < 12; a++)
					{
						f[mBeams[i].Dofs[a]] += p[a];
					}
				}
			}

			selfWeight = new ImmutableVector(force[0], force[1], force[2]);
			// Weight centroid as first moments over total weight; for example, weights 2 at x 0
			// and 6 at x 4 give x 3. It is null when there is no weight.
			selfWeightLocation = total > 0.0 ? new ImmutablePoint3D(moment[0] / total, moment[1] / total, moment[2] / total) : null;
			return f;
		}

		private NonlinearStaticResultCase Results(StaticLoadCase loadCase, double scale, double[] u, double[] loads,
			List<BeamElement.Distributed>[] beamLoads, bool[] springActive, bool[] beamActive, IVector3D selfWeight, IPoint3D selfWeightLocation)
		{
			var when = new StringWhen(loadCase.Name);
			var springForce = new double[mSprings.Count];
			var bearing = new double[mModel.Nodes.Count];
			for (int i = 0; i < mSprings.Count; i++)
			{
				var s = mSprings[i];
				// Only active springs carry force, which is minus K times the movement along D.
				if (!springActive[i])
				{
					continue;
				}
				double delta = u[6 * s.Node] * s.D[0] + u[6 * s.Node + 1] * s.D[1] + u[6 * s.Node + 2] * s.D[2];
				springForce[i] = -s.K * delta;
				// Only model springs add to bearing: the part of their force along up, summed per
				// node.
				if (s.Spring != null)
				{
					bearing[s.Node] += springForce[i] * (s.D[0] * mUp[0] + s.D[1] * mUp[1] + s.D[2] * mUp[2]);
				}
			}
			for (int i = 0; i < bearing.Length; i++)
			{
				// That sum is divided by the node's tributary plate area to give a pressure; nodes
				// with no such area get 0.
				bearing[i] = mTributary[i] > 0.0 ? bearing[i] / mTributary[i] : 0.0;
			}

			var plateResults = mPlates.Select(p =>
			{
				var ue = Pick(u, p.Dofs);
				var n = p.Normal;
				// Each corner gets its X, Y and Z movement and its movement along the plate
				// normal.
				var displacements = Enumerable.Range(0, p.Plate.NodeCount).Select(c => new[]
				{
					ue[6 * c], ue[6 * c + 1], ue[6 * c + 2], ue[6 * c] * n[0] + ue[6 * c + 1] * n[1] + ue[6 * c + 2] * n[2]
				});
				var corners = p.Plate.Nodes.Select(node => bearing[mIndex[node]]);
				return new PlateResult(p.Plate, displacements, p.CornerForces(ue), corners);
			}).ToList();

			// An inactive one-way member is flagged, and its results are worked out as inactive.
			var memberResults = mBeams.Select((b, i) =>
				new MemberResult(b.Member, !beamActive[i], b.Results(Pick(u, b.Dofs), beamLoads[i], mCriteria.MemberStations, when, !beamActive[i]))).ToList();

			// Support springs made in Number have no Spring and are not reported; each result
			// carries the six movements of its node.
			var springResults = mSprings.Select((s, i) => (s, i)).Where(p => p.s.Spring != null).Select(p =>
				new SpringResult(p.s.Spring, !springActive[p.i], new ImmutableSpringResult(springForce[p.i], u.Skip(6 * p.s.Node).Take(6).ToArray()))).ToList();

			// The nonlinear flag is set for any method other than FirstOrder.
			return new NonlinearStaticResultCase(loadCase, scale, mCriteria.Method != StaticAnalysisMethod.FirstOrder, mIndex, u,
				plateResults, memberResults, springResults, Statics(u, loads, springForce, springActive, beamActive), selfWeight, selfWeightLocation);
		}

		/// <summary>
		/// Sums the applied loads and the reactions (fixed supports, springs and elastic
		/// supports), moments about the origin.
		/// </summary>
		private StaticsCheck Statics(double[] u, double[] loads, double[] springForce, bool[] springActive, bool[] beamActive)
		{
			var applied = new double[6];
			var reaction = new double[6];
			var r = new double[mFixed.Length];
			// Uses only active members and all plates; their forces k·u are kept only at fixed
			// DOFs, where they make up the support reactions.
			var elements = mBeams.Where((b, i) => beamActive[i]).Select(b => (b.GlobalStiffness, b.Dofs))
				.Concat(mPlates.Select(p => (p.GlobalStiffness, p.Dofs)));
			foreach (var (k, dofs) in elements)
			{
				var f = Dense.Multiply(k, Pick(u, dofs));
				for (int a = 0; a < dofs.Length; a++)
				{
					if (mFixed[dofs[a]])
					{
						r[dofs[a]] += f[a];
					}
				}
			}

			for (int i = 0; i < mModel.Nodes.Count; i++)
			{
				var node = mModel.Nodes[i];
				var load = new double[6];
				var react = new double[6];
				for (int d = 0; d < 6; d++)
				{
					int dof = 6 * i + d;
					load[d] = loads[dof];
					if (mFixed[dof])
					{
						// At a fixed DOF the reaction is the element force less any load applied
						// there; for example, element force 10 and a direct load of 3 give 7.
						react[d] += r[dof] - loads[dof];
					}
					else
					{
						double spring = d < 3 ? node.TranslationSpring : node.RotationSpring;
						// At a free DOF only the node's elastic spring reacts, against its
						// movement.
						react[d] -= spring * u[dof];
					}
				}
				foreach (int index in mSpringsAt[i].Where(index => springActive[index]))
				{
					var s = mSprings[index];
					for (int a = 0; a < 3; a++)
					{
						// An active spring's force counts along D; at a fixed translation that
						// component is taken back out, since r less the load there already holds
						// the whole reaction.
						double component = springForce[index] * s.D[a];
						react[a] += component;
						if (mFixed[6 * i + a])
						{
							react[a] -= component;
						}
					}
				}
				Sum(applied, node, load);
				Sum(reaction, node, react);
			}
			return new StaticsCheck(applied, reaction);
		}

		private static void Sum(double[] total, IPoint3D at, double[] f)
		{
			total[0] += f[0];
			total[1] += f[1];
			total[2] += f[2];
			// Moments are about the origin: the node's moment plus position × force; for example,
			// a force of 1 in Z at y = 1 adds 1 about X.
			total[3] += f[3] + at.Y * f[2] - at.Z * f[1];
			total[4] += f[4] + at.Z * f[0] - at.X * f[2];
			total[5] += f[5] + at.X * f[1] - at.Y * f[0];
		}
	}
}

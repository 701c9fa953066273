using System.Collections.Generic;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Load
{
	/// <summary>
	/// One static load case of a model: nodal, member and plate loads, and self weight as the
	/// model's weight times the gravity factors along global X, Y and Z.
	/// </summary>
	public class StaticLoadCase : FEAObject
	{
		private readonly List<NodalLoad> mNodalLoads = new List<NodalLoad>();
		private readonly List<MemberLoad> mMemberLoads = new List<MemberLoad>();
		private readonly List<PlateLoad> mPlateLoads = new List<PlateLoad>();
		private readonly List<CombinationCase> mCombination = new List<CombinationCase>();
		private readonly double[] mGravity = new double[3];

		public StaticLoadCase(string name, StructuralModel model)
			: base(name)
		{
			Model = model;
		}

		public string Name => ProductID;

		public StructuralModel Model { get; }

		public IReadOnlyList<NodalLoad> NodalLoads => mNodalLoads;

		public IReadOnlyList<MemberLoad> MemberLoads => mMemberLoads;

		public IReadOnlyList<PlateLoad> PlateLoads => mPlateLoads;

		/// <summary>
		/// The service cases and factors the case combines.
		/// </summary>
		public IReadOnlyList<CombinationCase> Combination => mCombination;

		public IReadOnlyList<double> Gravity => mGravity;

		public void AddNodalLoad(NodalLoad load) => mNodalLoads.Add(load);

		public void AddMemberLoad(MemberLoad load) => mMemberLoads.Add(load);

		public void AddPlateLoad(PlateLoad load) => mPlateLoads.Add(load);

		public void AddComboInfo(CombinationCase info) => mCombination.Add(info);

		public void GravityFactors(double[] factors)
		{
			for (int i = 0; i < 3; i++)
			{
				mGravity[i] = factors[i];
			}
		}
	}
}

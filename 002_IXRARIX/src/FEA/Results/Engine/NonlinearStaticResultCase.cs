using System.Collections.Generic;
using IXRARIX.Core.Interfaces;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Results.Engine
{
	/// <summary>
	/// A static case solved again and again while one-way elements changed state.
	/// </summary>
	public class NonlinearStaticResultCase : ResultCase
	{
		private readonly bool mGeometric;

		public NonlinearStaticResultCase(StaticLoadCase owner, double scale, bool includesGeometricK, Dictionary<Node, int> nodeIndex, double[] displacements,
			IReadOnlyList<PlateResult> plateResults, IReadOnlyList<MemberResult> memberResults, IReadOnlyList<SpringResult> springResults,
			StaticsCheck staticsCheck, IVector3D selfWeight, IPoint3D selfWeightLocation)
			: base(owner, scale, nodeIndex, displacements, plateResults, memberResults, springResults, staticsCheck)
		{
			mGeometric = includesGeometricK;
			SelfWeight = selfWeight;
			SelfWeightLocation = selfWeightLocation;
		}

		public override bool IsNonlinear => true;

		public override bool IncludesGeometricK => mGeometric;

		/// <summary>
		/// The total self-weight force of the case.
		/// </summary>
		public IVector3D SelfWeight { get; }

		/// <summary>
		/// Where the self weight acts; null with no self weight.
		/// </summary>
		public IPoint3D SelfWeightLocation { get; }
	}
}

using IXRARIX.Core.Engineering;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Load
{
	public enum MemberLoadType
	{
		/// <summary>
		/// A distributed load varying linearly from w1 at distance d1 to w2 at d2.
		/// </summary>
		MEMBER_UNIFORM
	}

	/// <summary>
	/// A load spread along part of a member: a force per length along a global axis (DX, DY, DZ)
	/// or a moment per length about one (RX, RY, RZ). Distances are from node 1.
	/// </summary>
	public class MemberLoad
	{
		public MemberLoad(string name, Member member, MemberLoadType type, double w1, double w2, double d1, double d2, GlobalDOF dof)
		{
			Name = name;
			Member = member;
			Type = type;
			W1 = w1;
			W2 = w2;
			D1 = d1;
			D2 = d2;
			DOF = dof;
		}

		public string Name { get; }

		public Member Member { get; }

		public MemberLoadType Type { get; }

		public double W1 { get; }

		public double W2 { get; }

		public double D1 { get; }

		public double D2 { get; }

		public GlobalDOF DOF { get; }

		public CombinationCase CaseInfo { get; set; }
	}
}

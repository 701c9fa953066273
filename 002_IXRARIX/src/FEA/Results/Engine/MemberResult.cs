using IXRARIX.Core.Engineering.Results;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Results.Engine
{
	/// <summary>
	/// The results of one member in one load case. A one-way member that would act the wrong way
	/// is removed: it carries nothing.
	/// </summary>
	public class MemberResult
	{
		public MemberResult(Member member, bool isRemoved, IMemberResult core)
		{
			Member = member;
			IsRemoved = isRemoved;
			Core = core;
		}

		public Member Member { get; }

		public bool IsRemoved { get; }

		public IMemberResult Core { get; }
	}
}

/*
 * Sends one member's check to the concrete column, steel or wood checker, chosen by the runtime
 * type of its parameters. A member with no results is turned away before any checker runs.
 */
using System.Linq;
using System.Threading;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Concrete.Column;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Members.Steel;
using IXRARIX.Design.Members.Steel.SteelCheck;
using IXRARIX.Design.Members.Wood;
using IXRARIX.Design.Members.Wood.WoodCheck;

namespace IXRARIX.Design.Members
{
	/// <summary>
	/// Checks a member with the design its parameters are for: concrete columns by interaction,
	/// steel by AISC 360, wood by the NDS.
	/// </summary>
	public static class MemberChecker
	{
		public static MemberCheck Check(DesignMember member, MemberParameters parameters, CancellationToken cancel)
		{
			Debugging.AssertObject(member, "member sent to MemberChecker.Check");
			Debugging.AssertObject(parameters, "parameters sent to MemberChecker.Check");
			// A member without results gets a check that carries only this message.
			if (!member.Results.Any())
			{
				return new MemberCheck(member.ID, "There are no results to check.");
			}
			switch (parameters)
			{
				case ConcreteMemberParameters concrete:
					return ConcreteColumnChecker.Check(member, concrete, cancel);
				// The cancellation token is passed unchanged to whichever checker runs.
				case SteelParameters steel:
					return SteelMemberChecker.Check(member, steel, cancel);
				case WoodParameters wood:
					return WoodMemberChecker.Check(member, wood, cancel);
				// Any other parameters type gets a check holding only a message that names its
				// design type.
				default:
					return new MemberCheck(member.ID, parameters.DesignType.Name() + " members are not designed by this program.");
			}
		}
	}
}

using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Design.Members.Model
{
	public static class Bracing
	{
		/// <summary>
		/// A member braced only at its ends, at every brace location.
		/// </summary>
		public static MemberBracing MakeUnbraced(double length) =>
			new MemberBracing(length,
				ImmutableDictionary<BraceLocation, ImmutableArray<double>>.Empty
					.Add(BraceLocation.TopLateral, MemberBracing.Points(length, Enumerable.Empty<double>()))
					.Add(BraceLocation.BottomLateral, MemberBracing.Points(length, Enumerable.Empty<double>()))
					.Add(BraceLocation.Strong, MemberBracing.Points(length, Enumerable.Empty<double>())),
				ImmutableHashSet<BraceLocation>.Empty);
	}
}

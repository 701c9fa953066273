using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The concrete design specifications and the provisions of each.
	/// </summary>
	public static class ConcreteCodes
	{
		/// <summary>
		/// Stored in files by value: append only.
		/// </summary>
		public enum Specification
		{
			ACI2014,
			ACI2019,
			ACI350,
			CSA2014
		}

		public static Specification Default => Specification.ACI2019;

		public static IReadOnlyList<Specification> MemberSpecifications { get; } = new[] { Specification.ACI2014, Specification.ACI2019, Specification.ACI350, Specification.CSA2014 };

		public static IReadOnlyList<Specification> SlabSpecifications { get; } = new[] { Specification.ACI2014, Specification.ACI2019, Specification.ACI350, Specification.CSA2014 };

		public static string Name(this Specification spec) => GetSpecification(spec).Name;

		public static bool IsACI318Spec(this Specification spec) => spec == Specification.ACI2014 || spec == Specification.ACI2019;

		public static bool IsACI350Spec(this Specification spec) => spec == Specification.ACI350;

		/// <summary>
		/// The clause giving the minimum flexural steel of beams, which slabs may also be held to.
		/// </summary>
		public static string FlexuralAsMinReference(Specification spec) => GetSpecification(spec).Clause("9.6.1.2", "10.5.1", "10.5.1.2");

		public static IConcreteSlabSpec GetSlabSpecification(Specification spec) => GetSpecification(spec);

		public static ConcreteSpec GetSpecification(Specification spec)
		{
			switch (spec)
			{
				case Specification.ACI2014:
					return ACI318_14Spec.Instance;
				case Specification.ACI2019:
					return ACI318_19Spec.Instance;
				case Specification.ACI350:
					return ACI350Spec.Instance;
				case Specification.CSA2014:
					return CSA2014Spec.Instance;
				default:
					throw new IXRARIXException("Unknown concrete specification " + spec);
			}
		}
	}
}

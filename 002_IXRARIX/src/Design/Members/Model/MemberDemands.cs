using System;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Model;

namespace IXRARIX.Design.Members.Model
{
	/// <summary>
	/// The analysis results of one member element in one result case, as design reads them.
	/// Forces are scaled by ForceFactor and moments by MomentFactor; the ignore flags drop the
	/// axial force, the torsion or the weak-axis shear and moment.
	/// </summary>
	public sealed class MemberDemands
	{
		public MemberDemands(bool ignoreAxial, bool ignoreTorsion, bool ignoreWeakAxis, ParentCombination parent, IMemberResult result, int elementID, double forceFactor, double momentFactor)
		{
			IgnoreAxial = ignoreAxial;
			IgnoreTorsion = ignoreTorsion;
			IgnoreWeakAxis = ignoreWeakAxis;
			Parent = parent;
			Result = result;
			ElementID = elementID;
			ForceFactor = forceFactor;
			MomentFactor = momentFactor;
		}

		public bool IgnoreAxial { get; }
		public bool IgnoreTorsion { get; }
		public bool IgnoreWeakAxis { get; }
		public ParentCombination Parent { get; }
		public IMemberResult Result { get; }
		public int ElementID { get; }
		public double ForceFactor { get; }
		public double MomentFactor { get; }

		public int Locations => Result.Locations;

		public double Offset(int location) => Result.Offset(location);

		/// <summary>
		/// The internal force at a station: compression and the moment that puts the +y side in
		/// tension (for Mz) are positive, as the analysis gives them.
		/// </summary>
		public double Force(MemberForce type, int location)
		{
			switch (type)
			{
				case MemberForce.Fx:
					return IgnoreAxial ? 0.0 : ForceFactor * Result[type, location];
				case MemberForce.Mx:
					return IgnoreTorsion ? 0.0 : MomentFactor * Result[type, location];
				case MemberForce.Vz:
					return IgnoreWeakAxis ? 0.0 : ForceFactor * Result[type, location];
				case MemberForce.My:
					return IgnoreWeakAxis ? 0.0 : MomentFactor * Result[type, location];
				case MemberForce.Vy:
					return ForceFactor * Result[type, location];
				default:
					return MomentFactor * Result[type, location];
			}
		}

		/// <summary>
		/// The force at any offset, linear between the stations on either side; at an offset the
		/// result gives twice (the two sides of a joint between elements), the side of the larger
		/// magnitude.
		/// </summary>
		public double ForceAt(MemberForce type, double offset)
		{
			int count = Locations;
			if (count == 1 || offset <= Offset(0))
			{
				return Force(type, 0);
			}
			for (int i = 1; i < count; i++)
			{
				double o0 = Offset(i - 1), o1 = Offset(i);
				if (offset <= o1)
				{
					if (i + 1 < count && DoubleUtility.EqualsWithTolerance(offset, o1, 1e-6) && DoubleUtility.EqualsWithTolerance(Offset(i + 1), o1, 1e-6)
						&& Math.Abs(Force(type, i + 1)) > Math.Abs(Force(type, i)))
					{
						return Force(type, i + 1);
					}
					double t = o1 > o0 ? (offset - o0) / (o1 - o0) : 1.0;
					return Force(type, i - 1) + t * (Force(type, i) - Force(type, i - 1));
				}
			}
			return Force(type, count - 1);
		}
	}
}

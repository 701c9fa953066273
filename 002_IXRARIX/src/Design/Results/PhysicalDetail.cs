using IXRARIX.Core.Units;

namespace IXRARIX.Design.Results
{
	/// <summary>
	/// A named value in internal units, shown in the current display units.
	/// </summary>
	public sealed class PhysicalDetail : Detail
	{
		private readonly string mName;
		private readonly double mValue;
		private readonly ETUnit mUnit;

		public PhysicalDetail(string name, double value, ETUnit unit)
		{
			mName = name;
			mValue = value;
			mUnit = unit;
		}

		public override string Name => mName;

		public double Value => mValue;

		public ETUnit Unit => mUnit;

		public override string Display => mName + " = " + Core.Units.Unit.ShowWithUnit(mValue, mUnit);

		public override bool Equals(object obj) => obj is PhysicalDetail other && other.mName == mName && other.mValue.Equals(mValue) && other.mUnit == mUnit;

		public override int GetHashCode() => mName.GetHashCode() ^ mValue.GetHashCode();
	}
}

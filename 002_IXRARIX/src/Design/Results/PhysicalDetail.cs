using IXRARIX.Core.Units;

namespace IXRARIX.Design.Results
{
	/// <summary>
	/// A named value in internal units, shown in the current display units; a value per inch of
	/// width (a slab's steel area) is shown per large length unit (in²/ft, mm²/m).
	/// </summary>
	public sealed class PhysicalDetail : Detail
	{
		private readonly string mName;
		private readonly double mValue;
		private readonly ETUnit mUnit;
		private readonly bool mPerWidth;

		public PhysicalDetail(string name, double value, ETUnit unit)
			: this(name, value, unit, false)
		{
		}

		public PhysicalDetail(string name, double value, ETUnit unit, bool perWidth)
		{
			mName = name;
			mValue = value;
			mUnit = unit;
			mPerWidth = perWidth;
		}

		public override string Name => mName;

		public double Value => mValue;

		public ETUnit Unit => mUnit;

		public bool PerWidth => mPerWidth;

		public override string Display => mName + " = " + (mPerWidth
			? Core.Units.Unit.ShowWithUnit(mValue * Core.Units.Unit.ToInternal(ETUnit.LENGTH_LARGE_UNIT, 1.0), mUnit) + "/" + Core.Units.Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT)
			: Core.Units.Unit.ShowWithUnit(mValue, mUnit));

		public override bool Equals(object obj) => obj is PhysicalDetail other && other.mName == mName && other.mValue.Equals(mValue) && other.mUnit == mUnit && other.mPerWidth == mPerWidth;

		public override int GetHashCode() => mName.GetHashCode() ^ mValue.GetHashCode();
	}
}

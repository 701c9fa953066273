using System;
using System.Globalization;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// A number kept in internal units; its text is the number in the display units of UnitType,
	/// culture invariant, rounded to the given decimals (-1 for no rounding).
	/// </summary>
	public class PhysicalPreference : PreferenceItem, IPhysicalPreference
	{
		readonly double mDefault;
		readonly ETUnitRange mRange;
		readonly double mMinimum;
		readonly double mMaximum;
		readonly int mDecimals;

		public PhysicalPreference( string name, double defaultValue, ETUnit unit, double minimum, double maximum, int decimals = -1 )
			: this( name, defaultValue, unit, ETUnitRange.SPECIFIED_RANGE, minimum, maximum, decimals )
		{
		}

		public PhysicalPreference( string name, double defaultValue, ETUnit unit, ETUnitRange range, int decimals )
			: this( name, defaultValue, unit, range, double.NegativeInfinity, double.PositiveInfinity, decimals )
		{
		}

		PhysicalPreference( string name, double defaultValue, ETUnit unit, ETUnitRange range, double minimum, double maximum, int decimals )
			: base( name )
		{
			mDefault = defaultValue;
			UnitType = unit;
			mRange = range;
			mMinimum = minimum;
			mMaximum = maximum;
			mDecimals = decimals;
			DoubleValue = defaultValue;
		}

		public double DoubleValue { get; private set; }
		public ETUnit UnitType { get; }

		public override void ResetDefault() => DoubleValue = mDefault;

		public override string ValueText
		{
			get
			{
				double shown = Unit.ConvertToCurrent( DoubleValue, UnitType );
				return (mDecimals < 0 ? shown : Math.Round( shown, mDecimals )).ToString( "G15", CultureInfo.InvariantCulture );
			}
		}

		/// <summary>
		/// Takes a number in display units; false when it is no number or out of range.
		/// </summary>
		public override bool SetValue( string text )
		{
			var value = DoubleUtility.TryParse( text );
			if( value == null )
				return false;
			double internalValue = Unit.ToInternal( UnitType, value.Value );
			if( ValueRange.Check( UnitType, mRange, mMinimum, mMaximum, internalValue ) != null )
				return false;
			DoubleValue = internalValue;
			return true;
		}
	}
}

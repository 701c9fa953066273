/*
 * Keeps an integer that starts at and resets to its default; SetValue takes only trimmed,
 * culture-invariant integer text within the bounds.
 */
using System.Globalization;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// An integer kept within [min, max].
	/// </summary>
	public class IntPreference : PreferenceItem, IIntPreference
	{
		readonly int mDefault;
		readonly int mMin;
		readonly int mMax;

		public IntPreference( string name, int defaultValue, int min, int max )
			: base( name )
		{
			mDefault = defaultValue;
			mMin = min;
			mMax = max;
			IntValue = defaultValue;
		}

		public int IntValue { get; private set; }

		public override void ResetDefault() => IntValue = mDefault;

		public override string ValueText => IntValue.ToString( CultureInfo.InvariantCulture );

		public override bool SetValue( string text )
		{
			// Both bounds are inclusive: with min 1 and max 20, "20" is taken, while "21" returns
			// false and the value stays.
			if( !int.TryParse( text?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value ) || value < mMin || value > mMax )
				return false;
			IntValue = value;
			return true;
		}
	}
}

/*
 * Adapts one reflected property of a UIObject to the IXRARIXPropertyInfo row interface. Reads go
 * through PropertyInfo.GetValue, and through the IDictionary indexer when a key is set; writes go
 * through Convert, which turns text into the property's type, then through PropertyInfo.SetValue
 * or the owner's SetDynamicValue. Labels, visibility, units and drop-down lists are asked of the
 * owner by the property name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data
{
	/// <summary>
	/// The grid row of one property of a UIObject, or of one entry (Key) of its dictionary
	/// property; everything it shows comes from the object's virtual members.
	/// </summary>
	class PropertyRow : IXRARIXPropertyInfo
	{
		readonly UIObject mOwner;
		readonly PropertyInfo mProperty;
		/// <summary>
		/// Called on every IsVisible read, so it can depend on state at that moment.
		/// </summary>
		readonly Func<bool> mShown;
		readonly string mKey;

		public PropertyRow( UIObject owner, PropertyInfo property, Func<bool> shown, string key )
		{
			mOwner = owner;
			mProperty = property;
			mShown = shown;
			mKey = key;
		}

		public string ID => mProperty.Name;
		public string DisplayName => mKey ?? mOwner.DisplayName( ID );
		public string Description => mOwner.Description( ID );
		public string Category => mOwner.Category( ID );
		/// <summary>
		/// A keyed row takes the property to be a generic dictionary and uses its second type
		/// argument, so Dictionary&lt;string, double&gt; gives double.
		/// </summary>
		public Type PropertyType => mKey == null ? mProperty.PropertyType : mProperty.PropertyType.GetGenericArguments()[1];

		public bool IsVisible => mShown() && mOwner.Visible( ID, Category );

		/// <summary>
		/// A dictionary entry is edited through SetDynamicValue even when the property has no
		/// setter.
		/// </summary>
		public bool IsPropertyReadOnly => mKey == null && mOwner.IsPropertyReadOnly( ID );

		public bool IsDialogControl => mProperty.GetCustomAttribute<DialogControlAttribute>() != null;
		public bool IsStringComboBox => mProperty.GetCustomAttribute<StringComboBoxAttribute>() != null || StringDropDownOptions != null;
		public bool HasUnits => mOwner.UnitsAttribute( ID ) != null;
		public string UnitLabel => HasUnits ? Unit.showUnit( mOwner.UnitsAttribute( ID ).Unit ) : null;
		public IntValueRange IntRange => mProperty.GetCustomAttribute<IntValueRangeAttribute>()?.Range;
		public IReadOnlyDictionary<string, Enum> DropDownOptions => mOwner.EnumConverter( ID );
		public IReadOnlyList<string> StringDropDownOptions => mOwner.StringDropDownOptions( ID );

		/// <summary>
		/// Rows match by ID, category and display name, so two keys of one dictionary property are
		/// different rows.
		/// </summary>
		public bool IsSameProperty( IXRARIXPropertyInfo otherProp ) => otherProp.ID == ID && otherProp.Category == Category && otherProp.DisplayName == DisplayName;

		public double Parse( string var, out string error )
		{
			error = null;
			var value = DoubleUtility.TryParse( var );
			if( value == null )
			{
				error = "'" + var + "' is not a number.";
				return 0;
			}
			var units = mOwner.UnitsAttribute( ID );
			if( units == null )
				return value.Value;
			// Only numbers with units are range-checked, and the value is returned even when error
			// is set, so callers must check error.
			double internalValue = Unit.ToInternal( units.Unit, value.Value );
			error = ValueRange.Check( units.Unit, units.Range, units.Minimum, units.Maximum, internalValue );
			return internalValue;
		}

		public object GetRawValue()
		{
			var value = mProperty.GetValue( mOwner );
			return mKey == null ? value : ((IDictionary)value)[mKey];
		}

		public object GetValue() => mKey == null ? mOwner.DisplayValue( ID, true ) : mOwner.Display( ID, GetRawValue(), true );

		/// <summary>
		/// Takes the value itself or its text: enum drop-down texts, BooleanText words, numbers in
		/// display units.
		/// </summary>
		public void SetValue( object value )
		{
			var converted = Convert( value );
			if( mKey == null )
				mProperty.SetValue( mOwner, converted );
			else
				mOwner.SetDynamicValue( ID, mKey, converted );
		}

		object Convert( object value )
		{
			var type = PropertyType;
			if( value == null || type.IsInstanceOfType( value ) )
				return value;
			var text = value.ToString().Trim();
			if( type.IsEnum )
			{
				var options = DropDownOptions;
				// A drop-down display text wins; otherwise the member name is parsed ignoring
				// case, and Enum.Parse throws for unknown text.
				if( options != null && options.TryGetValue( text, out var e ) )
					return e;
				return Enum.Parse( type, text, true );
			}
			if( type == typeof( bool ) )
				return text == mOwner.BoolText( ID, true ) || string.Equals( text, "True", StringComparison.OrdinalIgnoreCase );
			if( type == typeof( double ) )
			{
				double d = Parse( text, out string error );
				if( error != null )
					throw new IXRARIXException( error );
				return d;
			}
			if( type == typeof( int ) )
			{
				var range = IntRange;
				// Integers are read in the current culture; with a range, both bounds are
				// inclusive.
				if( !int.TryParse( text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int i ) || (range != null && (i < range.Minimum || i > range.Maximum)) )
					throw new IXRARIXException( "'" + text + "' is not a whole number in the allowed range." );
				return i;
			}
			// Every other type goes to ChangeType with the original value, not the trimmed text.
			return System.Convert.ChangeType( value, type, CultureInfo.CurrentCulture );
		}

		public string DisplayBoolean() => GetRawValue() is bool b ? mOwner.BoolText( ID, b ) : null;

		public void ShowDialog() => mOwner.ShowDialog( ID );
	}
}

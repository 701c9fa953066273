using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data
{
	/// <summary>
	/// One row of a property grid: how to show, edit and validate one value.
	/// </summary>
	public interface IXRARIXPropertyInfo
	{
		/// <summary>
		/// The key of the property; rows with equal ID and Category show the same value.
		/// </summary>
		string ID { get; }
		string DisplayName { get; }
		string Description { get; }
		string Category { get; }
		Type PropertyType { get; }

		bool IsVisible { get; }
		bool IsPropertyReadOnly { get; }
		bool IsDialogControl { get; }
		bool IsStringComboBox { get; }
		bool HasUnits { get; }
		string UnitLabel { get; }
		IntValueRange IntRange { get; }

		/// <summary>
		/// Display texts mapped to the enum values a drop down offers, or null.
		/// </summary>
		IReadOnlyDictionary<string, Enum> DropDownOptions { get; }
		IReadOnlyList<string> StringDropDownOptions { get; }

		bool IsSameProperty( IXRARIXPropertyInfo otherProp );

		/// <summary>
		/// Reads text typed in display units as an internal value; error is null when it is
		/// acceptable.
		/// </summary>
		double Parse( string var, out string error );

		/// <summary>
		/// The value formatted for display.
		/// </summary>
		object GetValue();

		/// <summary>
		/// The unformatted value, for copy and paste.
		/// </summary>
		object GetRawValue();

		void SetValue( object value );
		string DisplayBoolean();
		void ShowDialog();
	}
}

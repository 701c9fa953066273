/*
 * A grid row whose text sits in a field that UpdateValue replaces, and whose raw and shown values
 * are both that text. Every edit path refuses: Parse returns 0 with an error message, while
 * SetValue and ShowDialog throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data
{
	/// <summary>
	/// A grid row that only shows a text, such as a total over the selected objects.
	/// </summary>
	public class ReadOnlyPropertyInfo : IXRARIXPropertyInfo
	{
		string mValue;

		public ReadOnlyPropertyInfo( string id, string displayName, string description, string category, string value )
		{
			ID = id;
			DisplayName = displayName;
			Description = description;
			Category = category;
			mValue = value;
		}

		public void UpdateValue( string value ) => mValue = value;

		public string ID { get; }
		public string DisplayName { get; }
		public string Description { get; }
		public string Category { get; }
		public Type PropertyType => typeof( string );
		public bool IsVisible => true;
		public bool IsPropertyReadOnly => true;
		public bool IsDialogControl => false;
		public bool IsStringComboBox => false;
		public bool HasUnits => false;
		public string UnitLabel => null;
		public IntValueRange IntRange => null;
		public IReadOnlyDictionary<string, Enum> DropDownOptions => null;
		public IReadOnlyList<string> StringDropDownOptions => null;

		/// <summary>
		/// The display name is not compared, so any row with the same ID and category matches.
		/// </summary>
		public bool IsSameProperty( IXRARIXPropertyInfo otherProp ) => otherProp.ID == ID && otherProp.Category == Category;

		/// <summary>
		/// The error is set on every call, so a caller that checks it never uses the returned 0.
		/// </summary>
		public double Parse( string var, out string error )
		{
			error = DisplayName + " cannot be changed.";
			return 0;
		}

		public object GetValue() => mValue;
		public object GetRawValue() => mValue;

		public void SetValue( object value ) => throw new InvalidOperationException( DisplayName + " cannot be changed." );

		public string DisplayBoolean() => null;

		public void ShowDialog() => throw new InvalidOperationException( DisplayName + " has no dialog." );
	}
}

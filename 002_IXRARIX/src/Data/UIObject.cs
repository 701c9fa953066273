using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data
{
	/// <summary>
	/// Base of the objects a property grid edits. Every public property is a row, described by
	/// its attributes (Category, DisplayName, Description, ReadOnly, Browsable(false) to leave it
	/// out, Units, BooleanText, IntValueRange, DialogControl, StringComboBox); the virtual members
	/// let a class change any of that per property. A property holding a UIObject shows that
	/// object's rows, and a string-keyed dictionary shows a row per entry.
	/// </summary>
	public abstract class UIObject : INotifyPropertyChanged
	{
		public static readonly BoolPreference TreatEnterAsTab = new BoolPreference( "Treat Enter as Tab", false, BoolPreference.Display.YesNo );

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged( string propertyName )
			=> PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );

		/// <summary>
		/// Set by the inspector showing the object; called when the set of rows changes.
		/// </summary>
		public Action CategoriesInvalid { get; set; }

		public void InvalidateCategories() => CategoriesInvalid?.Invoke();

		/// <summary>
		/// A drop-down map from display text to enum value, built on first use.
		/// </summary>
		public static Lazy<IReadOnlyDictionary<string, Enum>> MakeLazyMap<T>( IEnumerable<T> values, Func<T, string> name ) where T : Enum
			=> new Lazy<IReadOnlyDictionary<string, Enum>>( () => values.ToDictionary( name, v => (Enum)v ) );

		/// <summary>
		/// The title of an inspector of such objects: the class's DisplayName, else its name.
		/// </summary>
		public virtual string Heading( bool plural )
		{
			var name = GetType().GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? GetType().Name;
			return plural ? name + "s" : name;
		}

		public virtual IEnumerable<IXRARIXPropertyInfo> BrowsableProperties() => Rows( () => true ).ToList();

		/// <summary>
		/// The object's visible rows as a report: one sub-category per property category, in the
		/// grid's order, each row its display name and displayed value.
		/// </summary>
		public ReportCategory BuildReport()
			=> new ReportCategory( Heading( false ),
				BrowsableProperties().Where( r => r.IsVisible ).GroupBy( r => r.Category )
					.Select( g => new ReportCategory( g.Key, Enumerable.Empty<ReportCategory>(),
						g.Select( r => new ReportResult( r.DisplayName, Convert.ToString( r.GetValue(), CultureInfo.CurrentCulture ) ) ) ) ),
				Enumerable.Empty<ReportResult>() );

		IEnumerable<IXRARIXPropertyInfo> Rows( Func<bool> shown )
		{
			foreach( var prop in GetType().GetProperties( BindingFlags.Public | BindingFlags.Instance ) )
			{
				if( prop.GetIndexParameters().Length > 0 || prop.GetMethod == null || !(prop.GetCustomAttribute<BrowsableAttribute>()?.Browsable ?? true) )
					continue;
				string name = prop.Name;
				if( typeof( UIObject ).IsAssignableFrom( prop.PropertyType ) )
				{
					if( prop.GetValue( this ) is UIObject inner )
					{
						foreach( var row in inner.Rows( () => shown() && Visible( name, Category( name ) ) ) )
							yield return row;
					}
				}
				else if( typeof( IDictionary ).IsAssignableFrom( prop.PropertyType ) && prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericArguments()[0] == typeof( string ) )
				{
					foreach( DictionaryEntry entry in (IDictionary)prop.GetValue( this ) )
						yield return new PropertyRow( this, prop, shown, (string)entry.Key );
				}
				else
				{
					yield return new PropertyRow( this, prop, shown, null );
				}
			}
		}

		protected PropertyInfo GetProperty( string propertyName ) => GetType().GetProperty( propertyName );

		protected object GetRawValue( string propertyName ) => GetProperty( propertyName ).GetValue( this );

		public virtual string Category( string propertyName ) => GetProperty( propertyName )?.GetCustomAttribute<CategoryAttribute>()?.Category ?? CategoryAttribute.Default.Category;

		public virtual string DisplayName( string propertyName ) => GetProperty( propertyName )?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? propertyName;

		public virtual string Description( string propertyName ) => GetProperty( propertyName )?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? "";

		/// <summary>
		/// Read only without a public setter or when marked ReadOnly.
		/// </summary>
		public virtual bool IsPropertyReadOnly( string propertyName )
		{
			var prop = GetProperty( propertyName );
			return prop?.SetMethod == null || !prop.SetMethod.IsPublic || (prop.GetCustomAttribute<ReadOnlyAttribute>()?.IsReadOnly ?? false);
		}

		public virtual bool Visible( string propertyName, string categoryName ) => true;

		public virtual bool CategoryStartsExpanded( string categoryName ) => true;

		/// <summary>
		/// For an enum property, its values under their readable names; null otherwise.
		/// </summary>
		public virtual IReadOnlyDictionary<string, Enum> EnumConverter( string propertyName )
		{
			var type = GetProperty( propertyName )?.PropertyType;
			return type != null && type.IsEnum ? Enum.GetValues( type ).Cast<Enum>().ToDictionary( v => EnumHelpers.GetNiceName( v ), v => v ) : null;
		}

		/// <summary>
		/// The texts a string property offers; null when it is typed freely.
		/// </summary>
		public virtual IReadOnlyList<string> StringDropDownOptions( string propertyName ) => null;

		public virtual UnitsAttribute UnitsAttribute( string propertyName ) => GetProperty( propertyName )?.GetCustomAttribute<UnitsAttribute>();

		/// <summary>
		/// Derived classes open the dialog of a DialogControl property; afterwards the property
		/// may hold a new value, which this announces.
		/// </summary>
		public virtual void ShowDialog( string propertyName ) => OnPropertyChanged( propertyName );

		/// <summary>
		/// Sets one entry of a dictionary property.
		/// </summary>
		public virtual void SetDynamicValue( string propertyName, string key, object value )
		{
			((IDictionary)GetRawValue( propertyName ))[key] = value;
			OnPropertyChanged( propertyName );
		}

		/// <summary>
		/// Thermal coefficients are shown in scientific notation, everything else plainly; both
		/// with the program's decimal places.
		/// </summary>
		protected void GetFormat( string propertyName, PropertyInfo prop, out ETUnitFormat format, out int precision )
		{
			var unit = (UnitsAttribute( propertyName ) ?? prop?.GetCustomAttribute<UnitsAttribute>())?.Unit;
			format = unit == ETUnit.THERMAL_COEFFICIENT_UNIT ? ETUnitFormat.SCIENTIFIC_UNIT : ETUnitFormat.NICE_UNIT;
			precision = -1;
		}

		/// <summary>
		/// The value as the grid shows it: numbers in display units, booleans by their
		/// BooleanText, enums by their drop-down text.
		/// </summary>
		public virtual string DisplayValue( string propertyName, bool showUnit )
			=> Display( propertyName, GetRawValue( propertyName ), showUnit );

		internal string Display( string propertyName, object value, bool showUnit )
		{
			var units = UnitsAttribute( propertyName );
			switch( value )
			{
				case null:
					return "";
				case double d when units != null:
					GetFormat( propertyName, GetProperty( propertyName ), out var format, out int precision );
					return Unit.show( units.Unit, d, format, precision, showUnit ? ETShowUnit.SHOW_UNIT : ETShowUnit.NO_UNIT );
				case bool b:
					return BoolText( propertyName, b );
				case Enum e:
					return EnumConverter( propertyName )?.FirstOrDefault( p => p.Value.Equals( e ) ).Key ?? EnumHelpers.GetNiceName( e );
				default:
					return value.ToString();
			}
		}

		internal string BoolText( string propertyName, bool value )
		{
			var text = GetProperty( propertyName )?.GetCustomAttribute<BooleanTextAttribute>();
			return text == null ? (value ? "True" : "False") : (value ? text.TrueText : text.FalseText);
		}
	}
}

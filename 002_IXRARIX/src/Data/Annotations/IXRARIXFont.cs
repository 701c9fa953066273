/*
 * Holds a font's family name, size in points and style, which never change once made, and turns
 * them into text and back. ToString writes "name, size, style" with the size in invariant culture,
 * and Parse reads that form, returning null for malformed text.
 */
using System.Globalization;

namespace IXRARIX.Data.Annotations
{
	public enum IXRARIXFontStyle
	{
		Regular,
		Bold
	}

	/// <summary>
	/// Font family name, size in points and style.
	/// </summary>
	public class IXRARIXFont
	{
		public IXRARIXFont( string name, double size, IXRARIXFontStyle style )
		{
			Name = name;
			Size = size;
			Style = style;
		}

		public string Name { get; }
		public double Size { get; }
		public IXRARIXFontStyle Style { get; }

		/// <summary>
		/// "Arial, 10, Bold", the form Parse reads back.
		/// </summary>
		public override string ToString() => Name + ", " + Size.ToString( CultureInfo.InvariantCulture ) + ", " + Style;

		public static IXRARIXFont Parse( string text )
		{
			var parts = text?.Split( ',' );
			// A family name that contains a comma splits into more than three parts and is
			// rejected.
			if( parts == null || parts.Length != 3 || string.IsNullOrWhiteSpace( parts[0] ) )
				return null;
			if( !double.TryParse( parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double size ) || size <= 0 )
				return null;
			// Enum.TryParse also accepts a number such as "1", which gives Bold.
			if( !System.Enum.TryParse( parts[2].Trim(), out IXRARIXFontStyle style ) )
				return null;
			return new IXRARIXFont( parts[0].Trim(), size, style );
		}
	}
}

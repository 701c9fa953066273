/*
 * Packs a colour's four bytes into one 32-bit int, alpha in the top byte, and writes and reads
 * that int as eight hex digits after '#'. FromArgb(int) and ToArgb undo each other, so TryParse of
 * ToString gives back the same colour. Each named colour is built anew on every access through
 * Rgb, which sets alpha to 255.
 */
using System.Globalization;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// A colour as alpha, red, green and blue bytes; the named colours carry the usual web values.
	/// </summary>
	public readonly struct IXRARIXColor
	{
		public IXRARIXColor( byte a, byte r, byte g, byte b )
		{
			A = a;
			R = r;
			G = g;
			B = b;
		}

		public byte A { get; }
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		/// <summary>
		/// Each cast to byte keeps only the low 8 bits, so 256 becomes 0.
		/// </summary>
		public static IXRARIXColor FromArgb( int a, int r, int g, int b ) => new IXRARIXColor( (byte)a, (byte)r, (byte)g, (byte)b );

		public static IXRARIXColor FromArgb( int argb ) => FromArgb( (argb >> 24) & 0xFF, (argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF );

		/// <summary>
		/// An alpha of 0x80 or more sets the sign bit and makes the int negative; the X8 format
		/// still writes all eight digits.
		/// </summary>
		public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

		/// <summary>
		/// "#AARRGGBB", the form Parse reads back.
		/// </summary>
		public override string ToString() => "#" + ToArgb().ToString( "X8", CultureInfo.InvariantCulture );

		public static bool TryParse( string text, out IXRARIXColor color )
		{
			color = default;
			if( text == null || !text.StartsWith( "#" ) )
				return false;
			// HexNumber takes no sign or prefix; nine digits overflow and fail, "FFFFFFFF" parses
			// to -1 and splits back into four 255s, and fewer digits leave the high bytes zero, so
			// "#FF00" has alpha 0.
			if( !int.TryParse( text.Substring( 1 ), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int argb ) )
				return false;
			color = FromArgb( argb );
			return true;
		}

		/// <summary>
		/// The unchecked cast turns 0xFF000000, above int.MaxValue, into the int with only its top
		/// byte set.
		/// </summary>
		static IXRARIXColor Rgb( int rgb ) => FromArgb( unchecked( (int)0xFF000000 ) | rgb );

		public static IXRARIXColor Aquamarine => Rgb( 0x7FFFD4 );
		public static IXRARIXColor Black => Rgb( 0x000000 );
		public static IXRARIXColor Blue => Rgb( 0x0000FF );
		public static IXRARIXColor Chartreuse => Rgb( 0x7FFF00 );
		public static IXRARIXColor DarkBlue => Rgb( 0x00008B );
		public static IXRARIXColor DarkGreen => Rgb( 0x006400 );
		public static IXRARIXColor DarkRed => Rgb( 0x8B0000 );
		public static IXRARIXColor DeepSkyBlue => Rgb( 0x00BFFF );
		public static IXRARIXColor Gray => Rgb( 0x808080 );
		public static IXRARIXColor Green => Rgb( 0x008000 );
		public static IXRARIXColor GreenYellow => Rgb( 0xADFF2F );
		public static IXRARIXColor LightGray => Rgb( 0xD3D3D3 );
		public static IXRARIXColor LightSkyBlue => Rgb( 0x87CEFA );
		public static IXRARIXColor MediumVioletRed => Rgb( 0xC71585 );
		public static IXRARIXColor Orange => Rgb( 0xFFA500 );
		public static IXRARIXColor Red => Rgb( 0xFF0000 );
		public static IXRARIXColor Silver => Rgb( 0xC0C0C0 );
		public static IXRARIXColor Teal => Rgb( 0x008080 );
		public static IXRARIXColor Tomato => Rgb( 0xFF6347 );
		public static IXRARIXColor White => Rgb( 0xFFFFFF );
		public static IXRARIXColor Yellow => Rgb( 0xFFFF00 );
	}
}

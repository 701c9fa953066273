/*
 * Holds two immutable settings for aluminum member design: which heat-affected zone applies along
 * a member, and which of eight material strengths are replaced by user values. Both types change
 * only through With methods that return new instances. Both compare doubles through DoubleUtility
 * and write their fields to a binary stream between two copies of a version marker.
 * AluminumMaterialOverrides can also be built from XML flag/value pairs, and GetDesignMaterial
 * applies it to a material's builder. UIAluminumMaterialOverrides wraps one instance for a
 * property editor, replacing AMO on every edit and hiding value rows whose override is off.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Materials.Builders;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Design.Members.Aluminum
{
	/// <summary>
	/// Controls which heat-affected zone properties are applied to a member
	/// </summary>
	public sealed class HeatAffectedZone
	{
		#region immutable / constructors
		/// <summary>
		/// None marks no zone. Full marks the whole length; its 0.5 fractions only take effect if
		/// WithRegion later switches the type to Fractions.
		/// </summary>
		static HeatAffectedZone()
		{
			None = new HeatAffectedZone( ZoneType.None, 0, 0 );
			Full = new HeatAffectedZone( ZoneType.FullLength, 0.5, 0.5 );
		}

		/// <summary>
		/// Private, so instances come only from None, Full, the With methods or the stream
		/// constructor.
		/// </summary>
		private HeatAffectedZone( ZoneType type, double startFraction, double endFraction )
		{
			Type = type;
			StartFraction = startFraction;
			EndFraction = endFraction;
		}

		public enum ZoneType
		{
			None,
			FullLength,
			/// <summary>
			/// End zones are sized by StartFraction from the start and by EndFraction from the far
			/// end.
			/// </summary>
			Fractions
		}

		public static HeatAffectedZone None
		{ get; private set; }

		public static HeatAffectedZone Full
		{ get; private set; }

		public ZoneType Type
		{ get; private set; }

		public double StartFraction
		{ get; private set; }

		public double EndFraction
		{ get; private set; }
		#endregion immutable / constructors
		#region clone methods
		/// <summary>
		/// Keeps both fractions, so switching Full to Fractions yields two 0.5 zones that together
		/// cover the entire length.
		/// </summary>
		public HeatAffectedZone WithRegion( ZoneType type )
		{
			return new HeatAffectedZone( type, StartFraction, EndFraction );
		}

		/// <summary>
		/// Replaces one fraction and keeps the type, so fractions set while the type is None or
		/// FullLength are stored but ignored by IsHeatAffected.
		/// </summary>
		public HeatAffectedZone WithFraction( double fraction, bool isStart )
		{
			if ( isStart )
				return new HeatAffectedZone( Type, fraction, EndFraction );
			else
				return new HeatAffectedZone( Type, StartFraction, fraction );
		}
		#endregion clone methods
		#region methods
		/// <summary>
		/// For Fractions, the end fraction is measured back from 1. With start 0.1 and end 0.2, the
		/// cutoff is 0.8, so a ratio of 0.05 or 0.85 is affected and 0.5 is not. A zero fraction
		/// disables that side because start &gt; 0 or end &lt; 1 fails. None always returns false.
		/// </summary>
		public bool IsHeatAffected( double ratio )
		{
			var start = StartFraction;
			var end = 1 - EndFraction;
			return Type == ZoneType.FullLength ||
				( Type == ZoneType.Fractions && ( ( start > 0 && ratio <= start ) || ( end < 1 && ratio >= end ) ) );
		}

		/// <summary>
		/// Returns null when valid, otherwise the message of the first failing check.
		/// </summary>
		public string IsValid()
		{
			if ( StartFraction < 0 )
				return "Start fraction cannot be negative.";

			if ( EndFraction < 0 )
				return "End fraction cannot be negative.";

			// For example, 0.6 + 0.5 = 1.1 is rejected; a sum of exactly 1.0 is allowed and covers
			// the whole length.
			if ( ( StartFraction + EndFraction ) > 1 )
				return "Start and end fractions cannot add to greater than 1.0";

			return null;
		}

		/// <summary>
		/// The field order here must match the reading constructor below, which checks the marker
		/// before and after the fields.
		/// </summary>
		public void Write( BinaryWriter stream )
		{
			stream.Write( 20170306 );
			stream.Write( (short)Type );
			stream.Write( StartFraction );
			stream.Write( EndFraction );
			stream.Write( 20170306 );
		}

		/// <summary>
		/// The version returned by CheckVersion is checked again after the fields, so a short or
		/// shifted read is caught at the trailing marker.
		/// </summary>
		public HeatAffectedZone( BinaryReader stream )
		{
			var version = ReadFile.CheckVersion( stream, "HeatAffectedZone", 20170306 );
			Type = (ZoneType)stream.ReadInt16();
			StartFraction = stream.ReadDouble();
			EndFraction = stream.ReadDouble();
			ReadFile.DoubleCheckVersion( stream, version );
		}

		public override bool Equals( object obj )
		{
			return Equals( obj as HeatAffectedZone );
		}

		/// <summary>
		/// Uses only Type, which Equals compares exactly; the fractions are compared with a
		/// tolerance, so leaving them out keeps equal zones hashing alike.
		/// </summary>
		public override int GetHashCode()
		{
			return Type.GetHashCode();
		}

		public bool Equals( HeatAffectedZone other )
		{
			if ( other == null )
				return false;

			return Type == other.Type &&
				DoubleUtility.Equals( StartFraction, other.StartFraction ) &&
				DoubleUtility.Equals( EndFraction, other.EndFraction );
		}

		/// <summary>
		/// ReferenceEquals makes two nulls equal, and the casts to object avoid calling this
		/// operator recursively.
		/// </summary>
		public static bool operator ==( HeatAffectedZone a, HeatAffectedZone b )
		{
			if ( ReferenceEquals( a, b ) )
				return true;

			if ( ( (object)a == null ) || ( (object)b == null ) )
				return false;

			return a.Equals( b );
		}

		public static bool operator !=( HeatAffectedZone a, HeatAffectedZone b )
		{
			return !( a == b );
		}
		#endregion methods
	}

	/// <summary>
	/// Each strength is nullable, and null means the material's own value is kept.
	/// </summary>
	public class AluminumMaterialOverrides
	{
		#region immutable
		/// <summary>
		/// All fields are null, so HasOverrides is false and GetDesignMaterial passes the material
		/// through its builder unchanged.
		/// </summary>
		private static readonly AluminumMaterialOverrides defaultOverrides =
			new AluminumMaterialOverrides( null, null, null, null, null, null, null, null );

		private AluminumMaterialOverrides( double? ftu, double? fty, double? fcy, double? fsu, double? ftuWeld,
									double? ftyWeld, double? fcyWeld, double? fsuWeld )
		{
			Ftu = ftu;
			Fty = fty;
			Fcy = fcy;
			Fsu = fsu;
			FtuWeld = ftuWeld;
			FtyWeld = ftyWeld;
			FcyWeld = fcyWeld;
			FsuWeld = fsuWeld;
		}

		public double? Ftu
		{ get; private set; }

		public double? Fty
		{ get; private set; }

		public double? Fcy
		{ get; private set; }

		public double? Fsu
		{ get; private set; }

		public double? FtuWeld
		{ get; private set; }

		public double? FtyWeld
		{ get; private set; }

		public double? FcyWeld
		{ get; private set; }

		public double? FsuWeld
		{ get; private set; }

		public static AluminumMaterialOverrides Default
		{
			get
			{
				return defaultOverrides;
			}
		}
		#endregion immutable
		#region methods
		/// <summary>
		/// True as soon as any one of the eight fields is set.
		/// </summary>
		public bool HasOverrides
		{
			get
			{
				return Ftu.HasValue || Fty.HasValue || Fcy.HasValue || Fsu.HasValue || FtuWeld.HasValue || FtyWeld.HasValue ||
					FcyWeld.HasValue || FsuWeld.HasValue;
			}
		}

		/// <summary>
		/// Goes through the material's builder. A non-aluminum material gives a null cast, which
		/// the assert reports. Only set fields are copied, with FtuWeld written to Ftuw and so on.
		/// For example, an override with only Fty = 40 returns the material with Fty replaced and
		/// everything else as before.
		/// </summary>
		public IXRARIX.Data.Materials.Aluminum GetDesignMaterial( Material current )
		{
			var mat = current.ToBuilder() as AluminumBuilder;
			Debugging.AssertObject( mat, "wrong material sent to aluminum parameters" );
			if ( !HasOverrides )
				return mat.ToAluminum();

			if ( this.Ftu.HasValue )
				mat.Ftu = this.Ftu.Value;

			if ( this.Fty.HasValue )
				mat.Fty = this.Fty.Value;

			if ( this.Fcy.HasValue )
				mat.Fcy = this.Fcy.Value;

			if ( this.Fsu.HasValue )
				mat.Fsu = this.Fsu.Value;

			if ( this.FtuWeld.HasValue )
				mat.Ftuw = this.FtuWeld.Value;

			if ( this.FtyWeld.HasValue )
				mat.Ftyw = this.FtyWeld.Value;

			if ( this.FcyWeld.HasValue )
				mat.Fcyw = this.FcyWeld.Value;

			if ( this.FsuWeld.HasValue )
				mat.Fsuw = this.FsuWeld.Value;

			return mat.ToAluminum();
		}

		/// <summary>
		/// Lifted comparisons with null are false, so unset fields always pass. Set base strengths
		/// must be above zero, while weld strengths may be zero.
		/// </summary>
		public string IsValid()
		{
			if ( Ftu <= 0 )
				return "Ftu must be positive.";

			if ( Fty <= 0 )
				return "Fty must be positive.";

			if ( Fcy <= 0 )
				return "Fcy must be positive.";

			if ( Fsu <= 0 )
				return "Fsu must be positive.";

			if ( FtuWeld < 0 )
				return "Ftuw cannot be negative";

			if ( FtyWeld < 0 )
				return "Ftyw cannot be negative";

			if ( FcyWeld < 0 )
				return "Fcyw cannot be negative";

			if ( FsuWeld < 0 )
				return "Fsuw cannot be negative";

			return null;
		}

		public AluminumMaterialOverrides WithFtu( double? value )
		{
			return new AluminumMaterialOverrides( value, this.Fty, this.Fcy, this.Fsu, this.FtuWeld, this.FtyWeld,
				this.FcyWeld, this.FsuWeld );
		}

		public AluminumMaterialOverrides WithFty( double? value )
		{
			return new AluminumMaterialOverrides( this.Ftu, value, this.Fcy, this.Fsu, this.FtuWeld, this.FtyWeld,
						this.FcyWeld, this.FsuWeld );
		}

		public AluminumMaterialOverrides WithFcy( double? value )
		{
			return new AluminumMaterialOverrides( this.Ftu, this.Fty, value, this.Fsu, this.FtuWeld, this.FtyWeld,
						this.FcyWeld, this.FsuWeld );
		}

		public AluminumMaterialOverrides WithFsu( double? value )
		{
			return new AluminumMaterialOverrides( this.Ftu, this.Fty, this.Fcy, value, this.FtuWeld, this.FtyWeld,
						this.FcyWeld, this.FsuWeld );
		}

		public AluminumMaterialOverrides WithFtuWeld( double? value )
		{
			return new AluminumMaterialOverrides( this.Ftu, this.Fty, this.Fcy, this.Fsu, value, this.FtyWeld,
						this.FcyWeld, this.FsuWeld );
		}

		public AluminumMaterialOverrides WithFtyWeld( double? value )
		{
			return new AluminumMaterialOverrides( this.Ftu, this.Fty, this.Fcy, this.Fsu, this.FtuWeld, value,
						this.FcyWeld, this.FsuWeld );
		}

		public AluminumMaterialOverrides WithFcyWeld( double? value )
		{
			return new AluminumMaterialOverrides( this.Ftu, this.Fty, this.Fcy, this.Fsu, this.FtuWeld, this.FtyWeld,
						value, this.FsuWeld );
		}

		public AluminumMaterialOverrides WithFsuWeld( double? value )
		{
			return new AluminumMaterialOverrides( this.Ftu, this.Fty, this.Fcy, this.Fsu, this.FtuWeld, this.FtyWeld,
						this.FcyWeld, value );
		}
		#endregion methods
		#region serialization
		/// <summary>
		/// Each nullable is written with ReadFile.WriteNull in the same order the stream
		/// constructor reads them back.
		/// </summary>
		public void Write( BinaryWriter stream )
		{
			stream.Write( 20180302 );

			ReadFile.WriteNull( Ftu, stream );
			ReadFile.WriteNull( Fty, stream );
			ReadFile.WriteNull( Fcy, stream );
			ReadFile.WriteNull( Fsu, stream );
			ReadFile.WriteNull( FtuWeld, stream );
			ReadFile.WriteNull( FtyWeld, stream );
			ReadFile.WriteNull( FcyWeld, stream );
			ReadFile.WriteNull( FsuWeld, stream );

			stream.Write( 20180302 );
		}

		/// <summary>
		/// A stream with an older revision carries one extra nullable double before the eight
		/// fields; it is read and discarded so the remaining fields line up.
		/// </summary>
		public AluminumMaterialOverrides( BinaryReader stream )
		{
			var revision = ReadFile.CheckVersion( stream, "AluminumMaterialOverrides", 20180302 );

			if ( revision < 20180302 )
				ReadFile.ReadNullDouble( stream );

			this.Ftu = ReadFile.ReadNullDouble( stream );
			this.Fty = ReadFile.ReadNullDouble( stream );
			this.Fcy = ReadFile.ReadNullDouble( stream );
			this.Fsu = ReadFile.ReadNullDouble( stream );
			this.FtuWeld = ReadFile.ReadNullDouble( stream );
			this.FtyWeld = ReadFile.ReadNullDouble( stream );
			this.FcyWeld = ReadFile.ReadNullDouble( stream );
			this.FsuWeld = ReadFile.ReadNullDouble( stream );
			ReadFile.DoubleCheckVersion( stream, revision );
		}
		#endregion serialization
		#region comparison
		/// <summary>
		/// Starts from Default and applies each field in turn. For example, OverrideFty true with
		/// Fty 35 sets Fty to 35, while a false flag yields null whatever the value element holds.
		/// </summary>
		public static AluminumMaterialOverrides Read( XElement xAluminumDesignParameters )
		{
			return Default.WithFtu( ReadOverride( xAluminumDesignParameters, "OverrideFtu", "Ftu" ) )
				.WithFty( ReadOverride( xAluminumDesignParameters, "OverrideFty", "Fty" ) )
				.WithFcy( ReadOverride( xAluminumDesignParameters, "OverrideFcy", "Fcy" ) )
				.WithFsu( ReadOverride( xAluminumDesignParameters, "OverrideFsu", "Fsu" ) )
				.WithFtuWeld( ReadOverride( xAluminumDesignParameters, "OverrideFtuw", "Ftuw" ) )
				.WithFtyWeld( ReadOverride( xAluminumDesignParameters, "OverrideFtyw", "Ftyw" ) )
				.WithFcyWeld( ReadOverride( xAluminumDesignParameters, "OverrideFcyw", "Fcyw" ) )
				.WithFsuWeld( ReadOverride( xAluminumDesignParameters, "OverrideFsuw", "Fsuw" ) );
		}

		/// <summary>
		/// The value is parsed only when the flag is true.
		/// </summary>
		private static double? ReadOverride( XElement xAluminumDesignParameters, string overrideString, string propertyString )
		{
			if ( XML.ParseBool( xAluminumDesignParameters, overrideString ) )
				return XML.ParseDouble( xAluminumDesignParameters, propertyString );
			else
				return null;
		}

		public override bool Equals( object obj )
		{
			return Equals( obj as AluminumMaterialOverrides );
		}

		public bool Equals( AluminumMaterialOverrides other )
		{
			if ( (object)other == null )
				return false;

			return true &&
				DoubleUtility.Equals( this.Ftu, other.Ftu ) &&
				DoubleUtility.Equals( this.Fty, other.Fty ) &&
				DoubleUtility.Equals( this.Fcy, other.Fcy ) &&
				DoubleUtility.Equals( this.Fsu, other.Fsu ) &&
				DoubleUtility.Equals( this.FtuWeld, other.FtuWeld ) &&
				DoubleUtility.Equals( this.FtyWeld, other.FtyWeld ) &&
				DoubleUtility.Equals( this.FcyWeld, other.FcyWeld ) &&
				DoubleUtility.Equals( this.FsuWeld, other.FsuWeld );
		}

		/// <summary>
		/// Returns a constant because Equals compares within a tolerance, so any field-based hash
		/// could give different hashes for equal objects.
		/// </summary>
		public override int GetHashCode()
		{
			return 1;
		}

		/// <summary>
		/// Same null handling as the HeatAffectedZone operator: references first, then null checks
		/// through object casts.
		/// </summary>
		public static bool operator ==( AluminumMaterialOverrides a, AluminumMaterialOverrides b )
		{
			if ( ReferenceEquals( a, b ) )
				return true;

			if ( ( (object)a == null ) || ( (object)b == null ) )
				return false;

			return a.Equals( b );
		}

		public static bool operator !=( AluminumMaterialOverrides a, AluminumMaterialOverrides b )
		{
			return !( a == b );
		}
		#endregion comparison
	}

	/// <summary>
	/// AMO is immutable, so each property setter replaces it with a new instance; the owner reads
	/// AMO to get the edited result.
	/// </summary>
	public class UIAluminumMaterialOverrides : UIObject
	{
		public UIAluminumMaterialOverrides( AluminumMaterialOverrides amo )
		{
			ResetTemplate( amo );
		}

		/// <summary>
		/// Internal, so owning code can point the wrapper at a different overrides object without
		/// building a new wrapper.
		/// </summary>
		internal void ResetTemplate( AluminumMaterialOverrides amo )
		{
			this.AMO = amo;
		}

		/// <summary>
		/// Places every property in one category, whatever its name.
		/// </summary>
		public override string Category( string propertyName )
		{
			return "Overrides";
		}

		[Browsable( false )]
		public AluminumMaterialOverrides AMO
		{ get; private set; }

		#region overrides

		/// <summary>
		/// Turning the flag on seeds Ftu with 59 and turning it off clears it to null. Setting the
		/// current state again does nothing, so an existing value is not reset.
		/// </summary>
		[DisplayName( "Override Ftu?" )]
		[BooleanText( "Yes", "No" )]
		[Description( "This option allows you to override the Ultimate Tensile Stress (Ftu) of the member." )]
		public bool OverrideFtu
		{
			get
			{
				return AMO.Ftu.HasValue;
			}
			set
			{
				if ( this.OverrideFtu != value )
					this.AMO = AMO.WithFtu( value ? ( double?)59 : null );
			}
		}

		[DisplayName( "  Ftu" )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Ultimate Tensile Stress (Ftu) of the material." )]
		public double Ftu
		{
			get
			{
				// Shows 1 when not overridden; Visible hides this row in that case.
				return AMO.Ftu ?? 1;
			}

			set
			{
				// Any value that differs from the shown one is stored, which also turns the
				// override on. Assigning 1 while the override is off leaves it off, because it
				// equals the shown fallback.
				if ( !DoubleUtility.Equals( this.Ftu, value ) )
					this.AMO = AMO.WithFtu( value );
			}
		}

		/// <summary>
		/// Turning the flag on seeds the value with 1.
		/// </summary>
		[DisplayName( "Override Fty?" )]
		[BooleanText( "Yes", "No" )]
		[Description( "This option allows you to override the Tensile Yield Stress (Fty) of the member." )]
		public bool OverrideFty
		{
			get
			{
				return AMO.Fty.HasValue;
			}
			set
			{
				if ( this.OverrideFty != value )
					this.AMO = AMO.WithFty( value ? ( double? )1 : null );
			}
		}

		[DisplayName( "  Fty" )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Tensile Yield Stress (Fty) of the material." )]
		public double Fty
		{
			get
			{
				// Falls back to 1 when unset, as every value property here does.
				return AMO.Fty ?? 1;
			}

			set
			{
				if ( !DoubleUtility.Equals( this.Fty, value ) )
					this.AMO = AMO.WithFty( value );
			}
		}

		/// <summary>
		/// Same pattern as OverrideFty: on seeds 1, off clears to null, an unchanged state leaves
		/// AMO alone.
		/// </summary>
		[DisplayName( "Override Fcy?" )]
		[BooleanText( "Yes", "No" )]
		[Description( "This option allows you to override the Compression Yield Stress (Fcy) of the member." )]
		public bool OverrideFcy
		{
			get
			{
				return AMO.Fcy.HasValue;
			}
			set
			{
				if ( this.OverrideFcy != value )
					this.AMO = AMO.WithFcy( value ? ( double?)1 : null );
			}
		}

		[DisplayName( "  Fcy" )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Compression Yield Stress (Fcy) of the material." )]
		public double Fcy
		{
			get
			{
				return AMO.Fcy ?? 1;
			}

			set
			{
				if ( !DoubleUtility.Equals( this.Fcy, value ) )
					this.AMO = AMO.WithFcy( value );
			}
		}

		/// <summary>
		/// Same pattern: on seeds 1, off clears.
		/// </summary>
		[DisplayName( "Override Fsu?" )]
		[BooleanText( "Yes", "No" )]
		[Description( "This option allows you to override the Ultimate Shear Stress (Fsu) of the member." )]
		public bool OverrideFsu
		{
			get
			{
				return AMO.Fsu.HasValue;
			}
			set
			{
				if ( this.OverrideFsu != value )
					this.AMO = AMO.WithFsu( value ? ( double? )1 : null );
			}
		}

		[DisplayName( "  Fsu" )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Ultimate Shear Stress (Fsu) of the material." )]
		public double Fsu
		{
			get
			{
				return AMO.Fsu ?? 1;
			}

			set
			{
				if ( !DoubleUtility.Equals( this.Fsu, value ) )
					this.AMO = AMO.WithFsu( value );
			}
		}

		/// <summary>
		/// Turning the flag on seeds FtuWeld with 24 instead of the 1 used by most other flags.
		/// </summary>
		[DisplayName( "Override Ftuw?" )]
		[BooleanText( "Yes", "No" )]
		[Description( "This option allows you to override the heat-affected Ultimate Tensile Stress (Ftuw) of the member." )]
		public bool OverrideFtuw
		{
			get
			{
				return AMO.FtuWeld.HasValue;
			}
			set
			{
				if ( this.OverrideFtuw != value )
					this.AMO = AMO.WithFtuWeld( value ? ( double?)24 : null );
			}
		}

		[DisplayName( "  Ftuw" )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Heat-affected Ultimate Tensile Stress (Ftuw) of the material." )]
		public double Ftuw
		{
			get
			{
				return AMO.FtuWeld ?? 1;
			}

			set
			{
				if ( !DoubleUtility.Equals( this.Ftuw, value ) )
					this.AMO = AMO.WithFtuWeld( value );
			}
		}

		/// <summary>
		/// On seeds 1, off clears FtyWeld.
		/// </summary>
		[DisplayName( "Override Ftyw?" )]
		[BooleanText( "Yes", "No" )]
		[Description( "This option allows you to override the heat-affected Tensile Yield Stress (Ftyw) of the member." )]
		public bool OverrideFtyw
		{
			get
			{
				return AMO.FtyWeld.HasValue;
			}
			set
			{
				if ( this.OverrideFtyw != value )
					this.AMO = AMO.WithFtyWeld( value ? (double?)1 : null );
			}
		}

		[DisplayName( "  Ftyw" )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Heat-affected Tensile Yield Stress (Ftyw) of the material." )]
		public double Ftyw
		{
			get
			{
				return AMO.FtyWeld ?? 1;
			}

			set
			{
				if ( !DoubleUtility.Equals( this.Ftyw, value ) )
					this.AMO = AMO.WithFtyWeld( value );
			}
		}

		/// <summary>
		/// On seeds 1, off clears FcyWeld.
		/// </summary>
		[DisplayName( "Override Fcyw?" )]
		[BooleanText( "Yes", "No" )]
		[Description( "This option allows you to override the heat-affected Compression Yield Stress (Fcyw) of the member." )]
		public bool OverrideFcyw
		{
			get
			{
				return AMO.FcyWeld.HasValue;
			}
			set
			{
				if ( this.OverrideFcyw != value )
					this.AMO = AMO.WithFcyWeld( value ? ( double? )1 : null );
			}
		}

		[DisplayName( "  Fcyw" )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Heat-affected Compression Yield Stress (Fcyw) of the material." )]
		public double Fcyw
		{
			get
			{
				return AMO.FcyWeld ?? 1;
			}

			set
			{
				if ( !DoubleUtility.Equals( this.Fcyw, value ) )
					this.AMO = AMO.WithFcyWeld( value );
			}
		}

		/// <summary>
		/// On seeds 1, off clears FsuWeld.
		/// </summary>
		[DisplayName( "Override Fsuw?" )]
		[BooleanText( "Yes", "No" )]
		[Description( "This option allows you to override the heat-affected Ultimate Shear Stress (Fsuw) of the member." )]
		public bool OverrideFsuw
		{
			get
			{
				return AMO.FsuWeld.HasValue;
			}
			set
			{
				if ( this.OverrideFsuw != value )
					this.AMO = AMO.WithFsuWeld( value ? ( double? )1 : null );
			}
		}

		[DisplayName( "  Fsuw" )]
		[Description( "Heat-affected Ultimate Shear Stress (Fsuw) of the material." )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double Fsuw
		{
			get
			{
				return AMO.FsuWeld ?? 1;
			}

			set
			{
				// As with the other value setters, storing a new value also turns the override on.
				if ( !DoubleUtility.Equals( this.Fsuw, value ) )
					this.AMO = AMO.WithFsuWeld( value );
			}
		}
		#endregion overrides

		/// <summary>
		/// Each value row is shown only while its field holds a value, so it appears right after
		/// its flag turns on. Flag rows and any other names fall through to the base class.
		/// </summary>
		public override bool Visible( string propertyName, string categoryName )
        {
			if ( propertyName == nameof( this.Ftu ) )
				return this.AMO.Ftu.HasValue;
			else if ( propertyName == nameof( this.Fty ) )
				return this.AMO.Fty.HasValue;
			else if ( propertyName == nameof( this.Fcy ) )
				return this.AMO.Fcy.HasValue;
			else if ( propertyName == nameof( this.Fsu ) )
				return this.AMO.Fsu.HasValue;
			else if ( propertyName == nameof( this.Ftuw ) )
				return this.AMO.FtuWeld.HasValue;
			else if ( propertyName == nameof( this.Ftyw ) )
				return this.AMO.FtyWeld.HasValue;
			else if ( propertyName == nameof( this.Fcyw ) )
				return this.AMO.FcyWeld.HasValue;
			else if ( propertyName == nameof( this.Fsuw ) )
				return this.AMO.FsuWeld.HasValue;
			else
				return base.Visible( propertyName, categoryName );
		}
	}
}

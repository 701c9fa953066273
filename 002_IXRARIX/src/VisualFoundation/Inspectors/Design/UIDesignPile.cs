/*
 * Wraps a DesignPile for a property grid, exposing soil capacities, the geotechnical check level,
 * punching shear and bracing as editable properties while Original stays unchanged. Each setter
 * builds a copy of Original through Clone or the copy constructor, applies one change, and keeps
 * it in mTemplate. Template returns that copy, or one built from a pending UIDesignParameters
 * template or changed punching reinforcement, or null. The overrides decide which rows appear
 * based on the pile's capacity type and the kind of Parameters UI, and they map CapacityCode
 * values to display names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Inspectors.Design
{
	[DisplayName( "Pile Design" )]
	public class UIDesignPile : UIObject
	{
		/// <summary>
		/// Pending edited copy of Original, or null. Every setter starts again from Original, so,
		/// for example, setting uplift and then compression leaves a copy with only the new
		/// compression.
		/// </summary>
		private DesignPile mTemplate;
		private readonly PunchingReinforcement.Builder mPunchingRebar;

		public UIDesignPile(DesignPile pile)
		{
			Original = pile;
			Parameters = pile.GetUIParams();
			mPunchingRebar = new PunchingReinforcement.Builder( pile.PunchingReinforcement );
		}


		[Browsable( false )]
		public DesignPile Original { get; }

		[Browsable( false )]
		public DesignPile Template
		{
			get
			{
				if ( mTemplate != null ) return mTemplate;
				// Parameters is only a UIObject. Only a UIDesignParameters can supply a template,
				// so any other UI type goes straight to the reinforcement check.
				if ( Parameters is UIDesignParameters d && d.Template != null )
				{
					mTemplate = Clone();
					mTemplate.Parameters = d.Template;
					return mTemplate;
				}
				var pr = PunchingReinforcement.ToImmutable();
				if ( pr != Original.PunchingReinforcement )
				{
					mTemplate = Clone();
					mTemplate.PunchingReinforcement = pr;
					return mTemplate;
				}
				return null;
			}
		}

		public void ClearTemplate()
		{
			mTemplate = null;
			( Parameters as UIDesignParameters )?.ClearTemplate( Original.Parameters );
		}

		private DesignPile Clone()
		{
			var p = new DesignPile( Original );
			p.Unsubscribe();
			return p;
		}


		[DisplayName( "Tensile/Uplift" )]
		[Category( "Geotechnical Capacity" )]
		[Description( "Your specified uplift capacity of this pile in the soil." )]
		[Units( ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double UpliftCapacity
		{
			get => Original.SoilCapacity.Tension;
			set
			{
				// Clearing first means typing back the stored tension leaves no template. Any
				// other value copies Original and changes only the tension in its SoilCapacity.
				mTemplate = null;
				if ( ! DoubleUtility.Equals( value, UpliftCapacity ) )
				{
					mTemplate = Clone();
					mTemplate.SoilCapacity = Original.SoilCapacity.WithTension( value );
				}
			}
		}

		[DisplayName( "Compression" )]
		[Category( "Geotechnical Capacity" )]
		[Description( "Your specified compressive capacity of this pile in the soil." )]
		[Units( ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double CompressiveCapacity
		{
			get => Original.SoilCapacity.Compression;
			set
			{
				mTemplate = null;
				if ( ! DoubleUtility.Equals( value, CompressiveCapacity ) )
				{
					mTemplate = Clone();
					mTemplate.SoilCapacity = Original.SoilCapacity.WithCompression( value );
				}
			}
		}

		/// <summary>
		/// Built once on first use from all GeotechCheckLevel values, each keyed by its GetNiceName
		/// text. EnumConverter hands this map out only for CapacityCode.
		/// </summary>
		private static readonly Lazy<IReadOnlyDictionary<String, Enum>> mCapacityCodeMap = MakeLazyMap<GeotechCheckLevel>(
			EnumHelpers.EnumerateEnum<GeotechCheckLevel>(),
			i => i.GetNiceName()
		);

		[Category( "Geotechnical Capacity" )]
		[Description( "The code equations used to calculate a geotechnical unity check." )]
		[DisplayName( "Code Check" )]
		public GeotechCheckLevel CapacityCode
		{
			get => Original.SoilCapacity.DemandLevel;
			set
			{
				mTemplate = null;
				// As with the capacities, choosing the current level leaves no template, and any
				// other level changes only DemandLevel in the copy's SoilCapacity.
				if ( value != CapacityCode )
				{
					mTemplate = Clone();
					mTemplate.SoilCapacity = Original.SoilCapacity.WithLevel( value );
				}
			}
		}

		public UIObject Parameters { get; }


		// two-way shear
		[DisplayName( "Override Punching?" )]
		[Description( "Do you want to override the punching perimeter offset? \r\nChoosing no results in using the slab reinforcement depth (d/2) for the offset." )]
		[Category( "Two-Way Shear" )]
		[BooleanText( "Yes", "No" )]
		public bool SpecifyPunching
		{
			get => Original.OverridePunchingOffset.HasValue;
			set
			{
				if ( value != SpecifyPunching )
					mTemplate = new DesignPile( Original ) { OverridePunchingOffset = value ? 6d : default( double? ) };
			}
		}

		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
		[Description( "The distance from the face of the pile (and/or outer peripheral line of reinforcement when presnet) to the critical section for two-way shear." )]
		[Category( "Two-Way Shear" )]
		[DisplayName( "Punching Offset" )]
		public double PunchingShearOffset
		{
			get => Original.OverridePunchingOffset.GetValueOrDefault();
			set
			{
				mTemplate = null;
				if ( ! DoubleUtility.Equals( value, Original.OverridePunchingOffset ) )
					mTemplate = new DesignPile( Original ) { OverridePunchingOffset = value };
			}
		}
		
		public PunchingReinforcement.Builder PunchingReinforcement => mPunchingRebar;

		[DisplayName( "Bracing" )]
		[Category( "Bracing" )]
		[BooleanText( "Continuously Braced", "Unbraced" )]
		public Boolean FullyBraced
		{
			// Reads only the TopLateral brace type; when Original has no Parameters the comparison
			// is false, so the row reads as Unbraced.
			get => Original.Parameters?.Bracing.Type( BraceLocation.TopLateral ) == BraceType.Continuous;
			set
			{
				mTemplate = null;
				// When Original has no Parameters nothing is built, and mTemplate stays null after
				// the reset above.
				if ( value != FullyBraced && Original.Parameters != null )
				{
					var bracing = value ? BraceType.Continuous : BraceType.Unbraced;
					mTemplate = Clone();
					var p = mTemplate.Parameters.Clone();
					// TopLateral, BottomLateral and Strong all receive the same brace type,
					// starting from Original's bracing, so one toggle sets all three locations.
					p.Bracing = Original.Parameters.Bracing
											.WithType( BraceLocation.TopLateral, bracing )
											.WithType( BraceLocation.BottomLateral, bracing )
											.WithType( BraceLocation.Strong, bracing );
					mTemplate.Parameters = p;
				}
			}
		}


		/// <summary>
		/// The "Axial" category always opens expanded; every other category defers to the
		/// Parameters UI.
		/// </summary>
		public override Boolean CategoryStartsExpanded( String categoryName ) => categoryName == "Axial" || Parameters.CategoryStartsExpanded( categoryName );

		public override IReadOnlyDictionary<string, Enum> EnumConverter( string propertyName ) => propertyName == nameof(CapacityCode)
																								  ? mCapacityCodeMap.Value
																								  : base.EnumConverter( propertyName );


		/// <summary>
		/// Tension-only piles hide compressive capacity and compression-only piles hide uplift.
		/// Bracing appears only when Original has Parameters and the Parameters UI is not a
		/// DesignPile.UIConcrete. The punching offset row appears only when Original already has an
		/// override.
		/// </summary>
		public override Boolean Visible( string propertyName, string categoryName )
			=> propertyName == nameof(CompressiveCapacity) ? Original.Pile.CapacityType != PileCapacity.TensionOnly
			  : propertyName == nameof(UpliftCapacity) ? Original.Pile.CapacityType != PileCapacity.CompressionOnly
			  : propertyName == nameof(FullyBraced) ? Original.Parameters != null && !( Parameters is DesignPile.UIConcrete )
			  : propertyName == nameof(PunchingShearOffset) ? SpecifyPunching
			  : base.Visible( propertyName, categoryName );


		/// <summary>
		/// Drops any property whose category or ID DesignPile reports as hidden, and materialises
		/// the result into a list.
		/// </summary>
		public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties() => base.BrowsableProperties().Where( p => ! DesignPile.HideCategory( p.Category ) && ! DesignPile.HideProperty( p.ID ) ).ToList();
	}
}

/*
 * Presents a DesignPile in a property grid and turns edits into a pending copy instead of changing
 * the original. Setters compare the new value with the original's and, when they differ, store in
 * mTemplate a copy of the original with that one change. Because every copy starts from Original,
 * only the latest edit is kept and an earlier pending change is replaced. Template returns the
 * pending copy, or builds one from a parameters-page template or from edited punching
 * reinforcement, and returns null when nothing changed. ClearTemplate discards pending edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Model;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data.Structure;
using Enum = System.Enum;

namespace IXRARIX.VisualFoundation.Data.Design
{
	[DisplayName("Pile Design")]
	public class UIDesignPile : UIObject
	{
		/// <summary>
		/// Pending edited copy of the original, where null means no setter edit is waiting.
		/// </summary>
		private DesignPile mTemplate;
		[Browsable(false)]
		public DesignPile Original
		{
			get
			{
				return mOriginal;
			}
		}
		[Browsable(false)]
		public DesignPile Template
		{
			get
			{
				// A cached copy wins over the parameters template and over reinforcement edits, so
				// reinforcement edits made after this point are not picked up until mTemplate is
				// cleared.
				if (mTemplate != null)
				{
					return mTemplate;
				}
				UIDesignParameters uiDesignParameters;
				// When the parameters page holds its own template, it replaces the copy's
				// parameters, and reinforcement edits are not applied in that case.
				if ((uiDesignParameters = Parameters as UIDesignParameters) != null && uiDesignParameters.Template != null)
				{
					mTemplate = Clone();
					mTemplate.Parameters = uiDesignParameters.Template;
					return mTemplate;
				}
				PunchingReinforcement punchingReinforcement = PunchingReinforcement.ToImmutable();
				// The builder's snapshot is compared with the original's reinforcement, and only a
				// difference produces a copy.
				if (punchingReinforcement != Original.PunchingReinforcement)
				{
					mTemplate = Clone();
					mTemplate.PunchingReinforcement = punchingReinforcement;
					return mTemplate;
				}
				return null;
			}
		}
		public void ClearTemplate()
		{
			mTemplate = null;
			UIDesignParameters uiDesignParameters;
			if ((uiDesignParameters = Parameters as UIDesignParameters) != null)
			{
				// The parameters page is reset too, using the original's parameters.
				uiDesignParameters.ClearTemplate(Original.Parameters);
			}
		}
		private readonly DesignPile mOriginal;
		private readonly UIObject mParameters;
		private readonly PunchingReinforcement.Builder mPunchingReinforcement;
		public UIDesignPile(DesignPile pile)
		{
			mOriginal = pile;
			mParameters = pile.GetUIParams();
			mPunchingReinforcement = new PunchingReinforcement.Builder(pile.PunchingReinforcement);
			mTemplate = null;
		}
		private DesignPile Clone()
		{
			DesignPile designPile = new DesignPile(Original);
			designPile.Unsubscribe();
			return designPile;
		}
		[DisplayName("Tensile/Uplift")]
		[Description("Your specified uplift capacity of this pile in the soil.")]
		[Category("Geotechnical Capacity")]
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double UpliftCapacity
		{
			get
			{
				return Original.SoilCapacity.Tension;
			}
			set
			{
				// Cleared first, so setting a value back to the original's leaves no pending edit.
				// For example, with an original tension of 100, entering 120 stores a copy with
				// 120, and entering 100 again leaves mTemplate null.
				mTemplate = null;
				if (!DoubleUtility.Equals(value, UpliftCapacity))
				{
					mTemplate = Clone();
					mTemplate.SoilCapacity = Original.SoilCapacity.WithTension(value);
				}
			}
		}
		[DisplayName("Compression")]
		[Description("Your specified compressive capacity of this pile in the soil.")]
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Category("Geotechnical Capacity")]
		public double CompressiveCapacity
		{
			get
			{
				return Original.SoilCapacity.Compression;
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, CompressiveCapacity))
				{
					mTemplate = Clone();
					mTemplate.SoilCapacity = Original.SoilCapacity.WithCompression(value);
				}
			}
		}
		/// <summary>
		/// Built once on first use, it maps each GeotechCheckLevel to its display name for the
		/// CapacityCode choices returned by EnumConverter.
		/// </summary>
		private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mCapacityCodeMap = UIObject.MakeLazyMap<GeotechCheckLevel>(EnumHelpers.EnumerateEnum<GeotechCheckLevel>(), (GeotechCheckLevel i) => EnumHelpers.GetNiceName(i));
		[DisplayName("Code Check")]
		[Description("The code equations used to calculate a geotechnical unity check.")]
		[Category("Geotechnical Capacity")]
		public GeotechCheckLevel CapacityCode
		{
			get
			{
				return Original.SoilCapacity.DemandLevel;
			}
			set
			{
				mTemplate = null;
				if (value != CapacityCode)
				{
					mTemplate = Clone();
					mTemplate.SoilCapacity = Original.SoilCapacity.WithLevel(value);
				}
			}
		}
		public UIObject Parameters
		{
			get
			{
				return mParameters;
			}
		}
		[DisplayName("Override Punching?")]
		[BooleanText("Yes", "No")]
		[Category("Punching Shear")]
		[Description("Do you want to override the punching perimeter offset? \r\nChoosing no results in using the slab reinforcement depth (d/2) for the offset.")]
		public bool SpecifyPunching
		{
			get
			{
				return Original.OverridePunchingOffset.HasValue;
			}
			set
			{
				// Turning the override on seeds an offset of 6.0, and turning it off sets it to
				// null. Unlike the other setters, repeating the current value keeps any pending
				// edit.
				if (value != SpecifyPunching)
				{
					mTemplate = new DesignPile(Original)
					{
						OverridePunchingOffset = (value ? new double?(6.0) : null)
					};
				}
			}
		}
		[DisplayName("Punching Offset")]
		[Description("The distance from the face of the pile (and/or outer peripheral line of reinforcement when presnet) to the critical section for punching shear.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Category("Punching Shear")]
		public double PunchingShearOffset
		{
			get
			{
				// With no override, the grid shows 0.
				return Original.OverridePunchingOffset.GetValueOrDefault();
			}
			set
			{
				mTemplate = null;
				// The entered value is compared with the nullable override, and a different one is
				// stored as the override on a fresh copy.
				if (!DoubleUtility.Equals(new double?(value), Original.OverridePunchingOffset))
				{
					mTemplate = new DesignPile(Original)
					{
						OverridePunchingOffset = new double?(value)
					};
				}
			}
		}
		public PunchingReinforcement.Builder PunchingReinforcement
		{
			get
			{
				return mPunchingReinforcement;
			}
		}
		[Category("Bracing")]
		[DisplayName("Bracing")]
		[BooleanText("Continuously Braced", "Unbraced")]
		public bool FullyBraced
		{
			get
			{
				// Reads as braced only when the top lateral brace is continuous. With no
				// parameters, the null comparison gives false.
				return Original.Parameters?.Bracing.Type(BraceLocation.TopLateral) == BraceType.Continuous;
			}
			set
			{
				mTemplate = null;
				// Writing sets the same brace type at the top lateral, bottom lateral and strong
				// locations. A pile with mixed types reads by its top lateral brace but is written
				// uniformly.
				if (!(value == FullyBraced) && Original.Parameters != null)
				{
					BraceType braceType = ((!value) ? BraceType.None : BraceType.Continuous);
					mTemplate = Clone();
					ParametersBuilder parameters = mTemplate.Parameters.Clone();
					parameters.Bracing = ((Original.Parameters.Bracing.WithType(BraceLocation.TopLateral, braceType)).WithType(BraceLocation.BottomLateral, braceType)).WithType(BraceLocation.Strong, braceType);
					mTemplate.Parameters = parameters;
				}
			}
		}
		public override bool CategoryStartsExpanded(string categoryName)
		{
			// The Axial category always starts expanded, and other categories defer to the
			// parameters object.
			return categoryName == "Axial" || Parameters.CategoryStartsExpanded(categoryName);
		}
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == "CapacityCode")
			{
				return mCapacityCodeMap.Value;
			}
			return base.EnumConverter(propertyName);
		}
		public override bool Visible(string propertyName, string categoryName)
		{
			// Each soil capacity field is hidden for a pile that only works the other way.
			if (propertyName == "CompressiveCapacity")
			{
				return Original.Pile.CapacityType != PileCapacity.TensionOnly;
			}
			if (propertyName == "UpliftCapacity")
			{
				return Original.Pile.CapacityType != PileCapacity.CompressionOnly;
			}
			if (propertyName == "FullyBraced")
			{
				// Bracing is shown only when the pile has parameters and the parameters page is
				// not the concrete one.
				if (Original.Parameters != null)
				{
					return !(Parameters is DesignPile.UIConcrete);
				}
				return false;
			}
			if (propertyName == "PunchingShearOffset")
			{
				// The offset field appears only while the override is on.
				return SpecifyPunching;
			}
			return base.Visible(propertyName, categoryName);
		}
		public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
		{
			// Properties in categories or with IDs that DesignPile hides are dropped from the
			// grid.
			return base.BrowsableProperties().Where((IXRARIXPropertyInfo p) => !DesignPile.HideCategory(p.Category) && !DesignPile.HideProperty(p.ID)).ToList();
		}
	}
}

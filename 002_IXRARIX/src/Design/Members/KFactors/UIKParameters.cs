/*
 * Shows one axis's effective length factor as property grid rows: an override switch, and a K row
 * that appears only while overriding. Each setter rebuilds Template from the factor given, and
 * HasChange compares the two.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Members.KFactors
{
	/// <summary>
	/// Grid rows for one axis's effective length factor. Edits go to Template; HasChange tells
	/// whether it differs from the factor given.
	/// </summary>
	public class UIKParameters : UIObject
	{
		private readonly bool mIsY;
		private KParameters mOriginal;

		public UIKParameters(KParameters k, bool isY)
		{
			mIsY = isY;
			ResetTemplate(k);
		}

		public void ResetTemplate(KParameters k)
		{
			mOriginal = k;
			Template = k;
		}

		[Browsable(false)]
		public KParameters Template { get; private set; }

		/// <summary>
		/// KParameters defines no equality of its own, so this compares references; a new object
		/// made by a setter counts as a change.
		/// </summary>
		[Browsable(false)]
		public bool HasChange => Template != mOriginal;

		[DisplayName("Override K?")]
		[Description("Use a specified effective length factor in place of K = 1.")]
		[BooleanText("Yes", "No")]
		public bool OverrideK
		{
			get => mOriginal.Override.HasValue;
			set
			{
				// Starting again from the original means a later edit replaces an earlier one
				// instead of adding to it. Turning the override on starts K at 1, and turning it
				// off clears it.
				Template = mOriginal;
				if (OverrideK != value)
				{
					Template = mOriginal.WithOverride(value ? 1.0 : default(double?));
				}
			}
		}

		[DisplayName("K")]
		[Description("The effective length factor for buckling about this axis.")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double K
		{
			get => mOriginal.K;
			set
			{
				Template = mOriginal;
				// Setting K to the value it already has leaves Template at the original; any other
				// value becomes the override.
				if (!DoubleUtility.Equals(K, value))
				{
					Template = mOriginal.WithOverride(value);
				}
			}
		}

		/// <summary>
		/// Both axes share the same property names, so the labels carry the axis: Ky for the y
		/// instance and Kz otherwise.
		/// </summary>
		public override string DisplayName(string propertyName) =>
			propertyName == nameof(K) ? (mIsY ? "Ky" : "Kz")
			: propertyName == nameof(OverrideK) ? (mIsY ? "Override Ky?" : "Override Kz?")
			: base.DisplayName(propertyName);

		public override string Category(string propertyName) => "Axial";

		public override bool Visible(string propertyName, string categoryName) =>
			propertyName == nameof(K) ? OverrideK : base.Visible(propertyName, categoryName);
	}
}

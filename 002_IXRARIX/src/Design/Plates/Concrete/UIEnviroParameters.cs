/*
 * Shows environmental parameters as property-grid rows. Getters read the original parameters. Each
 * setter rebuilds Template from that original with only its own value changed, so a later edit
 * replaces an earlier one instead of adding to it. Every row is read-only unless the code is an
 * ACI 350 specification.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// Grid rows for the ACI 350 environmental parameters. Edits go to Template, which starts as
	/// the parameters given.
	/// </summary>
	[DisplayName("Environmental Parameters")]
	public class UIEnviroParameters : UIObject
	{
		private EnvironmentalStructureParameters mOriginal;
		private ConcreteCodes.Specification mCode;

		public UIEnviroParameters(EnvironmentalStructureParameters parameters, ConcreteCodes.Specification code)
		{
			ResetTemplate(parameters, code);
		}

		public void ResetTemplate(EnvironmentalStructureParameters parameters, ConcreteCodes.Specification code)
		{
			// A null set falls back to the defaults, so the getters never read through null.
			mOriginal = parameters ?? EnvironmentalStructureParameters.Default;
			mCode = code;
			Template = mOriginal;
		}

		[Browsable(false)]
		public EnvironmentalStructureParameters Template { get; private set; }

		[Category("Environmental")]
		[DisplayName("Exposure")]
		[Description("The environmental exposure, which sets the permissible service stress of the reinforcement in the durability factor Sd.")]
		public EnvironmentalExposure Exposure
		{
			get => mOriginal.Exposure;
			// Exposure is applied even when unchanged, unlike the numeric rows below.
			set => Template = mOriginal.WithExposure(value);
		}

		[Category("Environmental")]
		[DisplayName("Load Factor Ratio, γ")]
		[Description("The ratio of factored to unfactored (service) loads used in the durability factor Sd.")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double LoadFactorRatio
		{
			get => mOriginal.LoadFactorRatio;
			set
			{
				// Template is reset first, so entering the value it already has restores the
				// original. The comparison is against the getter, which reads mOriginal rather
				// than Template.
				Template = mOriginal;
				if (!DoubleUtility.Equals(LoadFactorRatio, value))
				{
					Template = mOriginal.WithLoadFactorRatio(value);
				}
			}
		}

		[Category("Environmental")]
		[DisplayName("Movement Joint Spacing")]
		[Description("The distance between movement joints, which sets the shrinkage and temperature steel.")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double MovementJointSpacing
		{
			get => mOriginal.MovementJointSpacing;
			set
			{
				Template = mOriginal;
				if (!DoubleUtility.Equals(MovementJointSpacing, value))
				{
					Template = mOriginal.WithMovementJointSpacing(value);
				}
			}
		}

		/// <summary>
		/// Non-ACI 350 codes lock every row; otherwise the base rule decides.
		/// </summary>
		public override bool IsPropertyReadOnly(string propertyName) => !mCode.IsACI350Spec() || base.IsPropertyReadOnly(propertyName);
	}
}

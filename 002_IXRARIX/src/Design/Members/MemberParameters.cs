using IXRARIX.Design.Members.KFactors;
using IXRARIX.Design.Members.Model;

namespace IXRARIX.Design.Members
{
	/// <summary>
	/// The design parameters a member check reads, fixed when made from a builder.
	/// </summary>
	public abstract class MemberParameters
	{
		protected MemberParameters(ParametersBuilder builder)
		{
			Enabled = builder.Enabled;
			UseSeismicOverstrength = builder.UseSeismicOverstrength;
			LiveLoadReduction = builder.LiveLoadReduction;
			CheckLevel = builder.CheckLevel;
			Bracing = builder.Bracing;
			Ky = builder.Ky;
			Kz = builder.Kz;
			UnitySuccessLimit = DesignParameters.GetPreferedSuccessLimit();
		}

		public abstract MemberDesignType DesignType { get; }

		public bool Enabled { get; }
		public bool UseSeismicOverstrength { get; }
		public double LiveLoadReduction { get; }
		public CheckLevel CheckLevel { get; }
		public BracingParameters Bracing { get; }
		public KParameters Ky { get; }
		public KParameters Kz { get; }

		/// <summary>
		/// The unity up to which a check passes.
		/// </summary>
		public double UnitySuccessLimit { get; }

		/// <summary>
		/// Strength (factored) design takes the strength combinations; allowable stress design
		/// the allowable ones.
		/// </summary>
		public abstract bool IsStrengthDesign { get; }
	}
}

/*
 * Holds the settings of one slab check as read-only properties that only the constructor sets. A
 * changed copy is made only through WithReinforcement or WithCheckAll. Both go through the private
 * With, so every other setting carries over unchanged.
 */
using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// What a slab check needs besides the plate and its demands: code, success limit, seismic
	/// options, the minimum steel rules, the reinforcement and the ACI 350 parameters. CheckAll
	/// keeps checking past the first failure. Immutable.
	/// </summary>
	public sealed class ConcreteSlabParameters
	{
		/// <summary>
		/// Stores each argument as given, with no range or null checks. A null reinforcement or
		/// null environmental parameters object is kept as it is, so validation such as
		/// ISlabReinforcement.Error or EnvironmentalStructureParameters.IsValid happens outside
		/// this constructor.
		/// </summary>
		public ConcreteSlabParameters(ConcreteCodes.Specification codeType, double unitySuccessLimit, bool checkPunching, bool isHighSeismic, bool useSeismicOverstrength,
			MinimumSteelOption minimumSteelOption, bool checkFlexuralAsMin, SpacingCheckOption spacingCheckOption, bool checkAll,
			double minReinfRatioLongPositiveM, double minReinfRatioLongNegativeM, MinimumSteelPlacement minimumSteelPlacement,
			ISlabReinforcement reinforcement, EnvironmentalStructureParameters enviroParameters, bool isSizeEffectNeglected)
		{
			CodeType = codeType;
			UnitySuccessLimit = unitySuccessLimit;
			CheckPunching = checkPunching;
			IsHighSeismic = isHighSeismic;
			UseSeismicOverstrength = useSeismicOverstrength;
			MinimumSteelOption = minimumSteelOption;
			CheckFlexuralAsMin = checkFlexuralAsMin;
			SpacingCheckOption = spacingCheckOption;
			CheckAll = checkAll;
			MinReinfRatioLongPositiveM = minReinfRatioLongPositiveM;
			MinReinfRatioLongNegativeM = minReinfRatioLongNegativeM;
			MinimumSteelPlacement = minimumSteelPlacement;
			Reinforcement = reinforcement;
			EnviroParameters = enviroParameters;
			IsSizeEffectNeglected = isSizeEffectNeglected;
		}

		public ConcreteCodes.Specification CodeType { get; }
		public double UnitySuccessLimit { get; }

		/// <summary>
		/// Punching is checked by the punching controller; slab checks leave it to that.
		/// </summary>
		public bool CheckPunching { get; }

		public bool IsHighSeismic { get; }
		public bool UseSeismicOverstrength { get; }
		public MinimumSteelOption MinimumSteelOption { get; }
		public bool CheckFlexuralAsMin { get; }
		public SpacingCheckOption SpacingCheckOption { get; }
		public bool CheckAll { get; }
		public double MinReinfRatioLongPositiveM { get; }
		public double MinReinfRatioLongNegativeM { get; }
		public MinimumSteelPlacement MinimumSteelPlacement { get; }
		public ISlabReinforcement Reinforcement { get; }
		public EnvironmentalStructureParameters EnviroParameters { get; }
		public bool IsSizeEffectNeglected { get; }

		/// <summary>
		/// Passes every current setting back to the constructor except the two it takes. The
		/// argument list is positional and holds several bools in a row, so a new parameter must go
		/// in the same position here. Swapping, say, checkAll and isHighSeismic would still compile
		/// but would mix up the settings of every copy.
		/// </summary>
		private ConcreteSlabParameters With(ISlabReinforcement reinforcement, bool checkAll) =>
			new ConcreteSlabParameters(CodeType, UnitySuccessLimit, CheckPunching, IsHighSeismic, UseSeismicOverstrength, MinimumSteelOption, CheckFlexuralAsMin,
				SpacingCheckOption, checkAll, MinReinfRatioLongPositiveM, MinReinfRatioLongNegativeM, MinimumSteelPlacement, reinforcement, EnviroParameters, IsSizeEffectNeglected);

		/// <summary>
		/// Keeps the current CheckAll, so a copy made for other bars handles failures the same way
		/// as this one.
		/// </summary>
		public ConcreteSlabParameters WithReinforcement(ISlabReinforcement reinforcement) => With(reinforcement, CheckAll);

		/// <summary>
		/// Sets CheckAll to true whatever it was before. No member here sets it back to false; only
		/// a new constructor call can.
		/// </summary>
		public ConcreteSlabParameters WithCheckAll() => With(Reinforcement, true);
	}
}

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The design parameters of a concrete (grade) beam: code, covers, the widths of the supports
	/// at its ends, the shear-at-d options, the bars and stirrups. Immutable; edit through
	/// ToBuilder.
	/// </summary>
	public sealed class ConcreteBeamParameters
	{
		/// <param name="liveLoadReduction">Only result cases made for this live load reduction
		/// factor are checked; null for none.</param>
		/// <param name="beamSpacing">The spacing of the beams, for flanged sections.</param>
		public ConcreteBeamParameters(double unitySuccessLimit, bool useSeismicOverstrength, double? liveLoadReduction,
			DeflectionLimit strongLimit, DeflectionLimit weakLimit, SizeConstraint sizeConstraints,
			ConcreteCodes.Specification codeType, bool highSeismic, bool metricRebarSizes, ConcreteBeamCover cover,
			double beamSpacing, double framingSizeAtStart, double framingSizeAtEnd,
			bool ignoreShearFromStartToD, bool ignoreShearFromDToEnd,
			BeamReinforcement reinforcement, ShearReinforcement stirrups, CheckLevel checkLevel)
		{
			UnitySuccessLimit = unitySuccessLimit;
			UseSeismicOverstrength = useSeismicOverstrength;
			LiveLoadReduction = liveLoadReduction;
			StrongLimit = strongLimit;
			WeakLimit = weakLimit;
			SizeConstraints = sizeConstraints ?? SizeConstraint.None;
			CodeType = codeType;
			HighSeismic = highSeismic;
			MetricRebarSizes = metricRebarSizes;
			Cover = cover;
			BeamSpacing = beamSpacing;
			FramingSizeAtStart = framingSizeAtStart;
			FramingSizeAtEnd = framingSizeAtEnd;
			IgnoreShearFromStartToD = ignoreShearFromStartToD;
			IgnoreShearFromDToEnd = ignoreShearFromDToEnd;
			Reinforcement = reinforcement;
			Stirrups = stirrups;
			CheckLevel = checkLevel;
		}

		public double UnitySuccessLimit { get; }
		public bool UseSeismicOverstrength { get; }
		public double? LiveLoadReduction { get; }
		public DeflectionLimit StrongLimit { get; }
		public DeflectionLimit WeakLimit { get; }
		public SizeConstraint SizeConstraints { get; }
		public ConcreteCodes.Specification CodeType { get; }
		public bool HighSeismic { get; }
		public bool MetricRebarSizes { get; }
		public ConcreteBeamCover Cover { get; }
		public double BeamSpacing { get; }
		public double FramingSizeAtStart { get; }
		public double FramingSizeAtEnd { get; }

		/// <summary>
		/// Between the face of the start support and d from it, the shear at d is checked.
		/// </summary>
		public bool IgnoreShearFromStartToD { get; }

		public bool IgnoreShearFromDToEnd { get; }
		public BeamReinforcement Reinforcement { get; }
		public ShearReinforcement Stirrups { get; }
		public CheckLevel CheckLevel { get; }

		public ConcreteBeamParameterBuilder ToBuilder() => new ConcreteBeamParameterBuilder(this);

		public string IsValid() =>
			Cover.IsValid() ?? Reinforcement.IsValid() ?? Stirrups.IsValid()
			?? (FramingSizeAtStart < 0 || FramingSizeAtEnd < 0 ? "Support widths cannot be negative." : null)
			?? (UnitySuccessLimit <= 0 ? "The unity success limit must be positive." : null);
	}
}

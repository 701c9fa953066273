namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// The conditioning of a round pile or pole before treatment (NDS Table 6.3.5). Stored by value.
	/// </summary>
	public enum ConditionTreatment
	{
		AirDried,
		KilnDried,
		BoultonDried,
		SteamConditioned
	}
}

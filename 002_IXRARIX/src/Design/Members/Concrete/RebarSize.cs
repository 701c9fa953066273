namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// Reinforcing bar sizes: ASTM inch-pound bars, then metric (CSA) bars. Stored in files by
	/// value: append only.
	/// </summary>
	public enum RebarSize
	{
		REBAR_3,
		REBAR_4,
		REBAR_5,
		REBAR_6,
		REBAR_7,
		REBAR_8,
		REBAR_9,
		REBAR_10,
		REBAR_11,
		REBAR_14,
		REBAR_18,
		REBAR_10M,
		REBAR_15M,
		REBAR_20M,
		REBAR_25M,
		REBAR_30M,
		REBAR_35M,
		REBAR_45M,
		REBAR_55M
	}
}

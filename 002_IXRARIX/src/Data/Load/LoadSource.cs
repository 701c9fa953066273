namespace IXRARIX.Data.Load
{
	/// <summary>
	/// Where a service case's loads come from; the building codes pick their load factors by it.
	/// Dead_Loads to LoadUtilities.LastLoadSource are the sources a case can be given; the seismic
	/// sources after it are kept for files that hold them. Stored in files by value: append only.
	/// </summary>
	public enum LoadSource
	{
		Dead_Loads,
		Live_Loads,
		Roof_Live_Loads,
		Snow_Loads,
		Rain_Loads,
		Wind_PlusX,
		Wind_MinusX,
		Wind_PlusY,
		Wind_MinusY,
		Wind_PlusX_PlusY,
		Wind_PlusX_MinusY,
		Wind_MinusX_PlusY,
		Wind_MinusX_MinusY,
		/// <summary>Seismic loads in no set direction.</summary>
		Seismic,
		/// <summary>Seismic loads along the first horizontal axis (X).</summary>
		EQ_Load_Final_Horiz1,
		/// <summary>Seismic loads along the second horizontal axis (Y).</summary>
		EQ_Load_Final_Horiz2,
		Earth_Pressure,
		Fluid_Pressure,
		Special_1,
		Special_2,
		/// <summary>Horizontal seismic loads already at allowable stress level.</summary>
		EQ_Load_Horiz_ASD,
		/// <summary>Horizontal seismic loads already at strength level.</summary>
		EQ_Load_Horiz_LRFD,
		/// <summary>Seismic loads with the redundancy factor already applied.</summary>
		EQ_Factors_Rho,
	}
}

namespace IXRARIX.Design.Members
{
	/// <summary>
	/// How a deflection limit is given: as a span ratio (L/limit) or as a length, measured from
	/// the chord between the member ends or including their displacement. Stored by value.
	/// </summary>
	public enum DeflectionType
	{
		RatioLocal,
		RatioTotal,
		LengthLocal,
		LengthTotal
	}
}

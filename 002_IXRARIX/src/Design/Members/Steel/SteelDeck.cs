namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// A metal deck profile: rib height, rib width, rib spacing and weight per area.
	/// </summary>
	public sealed class SteelDeck
	{
		public SteelDeck(string name, double ribHeight, double ribWidth, double ribSpacing, double weight)
		{
			Name = name;
			RibHeight = ribHeight;
			RibWidth = ribWidth;
			RibSpacing = ribSpacing;
			Weight = weight;
		}

		public string Name { get; }
		public double RibHeight { get; }
		public double RibWidth { get; }
		public double RibSpacing { get; }
		public double Weight { get; }
	}
}

namespace IXRARIX.Core.Properties
{
	/// <summary>Texts the framework and program share.</summary>
	public static class Resources
	{
		/// <summary>Message for a switch that meets an enum value it does not handle; {0} is the enum's name.</summary>
		public const string AddedANewEnumValue = "Unhandled {0} value: was a new value added to the enum?";
	}
}

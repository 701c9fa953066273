/*
 * Wraps a fixed text as an IWhen; ToString returns that same text.
 */
namespace IXRARIX.Core.Engineering.Results
{
	public class StringWhen : IWhen
	{
		public StringWhen(string description)
		{
			Description = description;
		}

		public string Description { get; }

		public override string ToString() => Description;
	}
}

/*
 * A free-text line of a report's working, whose text serves as both its name and its display; a
 * null text becomes empty.
 */
namespace IXRARIX.Design.Results
{
	public sealed class TextDetail : Detail
	{
		private readonly string mText;

		public TextDetail(string text)
		{
			mText = text ?? "";
		}

		public override string Name => mText;

		public override string Display => mText;

		public override bool Equals(object obj) => obj is TextDetail other && other.mText == mText;

		public override int GetHashCode() => mText.GetHashCode();
	}
}

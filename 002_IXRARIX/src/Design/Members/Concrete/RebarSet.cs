namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// A count of bars of one size. Immutable.
	/// </summary>
	public sealed class RebarSet
	{
		public RebarSet(int count, RebarSize size)
		{
			Count = count;
			Size = size;
		}

		public int Count { get; }

		public RebarSize Size { get; }

		public double Area => Count * Size.RebarArea();

		/// <summary>
		/// "2-#5", or "None" without bars; eachFace marks a count on each side face ("2-#5 EF").
		/// </summary>
		public string Text(bool eachFace) => Count == 0 ? "None" : Count + "-" + Size.RebarSizeName() + (eachFace ? " EF" : "");
	}
}

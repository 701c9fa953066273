namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// The flexibility of a member's end connections; None connects both ends rigidly.
	/// </summary>
	public class SemiRigidSet
	{
		public static SemiRigidSet None { get; } = new SemiRigidSet();

		private SemiRigidSet()
		{
		}
	}
}

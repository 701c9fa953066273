namespace IXRARIX.Data
{
	/// <summary>
	/// A project object and the edited copy that is to replace its state.
	/// </summary>
	public class ModificationPair<T>
	{
		public ModificationPair( T original, T template )
		{
			Original = original;
			Template = template;
		}

		public T Original { get; }
		public T Template { get; }
	}

	public static class ModificationPair
	{
		public static ModificationPair<T> Create<T>( T original, T template ) => new ModificationPair<T>( original, template );
	}
}

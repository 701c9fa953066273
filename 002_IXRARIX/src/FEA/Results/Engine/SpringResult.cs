using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Results.Engine
{
	/// <summary>
	/// The result of one spring in one load case. A one-way spring that would act the wrong way
	/// is removed: it carries nothing.
	/// </summary>
	public class SpringResult
	{
		public SpringResult(Spring spring, bool isRemoved, ImmutableSpringResult core)
		{
			Spring = spring;
			IsRemoved = isRemoved;
			Core = core;
		}

		public Spring Spring { get; }

		public bool IsRemoved { get; }

		public ImmutableSpringResult Core { get; }
	}
}

using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Load
{
	/// <summary>
	/// One service case of a factored combination: its name, factor, load source and the
	/// self-weight factors along global X, Y and Z it brings.
	/// </summary>
	public class CombinationCase
	{
		public CombinationCase(string name, double factor, string source, IVector3D selfWeightFactors)
		{
			Name = name;
			Factor = factor;
			Source = source;
			SelfWeightFactors = selfWeightFactors;
		}

		public string Name { get; }

		public double Factor { get; }

		public string Source { get; }

		public IVector3D SelfWeightFactors { get; }

		public override string ToString() => Factor + " " + Name;
	}
}

using System.Collections.Generic;

namespace IXRARIX.Data.Load
{
	/// <summary>
	/// A named set of load combination equations, such as "ASCE 7-16 LRFD".
	/// </summary>
	public class BuildingCode
	{
		internal BuildingCode(string name, CombinationType type, IReadOnlyList<CodeEquation> equations)
		{
			Name = name;
			CombinationType = type;
			Equations = equations;
		}

		public string Name { get; }

		/// <summary>
		/// What the code's combinations are used for when the code is enabled.
		/// </summary>
		public CombinationType CombinationType { get; }

		internal IReadOnlyList<CodeEquation> Equations { get; }
	}
}

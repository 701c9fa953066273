using System.Collections.Generic;
using System.Linq;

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

		/// <summary>
		/// The equations as the data file writes them, such as "1.2D + 1.6L + 0.5Lr".
		/// </summary>
		public IEnumerable<string> EquationTexts => Equations.Select(e => e.Text);
	}
}

using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Load
{
	/// <summary>
	/// A load on a plate given as the forces it puts on the plate's corners, in node order, along
	/// one global axis (DX, DY or DZ).
	/// </summary>
	public class PlateLoad
	{
		public PlateLoad(string name, Plate plate, GlobalDOF direction, IEnumerable<double> cornerForces)
		{
			Name = name;
			Plate = plate;
			Direction = direction;
			CornerForces = cornerForces.ToImmutableArray();
		}

		public string Name { get; }

		public Plate Plate { get; }

		public GlobalDOF Direction { get; }

		public IReadOnlyList<double> CornerForces { get; }

		public CombinationCase CaseInfo { get; set; }
	}
}

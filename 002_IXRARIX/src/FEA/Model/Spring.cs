using System;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
	public enum DOFType
	{
		Translation
	}

	/// <summary>
	/// A spring from a node to the ground along one direction. The direction points from the
	/// node into the spring, so a node moving along it compresses the spring; the spring's force
	/// is tension positive. An infinitely stiff spring is far stiffer than the structure.
	/// </summary>
	public class Spring : FEAObject
	{
		private double mStiffness;

		private Spring(string name, Node node, IVector3D direction, DOFType type, OneWayAction action, double stiffness, bool infinite)
			: base(name)
		{
			Node = node;
			double length = Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y + direction.Z * direction.Z);
			Direction = new Core.Geometry.ImmutableVector(direction.X / length, direction.Y / length, direction.Z / length);
			Type = type;
			Action = action;
			mStiffness = stiffness;
			InfinitelyStiff = infinite;
		}

		public static Spring Build(string name, Node node, IVector3D direction, DOFType type, OneWayAction action, double stiffness)
		{
			return new Spring(name, node, direction, type, action, stiffness, false);
		}

		public static Spring BuildInfinite(string name, Node node, IVector3D direction, DOFType type, OneWayAction action)
		{
			return new Spring(name, node, direction, type, action, 0.0, true);
		}

		public Node Node { get; }

		/// <summary>
		/// Unit vector.
		/// </summary>
		public IVector3D Direction { get; }

		public DOFType Type { get; }

		public OneWayAction Action { get; }

		public bool InfinitelyStiff { get; }

		/// <summary>
		/// Zero for an infinitely stiff spring.
		/// </summary>
		public double Stiffness => mStiffness;

		public void UpdateStiffness(double stiffness)
		{
			mStiffness = stiffness;
		}
	}
}

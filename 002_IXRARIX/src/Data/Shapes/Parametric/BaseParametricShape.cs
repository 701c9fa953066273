using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IXRARIX.Data.Shapes.Parametric
{
	/// <summary>
	/// A section built from a few dimensions. Parameters lists them in constructor order; they
	/// identify the shape and are what the section file stores.
	/// </summary>
	public abstract class BaseParametricShape : SectionBase
	{
		readonly string mName;

		protected BaseParametricShape( string name )
		{
			mName = name;
		}

		public override string Name => mName;
		public override ShapeSource Source => ShapeSource.Parametric;

		public abstract IReadOnlyList<double> Parameters { get; }

		public abstract BaseParametricShape Clone();

		/// <summary>
		/// The name followed by the dimensions in internal units, as "Rectangle 24 x 12".
		/// </summary>
		public override string SectionName => mName + " " + string.Join( " x ", Parameters.Select( p => p.ToString( "0.###", CultureInfo.InvariantCulture ) ) );

		public override bool IsSameShape( ISection shape )
			=> shape is BaseParametricShape other && other.GetType() == GetType() && other.Parameters.SequenceEqual( Parameters );

		/// <summary>
		/// Parametric shapes can change, so every holder gets its own copy.
		/// </summary>
		public override ISection CloneIfMutable() => Clone();

		protected static IReadOnlyList<(double X, double Y)> Box( double width, double depth )
			=> new[] { (-width / 2, -depth / 2), (width / 2, -depth / 2), (width / 2, depth / 2), (-width / 2, depth / 2) };

		/// <summary>
		/// Points of a circle of the diameter, used for drawing only.
		/// </summary>
		protected static IReadOnlyList<(double X, double Y)> Round( double diameter )
			=> Enumerable.Range( 0, 36 ).Select( i => (diameter / 2 * System.Math.Cos( i * System.Math.PI / 18 ), diameter / 2 * System.Math.Sin( i * System.Math.PI / 18 )) ).ToList();
	}
}

using System;

namespace IXRARIX.Data.Shapes.Database
{
	/// <summary>
	/// A section of the shape database, known by its name. Database shapes never change, so
	/// holders share one instance.
	/// </summary>
	public abstract class DB_Base : SectionBase
	{
		readonly string mName;

		protected DB_Base( string name )
		{
			mName = name;
		}

		public override string Name => mName;
		public override ShapeSource Source => ShapeSource.Database;
		public override string SectionName => mName;

		public override bool IsSameShape( ISection shape ) => shape is DB_Base other && string.Equals( other.mName, mName, StringComparison.OrdinalIgnoreCase );

		public override ISection CloneIfMutable() => this;
	}
}

using System;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.TwoD
{
	/// <summary>
	/// A finer mesh around a point: within Offset of it the element edges grow from StartLength
	/// at the point to EndLength at the edge of that zone. Immutable, and equal by value.
	/// </summary>
	public class MeshRefinement : IEquatable<MeshRefinement>
	{
		private const int VERSION = 20210812;

		public MeshRefinement(double offset, double startLength, double endLength)
		{
			Offset = offset;
			StartLength = startLength;
			EndLength = endLength;
		}

		public MeshRefinement(BinaryReader stream)
		{
			var version = ReadFile.CheckVersion(stream, nameof(MeshRefinement), VERSION);
			Offset = stream.ReadDouble();
			StartLength = stream.ReadDouble();
			EndLength = stream.ReadDouble();
			ReadFile.DoubleCheckVersion(stream, version);
		}

		public double Offset { get; }

		public double StartLength { get; }

		public double EndLength { get; }

		/// <summary>
		/// The element edge length at the distance from the point.
		/// </summary>
		public double LengthAt(double distance) => StartLength + (EndLength - StartLength) * Math.Min(distance / Offset, 1.0);

		/// <summary>
		/// Null when the refinement can be used, otherwise what is wrong.
		/// </summary>
		public string IsValid()
		{
			if (!(Offset > 0))
				return "The mesh refinement offset must be positive.";
			if (!(StartLength > 0) || !(EndLength > 0))
				return "The mesh refinement lengths must be positive.";
			if (StartLength > Offset)
				return "The mesh refinement start length cannot exceed the offset.";
			return null;
		}

		/// <summary>
		/// The three lengths in display units, for report tables.
		/// </summary>
		public string Report() =>
			$"Offset {ETUnit.LENGTH_SMALL_UNIT.show(Offset)}, Start {ETUnit.LENGTH_SMALL_UNIT.show(StartLength)}, End {ETUnit.LENGTH_SMALL_UNIT.show(EndLength)}";

		public void Write(BinaryWriter stream)
		{
			stream.Write(VERSION);
			stream.Write(Offset);
			stream.Write(StartLength);
			stream.Write(EndLength);
			stream.Write(VERSION);
		}

		public bool Equals(MeshRefinement other) =>
			other is object && Offset == other.Offset && StartLength == other.StartLength && EndLength == other.EndLength;

		public override bool Equals(object obj) => Equals(obj as MeshRefinement);

		public override int GetHashCode() => HashCode.Combine(Offset, StartLength, EndLength);

		public static bool operator ==(MeshRefinement a, MeshRefinement b) => a is null ? b is null : a.Equals(b);

		public static bool operator !=(MeshRefinement a, MeshRefinement b) => !(a == b);

		/// <summary>
		/// The editable form shown in an inspector: refinement on or off and its three lengths.
		/// </summary>
		public class Builder
		{
			private const double DEFAULT_OFFSET = 48.0;
			private const double DEFAULT_START_LENGTH = 3.0;
			private const double DEFAULT_END_LENGTH = 12.0;

			public Builder(MeshRefinement refinement)
			{
				Assign(refinement);
			}

			[DisplayName("Refine Mesh"), Description("Make the mesh finer around this point.")]
			public bool Refine { get; set; }

			[DisplayName("Refinement Offset"), Description("How far from the point the mesh is refined.")]
			[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
			public double Offset { get; set; }

			[DisplayName("Start Length"), Description("The element edge length at the point.")]
			[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
			public double StartLength { get; set; }

			[DisplayName("End Length"), Description("The element edge length at the refinement offset.")]
			[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
			public double EndLength { get; set; }

			/// <summary>
			/// Takes the values of the refinement; null turns refinement off and keeps the lengths.
			/// </summary>
			public void Assign(MeshRefinement refinement)
			{
				Refine = refinement != null;
				Offset = refinement?.Offset ?? (Offset > 0 ? Offset : DEFAULT_OFFSET);
				StartLength = refinement?.StartLength ?? (StartLength > 0 ? StartLength : DEFAULT_START_LENGTH);
				EndLength = refinement?.EndLength ?? (EndLength > 0 ? EndLength : DEFAULT_END_LENGTH);
			}

			/// <summary>
			/// Null when refinement is off.
			/// </summary>
			public MeshRefinement ToImmutable() => Refine ? new MeshRefinement(Offset, StartLength, EndLength) : null;
		}
	}
}

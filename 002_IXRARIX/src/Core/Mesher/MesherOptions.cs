using System;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// How the mesher shapes its triangles. Immutable; the With... methods return changed copies.
	/// Angles are in radians.
	/// </summary>
	public class MesherOptions
	{
		/// <summary>
		/// The Delaunay triangulation method. All three give the same triangulation; the served
		/// triangulator inserts its points incrementally whichever is chosen.
		/// </summary>
		public enum Algorithm { Dwyer, Incremental, SweepLine }

		private const int VERSION = 20170912;
		private const double LOWEST_MINIMUM_ANGLE = 0.01;
		private const double HIGHEST_MINIMUM_ANGLE = Math.PI / 6;

		public static MesherOptions Default { get; } = new MesherOptions(Algorithm.Dwyer, true, 20.0 * Math.PI / 180.0, null, null);

		private MesherOptions(Algorithm algorithm, bool smoothMesh, double minimumAngle, double? maximumAngle, double? segmentConstraintSpacing)
		{
			TriangulationAlgorithm = algorithm;
			SmoothMesh = smoothMesh;
			MinimumAngle = minimumAngle;
			MaximumAngle = maximumAngle;
			SegmentConstraintSpacing = segmentConstraintSpacing;
		}

		public MesherOptions(BinaryReader stream)
		{
			var version = ReadFile.CheckVersion(stream, nameof(MesherOptions), VERSION);
			TriangulationAlgorithm = (Algorithm)stream.ReadInt16();
			SmoothMesh = stream.ReadBoolean();
			MinimumAngle = stream.ReadDouble();
			MaximumAngle = stream.ReadBoolean() ? stream.ReadDouble() : (double?)null;
			SegmentConstraintSpacing = stream.ReadBoolean() ? stream.ReadDouble() : (double?)null;
			ReadFile.DoubleCheckVersion(stream, version);
		}

		public Algorithm TriangulationAlgorithm { get; }

		/// <summary>
		/// Moves the free mesh points to the middle of their neighbours after refining.
		/// </summary>
		public bool SmoothMesh { get; }

		public double MinimumAngle { get; }

		/// <summary>
		/// Null for no limit.
		/// </summary>
		public double? MaximumAngle { get; }

		/// <summary>
		/// The largest distance between mesh points along outlines and member lines; null to space
		/// them by the element size.
		/// </summary>
		public double? SegmentConstraintSpacing { get; }

		public MesherOptions WithAlgorithm(Algorithm algorithm) =>
			new MesherOptions(algorithm, SmoothMesh, MinimumAngle, MaximumAngle, SegmentConstraintSpacing);

		public MesherOptions WithSmoothMesh(bool smoothMesh) =>
			new MesherOptions(TriangulationAlgorithm, smoothMesh, MinimumAngle, MaximumAngle, SegmentConstraintSpacing);

		public MesherOptions WithMinAngle(double minimumAngle) =>
			new MesherOptions(TriangulationAlgorithm, SmoothMesh, minimumAngle, MaximumAngle, SegmentConstraintSpacing);

		public MesherOptions WithMaxAngle(double? maximumAngle) =>
			new MesherOptions(TriangulationAlgorithm, SmoothMesh, MinimumAngle, maximumAngle, SegmentConstraintSpacing);

		public MesherOptions WithSegmentConstraintSpacing(double? spacing) =>
			new MesherOptions(TriangulationAlgorithm, SmoothMesh, MinimumAngle, MaximumAngle, spacing);

		/// <summary>
		/// Null when the options can be meshed with, otherwise what is wrong.
		/// </summary>
		public string IsValid()
		{
			if (!Enum.IsDefined(typeof(Algorithm), TriangulationAlgorithm))
				return "Unknown triangulation method.";
			if (MinimumAngle < LOWEST_MINIMUM_ANGLE || MinimumAngle > HIGHEST_MINIMUM_ANGLE)
				return "The minimum element angle must be between 0.01 radians and 30 degrees.";
			// No triangle has a largest angle under 60 degrees.
			if (MaximumAngle.HasValue && (MaximumAngle.Value < Math.PI / 3 || MaximumAngle.Value > Math.PI))
				return "The maximum element angle must be between 60 and 180 degrees.";
			if (SegmentConstraintSpacing.HasValue && !(SegmentConstraintSpacing.Value > 0))
				return "The segment constraint spacing must be positive.";
			return null;
		}

		public void Write(BinaryWriter stream)
		{
			stream.Write(VERSION);
			stream.Write((short)TriangulationAlgorithm);
			stream.Write(SmoothMesh);
			stream.Write(MinimumAngle);
			stream.Write(MaximumAngle.HasValue);
			if (MaximumAngle.HasValue)
				stream.Write(MaximumAngle.Value);
			stream.Write(SegmentConstraintSpacing.HasValue);
			if (SegmentConstraintSpacing.HasValue)
				stream.Write(SegmentConstraintSpacing.Value);
			stream.Write(VERSION);
		}
	}
}

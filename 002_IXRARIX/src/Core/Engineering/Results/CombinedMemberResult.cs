/*
 * Joins the results of consecutive member pieces into one line result. The constructor flattens
 * every piece's stations into one list, tagging each with its piece, its index within that piece
 * and its distance from the start of the whole line. Every indexer and When call then forwards to
 * that piece's own station, so values and load cases pass through unchanged.
 */
using System.Collections.Generic;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// The results of a member analysed in consecutive pieces, read as one member along its whole
	/// line: the stations of every piece in turn, measured from the start of the line.
	/// </summary>
	public class CombinedMemberResult : IMemberResult
	{
		private readonly string mName;
		private readonly ILine3D mLine;
		/// <summary>
		/// One entry per station, ordered by piece, then by station within the piece.
		/// </summary>
		private readonly List<(IMemberResult Part, int Station, double Offset)> mStations;

		public CombinedMemberResult(IEnumerable<IMemberResult> parts, ILine3D line, string name)
		{
			mName = name;
			mLine = line;
			mStations = new List<(IMemberResult, int, double)>();
			var start = line.StartPoint;
			foreach (var part in parts)
			{
				var partStart = part.UndisplacedLocation.StartPoint;
				double dx = partStart.X - start.X;
				double dy = partStart.Y - start.Y;
				double dz = partStart.Z - start.Z;
				// The shift is the straight distance from the line's start to the piece's start,
				// not a signed projection, so pieces are expected to lie along the line from its
				// start. For example, a piece starting 12 from the line's start with a station at
				// 3 gets offset 15.
				double shift = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
				for (int i = 0; i < part.Locations; i++)
				{
					mStations.Add((part, i, shift + part.Offset(i)));
				}
			}
		}

		public string MemberName => mName;

		public ILine3D UndisplacedLocation => mLine;

		public double Length => mLine.Length;

		public int Locations => mStations.Count;

		public double Offset(int location) => mStations[location].Offset;

		/// <summary>
		/// The combined index picks the piece and its local station; the value comes from that
		/// piece.
		/// </summary>
		public double this[MemberForce type, int location] => mStations[location].Part[type, mStations[location].Station];

		public double this[MemberDisplacement type, int location] => mStations[location].Part[type, mStations[location].Station];

		public double this[MemberStress type, int location] => mStations[location].Part[type, mStations[location].Station];

		public IWhen When(MemberForce type, int location) => mStations[location].Part.When(type, mStations[location].Station);

		public IWhen When(MemberDisplacement type, int location) => mStations[location].Part.When(type, mStations[location].Station);

		public IWhen When(MemberStress type, int location) => mStations[location].Part.When(type, mStations[location].Station);
	}
}

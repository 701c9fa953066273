/*
 * Holds optional depth and width limits as an immutable value. Each With method builds a new
 * instance that changes one field and copies the other five. Write and Read move the six fields
 * through a binary stream between a leading and a trailing version tag. A bound is stored apart
 * from its on flag, so setting a bound does not turn its limit on.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members
{
	/// <summary>
	/// Depth and width ranges that a shape search keeps to. A limit is on only while its flag is
	/// set; a bound left null is open. Immutable.
	/// </summary>
	public sealed class SizeConstraint
	{
		private const int Version = 20180515;

		/// <summary>
		/// Both flags are off and every bound is null, so this is the start of a With chain. For
		/// example, None.WithMinimumDepth(10).WithConstrainedDepth() gives a depth limit of at
		/// least 10 and leaves width open.
		/// </summary>
		public static SizeConstraint None { get; } = new SizeConstraint(false, null, null, false, null, null);

		private SizeConstraint(bool hasDepth, double? minDepth, double? maxDepth, bool hasWidth, double? minWidth, double? maxWidth)
		{
			HasDepthConstraint = hasDepth;
			MinimumDepth = minDepth;
			MaximumDepth = maxDepth;
			HasWidthConstraint = hasWidth;
			MinimumWidth = minWidth;
			MaximumWidth = maxWidth;
		}

		public bool HasDepthConstraint { get; }
		public double? MinimumDepth { get; }
		public double? MaximumDepth { get; }
		public bool HasWidthConstraint { get; }
		public double? MinimumWidth { get; }
		public double? MaximumWidth { get; }

		/// <summary>
		/// Turning a limit off keeps its bounds, so turning it on again brings back the same range.
		/// </summary>
		public SizeConstraint WithConstrainedDepth() => new SizeConstraint(true, MinimumDepth, MaximumDepth, HasWidthConstraint, MinimumWidth, MaximumWidth);
		public SizeConstraint WithUnConstrainedDepth() => new SizeConstraint(false, MinimumDepth, MaximumDepth, HasWidthConstraint, MinimumWidth, MaximumWidth);
		public SizeConstraint WithMinimumDepth(double value) => new SizeConstraint(HasDepthConstraint, value, MaximumDepth, HasWidthConstraint, MinimumWidth, MaximumWidth);
		public SizeConstraint WithMaximumDepth(double value) => new SizeConstraint(HasDepthConstraint, MinimumDepth, value, HasWidthConstraint, MinimumWidth, MaximumWidth);
		public SizeConstraint WithConstrainedWidth() => new SizeConstraint(HasDepthConstraint, MinimumDepth, MaximumDepth, true, MinimumWidth, MaximumWidth);
		public SizeConstraint WithUnConstrainedWidth() => new SizeConstraint(HasDepthConstraint, MinimumDepth, MaximumDepth, false, MinimumWidth, MaximumWidth);
		public SizeConstraint WithMinimumWidth(double value) => new SizeConstraint(HasDepthConstraint, MinimumDepth, MaximumDepth, HasWidthConstraint, value, MaximumWidth);
		public SizeConstraint WithMaximumWidth(double value) => new SizeConstraint(HasDepthConstraint, MinimumDepth, MaximumDepth, HasWidthConstraint, MinimumWidth, value);

		public void Write(BinaryWriter stream)
		{
			// The tag goes at both ends so that Read can check it before and after the fields.
			stream.Write(Version);
			stream.Write(HasDepthConstraint);
			MinimumDepth.WriteNull(stream);
			MaximumDepth.WriteNull(stream);
			stream.Write(HasWidthConstraint);
			MinimumWidth.WriteNull(stream);
			MaximumWidth.WriteNull(stream);
			stream.Write(Version);
		}

		public static SizeConstraint Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(SizeConstraint), Version);
			// Arguments are evaluated left to right, so the fields are read in exactly the order
			// Write puts them. A change to one method must be made to the other as well.
			var result = new SizeConstraint(stream.ReadBoolean(), stream.ReadNullDouble(), stream.ReadNullDouble(), stream.ReadBoolean(), stream.ReadNullDouble(), stream.ReadNullDouble());
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}

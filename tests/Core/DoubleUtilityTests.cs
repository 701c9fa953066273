/*
 * Checks DoubleUtility's tolerant comparisons: near values match, the tolerance scales with
 * magnitude, and the overloads that take an explicit tolerance use the bound given.
 */
using IXRARIX.Core.Utility;
using Xunit;

namespace IXRARIX.Tests.Core
{
	public class DoubleUtilityTests
	{
		[Fact]
		public void TolerantComparisons()
		{
			Assert.True(DoubleUtility.Equals(0.1 + 0.2, 0.3));
			Assert.False(DoubleUtility.Equals(1.0, 1.0 + 1e-6));
			// the tolerance grows with the size of the values
			Assert.True(DoubleUtility.Equals(1e6, 1e6 + 1e-4));
			Assert.False(DoubleUtility.Equals(1e-12, 2e-6));
			// Two nulls compare equal, but a null never equals a number.
			Assert.True(DoubleUtility.Equals((double?)null, null));
			Assert.False(DoubleUtility.Equals(0.0, (double?)null));
			Assert.True(DoubleUtility.Equals((double?)2.0, 2.0 + 1e-12));
			Assert.True((1e-10).IsZero());
			Assert.True((-1e-8).NotZero());
			Assert.True(3.004.EqualsWithTolerance(3.0, 0.01));
			Assert.False(DoubleUtility.IsZeroWithTolerance(0.002, 0.001));
		}
	}
}

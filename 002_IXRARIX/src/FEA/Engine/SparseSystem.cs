using System;
using System.Collections.Generic;
using CSparse;
using CSparse.Double.Factorization;
using CSparse.Storage;

namespace IXRARIX.FEA.Engine
{
	/// <summary>
	/// A symmetric positive definite stiffness matrix gathered entry by entry (upper triangle),
	/// factored by sparse Cholesky.
	/// </summary>
	internal class SparseSystem
	{
		private readonly List<int> mRows = new List<int>();
		private readonly List<int> mColumns = new List<int>();
		private readonly List<double> mValues = new List<double>();
		private readonly int mSize;

		public SparseSystem(int size)
		{
			mSize = size;
		}

		public SparseSystem(SparseSystem copy)
		{
			mSize = copy.mSize;
			mRows.AddRange(copy.mRows);
			mColumns.AddRange(copy.mColumns);
			mValues.AddRange(copy.mValues);
		}

		/// <summary>
		/// Adds to entry (i, j); entries below the diagonal are ignored, their mirror being added.
		/// </summary>
		public void Add(int i, int j, double value)
		{
			if (i <= j && value != 0.0)
			{
				mRows.Add(i);
				mColumns.Add(j);
				mValues.Add(value);
			}
		}

		/// <summary>
		/// Throws InvalidOperationException when the matrix is not positive definite.
		/// </summary>
		public Factor Factorize(ColumnOrdering ordering)
		{
			var storage = new CoordinateStorage<double>(mSize, mSize, Math.Max(1, mRows.Count));
			for (int k = 0; k < mRows.Count; k++)
			{
				storage.At(mRows[k], mColumns[k], mValues[k]);
			}
			var matrix = CompressedColumnStorage<double>.OfIndexed(storage, true);
			return new Factor(SparseCholesky.Create(matrix, ordering));
		}

		public class Factor
		{
			private readonly SparseCholesky mCholesky;

			public Factor(SparseCholesky cholesky)
			{
				mCholesky = cholesky;
			}

			public double[] Solve(double[] b)
			{
				var x = new double[b.Length];
				lock (mCholesky)
				{
					mCholesky.Solve(b, x);
				}
				return x;
			}
		}
	}
}

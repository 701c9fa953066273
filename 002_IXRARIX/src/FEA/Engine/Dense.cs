namespace IXRARIX.FEA.Engine
{
	/// <summary>
	/// Small dense matrix helpers for element matrices.
	/// </summary>
	internal static class Dense
	{
		/// <summary>
		/// Tᵀ K T, where T repeats the 3x3 rotation r down its diagonal.
		/// </summary>
		public static double[,] ToGlobal(double[,] k, double[,] r)
		{
			int n = k.GetLength(0);
			var kr = new double[n, n];
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < n; j++)
				{
					int jb = j - j % 3;
					double sum = 0.0;
					for (int m = 0; m < 3; m++)
					{
						sum += k[i, jb + m] * r[m, j % 3];
					}
					kr[i, j] = sum;
				}
			}

			var result = new double[n, n];
			for (int i = 0; i < n; i++)
			{
				int ib = i - i % 3;
				for (int j = 0; j < n; j++)
				{
					double sum = 0.0;
					for (int m = 0; m < 3; m++)
					{
						sum += r[m, i % 3] * kr[ib + m, j];
					}
					result[i, j] = sum;
				}
			}
			return result;
		}

		/// <summary>
		/// T v: global components to local, three at a time.
		/// </summary>
		public static double[] ToLocal(double[] v, double[,] r)
		{
			var result = new double[v.Length];
			for (int b = 0; b < v.Length; b += 3)
			{
				for (int i = 0; i < 3; i++)
				{
					result[b + i] = r[i, 0] * v[b] + r[i, 1] * v[b + 1] + r[i, 2] * v[b + 2];
				}
			}
			return result;
		}

		/// <summary>
		/// Tᵀ v: local components to global, three at a time.
		/// </summary>
		public static double[] ToGlobal(double[] v, double[,] r)
		{
			var result = new double[v.Length];
			for (int b = 0; b < v.Length; b += 3)
			{
				for (int i = 0; i < 3; i++)
				{
					result[b + i] = r[0, i] * v[b] + r[1, i] * v[b + 1] + r[2, i] * v[b + 2];
				}
			}
			return result;
		}

		public static double[] Multiply(double[,] k, double[] v)
		{
			int n = k.GetLength(0);
			var result = new double[n];
			for (int i = 0; i < n; i++)
			{
				double sum = 0.0;
				for (int j = 0; j < v.Length; j++)
				{
					sum += k[i, j] * v[j];
				}
				result[i] = sum;
			}
			return result;
		}

		/// <summary>
		/// Bᵀ K B.
		/// </summary>
		public static double[,] Congruent(double[,] k, double[,] b)
		{
			int n = b.GetLength(1);
			int m = b.GetLength(0);
			var kb = new double[m, n];
			for (int i = 0; i < m; i++)
			{
				for (int j = 0; j < n; j++)
				{
					double sum = 0.0;
					for (int p = 0; p < m; p++)
					{
						sum += k[i, p] * b[p, j];
					}
					kb[i, j] = sum;
				}
			}
			var result = new double[n, n];
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < n; j++)
				{
					double sum = 0.0;
					for (int p = 0; p < m; p++)
					{
						sum += b[p, i] * kb[p, j];
					}
					result[i, j] = sum;
				}
			}
			return result;
		}
	}
}

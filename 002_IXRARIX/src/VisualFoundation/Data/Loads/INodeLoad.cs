namespace IXRARIX.VisualFoundation.Data.Loads
{
	/// <summary>
	/// Force and moment components of a load at a node
	/// </summary>
	public interface INodeLoad
	{
		/// <summary>
		/// Force in x
		/// </summary>
		double Fx { get; }

		/// <summary>
		/// Force in y
		/// </summary>
		double Fy { get; }

		/// <summary>
		/// Force in z
		/// </summary>
		double Fz { get; }

		/// <summary>
		/// Moment about x
		/// </summary>
		double Mx { get; }

		/// <summary>
		/// Moment about y
		/// </summary>
		double My { get; }

		/// <summary>
		/// Moment about z
		/// </summary>
		double Mz { get; }
	}
}

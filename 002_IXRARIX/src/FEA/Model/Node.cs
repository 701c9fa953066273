using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// A joint with six degrees of freedom. Supports fix some of them; elastic supports of the
	/// given stiffness hold the translations and rotations that are not fixed.
	/// </summary>
	public class Node : FEAObject, IPoint3D
	{
		private SupportDOFs mSupports;

		/// <summary>
		/// A free node; fixRotations fixes its three rotations.
		/// </summary>
		public Node(string name, IPoint3D location, bool fixRotations)
			: this(name, location, SupportDOFs.None, 0.0, 0.0, fixRotations)
		{
		}

		public Node(string name, IPoint3D location, SupportDOFs supports, double translationSpring, double rotationSpring, bool fixRotations)
			: base(name)
		{
			X = location.X;
			Y = location.Y;
			Z = location.Z;
			mSupports = supports;
			if (fixRotations)
			{
				mSupports |= SupportDOFs.RX | SupportDOFs.RY | SupportDOFs.RZ;
			}
			TranslationSpring = translationSpring;
			RotationSpring = rotationSpring;
		}

		public double X { get; }

		public double Y { get; }

		public double Z { get; }

		public SupportDOFs Supports => mSupports;

		/// <summary>
		/// Stiffness of the elastic support along each translation that is not fixed.
		/// </summary>
		public double TranslationSpring { get; }

		/// <summary>
		/// Stiffness of the elastic support about each rotation that is not fixed.
		/// </summary>
		public double RotationSpring { get; }

		public void AddSupport(SupportDOFs supports)
		{
			mSupports |= supports;
		}

		public bool IsFixed(GlobalDOF dof)
		{
			SupportDOFs flag;
			switch (dof)
			{
				case GlobalDOF.DX: flag = SupportDOFs.DX; break;
				case GlobalDOF.DY: flag = SupportDOFs.DY; break;
				case GlobalDOF.DZ: flag = SupportDOFs.DZ; break;
				case GlobalDOF.RX: flag = SupportDOFs.RX; break;
				case GlobalDOF.RY: flag = SupportDOFs.RY; break;
				default: flag = SupportDOFs.RZ; break;
			}
			return (mSupports & flag) != 0;
		}
	}
}

using System;

namespace IXRARIX.Core.Engineering
{
	/// <summary>The restrained degrees of freedom of a node support, one bit each.</summary>
	[Flags]
	public enum SupportDOFs
	{
		None = 0,
		DX = 1,
		DY = 2,
		DZ = 4,
		RX = 8,
		RY = 16,
		RZ = 32,
		XTranslation = DX,
		YTranslation = DY,
		ZTranslation = DZ,
		XRotation = RX,
		YRotation = RY,
		ZRotation = RZ,
		Fixed = DX | DY | DZ | RX | RY | RZ,
	}
}

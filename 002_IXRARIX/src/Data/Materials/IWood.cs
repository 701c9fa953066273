/*
 * Extends IMaterial with a single boolean, IsSouthernPine.
 */
using IXRARIX.Core.Engineering;

namespace IXRARIX.Data.Materials
{
	public interface IWood : IMaterial
	{
		bool IsSouthernPine { get; }
	}
}

// Stand-in for the DirectX renderer's per-object rendering attributes.
namespace Ab3d.DirectX
{
	public enum DXAttributeType
	{
		RenderingOrder,
		IsOverlay,
		IsPixelPositioning
	}
}

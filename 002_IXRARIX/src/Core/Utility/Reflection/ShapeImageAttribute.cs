using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>The picture files of a parametric shape, dimensioned in US and in metric units.</summary>
	public class ShapeImageAttribute : Attribute
	{
		public ShapeImageAttribute(string usImage, string metricImage)
		{
			USImage = usImage;
			MetricImage = metricImage;
		}

		public string USImage { get; }

		public string MetricImage { get; }
	}
}

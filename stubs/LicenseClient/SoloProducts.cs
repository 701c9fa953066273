// Stand-in for the licence server client's product catalogue.
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Licensing
{
	/// <summary>
	/// The stand-in server knows a product by its IXRARIXProduct number, and by the running
	/// product's own name (else the value's name).
	/// </summary>
	public static class SoloProducts
	{
		public static string Name(IXRARIXProduct product)
		{
			if (Product.Information != null && Product.Information.ID == product)
				return Product.Information.Name;
			return product.ToString();
		}

		public static int ProductID(IXRARIXProduct product)
		{
			return (int)product;
		}
	}
}

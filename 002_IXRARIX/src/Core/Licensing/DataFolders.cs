using System;
using System.IO;

namespace IXRARIX.Core.Licensing
{
	/// <summary>
	/// Where the product keeps the customer's own files (layouts, settings, custom data) and its
	/// temporary files.
	/// </summary>
	public static class DataFolders
	{
		/// <summary>
		/// The customer's data folder of this product and major version, created when missing.
		/// </summary>
		public static string CustomerFolder
		{
			get
			{
				var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					"IXRARIX", Product.Information.Name + " " + Product.Information.Major);
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		public static string GetCustomerFilePath(string fileName)
		{
			return Path.Combine(CustomerFolder, fileName);
		}

		/// <summary>A new, unused file name in the temporary folder, ending with the extension (".xml").</summary>
		public static string GetTempFile(string extension)
		{
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
		}
	}
}

using System;

namespace IXRARIX.Core.Licensing
{
	/// <summary>The products the licence server knows.</summary>
	public enum IXRARIXProduct
	{
		VF,
	}

	/// <summary>
	/// The running product's identity, set once at start-up by Construct and read through
	/// Information.
	/// </summary>
	public class Product
	{
		Product(IXRARIXProduct id, string name, int major, string buildNumber, DateTime releaseDate, string updateID)
		{
			ID = id;
			Name = name;
			Major = major;
			BuildNumber = buildNumber;
			ReleaseDate = releaseDate;
			UpdateID = updateID;
		}

		public static Product Information { get; private set; }

		public static void Construct(IXRARIXProduct id, string name, int major, string buildNumber, DateTime releaseDate, string updateID)
		{
			Information = new Product(id, name, major, buildNumber, releaseDate, updateID);
		}

		public IXRARIXProduct ID { get; }

		public string Name { get; }

		public int Major { get; }

		/// <summary>The full build number, e.g. "13.00.0002"; its leading part is the major version.</summary>
		public string BuildNumber { get; }

		public DateTime ReleaseDate { get; }

		/// <summary>The product's key in the updater's list of current builds.</summary>
		public string UpdateID { get; }

		public string ProductNameAndVersion => $"{Name} {Major}.0";
	}
}

using System.Diagnostics;
using System.Globalization;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// What a program's controller has regardless of its project type: the product's name and
	/// major version, the count of commands used, and start-up helpers.
	/// </summary>
	public abstract class Controller : ProjectFile
	{
		protected readonly UserMetrics mUserMetrics = new UserMetrics();

		public static string ProductName => Product.Information.Name;

		/// <summary>
		/// The major version as text ("13"); each major version keeps its own settings.
		/// </summary>
		public static string MajorVersion => Product.Information.Major.ToString(CultureInfo.InvariantCulture);

		/// <summary>
		/// Shows the customer's data folder in the file browser.
		/// </summary>
		public void OpenCustomDataFolder()
		{
			Process.Start(new ProcessStartInfo(DataFolders.CustomerFolder) { UseShellExecute = true });
		}

		/// <summary>
		/// Starts reading the shape database in the background; its errors go to the log.
		/// </summary>
		protected void LoadShapesAsync()
		{
			ShapeDatabase.LoadDatabaseAsync().ContinueWith(t =>
			{
				if (t.IsFaulted)
				{
					Log.Error("The shape database could not be read: " + t.Exception.GetBaseException().Message);
					return;
				}
				foreach (var error in t.Result)
					Log.Error("Shape database: " + error.Error + " " + error.Suggestion);
			});
		}
	}
}

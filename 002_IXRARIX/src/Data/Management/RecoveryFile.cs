using System.IO;
using IXRARIX.Core.Licensing;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// The copy of the project written when the program crashes, in the Recovery folder of the
	/// customer's data folder, so that the next start can offer it.
	/// </summary>
	public class RecoveryFile
	{
		public static RecoveryFile Instance { get; } = new RecoveryFile();

		RecoveryFile()
		{
		}

		static string Folder => Path.Combine(DataFolders.CustomerFolder, "Recovery");

		static string CrashPath(string extension) => Path.Combine(Folder, "Crash" + extension);

		/// <summary>
		/// Writes the project file's contents as the crash-protection project.
		/// </summary>
		public void Save(byte[] project, string extension)
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(CrashPath(extension), project);
		}

		/// <summary>
		/// The path of the project a crashed session left, or null. It is offered once: the file
		/// moves to Recovered plus the extension, whose path is returned.
		/// </summary>
		public string FindCrashProtectionProject(string extension)
		{
			var crash = CrashPath(extension);
			if (!File.Exists(crash))
				return null;
			var recovered = Path.Combine(Folder, "Recovered" + extension);
			File.Move(crash, recovered, true);
			return recovered;
		}
	}
}

using System;
using System.IO;
using System.Reflection;
using System.Text;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// The project's file: its path (null until saved), whether it changed since, the recently
	/// used files, and the dialogs that choose a file. The program's controller writes and reads
	/// the contents and keeps the last folder used; its static FileExtension property names the
	/// project file extension (".vfp").
	/// </summary>
	public abstract class ProjectFile
	{
		public enum CloseOption
		{
			AskToSave,
			Discard
		}

		/// <summary>
		/// Set by the user interface: shows the open dialog (title, filter "Name (*.ext)|*.ext",
		/// initial folder) and returns the chosen path, or null when cancelled.
		/// </summary>
		public static Func<string, string, string, string> OpenFileDialog { get; set; }

		/// <summary>
		/// Set by the user interface: shows the save dialog (title, filter, initial folder, file
		/// name) and returns the chosen path, or null when cancelled.
		/// </summary>
		public static Func<string, string, string, string, string> SaveFileDialog { get; set; }

		HistoryFiles mRecentFiles;

		public string FullFileNameAndPath { get; private set; }

		public string CurrentFileName => FullFileNameAndPath == null ? null : Path.GetFileName(FullFileNameAndPath);

		public HistoryFiles RecentFiles => mRecentFiles ??= new HistoryFiles(DataFolders.GetCustomerFilePath("Recent Files.txt"));

		/// <summary>
		/// True when the project changed since it was opened or saved.
		/// </summary>
		protected bool IsModified { get; set; }

		/// <summary>
		/// Reads a whole project file; null on success, else why it failed.
		/// </summary>
		protected abstract string Read(BinaryReader stream);

		/// <summary>
		/// Writes the project file; filter is the file type chosen in the save dialog, 1 being the
		/// project type.
		/// </summary>
		protected abstract void Write(BinaryWriter stream, bool writeLayout, int filter);

		protected abstract string GetLastOpenPath();

		protected abstract void SetLastOpenPath(string defaultPath);

		protected abstract void LoadSettings();

		protected abstract void SaveSettings();

		protected void SetFile(string path)
		{
			FullFileNameAndPath = path;
		}

		/// <summary>
		/// The extension the program's controller names in its FileExtension property.
		/// </summary>
		protected string Extension => GetType().GetProperty("FileExtension", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as string ?? "";

		string Filter => Product.Information.Name + " Project (*" + Extension + ")|*" + Extension;

		/// <summary>
		/// Asks for a project to open, starting in the examples folder or the last folder used;
		/// null when cancelled or no dialog is set.
		/// </summary>
		protected string ChooseOpenPath(bool isExample)
		{
			if (OpenFileDialog == null)
			{
				Log.Warning("No open dialog is set.");
				return null;
			}
			LoadSettings();
			var folder = isExample ? Path.Combine(AppContext.BaseDirectory, "Examples") : GetLastOpenPath();
			return OpenFileDialog(isExample ? "Open Example Project" : "Open Project", Filter, folder);
		}

		/// <summary>
		/// Asks where to save the project; null when cancelled or no dialog is set.
		/// </summary>
		protected string ChooseSavePath()
		{
			if (SaveFileDialog == null)
			{
				Log.Warning("No save dialog is set.");
				return null;
			}
			LoadSettings();
			var folder = FullFileNameAndPath != null ? Path.GetDirectoryName(FullFileNameAndPath) : GetLastOpenPath();
			return SaveFileDialog("Save Project As", Filter, folder, CurrentFileName ?? "Untitled" + Extension);
		}

		/// <summary>
		/// Remembers the file's folder as the last one used.
		/// </summary>
		protected void RememberFolder(string path)
		{
			SetLastOpenPath(Path.GetDirectoryName(Path.GetFullPath(path)));
			SaveSettings();
		}

		/// <summary>
		/// Null on success, else why the file could not be read.
		/// </summary>
		protected string ReadProject(string path)
		{
			try
			{
				using (var reader = new BinaryReader(File.OpenRead(path)))
					return Read(reader);
			}
			catch (Exception e)
			{
				Log.Error("Reading " + path + " failed: " + e);
				return "The project " + path + " could not be read: " + e.Message;
			}
		}

		/// <summary>
		/// The whole file is made in memory first, so a failure leaves the old file as it was.
		/// Null on success, else why it failed.
		/// </summary>
		protected string WriteProject(string path)
		{
			try
			{
				using (var memory = new MemoryStream())
				{
					using (var writer = new BinaryWriter(memory, Encoding.UTF8, true))
						Write(writer, true, 1);
					File.WriteAllBytes(path, memory.ToArray());
				}
				return null;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				Log.Error("Writing " + path + " failed: " + e.Message);
				return "The project could not be saved to " + path + ": " + e.Message;
			}
		}
	}
}

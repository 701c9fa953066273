using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// Runs a program's project P for its user interface: the project's life cycle, its file,
	/// commands and their undo and redo, selection, and messages. Every edit goes through Command:
	/// the project's state before it is kept as the bytes of its file, a failed edit is taken
	/// back at once, and undo and redo swap such states. A restored project keeps as much of the
	/// analysis as the undone step's level allows.
	/// </summary>
	public abstract class Controller<P, C> : Controller
		where P : class, IProject<C>
		where C : class, IChange
	{
		const int MaxUndoSteps = 100;

		class Step
		{
			public Step(string name, UndoRedoLevel level, byte[] state)
			{
				Name = name;
				Level = level;
				State = state;
			}

			public string Name { get; }
			public UndoRedoLevel Level { get; }
			public byte[] State { get; }
		}

		readonly List<Step> mUndo = new List<Step>();
		readonly List<Step> mRedo = new List<Step>();

		protected P mCurrentProject;
		protected IMessageBroadcaster<C> mUI;

		public void SetUI(IMessageBroadcaster<C> ui)
		{
			mUI = ui;
		}

		public bool IsProjectOpen => mCurrentProject != null;

		public CancelTaskProgress CurrentProgress { get; private set; }

		#region Program hooks

		/// <summary>
		/// Loads what the program needs before any project; false stops the start.
		/// </summary>
		protected abstract bool InitializeData();

		protected abstract LaunchAction ProcessCommandLine(string[] args);

		protected abstract P MakeProject();

		protected abstract C MakeProjectChange();

		protected abstract C MakeDataChange();

		protected abstract C MakeSaveChange();

		/// <summary>
		/// Writes the given project as a project file.
		/// </summary>
		protected abstract void Write(P project, BinaryWriter stream, bool writeLayout);

		#endregion

		#region Life cycle

		public LaunchAction Startup(string[] args)
		{
			if (!InitializeData())
				return LaunchAction.Exit;
			return ProcessCommandLine(args);
		}

		/// <summary>
		/// Closes the open project, asking to save it, and starts an empty one.
		/// </summary>
		public void NewProject()
		{
			if (IsProjectOpen && !CloseProject(CloseOption.AskToSave))
				return;
			mCurrentProject = MakeProject();
			SetFile(null);
			IsModified = false;
			ClearSteps();
			BroadcastProjectChange();
		}

		/// <summary>
		/// Opens a project file; without a path the user picks one, in the examples folder when
		/// isExample. rememberFile makes it the project's file and a recent file; otherwise, and
		/// for an example, the project stays untitled. askToSave asks about saving the open
		/// project, which is otherwise dropped. The open project stays when no file is chosen or
		/// the user cancels its close; it is gone when the chosen file cannot be read.
		/// </summary>
		public bool OpenProject(string filePath, bool isExample, bool rememberFile, bool askToSave)
		{
			if (string.IsNullOrEmpty(filePath))
				filePath = ChooseOpenPath(isExample);
			if (string.IsNullOrEmpty(filePath))
				return false;
			if (!File.Exists(filePath))
			{
				RecentFiles.Remove(filePath);
				mUI.BroadcastFailure("The project " + filePath + " does not exist.");
				return false;
			}
			if (IsProjectOpen && !CloseProject(askToSave ? CloseOption.AskToSave : CloseOption.Discard))
				return false;

			Log.Information("Opening " + filePath);
			BroadcastBusy(true);
			mCurrentProject = MakeProject();
			var error = ReadProject(filePath);
			BroadcastReady();
			if (error != null)
			{
				mCurrentProject = null;
				BroadcastProjectChange();
				mUI.BroadcastFailure(error);
				return false;
			}
			bool keep = rememberFile && !isExample;
			SetFile(keep ? Path.GetFullPath(filePath) : null);
			IsModified = !rememberFile;
			ClearSteps();
			if (keep)
			{
				RecentFiles.Add(FullFileNameAndPath);
				RememberFolder(filePath);
			}
			mCurrentProject.RestartAllWork();
			BroadcastProjectChange();
			return true;
		}

		/// <summary>
		/// Saves to the project's file, asking for one while it is untitled.
		/// </summary>
		public bool SaveProject()
		{
			if (!IsProjectOpen)
				return false;
			return FullFileNameAndPath == null ? SaveProjectAs() : SaveTo(FullFileNameAndPath);
		}

		public bool SaveProjectAs()
		{
			if (!IsProjectOpen)
				return false;
			var path = ChooseSavePath();
			return !string.IsNullOrEmpty(path) && SaveTo(path);
		}

		bool SaveTo(string path)
		{
			BroadcastBusy(false);
			var error = WriteProject(path);
			BroadcastReady();
			if (error != null)
			{
				mUI.BroadcastFailure(error);
				return false;
			}
			SetFile(Path.GetFullPath(path));
			IsModified = false;
			RecentFiles.Add(FullFileNameAndPath);
			RememberFolder(path);
			mUI.BroadcastChangeMessage(MakeSaveChange());
			return true;
		}

		/// <summary>
		/// False when the user cancels, or when saving a changed project that the user wants saved
		/// fails; the project then stays open.
		/// </summary>
		public bool CloseProject(CloseOption option)
		{
			if (!IsProjectOpen)
				return true;
			if (option == CloseOption.AskToSave && IsModified)
			{
				var answer = mUI.AskMultipleChoice("Save the changes to " + (CurrentFileName ?? "the project") + "?", new[] { "Save", "Don't Save" });
				if (answer == null)
					return false;
				if (answer == 0 && !SaveProject())
					return false;
			}
			mCurrentProject.StopAllWork();
			mCurrentProject = null;
			SetFile(null);
			IsModified = false;
			ClearSteps();
			BroadcastProjectChange();
			return true;
		}

		/// <summary>
		/// Counts the project as changed by an edit made outside Command.
		/// </summary>
		public void SetModificationWarning()
		{
			IsModified = true;
			mUI.BroadcastChangeMessage(MakeDataChange());
		}

		#endregion

		#region Commands, undo and redo

		protected bool Command(string name, Func<C> command, bool expectLong)
			=> Command(UndoRedoLevel.Model, name, command, expectLong);

		protected bool Command<T1>(string name, Func<T1, C> command, T1 a, bool expectLong)
			=> Command(UndoRedoLevel.Model, name, () => command(a), expectLong);

		protected bool Command<T1, T2>(string name, Func<T1, T2, C> command, T1 a, T2 b, bool expectLong)
			=> Command(UndoRedoLevel.Model, name, () => command(a, b), expectLong);

		protected bool Command<T1>(UndoRedoLevel level, string name, Func<T1, C> command, T1 a, bool expectLong)
			=> Command(level, name, () => command(a), expectLong);

		protected bool Command<T1, T2>(UndoRedoLevel level, string name, Func<T1, T2, C> command, T1 a, T2 b, bool expectLong)
			=> Command(level, name, () => command(a, b), expectLong);

		protected bool Command<T1, T2, T3>(UndoRedoLevel level, string name, Func<T1, T2, T3, C> command, T1 a, T2 b, T3 c, bool expectLong)
			=> Command(level, name, () => command(a, b, c), expectLong);

		/// <summary>
		/// Runs one undoable edit. On success it becomes the newest undo step, the redo steps go
		/// and the change is broadcast; a failed edit is taken back and its error shown. True on
		/// success.
		/// </summary>
		protected bool Command(UndoRedoLevel level, string name, Func<C> command, bool expectLong)
		{
			Log.Information("Start Command: " + name);
			mUserMetrics.Record(name);
			BroadcastBusy(expectLong);
			var before = Snapshot(mCurrentProject);
			var change = command();
			BroadcastReady();
			if (change.HasError)
			{
				Log.Warning(name + " failed: " + change.ErrorMsg);
				// The failed project's results are still those of the state before, unless the
				// edit cleared them, which JumpAll finds and then starts over.
				var failed = Restore(before);
				mCurrentProject.JumpAll(failed);
				BroadcastProjectChange();
				mUI.BroadcastFailure(change.ErrorMsg);
				return false;
			}
			mUndo.Add(new Step(name, level, before));
			if (mUndo.Count > MaxUndoSteps)
				mUndo.RemoveAt(0);
			mRedo.Clear();
			IsModified = true;
			mUI.BroadcastChangeMessage(change);
			return true;
		}

		public bool CanUndo => mUndo.Count > 0;

		public bool CanRedo => mRedo.Count > 0;

		/// <summary>
		/// The names of the undo steps, newest first.
		/// </summary>
		public IEnumerable<string> UndoItems => Enumerable.Reverse(mUndo).Select(s => s.Name).ToList();

		public IEnumerable<string> RedoItems => Enumerable.Reverse(mRedo).Select(s => s.Name).ToList();

		/// <summary>
		/// Undoes the newest count steps.
		/// </summary>
		public void Undo(int count = 1) => Swap(mUndo, mRedo, count, "Undo");

		public void Redo(int count = 1) => Swap(mRedo, mUndo, count, "Redo");

		/// <summary>
		/// Takes count steps from one list to the other: each carries the state it leads away
		/// from, and the project takes the state of the last one. The analysis is kept as far as
		/// the lowest level among the steps allows.
		/// </summary>
		void Swap(List<Step> from, List<Step> to, int count, string what)
		{
			if (!IsProjectOpen || from.Count == 0 || count < 1)
				return;
			BroadcastBusy(true);
			var state = Snapshot(mCurrentProject);
			var level = UndoRedoLevel.Reporting;
			for (int i = 0; i < count && from.Count > 0; i++)
			{
				var step = from[from.Count - 1];
				from.RemoveAt(from.Count - 1);
				Log.Information(what + ": " + step.Name);
				to.Add(new Step(step.Name, step.Level, state));
				state = step.State;
				if (step.Level < level)
					level = step.Level;
			}
			var old = Restore(state);
			switch (level)
			{
				case UndoRedoLevel.Model:
					mCurrentProject.RestartAllWork();
					break;
				case UndoRedoLevel.Design:
					mCurrentProject.JumpToDesign(old);
					break;
				default:
					mCurrentProject.JumpAll(old);
					break;
			}
			IsModified = true;
			BroadcastReady();
			BroadcastProjectChange();
		}

		byte[] Snapshot(P project)
		{
			using (var memory = new MemoryStream())
			{
				using (var writer = new BinaryWriter(memory, Encoding.UTF8, true))
					Write(project, writer, false);
				return memory.ToArray();
			}
		}

		/// <summary>
		/// Makes a new project of the state; the old one stops working and is returned.
		/// </summary>
		P Restore(byte[] state)
		{
			var old = mCurrentProject;
			old.StopAllWork();
			mCurrentProject = MakeProject();
			using (var reader = new BinaryReader(new MemoryStream(state)))
				Read(reader);
			return old;
		}

		void ClearSteps()
		{
			mUndo.Clear();
			mRedo.Clear();
		}

		#endregion

		#region Selection

		/// <summary>
		/// Selects the item as a click does, with the Ctrl and Shift keys of the moment. Generic so
		/// that an item which is also a collection (an area is its vertices) picks this one.
		/// </summary>
		public void ChangeSelection<T>(T item) where T : BaseData
		{
			mUI.BroadcastChangeMessage(mCurrentProject.ChangeSelection(item, mUI.IsControlKeyDown, mUI.IsShiftKeyDown));
		}

		public void ChangeSelection(IEnumerable<BaseData> items)
		{
			mUI.BroadcastChangeMessage(mCurrentProject.ChangeSelection(items, mUI.IsControlKeyDown));
		}

		/// <summary>
		/// Flips the selection of each item, keeping the others.
		/// </summary>
		public void ToggleSelection(IEnumerable<BaseData> items)
		{
			mUI.BroadcastChangeMessage(mCurrentProject.ChangeSelection(items, true));
		}

		public void UnselectAll()
		{
			mUI.BroadcastChangeMessage(mCurrentProject.UnselectAllData());
		}

		public void InvertSelection()
		{
			mUI.BroadcastChangeMessage(mCurrentProject.InvertSelection());
		}

		#endregion

		#region Messages

		protected void BroadcastBusy(bool expectLong) => mUI.BroadcastBusy(expectLong);

		protected void BroadcastReady() => mUI.BroadcastReady();

		protected void BroadcastProjectChange() => mUI.BroadcastChangeMessage(MakeProjectChange());

		/// <summary>
		/// Shows the errors, fatal ones as a failure; false when one is fatal.
		/// </summary>
		protected bool CheckErrors(IEnumerable<BaseDataError> errors)
		{
			var list = errors.ToList();
			foreach (var e in list)
			{
				if (e.IsFatal)
					Log.Error(Describe(e) + (e.Exception != null ? Environment.NewLine + e.Exception : ""));
				else
					Log.Warning(Describe(e));
			}
			var fatal = list.Where(e => e.IsFatal).ToList();
			var other = list.Where(e => !e.IsFatal).ToList();
			if (other.Count > 0)
				mUI.BroadcastMessage("{0}", string.Join(Environment.NewLine + Environment.NewLine, other.Select(Describe)));
			if (fatal.Count > 0)
				mUI.BroadcastFailure(string.Join(Environment.NewLine + Environment.NewLine, fatal.Select(Describe)));
			return fatal.Count == 0;
		}

		static string Describe(BaseDataError e)
		{
			var text = new StringBuilder(e.Error);
			if (!string.IsNullOrEmpty(e.Suggestion))
				text.Append(Environment.NewLine).Append(e.Suggestion);
			if (!string.IsNullOrEmpty(e.Location))
				text.Append(Environment.NewLine).Append("Location: ").Append(e.Location);
			if (!string.IsNullOrEmpty(e.FileName) && e.FileName != e.Location)
				text.Append(Environment.NewLine).Append("File: ").Append(e.FileName);
			return text.ToString();
		}

		/// <summary>
		/// An unhandled exception ends the program: it is logged, the open project is written as
		/// the crash-protection project for the next start, and the user is told.
		/// </summary>
		public void ReportCrash(Exception ex)
		{
			Log.Error("Crash: " + (ex?.ToString() ?? "unknown error"));
			var saved = "";
			if (IsProjectOpen)
			{
				try
				{
					RecoveryFile.Instance.Save(Snapshot(mCurrentProject), Extension);
					saved = Environment.NewLine + "Your project was saved and will be offered when the program starts again.";
				}
				catch (Exception e)
				{
					Log.Error("The crash-protection project could not be written: " + e.Message);
				}
			}
			mUI?.BroadcastFailure("The program has to close because of an unexpected error: " + (ex?.Message ?? "unknown error") + saved);
		}

		/// <summary>
		/// Starts a progress the user interface shows while the work runs.
		/// </summary>
		protected void StartProgress(string title, bool expectLong)
		{
			CurrentProgress = new CancelTaskProgress();
			CurrentProgress.StartNew(title);
			BroadcastBusy(expectLong);
		}

		protected void EndProgress()
		{
			CurrentProgress?.Reset();
			BroadcastReady();
			CurrentProgress = null;
		}

		#endregion
	}
}

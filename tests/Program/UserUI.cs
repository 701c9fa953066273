using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Preferences;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Validation;

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// The user at the main window, for the jobs that ask: answers the questions as told (and
	/// records them), sees every object (so Delete takes the selection), and keeps the failures
	/// shown. Disposing gives the controller back to ValidationUI.
	/// </summary>
	sealed class UserUI : IMessageBroadcaster<Change>, IDisposable
	{
		public bool Answer { get; set; } = true;
		public int? Choice { get; set; } = 1;
		public List<string> Questions { get; } = new List<string>();
		public List<string> Failures { get; } = new List<string>();

		/// <summary>
		/// The kinds of the changes broadcast, the background work's among them.
		/// </summary>
		public ConcurrentQueue<ChangeType> Changes { get; } = new ConcurrentQueue<ChangeType>();

		public static UserUI Use()
		{
			var ui = new UserUI();
			VF.Controller.SetUI(ui);
			return ui;
		}

		/// <summary>
		/// A path in the test run's own folder.
		/// </summary>
		public static string File(string name) => Path.Combine(Path.GetTempPath(), "vf-tests-" + Environment.ProcessId, name);

		/// <summary>
		/// Waits, as the user does for a command to become enabled, until the background work
		/// gets there.
		/// </summary>
		public static void WaitFor(Func<bool> condition)
		{
			var until = DateTime.Now.AddMinutes(1);
			while (!condition() && DateTime.Now < until)
				Thread.Sleep(20);
			Xunit.Assert.True(condition());
		}

		/// <summary>
		/// A new pier takes the shape, size and rotation last set on any pier; tests that set them
		/// put the defaults back so later tests get the usual piers.
		/// </summary>
		public static void ForgetLastPier() => _ = new Pier { Shape = PierShape.Square, Width = 6, Height = 6, Radius = 3, Theta = 0 };

		public void Dispose() => VF.Controller.SetUI(ValidationUI.Instance);

		public void BroadcastChangeMessage(Change change) => Changes.Enqueue(change.Type);
		public void BroadcastFailure(string message) => Failures.Add(message);
		public void BroadcastMessage(string format, params object[] args) { }
		public void BroadcastBusy(bool expectLong) { }
		public void BroadcastReady() { }

		public bool AskQuestion(string format, params object[] args)
		{
			Questions.Add(string.Format(format, args));
			return Answer;
		}

		public int? AskMultipleChoice(string question, string[] options)
		{
			Questions.Add(question);
			return Choice;
		}

		public bool IsControlKeyDown => false;
		public bool IsShiftKeyDown => false;
		public void WriteUI(BinaryWriter stream) { }
		public void ReadUI(BinaryReader stream) { }
		public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings) { }
		public bool IsObjectVisible(BaseData dataItem) => true;
		public bool IsVisibleForDelete(BaseData dataItem) => true;
	}
}

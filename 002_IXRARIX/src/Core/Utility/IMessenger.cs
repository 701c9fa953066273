using System.IO;
using IXRARIX.Data;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// What the controller asks of the user interface: status messages, busy and ready states,
	/// questions to the user, modifier keys, the UI's own part of a project file, and which objects
	/// the views show. The main window and the validation stand-in implement it.
	/// </summary>
	public interface IMessenger
	{
		void BroadcastFailure(string message);

		void BroadcastMessage(string format, params object[] args);

		/// <summary>Work has started; expectLong asks for a wait cursor or progress display.</summary>
		void BroadcastBusy(bool expectLong);

		void BroadcastReady();

		/// <summary>Asks a yes or no question; true for yes.</summary>
		bool AskQuestion(string format, params object[] args);

		/// <summary>The index of the option chosen, or null when the user cancels.</summary>
		int? AskMultipleChoice(string question, string[] options);

		bool IsControlKeyDown { get; }

		bool IsShiftKeyDown { get; }

		void WriteUI(BinaryWriter stream);

		void ReadUI(BinaryReader stream);

		void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings);

		/// <summary>True when the object is visible in any view (graphics, report, member or find window).</summary>
		bool IsObjectVisible(BaseData dataItem);

		/// <summary>True when the object is visible in the graphics view, so that deleting the selection includes it.</summary>
		bool IsVisibleForDelete(BaseData dataItem);
	}
}

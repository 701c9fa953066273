/*
 * Gives validation runs a messenger that needs no user. Status broadcasts do nothing and modifier
 * keys read as released. UI state streams are neither read nor written, and calls that need an
 * answer or a window throw IXRARIXException naming that member. Change messages are still relayed
 * to MessageEvent subscribers.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Preferences;
using IXRARIX.UI;
using IXRARIX.VisualFoundation.Data;
using System;

namespace IXRARIX.VisualFoundation.Validation
{
	public class ValidationUI : IMessageBroadcaster<Change>, IMessenger
	{
		/// <summary>
		/// One shared instance; the private constructor stops any other from being made.
		/// </summary>
		private static readonly ValidationUI sInstance = new ValidationUI();

		public static ValidationUI Instance => sInstance;

		private ValidationUI() {}

		#region IMessageBroadcaster Implemented 

		public event EventHandler<Change> MessageEvent;

		///<inheritdoc cref="IMessageBroadcaster{T}"/>
		public void BroadcastChangeMessage(Change change) => MessageEvent?.Invoke(this, change);

		#endregion

		#region IMessenger Methods Default/Throw

		public void BroadcastFailure(string message) { }

		public void BroadcastMessage(string format, params object[] args) { }

		public void BroadcastBusy(bool expectLong) { }

		public void BroadcastReady() { }

		public bool IsControlKeyDown => false;

		public bool IsShiftKeyDown => false;

		public void ReadUI(System.IO.BinaryReader stream) { }

		public void WriteUI(System.IO.BinaryWriter stream) { }

		public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings)
		{
			throw new IXRARIXException(Msg(nameof(IMessenger.ShowPreferencesUI)));
		}

		private string Msg(string funcName)
		{
			return $"Shouldn't call {funcName} during validation.";
		}

		/// <summary>
		/// Throws instead of returning a default, so such a call surfaces as an exception rather
		/// than a guessed answer.
		/// </summary>
		public bool AskQuestion(string format, params object[] args)
		{
			throw new IXRARIXException(Msg(nameof(IMessenger.AskQuestion)));
		}

		public int? AskMultipleChoice(string question, string[] options)
		{
			throw new IXRARIXException(Msg(nameof(IMessenger.AskMultipleChoice)));
		}

		public bool IsObjectVisible(BaseData dataItem)
		{
			throw new IXRARIXException(Msg(nameof(IMessenger.IsObjectVisible)));
		}

		public bool IsVisibleForDelete(BaseData dataItem)
		{
			throw new IXRARIXException(Msg(nameof(IMessenger.IsVisibleForDelete)));
		}

		#endregion
	}
}

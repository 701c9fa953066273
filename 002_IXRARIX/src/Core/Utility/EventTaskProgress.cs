using System;
using IXRARIX.Core.Pipeline;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Task progress that raises an event on every change and for every logged message. The
	/// events are raised on the thread that made the change.
	/// </summary>
	public class EventTaskProgress : TaskProgress, IEventTaskProgress
	{
		public event EventHandler ProgressChanged;

		public event EventHandler<string> MessageLogged;

		protected override void OnChanged()
		{
			ProgressChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnLogged(string message)
		{
			MessageLogged?.Invoke(this, message);
		}
	}
}

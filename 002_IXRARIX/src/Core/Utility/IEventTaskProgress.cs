using System;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// What a display of a task's progress reads, and the event that tells it to read again.
	/// </summary>
	public interface IEventTaskProgress
	{
		event EventHandler ProgressChanged;

		string Title { get; }

		string ProgressMessage { get; }

		double ProgressFraction { get; }

		bool Cycle { get; }

		bool IsOpen { get; }
	}
}

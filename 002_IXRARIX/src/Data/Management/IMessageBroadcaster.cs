using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// The user interface a controller talks to: the messenger's calls, and the changes of the
	/// project, which it passes on to its views.
	/// </summary>
	public interface IMessageBroadcaster<T> : IMessenger
	{
		void BroadcastChangeMessage(T change);
	}
}

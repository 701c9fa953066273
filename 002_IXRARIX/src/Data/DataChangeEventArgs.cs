using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data
{
	/// <summary>
	/// One notification raised by Source. Observers that react add their own notifications to
	/// CascadingEffects, so the observer lists gather the whole cascade below this event.
	/// </summary>
	public class DataChangeEventArgs : EventArgs
	{
		public DataChangeEventArgs( BaseData source, DataState state )
		{
			Source = source;
			State = state;
			CascadingEffects = new List<DataChangeEventArgs>();
		}

		public BaseData Source { get; }
		public DataState State { get; }
		public List<DataChangeEventArgs> CascadingEffects { get; }

		public IEnumerable<BaseData> ObserversToRemove => Cascade( DataState.NeedsDelete );
		public IEnumerable<BaseData> ModifiedObservers => Cascade( DataState.Modified );
		public IEnumerable<BaseData> BrokenObservers => Cascade( DataState.Invalid );

		IEnumerable<BaseData> Cascade( DataState state )
			=> CascadingEffects.SelectMany( e => e.State == state ? e.Cascade( state ).Prepend( e.Source ) : e.Cascade( state ) );
	}
}

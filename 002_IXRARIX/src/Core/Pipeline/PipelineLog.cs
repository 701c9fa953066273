using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Core.Pipeline
{
	/// <summary>
	/// The messages a task logged while it ran, in the order they came.
	/// </summary>
	public class PipelineLog : IEnumerable<PipelineLog.Entry>
	{
		public class Entry
		{
			public Entry(string text)
			{
				Text = text;
			}

			public string Text { get; }
		}

		private readonly ImmutableList<Entry> mEntries;

		public PipelineLog(IEnumerable<string> messages)
		{
			mEntries = messages.Select(m => new Entry(m)).ToImmutableList();
		}

		public IEnumerator<Entry> GetEnumerator() => mEntries.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

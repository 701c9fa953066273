using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Core.Pipeline
{
	/// <summary>
	/// Why a pipeline task failed: a one-line heading and the lines that explain it.
	/// </summary>
	public class PipelineError
	{
		private readonly string mHeading;
		private readonly ImmutableList<string> mDetails;

		public PipelineError(string heading, IEnumerable<string> details)
		{
			mHeading = heading;
			mDetails = details == null ? ImmutableList<string>.Empty : details.Where(d => !string.IsNullOrEmpty(d)).ToImmutableList();
		}

		/// <summary>
		/// An error that is only a heading.
		/// </summary>
		public static implicit operator PipelineError(string heading) => new PipelineError(heading, null);

		public string Heading => mHeading;

		public IReadOnlyList<string> Details => mDetails;
	}
}

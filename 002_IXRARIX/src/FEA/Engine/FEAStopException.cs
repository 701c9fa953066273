/*
 * Defines the kinds of error that stop an analysis, and an exception that carries one of them with
 * a message and an optional list of detail lines.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using IXRARIX.Core.Utility;

namespace IXRARIX.FEA.Engine
{
	public enum ETTaskError
	{
		BAD_MODEL,
		CONVERGENCE_FAILED
	}

	/// <summary>
	/// Stops an analysis that cannot go on, saying why.
	/// </summary>
	public class FEAStopException : IXRARIXException
	{
		public FEAStopException(string message, ETTaskError error)
			: this(message, error, null)
		{
		}

		public FEAStopException(string message, ETTaskError error, IEnumerable<string> details)
			: base(message)
		{
			Error = error;
			// A null details argument becomes an empty list, so ErrorDetails is never null.
			ErrorDetails = details == null ? ImmutableList<string>.Empty : details.ToImmutableList();
		}

		public ETTaskError Error { get; }

		public IReadOnlyList<string> ErrorDetails { get; }
	}
}

using System;
using System.Collections.Generic;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// The exception the framework and program throw for states their code does not expect.
	/// </summary>
	public class IXRARIXException : Exception
	{
		public IXRARIXException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// The messages of the exception and of every exception inside it, outermost first.
		/// </summary>
		public static IEnumerable<string> GetExceptionMessages(Exception e)
		{
			var result = new List<string>();
			var pending = new Stack<Exception>();
			if (e != null)
				pending.Push(e);
			while (pending.Count > 0)
			{
				var current = pending.Pop();
				result.Add(current.Message);
				if (current is AggregateException aggregate)
				{
					for (int i = aggregate.InnerExceptions.Count - 1; i >= 0; i--)
						pending.Push(aggregate.InnerExceptions[i]);
				}
				else if (current.InnerException != null)
					pending.Push(current.InnerException);
			}
			return result;
		}
	}
}

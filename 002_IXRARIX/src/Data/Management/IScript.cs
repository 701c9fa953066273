using System.Threading.Tasks;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// A script engine behind the script console.
	/// </summary>
	public interface IScript
	{
		/// <summary>
		/// Runs the input, or the file it names, in the session; the text to show, or null.
		/// </summary>
		Task<string> Evaluate(string input);

		/// <summary>
		/// Starts a new session, dropping the variables of the old one.
		/// </summary>
		void Clear();

		/// <summary>
		/// The program reported a failure; a running script stops.
		/// </summary>
		void OnError();

		/// <summary>
		/// Stops a running script.
		/// </summary>
		void Quit();

		void OnChange(IChange change);
	}
}

/*
 * Handles the TossResults validation command by deleting all project results, ignoring any tokens
 * and always returning null for success.
 */
using System.Collections.Generic;
using IXRARIX.UI.Validation;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation
{
	public class TossResults : SynchronousActionCommand
	{
		public TossResults() : base("TossResults")
		{
		}

		protected override string Validate(IReadOnlyList<string> tokens)
		{
			VF.Controller.DeleteAllResults();
			return null;
		}
	}
}

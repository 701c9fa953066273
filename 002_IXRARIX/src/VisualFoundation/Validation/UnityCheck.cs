/*
 * Handles the UnityCheck command: succeeds when the project's design task info exists without
 * error, otherwise returns a message with the error heading or saying no design checks exist.
 */
using System.Collections.Generic;
using IXRARIX.Core.Pipeline;
using IXRARIX.UI.Validation;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation
{
	public class UnityCheck : SynchronousActionCommand
	{
		public UnityCheck() : base("UnityCheck")
		{
		}

		private static TaskInfo DesignInfo => VF.Controller.Project.DesignInfo;

		protected override string Validate(IReadOnlyList<string> tokens)
		{
			if (DesignInfo != null)
			{
				if (!DesignInfo.HasError)
				{
					return null;
				}

				return $"Design checks failed. {DesignInfo.Error.Heading}";
			}
			return "No design checks to validate.";
		}
	}
}

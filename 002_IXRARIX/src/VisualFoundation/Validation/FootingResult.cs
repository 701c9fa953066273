/*
 * Handles the FootingResult validation command: reads one plate extreme from a named result case
 * and either compares it to an expected number or stores it under a variable name. Six tokens are
 * required: mode, result case, quantity key, max or min, then the expected value or variable name.
 */
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.UI.Validation;

namespace IXRARIX.VisualFoundation.Validation
{
	public class FootingResult : BaseResultAction
	{
		public FootingResult()
			: base("FootingResult")
		{
		}

		protected override string Validate(System.Collections.Generic.IReadOnlyList<string> tokens)
		{
			string error = CheckNumberOfTokens(tokens, 6);
			if (!string.IsNullOrEmpty(error))
			{
				return error;
			}

			bool? mode = CheckTrueFalseInput(tokens[1], "validate", "set");
			if (mode == null)
			{
				return Fail($"Unknown parameter. Expecting Validate or Set but got {tokens[1]} instead.");
			}

			ResultCase node = GetResultCase(tokens[2]);
			if (node == null)
			{
				return Fail($"Result case name '{tokens[2]}' does not exist.");
			}

			bool? wantMax = CheckTrueFalseInput(tokens[4], "max", "min");
			if (wantMax == null)
			{
				return Fail($"Unknown parameter. Expected Max or Min but got {tokens[4]} instead.");
			}

			double? result = ParseResultValue(tokens[3], node.Extremes.Plates, wantMax.Value);
			if (result == null)
			{
				return Fail($"Unable to get '{tokens[3]}' plate extreme from result case");
			}

			// A true mode takes the validate branch, which parses tokens[5] as the expected
			// number; the other branch stores the value instead.
			if (mode.Value)
			{
				double? expected = Core.Utility.DoubleUtility.TryParse(tokens[5]);
				if (expected == null)
				{
					return Fail($"Unable to parse the expected value ({tokens[5]}).");
				}
				return ValidateValue(expected.Value, result.Value);
			}
			else
			{
				if (Validator.Process.IsVariableNameInvalid(tokens[5]))
				{
					return Fail($"Invalid variable name ({tokens[5]})");
				}
				Validator.Process.StoreVariable(tokens[5], result.Value);
			}
			// Only the store branch reaches here, and null reports success.
			return null;
		}

		private double? ParseResultValue(string sKey, Core.Engineering.Results.PlateExtremes extremes, bool wantMax)
		{
			// Lowercasing makes keys case-insensitive, so "MX" and "mx" both read MomentX; a null
			// or unrecognised key returns null and fails the command.
			switch (sKey?.ToLower())
			{
				case "mx": return GetExtremeResult(extremes.GlobalForces.MomentX, wantMax);
				case "my": return GetExtremeResult(extremes.GlobalForces.MomentY, wantMax);
				case "vx": return GetExtremeResult(extremes.GlobalForces.ShearX, wantMax);
				case "vy": return GetExtremeResult(extremes.GlobalForces.ShearY, wantMax);
				case "dz": return GetExtremeResult(extremes.GlobalDisplacements.DZ, wantMax);
				case "bearing": return GetExtremeResult(extremes.BearingPressure, wantMax);
			}
			return null;
		}
	}
}

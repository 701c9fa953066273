/*
 * Handles the Stability validation command on the project's first stability result. It picks
 * sliding, uplift, overturning or the controlling case as a unity or factor of safety, then
 * validates it against an expected number or stores it as a variable. Five tokens are needed:
 * mode, item, unity or fs, expected value or variable name.
 */
using System.Collections.Generic;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Stability;
using IXRARIX.UI.Validation;
using IXRARIX.VisualFoundation.Management;
using System.Linq;

namespace IXRARIX.VisualFoundation.Validation
{
	public class Stability : BaseResultAction
	{
		public Stability()
			: base("Stability")
		{
		}

		protected override string Validate(IReadOnlyList<string> tokens)
		{
			string error = CheckNumberOfTokens(tokens, 5);
			if (!string.IsNullOrEmpty(error))
			{
				return error;
			}

			// Both checks run before any mode or item token is read.
			if (StabilityResult == null)
			{
				return Fail("The StabilityResult is null.");
			}

			if (StabilityResult.Checks.Any() == false)
			{
				return Fail("There are no StabilityChecks.");
			}

			bool? mode = CheckTrueFalseInput(tokens[1], "validate", "set");
			if (mode == null)
			{
				return Fail("Unknown parameter. Expecting Validate or Set but got " + tokens[1] + " instead.");
			}

			bool? wantUnity = CheckTrueFalseInput(tokens[3], "unity", "fs");
			if (wantUnity == null)
			{
				return Fail("Unknown parameter. Expected FS or Unity but got " + tokens[3] + " instead.");
			}

			double? result = GetStabilityValue(tokens[2], wantUnity.Value);
			if (result == null)
			{
				return Fail("Unknown parameter (" + tokens[2] + ").");
			}

			if (mode.Value)
			{
				double? expected = Core.Utility.DoubleUtility.TryParse(tokens[4]);
				if (expected == null)
				{
					return Fail("Unable to parse the expected value (" + tokens[4] + ").");
				}
				else
				{
					// An expected value within 1e-4 of 100 first requires actual ≥ expected: an
					// actual of 99.5 fails here, while 120 goes on to the relative comparison.
					if (Core.Utility.DoubleUtility.EqualsWithTolerance(expected.Value, 100, 1e-4))
					{
						error = CheckForNAStabilityModes(expected.Value, result.Value);
						if (!string.IsNullOrEmpty(error))
						{
							return Fail(error);
						}
					}
					// Relative comparison, so large factors of safety are not held to a tight
					// absolute tolerance.
					return ValidateValueRelative(expected.Value, result.Value);
				}
			}
			else
			{
				if (Validator.Process.IsVariableNameInvalid(tokens[4]))
				{
					return Fail("Invalid variable name (" + tokens[4] + ")");
				}
				Validator.Process.StoreVariable(tokens[4], result.Value);
			}
			return null;
		}

		private string CheckForNAStabilityModes(double expected, double actual)
		{
			// The negated ≥ also makes a NaN actual fail.
			if ((actual >= expected) == false)
			{
				return $"Expected Unity is {expected}, Actual Unity is {actual}";
			}
			return null;
		}

		private double? GetStabilityValue(string itemKey, bool wantUnity)
		{
			switch (itemKey?.ToLower())
			{
				case "sliding": return UnityOrFS(StabilityResult.WorstSliding, StabilityResult.WorstSlidingUnity, wantUnity);
				case "uplift": return UnityOrFS(StabilityResult.WorstUplift, StabilityResult.WorstUpliftUnity, wantUnity);
				case "overturning": return UnityOrFS(StabilityResult.WorstOverturning, StabilityResult.WorstOverturningUnity, wantUnity);
				// Controlling reads the overall worst unity or the smallest calculated factor of
				// safety rather than one item's values.
				case "controlling": return wantUnity ? StabilityResult.WorstUnity : StabilityResult.SmallestCalculatedFS;
			}

			return null;
		}

		/// <summary>
		/// The unity is passed alongside the item; only the factor of safety is read from the item
		/// itself.
		/// </summary>
		private static double UnityOrFS(IStabilityCheckItem item, double unity, bool wantUnity)
		{
			return wantUnity ? unity : item.FactorOfSafety;
		}

		/// <summary>
		/// Re-evaluated on every access: the first StabilityResult in the project's stability
		/// collection, or null when there is none.
		/// </summary>
		private StabilityResult StabilityResult => VF.Controller.Project.Stability.OfType<StabilityResult>().FirstOrDefault();

	}
}

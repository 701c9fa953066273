/*
 * Handles the PileDesign validation command against a named design pile, choosing by token count
 * between a unity ratio (five tokens) and an intermediate design value (six tokens). Each path
 * finds the pile, checks the unity and check-kind tokens, derives the actual number and passes it
 * with the last token to ValidateOrStore.
 */
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.UI.Validation;
using System.Collections.Generic;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;

namespace IXRARIX.VisualFoundation.Validation
{
	public class PileDesignAction : BaseDesignAction
	{
		public PileDesignAction() : base("PileDesign")
		{
		}

		protected override string Validate(System.Collections.Generic.IReadOnlyList<string> tokens)
		{
			switch (tokens.Count)
			{
				// { "PileDesign", "Post8", "Strength", "Unity", "Post8Unity" }, [optional] Store unity result
				case 5:
					return ValidateDesign(tokens);
				// { "PileDesign", "Post8", "Strength", "Unity", "Bending", "Post8Bending" }, [optional] Store actual bending value
				case 6:
					return ValidateIntermediateDesign(tokens);
			}
			// Returned directly, not through Fail, for any token count other than five or six.
			return "The PileDesign Command could not recoginize the input string. Check the syntax.";
		}

		private string ValidateDesign(IReadOnlyList<string> tokens)
		{
			string error = CheckNumberOfTokens(tokens, 5);
			if (!string.IsNullOrEmpty(error))
			{
				return error;
			}

			var pile = ObjectByName<DesignPile>(tokens[1]);
			if (pile == null)
			{
				return Fail($"Unable to locate the pile '{tokens[1]}' in the project.");
			}

			error = CheckUnityTokenForError(tokens[3]);
			if (!string.IsNullOrEmpty(error))
			{
				return error;
			}

			bool? wantStrength = CheckTrueFalseInput(tokens[2], "Geotechnical", "Strength");
			if (wantStrength == null)
			{
				return Fail($"Expecting Geotechnical or Strength, but got {tokens[2]}");
			}

			// Geotechnical reads the soil unity directly; both forms fall back to 10 when no check
			// result exists, so a missing check shows up as a failing ratio rather than a null.
			double actual = wantStrength.Value ? (pile.Check?.SoilUnity ?? 10d) : GetSingleCheckResult(pile, tokens[3])?.Unity.Ratio ?? 10d;
			// Both forms pass validate as true.
			return ValidateOrStore(tokens[4], validate: true, actual: actual);
		}

		/// <see cref="PileResultProperties" />
		private string ValidateIntermediateDesign(IReadOnlyList<string> tokens)
		{
			string error = CheckNumberOfTokens(tokens, 6);
			if (!string.IsNullOrEmpty(error))
			{
				return error;
			}

			var pile = ObjectByName<DesignPile>(tokens[1]);
			if (pile == null)
			{
				return Fail($"Unable to locate the pile '{tokens[1]}' in the project.");
			}

			error = CheckUnityTokenForError(tokens[3]);
			if (!string.IsNullOrEmpty(error))
			{
				return error;
			}

			// Only Strength is accepted here, because the intermediate value is read from a
			// strength check result.
			string error2 = CheckSingleInputToken(tokens[2], "Strength");
			if (error2 != null)
			{
				return error2;
			}

			// Result is null when the pile has no check or no strength check; only a null actual
			// value triggers the failure below.
			var result = GetSingleCheckResult(pile, tokens[3]);
			var actual = GetIntermediateValue(result, tokens[4]);
			if (actual == null)
			{
				return Fail($"Unable to located the intermediate value based on the given string token.");
			}

			return ValidateOrStore(tokens[5], validate: true, actual: actual.Value);
		}

		/// <summary>
		/// After StripUnityFromToken, returns the overall worst strength check when what remains is
		/// "Unity" in any letter case, otherwise the worst check of that named type; null when the
		/// pile has no check or strength check.
		/// </summary>
		private CheckResult GetSingleCheckResult(DesignPile pile, string unityToken)
		{
			string worstCheckType = StripUnityFromToken(unityToken);

			if (!string.Equals(worstCheckType, "Unity", System.StringComparison.InvariantCultureIgnoreCase))
			{
				return pile.Check?.StrengthCheck?.WorstCheck(worstCheckType);
			}
			return pile.Check?.StrengthCheck?.WorstCheck();
		}
	}
}

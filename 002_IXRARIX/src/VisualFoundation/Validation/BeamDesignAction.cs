/*
 * Checks or records the unity ratio of a member's design check. Validate chooses a path by token
 * count alone. Four tokens (command, member name, Unity token, expected value or variable) read
 * the ratio of the worst check. Five tokens add a detail name before the last token and read that
 * intermediate value instead. The member's check is found among the project's design members, then
 * narrowed to one named check or taken overall, and ValidateOrStore finishes either path.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation
{
    public class BeamDesignAction : BaseDesignAction
    {
        /// <summary>
        /// The ValBeamDesign command checks the value, GetBeamDesign stores it in a variable.
        /// </summary>
        public BeamDesignAction(bool validate) : base(validate ? "ValBeamDesign" : "GetBeamDesign")
        {
        }

        protected override string Validate(IReadOnlyList<string> tokens)
        {
            // Any other count returns the syntax message directly, without passing it through
            // Fail.
            switch (tokens.Count)
            {
                case 4:
                    return ValidateDesign(tokens);
                case 5:
                    return ValidateIntermediateDesign(tokens);
                default:
                    break;
            }

            return "The BeamDesign Command could not recoginize the input string. Check the syntax.";
        }

        string ValidateIntermediateDesign(IReadOnlyList<string> tokens)
        {
            var emptyExp = CheckNumberOfTokens(tokens, 5);
            if (!string.IsNullOrEmpty(emptyExp))
                return emptyExp;

            // The mode comes from the command word in the tokens, compared ignoring case, not from
            // the constructor flag.
            var valBeamDesign = CheckTrueFalseInput(tokens[0], "ValBeamDesign", "GetBeamDesign");
            if (!valBeamDesign.HasValue)
                return Fail("Unrecogonized command in Validate Member Command.");

            var member = ObjectByName<Member>(tokens[1]);
            if (member == null)
                return Fail("Unable to locate the member '" + tokens[1] + "' in the project.");

            emptyExp = CheckUnityTokenForError(tokens[2]);
            if (!string.IsNullOrEmpty(emptyExp))
                return emptyExp;

            // A missing check result fails here instead of falling back to a value as
            // ValidateDesign does.
            var result = GetSingleCheckResult(member, tokens[2]);
            if (result == null)
                return Fail("Unable to locate the check result.");

            var intermediateValue = this.GetIntermediateValue(result, tokens[3]);
            if (!intermediateValue.HasValue)
                return Fail("Unable to located the intermediate value based on the given string token.");

            return ValidateOrStore(tokens[4], valBeamDesign.Value, intermediateValue.Value);
        }

        string ValidateDesign(IReadOnlyList<string> tokens)
        {
            var emptyExp = CheckNumberOfTokens(tokens, 4);
            if (!string.IsNullOrEmpty(emptyExp))
                return emptyExp;

            var valBeamUnity = CheckTrueFalseInput(tokens[0], "ValBeamDesign", "GetBeamDesign");
            if (!valBeamUnity.HasValue)
                return Fail("Unrecogonized command in Validate BeamDesign Command.");

            var member = ObjectByName<Member>(tokens[1]);
            if (member == null)
                return Fail("Unable to locate the member '" + tokens[1] + "' in the project.");

            emptyExp = CheckUnityTokenForError(tokens[2]);
            if (!string.IsNullOrEmpty(emptyExp))
                return emptyExp;

            // When the member has no design entry, no check or no unity, 10.0 is used and is then
            // compared or stored like a real ratio. For example, "ValBeamDesign B1 Unity 0.85"
            // compares 0.85 with the worst ratio of B1.
            double unity = GetSingleCheckResult(member, tokens[2])?.Unity?.Ratio ?? 10.0;

            return ValidateOrStore(tokens[3], valBeamUnity.Value, unity);
        }

        static MemberCheck GetMemberCheck(Member member)
        {
            // The member is matched by reference; null when it has no design entry.
            return VF.Controller.Project.Design.DesignMembers.FirstOrDefault(m => (object)m.Member == (object)member)?.Check;
        }

        CheckResult GetSingleCheckResult(Member member, string unityToken)
        {
            // For example, "Unity Bending" strips to "bending", which is passed to WorstCheck;
            // "Unity" stays "Unity" and selects the worst check overall.
            string stripped = StripUnityFromToken(unityToken);
            if (!string.Equals(stripped, "Unity", System.StringComparison.InvariantCultureIgnoreCase))
                return GetMemberCheck(member)?.WorstCheck(stripped);

            return GetMemberCheck(member)?.WorstCheck();
        }
    }
}

/*
 * Provides the shared helpers used by synchronous validation commands that read analysis and
 * design results from the current project through VF.Controller. Derived commands use them to
 * recognise a validate or get command word, to check and strip the Unity prefix of a check token,
 * and to find result cases, named objects and intermediate check values. ValidateOrStore is the
 * usual last step. In validate mode it compares the actual number with the expected token;
 * otherwise it stores the number under the token as a variable name.
 */
using System;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Plates.Results;
using IXRARIX.UI.Validation;
using static IXRARIX.UI.Validation.Validator;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation
{
    public abstract class BaseResultAction : SynchronousActionCommand
    {
        public BaseResultAction(string command) : base(command) { }

        /// <summary>
        /// This is a three-way, case-insensitive match: true for trueString, false for falseString,
        /// and null for a null or any other input, so callers treat null as an unrecognised token.
        /// </summary>
        protected bool? CheckTrueFalseInput(string checkString, string trueString, string falseString)
        {
            if (checkString?.ToLower() == trueString.ToLower())
                return true;
            else if (checkString?.ToLower() == falseString.ToLower())
                return false;

            return null;
        }

        /// <summary>
        /// Null means the token is acceptable; otherwise the Fail message is meant to be passed
        /// back unchanged.
        /// </summary>
        protected string CheckUnityTokenForError(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
                return Fail("No valid string parameters available to check.");
            else if (!token.StartsWith("Unity", StringComparison.InvariantCultureIgnoreCase))
                return Fail("Unknown parameter. Expected token to start with 'Unity' but got " + token + " instead.");

            return null;
        }

        protected string StripUnityFromToken(string tokenWithUnity)
        {
            // The token is lowercased and "unity " with its trailing space is removed, so "Unity
            // Shear" becomes "shear". A bare "Unity" in any case is returned as is so callers can
            // detect it, while a token without the prefix is only lowercased.
            if (!string.Equals(tokenWithUnity, "Unity", StringComparison.InvariantCultureIgnoreCase))
                return tokenWithUnity.ToLower().Replace("unity ", "");
            return tokenWithUnity;
        }

        protected ResultCase GetResultCase(string resultCaseName)
        {
            // Matches the full name while ignoring case; null when no result case has that name.
            return VF.Controller.Project.Results.FirstOrDefault(rc => rc.FullName.Equals(resultCaseName, StringComparison.CurrentCultureIgnoreCase));
        }

        protected T ObjectByName<T>(string name) where T : BaseData
        {
            return VF.Controller.Project.AllSelectableObjects.OfType<T>().FirstOrDefault(obj => NameComparer.AreEqual(obj, name, false));
        }

        protected T GetResult<T>(ResultCase resultCase, BaseData modelObject) where T : Result
        {
            // The object casts make this a reference comparison, so only the result attached to
            // this exact model object matches.
            return resultCase.Results.OfType<T>().FirstOrDefault(result => (object)result.DataObject == (object)modelObject);
        }

        protected double GetExtremeResult(IXRARIX.Core.Engineering.Results.ResultRange results, bool wantMax)
        {
            if (wantMax)
            {
                return results.Max;
            }
            else
            {
                return results.Min;
            }
        }

        /// <summary>
        /// Null when no detail name is given or checkResult is null; otherwise the detail is looked
        /// up by the name in sIV.
        /// </summary>
        protected virtual double? GetIntermediateValue(IXRARIX.Design.Members.Results.CheckResult checkResult, string sIV)
        {
            if (string.IsNullOrWhiteSpace(sIV))
                return null;

            return checkResult?.Unity.TryGetDetailValue(sIV);
        }

        protected virtual double? GetIntermediateValue(IXRARIX.Design.Plates.Results.CheckResult checkResult, string sIV)
        {
            if (string.IsNullOrWhiteSpace(sIV))
                return null;

            return checkResult?.Unity.TryGetDetailValue(sIV);
        }

        /// <summary>
        /// In validate mode the token must parse as a number and is compared with actual through
        /// ValidateValue. In get mode the token is a variable name, actual is stored under it, and
        /// null signals success.
        /// </summary>
        protected string ValidateOrStore(string expectedToken, bool validate, double actual)
        {
            if (validate)
            {
                var expected = DoubleUtility.TryParse(expectedToken);
                if (!expected.HasValue)
                    return Fail("Unable to parse the expected value (" + expectedToken + ").");

                return ValidateValue(expected.Value, actual);
            }

            if (IXRARIX.UI.Validation.Validator.Process.IsVariableNameInvalid(expectedToken))
                return Fail("Invalid variable name (" + expectedToken + ")");

            IXRARIX.UI.Validation.Validator.Process.StoreVariable(expectedToken, actual);
            return null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace IXRARIX.UI.Validation
{
    /// <summary>
    /// A command of a validation script. Its name is the script line's first token; the whole
    /// line's tokens are handed to ValidateAsync, which answers null when the check passes and
    /// the reason otherwise.
    /// </summary>
    public abstract class ActionCommand
    {
        /// <summary>
        /// The largest difference ValidateValue and ValidateValueRelative accept, as a share of the
        /// expected value.
        /// </summary>
        private const double cRelativeTolerance = 1e-3;

        /// <summary>
        /// The round-off ValidateValue accepts about an expected zero.
        /// </summary>
        private const double cRoundOff = 1e-9;

        protected ActionCommand(string command)
        {
            Command = command;
        }

        public string Command { get; }

        public abstract Task<string> ValidateAsync(IReadOnlyList<string> tokens);

        protected string Fail(string message) => Command + ": " + message;

        /// <summary>
        /// Null when the line has exactly count tokens, the command name included.
        /// </summary>
        protected string CheckNumberOfTokens(IReadOnlyList<string> tokens, int count)
            => tokens.Count == count ? null : Fail($"Expected {count} tokens but found {tokens.Count}.");

        /// <summary>
        /// Null when the token is the one expected (in any case).
        /// </summary>
        protected string CheckSingleInputToken(string token, string expected)
            => string.Equals(token, expected, StringComparison.OrdinalIgnoreCase) ? null : Fail($"Expected {expected} but found {token}.");

        /// <summary>
        /// Scripts write their values in the program's internal units (kip, inch) whatever the
        /// quantity, from a bearing pressure in ksi to a moment in kip-in, so the difference is
        /// taken as a share of the expected value, not as a fixed amount.
        /// </summary>
        protected string ValidateValue(double expected, double actual)
            => Math.Abs(actual - expected) <= cRelativeTolerance * Math.Abs(expected) || Math.Abs(actual - expected) <= cRoundOff ? null : Mismatch(expected, actual);

        protected string ValidateValueRelative(double expected, double actual)
            => Math.Abs(actual - expected) <= cRelativeTolerance * Math.Abs(expected) || Math.Abs(actual - expected) <= double.Epsilon
                ? null : Mismatch(expected, actual);

        private string Mismatch(double expected, double actual)
            => Fail(string.Format(CultureInfo.InvariantCulture, "Expected {0:G6} but the result is {1:G6}.", expected, actual));
    }

    /// <summary>
    /// A command whose check runs at once.
    /// </summary>
    public abstract class SynchronousActionCommand : ActionCommand
    {
        protected SynchronousActionCommand(string command) : base(command)
        {
        }

        protected abstract string Validate(IReadOnlyList<string> tokens);

        public override Task<string> ValidateAsync(IReadOnlyList<string> tokens) => Task.FromResult(Validate(tokens));
    }
}

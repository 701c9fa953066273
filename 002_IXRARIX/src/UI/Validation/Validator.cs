using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Validation
{
    /// <summary>
    /// Validation mode: the program is started with "-validate" followed by script files (or
    /// folders of *.txt scripts). Each script line holds tab-separated tokens: a line naming a
    /// project file opens it, any other line is a command whose first token is its name. "$name"
    /// tokens are replaced by values that earlier commands stored. Every result goes to a log
    /// beside the script; the program then exits with 0 when every check passed, 1 otherwise.
    /// </summary>
    public class Validator
    {
        /// <summary>
        /// A name starts with a letter or underscore.
        /// </summary>
        private static readonly Regex sVariableName = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        /// <summary>
        /// Command names match in any case, and a later action with the same name replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<string, ActionCommand> mActions = new Dictionary<string, ActionCommand>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, double> mVariables = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        private List<string> mScripts = new List<string>();

        public static Validator Process { get; } = new Validator();

        private Validator()
        {
        }

        public void AddAction(ActionCommand action) => mActions[action.Command] = action;

        public bool WantValidationMode(string[] args)
        {
            // At least one path must follow the flag. "-validate", "/validate" and "--validate" in
            // any case are accepted.
            if (args == null || args.Length < 2 || !string.Equals(args[0].TrimStart('-', '/'), "validate", StringComparison.OrdinalIgnoreCase))
                return false;
            mScripts = args.Skip(1).ToList();
            return true;
        }

        public bool IsVariableNameInvalid(string name) => name == null || !sVariableName.IsMatch(name);

        public void StoreVariable(string name, double value) => mVariables[name] = value;

        /// <summary>
        /// Runs every script, then ends the program.
        /// </summary>
        public async void RunValidation(string productName, Func<string, string> open, string[] extensions)
        {
            int failures = 0;
            foreach (var script in mScripts.SelectMany(Scripts))
            {
                // The log beside each script is overwritten each run, so "a.txt" gives
                // "a.txt.log".
                using var log = new StreamWriter(script + ".log", false);
                log.WriteLine($"{productName} validation of {script}, {DateTime.Now.ToString(CultureInfo.InvariantCulture)}");
                int passed = 0, failed = 0;
                // Blank lines and lines starting with "//" or "#" are skipped and counted neither
                // way.
                foreach (var line in File.ReadAllLines(script).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("//") && !l.StartsWith("#")))
                {
                    string error;
                    try
                    {
                        // Only tabs separate tokens, and empty ones are dropped. An unknown
                        // "$name" throws and fails this line only.
                        var tokens = line.Split('\t').Select(t => t.Trim()).Where(t => t.Length > 0).Select(Substitute).ToList();
                        // A project file name is taken relative to the script's folder.
                        if (extensions.Any(x => tokens[0].EndsWith(x, StringComparison.OrdinalIgnoreCase)))
                            error = open(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(script)), tokens[0]));
                        else if (mActions.TryGetValue(tokens[0], out var action))
                            error = await action.ValidateAsync(tokens);
                        else
                            error = $"Unknown command '{tokens[0]}'.";
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    // A null error means the line passed, and any text means it failed.
                    if (error == null)
                        passed++;
                    else
                        failed++;
                    log.WriteLine((error == null ? "PASS  " : "FAIL  ") + line + (error == null ? "" : "\n      " + error));
                }
                log.WriteLine($"{passed} passed, {failed} failed.");
                Log.Information($"Validation of {script}: {passed} passed, {failed} failed.");
                failures += failed;
            }
            // Finding no script at all counts as a failure, so the exit code is 1.
            if (!mScripts.SelectMany(Scripts).Any())
            {
                Log.Error("Validation: no script found in " + string.Join(", ", mScripts));
                failures++;
            }
            Application.Current.Shutdown(failures == 0 ? 0 : 1);
        }

        /// <summary>
        /// A folder yields its *.txt files, without subfolders, sorted ignoring case. A missing
        /// path yields nothing.
        /// </summary>
        private static IEnumerable<string> Scripts(string path)
            => Directory.Exists(path) ? Directory.GetFiles(path, "*.txt").OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                : File.Exists(path) ? new[] { path } : Enumerable.Empty<string>();

        private string Substitute(string token)
        {
            if (!token.StartsWith("$"))
                return token;
            var name = token.Substring(1);
            if (!mVariables.TryGetValue(name, out double value))
                throw new IXRARIXException($"No value is stored as '{name}'.");
            // The "R" format in the invariant culture prints text that parses back to the same
            // double, with a dot for decimals.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Turns tab-separated clipboard text into custom combination cases and gives them to a
 * caller-supplied add delegate, reporting the outcome in message boxes. Each case is a list of
 * tuples holding the case name, a matched service case and a nonzero factor. ImportFromClipboard
 * first calls CanImportFromClipboard, which parses the text as a dry run and needs at least one
 * case and no failed lines. Only then does it read the clipboard again and parse it for real. The
 * static gLastCustomInt is shared by all calls, so generated names keep counting up between
 * imports.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXRARIX.UI.Utilities
{
    public class CombosFromClip
    {
        /// <summary>
        /// This counter is never reset, so each later blank-named line starts its search from the
        /// last number used.
        /// </summary>
        private static int gLastCustomInt = 0;
        public static void ImportFromClipboard<TServiceCase>(string ProductName, IEnumerable<TServiceCase> serviceCases, IEnumerable<BaseData> factoredCombos,
            Func<List<List<Tuple<string, TServiceCase, double>>>, bool> add) where TServiceCase : BaseData
        {
            // One bad line anywhere in the text makes the dry run fail, and then only the format
            // help is shown and nothing is imported.
            if (!CanImportFromClipboard<TServiceCase>(serviceCases, factoredCombos))
            {
                MessageBox.Show("Imported nothing?  Put text on the clipboard in this format:\n  ComboName\t1.2\tD\t1.6\tL\n  MyCombo\t0.9\tD\t1.3\tW+X\n" +
                    "where D, L, and W+X are the names of service cases.  All values \nare separated by tabs or are in separate spreadsheet columns.\nLines beginning with '#' are " +
                    "are ignored.  See the help file for details.", ProductName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var cases = ParseClipboard<TServiceCase>(Clipboard.GetText(), serviceCases, factoredCombos, out int failedCases);
            if (cases.Count > 0)
            {
                // The delegate decides whether the cases are accepted, and the count reported is
                // the number of combinations, not the number of tuples.
                if (add(cases))
                {
                    MessageBox.Show(cases.Count.ToString() + " custom combination cases have been added.", ProductName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    MessageBox.Show("The custom combinations could not be added.", ProductName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            else if (failedCases > 0)
            {
                MessageBox.Show(failedCases.ToString() + " combination(s) could not be added.  Please check the data format.", ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private static bool CanImportFromClipboard<TServiceCase>(IEnumerable<TServiceCase> serviceCases,
            IEnumerable<BaseData> factoredCombos) where TServiceCase : BaseData
        {
            var clipText = Clipboard.GetText();
            // Text shorter than four characters is rejected before any parsing is attempted.
            if (clipText.Length < 4)
            {
                return false;
            }

            return ParseClipboard<TServiceCase>(clipText, serviceCases, factoredCombos, out int failures).Count > 0 && failures == 0;
        }

        private static List<List<Tuple<string, TServiceCase, double>>> ParseClipboard<TServiceCase>(String text, IEnumerable<TServiceCase> serviceCases,
            IEnumerable<BaseData> factoredCombos, out int failedCases) where TServiceCase : BaseData
        {
            List<List<Tuple<string, TServiceCase, double>>> cases = new List<List<Tuple<string, TServiceCase, double>>>();
            // Splitting on both CR and LF with empty entries removed handles both CRLF and LF line
            // endings.
            string[] lines = text.Split("\n\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            List<string> customCaseNames = new List<string>();
            failedCases = 0;

            foreach (string line0 in lines)
            {
                string line1 = line0;
                // Leading spaces are trimmed only on lines that contain '#', so an indented
                // comment line is still skipped.
                if (line1.Contains('#'))
                {
                    line1 = line1.TrimStart(' ');
                }

                if (String.IsNullOrEmpty(line1) || line1.StartsWith("#"))
                {
                    continue;
                }

                string[] values = line1.Split("\t".ToCharArray(), StringSplitOptions.None);
                // The first cell is always kept as the name, even when empty, but later empty
                // cells are dropped so extra tabs do not shift the pairs. For example,
                // "A\t1.2\t\tD" becomes ["A","1.2","D"].
                values = values.Take(1).Concat(values.Skip(1).Where(v => v.Length > 0)).ToArray();
                // A name plus at least one factor and one case name is needed, so lines with two
                // or fewer values are skipped without counting as failures.
                if (values.Count() <= 2)
                {
                    continue;
                }

                string caseName = values[0];
                caseName = caseName.TrimStart(' ');
                if (caseName == "")
                {
                    // A blank name becomes "Combination Case N", with N raised until the name is
                    // free among service cases, factored combos and names already taken in this
                    // parse.
                    caseName = "Combination Case " + gLastCustomInt.ToString();
                    while (serviceCases.Any(c => c.Name == caseName) ||
                           factoredCombos.Any(c => c.Name == caseName) ||
                           customCaseNames.Contains(caseName))
                    {
                        gLastCustomInt++;
                        caseName = "Combination Case " + gLastCustomInt.ToString();
                    }
                }

                // A line whose name is already used is skipped silently and is not counted in
                // failedCases.
                if (caseName.Length == 0 ||
                    serviceCases.Any(c => c.Name == caseName) ||
                    factoredCombos.Any(c => c.Name == caseName) ||
                    customCaseNames.Contains(caseName))
                {
                    continue;
                }

                bool fail = false;
                List<Tuple<string, TServiceCase, double>> calc = new List<Tuple<string, TServiceCase, double>>();
                // Values are read in pairs from index 1, a factor followed by a service case name.
                // For example, "MyCombo\t0.9\tD\t1.3\tW+X" gives (MyCombo, D, 0.9) and (MyCombo,
                // W+X, 1.3).
                for (int x = 1; x < values.Count(); x += 2)
                {
                    try
                    {
                        double lFactor = 0.0;
                        // A factor that does not parse as a number fails the whole line.
                        if (double.TryParse(values[x], out lFactor))
                        {
                            string svcCase = "";
                            if (x + 1 < values.Count())
                            {
                                svcCase = values[x + 1];
                            }

                            var sc = serviceCases.FirstOrDefault(c => c.Name == svcCase);
                            if (sc != null)
                            {
                                // A factor that DoubleUtility treats as zero fails the line rather
                                // than being dropped.
                                if (!DoubleUtility.IsZero(lFactor))
                                {
                                    calc.Add(new Tuple<string, TServiceCase, double>(caseName, sc, lFactor));
                                }
                                else
                                {
                                    fail = true;
                                }
                            }
                            else
                            {
                                fail = true;
                            }
                        }
                        else
                        {
                            fail = true;
                        }
                    }
                    catch
                    {
                        fail = true;
                    }
                    // The first bad pair ends the loop, and none of that line's tuples are kept.
                    if (fail)
                    {
                        break;
                    }
                }

                if (!fail)
                {
                    // A successful line's name is reserved so later lines in the same text cannot
                    // reuse it.
                    cases.Add(calc);
                    customCaseNames.Add(caseName);
                }
                else
                {
                    failedCases++;
                }
            }

            return cases;
        }
    }
}

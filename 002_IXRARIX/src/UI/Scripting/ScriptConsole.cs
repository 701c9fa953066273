/*
 * Wraps an IScript in a read-only output box above an input row, with a Reset button that clears
 * both the script and the output. Key presses in the input go to OnKey. Enter stores the line in
 * the history, echoes it with a "> " prefix, awaits Evaluate and writes any non-empty answer.
 * mRunning blocks a second Enter while an answer is awaited, and Escape calls Quit to stop it.
 * OnChange and OnError pass the program's notices on to the script.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;

namespace IXRARIX.UI.Scripting
{
    /// <summary>
    /// A console for the program's script: each line typed (or the path of a script file) is
    /// run on Enter and its answer written below it. Up and Down recall earlier lines, Escape
    /// stops a running line.
    /// </summary>
    public class ScriptConsole : UserControl
    {
        private readonly IScript mScript;
        private readonly TextBox mOutput = new TextBox
        {
            IsReadOnly = true,
            TextWrapping = TextWrapping.Wrap,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            FontFamily = new FontFamily("Consolas"),
        };
        private readonly TextBox mInput = new TextBox { FontFamily = new FontFamily("Consolas") };
        private readonly List<string> mHistory = new List<string>();
        /// <summary>
        /// Ranges from 0 to mHistory.Count; Count stands for the empty line after the newest entry.
        /// </summary>
        private int mHistoryIndex;
        private bool mRunning;

        public ScriptConsole(IScript script)
        {
            mScript = script;
            // PreviewKeyDown lets the console see Enter, Up and Down before the TextBox acts on
            // them.
            mInput.PreviewKeyDown += OnKey;
            var reset = new Button { Content = "Reset", Padding = new Thickness(6, 0, 6, 0) };
            reset.Click += (s, e) =>
            {
                mScript.Clear();
                mOutput.Clear();
            };
            var inputRow = new DockPanel();
            DockPanel.SetDock(reset, Dock.Right);
            inputRow.Children.Add(reset);
            inputRow.Children.Add(mInput);
            var panel = new DockPanel();
            DockPanel.SetDock(inputRow, Dock.Bottom);
            panel.Children.Add(inputRow);
            panel.Children.Add(mOutput);
            Content = panel;
        }

        public void OnChange(IChange change) => mScript.OnChange(change);

        /// <summary>
        /// The program reported a failure: a running line is stopped.
        /// </summary>
        public void OnError() => mScript.OnError();

        private async void OnKey(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    e.Handled = true;
                    string line = mInput.Text;
                    // While a line is running, Enter is swallowed and the typed text stays in the
                    // box, so it can be sent once the answer arrives.
                    if (mRunning || string.IsNullOrWhiteSpace(line))
                        return;
                    mHistory.Add(line);
                    // Puts the position after the newest entry, so the first Up recalls this line.
                    mHistoryIndex = mHistory.Count;
                    mInput.Clear();
                    Write("> " + line);
                    mRunning = true;
                    // The await returns control to the UI while the line runs, so Escape can still
                    // reach Quit.
                    string answer = await mScript.Evaluate(line);
                    mRunning = false;
                    if (!string.IsNullOrEmpty(answer))
                        Write(answer);
                    break;
                case Key.Up:
                case Key.Down:
                    e.Handled = true;
                    // Clamped to 0..Count: with 3 entries and the index at 3, Up gives 2 (the
                    // newest line). Up at 0 stays at 0, and Down at 3 stays at 3 and empties the
                    // input.
                    mHistoryIndex = System.Math.Max(0, System.Math.Min(mHistory.Count, mHistoryIndex + (e.Key == Key.Up ? -1 : 1)));
                    mInput.Text = mHistoryIndex < mHistory.Count ? mHistory[mHistoryIndex] : "";
                    // Puts the caret after the recalled text so typing continues at its end.
                    mInput.CaretIndex = mInput.Text.Length;
                    break;
                case Key.Escape:
                    e.Handled = true;
                    mScript.Quit();
                    break;
            }
        }

        private void Write(string text)
        {
            mOutput.AppendText(text + "\n");
            mOutput.ScrollToEnd();
        }
    }
}

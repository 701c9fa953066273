/*
 * Runs an analysis of the current project as a validation command and reports whether the outcome
 * matched what the command tokens expected. ValidateAsync starts the run through AnalyzeAsync.
 * AnalyzeAsync subscribes to the ValidationUI MessageEvent and turns each Change into a RunState
 * until one is final or a two-minute delay elapses. A non-blank message from the run counts as
 * failure. The command returns null when the outcome agrees with the expectation, and a message
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IXRARIX.UI.Validation;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation
{
    public class Analyze : ActionCommand
    {
        public Analyze() : base("Analyze") { }

        public override async Task<string> ValidateAsync(IReadOnlyList<string> tokens)
        {
            string analysisMsg = await AnalyzeTask();

            bool expectedFailMsg = ExpectedToFail(tokens);
            bool failedFailMsg = Failed(analysisMsg);

            // On a mismatch, an expected success that failed returns the run's own message, and an
            // expected failure that succeeded gets a fixed message. For example, a single token
            // "Analyze" with a run that times out returns "Analysis timed out."
            if (failedFailMsg != expectedFailMsg)
                return failedFailMsg ? analysisMsg : "Analysis succeeded unexpectedly.";

            return null;
        }

        async Task<string> AnalyzeTask()
        {
            return await AnalyzeAsync(2);
        }

        Task<string> AnalyzeAsync(int timeOutMinutes)
        {
            VF.Controller.RunAnalysis();

            var tcs = new TaskCompletionSource<string>();

            // The handler is declared before it is assigned so the lambda can refer to itself and
            // unsubscribe once a final state arrives.
            EventHandler<Change> handler = null;
            handler = (s, change) =>
            {
                RunState state = OnChange(change);
                if (state != RunState.Waiting)
                {
                    ValidationUI.Instance.MessageEvent -= handler;
                    // TrySetResult lets only the first of this handler or the timeout set the
                    // result; a later call returns false.
                    tcs.TrySetResult(state == RunState.Failed ? "Analysis failed." : null);
                }
            };

            ValidationUI.Instance.MessageEvent += handler;

            // If no final change arrives within the timeout, the returned task completes with a
            // failure message.
            Task.Delay(TimeSpan.FromMinutes(timeOutMinutes)).ContinueWith(_ =>
            {
                // This only unsubscribes when the timeout wins; if the handler already completed
                // the task, TrySetResult returns false and the handler has already removed itself.
                if (tcs.TrySetResult("Analysis timed out."))
                    ValidationUI.Instance.MessageEvent -= handler;
            });
            return tcs.Task;
        }

        enum RunState { Waiting, Failed, Success };
        /// <summary>
        /// An error on any listed stage is a failure. DesignDone without an error is a success only
        /// once the project has DesignInfo, and otherwise keeps waiting. Every other change type
        /// keeps waiting.
        /// </summary>
        static RunState OnChange(Change change)
        {
            switch (change.Type)
            {
                case ChangeType.MeshingDone:
                case ChangeType.MemberMeshingDone:
                case ChangeType.AreaLoadsDone:
                case ChangeType.AnalysisDone:
                    if (change.ErrorMsg != null)
                        return RunState.Failed;
                    return RunState.Waiting;
                case ChangeType.DesignDone:
                    if (change.ErrorMsg != null)
                        return RunState.Failed;
                    if (VF.Controller.Project.DesignInfo == null)
                        return RunState.Waiting;
                    else
                        return RunState.Success;
                default:
                    return RunState.Waiting;
            }
        }

        /// <summary>
        /// Any token after the command name marks the run as expected to fail; that token's value
        /// is never inspected.
        /// </summary>
        bool ExpectedToFail(IReadOnlyList<string> tokens)
        {
            return (tokens.Count > 1);
        }

        /// <summary>
        /// A null, empty or whitespace message means the run succeeded.
        /// </summary>
        bool Failed(string analysisMsg)
        {
            return !string.IsNullOrWhiteSpace(analysisMsg);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Pipeline
{
	/// <summary>
	/// One step of the pipeline. Start runs Work on a copy of the data on a worker thread; a
	/// failure becomes the step's faulted result, a cancellation cancels the returned task, and
	/// every message logged through the progress goes into the result's log. Finish then runs on
	/// the main thread to tie the result to the live data.
	/// </summary>
	public abstract class BaseThread<TInput, TResult> where TResult : class, IPipelineResult
	{
		private readonly int mMainThread;

		/// <summary>
		/// The thread that makes the step is taken to be the main thread.
		/// </summary>
		protected BaseThread()
		{
			mMainThread = Environment.CurrentManagedThreadId;
		}

		protected abstract TResult Work(TInput copy, EventTaskProgress progress, CancellationToken token);

		protected abstract void FixReferences(TResult result, TInput data);

		protected abstract TResult MakeFaultedTask(PipelineError error);

		public Task<TResult> Start(TInput copy, EventTaskProgress progress, CancellationToken token)
		{
			return Task.Run(() => Run(copy, progress, token), token);
		}

		public TResult Finish(TResult result, TInput data)
		{
			FixReferences(result, data);
			return result;
		}

		protected void AssertMainThread()
		{
			Debugging.AssertCondition(Environment.CurrentManagedThreadId == mMainThread, "expected to run on the main thread");
		}

		private TResult Run(TInput copy, EventTaskProgress progress, CancellationToken token)
		{
			var messages = new List<string>();
			void OnLogged(object sender, string message)
			{
				lock (messages)
				{
					messages.Add(message);
				}
			}

			progress.MessageLogged += OnLogged;
			TResult result;
			try
			{
				result = Work(copy, progress, token);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception e)
			{
				result = MakeFaultedTask(new PipelineError(e.Message, IXRARIXException.GetExceptionMessages(e)));
			}
			finally
			{
				progress.MessageLogged -= OnLogged;
			}

			lock (messages)
			{
				return (TResult)result.WithLog(new PipelineLog(messages));
			}
		}
	}
}

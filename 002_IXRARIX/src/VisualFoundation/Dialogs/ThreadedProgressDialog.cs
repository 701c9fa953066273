/*
 * Shows a ProgressDialog on its own STA thread, which has its own dispatcher apart from the
 * owner's, and closes it through cancellation. Start cancels any previous run and waits for it,
 * then launches Run with the owner's current bounds. Run waits up to two seconds before showing
 * anything, so a job cancelled within that time never opens a window. Once the dialog is shown, a
 * DispatcherTimer on its thread checks the token every 100 ms and closes the dialog on
 * cancellation. Stop triggers that by cancelling the current source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using IXRARIX.Core.Utility;
using IXRARIX.Data.UI;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;

namespace IXRARIX.VisualFoundation.Dialogs
  {
  /// <summary>
  /// A Progress dialog that allows canceling work.
  /// </summary>
  public class ThreadedProgressDialog
    {
    #region Data

    Task                mTask;
    CancellationTokenSource mCancelSource;

    readonly Window     mOwner;

    #endregion

    public ThreadedProgressDialog(Window owner)
      {
      Debugging.AssertObject(owner, "window owner sent to ThreadedProgressDialog");

      mOwner = owner;
      }

    /// <summary>
    /// Callers cannot await this method. Because mCancelSource is replaced before the first await,
    /// Stop targets the newest run even while a prior one is still winding down.
    /// </summary>
    public async void Start(CancelTaskProgress progress)
      {
      // cancel the prior task and wait for it to complete
      var priorTokenSource = mCancelSource;
      mCancelSource = new CancellationTokenSource();

      var cancel = mCancelSource.Token;

      if (priorTokenSource != null)
        {
        priorTokenSource.Cancel();

        // an exception could throw if we table locked, orphan the lock for release 
        // when the task is released.
        await TaskHelpers.AwaitCatchCancel(mTask);
        }

      // The bounds are read here because the new thread may not touch mOwner, which belongs to the
      // calling thread.
      var bounds = new Rect(mOwner.Left, mOwner.Top, mOwner.Width, mOwner.Height);
      mTask = Run(bounds, progress, cancel);
      await mTask;
      }

    public void Stop()
      {
      if (mCancelSource != null)
        {
        mCancelSource.Cancel();
        }
      }
  
    #region Task

    #region Structure Selection

    private static Task<int> Run(Rect ownerBounds, CancelTaskProgress progress, CancellationToken cancel)
      {
      var tcs = new TaskCompletionSource<int>();

      // An already cancelled token or a null progress completes at once with 0 and starts no
      // thread.
      if (cancel.IsCancellationRequested || progress == null)
        {
        tcs.SetResult(0);

        return tcs.Task;
        }

      var thread = new Thread(delegate()
      {
      // With a waitTime of 2000, the token is checked up to 20 times, 100 ms apart.
      if (BlockCheckCancel(cancel, 2000))
        {
        tcs.SetResult(0);
        return;
        }

      var pW = new ProgressDialog(progress, ownerBounds, progress.CanCancel, false);

      // The timer is created on this thread, so its ticks run on the dispatcher that ShowDialog
      // pumps, and pW.Close runs on the thread that owns the window.
      AsyncCheckCancel(cancel,
      delegate()
      {
      pW.Close();
      tcs.SetResult(0);
      });

      pW.ShowDialog();
      // TrySetResult is used because the cancel path may already have set the result before
      // ShowDialog returns.
      tcs.TrySetResult(0);
      });

      // WPF windows need an STA thread.
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      
      return tcs.Task;
      }

    static private bool BlockCheckCancel(CancellationToken cancel, int waitTime)
      {
      for (int i = 0; i < waitTime; i += 100)
        {
        if (cancel.IsCancellationRequested)
          {
          return true;
          }

        var a = Task.Delay(100);
        a.Wait();
        }
    
      return cancel.IsCancellationRequested;
      }

    static private void AsyncCheckCancel(CancellationToken cancel, Action action)
      {
      var timer = new DispatcherTimer();
      timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
      timer.Tick += delegate(object o, EventArgs e)
      {
      if (cancel.IsCancellationRequested)
        {
        action();
        timer.Stop();
        }
      };

      timer.Start();
      }

    #endregion

    #endregion
  }
  }

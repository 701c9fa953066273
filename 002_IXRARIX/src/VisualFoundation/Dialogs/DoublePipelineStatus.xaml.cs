/*
 * A status window that shows the open project's analysis progress as six bars and a status line.
 * The constructor binds a VFProgressVM to the detail area and fetches the project's
 * IDoublePipelineProgress through GetProgress. It then starts an async loop that redraws the bars
 * from AnalysisLevel every 50 ms and raises a change for AnalysisStatus. OnChange fetches the
 * progress object again when the project changes, and the Closed handler clears mKeepRunning so
 * the loop ends.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Pipeline;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;

namespace IXRARIX.VisualFoundation.Dialogs
  {
  /// <summary>
  /// Interaction logic for DoublePipelineStatus.xaml
  /// </summary>
  public partial class DoublePipelineStatus : Window, INotifyPropertyChanged
    {
    public DoublePipelineStatus(Window owner)
      {
      DataContext = this;

      // Closing the window stops the polling loop on its next pass, so it no longer updates the
      // closed window's bars.
      Closed += delegate
      {
      mKeepRunning = false;
      };

      this.Owner = owner;
      this.mKeepRunning = true;

      this.mAnalysisDetailVM = new VFProgressVM();

      InitializeComponent();

      this.mAnalysisDetail.DataContext = mAnalysisDetailVM;

      GetProgress();

      StartProgressUpdate();
      }

    #region Data
    IDoublePipelineProgress mProgress;

    VFProgressVM mAnalysisDetailVM;
    bool mKeepRunning;

    #endregion // Data

    #region Methods

    public void OnChange(Change change)
      {
      if (change.Type == ChangeType.Project)
        {
        GetProgress();
        }
      }

    private void GetProgress()
      {
      // Clearing first means that with no open project, or with a progress object of another type,
      // the bars stop changing and AnalysisStatus becomes null.
      mProgress = null;
      mAnalysisDetailVM.SetTask(null);

      if (VF.Controller.IsProjectOpen)
        {
        mProgress = VF.Controller.Project.Progress as IDoublePipelineProgress;
        Core.Utility.Debugging.CheckCondition(mProgress != null);

        if (mProgress != null)
          {
          mAnalysisDetailVM.SetTask(mProgress.AnalysisProgress);
          }
        }
      }

    /// <summary>
    /// Each await resumes on the dispatcher context that the constructor ran on, so the loop can
    /// set the bars directly.
    /// </summary>
    private async void StartProgressUpdate()
      {
      ProgressBar[] analysisBars = { mAnalysisProgress1, mAnalysisProgress2, mAnalysisProgress3, 
      mAnalysisProgress4, mAnalysisProgress5, mAnalysisProgress6 };

      while (mKeepRunning)
        {
        await Task.Delay(50);

        if (mProgress != null)
          {
          SetProgress(analysisBars, mProgress.AnalysisLevel);

          OnPropertyChanged("AnalysisStatus");
          }
        }
      }

    /// <summary>
    /// Whole levels fill bars and a fractional remainder marks the next bar as indeterminate.
    /// Progress 2.4 gives analysis 2: bars 0 and 1 are at 100, bar 2 is indeterminate, and bars 3
    /// to 5 are at 0. Progress 2.0 leaves bar 2 at 0, and a level of 6 or more fills every bar.
    /// </summary>
    private void SetProgress(ProgressBar[] analysisBars, double progress)
      {
      int analysis = (int)Math.Floor(progress);

      int length = analysisBars.Length;

      for (int i = 0; i < length; ++i)
        {
        if (i < analysis)
          {
          analysisBars[i].IsIndeterminate = false;
          analysisBars[i].Value = 100;
          }
        else if (i == analysis && progress - analysis > 0.0)
          {
          analysisBars[i].IsIndeterminate = true;
          }
        else
          {
          analysisBars[i].IsIndeterminate = false;
          analysisBars[i].Value = 0;
          }
        }
      }

    #endregion // Methods

    #region Accessors

    public string AnalysisStatus
      {
      get
        {
        return mProgress == null ? null : "Status: " + mProgress.AnalysisStatus;
        }
      }

    #endregion // Accecors

    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    void OnPropertyChanged(string propName)
      {
      if (PropertyChanged != null)
        {
        PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
      }

    #endregion // INotifyPropertyChanged
    }
  }

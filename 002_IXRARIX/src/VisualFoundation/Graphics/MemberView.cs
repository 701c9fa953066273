/*
 * Draws a 2D diagram of member results along a chain of members for the result case currently
 * visible in the result filter. OnChange marks the plot stale on project, data, units, analysis
 * and filter changes, and redraws only when the view is visible and enabled and a result case is
 * visible. SetupGraph writes the titles and finds the result for each member of the graph member.
 * It joins their locations end to end into one X axis in large length units and adds one Y series
 * per requested result type. A wait cursor is shown while the plot is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using IXRARIX.UI.Graphics.Plotting;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;

namespace IXRARIX.VisualFoundation.Graphics
{
	public class MemberView : PlotBase
	{
		private bool mDirty;

		private ResultCase mpResultCase;

		public MemberView()
		{
			// Starting dirty makes the first visible, enabled OnChange with a visible result case
			// build the plot.
			mDirty = true;

			mpResultCase = null;

			mDirty = true;

			// set the default font
			mTitleFont = Preferences.PlotTitleFont;
			mPlotDataFont = Preferences.PlotDataFont;
		}

		public void OnChange(Change change, bool isVisible)
		{
			Debugging.CheckCondition(change != null);

			if (!VF.Controller.IsProjectOpen)
			{
				return;
			}

			switch (change.Type)
			{
				case ChangeType.Project:
				case ChangeType.Data:
					mDirty = true;
					break;

				case ChangeType.Window:
					// Only window changes that are filter changes make the plot stale; any other
					// window change still reaches the redraw checks below with mDirty unchanged.
					if (change as FilterChange != null)
					{
						mDirty = true;
					}

					break;

				case ChangeType.Units:
				case ChangeType.AnalysisDone:
					mDirty = true;
					break;

				// Unlisted change types return before the visibility checks, so they never trigger
				// a redraw even when mDirty is already true.
				default:
					return;
			}

			// A hidden or disabled view keeps mDirty set, so the plot is rebuilt on the first
			// later change that arrives while it is visible.
			if (isVisible == false || this.IsEnabled == false)
			{
				return;
			}

			if (!mDirty)
			{
				return;
			}

			if (ResultFilter.Filter.VisibleResultCase != null)
			{
				SetupGraph(MemberGraphFilter.Filter);
				// mDirty is cleared only after SetupGraph runs; with no visible result case it
				// stays true for the next change.
				mDirty = false;
			}
		}

		public override string PlotStyle
		{
			get { return "2D Beam"; }
		}

		public override void PrintPreview(bool justPrint = false)
		{
			PrintPreview(((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.SwitchToPrintPreview, justPrint);
		}

		public override void SetupGraph(object objFilter, string fileName = null, int width = 0, int height = 0)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				if (objFilter == null || objFilter as MemberGraphFilter == null)
				{
					return;
				}

				MemberGraphFilter mf = (MemberGraphFilter)objFilter;

				// When results exist but no case is visible yet, the result cases are initialized
				// so VisibleResultCase can be read on the next line.
				if (ResultFilter.Filter.VisibleResultCase == null && VF.Controller.Project.Results != null)
				{
					ResultFilter.Filter.InitializeResultCases();
				}

				mpResultCase = ResultFilter.Filter.VisibleResultCase;
				if (!VF.Controller.IsProjectOpen || mpResultCase == null || mpResultCase.MemberResults == null || mpResultCase.MemberResults.Count() < 1)
				{
					return;
				}

				List<MemberResult> results = mpResultCase.MemberResults.Where(d => d.IsSelected).ToList();

				// With nothing selected, the case's first member result is used so the list is not
				// empty.
				if (results == null || results.Count < 1)
				{
					results = new List<MemberResult>();
					results.Add(mpResultCase.MemberResults.First());
				}

				if (results.Count() < 1)
				{
					return;
				}

				ResultFilter rf = ResultFilter.Filter;
				// Each requested result type becomes one Y series, numbered 1 to rcs; series 0
				// holds the X offsets.
				int rcs = mf.CurrentResults.Count;

				if (rcs <= 0)
				{
					return;
				}

				ClearGraphData();

				string[] title = {"",
								  "", 
								  "",
								  "",
								  ""};
				DateTime now = DateTime.Now;

				bool dual = false;

				string smartTitle = VF.Controller.SmartProjectTitle;

				int beginTitles = 1;
				title[0] = string.Format("VisualFoundation {0}||", Controller.MajorVersion);

				// With a visible case, titles 1 and 2 carry member and load case rows and titles
				// start at slot 3; otherwise only slot 1 is filled and titles start at 2.
				if (rf.VisibleResultCase != null)
				{
					title[1] = string.Format("  Member: {0}|{1}|{2}  ", mf.GraphMember.Name, smartTitle, LicenseeInformation.Engineer);
					title[2] = string.Format("  Load Case: {0}|{1}|{2}  ", rf.VisibleResultCase.FullName, LicenseeInformation.Company, now.ToShortDateString() + " - " + now.ToShortTimeString());
					beginTitles = 3;
				}
				else
				{
					beginTitles = 2;
					title[1] = string.Format("  Member: {0}|{1}|", mf.GraphMember.Name, smartTitle);
				}

				SetTitles(smartTitle, title, beginTitles);

				ResultCase rc = rf.VisibleResultCase;

				if (rc == null)
				{
					return;
				}

				ResultCase rcd = null;
				if (dual)
				{
					// In dual mode the second case is another result with the same parent as rc;
					// its values fill the second half of each Y array.
					rcd = VF.Controller.Project.Results.Where(r => r.Parent.Name == rc.Parent.Name).ToList().FirstOrDefault(r => r != rc);

					if (rcd == null)
					{
						return;
					}
				}

				// first number of data lines refers to Load Cases
				List<MemberResult> prc = new List<MemberResult>();

				// identify corresponding results in the Load Cases
				foreach (Member m in mf.GraphMember.Members)
				{
					// Results are matched by model object ID, and members without a result are
					// skipped, so the X axis spans only members that have results.
					MemberResult r = rc.MemberResults.FirstOrDefault(mr => mr.ModelObject.ID == m.ID);
					if (r != null)
					{
						prc.Add(r);
					}
				}

				if (prc.Count < 1)
				{
					return;
				}

				// second number of data lines refers to Load Case Differences
				List<MemberResult> prcd = null;
				if (rcd != null)
				{
					prcd = new List<MemberResult>();
					foreach (Member m in mf.GraphMember.Members)
					{
						MemberResult r = rcd.MemberResults.FirstOrDefault(mr => mr.ModelObject.ID == m.ID);
						if (r != null)
						{
							prcd.Add(r);
						}
					}
				}

				if ((prcd == null || prcd.Count == 0) && dual)
				{
					return;
				}

				// X axis represents locations for a unidirectional diagram, or offsets for bidirectional diagrams
				int locs = 0;
				// locs is the total point count; for example members with 5 and 3 locations give 8
				// X values and 8 Y values per series.
				foreach (MemberResult pr in prc)
				{
					locs += pr.Locations;
				}

				// set up the plot axes
				if (!SetupGraphCounts(rcs, locs, 2, dual))
				{
					return;
				}

				// X-axis annotations are member node names

				double yAxisLength = mf.GraphMember.Length;

				string get = mf.GraphMember.Node1.Name;
				SetXAnnotations(1, 0.0, get);

				get = mf.GraphMember.Node2.Name;
				SetXAnnotations(2, (Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT) * yAxisLength), get);

				// set the data points for the X axis (location or offset)

				double[] x = new double[locs];
				double offset = 0;
				int index = 0;
				foreach (MemberResult pr in prc)
				{
					for (int l = 0; l < pr.Locations; l++)
					{
						// A reversed member is read from its far end, so location l uses Length
						// minus the offset of location Locations-1-l, and offset adds each
						// member's length. For example, a second member of length 6 after one of
						// length 10, reversed, with offsets 0, 3, 6, gives X values 10, 13, 16.
						double xval = mf.GraphMember.IsReversed(pr.ModelObject) ? (pr.Length - pr.Offset(pr.Locations - l - 1)) : pr.Offset(l);
						x[index] = (Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT) * (xval + offset));
						index++;
					}
					offset += pr.Length;
				}
				SetDataPoints(0, x, "Offset", ETUnit.LENGTH_LARGE_UNIT);

				int dualDataPoints = locs;
				if (dual)
				{
					dualDataPoints *= 2;
				}

				double[] y = new double[dualDataPoints];

				// next loadcases values
				for (int i = 0; i < rcs; i++)
				{
					ETUnit yUnit = ETUnit.UNITLESS_UNIT;

					double[] values = MemberGraphFilter.GetResults(prc, mf.CurrentResults[i], out yUnit);

					double yUnitFactor = Unit.unitFactor(yUnit);

					int starting = 0;
					foreach (MemberResult pr in prc)
					{
						Member m = pr.ModelObject;
						bool reverse = mf.GraphMember.IsReversed(m);

						for (int l = 0; l < pr.Locations; l++)
						{
							if (!reverse)
							{
								// GetResults lays values out per member in prc order, so starting
								// indexes the same block as the X values; reversed members are
								// read backwards to match the X order.
								y[l + starting] = (values[l + starting] * yUnitFactor);
							}
							else
							{
								y[l + starting] = (values[(pr.Locations - l - 1) + starting] * yUnitFactor);
							}
						}

						starting += pr.Locations;
					}

					// next do load case differences
					if (dual && prcd != null)
					{
						starting = 0;

						double[] ydvalues = MemberGraphFilter.GetResults(prcd, mf.CurrentResults[i], out yUnit);

						foreach (MemberResult pr in prcd)
						{
							Member m = pr.ModelObject;
							bool reverse = mf.GraphMember.IsReversed(m);

							for (int l = 0; l < pr.Locations; l++)
							{
								if (!reverse)
								{
									// Difference values go after the first locs entries and are
									// scaled by the first case's unit factor.
									y[l + locs + starting] = (ydvalues[l + starting] * yUnitFactor);
								}
								else
								{
									y[l + locs + starting] = (ydvalues[(pr.Locations - l - 1) + starting] * yUnitFactor);
								}
							}

							starting += pr.Locations;
						}
					}

					// The same y array is filled again on every pass of this loop before being
					// handed to SetDataPoints.
					SetDataPoints(i + 1, y, mf.CurrentResults[i], yUnit);
				}

				mHasConsistentLocalAxes = mf.GraphMember.HasConsistentLocalAxes;

				ChangeGraph(fileName, width, height);
				return;
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// The cursor reset is queued at ContextIdle priority, and because it sits in
				// finally it also runs after every early return.
				Dispatcher.BeginInvoke(new Action(() => Mouse.OverrideCursor = null), DispatcherPriority.ContextIdle);
			}
		}
	}
}

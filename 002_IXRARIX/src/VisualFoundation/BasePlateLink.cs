/*
 * Exports the selected piers and the project's strength load combinations to an XML file, then
 * runs the external program associated with the ".vxp" extension on it. A borderless dialog drives
 * the flow: it fades in, builds the file on a pool thread, and starts the program. It then waits
 * for that program to exit before fading out or showing an OK button. Per column and per
 * combination, the loads are summed into a reaction, rotated into the column's local axes, and
 * written as one load set per column. The one shared instance holds the executable path, which is
 * resolved once when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation
{
	public class BasePlateLink
	{
		/// <summary>
		/// Path of the executable associated with ".vxp" files; null when the association points to
		/// no existing file, which makes IsVAConnectInstalled false.
		/// </summary>
		private readonly FileInfo mVAConnectPath;

		#region Singleton

		public static readonly BasePlateLink Instance;

		#region Static Constructor

		static BasePlateLink()
		{
			// The static constructor runs the private constructor once, so the file-association
			// lookup happens a single time per process.
			Instance = new BasePlateLink();
		}

		#endregion
		#endregion
		#region Colunm Connection

		[DllImport("User32", CharSet = CharSet.Auto, ExactSpelling = true)]
		private static extern bool SetForegroundWindow(IntPtr hwnd);

		/// <summary>
		/// Holds either a saved file path or an error message, never both; Worked is true exactly
		/// when the error is null.
		/// </summary>
		private class WriteResult
		{
			public readonly string Error;
			public readonly string Path;

			public bool Worked => Error == null;

			public WriteResult(bool worked, string result)
			{
				Error = worked ? null : result;
				Path = worked ? result : null;
			}
		}

		/// <summary>
		/// Groups reactions by pier, with one load set per pier, created lazily on its first
		/// reaction.
		/// </summary>
		private class LoadSetCollection : IEnumerable<LoadSet>
		{
			private Dictionary<Pier, LoadSet> mLoadSets;

			public LoadSetCollection()
			{
				mLoadSets = new Dictionary<Pier, LoadSet>();
			}

			/// <summary>
			/// A pier seen for the first time gets a new set whose name is made unique among
			/// existing set names. Two piers both named "C1" therefore still yield distinct set
			/// names.
			/// </summary>
			private LoadSet GetOrAdd(Pier column)
			{
				if (!mLoadSets.ContainsKey(column))
				{
					var setName = MakeSetName(column.Name);
					mLoadSets[column] = new LoadSet(setName);
				}
				return mLoadSets[column];
			}

			private string MakeSetName(string nameAttempt)
			{
				// The predicate accepts a candidate name only if no existing set already uses it,
				// so the generator keeps trying until that holds.
				return IXRARIX.Data.NameGenerator.Generate(nameAttempt, n => mLoadSets.Values.All(s => s.Name != n));
			}

			public ColumnReaction CreateReaction(Pier column, string caseName)
			{
				return GetOrAdd(column).CreateAndAdd(caseName);
			}

			/// <summary>
			/// Rotates every set by its own pier's Theta; this must run after all superposition,
			/// since the rotation is applied to the summed totals.
			/// </summary>
			public void TransformToLocal()
			{
				foreach (var entry in mLoadSets)
				{
					var column = entry.Key;
					var loadset = entry.Value;
					loadset.Transform(column.Theta);
				}
			}

			/// <summary>
			/// Sets whose every reaction is zero are left out, so columns with no load in any
			/// strength combination produce no LoadSet element.
			/// </summary>
			public IEnumerable<XElement> Write()
			{
				foreach (var set in this)
				{
					if (set.HasNonZeroLoads)
					{
						yield return set.Write();
					}
				}
			}

			#region Enumerators

			public IEnumerator<LoadSet> GetEnumerator()
			{
				return mLoadSets.Values.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#endregion
		}

		private class LoadSet : IEnumerable<ColumnReaction>
		{
			private readonly string mName;
			private Dictionary<string, ColumnReaction> mLoads;

			public string Name => mName;

			public LoadSet(string setName)
			{
				mName = setName;
				mLoads = new Dictionary<string, ColumnReaction>();
			}

			/// <summary>
			/// The case name is made unique within this set, so a repeated combination name adds a
			/// second reaction instead of replacing the first.
			/// </summary>
			public ColumnReaction CreateAndAdd(string caseName)
			{
				var name = MakeCaseName(caseName);
				mLoads[name] = new ColumnReaction();
				return mLoads[name];
			}

			public void Transform(double theta)
			{
				foreach (var load in this)
				{
					load.Transform(theta);
				}
			}

			public XElement Write()
			{
				var set = new XElement("LoadSet");
				set.Add(new XElement("Name", Name));
				var combos = new XElement("FactoredStrengthCaseResults");
				set.Add(combos);

				foreach (var combo in mLoads)
				{
					var reaction = new XElement("ColumnReactions");
					reaction.Add(new XElement("FactoredCaseName", combo.Key));
					reaction.Add(combo.Value.Write());
					combos.Add(reaction);
				}
				return set;
			}

			/// <summary>
			/// True if at least one reaction has a nonzero force or moment vector.
			/// </summary>
			public bool HasNonZeroLoads => this.Any(l => !l.IsZero);

			private string MakeCaseName(string nameAttempt)
			{
				return IXRARIX.Data.NameGenerator.Generate(nameAttempt, n => !mLoads.ContainsKey(n));
			}

			#region Enumerators

			public IEnumerator<ColumnReaction> GetEnumerator()
			{
				return mLoads.Values.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#endregion
		}

		private class ColumnReaction
		{
			private Vector3D mForces;
			private Vector3D mMoments;

			public ColumnReaction()
			{
				mForces = new Vector3D();
				mMoments = new Vector3D();
			}

			/// <summary>
			/// Adds one factored load case to the running totals; a null load (the pier has no load
			/// in that case) or a zero factor changes nothing. For example, factors 1.2 on Fz 10
			/// and 1.6 on Fz 5 give Fz = 12 + 8 = 20.
			/// </summary>
			public void Superimpose(PierLoad load, double factor)
			{
				if (load != null && factor.NotZero())
				{
					mForces.X += load.Fx * factor;
					mForces.Y += load.Fy * factor;
					mForces.Z += load.Fz * factor;

					mMoments.X += load.Mx * factor;
					mMoments.Y += load.My * factor;
					mMoments.Z += load.Mz * factor;

					Debugging.AssertCondition(mMoments.Z.IsZero(), "shouldn't have a column moment about the Z axis");
				}
			}

			/// <summary>
			/// A zero angle skips the rotation; otherwise forces and moments are rotated by the
			/// same angle, and Z components are left as they are.
			/// </summary>
			public void Transform(double theta)
			{
				if (theta.IsZero()) return;

				Transform(mForces, theta);
				Transform(mMoments, theta);
			}

			/// <summary>
			/// Rotates the X and Y components by theta into axes turned by theta. With theta = π/2,
			/// an X of 1 and Y of 0 become X 0 and Y −1.
			/// </summary>
			private void Transform(Vector3D vector, double theta)
			{
				var c = Math.Cos(theta);
				var s = Math.Sin(theta);
				var x = (c * vector.X) + (s * vector.Y);
				var y = (-s * vector.X) + (c * vector.Y);

				vector.X = x;
				vector.Y = y;
			}

			/// <summary>
			/// Mz is not written; Superimpose asserts it stays zero.
			/// </summary>
			public XElement Write()
			{
				var res = new XElement("Loads");
				res.Add(new XElement("Fx", mForces.X));
				res.Add(new XElement("Fy", mForces.Y));
				res.Add(new XElement("Fz", mForces.Z));

				res.Add(new XElement("Mx", mMoments.X));
				res.Add(new XElement("My", mMoments.Y));

				return res;
			}

			public bool IsZero => mForces.IsZeroLength() && mMoments.IsZeroLength();
		}

		private class Messenger : Window
		{
			private Paragraph para;
			private ProgressBar progress;

			private BasePlateLink parent;
			private IReadOnlyProject model;

			private Button okButton;

			private static readonly SolidColorBrush errorBrush = new SolidColorBrush(Colors.DarkRed);

			/// <summary>
			/// Builds the dialog in code: a title paragraph plus an empty one, a hidden
			/// indeterminate progress bar docked below, and a collapsed OK button in an auto-height
			/// second row. It starts fully transparent, which needs AllowsTransparency, so the
			/// Loaded handler can fade it in.
			/// </summary>
			public Messenger(BasePlateLink _parent, IReadOnlyProject _model)
			{
				parent = _parent;
				model = _model;
				WindowStyle = WindowStyle.None;
				Title = "VisualFoundation";
				Width = 500;
				Height = 225;
				ResizeMode = ResizeMode.NoResize;
				Owner = Application.Current.MainWindow;
				WindowStartupLocation = WindowStartupLocation.CenterOwner;

				var doc = new FlowDocument();
				para = new Paragraph
				{
					TextAlignment = TextAlignment.Center,
					FontSize = 18
				};
				para.Inlines.Add(new Run("Base Plate Design\n"));
				doc.Blocks.Add(para);
				
				doc.Blocks.Add(new Paragraph());

				var dsv = new FlowDocumentScrollViewer
				{
					VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
					Document = doc
				};

				var docPanel = new DockPanel
				{
					LastChildFill = true
				};

				progress = new ProgressBar
				{
					Height = 10,
					IsIndeterminate = true,
					Margin = new Thickness(10),
					Visibility = Visibility.Hidden
				};
				DockPanel.SetDock(progress, Dock.Bottom);
				docPanel.Children.Add(progress);
				docPanel.Children.Add(dsv);

				var grid = new Grid();
				var mainRow = new RowDefinition();
				grid.RowDefinitions.Add(mainRow);
				var okRow = new RowDefinition { Height = GridLength.Auto };
				grid.RowDefinitions.Add(okRow);

				Grid.SetRow(docPanel, 0);
				grid.Children.Add(docPanel);

				okButton = new Button
				{
					Content = "OK",
					Height = 25,
					Width = 75,
					Margin = new Thickness(10),
					HorizontalAlignment = HorizontalAlignment.Right,
					Visibility = Visibility.Collapsed
				};
				okButton.Click += (x, y) => StartClose(false);

				Grid.SetRow(okButton, 1);
				grid.Children.Add(okButton);

				var border = new Border
				{
					BorderThickness = new Thickness(1),
					BorderBrush = new SolidColorBrush(Colors.Black),
					Child = grid
				};

				Content = border;

				AllowsTransparency = true;
				Opacity = 0;
				Loaded += Messenger_Loaded;
			}

			private void Messenger_Loaded(object sender, RoutedEventArgs e)
			{
				// Unhooks itself so the fade-in and the export run only once even if Loaded fires
				// again.
				Loaded -= Messenger_Loaded;
				var da = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(1));
				// Export work starts only after the one-second fade-in completes.
				da.Completed += (x, y) => Run();
				BeginAnimation(OpacityProperty, da);
			}

			private async void Run()
			{
				progress.Visibility = Visibility.Visible;
				Log("Preparing data for VAConnect...", false);

				// Awaiting keeps the dialog responsive while the XML is built on a pool thread.
				var res = await WriteDataFile(model);

				Log(" Done", true);
				var msg = res.Error;

				if (res.Worked)
				{
					Log("Launching VAConnect...", false);
					// The program is started before its status lines are logged, and its task is
					// awaited only afterwards, so the messages appear while it runs.
					var connectTask = parent.RunVAConnect(res.Path);
					Log(" Done", true);
					Log("Close VAConnect to return to VisualFoundation.", true);
					Log("", true);
					msg = await connectTask;

					// Matched against the exact text RunVAConnect returns when the executable is
					// missing; changing either string breaks this check.
					if (msg == "VAConnect is not installed on this machine.")
					{
						LogError(msg, true);
						StartClose(true);
					}
					else
					{
						StartClose(false);
					}
				}
				else
				{
					LogError(msg, true);
					Log("", true);
					StartClose(true);
				}
			}

			private void LogError(string msg, bool newLine)
			{
				Log(msg, newLine, errorBrush);
			}

			/// <summary>
			/// Appends a run to the title paragraph; without an override brush the run keeps its
			/// default foreground.
			/// </summary>
			private void Log(string msg, bool newLine, SolidColorBrush brushOverride = null)
			{
				msg += newLine ? "\n" : "";
				var r = new Run(msg);
				r.Foreground = brushOverride ?? r.Foreground;
				para.Inlines.Add(r);
			}

			/// <summary>
			/// With useButton the dialog grows to fit the OK button and waits for the user to click
			/// it. Otherwise it waits three 300 ms ticks (about 0.9 s) and then fades out over one
			/// second before closing.
			/// </summary>
			private void StartClose(bool useButton)
			{
				if (useButton)
				{
					Height = 250;
					progress.Visibility = Visibility.Collapsed;
					okButton.Visibility = Visibility.Visible;
				}
				else
				{
					Log("Returning to VisualFoundation", false);
					var ticks = 0;
					var t = new DispatcherTimer();
					t.Tick += (o, e) =>
					{
						++ticks;
						if (ticks == 3)
						{
							t.Stop();
							progress.Visibility = Visibility.Hidden;
							var da = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(1));
							da.Completed += (s, a) => Close();
							BeginAnimation(OpacityProperty, da);
						}
					};
					t.Interval = new TimeSpan(0, 0, 0, 0, 300);
					t.Start();
				}
			}
		}

		public bool IsVAConnectInstalled => mVAConnectPath?.Exists ?? false;

		/// <summary>
		/// Returns a task that completes with a status message: at once if the executable is
		/// missing, otherwise when the process exits. EnableRaisingEvents is required for Exited to
		/// fire. A zero exit code reports success and any other code a possible failure.
		/// </summary>
		private Task<string> RunVAConnect(string xmlPath)
		{
			var tcs = new TaskCompletionSource<string>();

			if (!IsVAConnectInstalled)
			{
				tcs.SetResult("VAConnect is not installed on this machine.");
			}
			else
			{
				var process = new Process
				{
					StartInfo = new ProcessStartInfo(mVAConnectPath.FullName)
					{
						Arguments = "\"" + xmlPath + "\""
					},
					EnableRaisingEvents = true
				};
				process.Exited += (x, y) =>
				{
					var message = process.ExitCode == 0 ? "Base plate design is finished" : "Base plate design may not have succeeded.";
					tcs.SetResult(message);
					process.Dispose();
				};
				process.Start();
				// Blocks the calling thread for half a second after start before bringing the new
				// process's main window to the front.
				Thread.Sleep(500);
				SetForegroundWindow(process.MainWindowHandle);
			}
			return tcs.Task;
		}

		private async static Task<WriteResult> WriteDataFile(IReadOnlyProject project)
		{
			var res = await Task.Run(() => TryWriteDataFile(project));
			return res;
		}

		private static WriteResult TryWriteDataFile(IReadOnlyProject project)
		{
			// Only selected piers are exported, and the first one supplies the shape and
			// dimensions for all of them.
			var onlyColumns = project.Piers.Where(c => c.IsSelected).ToList();
			if (onlyColumns.Any())
			{
				var first = onlyColumns[0];
				// Error checks run in order: no selection, then differing cross-sections, then an
				// unsupported shape, each returning its own message.
				if (onlyColumns.All(c => HasSameCrossSection(c, first)))
				{
					var root = new XElement("BasePlateProject");

					//Add Parent and creation time
					root.Add(new XElement("Parent", "VF"));
					root.Add(new XElement("DataTime", DateTime.Now.ToString()));

					var baseplate = new XElement("Connection");
					root.Add(baseplate);

					//Add the Connection name
					baseplate.Add(new XElement("Name", $"{onlyColumns.Count} VisualFoundation Column(s)"));

					//Add the column
					var col = new XElement("Column");
					baseplate.Add(col);

					//Write out the column as a connection shape
					XElement colEle = new XElement("ConnectionShape");
					switch (first.Shape)
					{
						case PierShape.Square:
						case PierShape.Rectangle:
							colEle.Add(new XElement("ShapeType", "RECTANGLE"));
							// Pier Height becomes YDimension and Width becomes XDimension.
							colEle.Add(new XElement("YDimension", first.Height));
							colEle.Add(new XElement("XDimension", first.Width));
							break;
						case PierShape.Circle:
							colEle.Add(new XElement("ShapeType", "CIRCLE"));
							// The output expects a diameter, e.g. a radius of 9 is written as 18.
							colEle.Add(new XElement("Diameter", first.Radius * 2));
							break;
						// Any other shape, such as an octagon, leaves colEle null and ends in the
						// unsupported-shape message.
						default:
							colEle = null;
							break;
					}

					if (colEle != null)
					{
						col.Add(colEle);

						//Write out the pedestal which is the the concrete
						var pedestal = new XElement("VFPedestal");
						
						var fc = project.Model.Concrete.Fc;
						pedestal.Add(new XElement("Fc", fc));

						// Uses the thinnest foundation thickness found at any selected column's
						// position.
						var thickness = onlyColumns.Min(c => project.Model.Thickness(c.X, c.Y));
						pedestal.Add(new XElement("Thickness", thickness));

						baseplate.Add(pedestal);

						var criteria = project.Criteria;
						//Write out the design criteria
						var crit = new XElement("DesignCriteria");
						root.Add(crit);

						//Omega
						var omega = new XElement("Omega");
						omega.Add(new XElement("X", criteria.OmegaX));
						omega.Add(new XElement("Y", criteria.OmegaY));
						omega.Add(new XElement("Z", criteria.OmegaZ));
						crit.Add(omega);

						//Rho
						var rho = new XElement("Rho");
						rho.Add(new XElement("X", criteria.RhoX));
						rho.Add(new XElement("Y", criteria.RhoY));
						rho.Add(new XElement("Z", criteria.RhoZ));
						crit.Add(rho);

						crit.Add(new XElement("SDS", criteria.SDS));
						crit.Add(new XElement("SeismicType5", criteria.Type5Irregularity));
						crit.Add(new XElement("SDC", criteria.SeismicDesignCategory));
						crit.Add(new XElement("ProjectName", criteria.ProjectTitle));
						crit.Add(new XElement("Billing", criteria.BillingInformation));
						crit.Add(new XElement("OPS", DateTime.Now.Day % 2 == 0 ? 941 : 1164));
						crit.Add(new XElement("IsTrial", LicenseeInformation.IsFreeTrial));
						crit.Add(new XElement("EngineerName", LicenseeInformation.Engineer));
						crit.Add(new XElement("EngineerCompany", LicenseeInformation.Company));
						crit.Add(new XElement("EngineerEmail", LicenseeInformation.Email));

						//Write out the factored loads 
						var loads = new XElement("Loading");
						root.Add(loads);

						LoadSetCollection sets = new LoadSetCollection();

						// Only strength combinations are exported, and each adds one reaction per
						// selected column.
						foreach (var combo in project.LoadManager.FactoredCombinations.Where(c => c.CombinationType == IXRARIX.Data.Load.CombinationType.Strength))
						{
							//Get the loads for each pier in this combo
							onlyColumns.ForEach(column =>
							{
								// For each case in the combination, pairs its factor with the
								// first PierLoad on this column, or null when the case has no load
								// there.
								var cases = (from s in combo.CasesAndFactors
											 let l = s.Key.Loads.OfType<PierLoad>().FirstOrDefault(l => l.DataElement == column)
											 select new { Factor = s.Value, Load = l }).ToList();
								//Now superimpose the load cases that are part of this combo
								var reaction = sets.CreateReaction(column, combo.Name);
								cases.ForEach(c => reaction.Superimpose(c.Load, c.Factor));
							});
						}

						//make the local coordinate system
						sets.TransformToLocal();

						var setsEle = sets.Write();
						loads.Add(setsEle);

						// The document is saved to a new temporary ".xml" file whose path is
						// passed on to the external program.
						string path = DataFolders.GetTempFile(".xml");
						var doc = new XDocument(root);
						doc.Save(path);
						return new WriteResult(true, path);
					}
					return new WriteResult(false, "Base plate design is not supported for the current column shape.");
				}
				return new WriteResult(false, "All selected columns must have the same cross-section for base plate design.");
			}
			return new WriteResult(false, "Please select columns for base plate design.");
		}

		/// <summary>
		/// Shapes must match, then circles and octagons compare radius, and the other shapes
		/// compare width and height. Rotation is compared as well, each with a 1e-2 tolerance.
		/// </summary>
		private static bool HasSameCrossSection(Pier a, Pier b)
		{
			if (a.Shape != b.Shape) return false;

			if (PierShape.Circle == a.Shape || PierShape.Octagon == a.Shape)
			{
				if (!a.Radius.EqualsWithTolerance(b.Radius, 1e-2)) return false;
			}
			else
			{
				if (!a.Width.EqualsWithTolerance(b.Width, 1e-2)) return false;
				if (!a.Height.EqualsWithTolerance(b.Height, 1e-2)) return false;
			}

			if (!a.Theta.EqualsWithTolerance(b.Theta, 1e-2)) return false;

			return true;
		}

		/// <summary>
		/// Shows the dialog modally, so this call returns only after the dialog closes.
		/// </summary>
		public void DesignSelected(IReadOnlyProject project)
		{
			var msg = new Messenger(this, project);
			msg.ShowDialog();
		}
		#endregion
		#region Initialization

		private BasePlateLink()
		{
			// Looks up the executable registered for the ".vxp" extension; if no file exists at
			// that path, the link stays uninstalled.
			var associatedExecutableFilePath = FileAssociation.GetExecFileAssociatedToExtension(".vxp");
			mVAConnectPath = File.Exists(associatedExecutableFilePath) ? new FileInfo(associatedExecutableFilePath) : null;
		}

		#endregion
	}
}

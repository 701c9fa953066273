/*
 * Drives the member graph view for grade beams. It decides which grade beam is plotted and which
 * result curves (displacement, shear, moment, torsion) fill the numbered plot slots, and exposes
 * both choices as property-grid combo boxes. The member name is worked out lazily from the current
 * selection. The slot list is refilled from the default style row whenever the project, criteria,
 * data or chosen member changes. Every property change goes through OnPropertyChanged, which asks
 * the owning MemberView to rebuild the graph, while the static GetResults helpers turn member
 * results into flat value arrays plus a unit using the same name-to-enum dictionaries that feed
 * the combo options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Graphics.Plotting;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Graphics;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation
{
    public class MemberGraphFilter : UIPlot
    {
        public enum PlotStyle
        {      
            CUSTOM_GRAPH
        }

        private readonly MemberView mView;
        /// <summary>
        /// Result names in slot order, so index 0 backs Plot1 and index 3 backs Plot4; a name
        /// appears at most once because the setters ignore values already present and the dropdowns
        /// hide names used by other slots.
        /// </summary>
        private readonly List<string> mCurrentResults;
        /// <summary>
        /// Cached member choice; null means the next read of MemberName derives it again from the
        /// grade beams and their selection.
        /// </summary>
        private string mMemberName;
        /// <summary>
        /// Overwritten by every constructor call, so Filter returns the most recently built
        /// instance.
        /// </summary>
        private static MemberGraphFilter mInstance;

        /// <summary>
        /// Keys are the display names shown in the plot dropdowns and stored in mCurrentResults;
        /// values pick the force component read from the results.
        /// </summary>
        public static Dictionary<string, MemberForce> ForceResults = new Dictionary<string, MemberForce>()
        {
            {"Shear", MemberForce.Vy},
            {"Moment", MemberForce.Mz},
            {"Torsion", MemberForce.Mx},
        };

        public static Dictionary<string, MemberDisplacement> DisplacementResults = new Dictionary<string, MemberDisplacement>()
        {
            {"Displacement", MemberDisplacement.GlobalDZ},
        };

        /// <summary>
        /// Default plot row used by updateCurrentResultPlots, where empty strings mark unused
        /// columns. Static initializers run in textual order, so the two dictionaries must stay
        /// declared above this field or DispName and ForceName would read null.
        /// </summary>
        public static string[,] MemberGraphStyleSettings = new string[,]
        {{ DispName(MemberDisplacement.GlobalDZ), ForceName(MemberForce.Vy), ForceName(MemberForce.Mz), ForceName(MemberForce.Mx), "", ""},
    };

        public MemberGraphFilter(MemberView view) : base(view)
        {
            Debugging.AssertObject(view, "view sent to MemberGraphFilter");
            mView = view;
            mCurrentResults = new List<string>();
            // Reset only fills the default slots when a project is open, so a filter built with no
            // project starts with no plots.
            Reset();
            mInstance = this; // set an instance for retrieval from other places
        }

        [Browsable(false)]   
        public static MemberGraphFilter Filter
        {
            get
            {
                Debugging.AssertCondition(mInstance != null, "Null member graph filter");
                return mInstance;
            }
        }

        public void OnChange(Change change)
        {
            // Project and criteria changes reset without redrawing, window and unit changes only
            // redraw, selection changes re-derive the member, and data or analysis changes do both
            // reset and redraw.
            switch (change.Type)
            {
                case ChangeType.Project:
                case ChangeType.Criteria:
                    Reset();
                    break;
                case ChangeType.Units:
                case ChangeType.Window:
                    if (change is ViewTypeChange)
                    {
                        // A view switch redraws only when the new mode is the member graph; other
                        // window or unit changes redraw only if that view is already active.
                        if (((ViewTypeChange)change).Mode == GraphicMode.MemberGraph)
                        {
                            SetupGraph();
                        }
                    }

                    else
                    {
                        SetupGraphIfVisible();
                    }

                    break;
                case ChangeType.Selection:
                    // Forgetting the cached name makes the next MemberName read pick it again from
                    // the new selection, even when the graph view is not active.
                    mMemberName = null;
                    if (BaseGraphics.ActiveViewType == GraphicMode.MemberGraph)
                    {
                        Reset();
                    }

                    break;
                case ChangeType.Data:
                case ChangeType.AnalysisDone:
                    Reset();
                    // Reset does not redraw by itself, so the graph is rebuilt here when it is
                    // showing.
                    SetupGraphIfVisible();
                    break;
                // Listed so these change types are deliberately ignored.
                case ChangeType.StabilityDone:
                case ChangeType.MeshingDone:
                case ChangeType.MemberMeshingDone:
                case ChangeType.AreaLoadsDone:
                case ChangeType.Save:
                    break;
            }
        }

        [Browsable(false)]
        public IReadOnlyList<string> CurrentResults
        {
            get { return mCurrentResults; }
        }

        [Browsable(false)]
        public MemberList GraphMember
        {
            get
            {                
                string name = MemberName;
                // With several beams selected the name is "Selected", and an empty list is
                // returned instead of a specific beam.
                if (name == "Selected")
                {
                    return new MemberList();
                }

                if (name != null && name.Length > 0 && VF.Controller.Project.GradeBeams.Count() > 0)
                {
                    Member m1 = VF.Controller.Project.GradeBeams.FirstOrDefault(mm => mm.Name == name);
                    if (m1 != null)
                    {
                        return new MemberList(m1);
                    }

                    // A stored name that matches no grade beam falls back to the first grade beam.
                    return new MemberList(VF.Controller.Project.GradeBeams.ElementAt(0));
                }

                if (VF.Controller.Project.GradeBeams.Count( )> 0)
                {
                    return new MemberList(VF.Controller.Project.GradeBeams.ElementAt(0));
                }

                // Reached only when there are no grade beams to plot.
                return null;
            }
        }

        /// <summary>
        /// Joins the chosen result of every member result into one array. For example, results with
        /// 5 and 3 locations give an array of 8, with the second result's values copied to indices
        /// 5 to 7.
        /// </summary>
        public static double[] GetResults(List<MemberResult> res, string resultName, out ETUnit unit)
        {
            int totLocs = 0;
            unit = ETUnit.UNITLESS_UNIT;
            foreach (MemberResult mr in res)
            {
                totLocs += mr.Locations;
            }

            double[] ret = new double[totLocs];

            int count = 0;
            foreach (MemberResult mr in res)
            {
                // The unit is overwritten on each pass, so the caller gets the unit of the last
                // result; an empty list leaves it unitless and returns a zero-length array.
                double[] vals = GetResults(mr, resultName, out unit);
                for (int i = 0; i < mr.Locations; i++)
                {
                    ret[i + count] = vals[i];
                }

                count += mr.Locations;
            }

            return ret;
        }

        /// <summary>
        /// Looks the name up first among forces, then displacements, and returns null with a
        /// unitless unit for a name in neither dictionary.
        /// </summary>
        private static double[] GetResults(MemberResult res, string resultName, out ETUnit unit)
        {
            unit = ETUnit.UNITLESS_UNIT;
            if (!isUsed(resultName))
            {
                return null;
            }

            if (ForceResults.Keys.Contains(resultName))
            {
                MemberForce force = ForceResults[resultName];
                unit = ETUnit.FORCE_UNIT;
                // Moment components change the unit, so "Torsion" maps to Mx and reports
                // MOMENT_UNIT while "Shear" keeps FORCE_UNIT.
                if (force == MemberForce.Mx || force == MemberForce.My || force == MemberForce.Mz)
                {
                    unit = ETUnit.MOMENT_UNIT;
                }
                // The cast requires the result object to implement ILineResult<MemberForce>; the
                // displacement branch likewise needs ILineResult<MemberDisplacement>.
                return ((ILineResult<MemberForce>)res).Values(force).ToArray();               
            }

            if (DisplacementResults.Keys.Contains(resultName))
            {
                unit = ETUnit.LENGTH_SMALL_UNIT;
                MemberDisplacement disp = DisplacementResults[resultName];
                return ((ILineResult<MemberDisplacement>)res).Values(disp).ToArray();
            }

            return null;
        }

        [Category("Graph Details")]
        [DisplayName("Member")]
        [StringComboBox]
        public string MemberName
        {
            get
            {
                if (VF.Controller.IsProjectOpen && VF.Controller.Project.GradeBeams.Count() > 0)
                {
                    var ms = VF.Controller.Project.GradeBeams;                    
                    // The default is chosen only once and cached until something clears
                    // mMemberName.
                    if (mMemberName == null)
                    {
                        // One selected beam gives its name, several give "Selected", and none
                        // gives the first grade beam.
                        int count = ms.Count(m => m.IsSelected);
                        if (count == 1)
                        {
                            mMemberName = ms.First(m => m.IsSelected).Name;
                        }
                        else if (count > 1)
                        {
                            mMemberName = "Selected";
                        }
                        else
                        {
                            mMemberName = ms.ElementAt(0).Name;
                        }
                    }
                }
                else
                {
                   // With no project or no grade beams the cache is dropped so a stale name is
                   // never returned.
                   mMemberName = null;
                }

                return mMemberName;
            }

            set
            {
                // Setting the same name skips both the notification and the slot reset.
                if (mMemberName != value)
                {
                    mMemberName = value;
                    OnPropertyChanged("MemberName");
                    // Changing member restores the default plot row, discarding any slot edits.
                    SetupMemberPlotFilter();
                }
            }
        }

        [Category("Member Plots")]
        [DisplayName("Plot 1")]
        [StringComboBox]
        public string Plot1
        {
            get
            {
                if (mCurrentResults.Count > 0)
                {
                    return mCurrentResults[0];
                }
                
                return "Not Used";
            }

            set
            {
                // A name already in any slot is ignored, which keeps slot entries unique and makes
                // choosing the current value a no-op.
                if (!mCurrentResults.Contains(value))
                {
                    if (value == "Not Used")
                    {
                        // Removing shifts later slots down one, so the old Plot2 becomes Plot1.
                        mCurrentResults.RemoveAt(0);
                    }
                    else if (mCurrentResults.Count < 1)
                    {
                        // Adding appends at the end of the list, so the new value occupies the
                        // next free index.
                        mCurrentResults.Add(value);
                    }
                    else
                    {
                        mCurrentResults[0] = value;
                    }
                        
                    OnPropertyChanged("Plot1");
                }
            }
        }

        [Category("Member Plots")]
        [DisplayName("Plot 2")]
        [StringComboBox]
        public string Plot2
        {
            get
            {
                if (mCurrentResults.Count > 1)
                {
                    return mCurrentResults[1];
                }
                
                return "Not Used";
            }

            set
            {
                if (!mCurrentResults.Contains(value))
                {
                    if (value == "Not Used")
                    {
                        // Follows the Plot1 pattern with index 1; the same applies to Plot3 and
                        // Plot4 with indices 2 and 3.
                        mCurrentResults.RemoveAt(1);
                    }
                    else if (mCurrentResults.Count < 2)
                    {
                        mCurrentResults.Add(value);
                    }
                    else
                    {
                        mCurrentResults[1] = value;
                    }
                        
                    OnPropertyChanged("Plot2");
                }
            }
        }

        [Category("Member Plots")]
        [DisplayName("Plot 3")]
        [StringComboBox]
        public string Plot3
        {
            get
            {
                if (mCurrentResults.Count > 2)
                {
                    return mCurrentResults[2];
                }
                
                return "Not Used";
            }

            set
            {
                if (!mCurrentResults.Contains(value))
                {
                    if (value == "Not Used")
                    {
                        mCurrentResults.RemoveAt(2);
                    }
                    else if (mCurrentResults.Count < 3)
                    {
                        // Appending means that if only one slot is filled, a value chosen for
                        // Plot3 lands at index 1 and is read back through Plot2.
                        mCurrentResults.Add(value);
                    }
                    else
                    {
                        mCurrentResults[2] = value;
                    }
                        
                    OnPropertyChanged("Plot3");
                }
            }
        }

        [Category("Member Plots")]
        [DisplayName("Plot 4")]
        [StringComboBox]
        public string Plot4
        {
            get
            {
                if (mCurrentResults.Count > 3)
                {
                    return mCurrentResults[3];
                }
                
                return "Not Used";
            }

            set
            {
                if (!mCurrentResults.Contains(value))
                {
                    if (value == "Not Used")
                    {
                        mCurrentResults.RemoveAt(3);
                    }
                    else if (mCurrentResults.Count < 4)
                    {
                        mCurrentResults.Add(value);
                    }
                    else
                    {
                        mCurrentResults[3] = value;
                    }
                        
                    OnPropertyChanged("Plot4");
                }
            }
        }

        public override void ShowDialog(string propertyName)
        {
            // Only the customize request is handled; any other property name does nothing.
            if (propertyName == "CustomizeDialog")
            {
                if (mView != null)
                {
                    mView.DoCustomizeDialog();
                }
            }
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (VF.Controller.IsProjectOpen)
            {
                if (propertyName == "MemberName")
                {
                    // Every grade beam is offered, with "Selected" put first only while at least
                    // one is selected.
                    List<string> ret = VF.Controller.Project.GradeBeams.Select(s => s.Name).ToList();
                    if (VF.Controller.Project.GradeBeams.Count(m => m.IsSelected) > 0)
                    {
                        ret.Insert(0, "Selected");
                    }

                    return ret;
                }

                if (propertyName.Contains("Plot"))
                {
                    List<string> ret = new List<string>();
                    // The slot number comes from the last character of the property name, so
                    // "Plot3" gives 3, which limits this scheme to single-digit slots.
                    int index = int.Parse((propertyName[propertyName.Length-1]).ToString());

                    // Names held by other slots are hidden. With slots Displacement, Shear,
                    // Moment, the Plot2 list masks Displacement and Moment and offers Not Used,
                    // Shear and Torsion.
                    List<string> maskResults = new List<string>();
                    for (int i = 0; i < mCurrentResults.Count; i++)
                    {
                        if (i != index - 1)
                        {
                            maskResults.Add(mCurrentResults[i]);
                        }
                    }

                    foreach(string name in ForceResults.Keys)
                    {
                        if (isUsed(name) && !maskResults.Contains(name))
                        {
                            ret.Add(name);
                        }
                    }

                    foreach (string name in DisplacementResults.Keys)
                    {
                        if (isUsed(name) && !maskResults.Contains(name))
                        {
                            ret.Add(name);
                        }
                    }

                    // "Not Used" always heads the list so a slot can be cleared.
                    ret.Insert(0, "Not Used");
                    return ret;
                }
            }

            return new List<string>();
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Hides every property while no project is open.
            if (!VF.Controller.IsProjectOpen)
            {
                return false;
            }

            return base.Visible(propertyName, categoryName);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Each property change redraws the graph after the base notification.
            SetupGraph();
        }

        private void SetupGraphIfVisible() 
        {
            if (BaseGraphics.ActiveViewType == GraphicMode.MemberGraph)
            {
                SetupGraph();
            }
        }

        private void SetupGraph() 
        {
            if (mView != null)
            {
                mView.SetupGraph(this, null, 0, 0);
            }
        }

        private void Reset()
        {            
            // Clears both slots and member so both are chosen again from defaults and selection.
            mCurrentResults.Clear();
            mMemberName = null;
            if (VF.Controller.IsProjectOpen)
            {
                SetupMemberPlotFilter();
            }
        }

        private void SetupMemberPlotFilter()
        {
            updateCurrentResultPlots();
        }

        private void updateCurrentResultPlots()
        {
            mCurrentResults.Clear();
            // Reads one column per subgraph slot up to PlotBase.MAX_SUBGRAPH_COUNT and skips empty
            // entries, so the style row needs at least that many columns.
            for (int i = 0; i < PlotBase.MAX_SUBGRAPH_COUNT; i++)
            {
                if (MemberGraphStyleSettings[0, i].Length > 0)
                {
                    mCurrentResults.Add(MemberGraphStyleSettings[0, i]);
                }
            }
        }

        private static bool isUsed(string result)
        {
            if (!VF.Controller.IsProjectOpen)
            {
                return false;
            }            

            // The four names known to the dictionaries count as used whenever a project is open.
            if (result == "Shear" || result == "Moment" || result == "Torsion" || result == "Displacement")
            {
                return true;
            }

            // An unknown name trips the debug assertion but still counts as used.
            Debugging.AssertCondition(false, "Bad result string in MemberGraphFilter");
            return true;
        }

        public static string DispName(MemberDisplacement disp)
        {
            // Reverse lookup from component to display name; a component with no entry gives an
            // empty string, which updateCurrentResultPlots treats as an empty slot.
            if (DisplacementResults.Values.Contains(disp))
            {
                return DisplacementResults.First(k => k.Value == disp).Key;
            }

            return "";
        }

        public static string ForceName(MemberForce disp)
        {
            if (ForceResults.Values.Contains(disp))
            {
                return ForceResults.First(k => k.Value == disp).Key;
            }

            return "";
        }
    }
}

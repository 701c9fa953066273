/*
 * Holds one foundation project (criteria, model, load manager, design data, reports, sticky notes
 * and column lines) together with the results that a background engineering pipeline produces, and
 * is the object the rest of the program edits it through. Each editing method follows one pattern.
 * A Start…Change call halts the pipeline at the right level and deletes dependent results. The
 * model, load manager or design project then records its edits into a Change. A matching
 * Finish…Change spreads those edits to observers, assigns IDs, removes orphaned objects and
 * restarts the pipeline. Pipeline stages report back through the …Done methods, which store their
 * output and forward a Change to the report manager and to the messenger given to the constructor.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Report;
using IXRARIX.Data.TwoD;
using IXRARIX.Data.UI;
using IXRARIX.Design.Members;
using IXRARIX.FEA;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.LoadGeneration;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Pipeline;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Stability;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Forms = System.Windows.Forms;
using ColumnLineXY = IXRARIX.Data.UI.ColumnLineXY;

namespace IXRARIX.VisualFoundation.Data {
   /// <summary>
   /// Implements the read-only project interface, the change-returning project interface and the
   /// plain project interface, so one instance serves both viewers and editors.
   /// </summary>
   public class Project : IReadOnlyProject, IProject<Change>, IProject {
      /// <summary>
      /// Path of the VA file last imported. Null means there is no VA link: HaveVAData is then
      /// false and WriteOutVAData returns true without touching any file.
      /// </summary>
      private string mVADataFile;

      /// <summary>
      /// Static, so once the user answers No to the superposition prompt it stays off for every
      /// Project instance for the rest of the process.
      /// </summary>
      private static bool wantSuperpositionMessage = true;

      /// <summary>
      /// Last ID handed out. IDs are assigned with a pre-increment, so a fresh project gives its
      /// first object ID 1. Write saves it and Read restores it, so IDs keep rising across save and
      /// load.
      /// </summary>
      private int mNextID;
      private readonly Model mModel;
      private readonly LoadManager mLoadManager;
      private readonly Criteria mCriteria;
      private readonly DesignProject mDesignProject;
      private readonly ReportManager mReportManager;
      private readonly NoteCollection mStickeyNotes;
      private ColumnLines mColumnLines;
      /// <summary>
      /// Flat list of everything selectable, rebuilt lazily by AllSelectableObjects. Any method
      /// that adds, removes or re-registers objects sets it to null so the next read rebuilds it.
      /// </summary>
      private List<BaseData> mAllSelectableObjectCache;
      /// <summary>
      /// Result part of the selectable list, also rebuilt lazily. It is cleared whenever the main
      /// cache is rebuilt and whenever analysis results are replaced, so it never lists result
      /// objects that are gone.
      /// </summary>
      private List<Result> mAllSelectableResultObjectCache;
      /// <summary>
      /// Items copied by CopySelectedToClipBoard. UnRegisterObjects drops any of them that get
      /// removed, and Read empties it.
      /// </summary>
      private List<BaseData> mClipBoard;
      private IEngineeringPipeline mPipeLine;
      /// <summary>
      /// Callback supplied to the constructor. TaskDone passes it every Change produced when a
      /// pipeline stage finishes.
      /// </summary>
      private readonly Action<Change> mTaskDoneMessenger;
      private readonly List<ResultCase> mResults;
      private readonly List<IStabilityItem> mStabilty;
      /// <summary>
      /// Each TaskInfo stays null until its stage reports back. A non-null value, even one that
      /// carries an error, makes the matching Is…Done property true; CanExportToVA is the member
      /// that also checks HasError.
      /// </summary>
      private TaskInfo mStabilityInfo;
      private TaskInfo mMeshingInfo;
      private TaskInfo mMemberMeshInfo;
      private TaskInfo mLoadGenerationInfo;
      private TaskInfo mAnalysisInfo;
      private TaskInfo mDesignInfo;

      public bool HaveVAData => mVADataFile != null;

      internal string VADataFile { get => mVADataFile; init => mVADataFile = value; }

      /// <summary>
      /// Reads a VA binary exchange file into this project as one model change. The stream holds,
      /// in order: a version, the boundary polygon, the footing thickness, a title, piers, walls,
      /// reaction cases with per-point forces, optional seismic criteria, and then two blocks of
      /// custom combinations. The version decides which fields are present. A failed check returns
      /// the change with ErrorMsg set before FinishModelChange runs. An exception returns a new
      /// Change carrying the message. The warning ends up holding the last load-source message if
      /// there is one, otherwise the thickness message if there is one.
      /// </summary>
      public Change ReadInVAData(string fileName, out string warning) {
         warning = null;
         FileStream stream = null;
         try {
            // StartModelChange halts the pipeline and deletes all results before anything is read,
            // so even an import that fails leaves the project without results.
            var c = StartModelChange();
            stream = File.Open(fileName, FileMode.Open);
            if (!stream.CanRead) {
               return fail("Can\'t Read File From VA", c);
            }
            using (var input = new BinaryReader(stream)) {
               var version = input.ReadInt32();
               // Only versions 1 through 8 are accepted. Every later version test relies on this
               // range, for example a version 4 file has pier angles defaulted and plain-prefixed
               // names.
               if (version < 1 || version > 8) {
                  return fail("Bad File Version.", c);
               }
               var count = input.ReadInt32();
               // The boundary polygon needs between 3 and 1000 points. Each point is stored as two
               // doubles and gets a z of zero.
               if (count < 3 || count > 1000) {
                  return fail("Bad number of boundary points", c);
               }
               var nodes = new List<Point3D>();
               for (var i = 0; i < count; i++) {
                  var X = input.ReadDouble();
                  var Y = input.ReadDouble();
                  nodes.Add(new Point3D(X, Y));
               }
               // The area goes in before the piers and walls. When the import ends,
               // FinishModelChange deletes any pier or wall that lies outside every area.
               mModel.AddArea(nodes, c);
               if (c.HasError) {
                  return c;
               }
               // The thickness is read here but is checked and applied only after the seismic
               // block, because the fields in between come first in the stream.
               var thickness = input.ReadDouble();
               string projectTitle;
               // From version 6 strings use BinaryReader's own length-prefixed format. Older files
               // use readString, an Int32 length followed by raw bytes. Every name below follows
               // the same split.
               if (version >= 6) {
                  projectTitle = input.ReadString();
               }
               else {
                  projectTitle = readString(input);
               }
               count = input.ReadInt32();
               for (var i = 0; i < count; i++) {
                  string name;
                  if (version >= 6) {
                     name = input.ReadString();
                  }
                  else {
                     name = readString(input);
                  }
                  var X = input.ReadDouble();
                  var Y = input.ReadDouble();
                  var p = new Point3D(X, Y, 0);
                  var col = new Pier();
                  col.Name = name;
                  // The pier angle exists only from version 5; older piers get 0.
                  if (version >= 5) {
                     col.Theta = input.ReadDouble();
                  }
                  else {
                     col.Theta = 0;
                  }
                  col.Length = 0;
                  // A true flag means a circular pier followed by its radius. False means a
                  // rectangle followed by width and height. Any dimension at or below zero aborts
                  // the import with "Bad column".
                  if (input.ReadBoolean()) {
                     col.Shape = PierShape.Circle;
                     var rad = input.ReadDouble();
                     if (rad > 0) {
                        col.Radius = rad;
                     }
                     else {
                        return fail("Bad column", c);
                     }
                  }
                  else {
                     col.Shape = PierShape.Rectangle;
                     X = input.ReadDouble();
                     Y = input.ReadDouble();
                     if (X > 0 && Y > 0) {
                        col.Width = X;
                        col.Height = Y;
                     }
                     else {
                        return fail("Bad column", c);
                     }
                  }
                  // After AddPier, the pier found within 0.01 of the read point is given the read
                  // name.
                  mModel.AddPier(p, c, col);
                  if (c.HasError) {
                     return c;
                  }
                  mModel.Piers.FirstAt(p, 0.01).Name = col.Name;
               }
               // Each wall record holds a name, a width and two endpoints. A width at or below
               // zero aborts the import before the wall is added.
               count = input.ReadInt32();
               for (var i = 0; i < count; i++) {
                  string name;
                  if (version >= 6) {
                     name = input.ReadString();
                  }
                  else {
                     name = readString(input);
                  }
                  var width = input.ReadDouble();
                  var X1 = input.ReadDouble();
                  var Y1 = input.ReadDouble();
                  var X2 = input.ReadDouble();
                  var Y2 = input.ReadDouble();
                  if (width <= 0) {
                     return fail("Bad wall", c);
                  }
                  mModel.AddWall(new Point3D(X1, Y1), new Point3D(X2, Y2), name, null, c);
                  if (c.HasError) {
                     return c;
                  }
                  // The wall just added is taken as the last entry of AllMembers. A copy carrying
                  // the read width, with self weight turned off, replaces it through ModifyWall.
                  var m = mModel.AllMembers.Last();
                  var eMod = new Member(m);
                  eMod.Width = width;
                  eMod.NeedSelfWeight = false;
                  mModel.ModifyWall(m, eMod, c);
                  if (c.HasError) {
                     return c;
                  }
               }
               // The reaction block holds count cases, and each case carries exactly vcount point
               // records. Both counts must be at least 1, and the message quotes the two values it
               // rejected.
               count = input.ReadInt32();
               var vcount = input.ReadInt32();
               if (count < 1 || vcount < 1) {
                  return fail("Bad reactions, count = " + count.ToString() + ", resultVertices = " + vcount.ToString(), c);
               }
               for (var i = 0; i < count; i++) {
                  string name;
                  if (version >= 6) {
                     name = input.ReadString();
                  }
                  else {
                     name = readString(input);
                  }
                  // Version 1 files have no load source, so they use dead loads. From version 2
                  // the source is read as an unsigned value and cast to the enum.
                  var loadSource = LoadSource.Dead_Loads;
                  if (version >= 2) {
                     loadSource = (LoadSource)(int)input.ReadUInt32();
                  }
                  var pat = 0;
                  // The load pattern is present only from version 5; earlier cases keep pattern 0.
                  if (version > 4) {
                     pat = input.ReadInt32();
                  }
                  ServiceCase sc = null;
                  // A service case that already has this name is reused, so forces from several
                  // records with the same name build up in one case.
                  foreach (var serviceCase in ServiceCases) {
                     if (serviceCase.Name == name) {
                        sc = serviceCase;
                        break;
                     }
                  }
                  // A source outside the known range falls back to dead loads. The warning is
                  // assigned, not appended, so only the last such case name is reported.
                  if (loadSource < 0 || loadSource > LoadUtilities.LastLoadSource) {
                     //old version, used to let them enter any string..
                     warning = "Could not find load source case: " + name + ".  We will place these forces in Dead Load.";
                     loadSource = LoadSource.Dead_Loads;
                  }
                  if (sc == null) {
                     // A new case is created only when no existing case has this name. Its error
                     // check runs before any loads are attached to it.
                     sc = new ServiceCase(name, loadSource, true, true, true, ServiceCase.SelfWeight.Exclude);
                     mLoadManager.Add(sc, c);
                     if (c.HasError) {
                        return c;
                     }
                  }
                  // LoadPattern is written between two PrivateProjectSuppressIDCheck calls, the
                  // same bracket Read uses when it sets SoilCapacity on a design pile.
                  sc.PrivateProjectSuppressIDCheck(true);
                  sc.LoadPattern = pat;
                  sc.PrivateProjectSuppressIDCheck(false);
                  // Each point record holds x, y, fz, mx and my, plus fx and fy from version 4.
                  // The forces go to the first target that matches, checked in this order: an
                  // existing pier load at the same location in this case, then any pier at the
                  // location, then walls that end at the location.
                  for (var j = 0; j < vcount; j++) {
                     var x = input.ReadDouble();
                     var y = input.ReadDouble();
                     var fz = input.ReadDouble();
                     var mx = input.ReadDouble();
                     var my = input.ReadDouble();
                     double fx = 0;
                     double fy = 0;
                     if (version > 3) {
                        fx = input.ReadDouble();
                        fy = input.ReadDouble();
                     }
                     var p = new Point3D(x, y);
                     var foundIt = false;
                     // A pier load already at this point has the new components added to it, so
                     // repeated records for one point add up instead of replacing each other.
                     foreach (var load in sc.PierLoads) {
                        if (p.IsSameLocation(load.Element)) {
                           //whomever generated weld may have part of the loads already added as forces, so just add to what is there...
                           PierLoad mod = new PierLoad(load);
                           mod.Fz += fz;
                           mod.Mx += mx;
                           mod.My += my;
                           mod.Fx += fx;
                           mod.Fy += fy;
                           mLoadManager.ModifyLoad(load, mod, c);
                           if (c.HasError) {
                              return c;
                           }
                           foundIt = true;
                           break;
                        }
                     }
                     if (foundIt) {
                        continue;
                     }
                     // The loop does not stop at the first match, so every pier at this location
                     // receives a new load carrying the full force components.
                     foreach (var col in mModel.Piers) {
                        if (p.IsSameLocation(col)) {
                           PierLoad load = new PierLoad(col);
                           load.Fz = fz;
                           load.Mx = mx;
                           load.My = my;
                           load.Fx = fx;
                           load.Fy = fy;
                           mLoadManager.AddLoad(load, sc, c);
                           if (c.HasError) {
                              return c;
                           }
                           foundIt = true;
                        }
                     }
                     if (foundIt) {
                        continue;
                     }
                     // Collects the walls that have either endpoint at the point and sums their
                     // lengths, so the force can be split among them.
                     var list = new List<Member>();
                     var lengthSum = 0.0;
                     foreach (var w in mModel.Walls) {
                        if (p.IsSameLocation(w.Node1)) {
                           list.Add(w);
                           lengthSum += w.Length;
                        }
                        else if (p.IsSameLocation(w.Node2)) {
                           list.Add(w);
                           lengthSum += w.Length;
                        }
                     }
                     foreach (var m in list) {
                        // Each wall's share is its length over the total length. For example,
                        // walls of 10 and 30 meeting at the point get 0.25 and 0.75, so fz = 100
                        // becomes 25 and 75.
                        var percent = m.Length / lengthSum;
                        var found = false;
                        // If this wall already has a load in the case, the shared components are
                        // added to it through Add. Otherwise a new load is built below.
                        foreach (var memberLoad in sc.MemberLoads) {
                           if (memberLoad.Element == m) {
                              var n = new MemberLoad(memberLoad);
                              var center = memberLoad.Element.MidPoint();
                              var dx = p.X - center.X;
                              var dy = p.Y - center.Y;
                              // Moving fz from the point to the wall's midpoint adds a moment: Mx
                              // gains fz·dy and My loses fz·dx. For example, with the point 5 past
                              // the midpoint in x, fz = 100 and my = 0, resultantMy is −500, and a
                              // 0.25 share gives −125.
                              var resultantMx = mx + fz * dy;
                              var resultantMy = my - fz * dx;
                              n.Add(GlobalDOF.DX, fx * percent);
                              n.Add(GlobalDOF.DY, fy * percent);
                              n.Add(GlobalDOF.DZ, fz * percent);
                              n.Add(GlobalDOF.RX, resultantMx * percent);
                              n.Add(GlobalDOF.RY, resultantMy * percent);
                              mLoadManager.ModifyLoad(memberLoad, n, c);
                              if (c.HasError) {
                                 return c;
                              }
                              foundIt = true;
                              found = true;
                              break;
                           }
                        }
                        if (found) {
                           continue;
                        }
                        MemberLoad load = new MemberLoad(m);
                        var center2 = load.Element.MidPoint();
                        var dx2 = p.X - center2.X;
                        var dy2 = p.Y - center2.Y;
                        var resultantMx2 = mx + fz * dy2;
                        var resultantMy2 = my - fz * dx2;
                        load.SetResultant(GlobalDOF.DX, fx * percent);
                        load.SetResultant(GlobalDOF.DY, fy * percent);
                        load.SetResultant(GlobalDOF.DZ, fz * percent);
                        load.SetResultant(GlobalDOF.RX, resultantMx2 * percent);
                        load.SetResultant(GlobalDOF.RY, resultantMy2 * percent);
                        // A new wall load is added only if some component is non-zero. The moment
                        // tests use the resultants, so a pure fz away from the midpoint still
                        // counts.
                        if (DoubleUtility.NotZero(resultantMx2) || DoubleUtility.NotZero(resultantMy2) || DoubleUtility.NotZero(fx) ||
                           DoubleUtility.NotZero(fy) || DoubleUtility.NotZero(fz)) {
                           mLoadManager.AddLoad(load, sc, c);
                           if (c.HasError) {
                              return c;
                           }
                        }
                     }
                  }
               }
               // Every service case left with no loads is removed, including cases that existed
               // before the import.
               foreach (var item in mLoadManager.ServiceCases.Where(sc => sc.LoadCount == 0).ToList()) {
                  mLoadManager.Remove(item, c);
               }
               // Seismic data exists from version 3: omegaX, omegaY, risk category, SDS, type 5
               // flag, rhoX and rhoY. Version 7 adds the design category as Int16, omegaZ, rhoZ,
               // billing text and a note. Older files use category A, omegaZ and rhoZ of 1, and
               // empty text.
               if (version > 2) {
                  var omegaX = input.ReadDouble();
                  var omegaY = input.ReadDouble();
                  var riskCategory = input.ReadInt32();
                  var sds = input.ReadDouble();
                  var type5Irregularity = input.ReadBoolean();
                  var rhoX = input.ReadDouble();
                  var rhoY = input.ReadDouble();

                  var zone = SeismicDesignCategory.A;
                  var omegaZ = 1.0d;
                  var rhoZ = 1.0d;
                  var billingInformation = "";
                  var note = "";
                  if (version > 6) {
                     zone = (SeismicDesignCategory)input.ReadInt16();
                     omegaZ = input.ReadDouble();
                     rhoZ = input.ReadDouble();
                     billingInformation = input.ReadString();
                     note = input.ReadString();
                  }

                  // Starts from a copy of the current criteria, so fields not in the file keep
                  // their values. The result is assigned into the existing Criteria instance that
                  // the model and load manager were built with, and the load manager is then told
                  // the criteria changed.
                  var lc = new Criteria(Criteria);
                  lc.SeismicDesignCategory = zone;
                  lc.OmegaX = omegaX;
                  lc.OmegaY = omegaY;
                  lc.OmegaZ = omegaZ;
                  lc.RiskCategory = (RiskCategory)riskCategory;
                  lc.SDS = sds;
                  lc.Type5Irregularity = type5Irregularity;
                  lc.RhoX = rhoX;
                  lc.RhoY = rhoY;
                  lc.RhoZ = rhoZ;
                  lc.ProjectTitle = projectTitle;
                  lc.BillingInformation = billingInformation;
                  lc.ProjectNotes = note;
                  mCriteria.PrivateProjectAssignment(lc);
                  mLoadManager.OnCriteriaModified(c);
               }
               // The negated tests also catch NaN. Any thickness that is not strictly between 0
               // and 1000000 becomes 12, and ??= keeps an earlier load-source warning instead of
               // this message. The final value is applied to every area's mesh.
               if (!(thickness > 0) || !(thickness < 1000000)) {
                  warning ??= "Footing thickness was read incorrectly, and reset to a default value.";
                  thickness = 12;
               }
               foreach (var area in mModel.Areas) {
                  area.Mesh.Thickness = thickness;
               }
               // Each combination record holds a name and a case count. Only when the count is
               // positive do the strength and allowable integers and the case entries follow. The
               // type is Strength when strength > 0 or allowable ≤ 0: 0 and 1 give Allowable,
               // while 0 and 0 give Strength.
               count = input.ReadInt32();
               for (var i = 0; i < count; i++) {
                  string name;
                  if (version >= 6) {
                     name = input.ReadString();
                  }
                  else {
                     name = readString(input);
                  }
                  var numCases = input.ReadInt32();
                  if (numCases > 0) {
                     var combo = new FactoredCombination(name, "Custom", CombinationType.Strength, false, true);
                     var strength = input.ReadInt32();
                     var allowable = input.ReadInt32();
                     if (strength > 0 || allowable <= 0) {
                        combo.CombinationType = CombinationType.Strength;
                     }
                     else {
                        combo.CombinationType = CombinationType.Allowable;
                     }
                     for (var j = 0; j < numCases; j++) {
                        string sName;
                        if (version >= 6) {
                           sName = input.ReadString();
                        }
                        else {
                           sName = readString(input);
                        }
                        var factor = input.ReadDouble();
                        // Entries with a zero factor are skipped. A non-zero entry attaches to
                        // every non-empty service case with that name. A combination is added only
                        // if at least one case attached.
                        if (DoubleUtility.IsZero(factor)) {
                           continue;
                        }

                        foreach (var sc in ServiceCases) {
                           if (sc.Name == sName && !sc.IsEmpty) {
                              combo.AddServiceCase(sc, factor);
                           }
                        }
                     }
                     if (combo.CasesAndFactors.Count > 0) {
                        mLoadManager.AddCustomCombination(combo, c);
                        if (c.HasError) {
                           return c;
                        }
                     }
                  }
               }
               // A second combination block with the same record layout follows, and is handled
               // the same way.
               count = input.ReadInt32();
               for (var i = 0; i < count; i++) {
                  string name;
                  if (version >= 6) {
                     name = input.ReadString();
                  }
                  else {
                     name = readString(input);
                  }
                  var numCases = input.ReadInt32();
                  if (numCases > 0) {
                     var combo = new FactoredCombination(name, "Custom", CombinationType.Strength, false, true);
                     var strength = input.ReadInt32();
                     var allowable = input.ReadInt32();
                     if (strength > 0 || allowable <= 0) {
                        combo.CombinationType = CombinationType.Strength;
                     }
                     else {
                        combo.CombinationType = CombinationType.Allowable;
                     }
                     for (var j = 0; j < numCases; j++) {
                        string sName;
                        if (version >= 6) {
                           sName = input.ReadString();
                        }
                        else {
                           sName = readString(input);
                        }
                        var factor = input.ReadDouble();
                        if (DoubleUtility.IsZero(factor)) {
                           continue;
                        }

                        foreach (var sc in ServiceCases) {
                           if (sc.Name == sName && !sc.IsEmpty) {
                              combo.AddServiceCase(sc, factor);
                           }
                        }
                     }
                     if (combo.CasesAndFactors.Count > 0) {
                        mLoadManager.AddCustomCombination(combo, c);
                        if (c.HasError) {
                           return c;
                        }
                     }
                  }
               }
               // FinishModelChange runs the orphan cleanup, assigns IDs and restarts the pipeline.
               // Storing the file name afterwards lets WriteOutVAData write back to the same file.
               FinishModelChange(c);
               mVADataFile = fileName;
               return c;
            }
         }
         catch (Exception e) {
            // The partly filled change is dropped and the caller gets a fresh Change whose message
            // carries the exception text.
            return new Change(ChangeType.Data) { ErrorMsg = "Import from VA Failed: " + e.Message };
         }
         finally {
            // Runs on every exit, including the early return taken before the BinaryReader exists.
            stream?.Close();
         }
      }

      /// <summary>
      /// Sets the message on the change being built and returns it, so callers can write return
      /// fail(...) and keep any edits already recorded in that change.
      /// </summary>
      private static Change fail(String msg, Change c) {
         c.ErrorMsg = msg;
         return c;
      }

      /// <summary>
      /// Writes back only a subset of what ReadInVAData reads: version 8, the count and X/Y pairs
      /// of the foundation's outside boundary, and the minimum thickness. FileMode.Truncate needs
      /// the file to already exist. Any exception, including a missing file, returns false.
      /// </summary>
      public bool WriteOutVAData() {
         if (mVADataFile == null) {
            return true;
         }
         FileStream stream = null;
         try {
            stream = File.Open(mVADataFile, FileMode.Truncate);
            if (stream == null || !stream.CanWrite) {
               return false;
            }
            using (var output = new BinaryWriter(stream)) {
               output.Write(8);
               var foundation = mModel.Foundation.OutsideBoundary.ToList();
               output.Write(foundation.Count);
               for (var i = 1; i <= foundation.Count; i++) {
                  var X = foundation[i - 1].X;
                  var Y = foundation[i - 1].Y;
                  output.Write(X);
                  output.Write(Y);
               }
               output.Write(mModel.Foundation.MinimumThickness);
            }
            return true;
         }
         catch (Exception) {
            return false;
         }
         finally {
            stream?.Close();
         }
      }

      /// <summary>
      /// Reads an Int32 length and then that many bytes, decoded with the system default encoding.
      /// A length below 1 returns the text "Bad String" and reads no bytes, so the stream stays
      /// aligned with the next field.
      /// </summary>
      protected string readString(BinaryReader r) {
         var length = r.ReadInt32();
         if (length >= 1) {
            var bytes = r.ReadBytes(length);
            return System.Text.Encoding.Default.GetString(bytes);
         }
         else {
            return ("Bad String");
         }
      }

      /// <summary>
      /// Copies from the current selection. GenerateCopies also merges in selected model objects,
      /// so this and the clipboard path differ only in the loads they bring along.
      /// </summary>
      public Change GenerateCopiesFromSelected(IGenerateCopiesControl copyControl) {
         IEnumerable<BaseData> items = SelectedItems;
         return GenerateCopies(items, copyControl);
      }

      /// <summary>
      /// Copies from the clipboard snapshot taken by CopySelectedToClipBoard. Clipboard items
      /// removed since then are no longer in it, because UnRegisterObjects prunes them.
      /// </summary>
      public Change GenerateCopiesFromClipBoard(IGenerateCopiesControl copyControl) {
         return GenerateCopies(mClipBoard, copyControl);
      }

      /// <summary>
      /// Needs at least one selected load. The dialog gets an empty structure list, and a null
      /// CopyInformation (the dialog gave nothing back) returns an empty change with no error.
      /// </summary>
      public Change CopySelectedLoadsToOtherObjects(IGenerateCopiesControl copyControl) {
         var selectedLoads = SelectedLoads;
         if (!selectedLoads.Any()) {
            return new Change(ChangeType.Data) {ErrorMsg = "Please select some loads to copy."};
         }

         CopyInformation copyInformation = copyControl.CollectCopyInformation(Enumerable.Empty<StructureObject>(), selectedLoads, true);
         if (copyInformation != null) {
            return CopyLoadsToOtherObjects(selectedLoads, copyInformation);
         }

         return new Change(ChangeType.Data);
      }

      public Change CopySelectedLoadsToOtherCases(IGenerateCopiesControl copyControl) {
         var selectedLoads = SelectedLoads;
         if (!selectedLoads.Any()) {
            return new Change(ChangeType.Data) { ErrorMsg = "Please select some loads to copy." };
         }

         // Same flow as the object variant, but it passes false as the third argument and sends
         // the result to CopyLoadsToOtherCases.
         CopyInformation copyInformation = copyControl.CollectCopyInformation(Enumerable.Empty<StructureObject>(), selectedLoads, false);
         if (copyInformation != null) {
            return CopyLoadsToOtherCases(selectedLoads, copyInformation);
         }

         return new Change(ChangeType.Data);
      }

      /// <summary>
      /// Replaces the clipboard contents with the selected model objects followed by the selected
      /// loads.
      /// </summary>
      public void CopySelectedToClipBoard() {
         mClipBoard.Clear();
         mClipBoard.AddRange(SelectedModelObjects);
         mClipBoard.AddRange(SelectedLoads);
      }

      /// <summary>
      /// Splits the items into structure objects and loads, then chooses the kind of copy either
      /// from the copy dialog or directly.
      /// </summary>
      private Change GenerateCopies(IEnumerable<BaseData> items, IGenerateCopiesControl copyControl) {
         // Convert selected loads to structure/other loads based on what they are attached to
         var modelObjects = items
            .Select(i => i as StructureObject)
            .Where(i => i != null)
            .ToList();

         // Selected model objects not already listed are appended, so a copy from the clipboard
         // also carries whatever model objects are selected now.
         modelObjects.AddRange(SelectedModelObjects.Where(ob => ob != null && !modelObjects.Contains(ob)).ToList());

         var items2 = items.Select(i => i as Load).Where(i => i != null);

         var hasModelObjects = modelObjects.Any();
         var hasLoads = items2.Any();
         // Despite its name, this is true when at least one load belongs to a case other than the
         // active case.
         var hasLoadsOnActiveCase = false;
         if (hasLoads && copyControl.ActiveLoadCase != null) {
            hasLoadsOnActiveCase = items2.Any(l => !(l.Parent == copyControl.ActiveLoadCase));
         }

         CopyInformation copyInformation = null;
         // Model objects present: the dialog decides. Only loads, with some outside the active
         // case: they are copied into the active case with no dialog. Otherwise: the dialog
         // decides.
         if (hasModelObjects) {
            copyInformation = copyControl.CollectCopyInformation(modelObjects, items2, false);
         }
         else if (hasLoads) {
            if (hasLoadsOnActiveCase) {
               // We are going to copy loads to other cases
               var loadCasesToCopyTo = new List<LoadCase> { copyControl.ActiveLoadCase };
               // Builds the copy request directly, with empty object target lists and the active
               // case as the destination. A ServiceCase is also added to CopyToCases, the list
               // that CopyLoadsToOtherCases reads.
               copyInformation = new CopyInformation(copyControl, modelObjects, items2, new List<Pier>(), new List<Member>(), new List<Member>(), new List<Area>(), loadCasesToCopyTo, new List<NamedPoint>(), false) {
                  What = CopyInformation.WhatToCopy.LoadsToOtherCases,
               };
               if (copyControl.ActiveLoadCase is ServiceCase) {
                  copyInformation.CopyToCases().Add(copyControl.ActiveLoadCase as ServiceCase);
               }
            }
            else {
               copyInformation = copyControl.CollectCopyInformation(modelObjects, items2, false);
            }
         }

         if (copyInformation == null) {
            return new Change(ChangeType.Data);
         }

         // Each copy kind maps to one worker. Nothing, or any unknown kind, returns an empty
         // change.
         switch (copyInformation.What) {
            case CopyInformation.WhatToCopy.ModelOnly:
            case CopyInformation.WhatToCopy.ModelAndSelectedLoads:
            case CopyInformation.WhatToCopy.ModelAndAllRelatedLoads:
               return CopyModelAndLoads(modelObjects, items2, copyInformation);

            case CopyInformation.WhatToCopy.LoadsToOtherObjects:
               return CopyLoadsToOtherObjects(items2, copyInformation);

            case CopyInformation.WhatToCopy.LoadsToOtherCases:
               return CopyLoadsToOtherCases(items2, copyInformation);

            case CopyInformation.WhatToCopy.Nothing:
            default:
               return new Change(ChangeType.Data);
         }
      }

      /// <summary>
      /// Each load is duplicated and scaled by LoadMultiplier, leaving the source load untouched,
      /// then paired with the targets of its own kind. For example, a multiplier of 2 on a pier
      /// load with Fz = 10 places Fz = 20 on every target pier.
      /// </summary>
      private Change CopyLoadsToOtherObjects(IEnumerable<Load> loads, CopyInformation copyInformation) {
         Change c = StartLoadChange();
         var copier = new LoadToObjectCopier();

         foreach (var load in loads) {
            if (load is PierLoad) {
               var newLoad = new PierLoad(load as PierLoad);
               newLoad.Scale(copyInformation.LoadMultiplier);
               var loadCopySet = Tuple.Create(newLoad, copyInformation.CopyToPiers());
               copier.PierCopySets.Add(loadCopySet);
            }
            else if (load is MemberLoad) {
               var memberLoad = (load as MemberLoad);
               var newMemberLoad = new MemberLoad(memberLoad);
               newMemberLoad.Scale(copyInformation.LoadMultiplier);
               // Member loads choose grade beam or wall targets by the source of the member they
               // sit on. A member of any other source adds no copy set.
               if (memberLoad.Element.Source == MemberSource.GradeBeam) {
                  // Copy to grade beams
                  var members = new List<Member>();
                  foreach (var gb in copyInformation.CopyToGradeBeams()) {
                     members.Add(gb);
                  }

                  var loadCopySet = Tuple.Create(newMemberLoad, members);
                  copier.MemberCopySets.Add(loadCopySet);
               }
               else if (memberLoad.Element.Source == MemberSource.Wall) {
                  // Copy to walls.
                  var members = new List<Member>();
                  foreach (var wall in copyInformation.CopyToWalls()) {
                     members.Add(wall);
                  }

                  var loadCopySet = Tuple.Create(newMemberLoad, members);
                  copier.MemberCopySets.Add(loadCopySet);
               }
            }
            else if (load is AreaLoad) {
               var areaLoad = new AreaLoad(load as AreaLoad);
               areaLoad.Scale(copyInformation.LoadMultiplier);
               var loadCopySet = Tuple.Create(areaLoad, copyInformation.CopyToAreas());
               copier.AreaCopySets.Add(loadCopySet);
            }
         }

         // The load manager places all copy sets inside this one load change and reports whether
         // any copy landed on an existing load.
         mLoadManager.CopyLoadsToOtherObjects(copier, c, out bool superpositionOccurred);
         if (superpositionOccurred && wantSuperpositionMessage) {
            var dr = MessageBox.Show("Copied loads were superimposed on existing loads.  Do you want to continue seeing these messages?", Forms.Application.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (dr == MessageBoxResult.No) {
               wantSuperpositionMessage = false;
            }
         }

         FinishLoadChange(c);
         return c;
      }

      /// <summary>
      /// Duplicates and scales each pier, member and area load, then hands the whole list to the
      /// load manager with the target cases. Other load types are dropped.
      /// </summary>
      private Change CopyLoadsToOtherCases(IEnumerable<Load> loads, CopyInformation copyInformation) {
         Change c = StartLoadChange();
         var loadsToCopy = new List<Load>();
         foreach (var load in loads) {
            if (load is PierLoad) {
               var pLoad = new PierLoad(load as PierLoad);
               pLoad.Scale(copyInformation.LoadMultiplier);
               loadsToCopy.Add(pLoad);
            }
            else if (load is MemberLoad) {
               var mLoad = new MemberLoad(load as MemberLoad);
               mLoad.Scale(copyInformation.LoadMultiplier);
               loadsToCopy.Add(mLoad);
            }
            else if (load is AreaLoad) {
               var aLoad = new AreaLoad(load as AreaLoad);
               aLoad.Scale(copyInformation.LoadMultiplier);
               loadsToCopy.Add(aLoad);
            }
         }

         mLoadManager.CopyLoadsToOtherCases(loadsToCopy, copyInformation.CopyToCases(), c, out bool superpositionOccurred);
         if (superpositionOccurred && wantSuperpositionMessage) {
            var dr = MessageBox.Show("Copied loads were superimposed on existing loads.  Do you want to continue seeing these messages?", Forms.Application.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (dr == MessageBoxResult.No) {
               wantSuperpositionMessage = false;
            }
         }

         FinishLoadChange(c);
         return c;
      }

      /// <summary>
      /// Copies model objects first. The CopyMap pairs each source object with its new copy, so
      /// loads can follow. Loads are passed as they are, without the multiplier. Load copying runs
      /// only if the model copy set no error.
      /// </summary>
      private Change CopyModelAndLoads(IEnumerable<StructureObject> itemsToCopy, IEnumerable<Load> loadsToCopy, CopyInformation copyInformation) {
         Change c = StartModelChange();
         var copyMap = new CopyMap();
         mModel.GenerateCopies(itemsToCopy, copyInformation, c, ref copyMap);
         // All related loads means every load observing each copied pier, member or area, whether
         // or not it was selected.
         if (c.ErrorMsg == null && copyInformation.What == CopyInformation.WhatToCopy.ModelAndAllRelatedLoads) {
            var copier = new LoadToObjectCopier();
            foreach (var copyItem in copyMap.Piers) {
               var loads = FindRelatedLoads<Pier, PierLoad>(copyItem.Original);
               if (loads == null || loads.Count <= 0) {
                  continue;
               }
               var piers = new List<Pier>();
               piers.Add(copyItem.New);
               foreach (var pierLoad in loads) {
                  var loadCopySet = Tuple.Create(pierLoad, piers);
                  copier.PierCopySets.Add(loadCopySet);
               }
            }
            foreach (var copyItem in copyMap.Members) {
               var loads = FindRelatedLoads<Member, MemberLoad>(copyItem.Original);
               if (loads == null || loads.Count <= 0) {
                  continue;
               }
               var members = new List<Member>();
               members.Add(copyItem.New);
               foreach (var memberLoad in loads) {
                  var loadCopySet = Tuple.Create(memberLoad, members);
                  copier.MemberCopySets.Add(loadCopySet);
               }
            }
            foreach (var copyItem in copyMap.Areas) {
               var loads = FindRelatedLoads<Area, AreaLoad>(copyItem.Original);
               if (loads == null || loads.Count <= 0) {
                  continue;
               }
               var areas = new List<Area>();
               areas.Add(copyItem.New);
               foreach (var areaLoad in loads) {
                  var loadCopySet = Tuple.Create(areaLoad, areas);
                  copier.AreaCopySets.Add(loadCopySet);
               }
            }
            mLoadManager.CopyLoadsToOtherObjects(copier, c, out bool superpositionOccurred);
            if (superpositionOccurred && wantSuperpositionMessage) {
               var dr = MessageBox.Show("Copied loads were superimposed on existing loads.  Do you want to continue seeing these messages?", Forms.Application.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
               if (dr == MessageBoxResult.No) {
                  wantSuperpositionMessage = false;
               }
            }
         }
         else if (c.ErrorMsg == null && copyInformation.What == CopyInformation.WhatToCopy.ModelAndSelectedLoads) {
            var copier = new LoadToObjectCopier();
            foreach (var load in loadsToCopy) {
               if (load is PierLoad) {
                  var pLoad = load as PierLoad;
                  foreach (var copyItem in copyMap.Piers) {
                     if (copyItem.Original == pLoad.Element) {
                        var piers = new List<Pier>();
                        piers.Add(copyItem.New);
                        var loadCopySet = Tuple.Create(pLoad, piers);
                        copier.PierCopySets.Add(loadCopySet);
                     }
                  }
               }
               else if (load is MemberLoad) {
                  var mLoad = load as MemberLoad;
                  foreach (var copyItem in copyMap.Members) {
                     if (copyItem.Original == mLoad.Element) {
                        var members = new List<Member>();
                        members.Add(copyItem.New);
                        var loadCopySet = Tuple.Create(mLoad, members);
                        copier.MemberCopySets.Add(loadCopySet);
                     }
                  }
               }
               else if (load is AreaLoad) {
                  var aLoad = load as AreaLoad;
                  foreach (var copyItem in copyMap.Areas) {
                     if (copyItem.Original == aLoad.Area) {
                        var areas = new List<Area>();
                        areas.Add(copyItem.New);
                        var loadCopySet = Tuple.Create(aLoad, areas);
                        copier.AreaCopySets.Add(loadCopySet);
                     }
                  }
               }
            }
            mLoadManager.CopyLoadsToOtherObjects(copier, c, out bool superpositionOccurred);
            if (superpositionOccurred && wantSuperpositionMessage) {
               var dr = MessageBox.Show("Copied loads were superimposed on existing loads.  Do you want to continue seeing these messages?", Forms.Application.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
               if (dr == MessageBoxResult.No) {
                  wantSuperpositionMessage = false;
               }
            }
         }
         FinishModelChange(c);
         return c;
      }

      /// <summary>
      /// True when any object has at least one Load among its observers.
      /// </summary>
      private bool HaveAnyReferencedLoads(IEnumerable<StructureObject> objects) {
         return objects.Any(o => FindRelatedLoads<StructureObject, Load>(o).Any());
      }

      /// <summary>
      /// Related loads are found through the observer list: every observer of the object that is a
      /// TLoad. The result is an empty list when there are none.
      /// </summary>
      private List<TLoad> FindRelatedLoads<TModel, TLoad>(TModel modelObject) where TModel : StructureObject where TLoad : Load {
         return modelObject.GetObservers().Select(o => o as TLoad).Where(o => o != null).ToList();
      }

      /// <summary>
      /// Criteria is created first because both the model and the load manager are built from it.
      /// The change collects the criteria and whatever the load manager records, and
      /// RegisterNewObjects gives them IDs before the rest of the state is set up.
      /// </summary>
      public Project(Action<Change> analysisDoneMessenger) {
         mNextID = 0;
         mResults = new List<ResultCase>();
         mStabilty = new List<IStabilityItem>();
         Change c = new Change(ChangeType.Data);
         mCriteria = new Criteria();
         mModel = new Model(mCriteria);
         c.Add(mCriteria);
         mLoadManager = new LoadManager(mCriteria, c, false);
         RegisterNewObjects(c);
         mTaskDoneMessenger = analysisDoneMessenger;

         mDesignProject = new DesignProject(this, mCriteria);

         mAllSelectableObjectCache = null;
         mClipBoard = new List<BaseData>();
         mPipeLine = new DoublePipeline(this);
         mReportManager = new ReportManager(this);
         mStickeyNotes = new NoteCollection();

         mStabilityInfo = null;
         mMeshingInfo = null;
         mMemberMeshInfo = null;
         mLoadGenerationInfo = null;
         mAnalysisInfo = null;
         mDesignInfo = null;
         mColumnLines = new ColumnLines();
      }

      #region change management

      /// <summary>
      /// Runs only when the change has no error. It assigns IDs to additions, spreads modifications
      /// to observers, then deletes removals and their dependants. After Clean, the report manager
      /// sees the change. With an error, nothing is registered and reports are not notified.
      /// </summary>
      void FinishChange(Change change) {
         if (change.ErrorMsg == null) {
            RegisterNewObjects(change);
            RegisterModifications(change);
            UnRegisterObjects(change);

            change.Clean();
            mReportManager.OnChange(change);
         }
      }

      /// <summary>
      /// Pre-increments the counter so no ID is ever reused. A null change lets pipeline results
      /// register their IDs without being listed as user additions.
      /// </summary>
      public void RegisterNewObject(BaseData obj, Change? change) {
         obj.PrivateProjectSetID(++mNextID);
         mAllSelectableObjectCache = null;
         if (change != null) {
            change.Add(obj);
         }
      }

      /// <summary>
      /// Only objects still at ID -1 get a new ID. Objects that already carry one, such as those
      /// given an ID during RegisterModifications, keep it.
      /// </summary>
      private void RegisterNewObjects(Change change) {
         foreach (var obj in change.Added) {
            if (obj.ID == -1) {
               obj.PrivateProjectSetID(++mNextID);
            }
         }
         mAllSelectableObjectCache = null;
      }

      /// <summary>
      /// Each removed object notifies its observers, which report which of them must go, which
      /// changed and which are now broken. Only objects already in change.Removed notify; observers
      /// pulled in here are deleted without notifying their own observers.
      /// </summary>
      private void UnRegisterObjects(Change change) {
         var toRemove = new List<BaseData>();
         var toModify = new List<BaseData>();
         var broken = new List<BaseData>();
         foreach (var baseData in change.Removed) {
            toRemove.Add(baseData);
            var dataEventArgs = baseData.NotifyDelete();
            toRemove.AddRange(dataEventArgs.ObserversToRemove);
            toModify.AddRange(dataEventArgs.ModifiedObservers);
            broken.AddRange(dataEventArgs.BrokenObservers);
         }
         // Deletion takes priority: a deleted object is taken off the modified and broken lists,
         // so it is neither re-added nor reported as broken.
         foreach (var baseData in toRemove.Distinct()) {
            baseData.PrivateProjectDelete();
            change.Remove(baseData);
            toModify.Remove(baseData);
            broken.Remove(baseData);
         }

         foreach (var baseData in toModify.Distinct()) {
            // A modified observer with a negative ID has never been registered, so it is added
            // with a fresh ID instead of being marked modified.
            if (baseData.ID < 0) {
               baseData.PrivateProjectSetID(++mNextID);
               change.Add(baseData);
            }
            else {
               change.Modify(baseData);
            }
         }
         // A broken observer turns into an error only if none is set yet. The message is the first
         // broken object's IsValid text, or a generic one if that is null.
         if (broken.Any() && change.ErrorMsg == null) {
            change.ErrorMsg = broken[0].IsValid();
            Debugging.CheckCondition(change.ErrorMsg != null);
            if (change.ErrorMsg == null) {
               change.ErrorMsg = "Unable to perform operation";
            }
         }
         change.ElimiateDuplicates();
         mAllSelectableObjectCache = null;

         foreach (var item in change.Removed) {
            mClipBoard.Remove(item);
         }
      }

      /// <summary>
      /// Asks each modified object to notify its observers. Modified observers that already have an
      /// ID join the modified set, and ID -1 observers are registered as additions. Removals are
      /// only queued here; UnRegisterObjects, which runs next, deletes them.
      /// </summary>
      private void RegisterModifications(Change change) {
         var toRemove = new List<BaseData>();
         var toModify = new List<BaseData>();
         var broken = new List<BaseData>();
         foreach (var baseData in change.Modified) {
            var dataEventArgs = baseData.NotifyModify();
            toRemove.AddRange(dataEventArgs.ObserversToRemove);
            toModify.AddRange(dataEventArgs.ModifiedObservers);
            broken.AddRange(dataEventArgs.BrokenObservers);
         }
         change.ModifyRange(toModify.Where(i => i.ID > -1));
         foreach (var item in toModify.Where(i => i.ID == -1)) {
            item.PrivateProjectSetID(++mNextID);
            change.Add(item);
         }
         change.RemoveRange(toRemove);
         change.ElimiateDuplicates();
         // Any broken observer sets the error from the first one's IsValid text, falling back to a
         // generic message.
         if (broken.Count > 0) {
            change.ErrorMsg = broken[0].IsValid();
            Debugging.CheckCondition(change.ErrorMsg != null);
            if (change.ErrorMsg == null) {
               change.ErrorMsg = "Unable to perform operation";
            }
         }
         mAllSelectableObjectCache = null;
      }

      /// <summary>
      /// Model edits invalidate from the mesh level down, so every result is deleted before the
      /// edit is recorded.
      /// </summary>
      private Change StartModelChange() {
         var c = new Change(ChangeType.Data);
         InvalidateMesh(c);
         return c;
      }

      /// <summary>
      /// Load edits keep the mesh and member mesh, and delete stability, generated loads, analysis
      /// and design results.
      /// </summary>
      private Change StartLoadChange() {
         var c = new Change(ChangeType.Data);
         InvalidateLoads(c);
         return c;
      }

      /// <summary>
      /// Design edits delete only design results. The change is flagged as a design change.
      /// </summary>
      private Change StartDesignChange() {
         var c = new Change(ChangeType.Data);
         c.IsDesignChange = true;
         InvalidateDesign(c);
         return c;
      }

      /// <summary>
      /// Criteria changes invalidate at the same level as model edits, since criteria feed every
      /// pipeline stage.
      /// </summary>
      private CriteriaChange StartCriteriaChange() {
         var c = new CriteriaChange();
         InvalidateMesh(c);
         return c;
      }

      /// <summary>
      /// Cleans up what a model edit leaves behind before the change is finalized. Area loads are
      /// regenerated when areas or vertices change. Piers, piles, walls, grade beams and nodes
      /// outside every remaining area are removed. So are nodes left without members and area loads
      /// whose area is gone. Afterwards the foundation is reset if needed and the pipeline restarts
      /// at the model.
      /// </summary>
      private void FinishModelChange(Change change) {
         bool partnerChangesMember = false;

         if (change.HasError == false) {
            var items = change.Added.ToList();
            items.AddRange(change.Modified.ToList());
            items.AddRange(change.Removed.ToList());
            
            
            // Any touched area or vertex can change the shape under every area load, so all area
            // loads, not only those in the change, have their geometry reset and are marked
            // modified.
            if (items.Any(item => item is Area || item is Vertex)) {
               //here we probably modified areas and/or vertices so any area loads depending on them must be regenerated.
               partnerChangesMember = true;
               foreach (var item in Loads.OfType<AreaLoad>()) {
                  item.ResetGeometry();
                  item.SetCalculatorDelegate(mModel.AreaLoadGeometryGenerator);
                  change.Modify(item);
               }

            }

            // Changed column lines count as an area-level change only while at least one area
            // exists.
            if (items.Any(item => item is ColumnLines) && Areas.Count() > 0) {
               partnerChangesMember = true;
            }

            // Remove areas from consideration that had been removed
            var scrubbedAreas = new List<Area>(Areas);
            // Builds the set of areas as they will be after the change: current areas minus those
            // removed or modified, matched by ID, plus the added ones and the modified ones from
            // the change.
            scrubbedAreas.RemoveAll(ar => change.Removed.Any(rm => rm.ID == ar.ID));
            scrubbedAreas.RemoveAll(ar => change.Modified.Any(rm => rm.ID == ar.ID));
            scrubbedAreas.AddRange(change.Added.OfType<Area>());
            scrubbedAreas.AddRange(change.Modified.OfType<Area>());

            if (partnerChangesMember) {
               // Asks each removed object which observers would be removed with it, and drops any
               // such areas from the set so objects on them are cleaned up too.
               foreach (var item in change.Removed) {
                  var observers = item.NotifyDelete();
                  foreach (var observer in observers.ObserversToRemove.Where(ob => ob is Area)) {
                     scrubbedAreas.Remove(observer as Area);
                  }
               }
            }

            var items2 = new List<BaseData>();

            // Delete any piers or piles that are not on an area.
            // But handle the case that the corner was deleted.
            foreach (var pier in Piers) {
               if (!scrubbedAreas.Any(ar => ar.HitTest(pier) == ETAreaHit.AREA_HIT) &&
                     !change.Removed.Contains(pier)) {
                  items2.Add(pier);
               }
            }
            foreach (var pile in Piles) {
               if (!scrubbedAreas.Any(ar => ar.HitTest(pile) == ETAreaHit.AREA_HIT) &&
                     !change.Removed.Contains(pile)) {
                  items2.Add(pile);
               }
            }

            // A wall or grade beam is removed when either endpoint lies outside every remaining
            // area; both ends must hit an area to survive.
            foreach (var wall in Walls) {
               if (!scrubbedAreas.Any(ar => ar.HitTest(wall.StartPoint) == ETAreaHit.AREA_HIT) ||
                  !scrubbedAreas.Any(ar => ar.HitTest(wall.EndPoint) == ETAreaHit.AREA_HIT)) {
                  if (!change.Removed.Contains(wall)) {
                     items2.Add(wall);
                  }
               }
            }

            foreach (var gb in GradeBeams) {
               if (!scrubbedAreas.Any(ar => ar.HitTest(gb.StartPoint) == ETAreaHit.AREA_HIT) ||
                  !scrubbedAreas.Any(ar => ar.HitTest(gb.EndPoint) == ETAreaHit.AREA_HIT)) {
                  if (!change.Removed.Contains(gb)) {
                     items2.Add(gb);
                  }
               }
            }
            // Free model nodes outside every remaining area are queued for removal as well.
            foreach (var node in mModel.Nodes) {
               if (!scrubbedAreas.Any(ar => ar.HitTest(node) == ETAreaHit.AREA_HIT)) {
                  if (!change.Removed.Contains(node)) {
                     items2.Add(node);
                  }
               }
            }

            // Delete any nodes left without members.
            foreach (var member1 in change.Removed.OfType<Member>()) {
               if (member1 is CompoundWall) { continue; }
               // Unsubscribing first means the removed member no longer counts as an observer, so
               // its nodes show up as memberless in the scan below. Compound walls are skipped.
               member1.UnSubscribeNodes();
               foreach (var node in mModel.Nodes) {
                  if (node.GetObservers().Where(ob => ob is Member).Count() == 0) {
                     if (!items2.Contains(node)) {
                        items2.Add(node);
                     }
                  }
               }
            }

            // delete any area loads that do not overhang areas
            foreach (var item in Loads.OfType<AreaLoad>()) {
               // Full-boundary and full-foundation loads are removed together with their area.
               // Other area loads are removed once their full area overlaps no remaining area
               // outline.
               if ((item.IsFullBoundaryLoad || item.IsFullFoundationLoad) && change.Removed.Contains(item.Area)) {
                  items2.Add(item);
                  continue;
               }
               if ((!item.IsFullBoundaryLoad && !item.IsFullFoundationLoad) && item.FullArea != null && !scrubbedAreas.Any(a => a.OutsideBoundary.Overlaps(item.FullArea.Boundary))) {
                  items2.Add(item);
               }
            }
            if (items2.Count() > 0) change.RemoveRange(items2);

            // Vertex cleanup and new design objects are recorded in the same change before
            // FinishChange, so they get IDs and notifications in the same pass.
            IXRARIX.Data.TwoD.Utilities.CleanUpVerts(change, mModel.Areas, mModel.Vertices);
            mDesignProject.AddDesignObjects(mModel, change);
         }

         FinishChange(change);

         // Only when an area-level change happened is the foundation reset, marked modified once
         // and its move validated. The pipeline restarts at the model only if every step
         // succeeded.
         if (!change.HasError) {
            if (partnerChangesMember) {
               // need to update foundation load..
               mModel.ResetFoundation();
               if (!change.Modified.Contains(mModel.Foundation)) {
                  change.Modify(mModel.Foundation);
               }
               if (!change.HasError) {
                  mModel.ValidateMove(change);
               }
            }
            if (!change.HasError) {
               StartAtModel(change);
            }
         }
      }

      /// <summary>
      /// Any area load touched by the change, added, modified or removed, gets its geometry reset
      /// and is bound to the model's geometry generator before the change is finished.
      /// </summary>
      private void FinishLoadChange(Change change) {
         if (change.HasError == false) {
            var items = change.Added.ToList();
            items.AddRange(change.Modified.ToList());
            items.AddRange(change.Removed.ToList());
            if (items.Any(item => item is AreaLoad)) {
               //here we probably modified area loads, so their geometry must be regenerated.
               foreach (var item in items.OfType<AreaLoad>()) {
                  item.ResetGeometry();
                  item.SetCalculatorDelegate(mModel.AreaLoadGeometryGenerator);
                  change.Modify(item);
               }
            }
         }
         FinishChange(change);
         if (!change.HasError) {
            StartAtLoads(change);
         }
      }

      /// <summary>
      /// Design edits need no cleanup, so the change is finished and the pipeline restarts at
      /// design when no error was set.
      /// </summary>
      private void FinishDesignChange(Change change) {
         FinishChange(change);
         if (!change.HasError) {
            StartAtDesign(change);
         }
      }

      /// <summary>
      /// The load manager reacts to the new criteria first, so its own follow-up edits are part of
      /// the change that FinishChange then registers. Success restarts the pipeline at the model.
      /// </summary>
      private Change FinishCriteriaChange(CriteriaChange change) {
         mLoadManager.OnCriteriaModified(change);
         FinishChange(change);
         if (!change.HasError) {
            StartAtModel(change);
         }

         return change;
      }
      #endregion

      #region Metaprogramming

      /// <summary>
      /// Lists pile, pier and vertex positions, the centres of compound walls, and two points for
      /// each grade beam and wall. For a wall named W1 those two points are "W1 Start" and "W1
      /// End". Each point carries its object's selection state.
      /// </summary>
      public IReadOnlyList<NamedPoint> GetNamedPoints() {
         return Piles.Select(ps => new NamedPoint(ps.Name, ps.X, ps.Y, ps.IsSelected))
            .Concat(Piers.Select(pt => new NamedPoint(pt.Name, pt.X, pt.Y, pt.IsSelected)))
            .Concat(Vertices.Select(pt => new NamedPoint(pt.Name, pt.X, pt.Y, pt.IsSelected)))
            .Concat(CompoundWalls.Select(cw => new NamedPoint(cw.Name, cw.Center.X, cw.Center.Y, cw.IsSelected)))
            .Concat((GradeBeams.Concat(Walls)).SelectMany(ls => new NamedPoint[] {
               new NamedPoint(ls.Name + " Start", ls.Node1.X, ls.Node1.Y, ls.IsSelected),
               new NamedPoint(ls.Name + " End", ls.Node2.X, ls.Node2.Y, ls.IsSelected)
            })).ToList();
      }

      #endregion

      #region Model changes

      /// <summary>
      /// Like every model edit below, this places the Model call between StartModelChange and
      /// FinishModelChange. The caller gets that change, whose ErrorMsg is null on success.
      /// </summary>
      public Change ImportDxf(string filePath, IDXFImportControl control) {
         var c = StartModelChange();
         mModel.ImportDxf(filePath, control, c);
         FinishModelChange(c);
         return c;
      }

      /// <summary>
      /// Export reads the model only, so it does not go through a change and leaves the pipeline
      /// running.
      /// </summary>
      public bool ExportDxf(string filePath, IDXFExportControl control) {
         return mModel.ExportDxf(filePath, control);
      }

      public Change MoveMembers(IReadOnlyList<MemberMove> moves) {
         var c = StartModelChange();
         mModel.MoveMembers(moves, c);
         FinishModelChange(c);
         return c;
      }

      public Change AddGradeBeam(IPoint3D p1, IPoint3D p2) {
         var c = StartModelChange();
         mModel.AddGradeBeam(p1, p2, null, c);
         FinishModelChange(c);
         return c;
      }

      public Change ModifyGradeBeams(ModificationSet<Member> gradeBeams) {
         var c = StartModelChange();
         mModel.ModifyGradeBeams(gradeBeams, c);
         FinishModelChange(c);
         return c;
      }

      public Change AddWall(IPoint3D p1, IPoint3D p2) {
         var c = StartModelChange();
         mModel.AddWall(p1, p2, null, c);
         FinishModelChange(c);
         return c;
      }

      public Change ModifyWalls(ModificationSet<Member> walls) {
         Change c = StartModelChange();
         mModel.ModifyWalls(walls, c);
         FinishModelChange(c);
         return c;
      }

      public Change AddPile(IPoint3D p1) {
         var c = StartModelChange();
         mModel.AddPile(p1, c);
         FinishModelChange(c);
         return c;
      }

      public Change ModifyPiles(ModificationSet<Pile> piles) {
         Change c = StartModelChange();
         mModel.ModifyPiles(piles, c);
         FinishModelChange(c);
         return c;
      }

      public Change AddPier(IPoint3D p1) {
         Change c = StartModelChange();
         mModel.AddPier(p1, c);
         FinishModelChange(c);
         return c;
      }

      public Change ModifyPiers(ModificationSet<Pier> piers) {
         Change c = StartModelChange();
         mModel.ModifyPiers(piers, c);
         FinishModelChange(c);
         return c;
      }

      public Change AddArea(IEnumerable<IPoint3D> nodes) {
         var c = StartModelChange();
         mModel.AddArea(nodes, c);
         FinishModelChange(c);
         return c;
      }

      public Change ModifyArea(Area original, Area template) {
         var c = StartModelChange();
         mModel.ModifyArea(original, template, c);
         FinishModelChange(c);
         return c;
      }

      public Change ModifyAreas(ModificationSet<Area> areas) {
         var c = StartModelChange();
         mModel.ModifyAreas(areas, c);
         FinishModelChange(c);
         return c;
      }

      public Change MergeAreas() {
         var c = StartModelChange();
         mModel.MergeAreas(c);
         FinishModelChange(c);
         return c;
      }

      public Change AddRectangleBoundary(IPoint3D center, double width, double height) {
         Change c = StartModelChange();
         mModel.AddRectangleBoundary(center, width, height, c);
         FinishModelChange(c);
         return c;
      }

      public Change AddCircleBoundary(IPoint3D center, double radius) {
         Change c = StartModelChange();
         mModel.AddCircleBoundary(center, radius, c);
         FinishModelChange(c);
         return c;
      }

      public Change AddEqualSidePolygonBoundary(IPoint3D center, double radius, int sides, double angle) {
         var c = StartModelChange();
         mModel.AddEqualSidePolygonBoundary(center, radius, sides, angle, c);
         FinishModelChange(c);
         return c;
      }

      /// <summary>
      /// True only when at least one area is not a hole and every such area uses one layer of slab
      /// reinforcement. A model with only holes gives false.
      /// </summary>
      public bool UseOneLayer {
         get {
            var nonHolePiers = Areas.Where(a => !a.IsHole);
            return nonHolePiers.Any() && nonHolePiers.All(a => a.SlabReinforcement.UseOneLayer);
         }
      }

      public Change AddCompoundWall(IPoint3D p1, double radius) {
         var c = StartModelChange();
         mModel.AddCompoundWall(p1, radius, c);
         FinishModelChange(c);
         return c;
      }

      public Change AddCompoundWall(IPoint3D p1, double width, double height) {
         var c = StartModelChange();
         mModel.AddCompoundWall(p1, width, height, c);
         FinishModelChange(c);
         return c;
      }

      public Change ModifyCompoundWalls(ModificationSet<CompoundWall> walls) {
         var c = StartModelChange();
         mModel.ModifyCompoundWalls(walls, c);
         FinishModelChange(c);
         return c;
      }

      public Change ModifyVertices(ModificationSet<Vertex> verts) {
         var c = StartModelChange();
         mModel.ModifyVertices(verts, c);
         FinishModelChange(c);
         return c;
      }

      #endregion

      #region Model

      /// <summary>
      /// The structure collections below pass straight through to the model, so they always reflect
      /// its current contents without copying.
      /// </summary>
      public IReadOnlyList<Member> GradeBeams {
         get { return mModel.GradeBeams; }
      }

      public IReadOnlyList<Member> Walls {
         get { return mModel.Walls; }
      }

      public IReadOnlyList<CompoundWall> CompoundWalls {
         get { return mModel.CompoundWalls; }
      }

      public Member NextGradeBeamTemplate {
         get { return mModel.NextGradeBeamTemplate; }
      }

      public Member NextWallTemplate {
         get { return mModel.NextWallTemplate; }
      }

      public CompoundWall NextCompoundWallTemplate {
         get { return mModel.NextCompoundWallTemplate; }
      }

      public IEnumerable<Pile> Piles {
         get { return mModel.Piles; }
      }

      public IReadOnlyList<Pier> Piers {
         get { return mModel.Piers; }
      }

      public IEnumerable<Plate> AllPlates {
         get { return mModel.Plates; }
      }

      public IReadOnlyList<Area> Areas {
         get { return mModel.Areas; }
      }

      public Area NextAreaTemplate {
         get { return mModel.NextAreaTemplate; }
      }

      public IReadOnlyList<Vertex> Vertices {
         get { return mModel.Vertices; }
      }

      /// <summary>
      /// Created on first read if missing, with empty point and line lists.
      /// </summary>
      public ColumnLines ColumnLines {
         get {
            if (mColumnLines == null) {
               mColumnLines = new ColumnLines(new List<IPoint3D>(), new List<IPoint3D>(), new List<ILine3D>());
            }
            return mColumnLines;
         }
      }

      /// <summary>
      /// Rebuilds the grid lines from area corners (the vertices), from nodes that have at least
      /// one element, from piers and piles, and from the grade beams.
      /// </summary>
      public void UpdateColumnLines() {
         var corners = new List<IPoint3D>();
         corners.AddRange(Vertices);
         var others = new List<IPoint3D>();
         others.AddRange(mModel.Nodes.Where(n => mModel.ElementsAt(n) > 0));
         others.AddRange(Piers);
         others.AddRange(Piles);
         ColumnLines.UpdateGridLines(corners, others, GradeBeams);
      }
      #endregion

      #region Load Functions
      #region Queries

      public IReadonlyLoadManager LoadManager => mLoadManager;

      public String NextCaseName<T>() where T : BaseData {
         return mLoadManager.NextCaseName<T>();
      }

      #endregion

      #region Load Manager Functions

      /// <summary>
      /// Asserts that the load's element is in the model; area loads are exempt from that check. A
      /// null case is passed on to the load manager as it is.
      /// </summary>
      public Change AddLoad<T>(T load, LoadCase? sc) where T : Load, new() {
         //most of this added to support copy loads
         Debugging.AssertCondition(load is AreaLoad || (mModel.Contains(load.DataElement)), "can't add load to an object that isn't in the model");
         var c = StartLoadChange();
         mLoadManager.AddLoad(load, sc, c);
         FinishLoadChange(c);
         return c;
      }

      public Change AddLoads<T>(IEnumerable<T> loads, LoadCase? sc) where T : Load, new() {
         var c = StartLoadChange();
         mLoadManager.AddLoads(loads, sc, c);
         FinishLoadChange(c);
         return c;
      }

      public Change ModifyLoads<T>(ModificationSet<T> loads) where T : Load, new() {
         var c = StartLoadChange();
         mLoadManager.ModifyLoads(loads, c);
         FinishLoadChange(c);
         return c;
      }

      /// <summary>
      /// The model's area-load geometry generator is passed in, so a full boundary load created
      /// here can compute its geometry.
      /// </summary>
      public Change SetFullBoundaryLoad(ServiceCase serviceCase, bool hasFullLoad, double pressure, double mx, double my) {
         Change c = StartLoadChange();
         mLoadManager.SetFullBoundaryLoad(serviceCase, hasFullLoad, pressure, mx, my, mModel.AreaLoadGeometryGenerator, c);
         FinishLoadChange(c);
         return c;
      }

      /// <summary>
      /// Every load-manager edit below follows the same load-change bracket, so results from
      /// stability onward are deleted and the pipeline restarts at loads.
      /// </summary>
      public Change ModifyActiveBldgCodes(IEnumerable<string> toEnable, IEnumerable<string> toDisable) {
         var c = StartLoadChange();
         mLoadManager.ModifyActiveBldgCodes(toEnable, toDisable, c);
         FinishLoadChange(c);
         return c;
      }

      public Change AddServiceCase(ServiceCase newCase) {
         var c = StartLoadChange();
         mLoadManager.Add(newCase, c);
         FinishLoadChange(c);
         return c;
      }

      public Change RemoveServiceCase(ServiceCase toRemove) {
         var c = StartLoadChange();
         mLoadManager.Remove(toRemove, c);
         FinishLoadChange(c);
         return c;
      }

      public Change RemoveServiceCases(IEnumerable<ServiceCase> toRemove) {
         var c = StartLoadChange();
         mLoadManager.Remove(toRemove, c);
         FinishLoadChange(c);
         return c;
      }

      public Change ModifyServiceCase(ServiceCase original, ServiceCase template) {
         var c = StartLoadChange();
         mLoadManager.Modify(original, template, c);
         FinishLoadChange(c);
         return c;
      }
      public Change AddCustomCombinations(List<List<Tuple<String, ServiceCase, double>>> combinations) {
         var c = StartLoadChange();
         mLoadManager.Add(combinations, c);
         FinishLoadChange(c);
         return c;
      }

      public Change AddCustomCombination(FactoredCombination toAdd) {
         var c = StartLoadChange();
         mLoadManager.AddCustomCombination(toAdd, c);
         FinishLoadChange(c);
         return c;
      }

      public Change ConvertCasesToCustom(IEnumerable<FactoredCombination> cases) {
         var c = StartLoadChange();
         mLoadManager.ConvertToCustom(cases, c);
         FinishLoadChange(c);
         return c;
      }

      public Change ModifyCustomCombinations(ModificationSet<FactoredCombination> cases) {
         var c = StartLoadChange();
         mLoadManager.Modify(cases, c);
         FinishLoadChange(c);
         return c;
      }
      public Change DeleteCustomCombinations(IEnumerable<FactoredCombination> cases) {
         var c = StartLoadChange();
         mLoadManager.Delete(cases, c);
         FinishLoadChange(c);
         return c;
      }

      /// <summary>
      /// Opening the editor runs a full load change, so results from load generation onward are
      /// deleted and the pipeline restarts at loads even if nothing is edited.
      /// </summary>
      public Change ShowCombinationEditor() {
         var c = StartLoadChange();
         mLoadManager.ShowCombinationEditor(c);
         FinishLoadChange(c);
         return c;
      }

      public IEnumerable<Load> Loads => mLoadManager.AllLoads;

      public IReadOnlyList<ServiceCase> ServiceCases => mLoadManager.ServiceCases;

      #endregion

      #endregion

      #region Criteria

      public Criteria Criteria => mCriteria;

      /// <summary>
      /// Validates the template before touching anything. On success the differences are recorded
      /// in the change and then copied into the live Criteria object, which stays the same
      /// instance. The change is always finished, so a validation error is returned through it.
      /// </summary>
      public Change ModifyCriteria(Criteria original, Criteria template) {
         Debugging.AssertObject(original, "original sent to ModifyCriteria");
         Debugging.AssertObject(template, "template sent to ModifyCriteria");
         CriteriaChange c = StartCriteriaChange();

         c.ErrorMsg = template.IsValid();
         if (c.ErrorMsg == null) {
            c.Compare(original, template);
            original.PrivateProjectAssignment(template);
            c.Modify(original);
         }

         return FinishCriteriaChange(c);
      }

      #endregion

      #region Model Wide Functions

      #region Queries and Path Functions
      #region Queries

      public IReadonlyModel Model => mModel;

      #endregion
      #region material

      public Change ChangeMaterial(Concrete newMaterial) {
         Change c = StartModelChange();
         mModel.ChangeMaterial(newMaterial, c);
         FinishModelChange(c);
         return c;
      }

      #endregion

      #region Delete
      #region UI

      /// <summary>
      /// Deletes selected structure objects, loads and sticky notes that the visibility filter
      /// passes. A selected grid line is handled in both branches, so it can be deleted even with
      /// nothing else selected.
      /// </summary>
      public Change DeleteSelected(Func<BaseData, Boolean> isVisible) {
         IEnumerable<BaseData> toDelete = AllSelectableObjects.Where(obj => obj.IsSelected && ((obj is StructureObject) || (obj is Load) || (obj is StickeyNote)) && isVisible(obj)).ToList();
         if (toDelete.Count() == 0) {
            Change c = new Change(ChangeType.Data);
            DeleteColumnLine(c);
            return c;
         }
         else {
            var theChange = Delete(toDelete);
            //Since a grid line could have been selected too.
            DeleteColumnLine(theChange);
            return theChange;
         }
      }

      /// <summary>
      /// Acts only on the first selected ColumnLines object, and only when its selected grid line
      /// was changed by the user. A copy without that line replaces the current set through
      /// ReplaceColumnLines.
      /// </summary>
      private void DeleteColumnLine(Change change) {
         var columnLines = AllSelectableObjects.Where(obj => obj is ColumnLines && obj.IsSelected);
         if (columnLines.Any()) {
            var c = (ColumnLines)columnLines.ElementAt(0);
            if (c.SelectedGridLine != null && c.SelectedGridLine.UserModified) {
               var template = new ColumnLines(c);
               template.DeleteSelectedGridLine();
               ReplaceColumnLines(template, change);
            }
         }
      }

      /// <summary>
      /// Only queues the removals. The cascade to observers, orphan cleanup and ID handling happen
      /// in FinishModelChange.
      /// </summary>
      public Change Delete(IEnumerable<BaseData> toRemove) {
         Change c = StartModelChange();
         foreach (var item in toRemove) {
            c.Remove(item);
         }
         FinishModelChange(c);
         return c;
      }

      #endregion
      #endregion
      #region Model

      public Change RenameModel(RenameData renamer) {
         Change c = StartModelChange();
         mModel.RenameModel(renamer, c);
         FinishModelChange(c);
         return c;
      }

      /// <summary>
      /// The model reports how far it actually moved, and loads are shifted by the same dx and dy,
      /// either only the selected ones or all of them.
      /// </summary>
      public Change MoveModel(double x, double y, StructureObject.MoveMethod method) {
         Change c = StartModelChange();
         mModel.MoveModel(x, y, method, c, out double dx, out double dy);
         mLoadManager.Move(method == StructureObject.MoveMethod.Selected, dx, dy, c);
         FinishModelChange(c);
         return c;
      }

      /// <summary>
      /// Loads are rotated about the same point and angle as the model, honouring the same
      /// selection flag.
      /// </summary>
      public Change RotateModel(IPoint3D aboutPoint, double angle, bool onlySelection) {
         Change c = StartModelChange();
         mModel.RotateModel(aboutPoint, angle, onlySelection, c);
         mLoadManager.Rotate(aboutPoint, angle, onlySelection, c);
         FinishModelChange(c);
         return c;
      }

      #region Column Lines

      /// <summary>
      /// The column lines object is marked modified explicitly so the change reports it.
      /// TrySelectNew is cleared after finishing.
      /// </summary>
      public Change MoveColumnLine(ColumnLineXY columnLine, IPoint3D toPoint) {
         var c = StartModelChange();
         mModel.MoveGridLine(columnLine, toPoint, c);

         c.Modify(mColumnLines);

         FinishModelChange(c);
         // never try to select a grid line..
         c.TrySelectNew = false;
         return c;
      }

      public Change AddColumnLine(ColumnLineXY columnLine) {
         return AddColumnLines(columnLine.SequenceOne());
      }

      /// <summary>
      /// The error comes from the first line's IsValid result, checked against the existing grid
      /// lines; an empty sequence gives null. A line in the X direction is placed at its Y, and a
      /// line in the Y direction at its X.
      /// </summary>
      public Change AddColumnLines(IEnumerable<ColumnLineXY> columnLines) {
         var c = StartModelChange();
         c.ErrorMsg = columnLines.Select(cl => cl.IsValid(mColumnLines.GridLines)).FirstOrDefault();

         if (c.ErrorMsg == null) {
            foreach (var columnLine in columnLines) {
               var pos = columnLine.Direction == ColumnLineXY.ETGridLineXYDir.X ? columnLine.Y : columnLine.X;
               mColumnLines.AddGridLineAt(pos, columnLine.Direction, columnLine.Label);
            }
         }
         c.Modify(mColumnLines);
         FinishModelChange(c);
         return c;
      }

      /// <summary>
      /// A label change marks the line as user-modified. A Y-direction line moves when its X
      /// differs from the template, an X-direction line when its Y differs. Check then sets the
      /// error message, replacing any earlier one.
      /// </summary>
      public Change ModifyColumnLine(ColumnLineXY columnLine, ColumnLineXY template) {
         var c = StartModelChange();
         if (columnLine.Label != template.Label) {
            columnLine.UserModified = true;
            columnLine.Label = template.Label;
         }
         double dx = 0;
         double dy = 0;
         if (columnLine.Direction == ColumnLineXY.ETGridLineXYDir.Y) {
            dx = columnLine.X - template.X;
         }
         else {
            dy = columnLine.Y - template.Y;
         }
         if (DoubleUtility.NotZero(dx) || DoubleUtility.NotZero(dy)) {
            //This must change the start Pos, endPos, label.  It will handle moving any columns on the grid line
            //all by the move etc.
            mModel.MoveGridLine(columnLine, template.StartPos, c);
         }
         c.Modify(mColumnLines);
         c.ErrorMsg = mColumnLines.Check();
         FinishModelChange(c);
         return c;
      }

      /// <summary>
      /// Swaps in the template as the live column lines and finishes the caller's change. The
      /// caller's Start call already ran, so this does not invalidate results again.
      /// </summary>
      public void ReplaceColumnLines(ColumnLines template, Change change) {
         change.Remove(mColumnLines);
         mColumnLines = template;
         FinishModelChange(change);
      }

      public Change InsertVertex(Vertex v1, Vertex v2) {
         Change c = StartModelChange();
         mModel.InsertVertex(v1, v2, c);
         FinishModelChange(c);
         return c;
      }

      /// <summary>
      /// Rebuilt in a fixed order: model objects, loads, analysis results, design objects, sticky
      /// notes, then the column lines object. Clearing the result cache first makes the results
      /// part fresh as well.
      /// </summary>
      public IEnumerable<BaseData> AllSelectableObjects {
         get {
            if (mAllSelectableObjectCache == null) {
               mAllSelectableResultObjectCache = null;
               mAllSelectableObjectCache = new List<BaseData>();
               mAllSelectableObjectCache.AddRange(mModel.AllSelectableObjects);
               mLoadManager.AddAllSelectableObjects(mAllSelectableObjectCache);
               mAllSelectableObjectCache.AddRange(AllSelectableResultObjects);
               mAllSelectableObjectCache.AddRange(mDesignProject.AllSelectableObjects);
               mAllSelectableObjectCache.AddRange(mStickeyNotes);
               mAllSelectableObjectCache.Add(mColumnLines);
            }

            return mAllSelectableObjectCache;
         }
      }

      public IEnumerable<StructureObject> AllSelectableModelObjects => mModel.AllSelectableObjects;

      /// <summary>
      /// Gathers member, plate, pile and pier results from every result case.
      /// </summary>
      public IEnumerable<Result> AllSelectableResultObjects {
         get {
            if (mAllSelectableResultObjectCache == null) {
               mAllSelectableResultObjectCache = new List<Result>();
               mAllSelectableResultObjectCache.AddRange(mResults.SelectMany(r => r.MemberResults));
               mAllSelectableResultObjectCache.AddRange(mResults.SelectMany(r => r.PlateResults));
               mAllSelectableResultObjectCache.AddRange(mResults.SelectMany(r => r.PileResults));
               mAllSelectableResultObjectCache.AddRange(mResults.SelectMany(r => r.PierResults));
            }

            return mAllSelectableResultObjectCache;
         }
      }

      /// <summary>
      /// Selection is worked out over the full cached list, including results, notes and column
      /// lines.
      /// </summary>
      public IEnumerable<BaseData> SelectedItems => Selection.SelectedItems(AllSelectableObjects);

      public bool SelectedItemsAreInAPlane {
         get {
            Plane3D ignore;
            return mModel.SelectedItemsAreInAPlane(out ignore);
         }
      }

      public IEnumerable<Load> SelectedLoads => mLoadManager.SelectedLoads;

      /// <summary>
      /// ToList takes a snapshot, so later selection changes do not alter a list already handed
      /// out.
      /// </summary>
      public IEnumerable<StructureObject> SelectedModelObjects => AllSelectableModelObjects.Where(o => o.IsSelected).ToList();

      public IEnumerable<Result> SelectedResultObjects => AllSelectableResultObjects.Where(o => o.IsSelected).ToList();

      public bool HaveSelection => SelectedItems.Any();

      #endregion

      #region selection, this stuff goes to a SelectionClass

      /// <summary>
      /// Selection changes skip FinishChange, so no IDs are assigned and the pipeline is not
      /// restarted; the resulting change only goes to the report manager.
      /// </summary>
      public Change UnselectAllData() {
         return Selection.UnselectAllData(AllSelectableObjects).Tee(FinishSelectionChange);
      }

      public Change InvertSelection() {
         return Selection.InvertSelection(AllSelectableObjects).Tee(FinishSelectionChange);
      }

      public Change ChangeSelection(BaseData item, bool isCtrlKeyDown, bool isShiftKeyDown) {
         return Selection.ChangeSelection(AllSelectableObjects, item, isCtrlKeyDown, isShiftKeyDown).Tee(FinishSelectionChange);
      }

      public Change ChangeSelection(IEnumerable<BaseData> itemList, bool isCtrlKeyDown) {
         return Selection.ChangeSelection(AllSelectableObjects, itemList, isCtrlKeyDown).Tee(FinishSelectionChange);
      }

      private void FinishSelectionChange(Change c) {
         mReportManager.OnChange(c);
      }

      #endregion
      #endregion

      #region Persistance
      #region write

      /// <summary>
      /// The order of sections must match Read exactly. The same version stamp is written before
      /// and after the sections so Read can check the end of the block.
      /// </summary>
      public void Write(BinaryWriter stream) {
         var sw_version = 20171003;
         stream.Write(sw_version);
         stream.Write(mNextID);
         mCriteria.Write(stream);
         mModel.Write(stream);
         mLoadManager.Write(stream);
         mDesignProject.Write(stream);
         mReportManager.Write(stream);
         mStickeyNotes.Write(stream);
         mColumnLines.Write(stream);
         stream.Write(sw_version);  //end block stamp
      }

      #endregion
      #region read

      /// <summary>
      /// Reading starts by halting the pipeline and deleting all results, and empties the
      /// clipboard. It returns the first warning from the reference and throws on the first error,
      /// but only after every section has been read.
      /// </summary>
      public string? Read(BinaryReader stream) {
         var c = new Change(ChangeType.Data);
         InvalidateAll(c);

         mClipBoard.Clear();

         var file_version = ReadFile.CheckVersion(stream, "VFProject", 20171003);
         mNextID = stream.ReadInt32();
         ReadReference reference = new ReadReference();
         mCriteria.Read(stream, reference);
         reference.SetObject(mCriteria);
         mModel.Read(stream, reference);
         mLoadManager.Read(stream, reference);
         // Rebinds load-manager delegates to the freshly read model, after both sections are
         // loaded.
         IXRARIX.VisualFoundation.Data.Loads.LoadManager.FixDelegates(mLoadManager, mModel);
         // Files older than this version carry one extra boolean here. It is read and discarded to
         // stay aligned.
         if (file_version < 20170912) {
            stream.ReadBoolean();
         }
         mDesignProject.Read(stream, reference);
         mDesignProject.AddDesignObjects(mModel, c);
         // Design piles whose pile still holds legacy soil data have it moved into SoilCapacity
         // and cleared, so the conversion happens once.
         foreach (var pile in mDesignProject.DesignPiles) {
            var convertedSoilData = pile.Pile?.LegacySoilInfo;
            if (convertedSoilData != null) {
               pile.PrivateProjectSuppressIDCheck(true);
               pile.SoilCapacity = convertedSoilData;
               pile.PrivateProjectSuppressIDCheck(false);
               pile.Pile.LegacySoilInfo = null;
            }
         }
         // Registers the design objects added above so they get IDs before reports are rebuilt.
         FinishChange(c);
         mReportManager.ClearProjectReports();
         // Reports, notes and column lines exist only in files at the current version, which also
         // end with the repeated version stamp. For older files, notes and column lines keep their
         // current contents.
         if (file_version >= 20171003) {
            mReportManager.Read(stream);
            mStickeyNotes.Read(stream, reference);
            mColumnLines.Read(stream, reference);
            ReadFile.DoubleCheckVersion(stream, file_version); // end block stamp
         }
         mAllSelectableObjectCache = null;
         if(reference.FirstError != null) {
            throw new IXRARIXException(reference.FirstError);
         }
         return reference.FirstWarning;
      }

      #endregion
      #endregion
      #region Import/export

      /// <summary>
      /// Export needs meshing, member meshing and load generation all finished without error.
      /// </summary>
      public bool CanExportToVA {
         get {
            return mMeshingInfo != null && !mMeshingInfo.HasError &&
               mMemberMeshInfo != null && !mMemberMeshInfo.HasError &&
               mLoadGenerationInfo != null && !mLoadGenerationInfo.HasError;
         }
      }

      /// <summary>
      /// Cancellation, or a null project from the controller, returns null. An error in the built
      /// project, or any exception, comes back as a message string. Cancel is turned off again on
      /// every exit.
      /// </summary>
      public String ExportToVA(String filePath, CancelTaskProgress progress) {
         try {
            progress.CanCancel = true;
            var feaProject = GetFEAProject(progress);
            if (feaProject == null) {
               return null;
            }
            if (feaProject.Error != null) {
               return feaProject.Error;
            }
            return ExportToVA(feaProject, filePath, progress);
         }
         catch (OperationCanceledException) {
            return null;
         }
         catch (Exception e) {
            return "Failed to export the project.\nDetails: " + e.Message;
         }
         finally {
            progress.CanCancel = false;
         }
      }

      private String ExportToVA(StructuralProject feaProject, String filePath, CancelTaskProgress progress) {
         return SaveAsVAP.Save(filePath, feaProject, progress, false);
      }

      /// <summary>
      /// Builds the analysis project straight from the live model, load manager and criteria. The
      /// progress object supplies the cancellation check.
      /// </summary>
      private Return<StructuralProject> GetFEAProject(CancelTaskProgress progress) {
         var controller = new FEAController(mModel, mLoadManager, mCriteria, progress, checkForCancel: progress.ThrowIfCanceled);
         return controller.CreateProject();
      }

      #endregion

      #endregion

      #region Results
      /// <summary>
      /// Analysis is possible once the model has at least one node or one vertex.
      /// </summary>
      public bool CanAnalyze => mModel.Nodes.Any() || (mModel.Vertices.Any());

      #region Queries

      /// <summary>
      /// Returns the first result case that contains the given result, or null when none does.
      /// </summary>
      public ResultCase FindCase(IXRARIX.VisualFoundation.Data.Results.Result result) {
         if (mResults == null) {
            return null;
         }

         return mResults.FirstOrDefault(r => r.Contains(result));
      }

      #endregion
      #endregion
      #endregion

      #region Metaprogramming

      public IXRARIX.VisualFoundation.Data.Design.IReadOnlyDesignProject Design => mDesignProject;

      public IEnumerable<DesignMember> DesignMembers => mDesignProject.DesignMembers;

      /// <summary>
      /// The design edits below each use the design-change bracket: only design results are
      /// deleted, and the pipeline restarts at design.
      /// </summary>
      public Change ModifyConcreteParameters(ConcreteParameters template) {
         var c = StartDesignChange();
         mDesignProject.ModifyParameters(template, c);
         FinishDesignChange(c);
         return c;
      }

      /// <summary>
      /// Area reinforcement lives on the model's areas but is treated as a design edit, so the mesh
      /// and analysis results survive.
      /// </summary>
      public Change ModifyReinforcingParameters(ModificationSet<Area> areas) {
         var c = StartDesignChange();
         mModel.ModifyAreaReinforcement(areas, c);
         FinishDesignChange(c);
         return c;
      }

      public Change ModifyDesignMembers(ModificationSet<DesignMember> members) {
         var c = StartDesignChange();
         mDesignProject.ModifyDesignMembers(members, c);
         FinishDesignChange(c);
         return c;
      }

      public Change ModifyDesignPiles(ModificationSet<DesignPile> piles) {
         var c = StartDesignChange();
         mDesignProject.ModifyDesignPiles(piles, c);
         FinishDesignChange(c);
         return c;
      }

      public Change ModifyDesignPiers(ModificationSet<DesignPier> piers) {
         var c = StartDesignChange();
         mDesignProject.ModifyDesignPiers(piers, c);
         FinishDesignChange(c);
         return c;
      }

      #endregion

      #region Reporting

      #region queries

      //This exists because we need something to draw in the UI.   We have to interact with older code through WPF text box
      //one line at a time is too slow, and we can't use the old RTF docuemnts because they are designed for
      //printing not screen viewing, take about 150 MB RAM, and the letters are about 2 inches in hight.
      public IProgramTextReport ActiveTextReport => mReportManager.ActiveTextReport;

      public IEnumerable<ITextReport> ProjectReports => mReportManager.ProjectReports;

      #endregion

      #region report commands..message type ChangeType.ReportCreated etc.

      /// <summary>
      /// A null report creates an empty one. Report changes never touch the model, so they skip
      /// FinishChange and the pipeline.
      /// </summary>
      public Change CreateReport(ITextReport report) {
         var c = new Change(ChangeType.ReportCreated);
         if (report == null) {
            mReportManager.CreateEmptyReport(c);
         }
         else {
            mReportManager.CreateReport(report, c);

         }
         return c;
      }

      /// <summary>
      /// Each report command below creates a change whose type names the kind of report update and
      /// passes it to the report manager to fill in. No model data or pipeline state is involved.
      /// </summary>
      public Change SaveActiveReportInProject(string name) {
         var c = new Change(ChangeType.ReportTemplate);
         mReportManager.SaveActiveReportInProject(name, c);
         return c;
      }

      public Change SaveActiveReportAsStyle(string name) {
         var c = new Change(ChangeType.ReportTemplate);
         mReportManager.SaveActiveReportAsStyle(name, c);
         return c;
      }

      public Change ActiveReportRename(string name) {
         var c = new Change(ChangeType.ReportTemplate);
         mReportManager.ActiveReportRename(name, c);
         return c;
      }

      public Change RemoveProjectReport(string name) {
         var c = new Change(ChangeType.ReportTemplate);
         mReportManager.RemoveProjectReport(name, c);
         return c;
      }

      public Change RemoveStyles(IEnumerable<ITextReport> styles) {
         var c = new Change(ChangeType.ReportTemplate);
         mReportManager.RemoveStyles(styles, c);
         return c;
      }

      /// <summary>
      /// Reports on the selected model objects and loads for the given case. An error change is
      /// returned when nothing is selected or the report ends up with no tables.
      /// </summary>
      public Change CreateSelectedModelReport(LoadCase loadCase) {
         List<IBaseData> items = new List<IBaseData>();
         items.AddRange(SelectedModelObjects);
         items.AddRange(SelectedLoads);

         if (items.Any()) {
            var report = new TextReport(this, loadCase, items);
            if (report.IncludedTables.Any()) {
               return CreateReport(report);
            }
         }
         return new Change(ChangeType.ReportCreated) { ErrorMsg = "Nothing was found to report in the structure or \'" + loadCase.Name + "\'." };
      }

      /// <summary>
      /// Reports the selected result objects for the result case, with the same empty checks.
      /// </summary>
      public Change CreateSelectedResultReport(ResultCase resultCase) {
         if (SelectedResultObjects.Any()) {
            var report = new TextReport(this, resultCase, SelectedResultObjects);
            if (report.IncludedTables.Any()) {
               return CreateReport(report);
            }
         }
         return new Change(ChangeType.ReportCreated) { ErrorMsg = "Nothing was found to report in \'" + resultCase.FullName + "\'." };
      }

      /// <summary>
      /// Requires some selected result objects, although the report itself is built only from the
      /// result type and the pattern boundary.
      /// </summary>
      public Change CreateSelectedDesignReport(DesignViewResult type, ReinforcingPatternBoundary pattern) {
         if (SelectedResultObjects.Any()) {
            var tr = new TextReport(this, type, pattern);
            if (tr.IncludedTables.Any()) {
               return CreateReport(tr);
            }
         }
         return new Change(ChangeType.ReportCreated) { ErrorMsg = "Nothing was found to report for design checks." };
      }

      public Change CreateFullProjectReport(
         Dictionary<Type, IEnumerable<System.Windows.Media.Imaging.BitmapSource>> images,
         IEnumerable<TableGroup> groups) {
         var report = new FullReport(this, images, groups);
         return CreateReport(report);
      }

      public Change ActiveReportSelectTable(String tableName) {
         var c = new Change(ChangeType.ReportTableSelect);
         mReportManager.ActiveReportSelectTable(tableName, c);
         return c;
      }

      public Change ActiveReportSortTableColumn(String tableName, int columnIndex) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportSortTableOnColumn(tableName, columnIndex, c);
         return c;
      }

      public Change ActiveReportSetColumnJustification(ITableColumn column, Justification j) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportSetColumnJustification(column, j, c);
         return c;
      }

      public Change ActiveReportRenameSelectedTable(String tableName) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportRenameSelectedTable(tableName, c);
         return c;
      }

      public Change ActiveReportMoveTableColumn(String tableName, int iColumnFrom, int iColumnTo) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportMoveTableColumn(tableName, iColumnFrom, iColumnTo, c);
         return c;
      }

      public Change ActiveReportChangeColumnWidths(String tableName, double[] fractions) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportChangeColumnWidths(tableName, fractions, c);
         return c;
      }

      public Change ActiveReportRearrangeTables(IReadOnlyList<IReportTable> includedTables) {
         var c = new Change(ChangeType.ReportTables);
         mReportManager.ActiveReportRearrangeTables(includedTables, c);
         return c;
      }

      public Change ActiveReportAddTable(IReportTable table, int beforeTable) {
         var c = new Change(ChangeType.ReportTables);
         mReportManager.ActiveReportAddTable(table, beforeTable, c);
         return c;
      }

      public Change ActiveReportRemoveTable(IReportTable table) {
         var c = new Change(ChangeType.ReportTables);
         mReportManager.ActiveReportRemoveTable(table, c);
         return c;
      }

      public Change ActiveReportChangeFilter<T>(ModelObjectFilter filter) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportChangeFilter<T>(filter, c);
         return c;
      }

      public Change ActiveReportChangePrefix<T>(string prefix) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportChangePrefix<T>(prefix, c);
         return c;
      }

      public Change ActiveReportClearFilters() {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportClearFilters(c);
         return c;
      }

      public Change ActiveReportSortColumn(String header) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportSortTableColumn(header, c);
         return c;
      }

      public Change ActiveReportSortOrder(ColumnSortOrder option) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportSortOrder(option, c);
         return c;
      }

      public Change ActiveReportWidthType(TableWidthType width) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportWidthType(width, c);
         return c;
      }

      public Change ActiveReportDesignShowInput(bool value) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportDesignShowInput(value, c);
         return c;
      }

      public Change ActiveReportShowExtremes(ExtremeFilter value) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportShowExtremes(value, c);
         return c;
      }

      public Change ActiveReportColumnsChanged(IReadOnlyList<ITableColumn> newCols) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportColumnsChanged(newCols, c);
         return c;
      }

      public Change ActiveReportServiceCaseFilter(IReadOnlyList<String> caseNames) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportServiceCaseFilter(caseNames, c);
         return c;
      }

      public Change ActiveReportResultCaseFilter(IReadOnlyList<String> caseNames) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportResultCaseFilter(caseNames, c);
         return c;
      }

      public Change ActiveReportMemberResultLocations(int locations) {
         var c = new Change(ChangeType.ReportSettings);
         mReportManager.ActiveReportMemberResultLocations(locations, c);
         return c;
      }

      public Change UnitsChange() {
         //No data changed but we want to modify tables titles.
         var c = new Change(ChangeType.Units);
         mReportManager.OnChange(c);
         return c;
      }

      public bool IsModelFreeFromProblems(List<String> listOfMessages, List<String> warningMessages) {
         return IsModelFreeFromProblems(Model, LoadManager, Criteria, listOfMessages, warningMessages);
      }

      /// <summary>
      /// Clears both lists, then fills errors from the model and load manager and warnings from the
      /// model using the criteria's overlap settings. Only errors decide the return value.
      /// </summary>
      public static bool IsModelFreeFromProblems(IReadonlyModel model, IReadonlyLoadManager loadManager, Criteria criteria, List<String> errors, List<string> warningMessages) {
         errors.Clear();
         warningMessages.Clear();
         errors.AddRange(model.Problems());
         errors.AddRange(loadManager.Problems());
         warningMessages.AddRange(model.Warnings(criteria.OverlapThicknessType, criteria.OverlapModulusType));
         return errors.Count == 0;
      }

      #endregion
      #endregion

      #region attached notes
      public IEnumerable<StickeyNote> Notes => mStickeyNotes;

      /// <summary>
      /// Note changes go straight to FinishChange, so they get IDs and reach the report manager
      /// without invalidating results.
      /// </summary>
      public Change AddNote(StickeyNote note) {
         Debugging.AssertObject(note, "note sent to VAProject.AddNode");
         Change c = new Change(ChangeType.Data);
         // Names must be unique, so each new note takes the next of SN001, SN002, ...
         note.Name = mStickeyNotes.NextName();
         mStickeyNotes.Add(note, c);
         FinishChange(c);
         return c;
      }

      /// <summary>
      /// Applies the template through the note collection and finishes the change without any
      /// pipeline work.
      /// </summary>
      public Change ModifyNote(StickeyNote original, StickeyNote template) {
         Change c = new Change(ChangeType.Data);
         mStickeyNotes.Modify(original, template, c);
         FinishChange(c);
         return c;
      }
      #endregion

      #region Base plate export

      /// <summary>
      /// Writes an XML file for a base plate design. The column shape comes from the first pier
      /// only, followed by design criteria and one load set per pier listing its reactions in each
      /// service case. Returns false when no piers are given or a null pier is met, and true after
      /// saving.
      /// </summary>
      public bool BasePlateXML(string xmlInputFileName, IEnumerable<Pier> piers) {
         Debugging.AssertCondition(!string.IsNullOrEmpty(xmlInputFileName), "Null or Zero Length file name in BasePlateXML");
         if (!piers.Any()) {
            return false;
         }
         var pier = piers.ElementAt(0);
         Debugging.AssertCondition(pier != null, "null connection in BasePlateXML");
         Debugging.AssertCondition(pier != null, "Null pier in BasePlateXML");
         var root = new XElement("BasePlateProject");
         root.Add(new XComment("Exported from VisualFoundation 10.0"));
         var now = DateTime.Now;
         root.Add(new XElement("DateTime", now.ToShortDateString() + "; " + now.ToShortTimeString()));
         var connection = new XElement("Connection");
         connection.Add(new XElement("Name", mCriteria.Name));
         connection.Add(new XComment("All the geometry information"));
         var column = new XElement("Column", new XAttribute("UseDefault", false));
         writeMemberShape(ref column, pier);
         connection.Add(column);
         root.Add(connection);
         writeXMLDesignCriteria(root);
         var loading = new XElement("Loading", new XAttribute("UseDefalt", false));
         // Each pier gets a LoadSet named after it. Service cases with no load on that pier are
         // left out.
         for (var i = 0; i < piers.Count(); i++) {
            var current = piers.ElementAt(i);
            Debugging.AssertCondition(current != null, "Null connection in BasePlateXML");
            if (current == null) {
               return false;
            }
            var loadSet = new XElement("LoadSet");
            loadSet.Add(new XElement("Name", current.Name));
            var caseResults = new XElement("ServiceCaseResults");
            foreach (var serviceCase in mLoadManager.ServiceCases) {
               Debugging.AssertCondition(serviceCase != null, "Null service case in write BaseplateXML");
               if (serviceCase == null || !serviceCase.Loads.Any(l => ReferenceEquals(l.DataElement, current))) {
                  continue;
               }
               // Reactions are the negated sums of the pier's loads in the case. For example, two
               // loads with Fz = 10 and Fz = 5 give Fz = −15. The third moment slot is never
               // filled, so it stays zero and writeBaseLoads leaves it out.
               var forces = new double[3];
               var moments = new double[3];
               foreach (var load in serviceCase.PierLoads.Where(l => ReferenceEquals(l.Element, current))) {
                  forces[0] -= load.Fx;
                  forces[1] -= load.Fy;
                  forces[2] -= load.Fz;
                  moments[0] -= load.Mx;
                  moments[1] -= load.My;
               }
               var reactions = new XElement("ColumnReactions");
               reactions.Add(new XElement("ServiceCaseName", serviceCase.Name));
               reactions.Add(new XElement("LoadSource", LoadUtilities.LoadSourceNameShort(serviceCase.LoadSource)));
               reactions.Add(new XElement("LoadPattern", LoadPattern(serviceCase)));
               writeBaseLoads(reactions, forces, moments);
               caseResults.Add(reactions);
            }
            loadSet.Add(caseResults);
            loading.Add(loadSet);
         }
         root.Add(loading);
         var document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root);
         document.Save(xmlInputFileName);
         return true;
      }

      /// <summary>
      /// A null case gives pattern 0.
      /// </summary>
      private int LoadPattern(ServiceCase sc) {
         var pattern = 0;
         if (sc != null) {
            pattern = sc.LoadPattern;
         }
         return pattern;
      }

      /// <summary>
      /// Rectangles, and the enum's default shape, write height as the strong thickness and width
      /// as the weak one. Any other shape is written as a circle whose diameter is twice the
      /// radius; radius 6 gives 12 for both thicknesses.
      /// </summary>
      private void writeMemberShape(ref XElement xE, Pier pMember) {
         var shape = new XElement("ConnectionShape");
         if (pMember.Shape == PierShape.Rectangle || pMember.Shape == default(PierShape)) {
            var width = pMember.Width;
            var height = pMember.Height;
            writeBaseShape(shape, "RECTANGLE", pMember.Shape.ToString(), height, width);
            shape.Add(new XElement("YDimension", height));
            shape.Add(new XElement("XDimension", width));
         }
         else {
            var diameter = pMember.Radius * 2;
            writeBaseShape(shape, "CIRCLE", pMember.Shape.ToString(), diameter, diameter);
            shape.Add(new XElement("Diameter", diameter));
         }
         xE.Add(shape);
      }

      /// <summary>
      /// Copies the seismic and project fields from the criteria, together with licensee details.
      /// SDS is formatted with the invariant culture; the other numbers go through XElement's own
      /// formatting.
      /// </summary>
      private void writeXMLDesignCriteria(XElement MyXml) {
         var designCriteria = new XElement("DesignCriteria");
         var omega = new XElement("Omega");
         omega.Add(new XElement("X", mCriteria.OmegaX));
         omega.Add(new XElement("Y", mCriteria.OmegaY));
         omega.Add(new XElement("Z", mCriteria.OmegaZ));
         designCriteria.Add(omega);
         designCriteria.Add(new XElement("RiskCategory", mCriteria.RiskCategory.ToString()));
         designCriteria.Add(new XElement("SDS", mCriteria.SDS.ToString(CultureInfo.InvariantCulture)));
         designCriteria.Add(new XElement("VerticalDirection", mCriteria.VerticalDirection.ToString()));
         if (mCriteria.Type5Irregularity) {
            designCriteria.Add(new XElement("SeismicType5", "True"));
         }
         else {
            designCriteria.Add(new XElement("SeismicType5", "False"));
         }
         designCriteria.Add(new XElement("SDC", mCriteria.SeismicDesignCategory.ToString()));
         var rho = new XElement("Rho");
         rho.Add(new XElement("X", mCriteria.RhoX));
         rho.Add(new XElement("Y", mCriteria.RhoY));
         rho.Add(new XElement("Z", mCriteria.RhoZ));
         designCriteria.Add(rho);
         designCriteria.Add(new XElement("ProjectName", mCriteria.ProjectTitle));
         designCriteria.Add(new XElement("Billing", mCriteria.BillingInformation));
         designCriteria.Add(new XElement("IsTrial", LicenseeInformation.IsFreeTrial));
         designCriteria.Add(new XElement("EngineerName", LicenseeInformation.Engineer));
         designCriteria.Add(new XElement("EngineerCompany", LicenseeInformation.Company));
         designCriteria.Add(new XElement("OPS", 1164));
         MyXml.Add(designCriteria);
      }

      /// <summary>
      /// Components that are zero by DoubleUtility are left out, so the Loads element may be empty.
      /// </summary>
      private void writeBaseLoads(XElement MyXml, double[] forces, double[] moments) {
         var loads = new XElement("Loads");
         if (!DoubleUtility.IsZero(forces[0])) {
            loads.Add(new XElement("Fx", forces[0]));
         }
         if (!DoubleUtility.IsZero(forces[1])) {
            loads.Add(new XElement("Fy", forces[1]));
         }
         if (!DoubleUtility.IsZero(forces[2])) {
            loads.Add(new XElement("Fz", forces[2]));
         }
         if (!DoubleUtility.IsZero(moments[0])) {
            loads.Add(new XElement("Mx", moments[0]));
         }
         if (!DoubleUtility.IsZero(moments[1])) {
            loads.Add(new XElement("My", moments[1]));
         }
         MyXml.Add(loads);
      }

      /// <summary>
      /// Adds the shape type, name and the two thicknesses as separate child elements.
      /// </summary>
      private void writeBaseShape(XElement MyXml, string shapeType, string shapeName, double strongT, double weakT) {
         MyXml.Add(new XElement("ShapeType", shapeType));
         MyXml.Add(new XElement("ShapeName", shapeName));
         MyXml.Add(new XElement("StrongConnectionT", strongT));
         MyXml.Add(new XElement("WeakConnectionT", weakT));
      }

      #endregion

      #region Structure

      #region Query
      public Point3D Size => mModel.Size;

      #region fill line support
      /// <summary>
      /// The model's box is scaled by 1.05 before it is returned.
      /// </summary>
      public Box3D BoundingBox(bool selectedItems) {
         Box3D box = mModel.BoundingBox(selectedItems);
         box.Scale(1.05);
         return box;
      }

      public bool HasBoundaryAt(double x, double y) {
         return mModel.HasBoundaryAt(x, y);
      }

      public Area BoundaryAt(double x, double y) {
         return mModel.BoundaryAt(x, y);
      }
      #endregion

      public IEnumerable<Area> BoundariesAt(double x, double y) {
         return mModel.BoundariesAt(x, y);
      }

      #endregion
      #endregion

      #region Results

      #region Query

      public IEnumerable<IStabilityItem> Stability => mStabilty;

      public MeshData Mesh => mModel.Mesh;

      public MemberMeshResult MemberMeshResults => mModel.MemberMeshResults;

      public IReadOnlyList<ResultCase> Results => mResults;

      #endregion
      #region Deletion

      /// <summary>
      /// Each Delete… method clears one stage's output, flags it on the change for listeners and
      /// nulls its TaskInfo, so the matching Is…Done becomes false.
      /// </summary>
      private void DeleteStability(Change change) {
         mStabilty.Clear();
         change.DeleteStability = true;
         mStabilityInfo = null;
      }

      /// <summary>
      /// Mesh objects are unregistered through a separate change, so they are not reported as
      /// removals in the caller's change. Only the DeleteMesh flag is set on it.
      /// </summary>
      private void DeleteMesh(Change change) {
         Change removalChange = new Change(ChangeType.Data);
         mModel.DeleteMesh(removalChange);
         UnRegisterObjects(removalChange);
         change.DeleteMesh = true;
         mMeshingInfo = null;
      }

      private void DeleteMemberMesh(Change change) {
         mModel.DeleteMemberMesh();
         change.DeleteMemberMesh = true;
         mMemberMeshInfo = null;
      }

      /// <summary>
      /// Clears the plate loads generated under each area load. The area loads themselves stay.
      /// </summary>
      private void DeleteGeneratedLoads(Change change) {
         foreach (var loadCase in mLoadManager.ServiceCases.SelectMany(s => s.AreaLoads)) {
            loadCase.PrivateProjectClearLoads();
         }
         change.DeleteAreaLoads = true;
         mLoadGenerationInfo = null;
      }

      /// <summary>
      /// Result objects are unregistered through a separate change before the list is cleared. The
      /// result cache is nulled so selection no longer sees them.
      /// </summary>
      private void DeleteAnalysisResults(Change change) {
         var removalChange = new Change(ChangeType.Data);
         removalChange.RemoveRange(mResults.SelectMany(r => r.Results));
         UnRegisterObjects(removalChange);
         mResults.Clear();
         mAllSelectableResultObjectCache = null;
         change.DeleteAnalysisResults = true;
         mAnalysisInfo = null;
      }

      private void DeleteDesignResults(Change change) {
         mDesignProject.DeleteResults(change);
         mDesignInfo = null;
      }

      /// <summary>
      /// Deletion cascades down the stage order: mesh and member mesh, then stability and generated
      /// loads, then analysis, then design. Each level deletes everything that depends on it.
      /// </summary>
      private void DeleteAllResults(Change change) {
         DeleteMesh(change);
         DeleteMemberMesh(change);
         DeleteResultsFromLoads(change);
      }

      private void DeleteResultsFromLoads(Change change) {
         DeleteStability(change);
         DeleteGeneratedLoads(change);
         DeleteResultsFromAnalysis(change);
      }

      private void DeleteResultsFromAnalysis(Change change) {
         DeleteAnalysisResults(change);
         DeleteResultsFromDesign(change);
      }

      private void DeleteResultsFromDesign(Change change) {
         DeleteDesignResults(change);
      }

      #endregion
      #region invalidate

      /// <summary>
      /// Restarts the whole pipeline from the model, first deleting every result.
      /// </summary>
      public void RestartAllWork() {
         var change = new Change(ChangeType.Data);
         StartAtModel(change);
      }

      /// <summary>
      /// Halts every stage and deletes every result without restarting.
      /// </summary>
      public void BlastAllWork() {
         var change = new Change(ChangeType.Data);
         InvalidateAll(change);
      }

      public void StopAllWork() {
         mPipeLine.OnAllLevelChange();
      }

      public void InvalidateAll(Change change) {
         StopAllWork();
         DeleteAllResults(change);
      }

      /// <summary>
      /// The Invalidate… methods tell the pipeline the level changed and delete dependent results,
      /// leaving the restart to the matching StartAt… call made when the change finishes.
      /// </summary>
      private void InvalidateMesh(Change change) {
         mPipeLine.OnModelChange();
         DeleteAllResults(change);
      }

      private void InvalidateLoads(Change change) {
         mPipeLine.OnLoadLevelChange();
         DeleteResultsFromLoads(change);
      }

      private void InvalidateDesign(Change change) {
         mPipeLine.OnDesignLevelChange();
         DeleteResultsFromDesign(change);
      }

      /// <summary>
      /// The StartAt… methods delete dependent results and then start the pipeline from that level.
      /// </summary>
      private void StartAtModel(Change change) {
         DeleteAllResults(change);
         mPipeLine.StartAtModel();
      }

      private void StartAtLoads(Change change) {
         DeleteResultsFromLoads(change);
         mPipeLine.StartAtLoads();
      }

      private void StartAtDesign(Change change) {
         DeleteResultsFromDesign(change);
         mPipeLine.StartAtDesign();
      }

      #endregion
      #region Cloning

      /// <summary>
      /// With copy set, the criteria, model and load manager are deep-cloned through one shared
      /// ReadReference, so the cloned loads point at the cloned model. Without it the stage works
      /// on the live objects.
      /// </summary>
      internal StabilityInput GetStabilityInput(bool copy) {
         var model = (IReadonlyModel)mModel;
         var loadManager = (IReadonlyLoadManager)mLoadManager;
         var criteria = mCriteria;
         if (copy) {
            var reference = new ReadReference();
            criteria = mCriteria.DeepClone();
            model = mModel.DeepClone(reference, criteria);
            loadManager = mLoadManager.DeepClone(reference, criteria, model);
         }
         return new StabilityInput(model, loadManager, criteria);
      }

      internal MeshingInput GetMeshingInput(bool copy) {
         var model = mModel;
         var criteria = mCriteria;
         if (copy) {
            var reference = new ReadReference();
            criteria = mCriteria.DeepClone();
            model = mModel.DeepClone(reference, criteria);
         }

         return new MeshingInput(model, criteria);
      }

      internal MemberMeshInput GetMemberMeshingInput(bool copy) {
         var model = mModel;
         if (copy) {
            var reference = new ReadReference();
            var criteria = mCriteria.DeepClone();
            model = mModel.DeepClone(reference, criteria);
         }
         // Nodes and members come from the chosen model, but the nodal tolerance is read from the
         // live criteria in both cases.
         return new MemberMeshInput(model.AllNodes, model.AllMembers, Enumerable.Empty<IXRARIX.Core.Engineering.MemberMesh.IPlate>(), mCriteria.NodalTolerance);
      }

      /// <summary>
      /// Collects every area load across the service cases plus the model's plates. With copy set,
      /// both come from clones built through one reference.
      /// </summary>
      internal LoadGenerationInput GetLoadGenerationInput(bool copy) {
         var areaLoads = mLoadManager.ServiceCases.SelectMany(l => l.AreaLoads).ToList();
         var plates = mModel.Plates;
         var criteria = mCriteria;
         if (copy) {
            var reference = new ReadReference();
            criteria = mCriteria.DeepClone();
            var model = mModel.DeepClone(reference, criteria);
            areaLoads = mLoadManager.DeepClone(reference, criteria, model).ServiceCases.SelectMany(l => l.AreaLoads).ToList();
            plates = model.Plates;
         }
         return new LoadGenerationInput(areaLoads, plates, criteria);
      }

      internal AnalysisInput GetAnalysisInput(bool copy) {
         var model = mModel;
         var loadManager = mLoadManager;
         var criteria = mCriteria;
         if (copy) {
            var reference = new ReadReference();
            criteria = Criteria.DeepClone();
            model = mModel.DeepClone(reference, criteria);
            loadManager = mLoadManager.DeepClone(reference, criteria, model);
         }
         return new AnalysisInput(model, loadManager, criteria);
      }

      private List<ResultCase> CloneResults(ReadReference reference) {
         return mResults.Select(r => r.DeepClone(reference)).ToList();
      }

      /// <summary>
      /// With copy set, everything is cloned through one reference. The load-manager clone is not
      /// kept, but it is made with the same reference that the results and design objects are then
      /// cloned with.
      /// </summary>
      internal DesignInput GetDesignInput(bool copy) {
         var results = Results;
         var model = mModel;
         var criteria = Criteria;
         var designMembers = DesignMembers;
         var designPiles = mDesignProject.DesignPiles;
         var designPiers = mDesignProject.DesignPiers;

         if (copy) {
            var reference = new ReadReference();
            var criteriaCopy = mCriteria.DeepClone();
            var modelCopy = mModel.DeepClone(reference, criteriaCopy);
            mLoadManager.DeepClone(reference, criteriaCopy, modelCopy);
            results = CloneResults(reference);
            criteria = criteriaCopy;
            model = modelCopy;
            designMembers = mDesignProject.CloneMembers(reference);
            designPiles = mDesignProject.ClonePiles(reference);
            designPiers = mDesignProject.ClonePiers(reference);

         }

         return new DesignInput(results, criteria, model, designMembers, designPiles, designPiers);
      }

      #endregion
      #region Part Done

      /// <summary>
      /// Clears all results before storing the new mesh. On success, each mesh node and plate gets
      /// an ID without being listed in the change. The TaskInfo is stored even on error, so
      /// IsMeshDone becomes true.
      /// </summary>
      internal void MeshingDone(MeshingResult result) {
         var change = new Change(ChangeType.MeshingDone);
         DeleteAllResults(change);
         if (result != null) {
            change.ErrorMsg = result.TaskInfo.Error?.Heading;
            if (change.ErrorMsg == null && result.Mesh != null) {
               foreach (var node in result.Mesh.DataNodes) {
                  RegisterNewObject(node, null);
               }
               foreach (var plate in result.Mesh.DataPlates) {
                  RegisterNewObject(plate, null);
               }
               mModel.SetMesh(result.Mesh);
            }
            mMeshingInfo = result.TaskInfo;
         }
         TaskDone(change);
      }

      /// <summary>
      /// The member mesh result is stored whether or not it carries an error. A null result leaves
      /// the TaskInfo as it was.
      /// </summary>
      internal void MemberMeshingDone(MemberMeshResult result) {
         var change = new Change(ChangeType.MemberMeshingDone);
         mModel.MemberMeshResults = result;
         if (result != null) {
            change.ErrorMsg = result.TaskInfo.Error?.Heading;
            mMemberMeshInfo = result.TaskInfo;
         }
         TaskDone(change);
      }

      /// <summary>
      /// Clears analysis and design results first. An error is reported only when the result has no
      /// items; with items they are kept even if TaskInfo carries an error.
      /// </summary>
      internal void StabilityDone(StabilitySummary result) {
         var change = new Change(ChangeType.StabilityDone);
         DeleteResultsFromAnalysis(change);
         if (result != null) {
            change.ErrorMsg = result.Items.Any() ? null : result.TaskInfo.Error?.Heading;
            if (change.ErrorMsg == null) {
               mStabilty.AddRange(result.Items);
            }
            mStabilityInfo = result.TaskInfo;
         }
         TaskDone(change);
      }

      /// <summary>
      /// Clears earlier generated loads and all later results. Each plate load is then matched to
      /// its area load through the ID held in Core.AreaLoad, using a lookup keyed by area load ID.
      /// </summary>
      internal void LoadGenerationDone(LoadGenerationResult result) {
         var change = new Change(ChangeType.AreaLoadsDone);
         DeleteGeneratedLoads(change);
         DeleteResultsFromLoads(change);

         if (result != null) {
            change.ErrorMsg = result.TaskInfo.Error?.Heading;
            if (change.ErrorMsg == null && result.PlateLoads != null) {
               var d = mLoadManager.ServiceCases.SelectMany(l => l.AreaLoads).ToDictionary(al => al.ID, al => al);
               foreach (var newLoad in result.PlateLoads) {
                  d[newLoad.Core.AreaLoad].PrivateProjectAddLoad(newLoad);
               }
            }
            mLoadGenerationInfo = result.TaskInfo;
         }
         TaskDone(change);
      }

      /// <summary>
      /// Clears older analysis results. On success, each result object gets an ID and its case is
      /// appended, and nulling the result cache makes selection rebuild it.
      /// </summary>
      internal void AnalysisDone(AnalysisResult result) {
         var change = new Change(ChangeType.AnalysisDone);
         DeleteResultsFromAnalysis(change);
         mAllSelectableResultObjectCache = null;
         if (result != null) {
            change.ErrorMsg = result.TaskInfo.Error?.Heading;
            if (change.ErrorMsg == null) {
               foreach (var resultCase in result.Results) {
                  foreach (var r in resultCase.Results) {
                     RegisterNewObject(r, null);
                  }
                  mResults.Add(resultCase);
               }
            }
            mAnalysisInfo = result.TaskInfo;
         }
         TaskDone(change);
      }

      /// <summary>
      /// A worst unity above the preferred success limit adds a warning to the stored TaskInfo. The
      /// selectable cache is nulled because the design project's objects change.
      /// </summary>
      internal void DesignDone(DesignResult result) {
         mDesignInfo = result.TaskInfo;
         if (result.WorstUnity > DesignParameters.GetPreferedSuccessLimit()) {
            mDesignInfo = mDesignInfo.WithWarning("At least one unity check has failed.");
         }
         mAllSelectableObjectCache = null;
         mDesignProject.DesignDone(result);
         TaskDone(new Change(ChangeType.DesignDone, result.TaskInfo.Error?.Heading));
      }

      /// <summary>
      /// Report manager first, then the external messenger, so reports are current when listeners
      /// react.
      /// </summary>
      private void TaskDone(Change change) {
         mReportManager.OnChange(change);
         mTaskDoneMessenger(change);
      }

      #endregion
      #region Queries

      /// <summary>
      /// The queries below expose the pipeline progress and each stage's stored TaskInfo. The
      /// Is…Done flags only test for null, so a stage that finished with an error still counts as
      /// done.
      /// </summary>
      public IEventTaskProgress Progress => mPipeLine.Progress;

      public TaskInfo MeshingInfo => mMeshingInfo;

      public TaskInfo MemberMeshInfo => mMemberMeshInfo;

      public TaskInfo LoadGenerationInfo => mLoadGenerationInfo;

      public TaskInfo AnalysisInfo => mAnalysisInfo;

      public TaskInfo DesignInfo => mDesignInfo;

      public TaskInfo StabilityInfo => mStabilityInfo;

      public bool IsStabilityDone => mStabilityInfo != null;

      public bool IsMeshDone => mMeshingInfo != null;

      public bool IsMemberMeshDone => mMemberMeshInfo != null;

      public bool IsLoadGenerationDone => mLoadGenerationInfo != null;

      public bool IsAnalysisDone => mAnalysisInfo != null;

      public bool IsDesignDone => mDesignInfo != null;

      #endregion

      public Cartesian VerticalDirection => mCriteria.VerticalDirection;

      #endregion

      #region Logging history


      #region Jump

      /// <summary>
      /// Adopts another project's results up to analysis. If every stage up to analysis is marked
      /// done, design is restarted on top of them; otherwise the whole pipeline restarts from the
      /// model.
      /// </summary>
      public void JumpToDesign(IProject _other) {
         var other = (Project)_other;
         AdoptResultsToDesign(other);
         Change change = new Change(ChangeType.Data);
         if (JumpOrStartAnalysis()) {
            StartAtDesign(change);
         }

      }

      /// <summary>
      /// Also adopts design results. Design is marked done when its info exists, and restarted
      /// otherwise.
      /// </summary>
      public void JumpAll(IProject _other) {
         var other = (Project)_other;
         AdoptAllResults(other);
         Change change = new Change(ChangeType.Data);
         if (JumpOrStartAnalysis()) {
            JumpOrStartDesign(change);
         }
      }

      /// <summary>
      /// Requires all five pre-design stages to be marked done before telling the pipeline analysis
      /// is done. Otherwise everything restarts from the model and false is returned.
      /// </summary>
      private bool JumpOrStartAnalysis() {
         // If all done, transfer
         if (IsStabilityDone && IsMeshDone && IsMemberMeshDone && IsLoadGenerationDone && IsAnalysisDone) {
            mPipeLine.AssumeAnalysisDone();
            return true;
         }
         else {
            StartAtModel(new Change(ChangeType.Data));
            return false;
         }
      }

      private void JumpOrStartDesign(Change change) {
         if (IsDesignDone) {
            mPipeLine.AssumeDesignDone();
         }
         else {
            StartAtDesign(change);
         }
      }

      /// <summary>
      /// Adds the other project's design results and design info to the results already adopted up
      /// to design.
      /// </summary>
      private void AdoptAllResults(Project other) {
         AdoptResultsToDesign(other);
         mDesignProject.AdoptResults(other.mDesignProject);
         mDesignInfo = other.mDesignInfo;
      }

      /// <summary>
      /// Clears all work first. The read reference built from this model and load manager lets the
      /// cloned mesh, generated loads and results bind to this project's objects. Stability items,
      /// member mesh results and all TaskInfo values are taken over directly.
      /// </summary>
      private void AdoptResultsToDesign(Project other) {
         BlastAllWork();

         var reference = mModel.BuildReadReference().Add(mLoadManager.BuildReadReference());

         mStabilty.AddRange(other.mStabilty);
         mStabilityInfo = other.mStabilityInfo;

         MeshData mesh = other.mModel.Mesh;
         if (mesh != null) {
            MeshData copy = mesh.DeepClone(reference);
            mModel.SetMesh(copy);
         }
         mMeshingInfo = other.mMeshingInfo;

         mModel.MemberMeshResults = other.Model.MemberMeshResults;
         mMemberMeshInfo = other.mMemberMeshInfo;

         IXRARIX.VisualFoundation.Data.Loads.LoadManager.CloneGeneratedLoads(other.mLoadManager.ServiceCases, reference);
         mLoadGenerationInfo = other.mLoadGenerationInfo;

         mResults.AddRange(other.mResults.Select(r => r.DeepClone(reference)));
         mAnalysisInfo = other.mAnalysisInfo;

      }

      #endregion

      #endregion
   }
}

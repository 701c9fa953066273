/*
 * Script commands for a foundation model: they add loads to service cases, build custom load
 * combinations, delete loads, wait for the meshing, stability and analysis steps, and read extreme
 * plate results. Each load command finds a case, either by name or the case visible in mUI. It
 * converts the input values through Conv or ConvLL with a unit tag, builds an AreaLoad, PierLoad
 * or MemberLoad, and passes it to VF.Controller.AddLoad or AddLoads. The circle, tube, ring and
 * full-boundary loads all go through AddRegionLoad and then Set, which fill in the pressure type,
 * pressures and moments. Most commands report their outcome as a returned string rather than an
 * exception; the displacement lookup by case name throws instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using TaskStatus = IXRARIX.Core.Pipeline.TaskStatus;
using static IXRARIX.Core.Pipeline.TaskStatus;

namespace IXRARIX.VisualFoundation.Management
{
  public partial class VFScript : IXRARIX.Data.Management.IScript
  {
    #region Adding Loads

    #region Circular and Tube Loads

    /// <summary>
    /// With no case visible, the null-conditional passes a null case name on, and FindCase inside
    /// AddRegionLoad decides the outcome.
    /// </summary>
    public string CircularLoad(double x, double y, double radius, double w, double mx, double my) =>
      CircularLoad(mUI.VisibleCase()?.Name, x, y, radius, w, mx, my);

    /// <summary>
    /// A uniform load uses w as both the start and the end pressure, so Set converts the same value
    /// twice.
    /// </summary>
    public string CircularLoad(string @case, double x, double y, double radius, double w, double mx, double my) =>
      AddCircLoad(@case, x, y, radius, AreaLoad.PressureType.Uniform, w, w, mx, my);

    public string CircularLoad(double x, double y, double radius, double wStart, double wEnd, double mx, double my, bool linearX) =>
      CircularLoad(mUI.VisibleCase()?.Name, x, y, radius, wStart, wEnd, mx, my, linearX);

    /// <summary>
    /// A false linearX selects LinearY, so the pressure then varies from wStart to wEnd along y
    /// rather than x.
    /// </summary>
    public string CircularLoad(string @case, double x, double y, double radius, double wStart, double wEnd, double mx, double my, bool linearX) =>
      AddCircLoad(@case, x, y, radius, linearX ? AreaLoad.PressureType.LinearX : AreaLoad.PressureType.LinearY, wStart, wEnd, mx, my);

    /// <summary>
    /// The centre x and y and the radius go through ConvLL before being used in the geometry.
    /// </summary>
    private string AddCircLoad(string @case, double x, double y, double radius, AreaLoad.PressureType type, double wStart, double wEnd, double mx, double my) =>
      AddRegionLoad(@case,
        new(new Point3D(ConvLL(x), ConvLL(y)),
          ConvLL(radius),
          VF.Controller.Project.Model.AreaLoadGeometryGenerator),
        type, wStart, wEnd, mx, my);

    /// <summary>
    /// The tube overloads mirror the circular ones: without a case they use the visible case, and
    /// wStart/wEnd with linearX choose between a linear x or y variation.
    /// </summary>
    public string TubeLoad(double x, double y, double dx, double dy, double t, double w, double mx, double my) =>
      TubeLoad(mUI.VisibleCase()?.Name, x, y, dx, dy, t, w, mx, my);

    public string TubeLoad(string @case, double x, double y, double dx, double dy, double t, double w, double mx, double my) =>
      AddTubeLoad(@case, x, y, dx, dy, t, AreaLoad.PressureType.Uniform, w, w, mx, my);

    public string TubeLoad(double x, double y, double dx, double dy, double t, double wStart, double wEnd, double mx, double my, bool linearX) =>
      TubeLoad(mUI.VisibleCase()?.Name, x, y, dx, dy, t, wStart, wEnd, mx, my, linearX);

    public string TubeLoad(string @case, double x, double y, double dx, double dy, double t, double wStart, double wEnd, double mx, double my, bool linearX) =>
      AddTubeLoad(@case, x, y, dx, dy, t, linearX ? AreaLoad.PressureType.LinearX : AreaLoad.PressureType.LinearY, wStart, wEnd, mx, my);

    /// <summary>
    /// The centre, the outer dimensions dx and dy and the wall thickness t are all converted with
    /// ConvLL.
    /// </summary>
    private string AddTubeLoad(string @case, double x, double y, double dx, double dy, double t, AreaLoad.PressureType type, double wStart, double wEnd, double mx, double my) =>
      AddRegionLoad(@case,
        new(new Point3D(ConvLL(x), ConvLL(y)),
          ConvLL(dx),
          ConvLL(dy),
          ConvLL(t),
          VF.Controller.Project.Model.AreaLoadGeometryGenerator),
        type, wStart, wEnd, mx, my);

    #endregion

    #region Ring Loads

    /// <summary>
    /// The ring overloads follow the same pattern: a single w gives a uniform load, and wStart/wEnd
    /// with linearX give a linearly varying one.
    /// </summary>
    public string RingLoad(double x, double y, double radius, double t, double w, double mx, double my) =>
      RingLoad(mUI.VisibleCase()?.Name, x, y, radius, t, w, mx, my);

    public string RingLoad(string @case, double x, double y, double radius, double t, double w, double mx, double my) =>
      AddRignLoad(@case, x, y, radius, t, AreaLoad.PressureType.Uniform, w, w, mx, my);

    public string RingLoad(double x, double y, double radius, double t, double wStart, double wEnd, double mx, double my, bool linearX) =>
      RingLoad(mUI.VisibleCase()?.Name, x, y, radius, t, wStart, wEnd, mx, my, linearX);

    public string RingLoad(string @case, double x, double y, double radius, double t, double wStart, double wEnd, double mx, double my, bool linearX) =>
      AddRignLoad(@case, x, y, radius, t, linearX ? AreaLoad.PressureType.LinearX : AreaLoad.PressureType.LinearY, wStart, wEnd, mx, my);

    /// <summary>
    /// Radius and thickness are passed as one Tuple, so overload resolution picks a different
    /// AreaLoad constructor from the tube form, which takes dx, dy and t as separate arguments.
    /// </summary>
    private string AddRignLoad(string @case, double x, double y, double radius, double t, AreaLoad.PressureType type, double wStart, double wEnd, double mx, double my) =>
      AddRegionLoad(@case,
        new(new Point3D(ConvLL(x), ConvLL(y)),
          Tuple.Create(ConvLL(radius), ConvLL(t)),
          VF.Controller.Project.Model.AreaLoadGeometryGenerator),
        type, wStart, wEnd, mx, my);

    #endregion

    #region Slab Loads

    /// <summary>
    /// Builds one uniform load for each selected area and adds them all in one AddLoads call; the
    /// returned count is the number of selected slabs, e.g. three selected gives "Loaded 3
    /// slab(s)".
    /// </summary>
    public string LoadSlab(double w, double mx, double my)
    {
      CheckCancel();
      var c = mUI.VisibleCase();
      if (c == null) return "Must have a visible service case.";
      var slabs = Project.Model.Areas.Where(a => a.IsSelected).ToArray();
      if (slabs.Length == 0) return "Select at least one slab to load.";
      var loads = slabs.Select(slab => Build(slab, w, mx, my)).ToList();
      if (!VF.Controller.AddLoads(loads, c))
        return "Failed";

      return $"Loaded {slabs.Length} slab(s)";
    }

    /// <summary>
    /// Only the visible case's name is forwarded, so the three-argument overload looks the case up
    /// again through FindCase.
    /// </summary>
    public string LoadSlab(string slab, double w, double mx, double my)
    {
      CheckCancel();
      var c = mUI.VisibleCase();
      if (c == null) return "Must have a visible service case.";
      return LoadSlab(c.Name, slab, w, mx, my);
    }

    /// <summary>
    /// The case is checked before the slab, so when both names are wrong the message names the
    /// case.
    /// </summary>
    public string LoadSlab(string @case, string slab, double w, double mx, double my)
    {
      CheckCancel();
      var c = FindCase(@case);
      if (c == null) return CouldntFind(@case);
      var s = FindSlab(slab);
      if (s == null) return CouldntFind(slab);
      var l = Build(s, w, mx, my);
      if (!VF.Controller.AddLoad(l, c))
        return "Failed";

      return "Loaded " + slab;
    }

    /// <summary>
    /// Covers the whole area with a uniform load: Set gets Uniform and w for both ends.
    /// </summary>
    private static AreaLoad Build(Area slab, double w, double mx, double my)
    {
      var l = new AreaLoad(slab, VF.Controller.Project.Model.AreaLoadGeometryGenerator);
      Set(l, AreaLoad.PressureType.Uniform, w, w, mx, my);
      return l;
    }

    #endregion

    #region Boundary Loads

    /// <summary>
    /// Full-boundary loads use the AreaLoad constructor that takes three numbers and the geometry
    /// generator, and then follow the same AddRegionLoad path as the shaped loads.
    /// </summary>
    public string LoadFullBoundary(double w, double mx, double my)
      => AddFullLoad(mUI.VisibleCase()?.Name, AreaLoad.PressureType.Uniform, w, w, mx, my);

    public string LoadFullBoundary(string @case, double w, double mx, double my)
      => AddFullLoad(@case, AreaLoad.PressureType.Uniform, w, w, mx, my);

    public string LoadFullBoundary(double wStart, double wEnd, double mx, double my, bool linearX)
      => AddFullLoad(mUI.VisibleCase()?.Name, linearX ? AreaLoad.PressureType.LinearX : AreaLoad.PressureType.LinearY, wStart, wEnd, mx, my);

    public string LoadFullBoundary(string @case, double wStart, double wEnd, double mx, double my, bool linearX)
      => AddFullLoad(@case, linearX ? AreaLoad.PressureType.LinearX : AreaLoad.PressureType.LinearY, wStart, wEnd, mx, my);

    private string AddFullLoad(string @case, AreaLoad.PressureType type, double wStart, double wEnd, double mx, double my) =>
      AddRegionLoad(@case,
        new(1, 0, 0, VF.Controller.Project.Model.AreaLoadGeometryGenerator),
        type, wStart, wEnd, mx, my);

    #endregion

    /// <summary>
    /// The load object is built before this call, but Set only fills its values once the case is
    /// found, and the controller receives it only after that; on a missing case the object is
    /// dropped.
    /// </summary>
    private string AddRegionLoad(string @case, AreaLoad l, AreaLoad.PressureType type, double wStart, double wEnd, double mx, double my)
    {
      CheckCancel();
      var c = FindCase(@case);
      if (c == null) return "Must have a service case.";
      Set(l, type, wStart, wEnd, mx, my);
      if (!VF.Controller.AddLoad(l, c))
        return "Failed";

      return "Loaded";
    }

    /// <summary>
    /// Pressures are converted with the pressure unit and the moments Mx and My with the moment
    /// unit; the type is stored as given, so a Uniform load depends on the callers passing equal
    /// start and end values.
    /// </summary>
    private static void Set(AreaLoad l, AreaLoad.PressureType type, double wStart, double wEnd, double mx, double my)
    {
      l.PressureLoadType = type;
      l.StartPressure = Conv(ETUnit.PRESSURE_UNIT, wStart);
      l.EndPressure = Conv(ETUnit.PRESSURE_UNIT, wEnd);
      l.Mx = Conv(ETUnit.MOMENT_UNIT, mx);
      l.My = Conv(ETUnit.MOMENT_UNIT, my);
    }

    #endregion

    #region Pier Loads

    /// <summary>
    /// Applies the same forces and moments to every selected pier, one PierLoad each, sent together
    /// through AddLoads.
    /// </summary>
    public string LoadPier(double fx, double fy, double fz, double mx, double my)
    {
      CheckCancel();
      var c = mUI.VisibleCase();
      if (c == null) return "Must have a visible service case.";
      var piers = Project.Model.Piers.Where(p => p.IsSelected).ToArray();
      if (piers.Length == 0) return "Select at least one pier to load.";
      var loads = piers.Select(pier => Build(pier, fx, fy, fz, mx, my)).ToList();
      if (!VF.Controller.AddLoads(loads, c))
        return "Failed";

      return $"Loaded {piers.Length} pier(s)";
    }

    /// <summary>
    /// Forwards the visible case's name to the named overload, which resolves the case again.
    /// </summary>
    public string LoadPier(string pier, double fx, double fy, double fz, double mx, double my)
    {
      CheckCancel();
      var c = mUI.VisibleCase();
      if (c == null) return "Must have a visible service case.";
      return LoadPier(c.Name, pier, fx, fy, fz, mx, my);
    }

    public string LoadPier(string @case, string pier, double fx, double fy, double fz, double mx, double my)
    {
      CheckCancel();
      var c = FindCase(@case);
      if (c == null) return CouldntFind(@case);
      var p = FindPier(pier);
      if (p == null) return CouldntFind(pier);
      var l = Build(p, fx, fy, fz, mx, my);
      if (!VF.Controller.AddLoad(l, c))
        return "Failed";

      return "Loaded " + pier;
    }

    /// <summary>
    /// All three forces use the force unit and both moments use the moment unit, because a pier
    /// load is concentrated and not spread over a length or an area.
    /// </summary>
    private static PierLoad Build(Pier p, double fx, double fy, double fz, double mx, double my) => new(p)
    {
      Fx = Conv(ETUnit.FORCE_UNIT, fx),
      Fy = Conv(ETUnit.FORCE_UNIT, fy),
      Fz = Conv(ETUnit.FORCE_UNIT, fz),
      Mx = Conv(ETUnit.MOMENT_UNIT, mx),
      My = Conv(ETUnit.MOMENT_UNIT, my)
    };

    #endregion

    #region Line Loads

    /// <summary>
    /// Selection is taken from AllMembers; the same values, distributed and local flags apply to
    /// every selected member.
    /// </summary>
    public string LoadLine(double fx, double fy, double fz, double mx, double my, bool distributed = false, bool local = false)
    {
      CheckCancel();
      var c = mUI.VisibleCase();
      if (c == null) return "Must have a visible service case.";
      var members = Project.Model.AllMembers.Where(m => m.IsSelected).ToArray();
      if (members.Length == 0) return "Select at least one wall or grade beam to load.";
      var loads = members.Select(m => Build(m, fx, fy, fz, mx, my, distributed, local)).ToList();
      if (!VF.Controller.AddLoads(loads, c))
        return "Failed";

      return $"Loaded {members.Length} line(s)";
    }

    public string LoadLine(string item, double fx, double fy, double fz, double mx, double my, bool distributed = false, bool local = false)
    {
      CheckCancel();
      var c = mUI.VisibleCase();
      if (c == null) return "Must have a visible service case.";
      return LoadLine(c.Name, item, fx, fy, fz, mx, my, distributed, local);
    }

    /// <summary>
    /// The case is checked before the member, so the message names whichever lookup fails first.
    /// </summary>
    public string LoadLine(string @case, string item, double fx, double fy, double fz, double mx, double my, bool distributed = false, bool local = false)
    {
      CheckCancel();
      var c = FindCase(@case);
      if (c == null) return CouldntFind(@case);
      var m = FindMember(item);
      if (m == null) return CouldntFind(item);
      var l = Build(m, fx, fy, fz, mx, my, distributed, local);
      if (!VF.Controller.AddLoad(l, c))
        return "Failed";

      return "Loaded " + item;
    }

    /// <summary>
    /// IsResultantLoad and EditInLocalCoordinates are set in the initializer before the Set calls,
    /// because Set reads both of them to pick the unit and the setter; setting them afterwards
    /// would store values in the wrong unit or frame.
    /// </summary>
    private static MemberLoad Build(Member m, double fx, double fy, double fz, double mx, double my, bool distributed, bool local)
    {
      var l = new MemberLoad(m)
      {
        IsResultantLoad = !distributed,
        EditInLocalCoordinates = local
      };
      Set(l, GlobalDOF.DX, fx);
      Set(l, GlobalDOF.DY, fy);
      Set(l, GlobalDOF.DZ, fz);
      Set(l, GlobalDOF.RX, mx);
      Set(l, GlobalDOF.RY, my);
      return l;
    }

    /// <summary>
    /// The unit comes from two choices: rotation or translation, and distributed or resultant. For
    /// example, RX distributed gives LINEAR_MOMENT_UNIT, and DX resultant gives FORCE_UNIT.
    /// </summary>
    private static void Set(MemberLoad ml, GlobalDOF dof, double value)
    {
      bool dist = !ml.IsResultantLoad;
      bool loc = ml.EditInLocalCoordinates;
      double v = Conv(DegreesOfFreedom.IsRotation(dof)
        ? dist ? ETUnit.LINEAR_MOMENT_UNIT : ETUnit.MOMENT_UNIT
        : dist ? ETUnit.LINEAR_FORCE_UNIT : ETUnit.FORCE_UNIT, value);
      // In local mode every degree of freedom except DZ goes to SetLocal. Its first flag is true
      // for translations and its second for DX or RX, so DY local distributed calls SetLocal(true,
      // false, true, v). DZ always falls through to the global setters.
      if (loc && dof != GlobalDOF.DZ)
        ml.SetLocal(!DegreesOfFreedom.IsRotation(dof), dof == GlobalDOF.DX || dof == GlobalDOF.RX, dist, v);
      else if (dist)
        ml.SetDistributed(dof, v);
      else
        ml.SetResultant(dof, v);
    }

    #endregion

    #region Combinations

    /// <summary>
    /// Each pair is a factor and a case name. Validation stops at the first bad pair and returns
    /// before AddCustomCombination, so a partial combination is never added. With no pairs, the
    /// combination is added with no cases.
    /// </summary>
    public string AddCustomCombo(string name, string type, params (double Factor, string Case)[] pairs)
    {
      CheckCancel();
      var parsedType = LoadUtilities.Parse(type);
      // A null parse result, Deflections and AllowableAndDeflections are all rejected; the message
      // lists the names of Strength, Allowable and NoDesign as the accepted types.
      if (parsedType is null or CombinationType.Deflections or CombinationType.AllowableAndDeflections)
      {
        var types = Print(new[]
        {
          CombinationType.Strength,
          CombinationType.Allowable,
          CombinationType.NoDesign
        }.Enumerate().Select(LoadUtilities.CombinationTypeName));
        return $"Unrecognized combination type '{type}'. Please enter one of the following: {types}.";
      }
      var c = new FactoredCombination(name, "Custom", parsedType.Value, false, true);

      foreach (var (factor, caseName) in pairs)
      {
        // Zero counts as invalid along with negative factors.
        if (factor <= 0) return "Load case factors must be positive.";
        if (string.IsNullOrWhiteSpace(caseName))
          return "Case names must be defined.";
        var sc = FindCase(caseName);
        if (sc == null)
          return $"Couldn't find case '{caseName}'";
        c.AddServiceCase(sc, factor);
      }

      if (!VF.Controller.AddCustomCombination(c))
        return "Add combination failed";
      return $"Added combination '{name}'";
    }

    #endregion

    #region Clearing Loads

    public string DeleteLoad(string modelObject)
    {
      CheckCancel();
      var c = mUI.VisibleCase();
      if (c == null) return "Must have a visible service case.";
      return DeleteLoad(c.Name, modelObject);
    }

    /// <summary>
    /// Finds the model object among every selectable object, then removes only this case's loads
    /// whose DataElement is that same instance.
    /// </summary>
    public string DeleteLoad(string @case, string modelObject)
    {
      CheckCancel();
      var sc = FindCase(@case);
      if (sc == null) return CouldntFind(@case);
      var obj = Find(modelObject, Project.Model.AllSelectableObjects);
      if (obj == null) return CouldntFind(modelObject);
      // The match is by reference, not by name. When the object has no load in this case, Delete
      // is called with an empty list, and the result string follows whatever Delete returns.
      var loads = sc.Loads.Where(l => ReferenceEquals(obj, l.DataElement)).ToList();
      if (!VF.Controller.Delete(loads))
        return "Failed";

      return "Deleted";
    }

    public string ClearLoads()
    {
      CheckCancel();
      var c = mUI.VisibleCase();
      if (c == null) return "Must have a visible service case.";
      return ClearLoads(c.Name);
    }

    /// <summary>
    /// Passes the case's whole Loads collection to Delete, not a copy.
    /// </summary>
    public string ClearLoads(string @case)
    {
      var sc = FindCase(@case);
      if (sc == null) return CouldntFind(@case);
      var loads = sc.Loads;
      if (!VF.Controller.Delete(loads))
        return "Failed";

      return "Deleted";
    }

    #endregion

    #region Analysis

    /// <summary>
    /// None of the three steps supplies a result, so a completed step reports just "Successful".
    /// </summary>
    public Task<string> Meshing() => Analyze(() => Project.MeshingInfo, () => null);

    public Task<string> Stability() => Analyze(() => Project.StabilityInfo, () => null);

    public Task<string> Analysis() => Analyze(() => Project.AnalysisInfo, () => null);

    private async Task<string> Analyze(Func<TaskInfo> getInfo, Func<object> getResult)
    {
      var info = getInfo();
      // Yields instead of blocking so the UI-driven task can keep advancing on the same context;
      // the loop exits only once the step has reported (no info yet means it has not) and the
      // status is neither Running nor WaitingForInput.
      while (info == null || info.Status == TaskStatus.Running || info.Status == WaitingForInput)
      {
        await Task.Yield();
        info = getInfo();
      }

      // The result is read only after the loop, so it reflects the finished step rather than a
      // partial state.
      var result = getResult();
      // NotStarted returns the bare error message, Error adds a prefix and a line break, and any
      // status not listed falls to "Running".
      switch (info.Status)
      {
        case TaskStatus.NotStarted: return info.ErrorMessage;
        case Error: return $@"Error: 
{info.ErrorMessage}";
        case Cancelled: return "Cancelled";
        case Completed: return result == null ? "Successful" : $"Successful with result: {result}";
        default: return "Running";
      }
    }

    /// <summary>
    /// Looks up the status of the titled item through mUI.
    /// </summary>
    public int Status(string itemTitle) => mUI.GetStatus(itemTitle);

    #endregion

    #region Results

    /// <summary>
    /// Lists the full name of every result case; the two variants below keep only the Service or
    /// Strength cases.
    /// </summary>
    public List<string> Results() => GetResults().Select(r => r.FullName).ToList();

    public List<string> ServiceResults() =>
      GetResults().Where(r => r.Type == LoadCaseType.Service).Select(r => r.FullName).ToList();

    public List<string> StrengthResults() =>
      GetResults().Where(r => r.Type == LoadCaseType.Strength).Select(r => r.FullName).ToList();

    #region Displacement

    /// <summary>
    /// Flattens the local z displacements of every plate result in every result case into one
    /// sequence before taking the extreme.
    /// </summary>
    public double Displacement(bool max)
      => GetDisplacement(GetResults().SelectMany(AllDisplacements), max);

    /// <summary>
    /// The return type is double, so a missing case is reported by throwing ArgumentException with
    /// the not-found message instead of returning it.
    /// </summary>
    public double Displacement(string resultCase, bool max)
    {
      CheckCancel();
      var r = GetResultCase(resultCase);
      if (r == null) throw new ArgumentException(CouldntFind(resultCase));
      return GetDisplacement(AllDisplacements(r), max);
    }

    /// <summary>
    /// Reads the LocalZ entry of the plate result at the given point and converts it like the
    /// extremes.
    /// </summary>
    public double Displacement(string result, double x, double y)
      => ExternalDisp(PlateResultAt(result, x, y)[PlateDisplacement.LocalZ]);

    /// <summary>
    /// max picks the largest signed value and otherwise the smallest, which is the most negative
    /// displacement; an empty sequence gives 0 without any unit conversion.
    /// </summary>
    private double GetDisplacement(IEnumerable<double> displacements, bool max)
    {
      CheckCancel();
      if (!displacements.Any())
        return 0;
      return ExternalDisp(max ? displacements.Max() : displacements.Min());
    }

    private static IEnumerable<double> AllDisplacements(ResultCase resultCase)
      => resultCase.PlateResults.SelectMany(r => r.LocalDisplacementZ);

    /// <summary>
    /// Converts an internal displacement into the current small-length unit for output.
    /// </summary>
    private double ExternalDisp(double disp) => Unit.ConvertToCurrent(disp, ETUnit.LENGTH_SMALL_UNIT);

    #endregion

    #region Moments, Shears, and Bearing

    /// <summary>
    /// The selectors choose which field of each case's plate extremes ProjectPlateResult reduces.
    /// Moments use the linear moment unit, shears the linear force unit, and bearing the pressure
    /// unit.
    /// </summary>
    public double MomentX(bool max)
      => ProjectPlateResult(max, r => r.Extremes.Plates.MomentX, ETUnit.LINEAR_MOMENT_UNIT);

    public double MomentY(bool max)
      => ProjectPlateResult(max, r => r.Extremes.Plates.MomentY, ETUnit.LINEAR_MOMENT_UNIT);

    public double MomentXY(bool max)
      => ProjectPlateResult(max, r => r.Extremes.Plates.MomentXY, ETUnit.LINEAR_MOMENT_UNIT);

    public double ShearX(bool max)
      => ProjectPlateResult(max, r => r.Extremes.Plates.ShearX, ETUnit.LINEAR_FORCE_UNIT);

    public double ShearY(bool max)
      => ProjectPlateResult(max, r => r.Extremes.Plates.ShearY, ETUnit.LINEAR_FORCE_UNIT);

    public double Bearing(bool max)
      => ProjectPlateResult(max, r => r.Extremes.Plates.Bearing, ETUnit.PRESSURE_UNIT);

    #endregion

    #endregion
  }
}

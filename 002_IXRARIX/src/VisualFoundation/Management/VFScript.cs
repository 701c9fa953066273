using IXRARIX.Core;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units.Support;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Design;
using IXRARIX.Core.Licensing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using Microsoft.CodeAnalysis.Text;
using System.Reflection;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data.Design;

namespace IXRARIX.VisualFoundation.Management {
  //##################################################################################################
  public partial class VFScript : IScript {
    #region Fields

    private static readonly ScriptOptions mOptions;
    private readonly IScriptUI mUI;
    private ScriptState<object> mScript;
    private CancellationTokenSource mCancel;

    #endregion

    #region Constructors
    
    public VFScript(IScriptUI ui) {
      mUI = ui;
      mScript = CleanScript();
    }

    #endregion

    #region Interface Methods
    
    public Task<string> Evaluate(string input) {
      try {
        input = CheckScriptFile(input);
        mCancel = new CancellationTokenSource();

        mScript = mScript.ContinueWithAsync(input, mOptions, mCancel.Token).Result;

        if (mScript.ReturnValue is Task<string> task) {
          return task; }
        if (mScript.ReturnValue is string str) {
          return Task.FromResult(str); }

        return Task.FromResult((string) null); }
      catch (AggregateException e) {
#if (DEBUG)
        return Task.FromResult(string.IsNullOrWhiteSpace(e.InnerException.Message) ? e.Message : e.InnerException.Message);
#else
        return Task.FromResult(e.Message);
#endif
        }
      catch (Exception e) {
#if (DEBUG)
        return Task.FromResult(string.IsNullOrWhiteSpace(e.Message) ? e.ToString() : e.Message);
#else
        return Task.FromResult(e.Message);
#endif
        }
    }
    
    public void Clear() {
      mScript = CleanScript(); }

    public void OnError() {
      Quit(); }

    public void Quit() {
      mCancel?.Cancel(); }

    public void OnChange(IChange change) {
      // No dynamic variables in this interface
      }
    
    #endregion

    #region Private
    
    private ScriptState<object> CleanScript() {
      return CSharpScript.RunAsync("", mOptions, this).Result;
    }
        
    private static string CheckScriptFile(string line) {
      return File.Exists(line) ? File.ReadAllText(line) : line; }

    #endregion

    #region UI Operations ---------------------------------------------------------

    public string PickConcrete() {
      return mUI.PickConcrete(); }
    
    public string PickMaterial() {
      return mUI.PickMaterial(); }

    public string PickDatabaseSection() {
      return mUI.PickDatabaseSection(); }

    public string PickParametricSection() {
      return mUI.PickParametricSection(); }
    
    #endregion
    
    #region Utilities -------------------------------------------------------------
    
    public string Help() {
      LaunchHelp("#ScriptOverview.html");
      return "Launching script help file."; }

    public string Help(string commandName) {
      if (typeof(VFScript).GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)
          .Any(x => string.Compare(x.Name, commandName, StringComparison.InvariantCultureIgnoreCase) == 0)) {
        LaunchCommandHelp(commandName);
        return $"Launching help file for '{commandName}'."; }
      
        LaunchCommandHelp(null);
        return $"Command '{commandName}' not found.  Launching command help file."; }
    
    private static void LaunchHelp(string arg) {
      var info1 = new ProcessStartInfo {
        FileName = @"Explorer.exe",
        Arguments = $"https://help.example/vf/{Product.Information.Major}/index.html" + arg};
      new Process {StartInfo = info1}.Start(); }
    
    #endregion

    #region Unit Operations

    public string SetUnits(string style) {
      CheckCancel();
      var name = Unit.UnitStyleNames.FirstOrDefault(x => string.Compare(x, style, StringComparison.InvariantCultureIgnoreCase) == 0);
      if (name == null) {
        return "Unknown unit style. Please use one of the following:" + Environment.NewLine + string.Join(Environment.NewLine, Unit.UnitStyleNames); }

      Unit.UnitStyle = name;
      VF.Controller.UnitsChange();
      return $"Unit style set to {name}"; }
      
    public string SetDisplayPrecision(int precision) {
      if (precision < 0) {
        return "Precision cannot be negative."; }
      if (precision > DisplayPrecision.MaxDecimals) {
        return $"Precision cannot be greater than {DisplayPrecision.MaxDecimals}."; }

      Unit.DisplayDecimalPlaces = precision;
      VF.Controller.UnitsChange();
      return $"Precision set to {precision} decimal places."; }

    #endregion
    
    #region Selection Operations

    public string Select(params string[] names) {
      CheckCancel();
      var objs = Project.AllSelectableObjects
        .Where(x => names.Contains(x.Name, StringComparer.InvariantCultureIgnoreCase))
        .ToArray();

      if (!objs.Any()) {
        return "Could not find the requested items."; }

      VF.Controller.ChangeSelection(objs);
      return "Object(s) selected."; }

    public void Delete(params string[] names) {
      if (Select(names) == "Object(s) selected.") {
        Delete(); }
    }

    public void Delete() {
      CheckCancel();
      VF.Controller.DeleteSelected();
      }

    public void DeleteAll() {
      CheckCancel();
      VF.Controller.UnselectAll();
      VF.Controller.ChangeSelection(VF.Controller.Project.Vertices);
      Delete();
    }

    public string Zoom(string name) {
      CheckCancel();
      var obj = Project.AllSelectableObjects.FirstOrDefault(x => string.Compare(x.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0);
      if (obj == null) {
        return "Could not find the requested item."; }

      mUI.ZoomToObject(obj);
      return "Zoomed";
      }
    
    #endregion
    
    #region Output Operations

    public string Print(IEnumerable<string> names) {
      return string.Join(", ", names); }

    public string List(IEnumerable<string> names) {
      return string.Join(Environment.NewLine, names); }
    
    public async Task SetVisibleRC(string resultCase) {
      using var _ = WaitCursorScope.Short;
      await mUI.SetVisRC(GetResultCase(resultCase)); }
    
    #endregion
    
    #region Project Operations ----------------------------------------------------

    public void SetTitle(string title) => ModCriteria(x => x.ProjectTitle = title);
    
    public void SetBillingReference(string billing) => ModCriteria(x => x.BillingInformation = billing);
    
    public void SetProjectNotes(string notes) => ModCriteria(x => x.ProjectNotes = notes);

    public void SetNodalTolerance(double tolerance) => ModCriteria(x => x.NodalTolerance = ConvLL(tolerance));

    public void SetMeshCoarse() => ModMesh(MeshDensityType.Coarse);
    public void SetMeshMedium() => ModMesh(MeshDensityType.Normal);
    public void SetMeshFine() => ModMesh(MeshDensityType.Fine);
    private void ModMesh(MeshDensityType type) => ModCriteria(x => x.MeshType = type);
    public void SetMeshCustom(int elementCount) => ModCriteria(x => { x.MeshType = MeshDensityType.UserDefined; x.ApproximateElementCount = elementCount; });

    public void SetEFactor(double factor) => ModCriteria(x => x.ConcreteEFactor = factor);

    public string ThicknessOverlap(string setting) {
      var options = new[] {
        (label: "Add", value: FoundationBoundary.OverlapThickness.UseSum),
        (label: "Smallest", value: FoundationBoundary.OverlapThickness.UseSmallest),
        (label: "Largest", value: FoundationBoundary.OverlapThickness.UseLargest)}.Enumerate();

      var opt = options.FirstOrDefault(x => string.Compare(x.label, setting, StringComparison.InvariantCultureIgnoreCase) == 0);
      if (opt.label == null) {
        return $"{CouldntFind(setting)} Use one of the following:\n{Print(options.Select(x => x.label))}"; }

      ModCriteria(x => x.OverlapThicknessType = opt.value);
      return $"Changed thickness overlap setting to {opt.label}";
      }

    public string SoilOverlap(string setting) {
      var options = new[] {
        (label: "Add", value: FoundationBoundary.OverlapModulus.UseSum),
        (label: "Smallest", value: FoundationBoundary.OverlapModulus.UseSmallest),
        (label: "Largest", value: FoundationBoundary.OverlapModulus.UseLargest),
        (label: "Average", value: FoundationBoundary.OverlapModulus.UseAverage)}.Enumerate();

      var opt = options.FirstOrDefault(x => string.Compare(x.label, setting, StringComparison.InvariantCultureIgnoreCase) == 0);
      if (opt.label == null) {
        return $"{CouldntFind(setting)} Use one of the following:\n{Print(options.Select(x => x.label))}"; }

      ModCriteria(x => x.OverlapModulusType = opt.value);
      return $"Changed modulus overlap setting to {opt.label}";
    }

    public string SetMaterial() {
      return SetMaterial(PickConcrete()); }

    public string SetMaterial(string concrete) {
      CheckCancel();
      
      if (concrete == null) {
        return null; }

      var mat = MaterialDatabase.DB.FindMaterial(concrete);
      if (mat == null) {
        return CouldntFind(concrete); }

      if (mat is not Concrete c) {
        return "Material must be concrete."; }

      if (!VF.Controller.ChangeMaterial(c)) {
        return "Failed to change material."; }

      return $"Foundation material changed to {concrete}."; }
      
    
    public void CheckStabilityService() => ModCriteria(x => x.StabilityCheckLevel = GeotechCheckLevel.Service);
    public void CheckStabilityStrength() => ModCriteria(x => x.StabilityCheckLevel = GeotechCheckLevel.Strength);

    public void OverturningFS(double fs) => ModCriteria(x => x.OverturningSafetyFactor = fs);
    public void UpliftFS(double fs) => ModCriteria(x => x.UpliftSafetyFactor = fs);
    public void SlidingFS(double fs) => ModCriteria(x => x.SlidingSafetyFactor = fs);
    public void ReduceSeismicOVT(bool reduce) => ModCriteria(x => x.ReduceSeismicOverturning = reduce);

    public void SlidingResistanceX(double resistance) => ModCriteria(x => x.AdditionalSlidingResistanceX = Conv(ETUnit.FORCE_UNIT, resistance));
    public void SlidingResistanceY(double resistance) => ModCriteria(x => x.AdditionalSlidingResistanceY = Conv(ETUnit.FORCE_UNIT, resistance));

    public void CheckBearingService() => ModCriteria(x => x.BearingPressureType = GeotechCheckLevel.Service);
    public void CheckBearingStrength() => ModCriteria(x => x.BearingPressureType = GeotechCheckLevel.Strength);
    public void SetBearingPressure(double pressure) => ModCriteria(x => x.AllowableBearingPressure = Conv(ETUnit.PRESSURE_UNIT, pressure));
    public void SetBearingIncrease(double factor) => ModCriteria(x => x.WindAndSeismicBearingIncrease = factor);
    public void SetFriction(double coefficient) => ModCriteria(x => x.SlidingCoefficientOfFriction = coefficient);
    public void SetPassivePressure(double pressure) => ModCriteria(x => x.PassivePressure = Conv(ETUnit.PRESSURE_UNIT, pressure));

    private void ModCriteria(Action<Criteria> mod) {
      CheckCancel();
      var old = VF.Controller.Project.Criteria;
      var neo = new Criteria(old);
      mod(neo);
      VF.Controller.ModifyCriteria(old, neo); }

    #endregion

    #region Vertex Operations -----------------------------------------------------

    public List<string> Vertices() => List(Project.Model.Vertices);

    public string MoveTo(string vertex, double x, double y) {
      CheckCancel();

      var v = FindVertex(vertex);
      if (v == null) {
        return CouldntFind(vertex); }

      var neo = new Vertex(v) {X = ConvLL(x), Y = ConvLL(y)};

      if (!VF.Controller.ModifyVertex(v, neo)) {
        return "Failed"; }

      return "Modified"; }

    public string MoveTo(string vertex, Location location) => MoveTo(vertex, location.X, location.Y);

    public string MoveBy(string vertex, double dx, double dy) {
      CheckCancel();

      var v = FindVertex(vertex);
      if (v == null) {
        return CouldntFind(vertex); }

      var neo = new Vertex(v);
      neo.X += ConvLL(dx);
      neo.Y += ConvLL(dy);
      
      if (!VF.Controller.ModifyVertex(v, neo)) {
        return "Failed"; }

      return "Modified"; }

    public double X(string vert) => Coord(vert, Cartesian.X);
    public double Y(string vert) => Coord(vert, Cartesian.Y);


    private static IPoint3D FindPt(string name) => FindVertex(name);
    private double Coord(string name, Cartesian c) {
      CheckCancel();
      var pt = FindPt(name);
      if (pt == null) {
        return double.NaN; }
      return pt.XYZ(c).Map(v => Unit.ConvertToCurrent(v, ETUnit.LENGTH_LARGE_UNIT)); }
    
    private static Vertex FindVertex(string vert) => Find(vert, Project.Model.Vertices);

    #endregion
    
    #region Slab Operations -------------------------------------------------------
    
    public List<string> Slabs() => List(Project.Model.Areas);

    public string AddSlab(List<double> x, List<double> y) {
      CheckCancel();
      if (x.Count < 3 || y.Count < 3) {
        return "Please specify at least three points."; }
      if (x.Count != y.Count) {
        return $"Need the same number of x and y coordinates."; }
      return AddSlabMsg(VF.Controller.AddArea(x.Zip(y, (a, b) => new Point3D(ConvLL(a), ConvLL(b))))); }
    
    public string AddSlab(params Location[] locations) {
      CheckCancel();
      if (locations == null || locations.Length < 3) {
        return "Please specify at least three locations."; }
      return AddSlabMsg(VF.Controller.AddArea(locations.Select(x => new Point3D(ConvLL(x.X), ConvLL(x.Y))))); }

    public string AddRectangleSlab(double x, double y, double width, double height) {
      CheckCancel();
      return AddSlabMsg(VF.Controller.AddRectangleBoundary(new Point3D(ConvLL(x), ConvLL(y)), ConvLL(width), ConvLL(height))); }

    public string AddCircleSlab(double x, double y, double radius) {
      CheckCancel();
      return AddSlabMsg(VF.Controller.AddCircleBoundary(new Point3D(ConvLL(x), ConvLL(y)), ConvLL(radius))); }
    
    public string AddPolygonSlab(double x, double y, double radius, int sides, double angle) {
      CheckCancel();
      return AddSlabMsg(VF.Controller.AddEqualSidePolygon(new Point3D(ConvLL(x), ConvLL(y)), ConvLL(radius), sides, Conv(ETUnit.ANGLE_UNIT, angle))); }

    private static string AddSlabMsg(bool added) {
      return AddMessage(added, Project.Model.Areas); }
    
    public string ToggleHole(string slab) => ModifySlab(slab, x => x.IsHole = !x.IsHole);
    public string SubgradeModulus(string slab, double modulus) => ModifySlab(slab, x => x.SubgradeModulus = Conv(ETUnit.DENSITY_UNIT, modulus));
    public string Thickness(string slab, double thickness) => ModifySlab(slab, x => x.Thickness = Conv(ETUnit.LENGTH_SMALL_UNIT, thickness));
    public string ToggleSelfWeight(string slab) => ModifySlab(slab, x => x.ApplySelfWeight = !x.ApplySelfWeight);

    public string Height(string slab, double height) {
      return ModifySlabDimension(slab, rectangle: x => x.Height = ConvLL(height), circle: x => x.Radius = ConvLL(height)); }
    public string Width(string slab, double width) {
      return ModifySlabDimension(slab, rectangle: x => x.Width = ConvLL(width), circle: x => x.Radius = ConvLL(width)); }
    public string Theta(string slab, double theta) {
      void SetAngle(Area x) => x.Theta = Conv(ETUnit.ANGLE_UNIT, theta);
      return ModifySlabDimension(slab, poly: SetAngle, rectangle: SetAngle); }
    public string Radius(string slab, double radius) {
      return ModifySlabDimension(slab, poly: x => x.Radius = ConvLL(radius), circle: x => x.Radius = ConvLL(radius)); }
    
    public string SideCount(string slab, int sideCount) => ModifySlabDimension(slab, poly: x => x.SideCount = sideCount);
    public string SideLength(string slab, double length) => ModifySlabDimension(slab, poly: x => x.SideLength = ConvLL(length));
    
    public string MoveCenterTo(string slab, double x, double y) {
      CheckCancel();
      var s = FindSlab(slab);
      if (s == null) {
        return CouldntFind(slab); }

      if (s.Type == Area.AreaType.CustomizedVertexList) {
        return "Operation not valid for a generic slab."; }

      return MoveTo(s.Center.Name, x, y); }

    public string MoveCenterTo(string slab, Location location) => MoveCenterTo(slab, location.X, location.Y);

    public string MoveCenterBy(string slab, double dx, double dy) {
      CheckCancel();
      var s = FindSlab(slab);
      if (s == null) {
        return CouldntFind(slab); }

      if (s.Type == Area.AreaType.CustomizedVertexList) {
        return "Operation not valid for a generic slab."; }

      return MoveBy(s.Center.Name, dx, dy); }

    private string ModifySlabDimension(string slab, Action<Area> poly = null, Action<Area> circle = null, Action<Area> rectangle = null) {
      return ModifySlab(slab, x => {
        switch (x.Type) {
          case Area.AreaType.EqualSidedPolygon:
            if (poly == null) { return "Operation not valid for an equal side polygon."; }
            poly(x);
            break;
          case Area.AreaType.Circle:
            if (circle == null) { return "Operation not valid for a circular slab."; }
            circle(x);
            break;
          case Area.AreaType.Rectangle:
            if (rectangle == null) { return "Operation not valid for a rectangular slab."; }
            rectangle(x);
            break; }
        return null; }); }
    
    private string ModifySlab(string slab, Action<Area> mod) => ModifySlab(slab, x => { mod(x); return null; });
    private string ModifySlab(string slab, Func<Area, string> mod) {
      CheckCancel();
      var v = FindSlab(slab);
      if (v == null) {
        return CouldntFind(slab); }

      var neo = new Area(v);
      var msg = mod(neo);
      if (msg != null) {
        return msg; }

      if (!VF.Controller.ModifyArea(v, neo)) {
        return "Failed"; }

      return "Modified"; }

    #endregion

    #region Reinforcing Operations ------------------------------------------------
    
    /// <summary>
    /// Optimize the single-mat design of a slab over the given bar patterns, each a (bar size,
    /// spacing) pair with the spacing in the small length unit, e.g. ("#5", 12), ("#6", 18).
    /// Bottom cover (small length unit) is the distance from the bottom of the slab to the
    /// centroid of the bars.
    /// </summary>
    public string SingleMat_Optimize(string slab, bool xBarsTop, double bottomCover, params (string, double)[] barPatterns) {
      return ModifyReinforcing(slab, x => {
        var opt = OptimizeOptions(barPatterns);
        if (opt.Value is string msg) {
          return msg; }

        return new SlabReinforcement(true, x.AreTopMatXBarsTopLayer, x.AreBottomMatXBarsTopLayer, xBarsTop, DesignApproach.Optimize,
          new OptimizationSets(opt.Resolve(y => y)), x.TwoMatTopCover, Conv(ETUnit.LENGTH_SMALL_UNIT, bottomCover));
      });
    }

    #region Helpers --------------------------------------------------------------
    
    private Return<List<SlabRebarSet>> OptimizeOptions((string, double)[] barPatterns) {
      if (barPatterns == null || barPatterns.Length == 0) {
        return "At least one bar pattern is required."; }

      var opt = barPatterns.Select(x => GetSet(x.Item1, x.Item2)).ToList();

      var err = opt.Select(x => x.GetError()).FirstOrDefault(x => x != null);
      if (err != null) {
        return err; }
      return opt.Resolve(x => x).ToList(); }

    #endregion

    #endregion
    }
  }

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Stability
{
  /// <summary>
  /// Checks various sliding, overturning, uplift calculations to ensure everything is stable
  /// </summary>
  public class StabilityCalculator
  {
    /// <summary>
    /// The public access to the stability calculator initiates calculations and does extensive error checking
    /// </summary>
    public static StabilitySummary Run(StabilityInput input, EventTaskProgress progress, Action checkCancel)
    {
      // The progress reset runs only on normal return; an exception skips it, and checkCancel is
      // never called.
      progress.StartNew("Stabilty");
      var calculator = new StabilityCalculator(input.Model, input.Loads, input.Criteria);
      var result = calculator.DoWork();
      progress.Reset();
      return result;
    }

    // required objects
    private readonly IReadonlyModel mModel;
    private readonly IReadonlyLoadManager mLoadManager;
    private readonly Criteria mCriteria;

    /// <summary>
    /// Never called directly
    /// </summary>
    private StabilityCalculator(IReadonlyModel model, IReadonlyLoadManager loads, Criteria criteria)
    {
      Debugging.AssertObject(model, "model sent to StabilityCalculator");
      Debugging.AssertObject(loads, "loads sent to StabilityCalculator");
      Debugging.AssertObject(criteria, "criteria sent to StabilityCalculator");
      mModel = model;
      mLoadManager = loads;
      mCriteria = criteria;
    }

    /// <summary>
    /// This creates the import status data and does a bunch of stability calculations
    /// </summary>
    private StabilitySummary DoWork()
    {
      // At least three outside corners are needed for a polygon, and the hull, passive width and
      // edges below all depend on one.
      if (mModel.Foundation?.OutsideBoundary == null || !mModel.Foundation.HasABoundary || mModel.Foundation.OutsideBoundary.Count() < 3)
      {
        return StabilitySummary.Empty.WithItem(new StabilityMessage("No Boundary",
          "The foundation does not have a well defined single outside boundary.", CurrentStatus.FAILED)).WithError("No Boundary");
      }

      var result = StabilitySummary.Empty.WithItem(new StabilityMessage("Boundary Exists",
        "The foundation has a well defined boundary.", CurrentStatus.COMPLETED));

      List<string> leMessages = new List<string>();
      List<string> warnings = new List<string>();
      // Errors stop the run here, before the load checks; warnings are reported but calculation
      // continues.
      var problemFree = Project.IsModelFreeFromProblems(mModel, mLoadManager, mCriteria, leMessages, warnings);
      if (problemFree)
      {
        result = warnings.Count > 0 ? result.WithItem(new StabilityMessage("Model Warnings", BuildFlyOver(warnings),
          CurrentStatus.WARNING, ProblemTables)) : result.WithItem(new StabilityMessage("Model OK", "No model errors", CurrentStatus.COMPLETED));
      }
      else
      {
        return result.WithItem(new StabilityMessage("Model Errors", BuildFlyOver(leMessages), CurrentStatus.FAILED,
          ProblemTables)).WithError("Model Errors");
      }


      // don't allow stability calculations with no loads this includes self weight of structure
      if (!mLoadManager.FactoredCombinations.Any(fc => mCriteria.IsUsedForStability(fc)))
      {
        return result.WithItem(new StabilityMessage("Load Status",
          "No Stability Load Combinations exist in the project. \nDefine one or more load combinations in the Load Case Manager.",
          CurrentStatus.FAILED)).WithError("No Stability Load Combinations exist");
      }

      if (!mLoadManager.FactoredCombinations.Any(fc => fc.CombinationType == CombinationType.Strength))
      {
        return result.WithItem(new StabilityMessage("Load Status",
          "No Strength (LRFD) Load Combinations exist in the project. \nChoose at least 1 LRFD Building Code in the Load Case Manager Load Combinations Tab.",
          CurrentStatus.FAILED)).WithError("No Stability Load Combinations exist");
      }


      // Loads can come from self weight alone, so an empty load list is not a failure if any area,
      // wall or grade beam carries self weight.
      var hasLoads = mLoadManager.AllLoads.Count() > 0;
      if (!hasLoads)
      {
        hasLoads = mModel.Areas.Any(a => a.Mesh.IncludeSelfWeight);
      }

      if (!hasLoads)
      {
        hasLoads = ImmutableList<Member>.Empty.AddRange(mModel.Walls).AddRange(mModel.GradeBeams).Any(m => m.NeedSelfWeight);
      }

      if (!hasLoads)
      {
        return result.WithItem(new StabilityMessage("Load Status",
          "No loads exist. You need to apply loads through self weight, columns, or area loads.",
          CurrentStatus.FAILED)).WithError("No Loads");
      }

      List<IReportTable> loadTables = new List<IReportTable>();
      AddTable(loadTables, t => t is ServiceCaseTable);
      AddTable(loadTables, t => t is FactoredCombinationTable);

      if (mLoadManager.AllLoads.Any(l => l is PierLoad))
      {
        AddTable(loadTables, t => t is PierLoadTable);
      }

      if (mLoadManager.AllLoads.Any(l => l is MemberLoad))
      {
        AddTable(loadTables, t => t is WallLoadTable);
        AddTable(loadTables, t => t is GradeBeamLoadTable);
        AddTable(loadTables, t => t is CompoundWallLoadTable);
      }

      // Uniform and non-uniform area loads are listed in separate tables; both may be present.
      if (mLoadManager.AllLoads.Any(l => l is AreaLoad && ((AreaLoad)l).PressureLoadType == AreaLoad.PressureType.Uniform))
      {
        AddTable(loadTables, tab => tab is UniformAreaLoadTable);
      }

      if (mLoadManager.AllLoads.Any(l => l is AreaLoad && ((AreaLoad)l).PressureLoadType != AreaLoad.PressureType.Uniform))
      {
        AddTable(loadTables, tab => tab is LinearAreaLoadTable);
      }

      // Only non-empty service cases are counted in the heading.
      var caseCount = mLoadManager.ServiceCases.Count(sc => !sc.IsEmpty);
      return result.WithItem(new StabilityMessage("Load Status (" + caseCount + " cases)", "Loads exist.\nClick for load case tables.", CurrentStatus.COMPLETED, loadTables))
        .WithItem(CheckStability());
    }

    private static void AddTable(List<IReportTable> tableList, Func<IReportTable, bool> predicate)
    {
      // FirstOrDefault may add null when the factory lacks a matching table.
      tableList.Add(TableFactory.Instance.Tables.FirstOrDefault(predicate));
    }

    private static IEnumerable<IReportTable> ProblemTables
    {
      get { return TableFactory.Instance.Tables.Where(t => t is WarningsTable); }
    }

    /// <summary>
    /// Calculates if the structure is stable for each combo, given by user
    /// </summary>
    private StabilityResult CheckStability()
    {
      List<StabilityCheck> combinationChecks = new List<StabilityCheck>();

      var selfWeightLoads = SelfWeightResultants();

      foreach (var fc in mLoadManager.FactoredCombinations)
      {
        // A combination is checked only if it uses stability and at least one non-empty case has a
        // non-zero factor; other combinations produce no check at all.
        if (fc.CasesAndFactors.Any(pair => !pair.Key.IsEmpty && pair.Value.NotZero()) && mCriteria.IsUsedForStability(fc))
        {
          var result = CheckCombinationStability(fc, selfWeightLoads);
          Debugging.AssertObject(result, "details from UpdateStabilityData");
          combinationChecks.Add(result);
        }
      }

      return new StabilityResult(combinationChecks, mCriteria.SlidingSafetyFactor, mCriteria.UpliftSafetyFactor, mCriteria.OverturningSafetyFactor);
    }

    private StabilityCheck CheckCombinationStability(FactoredCombination fc, IReadOnlyList<ResultantLoad> selfWeightLoads)
    {
      return new StabilityCheck(new FactoredCombinationInfo(fc.CombinationType, fc.Name, fc.EffectiveEquation, fc.ID),
        CheckSliding(fc, selfWeightLoads), CheckUplift(fc, selfWeightLoads), CheckOverturning(fc, selfWeightLoads));
    }

    /// <summary>
    /// Check the sliding basics of the foundation and adds data to a SlidingCheck
    /// which gets added to a StabilityCheck object
    /// </summary>
    /// <returns></returns>
    private SlidingCheck CheckSliding(FactoredCombination factoredCase, IEnumerable<ResultantLoad> selfWeightLoads)
    {
      // get a list of loads that have been case factored
      IReadOnlyList<ResultantLoad> resultantLoads = GetResultants(factoredCase);

      // figure out the X and Y loads and make a vector with resultant direction
      var totalXLoad = resultantLoads.Select(resultant => resultant.Force.X).Sum();
      // The planar resultant, for example X = 3 and Y = 4, gives a sliding force of 5, and Atan2
      // gives the angle used for passive and extra resistance.
      var totalYLoad = resultantLoads.Select(resultant => resultant.Force.Y).Sum();

      var total = Math.Sqrt(Math.Pow(totalXLoad, 2) + Math.Pow(totalYLoad, 2));

      var slidingAngle = Math.Atan2(totalYLoad, totalXLoad); // radians

      // normal force
      var appliedNormalForce = -1 * resultantLoads.Select(resultant => resultant.Force.Z).Sum();
      var factoredWeight = -1 * FactoredWeight(factoredCase, selfWeightLoads);

      // add in friction equal to the normal force (disregard negative foces, uplift should not create friction)
      var normalForces = Math.Max(appliedNormalForce + factoredWeight, 0);

      double frictionalResistance = FrictionalSlidingResistance(normalForces);

      double passiveResistance = PassiveSlidingResistance(slidingAngle);

      double pileResistance = PileSlidingResistance();

      double additionalResistance = AdditionalSlidingResistance(slidingAngle);

      var totalResistance = frictionalResistance + passiveResistance + additionalResistance + pileResistance;

      var slidingSafetyFactor = CalcSafetyFactor(totalResistance, total);

      return new SlidingCheck(factoredCase.EffectiveEquation, total, slidingAngle, totalResistance, frictionalResistance,
                              passiveResistance, additionalResistance, pileResistance, slidingSafetyFactor);
    }

    private double FrictionalSlidingResistance(double normalForce)
    {
      return Math.Abs(normalForce) * mCriteria.SlidingCoefficientOfFriction;
    }

    private double PassiveSlidingResistance(double slidingForceAngle)
    {
      //First get rotate the boundary by the sliding force angle
      var polyFoundation = new Polygon3D(mModel.Foundation.OutsideBoundary);
      var boundary = RotateBoundary(polyFoundation, -slidingForceAngle);

      double minX = 1e99;
      double minY = 1e99;
      double maxX = -1e99;
      double maxY = -1e99;

      foreach (var loc3D in boundary)
      {
        minX = Math.Min(minX, loc3D.X);
        minY = Math.Min(minY, loc3D.Y);
        maxX = Math.Max(maxX, loc3D.X);
        maxY = Math.Max(maxY, loc3D.Y);
      }

      var height = maxY - minY;

      // average foundation depth
      var edgePoints = (mModel.Foundation.MaximumThickness + mModel.Foundation.MinimumThickness) / 2;

      var totalPressure = height * edgePoints * mCriteria.PassivePressure;
      return totalPressure;
    }

    private double PileSlidingResistance()
    {
      if (mModel.Piles.Any())
      {
        if (mCriteria.InfinitePileResistance)
        {
          // The infinite-resistance value must stay finite so that resistance divided by force
          // does not overflow; 1E30 over any real load still gives a large finite factor.
          return 1E30; //just a big number that will not cause an overflow when normalized
        }
        else
        {
          return mCriteria.PilePassiveForce;
        }
      }
      else
      {
        return 0;
      }
    }

    private double AdditionalSlidingResistance(double slidingForceAngle)
    {
      // Additional resistance is split between axes by the sliding direction; sliding along X gets
      // the full X value and none of Y.
      return
        Math.Abs(Math.Cos(slidingForceAngle)) * mCriteria.AdditionalSlidingResistanceX +
        Math.Abs(Math.Sin(slidingForceAngle)) * mCriteria.AdditionalSlidingResistanceY;
    }

    /// <summary>
    /// Rotates the polygons points
    /// </summary>
    /// <param name="polygon"></param>
    /// <param name="xyPlaneAngle">In radians</param>
    /// <returns>List of Point3D</returns>
    private List<IPoint3D> RotateBoundary(IPolygon3D polygon, double xyPlaneAngle)
    {
      var rotatedPoints = new List<IPoint3D>();
      foreach (var point in polygon.CornerPoints)
      {
        var sin_A = Math.Sin(xyPlaneAngle);
        var cos_A = Math.Cos(xyPlaneAngle);

        var xPrime = point.X * cos_A - point.Y * sin_A;
        var yPrime = point.X * sin_A + point.Y * cos_A;
        var zPrime = point.Z;

        var rotatedPoint = new Point3D(xPrime, yPrime, zPrime);

        rotatedPoints.Add(rotatedPoint);

      }

      return rotatedPoints;
    }

    /// <summary>
    /// Check the uplift basics of the foundation and adds data to an UpliftCheck
    /// which gets added to a StabilityCheck object
    /// </summary>
    /// <returns></returns>
    private UpliftCheck CheckUplift(FactoredCombination factoredCase, IEnumerable<ResultantLoad> selfWeightLoads)
    {
      IReadOnlyList<ResultantLoad> resultantLoads = GetResultants(factoredCase);

      // positive applied loads
      var appliedPositive = resultantLoads.Select(rl => rl.Force.Z).Where(load => load >= 0).Sum();

      // uplift needs to be negative for convention, calc: MaxUplift = AppliedNegativeVerticalLoad + factoredWeight
      var negativeVerticalLoad = HaveTensionPiles ? 1E30 : NegativeVerticalLoad(factoredCase, resultantLoads, selfWeightLoads);

      var safetyFactor = CalcSafetyFactor(negativeVerticalLoad, appliedPositive);

      return new UpliftCheck(factoredCase.EffectiveEquation, appliedPositive, negativeVerticalLoad, safetyFactor);
    }

    /// <summary>
    /// For each edge in the foundation (to find the critical edge
    /// This calculates the moments AROUND each edge to find the percentages of over turning
    /// </summary>
    private IReadOnlyList<OverturningCheck> CheckOverturning(FactoredCombination factoredCase, IReadOnlyList<ResultantLoad> selfWeightLoads)
    {
      // The overturning edges come from the convex hull, because the foundation tips about hull
      // edges, not about edges of re-entrant corners.
      var convexBoundary = new Convex2DHull(0);
      foreach (var cornerPoint in mModel.Foundation.OutsideBoundary)
      {
        convexBoundary.AddPoint(cornerPoint.X, cornerPoint.Y);
      }

      var boundary = convexBoundary.Hull;

      var boundaryCount = boundary.CornerPoints.Count();

      // collect lists of vertex and lines for checking of foundation with rotated loads
      var boundaryVerticies = SetupBoundaryVerticies(boundary);
      var boundaryDirections = SetupBoundaryDirections(boundary);

      var resultantLoads = GetResultants(factoredCase);

      var allOvertChecks = new List<OverturningCheck>();

      for (var boundaryIndex = 0; boundaryIndex < boundaryCount; boundaryIndex++)
      {
        var onAxis = boundaryVerticies[boundaryIndex];
        var axisVector = boundaryDirections[boundaryIndex];

        // get the overturning at this edge location
        // Negative resultant is negative sum of moment about point at the edge-corner
        // Overturning is equal to the moment from all loads about the edge at the corner
        var check = CheckOverturningHere(factoredCase, selfWeightLoads, resultantLoads, onAxis, axisVector);
        allOvertChecks.Add(check);
      }

      return allOvertChecks;
    }


    private OverturningCheck CheckOverturningHere(FactoredCombination factoredCase, IReadOnlyList<ResultantLoad> selfWeightLoads,
      IReadOnlyList<ResultantLoad> resultantLoads, Vertex aboutPoint, IVector3D aboutAxis)
    {
      double resistMoment = 0;

      foreach (var lpPair in factoredCase.CasesAndFactors)
      {
        var serviceLoadCase = lpPair.Key;
        var caseFactor = lpPair.Value;

        // A combination may hold null cases; they add nothing to the resisting moment.
        if (serviceLoadCase == null)
          continue;

        if (serviceLoadCase.HasSelfWeight)
        {
          // Self weight always counts as resisting here, regardless of its sign about the edge,
          // and is scaled by each case factor whose case carries self weight.
          var forceV = caseFactor * selfWeightLoads.Sum(load => MomentAboutAxis(load.Force.Z, load.Location, aboutPoint, aboutAxis));
          resistMoment += Math.Abs(forceV);
        }
      }

      bool isSelfwtMomentPositive = IsSelfwtMomentPositive(aboutPoint, aboutAxis);

      double overtMoment = 0;

      foreach (var resultant in resultantLoads)
      {
        // The seismic reduction scales only the overturning part, never the resisting part.
        var seismicOvtReduction = SetSeismicOvtReduction(mCriteria.ReduceSeismicOverturning, resultant.LoadSource);

        double forceMoment = MomentAboutAxis(resultant.Force.Z, resultant.Location, aboutPoint, aboutAxis);
        resistMoment += AddResistMoment(forceMoment, isSelfwtMomentPositive);
        overtMoment += AddOvtMoment(forceMoment, isSelfwtMomentPositive, seismicOvtReduction);

        double loadMoment = MomentAboutAxis(resultant.Moment, aboutAxis);
        loadMoment += SlidingForceMomentAboutAxis(resultant, aboutAxis);
        resistMoment += AddResistMoment(loadMoment, isSelfwtMomentPositive);
        overtMoment += AddOvtMoment(loadMoment, isSelfwtMomentPositive, seismicOvtReduction);
      }

      // Tension-capable piles on the foundation make overturning resistance effectively unlimited,
      // so the safety factor becomes very large.
      if (HaveTensionPiles)
      {
        resistMoment = 1E30;
      }

      return new OverturningCheck(factoredCase.EffectiveEquation, overtMoment, resistMoment, CalcSafetyFactor(resistMoment, overtMoment), aboutPoint.Name);
    }

    /// <summary>
    /// Uses a small unit downward load at each plate centroid only to learn the sign of self weight
    /// about this edge, so plate weight values do not affect the result.
    /// </summary>
    private bool IsSelfwtMomentPositive(IPoint3D aboutPoint, IVector3D aboutAxis)
    {
      double moment = 0;
      foreach (var plate in mModel.Plates)
      {
        // Passing true gives the 0.001 direction-only load, not the plate weight.
        var load = GetSelfWeightLoad(plate, true);
        moment += MomentAboutAxis(load.Force.Z, load.Location, aboutPoint, aboutAxis);
      }
      return moment >= 0;
    }

    private double MomentAboutAxis(double force, IPoint3D forcePoint, IPoint3D aboutPoint, IVector3D aboutAxis)
    {
      return MomentAboutAxis(Moment(force, forcePoint, aboutPoint), aboutAxis);
    }

    private IVector3D Moment(double force, IPoint3D forcePoint, IPoint3D aboutPoint)
    {
      Vector3D mvector = new Vector3D(aboutPoint, forcePoint);
      Vector3D mforce = new Vector3D(0d, 0d, force);
      return mvector.Cross(mforce);
    }

    private double MomentAboutAxis(IVector3D moment, IVector3D aboutAxis)
    {
      return moment.Dot(aboutAxis);
    }

    private double SlidingForceMomentAboutAxis(ResultantLoad load, IVector3D aboutAxis)
    {
      // The lever arm starts at half the slab thickness at the load point, and the wall height or
      // pier length is added on top because those loads act at the top of the element.
      double forceHeight = mModel.Thickness(load.Location) / 2;
      if (load.DataObject is CompoundWall)
      {
        forceHeight = forceHeight + ((CompoundWall)load.DataObject).Height;
      }
      else if (load.DataObject is Member && ((Member)load.DataObject).Source == MemberSource.Wall)
      {
        forceHeight = forceHeight + ((Member)load.DataObject).Height;
      }
      else if (load.DataObject is Pier)
      {
        forceHeight = forceHeight + ((Pier)load.DataObject).Length;
      }

      // A horizontal force F acting at height h about the base gives a moment (-Fy*h, Fx*h, 0);
      // for example Fx = 10 applied 2 up yields (0, 20, 0).
      Vector3D pseudoForce = new Vector3D(-load.Force.Y * forceHeight, load.Force.X * forceHeight, 0);

      return MomentAboutAxis(pseudoForce, aboutAxis);
    }

    private double SetSeismicOvtReduction(bool useSeismicReduction, LoadSource loadSource)
    {
      // Be sure any new seismic load types are added here and propogated to other places like Standard.cs and Reporting and data import and export and .NET USP
      if (useSeismicReduction && (loadSource == LoadSource.Seismic
                                  || loadSource == LoadSource.EQ_Load_Final_Horiz1
                                  || loadSource == LoadSource.EQ_Load_Final_Horiz2
                                  || loadSource == LoadSource.EQ_Load_Horiz_ASD
                                  || loadSource == LoadSource.EQ_Load_Horiz_LRFD
                                  || loadSource == LoadSource.EQ_Factors_Rho
                                 ))
      {
        return 0.75;
      }

      return 1.0;
    }

    private double AddResistMoment(double moment, bool isSelfwtMomentPositive)
    {
      // A moment counts as resisting only when its sign matches the self-weight moment about the
      // same edge; with no plates that test sees zero and treats positive as the resisting sense.
      return ((moment >= 0) != isSelfwtMomentPositive) ?
        0.0 : Math.Abs(moment);
    }

    private double AddOvtMoment(double moment, bool isSelfwtMomentPositive, double seismicOvtReduction)
    {
      // Mirror of AddResistMoment: a moment whose sign differs from the self-weight sense
      // overturns, scaled by the seismic reduction, so each moment lands in exactly one of the two
      // totals.
      return ((moment >= 0) != isSelfwtMomentPositive) ?
        Math.Abs(moment * seismicOvtReduction) : 0.0;
    }

    /// <summary>
    /// Create a boundary verticies that actually make sence (not overlap a euler line)
    /// and returns back the list of Vertex
    /// </summary>
    private Vertex[] SetupBoundaryVerticies(Polygon3D boundary)
    {
      var boundaryCount = boundary.CornerCount;
      var verticies = new Vertex[boundaryCount];

      for (int i = 0; i < boundaryCount; i++)
      {
        //get the loop twice around
        int i2 = i + 1;
        // The last edge wraps from the final corner back to corner 0.
        if (i2 == boundaryCount) i2 = 0;

        IPoint3D v1 = null;
        IPoint3D v2 = null;

        // A negative signed area means the hull is clockwise; swapping the ends keeps every edge
        // counter-clockwise so moment signs agree across edges. SetupBoundaryDirections must use
        // the same rule so vertex i and direction i describe the same edge.
        if (boundary.Area < 0)
        {
          v2 = boundary.Corner(i);
          v1 = boundary.Corner(i2);
        }
        else
        {
          v1 = boundary.Corner(i);
          v2 = boundary.Corner(i2);
        }

        // if area is negative the order of boundary verticies is clockwise
        // which means that this function must retrieve edges in opposite direction

        verticies[i] = new Vertex();

        var fromVertex = mModel.Vertices.FirstOrDefault(v => v.IsSameLocation(v1));
        var toVertex = mModel.Vertices.FirstOrDefault(v => v.IsSameLocation(v2));

        // The reference point for each edge is its midpoint; any point on the edge line gives the
        // same moment about the edge direction.
        var avg = new Point3D((v1.X + v2.X) / 2.0, (v1.Y + v2.Y) / 2.0, (v1.Z + v2.Z) / 2.0);
        // The vertex names are used only when both ends match model vertices; otherwise the label
        // is just the midpoint.
        verticies[i].Name = fromVertex != null && toVertex != null ? (fromVertex.Name + "->" + toVertex.Name) + " " + avg.Print() : avg.Print();
        verticies[i].X = (v1.X + v2.X) / 2.0;
        verticies[i].Y = (v1.Y + v2.Y) / 2.0;
      }

      return verticies;
    }

    /// <summary>
    /// For the location defined above
    /// create a list(s) of lines that travel in a particular direction for
    /// support reaction and moment about pointy bits so that we may calculate an overturning percentage for objects
    /// other than the whole shebang
    ///
    /// Assumes foundation is defined CCW for positive direction, CW for negative !!!
    /// </summary>
    private static IVector3D[] SetupBoundaryDirections(Polygon3D boundary)
    {
      var boundaryCount = boundary.CornerCount;
      var dirVects = new IVector3D[boundaryCount];

      for (int i = 0; i < boundaryCount; i++)
      {
        // Second vertex point index
        int i2 = i + 1;
        if (i2 == boundaryCount) i2 = 0;

        IPoint3D v1;
        IPoint3D v2;

        if (boundary.Area < 0)
        {
          v2 = boundary.Corner(i);
          v1 = boundary.Corner(i2);
        }
        else
        {
          v1 = boundary.Corner(i);
          v2 = boundary.Corner(i2);
        }

        // if area is negative the order of boundary verticies is clockwise
        // which means that this function must retrieve edges in opposite direction
        // get the x, y, z of the direction
        double xStep = v2.X - v1.X;
        double yStep = v2.Y - v1.Y;

        // calculate length of the vector
        double length = Math.Sqrt(xStep * xStep + yStep * yStep);

        // normalize to unit length to build vector
        if (length > 0)
        {
          xStep = xStep / length;
          yStep = yStep / length;
        }

        dirVects[i] = new Vector3D(xStep, yStep, 0);
      }

      return dirVects;
    }

    /// <summary>
    /// Collects up all the self weight ResultantLoads
    /// </summary>
    private ImmutableList<ResultantLoad> SelfWeightResultants()
    {
      return ImmutableList<ResultantLoad>.Empty
        .AddRange(mModel.Plates.Select(p => GetSelfWeightLoad(p, false)))
        .AddRange(mModel.Walls.Select(GetSelfWeightLoad))
        .AddRange(mModel.GradeBeams.Select(GetSelfWeightLoad))
        .AddRange(mModel.CompoundWalls.Select(GetSelfWeightLoad))
        .AddRange(mModel.Piers.Select(GetSelfWeightLoad));
    }

    /// <summary>
    /// Gets the total weight of the structures self weight - factored by the combination load factors
    /// </summary>
    private double FactoredWeight(FactoredCombination factoredCase, IEnumerable<ResultantLoad> selfWeightLoads)
    {
      // Every self-weight case factor is summed and multiplied by the total self weight, for
      // example factors 0.9 and 0.3 on weight -100 give -120.
      return factoredCase.CasesAndFactors
        .Where(pair => pair.Key.HasSelfWeight).Select(pair => pair.Value).Sum() * selfWeightLoads.Select(load => load.Force.Z).Sum();
    }

    private ResultantLoad GetSelfWeightLoad(Plate plate, bool justDirection)
    {
      // Plates always apply the downward force
      var valU = justDirection ? 0.001 : plate.Weight;
      return new ResultantLoad(new Vector3D(0, 0, -valU), new Vector3D(),
                               plate.Centroid, LoadSource.Dead_Loads, null);
    }

    private ResultantLoad GetSelfWeightLoad(Member member)
    {
      Debugging.AssertObject(member, "member cannot be null in GetSelfWeightLoad");

      double val = 0;
      Point3D loc = new Point3D();

      if (member.NeedSelfWeight)
      {
        if (member is CompoundWall)
        {
          val = -1.0 * member.Weight(mModel.Concrete.Gamma);
          loc = (Point3D)((CompoundWall)member).GetShape.Centroid;
        }
        else
        {
          Line3D line = new Line3D(member.StartPoint, member.EndPoint);
          val = -1.0 * member.Weight(member.Source == MemberSource.GradeBeam ? mModel.Concrete.Gamma : member.WallMaterial.Gamma);
          loc = line.MidPoint();
        }
      }

      return new ResultantLoad(new Vector3D(0, 0, val), new Vector3D(), loc, LoadSource.Dead_Loads, member);
    }

    private ResultantLoad GetSelfWeightLoad(Pier pier)
    {
      double val = 0;
      Point3D loc = new Point3D(pier.X, pier.Y);
      if (pier.NeedSelfWeight)
      {
        val = -1.0 * pier.Weight;
      }

      return new ResultantLoad(new Vector3D(0, 0, val), new Vector3D(), loc, LoadSource.Dead_Loads, pier);
    }

    /// <summary>
    /// After determining the multiple that the service cases need to be multiplied by to get the
    /// factored combination, this retrives the loads as an enumerable list
    /// </summary>
    private IReadOnlyList<ResultantLoad> GetResultants(FactoredCombination factoredCase)
    {
      var results = factoredCase.CasesAndFactors.SelectMany(pair => GetResultantLoads(pair.Key, pair.Value));
      return results.ToList();
    }


    /// <summary>
    /// Takes a ServiceLoadCase and applies the multiplier.  This is intended just for the IStructureLoads.
    /// This does not contain any data for self-weight.
    /// </summary>
    private IEnumerable<ResultantLoad> GetResultantLoads(ServiceCase sc, double loadFactor)
    {
      // Converts out all Immutable Arrays in IStructureLoad to Point3D or Vector3D's
      return sc.ResultantLoads.Select(load =>
      {
        // DX is stored into the first component and DY into the second, so despite the local names
        // the force vector is (DX, DY, DZ) in global order; only the variable names are swapped.
        double y = load.Resultant(GlobalDOF.DX);
        double x = load.Resultant(GlobalDOF.DY);
        double z = load.Resultant(GlobalDOF.DZ);
        double mx = load.Resultant(GlobalDOF.RX);
        double my = load.Resultant(GlobalDOF.RY);

        return new ResultantLoad(new Vector3D(y, x, z) * loadFactor,
          new Vector3D(mx, my, 0) * loadFactor, load.LoadLocation(), sc.LoadSource, load.DataElement);
      }).ToList();
    }

    /// <summary>
    /// Total resisting vertical load: applied downward loads plus the factored self weight
    /// </summary>
    private double NegativeVerticalLoad(FactoredCombination factoredCase, IEnumerable<ResultantLoad> resultantLoads, IEnumerable<ResultantLoad> selfWeightLoads)
    {
      // Both terms are taken as magnitudes, so this resistance is never negative.
      return Math.Abs(AppliedNegativeVerticalLoad(resultantLoads)) + Math.Abs(FactoredWeight(factoredCase, selfWeightLoads));
    }


    private double AppliedNegativeVerticalLoad(IEnumerable<ResultantLoad> resultantLoads)
    {
      //Find negative load in the +Z direction for service load factored combinations
      return resultantLoads.Select(resultant => resultant.Force.Z).Where(load => load < 0).Sum();
    }

    /// <summary>
    /// Returns resistance / applied
    /// </summary>
    private static double CalcSafetyFactor(double resistance, double applied)
    {
      // With zero applied demand the factor is fixed at 100 rather than dividing by zero, and
      // taking the magnitude hides any sign convention in the inputs.
      return applied.IsZero() ? 100.0 : Math.Abs(resistance / applied);
    }

    private bool HaveTensionPiles
    {
      get { return mModel.Piles.Where(p => mModel.Foundation.IsPointOnFoundation(p.AnnotationPoint, true)).Any(p => p.CapacityType != PileCapacity.CompressionOnly); }
    }

    private static string BuildFlyOver(List<string> messages)
    {
      var count = 0;
      var flyOver = "";
      foreach (var mess in messages)
      {
        count++;
        flyOver += mess;
        // Comparing with Last() by value means a message equal to the last one gets no line break.
        if (mess != messages.Last())
        {
          flyOver += "\n";
        }
        // At most four messages are shown before "..." is appended.
        if (count > 3)
        {
          flyOver += "...";
          break;
        }
      }
      return flyOver;
    }
  }
}

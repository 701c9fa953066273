/*
 * Runs the foundation mesher on a model and turns the resulting mesh into meshed nodes and plates.
 * RunMesher checks that the model has areas and a bounded foundation, collects refinement points
 * from piers and piles, applies the mesher options to each mesh area, and runs Mesher3D. It then
 * hands the frozen mesh to BuildDataObjects. That method maps each mesh node to an existing model
 * node at the same location, or to a new MeshedNode, and groups elements by the set of areas under
 * their centroid. Each group shares one PlateTemplate holding material, soil modulus, thickness
 * and name prefix. Overlap rules settle thickness and modulus where areas overlap, and any
 * IXRARIXException raised along the way becomes a failed result.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data.TwoD;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Materials.Builders;

namespace IXRARIX.VisualFoundation.Data
{
  /// <summary>
  /// The outward-facing interface to the meshing code.  This code is the principal
  /// point of entry for performing meshing.
  /// </summary>
  public static class MeshController
  {
    /// <summary>
    /// Reports empty or invalid models as a MeshingResult rather than by throwing. The finally
    /// block resets progress on every exit, including early returns and exceptions.
    /// </summary>
    public static MeshingResult RunMesher(MeshingInput input, EventTaskProgress progress, Action checkCancel)
    {
      try
      {
        progress.StartNew("Meshing");
        var model = input.Model;
        // Early exit if there are no areas
        if(model.Areas.Count() <= 0)
          return new MeshingResult("No Boundary");
        // If no foundation or boundary, error out
        if((model.Foundation == null) || !model.Foundation.HasABoundary)
          return new MeshingResult(new PipelineError("Invalid Boundary", model.Problems()));
        
        // Piers and piles are combined as IRefine items, and Work() turns them into the 3D points
        // handed to the mesher.
        var point3Ds = model.Piers.Concat<IRefine>(model.Piles)
          .Work()
          .ToArray();
        var areas = model.Foundation.MeshAreas.Select(
          b => MeshController.WithMeshOptions(b, input.Criteria.MesherOptions)
        ).ToList();
        // The largest of the model's X, Y and Z sizes is passed in; a size of 20, 12, 1 gives 20.
        var mesher = new Mesher3D(
            areas,
            model.Nodes,
            point3Ds,
            model.AllMembers,
            input.Criteria.NodalTolerance,
            input.Criteria.VerticalDirection,
            DoubleUtility.Max(new double[]{ model.Size.X, model.Size.Y, model.Size.Z}),
            false,
            true
          )
          { ProgressReporter = progress }
          ;

        Mesh mesh;
        // MeshIt signals failure by returning false, and receives checkCancel so it can check for
        // cancellation while meshing.
        if(!mesher.MeshIt(checkCancel, out mesh))
          return new MeshingResult("Meshing Failed");
        mesh.Freeze();
        List<MeshedNode> newNodes;
        List<MeshedPlate> newPlates;
        Mesh newMesh;

        BuildDataObjects(
          model,
          input.Criteria.OverlapThicknessType,
          input.Criteria.OverlapModulusType,
          progress,
          checkCancel,
          mesh,
          out newNodes,
          out newPlates,
          out newMesh
        );

        // If every element was skipped as a degenerate polygon, no plates exist and the run is
        // reported as failed.
        return newPlates.Any()
          ? new MeshingResult(new MeshData(newMesh, newNodes, newPlates))
          : new MeshingResult("Meshing Failed");
      }
      catch(IXRARIXException e)
      {
        // Only IXRARIXException becomes a result message, which includes the overlap self-weight
        // and thickness errors. Other exceptions propagate.
        return new MeshingResult(e.Message);
      }
      finally
      {
        progress.Reset();
      }
    }

    /// <summary>
    /// Areas whose options already equal the criteria are reused as they are. Otherwise SetOptions
    /// is applied to a new copy, so the area passed in is not the one modified.
    /// </summary>
    static MeshArea WithMeshOptions(MeshArea area, MesherOptions options) =>
      area.Options == options ? area : new MeshArea(area).Tee(a => a.SetOptions(options))
      ;

    private static void BuildDataObjects(
      IReadonlyModel model,
      FoundationBoundary.OverlapThickness overlapThickness,
      FoundationBoundary.OverlapModulus overlapModulus,
      EventTaskProgress progress,
      Action checkCancel,
      Mesh mesh,
      out List<MeshedNode> datNodes,
      out List<MeshedPlate> dataPlates,
      out Mesh newMesh)
    {
      // count, total and task are shared by both lambdas. ReportProgress starts a new phase, and
      // total is clamped to at least 1 so the fraction never divides by zero.
      var count = 0;
      var total = 1;
      String task = null;
      Action<String, int> ReportProgress = (x, y) => {
        count = 0;
        task = x;
        total = Math.Max(y, 1);
        };
      Action CheckAndReport = () => {
        checkCancel();
        // The counter is pre-incremented, so the third of four nodes reports 0.75; the fraction is
        // capped at 1.0.
        progress.ProgressFraction = Math.Min((double) ++count / total, 1.0);
        progress.ProgressMessage = string.Format("Building model objects from mesh: adding {0} {1} of {2}", (object) task, (object) count, (object) total);
        };
      var nodeMap = new Dictionary<MeshNode, Node>();
      var newNodes = new List<MeshedNode>();
      var newPlates = new List<MeshedPlate>();
      MeshedNode newNode;
      MeshedPlate newPlate;

      // New node names start one past the value MaxNameIndex returns; if it returns 7, the first
      // new node is MeshedNode8.
      var maxNumber = model.MaxNameIndex(typeof(MeshedNode), "MeshedNode");

      Action<MeshNode> MeshNodeToNode = n => {

        // Linear search of the model's nodes; reusing a node at the same location makes plates
        // share the model's existing node there.
        var node = model.Nodes.FirstOrDefault(existing => existing.IsSameLocation(n));
        if(node == null)
        {
          newNode = new MeshedNode(n, $"MeshedNode{++maxNumber}");
          newNodes.Add(newNode);
          node = newNode;
        }
        // Dictionary.Add throws ArgumentException on a repeated mesh node. That is not an
        // IXRARIXException, so it propagates out of RunMesher.
        nodeMap.Add(n, node);
      };

      newMesh = new Mesh();

      ReportProgress("Mesh Node", mesh.Nodes.Count());
      foreach(var node in mesh.Nodes)
      {
        CheckAndReport();
        MeshNodeToNode(node);
        // Every vertex is copied with its mark, even those whose elements are later skipped.
        newMesh.AddVertex(node.Mark, node.X, node.Y, node.Z);
      }

      // The count can exceed the real number of plates, because elements that fail polygon
      // construction never call CheckAndReport.
      ReportProgress("Mesh Plate", mesh.Elements.Count()); // An overestimation

      // One template is built per distinct area combination, so all plates over the same overlap
      // share material, modulus and thickness.
      foreach(var nodeSet in GroupElementsByBoundary(mesh.Elements, model))
      {
        var template = MakePlateTemplate(nodeSet.Key, model, overlapModulus, overlapThickness);
        // Numbering continues per prefix from existing plates, so plates in different groups can
        // reuse the same numbers under different prefixes.
        var maxInstance = model.MaxNameIndex(typeof(MeshedPlate), template.NamePrefix);
        foreach(var element in nodeSet)
        {
          // Elements whose corners cannot form a polygon yield null and are dropped; they produce
          // neither a plate nor a triangle.
          var polygon = Polygon3D.TryConstructPolygon3D(element.CornerPoints, null);
          if(polygon != null)
          {
            // Clockwise corner lists are reversed so plates and triangles share a counterclockwise
            // ordering.
            var reordered = element.CornerPoints.ReverseIf(polygon.HasClockwiseOrdering);
            var nodes = reordered.Select(n => nodeMap[n]).ToArray();
            newPlate = MakePlate(template, ++maxInstance, nodes);
            CheckAndReport();
            newPlates.Add(newPlate);
            var mappedIndices = reordered.Select(n => n.Index).ToArray();
            // Only the first three mapped indices are added, so each element is stored as a
            // triangle here.
            newMesh.AddTriangle(element.OwnerID, element.Mark, mappedIndices[0], mappedIndices[1], mappedIndices[2]);
          }
        }
      }
      // The new mesh holds all vertices but only the triangles of accepted elements.
      newMesh.Freeze();
      datNodes = newNodes;
      dataPlates = newPlates;
    }

    /// <summary>
    /// CreateSetComparer compares sets by content, so elements over the same areas fall into one
    /// group even though each gets its own HashSet.
    /// </summary>
    static IEnumerable<IGrouping<HashSet<Area>, MeshElement>> GroupElementsByBoundary(
      IEnumerable<MeshElement> elements,
      IReadonlyModel model
    ) =>
      elements.GroupBy(ele => ToAreaSet(ele, model), HashSet<Area>.CreateSetComparer())
      ;

    static HashSet<Area> ToAreaSet(MeshElement element, IReadonlyModel model) =>
      model.Foundation.AreasAt(element.Point3D()).ToHashSet()
      ;

    /// <summary>
    /// The corner average in plan, with Z set to 0; corners (0,0), (3,0) and (0,3) give (1,1,0).
    /// </summary>
    static IPoint3D Point3D(this MeshElement element) =>
      new Point3D(
        element.CornerPoints.Average(p => p.X),
        element.CornerPoints.Average(p => p.Y),
        0.0)
      ;

    /// <summary>
    /// Holds the values shared by every plate in one area group, so they are computed once per
    /// group rather than per element.
    /// </summary>
    class PlateTemplate
    {
      public ISet<int> AreaOwners { get; }
      public Concrete Material { get; }
      public double SoilModulus { get; }
      public double Thickness { get; }
      public string NamePrefix { get; }
      public PlateTemplate(
        ISet<int> areaOwners,
        Concrete material,
        double soilModulus,
        double thickness,
        string namePrefix
      )
      {
        AreaOwners = areaOwners;
        Material = material;
        SoilModulus = soilModulus;
        Thickness = thickness;
        NamePrefix = namePrefix;
      }
    }

    /// <summary>
    /// The asserts state the preconditions: a non-empty set of non-null areas that are not holes,
    /// and a non-null model.
    /// </summary>
    static PlateTemplate MakePlateTemplate(
      ISet<Area> areas,
      IReadonlyModel model,
      FoundationBoundary.OverlapModulus overlapModulus,
      FoundationBoundary.OverlapThickness overlapThickness
    )
    {
      Debugging.AssertObject(areas, "areas sent to MakePlateTemplate");
      Debugging.AssertCondition(areas.Any(), "empty areas sent to MakePlateTemplate");
      Debugging.AssertCondition(areas.All(a => a != null), "null area sent to MakePlateTemplate");
      Debugging.AssertCondition(areas.All(a => !a.IsHole), "hole sent to MakePlateTemplate");
      Debugging.AssertObject(model, "model sent to MakePlateTemplate");

      return new PlateTemplate(
          AreaOwners(areas),
          Material(areas, model),
          SoilModulus(areas, overlapModulus),
          Thickness(areas, overlapThickness),
          NamePrefix(areas)
        );
    }

    /// <summary>
    /// The name is the prefix plus the running number; prefix "A|B-P" with number 5 gives "A|B-P5".
    /// </summary>
    static MeshedPlate MakePlate(
      PlateTemplate template,
      int plateCount,
      IEnumerable<Node> nodes
    )
    {
      return new MeshedPlate(
          template.NamePrefix + plateCount,
          nodes,
          template.Thickness,
          false,
          template.Material,
          template.AreaOwners,
          template.SoilModulus
        );
    }

    static ISet<int> AreaOwners(ISet<Area> areas)
    {
      // The area IDs are recorded as plate owners; IDs are expected to be non-negative.
      Debugging.AssertCondition(areas.All(a => a.ID > -1), "area with bad ID in MeshController");
      return areas.Select(a => a.ID).ToHashSet();
    }

    /// <summary>
    /// All overlapping areas must agree on self weight, or an exception is thrown. When self weight
    /// is excluded, a custom copy of the model concrete is returned with Gamma 0 and "*" appended
    /// to its name.
    /// </summary>
    static Concrete Material(ISet<Area> areas, IReadonlyModel model)
    {
      var hasSelfWeights = areas.Select(a => a.Mesh.IncludeSelfWeight);
      if (MoreLinq.Varies(hasSelfWeights))
        throw new IXRARIXException("Self weight varies at overlap.");
      if (hasSelfWeights.First())
        return model.Concrete;
      var builder = (model.Concrete.ToBuilder() as ConcreteBuilder);
      builder.Gamma = 0;
      builder.IsCustom = true;
      builder.Name = builder.Name + "*";
      return builder.ToMaterial() as Concrete;
    }

    /// <summary>Return a suitable soil modulus - which in VisualFoundation is a single
    /// number that applies to all grid points of a plate.  The latter due to the mesher. </summary>
    internal static double SoilModulus(ISet<Area> areas, FoundationBoundary.OverlapModulus overlapType)
    {
      // The overlap rule applies only when the moduli differ; equal values return the first. For
      // 10 and 30, UseAverage gives 20 and UseSum gives 40. Unlisted rules fall back to the
      // average.
      var ka = areas.Select(a => a.SubgradeModulus);
      if (MoreLinq.Varies(ka))
        switch (overlapType)
        {
          case FoundationBoundary.OverlapModulus.UseSmallest:
            return ka.Min();
          case FoundationBoundary.OverlapModulus.UseLargest:
            return ka.Max();
          case FoundationBoundary.OverlapModulus.UseSum:
            return ka.Sum();
          case FoundationBoundary.OverlapModulus.UseAverage:
          default:
            return ka.Average();
        }
      else
        return ka.First();
    }

    /// <summary>
    /// Unlike the modulus, the rule is applied even when all thicknesses are equal; a single area
    /// returns its own thickness under any listed rule. There is no averaging option, and an
    /// unlisted rule throws an IXRARIXException that RunMesher returns as a message.
    /// </summary>
    internal static double Thickness(ISet<Area> areas, FoundationBoundary.OverlapThickness overlapRule)
    {
      var thicknesses = areas.Select(a => a.Mesh.Thickness);
      Debugging.AssertCondition(thicknesses.All(t => t > 0), "bad thickness in MeshController");
      switch (overlapRule)
      {
        case FoundationBoundary.OverlapThickness.UseSmallest:
          return thicknesses.Min();
        case FoundationBoundary.OverlapThickness.UseLargest:
          return thicknesses.Max();
        case FoundationBoundary.OverlapThickness.UseSum:
          return thicknesses.Sum();
        default:
          throw new IXRARIXException("Add a new OverlapThickness?");
      }
    }

    /// <summary>
    /// Areas A and B give "A|B-P"; the order of names follows the set's enumeration.
    /// </summary>
    static string NamePrefix(ISet<Area> areas) =>
      String.Join("|", areas.Select(a => a.Name)) + "-P"
      ;
  }
}

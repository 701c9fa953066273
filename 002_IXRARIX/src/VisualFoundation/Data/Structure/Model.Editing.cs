/*
 * Provides the editing operations of the structural model: finding a plane through the selected
 * items, renaming collections, translating, rotating, shifting a grid line, inserting a boundary
 * vertex, and validating after a move. Each edit records the objects it alters on the passed
 * Change. Most steps check Change.ErrorMsg and return early once it is set. Moving and rotating
 * both gather objects through GetMoveablePoints and rewrite coordinates between
 * PrivateProjectSuppressIDCheck(true) and (false) calls, then rebuild areas and the foundation.
 * RotateModel ends by calling ValidateMove, which runs the collection checks,
 * CheckRequirementsForStability and the area model's ValidateAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.UI;
using Point3D = IXRARIX.Core.Geometry.Point3D;
using Vector3D = IXRARIX.Core.Geometry.Vector3D;
using Media3D = System.Windows.Media.Media3D;

namespace IXRARIX.VisualFoundation.Data.Structure
{
  /// <summary>
  /// The model provides a structural model containing all Foordinates components.
  /// </summary>
  public partial class Model : IReadonlyModel
  {
    #region Public functions

    /// <summary>
    /// If the selected items are in a plane, will provide the plane. IMPORTANT: all nodes, vertices, and members
    ///  must be planar.
    /// </summary>
    public bool SelectedItemsAreInAPlane(out Plane3D thePlane)
    {
      // The plane starts as null, so if no candidate can be built the method returns false at the
      // verification step.
      thePlane = null;

      // With three or more selected nodes, only the first three define the candidate plane; the
      // remaining nodes are tested against it later.
      var aNodes = mNodes.Where(u => u.IsSelected).ToList();
      if (aNodes.Count > 2)
      {
        thePlane = Plane3D.TryConstructPlane3D(aNodes[0], aNodes[1], aNodes[2]);
      }

      // Grade beams and walls are pooled because both expose Node1/Node2 and line tests. They are
      // used for a plane only when the nodes gave none.
      var aBeams = mGradeBeams.Where(u => u.IsSelected).ToList();
      aBeams.AddRange(mWalls.Where(u => u.IsSelected).ToList());
      if (thePlane == null && aBeams.Count > 1)
      {
        // Searches pairs for the first non-collinear pair. A point of one member that lies off the
        // other member's infinite line, together with that other member's two end nodes, defines a
        // plane through both.
        for (int i = 0; i < aBeams.Count - 1; i++)
        {
          for (int j = i + 1; j < aBeams.Count; j++)
          {
            if (!aBeams[i].IsCollinear(aBeams[j]))
            {
              var n1 = aBeams[i].Node1;
              var n2 = aBeams[i].Node2;
              var n3 = aBeams[j].Node1;
              var n4 = aBeams[j].Node2;

              if (!aBeams[i].IsOnInfiniteLine(n3))
              {
                thePlane = Plane3D.TryConstructPlane3D(n1, n2, n3);
              }
              else if (!aBeams[i].IsOnInfiniteLine(n4))
              {
                thePlane = Plane3D.TryConstructPlane3D(n1, n2, n4);
              }

              // When this test also succeeds it replaces the plane from the first test; both
              // planes are built from points of the two members.
              if (!aBeams[j].IsOnInfiniteLine(n1))
              {
                thePlane = Plane3D.TryConstructPlane3D(n1, n3, n4);
              }
              else if (!aBeams[j].IsOnInfiniteLine(n2))
              {
                thePlane = Plane3D.TryConstructPlane3D(n2, n3, n4);
              }

              // Only the first non-collinear pair is examined, whether or not it produced a plane;
              // the outer loop stops only when a plane exists.
              break;
            }
          }

          if (thePlane != null)
          {
            break;
          }
        }
      }

      // Three or more selected vertices replace whatever plane the earlier steps produced, using
      // the first three vertices.
      var aVertices = Vertices.Where(u => u.IsSelected).ToList();
      if (aVertices.Count > 2)
      {
        thePlane = Plane3D.TryConstructPlane3D(aVertices[0], aVertices[1], aVertices[2]);
      }
      // Compound walls are consulted only when no plane exists yet and at least two are selected;
      // the first whose shape has a plane supplies it.
      var aCompounds = CompoundWalls.Where(u => u.IsSelected).ToList();
      if (aCompounds.Count > 1 && thePlane == null)
      {
        foreach (var cw in aCompounds)
        {
          var shape = cw.GetShape;
          if (shape?.Plane != null)
          {
            thePlane = shape.Plane;
            break;
          }
        }
      }

      // Every selected node, both end nodes of each selected beam or wall, and every selected
      // vertex must lie in the plane. Example: three nodes at z=0 give the plane z=0, and a fourth
      // node at z=1 makes the method return false.
      if (thePlane == null)
        return false;
      foreach (var n in aNodes)
      {
        if (!thePlane.IsPointInPlane(n))
          return false;
      }
      foreach (var n in aBeams)
      {
        if (!thePlane.IsPointInPlane(n.Node1))
          return false;
        if (!thePlane.IsPointInPlane(n.Node2))
          return false;
      }
      foreach (var n in aVertices)
      {
        if (!thePlane.IsPointInPlane(n))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Looks at the content of the model and renames itself so that it makes sense based on the input/output
    /// directory, project, and model name
    /// </summary>
    public void RenameModel(RenameData renamer, Change change)
    {
      // Each RenameItems call returns a message or null, and the ?? chain stops at the first
      // message, so later collections stay unrenamed. Each lambda supplies one point per item: the
      // vertex itself, a member's first node, an area's first vertex, or a compound wall's shape
      // centroid.
      change.ErrorMsg =
        RenameItems(Vertices, v => v, "Vertices", renamer, change)
        ?? RenameItems(GradeBeams, m => m.Node1, "Grade Beams", renamer, change)
        ?? RenameItems(Walls, m => m.Node1, "Walls", renamer, change)
        ?? RenameItems(Piles, p => p, null, renamer, change)
        ?? RenameItems(Piers, p => p, null, renamer, change)
        ?? RenameItems(Areas, a => a.Vertices.FirstOrDefault(), "Boundaries", renamer, change)
        ?? RenameItems(CompoundWalls, cw => cw.GetShape?.Centroid, "Compound Walls", renamer, change);
    }

    /// <summary>
    /// provides the name of the various collections in the model
    /// </summary>
    public IEnumerable <string> RenameOptions() => Rename.Options([
      (Vertices,        "Vertices"),
      (GradeBeams,      "Grade Beams"),
      (Walls,           "Walls"),
      (Piles,           "Piles"),
      (Piers,           "Piers"),
      (Areas,           "Boundaries"),
      (CompoundWalls,   "Compound Walls")]);

    /// <summary>
    /// moves the whole model or the selected items of the model
    /// </summary>
    public void MoveModel (double x, double y, StructureObject.MoveMethod method, Change change, out double moveX, out double moveY)
    {

      // The Selected method limits the gathered objects to the selection; every other method takes
      // the whole model.
      GetMoveablePoints(method == StructureObject.MoveMethod.Selected, out var nodes, out var vertices, out var piers, out var piles, out var compoundWalls);

      // By default the offset is the caller's x and y. The two whole-model methods replace it with
      // the negated centroid or minimum coordinate, so that point lands on the origin. Example: a
      // minimum of (12, -3) gives moveX=-12 and moveY=3. The out values report the offset actually
      // applied.
      moveX = x;
      moveY = y;
      switch (method)
      {
        case StructureObject.MoveMethod.EntireModelToGeometricCenter:
          moveX = -GeometricCentroid.X;
          moveY = -GeometricCentroid.Y;
          break;
        case StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate:
          moveX = -MinimumCoordinates.X;
          moveY = -MinimumCoordinates.Y;
          break;
      }

      // Each coordinate edit sits between the two PrivateProjectSuppressIDCheck calls and is then
      // recorded as modified on the change.
      foreach (var v in vertices)
      {
        v.PrivateProjectSuppressIDCheck(true);
        v.X += moveX;
        v.Y += moveY;
        v.PrivateProjectSuppressIDCheck(false);
        change.Modify(v);
      }

      foreach (var n in nodes)
      {
        n.PrivateProjectSuppressIDCheck(true);
        n.X += moveX;
        n.Y += moveY;
        n.PrivateProjectSuppressIDCheck(false);
        change.Modify(n);
      }
      foreach (var p in piers)
      {
        p.PrivateProjectSuppressIDCheck(true);
        p.X += moveX;
        p.Y += moveY;
        p.PrivateProjectSuppressIDCheck(false);
        change.Modify(p);
      }
      foreach (var p in piles)
      {
        p.PrivateProjectSuppressIDCheck(true);
        p.X += moveX;
        p.Y += moveY;
        p.PrivateProjectSuppressIDCheck(false);
        change.Modify(p);
      }
      foreach (var w in compoundWalls)
      {
        w.PrivateProjectSuppressIDCheck(true);
        // Compound walls move by replacing their Center; Z is kept unchanged.
        w.Center = new Point3D(w.Center.X + moveX, w.Center.Y + moveY, w.Center.Z);
        w.PrivateProjectSuppressIDCheck(false);
        change.Modify(w);
      }
      // Every area rebuilds its boundary, not only the touched ones, because its vertices may have
      // moved. The foundation is reset afterwards.
      foreach (var a in Areas)
      {
        a.SetupBoundary();
      }

      ResetFoundation();
    }

    /// <summary>
    /// moves a grid lines associated nodes, vertices, and supports to another x,y.
    /// </summary>
    public void MoveGridLine(ColumnLineXY gridLine, IPoint3D toPoint, Change change)
    {
      // A Y-direction grid line is identified by its X value, so only X shifts; any other
      // direction shifts only Y. Example: a Y line at X=10 and toPoint.X=14 give diffX=4, and
      // items at X=10 move to X=14.
      var nds = new List <Node>();
      var pile = new List <Pile>();
      var pier = new List <Pier>();
      double diffX = 0;
      double diffY = 0;

      if (gridLine.Direction == ColumnLineXY.ETGridLineXYDir.Y)
      {
        diffX = toPoint.X - gridLine.X;
      }
      else
      {
        diffY = toPoint.Y - gridLine.Y;
      }

      // With a zero shift nothing is recorded on the change.
      if ((diffX.IsZero() && diffY.IsZero()))
      {
        return;
      }

      // Matching items are collected before any are modified, so moving one item cannot change
      // which items match the line.
      foreach (var node in Nodes)
      {
        if (gridLine.Direction == ColumnLineXY.ETGridLineXYDir.Y)
        {
          if (DoubleUtility.Equals(node.X, gridLine.X))
          {
            nds.Add(node);
          }
        }
        else
        {
          if (DoubleUtility.Equals(node.Y, gridLine.Y))
          {
            nds.Add(node);
          }
        }
      }
      foreach (var node in Piles)
      {
        if (gridLine.Direction == ColumnLineXY.ETGridLineXYDir.Y)
        {
          if (DoubleUtility.Equals(node.X, gridLine.X))
          {
            pile.Add(node);
          }
        }
        else
        {
          if (DoubleUtility.Equals(node.Y, gridLine.Y))
          {
            pile.Add(node);
          }
        }
      }
      foreach (var node in Piers)
      {
        if (gridLine.Direction == ColumnLineXY.ETGridLineXYDir.Y)
        {
          if (DoubleUtility.Equals(node.X, gridLine.X))
          {
            pier.Add(node);
          }
        }
        else
        {
          if (DoubleUtility.Equals(node.Y, gridLine.Y))
          {
            pier.Add(node);
          }
        }
      }

      // Matching vertices are not edited in place. Shifted copies are paired with their originals
      // and given to the area model as one batch.
      var verts = new ModificationSet <Vertex>();
      foreach (var vert in Vertices)
      {
        if (gridLine.Direction == ColumnLineXY.ETGridLineXYDir.Y)
        {
          if (DoubleUtility.Equals(vert.X, gridLine.X))
          {
            var v = new Vertex(vert);
            v.X += diffX;
            v.Y += diffY;
            verts.Add(new ModificationPair <Vertex>(vert, v));
          }
        }
        else
        {
          if (DoubleUtility.Equals(vert.Y, gridLine.Y))
          {
            var v = new Vertex(vert);
            v.X += diffX;
            v.Y += diffY;
            verts.Add(new ModificationPair <Vertex>(vert, v));
          }
        }
      }

      if (verts.Any())
        mAreaModel.ModifyVertices(verts, change);
      // Each step stops at the first error. Modifications already recorded by earlier steps remain
      // on the change.
      if (change.ErrorMsg != null)
        return;

      foreach (var nd in nds)
      {
        var nNew = new Node(nd);
        nNew.X += diffX;
        nNew.Y += diffY;
        ModifyNode(nd, nNew, change);
        if (change.ErrorMsg != null)
        {
          return;
        }
      }

      foreach (var oldPile in pile)
      {
        // The target position of each pile must lie on the foundation. The first pile that fails
        // sets the message and ends the move, leaving earlier piles already moved.
        if (Foundation.IsPointOnFoundation(new Point3D(oldPile.X + diffX, oldPile.Y + diffY, 0), true))
        {
          var newPile = new Pile(oldPile);
          newPile.X += diffX;
          newPile.Y += diffY;
          ModifyPile(oldPile, newPile, change);
          if (change.ErrorMsg != null)
          {
            return;
          }
        }
        else
        {
          change.ErrorMsg = "Can not move pile off footing";
          return;
        }
      }
      foreach (var oldPier in pier)
      {
        if (Foundation.IsPointOnFoundation(new Point3D(oldPier.X + diffX, oldPier.Y + diffY, 0), true))
        {
          var newPier = new Pier(oldPier);
          newPier.X += diffX;
          newPier.Y += diffY;
          ModifyPier(oldPier, newPier, change);
          if (change.ErrorMsg != null)
          {
            return;
          }
        }
        else
        {
          change.ErrorMsg = "Can not move pier off footing";
          return;
        }
      }

      // The grid line's end points shift only after every node, pile and pier has moved without
      // error.
      gridLine.StartPos = new Point3D(gridLine.StartPos.X + diffX, gridLine.StartPos.Y + diffY);
      gridLine.EndPos = new Point3D(gridLine.EndPos.X + diffX, gridLine.EndPos.Y + diffY);
    }

    /// <summary>
    /// Moves the model around the point supplied. Done by calculating which supplies and objects to move and adding their
    /// transfer objects to the Issue tracker as modified
    /// </summary>
    public void RotateModel(IPoint3D aboutPoint, double angle, bool onlySelection, Change change)
    {
      // The axis is fixed to global Z. Both the assertion and the guard below require an axis with
      // zero X and Y and a nonzero Z.
      var axis = Vector3D.GlobalZ;
      // Assert if we are not rotating about Z axis
      Debugging.AssertCondition(axis.X.IsZero() && axis.Y.IsZero() && axis.Z.NotZero(), "Only Z axis rotation allowed");

      if (axis.X.NotZero() || axis.Y.NotZero() || axis.Z.IsZero())
      {
        change.ErrorMsg = "Can only rotate about Z axis";
        return;
      }

      // The group translates by -aboutPoint, rotates, then translates back, so the rotation pivots
      // on aboutPoint. The radian angle is converted to degrees for AxisAngleRotation3D. Example:
      // π/2 becomes 90, and aboutPoint+(1,0) maps to aboutPoint+(0,1).
      var translateMatrix = new TranslateTransform3D(aboutPoint.X, aboutPoint.Y, aboutPoint.Z);
      var refTranslateMatrix = new TranslateTransform3D(-aboutPoint.X, -aboutPoint.Y, -aboutPoint.Z);
      var rot = new AxisAngleRotation3D(new Media3D.Vector3D (axis.X, axis.Y, axis.Z), (angle * 180 / Math.PI));
      var trafo = new Transform3DGroup();
      trafo.Children.Add(refTranslateMatrix);
      trafo.Children.Add(new RotateTransform3D(rot));
      trafo.Children.Add(translateMatrix);

      GetMoveablePoints(onlySelection, out var nodes, out var vertices, out var piers, out var piles, out var compoundWalls);
      
      foreach (var n in nodes)
      {
        // Points are transformed at Z=0 and only X and Y are written back, so stored Z values are
        // untouched.
        var pt = new Media3D.Point3D(n.X, n.Y, 0.0);
        pt = trafo.Transform(pt);
        n.PrivateProjectSuppressIDCheck(true);
        n.X = pt.X; n.Y = pt.Y;
        n.PrivateProjectSuppressIDCheck(false);
        change.Modify(n);
      }
      foreach (var n in piers)
      {
        var pt = new Media3D.Point3D(n.X, n.Y, 0.0);
        pt = trafo.Transform(pt);
        n.PrivateProjectSuppressIDCheck(true);
        n.X = pt.X; n.Y = pt.Y;
        n.PrivateProjectSuppressIDCheck(false);
        change.Modify(n);
      }
      foreach (var n in piles)
      {
        var pt = new Media3D.Point3D(n.X, n.Y, 0.0);
        pt = trafo.Transform(pt);
        n.PrivateProjectSuppressIDCheck(true);
        n.X = pt.X; n.Y = pt.Y;
        n.PrivateProjectSuppressIDCheck(false);
        change.Modify(n);
      }
      foreach (var w in compoundWalls)
      {
        var pt = trafo.Transform(new Media3D.Point3D(w.Center.X, w.Center.Y, 0.0));
        w.PrivateProjectSuppressIDCheck(true);
        w.Center = new Point3D(pt.X, pt.Y, w.Center.Z);
        w.PrivateProjectSuppressIDCheck(false);
        change.Modify(w);
      }

      // Each area that is not a CustomizedVertexList and uses any moved vertex gets a single copy
      // pair, because the break stops at the first match. All pairs go to ModifyAreas in one
      // batch.
      var change1 = new ModificationSet <Area>();
      foreach (var a in Areas)
      {
        foreach (var vert in vertices)
        {
          if (a.Type != Area.AreaType.CustomizedVertexList)
          {
            if (a.UsesVertex(vert))
            {
              var newArea = new Area(a);
              var modPair = new ModificationPair <Area>(a, newArea);
              change1.Add(modPair);
              if (change.ErrorMsg != null)
              {
                return;
              }

              break;
            }
          }
        }
      }
      if (change1.Any())
      {
        ModifyAreas(change1, change);
      }
      if (change.ErrorMsg != null)
      {
        return;
      }

      // Remove from vertices those that have been modified with their areas. We do not want
      // to move them twice.
      foreach (var x in change.Modified)
      {
        if (x is Vertex vv && vertices.Contains(vv))
        {
          vertices.Remove(vv);
        }
      }
      // Vertices that the area update removed are also dropped, so they are not rotated.
      foreach (var x in change.Removed)
      {
        if (x is Vertex vv && vertices.Contains(vv))
        {
          vertices.Remove(vv);
        }
      }

      // Vertices still in the list are ones the area update neither modified nor removed; they are
      // rotated directly here.
      foreach (var vert in vertices)
      {
        var pt = new Media3D.Point3D(vert.X, vert.Y, 0.0);
        pt = trafo.Transform(pt);
        vert.PrivateProjectSuppressIDCheck(true);
        vert.X = pt.X; vert.Y = pt.Y;
        vert.PrivateProjectSuppressIDCheck(false);
        change.Modify(vert);
      }

      // This will update the outside boundary since all the insides have been altered.
      foreach (var a in Areas)
      {
        a.FixupAfterRotation();
      }
      // Validation runs after all coordinates have changed, so an error reported here leaves the
      // rotated state and its modifications recorded on the change.
      ResetFoundation();
      ValidateMove(change);
    }

    /// <summary>
    /// Validates the model after a move
    /// </summary>
    public void ValidateMove(Change change)
    {
      // Only nodes, grade beams, walls and compound walls are checked; the first invalid
      // collection sets the message and stops.
      var collections = new List <IModelCollection>();
      collections.Add(mNodes);
      collections.Add(mGradeBeams);
      collections.Add(mWalls);
      collections.Add(mCompoundWalls);
      foreach (var mc in collections)
      {
        var msg = mc.IsValid();
        if (msg != null)
        {
          change.ErrorMsg = msg;
          return;
        }

        // Check the Foundation.
        if (!(change.Added.Any(i => i is Node) || change.Modified.Any(i => i is Node)))
        {
          // The stability check is inside the loop, so it can run once per collection. It is
          // skipped whenever the change contains any added or modified Node, and only its first
          // problem is reported.
          var q = CheckRequirementsForStability();
          if (q.Any())
          {
            msg = "Cannot perform this operation because: " + q.ElementAt(0);
            change.ErrorMsg = msg;
            return;
          }
        }
      }
      // Reached only when no earlier check failed; ErrorMsg then takes whatever ValidateAll
      // returns.
      change.ErrorMsg = mAreaModel.ValidateAll();
    }

    /// <summary>
    /// Inserts a vertex on an outside boundary line
    /// </summary>
    public void InsertVertex(Vertex v1, Vertex v2, Change change)
    {
      // The new vertex sits at the midpoint of v1 and v2, for example (0,0) and (4,2) give (2,1).
      var pt = new Point3D((v1.X + v2.X) / 2, (v1.Y + v2.Y) / 2);

      // The query is deferred, so it runs over Areas when the loop below starts, after AddVertex
      // has run.
      var bandingsToInsert = Areas.Where(a => a.Vertices.Contains(v1) && a.Vertices.Contains(v2));

      mAreaModel.AddVertex(pt.X, pt.Y, pt.Z, change);
      if (change.ErrorMsg != null)
      {
        return;
      }
      // The new vertex is found by exact coordinate equality, and the first vertex at that
      // position is taken.
      var newVertexToInsert = mAreaModel.Vertices.FirstOrDefault(v => v.X == pt.X && v.Y == pt.Y);
      if (newVertexToInsert == null)
      {
        change.ErrorMsg = "Could not create the vertex";
        return;
      }

      foreach (var b in bandingsToInsert)
      {
        var newBound = new Area(b);
        var verts = new List<Vertex> ();
        // Vertices are walked cyclically, with k wrapping to 0 so that the closing edge from the
        // last vertex to the first counts. The new vertex is added after position j when j and k
        // hold v1 and v2 in either order. Example: [A,v1,v2,B] becomes [A,v1,N,v2,B], and
        // [v2,A,B,v1] becomes [v2,A,B,v1,N].
        for (int j = 0; j < b.Vertices.Count(); j++)
        {
          verts.Add(b.Vertices.ElementAt(j));
          var k = j + 1;
          if (k >= b.Vertices.Count())
            k = 0;

          if (b.Vertices.ElementAt(j) == v1 || b.Vertices.ElementAt(j) == v2)
          {
            if (b.Vertices.ElementAt(k) == v1 || b.Vertices.ElementAt(k) == v2)
            {
              verts.Add(newVertexToInsert);
            }
          }
        }

        // The flag is true for every area type except CustomizedVertexList.
        newBound.ModifyOutsideBoundary(verts, (b.Type != Area.AreaType.CustomizedVertexList));

        mAreaModel.ModifyArea(b, newBound, change);
        if (change.ErrorMsg != null)
        {
          return;
        }
      }
    }


    /// <summary>
    /// Problems are collected rather than stopping at the first one; an empty list means no problem
    /// was found. Only a boundary with fewer than three points returns early. A null Foundation
    /// makes the lifted comparisons false, so the checks that depend on it are skipped.
    /// </summary>
    private IEnumerable <string> CheckRequirementsForStability()
    {
      var answer = new List <string>();

      if (Foundation?.OutsideBoundary?.Count() < 3)
      {
        answer.Add("Can not define an outside boundary. This could be the result of multiple separated areas.");
        return answer;
      }
      if (Foundation?.MaximumThickness <= 0)
      {
        answer.Add("Thickness is zero or negative!. Change it.");
      }

      // Electrically, parse through all model objects and look for potential problems
      // that can not be addressed in the normal process.
      foreach (var pile in Piers)
      {
        if (pile == null)
        {
          answer.Add("Pier has invalid location.");
        }
        else
        {
          if (Foundation?.IsPointOnFoundation(pile, true) == false)
          {
            answer.Add($"Pier {pile.Name} does not lie on the footing.");
          }
          // Positions count as equal within a tolerance of 0.001. Each coincident pair is reported
          // twice, once from each pier.
          if (Piers.Any(p => p != pile && Point3D.Compare(p, pile, 0.001)))
          {
            answer.Add($"Pier {pile.Name} has same location as another pier.");
          }
        }
      }
      foreach (var pile in Piles)
      {
        if (pile == null)
        {
          answer.Add("Pile has invalid location.");
        }
        else
        {
          if (Foundation?.IsPointOnFoundation(pile, true) == false)
          {
            answer.Add($"Pile {pile.Name} does not lie on the footing.");
          }
          if (Piles.Any(p => p != pile && Point3D.Compare(p, pile, 0.001)))
          {
            answer.Add($"Pile {pile.Name} has same location as another pile.");
          }
        }
      }
      foreach (var wall in Walls)
      {
        if (wall.StartPoint == null || wall.EndPoint == null)
        {
          answer.Add($"Wall {wall.Name} has invalid end points.");
        }
        else
        {
          // Both end points of each wall must lie on the foundation; one end off the foundation is
          // enough to report the wall.
          if (Foundation?.IsPointOnFoundation(wall.StartPoint, true) == false ||
              Foundation?.IsPointOnFoundation(wall.EndPoint, true) == false)
          {
            answer.Add($"Wall {wall.Name} does not lie on the footing.");
          }
        }
      }
      foreach (var wall in GradeBeams)
      {
        if (wall.StartPoint == null || wall.EndPoint == null)
        {
          answer.Add($"Beam {wall.Name} has invalid end points.");
        }
        else
        {
          if (Foundation?.IsPointOnFoundation(wall.StartPoint, true) == false ||
              Foundation?.IsPointOnFoundation(wall.EndPoint, true) == false)
          {
            answer.Add($"Grade beam {wall.Name} does not lie on the footing.");
          }
        }
      }

      // Look for walls crossing other walls.  They can not cross.
      foreach (var wall in Walls)
      {
        // Wall pairs are compared in both orders, so each overlapping pair is reported twice.
        // Invalid end points found here can repeat messages already added above.
        var error = wall.StartPoint == null || wall.EndPoint == null;
        if (error)
        {
          answer.Add($"Wall {wall.Name} has invalid end points.");
        }
        else
        {
          foreach (var wall1 in Walls)
          {
            if (wall != wall1)
            {
              error = false;
              if (wall1.StartPoint == null || wall1.EndPoint == null)
              {
                error = true;
              }
              if (error)
              {
                answer.Add($"Wall {wall1.Name} has invalid end points.");
              }
              else
              {
                if (wall.SegmentCompare(wall1) == SegmentRelation.Overlap)
                {
                  answer.Add($"Wall {wall.Name} crosses wall {wall1.Name}.  They can not cross.");
                }
              }
            }
          }
          // Each wall is also compared against every grade beam, but beams are not compared back
          // against walls.
          foreach (var wall1 in GradeBeams)
          {
            error = wall1.StartPoint == null || wall1.EndPoint == null;
            if (error)
            {
              answer.Add($"Beam {wall1.Name} has invalid end points.");
            }
            else
            {
              if (wall.SegmentCompare(wall1) == SegmentRelation.Overlap)
              {
                answer.Add($"Wall {wall.Name} crosses beam {wall1.Name}.  They can not cross.");
              }
            }
          }
        }
      }

      // Also check collinear grade beams
      foreach (var beam in GradeBeams)
      {
        // Grade beams are compared pairwise, so as with walls each overlapping pair yields two
        // messages.
        if (beam.StartPoint == null || beam.EndPoint == null)
        {
          answer.Add($"Beam {beam.Name} has invalid end points.");
        }
        else
        {
          foreach (var beam1 in GradeBeams)
          {
            if (beam != beam1)
            {
              if (beam1.StartPoint == null || beam1.EndPoint == null)
              {
                answer.Add($"Beam {beam1.Name} has invalid end points.");
              }
              else
              {
                if (beam.SegmentCompare(beam1) == SegmentRelation.Overlap)
                {
                  answer.Add($"Grade beam {beam.Name} crosses grade beam {beam1.Name}.");
                }
              }
            }
          }
        }
      }
      return answer;
    }
    #endregion
  }
}

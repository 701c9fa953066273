/*
 * Builds the flexure and shear check points of one plate for each result case of a check-point
 * model. For each case, Run marks every plate corner as inside a support's flexure zone, inside
 * its critical shear zone, or outside both. It uses each boundary's flexure polygon and its
 * case-dependent shear polygon, plus a small-circle probe for corners lying on shared zone edges.
 * Corners then get checks by their status. Where a zone polygon cuts a plate edge or diagonal
 * starting at a non-outside corner, the crossing points also get checks after pruning. Checks
 * accumulate in two lists shared across cases and are returned together in one demand set.
 */
using IXRARIX.Design.Plates.Model;
using IXRARIX.Design.Plates.Results;
using IXRARIX.Core.Engineering;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using System;
using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using System.Linq;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Design.Model;

namespace IXRARIX.VisualFoundation.Data.Design
{
    /// <summary>
    /// Exposes only the static entry point, and a fresh nested Calculator holds the state for each
    /// call.
    /// </summary>
    internal class CheckPointCalculator
    {
        internal static PlateDemandSet Calculate(IXRARIX.Design.Plates.Model.DesignPlate plate, CheckPointModel model)
        {
            var calc = new Calculator(plate, model);
            return calc.Run();
        }

        /// <summary>
        /// Holds the plate, the model and the two growing check lists; the classification helpers
        /// share the nodeStatus array and boundary lists that Run creates and passes down.
        /// </summary>
        private class Calculator
        {
            private readonly IXRARIX.Design.Plates.Model.DesignPlate mPlate;
            private readonly CheckPointModel mModel;
            /// <summary>
            /// Flexure checks collected over all result cases; shear checks go to mShearPoints and
            /// are built the same way.
            /// </summary>
            private readonly List<CheckPoint> mFlexurePoints;
            private readonly List<CheckPoint> mShearPoints;

            public Calculator(IXRARIX.Design.Plates.Model.DesignPlate plate, CheckPointModel model)
            {
                mPlate = plate;
                mModel = model;
                mFlexurePoints = new List<CheckPoint>();
                mShearPoints = new List<CheckPoint>();
            }

            public PlateDemandSet Run()
            {
                // Clearing makes a second Run on the same instance start empty instead of adding
                // to the previous set.
                mFlexurePoints.Clear();
                mShearPoints.Clear();
                // One status per plate corner, indexed like CornerPoints; ClassifyNodesForDesign
                // rewrites it from scratch for every result case, and bflexure and bshear likewise
                // hold only the polygons that touched a corner in the current case.
                Classification[] nodeStatus = new Classification[mPlate.NodeCount()];
                List<IPolygon3D> bflexure = new List<IPolygon3D>();
                List<IPolygon3D> bshear = new List<IPolygon3D>();
                foreach (var rc in mModel.DesiredResultCases)
                {
                    ClassifyNodesForDesign(rc, nodeStatus, bflexure, bshear);
                    // The return leaves the whole loop, not just this case, so checks already
                    // built for earlier result cases are not returned either.
                    if (nodeStatus.All(status => status == Classification.WithinSupport)) //If All nodes are in field, build no checkpoints.
                    {
                        return PlateDemandSet.Empty;
                    }
                    CheckRealNodes(rc, nodeStatus);
                    // When every corner is outside all critical shear zones there is no corner to
                    // start site lines from, because GenerateCrossingPoints skips
                    // OutsideCriticalShear corners.
                    if (!nodeStatus.All(status => status == Classification.OutsideCriticalShear))
                    {
                        var additionalFlexurePoints = new List<IPoint3D>();
                        var additionalShearPoints = new List<IPoint3D>();
                        GenerateCrossingPoints(nodeStatus, bflexure, bshear, ref additionalFlexurePoints, ref additionalShearPoints);
                        var flexCount = additionalFlexurePoints.Count;
                        var shearCount = additionalShearPoints.Count;
                        if (flexCount > 0 || shearCount > 0)
                        {
                            // Pruning runs before the checks are built, so only crossing points
                            // that survive it get a check.
                            RemoveExtraPoints(rc, additionalFlexurePoints, additionalShearPoints);
                            CheckInterpolatedNodes(rc, additionalFlexurePoints, additionalShearPoints);
                        }
                    }
                }
                return new PlateDemandSet(mFlexurePoints, mShearPoints);
            }

            /// <summary>
            /// Resets every corner to OutsideCriticalShear and lets each boundary raise the status.
            /// The shear polygon is requested per result case through SmartShearBoundary, so shear
            /// classification can differ between cases.
            /// </summary>
            private void ClassifyNodesForDesign(ResultCase rc, Classification[] nodeStatus, List<IPolygon3D> bflexure, List<IPolygon3D> bshear)
            {
                for (int i = 0; i < mPlate.NodeCount(); ++i)
                {
                    nodeStatus[i] = Classification.OutsideCriticalShear;
                }
                bflexure.Clear();
                bshear.Clear();
                var allFlex = new List<IPolygon3D>();
                var allShear = new List<IPolygon3D>();

                foreach (var b in mModel.Boundaries)
                {
                    IPolygon3D bflexure1 = b.FlexureBoundary;
                    IPolygon3D bshear1 = b.SmartShearBoundary(rc);
                    allFlex.Add(bflexure1);
                    allShear.Add(bshear1);
                    classifyEachNode(bflexure1, bshear1, bflexure, bshear, nodeStatus);
                }
                // The chained pass needs every boundary's polygons, so it runs only after all
                // boundaries have been gathered.
                CheckChainedObjects(nodeStatus, allFlex, allShear, bflexure, bshear);
            }

            /// <summary>
            /// A support hit overwrites any earlier shear mark, a shear hit never replaces
            /// WithinSupport, and no branch sets a corner back to OutsideCriticalShear, so the
            /// final status does not depend on boundary order.
            /// </summary>
            private void classifyEachNode(IPolygon3D bflexure1, IPolygon3D bshear1, List<IPolygon3D> bflexure, List<IPolygon3D> bshear, Classification[] nodeStatus)
            {
                for (int i = 0; i < mPlate.NodeCount(); i++)
                {
                    IPoint3D pt = mPlate.CornerPoints[i];
                    // A corner is exactly on the outer edge when it is outside the outer boundary
                    // with sides excluded but inside with sides included. Only such corners may be
                    // claimed by lying on a zone polygon's edge; any other corner must be strictly
                    // inside.
                    bool exactlyOnEdge = !IsPointInOutsideBoundary(pt) && IsPointInOutsideBoundary(pt, true);
                    bool inFlexurePoly = bflexure1.IsPointContained(pt, true);
                    bool inShearPoly = bshear1.IsPointContained(pt, true);
                    if (bflexure1.IsPointContained(pt, false) || exactlyOnEdge && inFlexurePoly)
                    {
                        nodeStatus[i] = Classification.WithinSupport;
                        // Contains keeps each polygon once even when several corners fall inside
                        // it; the same boundary's shear polygon is recorded too, so its crossings
                        // are searched later.
                        if (!bflexure.Contains(bflexure1))
                        {
                            bflexure.Add(bflexure1);
                        }
                        if (!bshear.Contains(bshear1))
                        {
                            bshear.Add(bshear1);
                        }
                    }
                    else if (nodeStatus[i] != Classification.WithinSupport
                        && (bshear1.IsPointContained(pt, false)
                        || exactlyOnEdge && inShearPoly))
                    {
                        nodeStatus[i] = Classification.WithinCriticalShear;
                        if (!bshear.Contains(bshear1))
                        {
                            bshear.Add(bshear1);
                        }
                    }
                }
            }

            /// <summary>
            /// Handles corners on the edges of two or more zone polygons at once, such as where
            /// neighbouring supports meet; classifyEachNode leaves such corners unclaimed unless
            /// they are on the outer edge.
            /// </summary>
            private void CheckChainedObjects(Classification[] nodeStatus, IEnumerable<IPolygon3D> allFlex, IEnumerable<IPolygon3D> allShear, List<IPolygon3D> bFlexure, List<IPolygon3D> bShear)
            {
                bool InFlexureField(IPoint3D p) => PointInField(p, allFlex);
                bool InShearField(IPoint3D p) => PointInField(p, allShear);
                for (int i = 0; i < mPlate.NodeCount(); i++)
                {
                    if (nodeStatus[i] != Classification.WithinSupport)
                    {
                        var c = mPlate.CornerPoints[i];
                        var flex = allFlex.Where(b => !b.IsPointContained(c, false) && b.IsPointContained(c, true)).ToList();
                        var shear = allShear.Where(b => !b.IsPointContained(c, false) && b.IsPointContained(c, true)).ToList();
                        if (flex.Count >= 2 || shear.Count >= 2)
                        {
                            // The probe is the corner plus a ring of points at radius 0.01 every
                            // 30 degrees. If no probe point is open flexure field, the corner is
                            // enclosed and counts as supported: for a corner on the common edge of
                            // two abutting flexure polygons, ring points on either side fall in
                            // one polygon or the other.
                            var sphere = Circle(c, 0.01, 12);
                            if (!sphere.Any(InFlexureField))
                            {
                                nodeStatus[i] = Classification.WithinSupport;
                                // Only the polygons touching the corner are recorded, both flexure
                                // and shear, matching what classifyEachNode records for a
                                // supported corner.
                                AddIfNew(flex, bFlexure);
                                AddIfNew(shear, bShear);
                            }
                            else if (nodeStatus[i] != Classification.WithinCriticalShear)
                            {
                                if (!sphere.Any(InShearField))
                                {
                                    nodeStatus[i] = Classification.WithinCriticalShear;
                                    AddIfNew(shear, bShear);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Drops points that lie on the edges of two or more given polygons and whose probe
            /// finds no field. It walks backwards so RemoveAt does not shift entries not yet
            /// visited.
            /// </summary>
            private void CheckChainedObjects(List<IPoint3D> interpolatedPts, IEnumerable<IPolygon3D> allBoundaries)
            {
                for (int j = interpolatedPts.Count - 1; j >= 0; --j)
                {
                    var pt = interpolatedPts[j];
                    var boundaries = allBoundaries.Where(b => !b.IsPointContained(pt, false) && b.IsPointContained(pt, true)).ToList();
                    // Unlike the corner version, the field here excludes only the polygons
                    // touching this point, not every boundary.
                    bool InField(IPoint3D p) => PointInField(p, boundaries);
                    if (boundaries.Count >= 2)
                    {
                        if (!Circle(pt, radius: 0.01, pointCount: 12).Any(InField))
                        {
                            interpolatedPts.RemoveAt(j);
                        }
                    }
                }
            }

            /// <summary>
            /// A point is field when it is inside the outer boundary or on its edge, not in a hole,
            /// and outside every given zone, edges included; so a point on a zone edge is never
            /// field.
            /// </summary>
            private bool PointInField(IPoint3D pt, IEnumerable<IPolygon3D> nonFieldZones)
            {
                if (!IsPointInOutsideBoundary(pt, true)) { return false; }

                if (IsPointInHole(pt)) { return false; }

                foreach (var hole in nonFieldZones)
                {
                    if (hole.IsPointContained(pt, true)) { return false; }
                }
                return true;
            }

            /// <summary>
            /// Appends candidates in their order, skipping any the collection already contains.
            /// </summary>
            private static void AddIfNew(IEnumerable<IPolygon3D> canidates, List<IPolygon3D> collection)
            {
                foreach (var item in canidates)
                {
                    if (!collection.Contains(item)) { collection.Add(item); }
                }
            }

            /// <summary>
            /// Returns the center first, then ring points from angle 0 in steps of 2π/pointCount;
            /// with pointCount 12 that is every 30 degrees. Ring points take X and Y from the
            /// center, but their Z is always 0.
            /// </summary>
            private static IEnumerable<IPoint3D> Circle(IPoint3D center, double radius, int pointCount)
            {
                var result = new List<IPoint3D>
                {
                    center,
                };
                var interval = 2 * Math.PI / pointCount;
                for (double angle = 0; angle < 2 * Math.PI; angle += interval)
                {
                    var x = radius * Math.Cos(angle) + center.X;
                    var y = radius * Math.Sin(angle) + center.Y;
                    result.Add(new Point3D(x, y, 0));
                }
                return result;
            }

            /// <summary>
            /// For each corner that is not OutsideCriticalShear, intersects the zone polygons
            /// recorded during classification with both plate edges meeting at that corner and, for
            /// a non-triangular plate, the diagonal to the opposite corner.
            /// </summary>
            private void GenerateCrossingPoints(Classification[] nodeStatus
                , List<IPolygon3D> bflexureList, List<IPolygon3D> bshearList
                , ref List<IPoint3D> additionalFlexurePoints, ref List<IPoint3D> additionalShearPoints)
            {
                additionalFlexurePoints.Clear();
                additionalShearPoints.Clear();

                for (int i = 0; i < mPlate.NodeCount(); ++i)
                {
                    if (nodeStatus[i] != Classification.OutsideCriticalShear)
                    {
                        IPoint3D l1p2 = mPlate.CornerPoints[i];
                        var siteLines = new List<ILine3D>();
                        // Neighbour indices wrap around: for corner 0 the previous corner is the
                        // last one, and for the last corner the next one is corner 0.
                        int nodeIndex1 = i - 1;
                        if (nodeIndex1 < 0)
                        {
                            nodeIndex1 = mPlate.NodeCount() - 1;
                        }

                        IPoint3D l1p1 = mPlate.CornerPoints[nodeIndex1];
                        siteLines.Add(new Line3D(l1p1, l1p2));
                        int nodeIndex3 = i + 1;
                        if (nodeIndex3 > mPlate.NodeCount() - 1)
                        {
                            nodeIndex3 = 0;
                        }

                        IPoint3D l2p2 = mPlate.CornerPoints[nodeIndex3];
                        siteLines.Add(new Line3D(l1p2, l2p2));
                        IPoint3D crossingPt;
                        if (!mPlate.IsATriangle())
                        {
                            // The opposite corner is i + 2 folded back at 4 and 5, which fits four
                            // corners: corner 2 pairs with 0 and corner 3 with 1.
                            int nodeIndex2 = i + 2;
                            if (nodeIndex2 == 4)
                            {
                                nodeIndex2 = 0;
                            }

                            if (nodeIndex2 == 5)
                            {
                                nodeIndex2 = 1;
                            }

                            IPoint3D l2p1 = mPlate.CornerPoints[nodeIndex2];
                            siteLines.Add(new Line3D(l1p2, l2p1));
                        }

                        foreach (var flexureBoundary in bflexureList)
                        {
                            foreach (var siteLine in siteLines)
                            {
                                // A crossing is kept once within the 0.00001 tolerance, because
                                // neighbouring corners share an edge and would otherwise add the
                                // same point twice. It must also lie in the plate polygon, edges
                                // included.
                                if (flexureBoundary != null && HasCrossingPoint(flexureBoundary, siteLine, out crossingPt)
                                    && !PointListContains(additionalFlexurePoints, crossingPt) && PlateContains(crossingPt))
                                {
                                    additionalFlexurePoints.Add(crossingPt);
                                }
                            }
                        }
                        // Shear crossings are collected the same way from the shear polygons into
                        // their own list.
                        foreach (var shearBoundary in bshearList)
                        {
                            foreach (var siteLine in siteLines)
                            {
                                if (shearBoundary != null && HasCrossingPoint(shearBoundary, siteLine, out crossingPt)
                                    && !PointListContains(additionalShearPoints, crossingPt) && PlateContains(crossingPt))
                                {
                                    additionalShearPoints.Add(crossingPt);
                                }
                            }
                        }
                    }
                }
            }

            private bool PointListContains(List<IPoint3D> list, IPoint3D crossingPt)
            {
                return list.AnyAt(crossingPt, 0.00001);
            }

            /// <summary>
            /// Prunes in three steps. Points at a plate corner go first, since corners already get
            /// checks from CheckRealNodes by their own status. Next go points strictly inside any
            /// boundary's zone of the same kind, then points enclosed where two or more zones meet.
            /// </summary>
            private void RemoveExtraPoints(ResultCase rc, List<IPoint3D> additionalFlexurePoints, List<IPoint3D> additionalShearPoints)
            {
                int flexnum = additionalFlexurePoints.Count();
                if (flexnum > 0)
                {
                    // Walking from the end keeps the indices of unvisited points valid after
                    // RemoveAt.
                    for (int i6 = flexnum - 1; i6 >= 0; i6--)//Loop through the interseection points of the siteline and the wallSegments.
                    {
                        var pt = additionalFlexurePoints[i6];
                        foreach (var corner in mPlate.CornerPoints)
                        {
                            if (pt.IsSameLocation(corner))
                            {
                                additionalFlexurePoints.RemoveAt(i6);
                            }
                        }
                    }
                }
                var shearnum = additionalShearPoints.Count();
                if (shearnum > 0)
                {
                    for (int i = shearnum - 1; i >= 0; i--)//Loop through the interseection points of the siteline and the wallSegments.
                    {
                        var pt = additionalShearPoints[i];
                        foreach (var corner in mPlate.CornerPoints)
                        {
                            if (pt.IsSameLocation(corner))
                            {
                                additionalShearPoints.RemoveAt(i);
                            }
                        }
                    }
                }
                var allFlex = new List<IPolygon3D>();
                var allShear = new List<IPolygon3D>();

                // Polygons come from all boundaries here, not only those recorded during
                // classification, so a crossing on one zone's edge is dropped when it falls inside
                // any other zone.
                foreach (var b in mModel.Boundaries)
                {
                    IPolygon3D bflexure1 = b.FlexureBoundary;
                    IPolygon3D bshear1 = b.SmartShearBoundary(rc);
                    allFlex.Add(bflexure1);
                    allShear.Add(bshear1);
                    classifyEachPoint(bflexure1, bshear1, additionalFlexurePoints, additionalShearPoints);
                }
                CheckChainedObjects(additionalFlexurePoints, allFlex);
                CheckChainedObjects(additionalShearPoints, allShear);
            }

            /// <summary>
            /// Tests with edges excluded, so a crossing lying exactly on this polygon's own side
            /// stays, and only points strictly inside are removed.
            /// </summary>
            private void classifyEachPoint(IPolygon3D bflexure1, IPolygon3D bshear1, List<IPoint3D> additionalFlexurePoints, List<IPoint3D> additionalShearPoints)
            {
                int flexnum = additionalFlexurePoints.Count;
                if (flexnum > 0)
                {
                    for (int j = flexnum - 1; j >= 0; --j)
                    {
                        IPoint3D boundaryPt = additionalFlexurePoints[j];
                        if (bflexure1.IsPointContained(boundaryPt, false))
                        {
                            additionalFlexurePoints.RemoveAt(j);
                        }
                    }
                }
                var shearnum = additionalShearPoints.Count;
                if (shearnum > 0)
                {
                    for (int i = shearnum - 1; i >= 0; --i)
                    {
                        var boundaryPt = additionalShearPoints[i];
                        if (bshear1.IsPointContained(boundaryPt, false))
                        {
                            additionalShearPoints.RemoveAt(i);
                        }
                    }
                }
            }

            /// <summary>
            /// A corner gets a flexure check unless it is WithinSupport, and a shear check only
            /// when it is OutsideCriticalShear, so a WithinCriticalShear corner gets only a flexure
            /// check. Each check is tagged with the location derived from the corner's index.
            /// </summary>
            private void CheckRealNodes(ResultCase rc, Classification[] nodeStatus)
            {
                for (int i = 0; i < mPlate.NodeCount(); ++i)
                {
                    if (nodeStatus[i] != Classification.WithinSupport)
                    {
                        var pt = mPlate.CornerPoints[i];
                        BuildFlexureCheck(rc, pt, IPlateExtensions.Location(i));
                    }
                    if (nodeStatus[i] == Classification.OutsideCriticalShear)
                    {
                        var pt = mPlate.CornerPoints[i];
                        BuildShearCheck(rc, pt, IPlateExtensions.Location(i));
                    }
                }
            }

            /// <summary>
            /// Interpolated points carry no corner location, so their DemandLocation gets a null
            /// node.
            /// </summary>
            private void CheckInterpolatedNodes(ResultCase rc, List<IPoint3D> additionalFlexurePoints, List<IPoint3D> additionalShearPoints)
            {
                foreach (var pt in additionalFlexurePoints)
                {
                    BuildFlexureCheck(rc, pt);
                }

                foreach (var pt in additionalShearPoints)
                {
                    BuildShearCheck(rc, pt);
                }
            }

            /// <summary>
            /// Each check gets its own PlateDemands built from this result case's result for the
            /// plate.
            /// </summary>
            private void BuildFlexureCheck(ResultCase result, IPoint3D point, PlanarLocation? node = null)
            {
                mFlexurePoints.Add(new CheckPoint(MakeDemand(result), new DemandLocation(node, point)));
            }

            private void BuildShearCheck(ResultCase result, IPoint3D point, PlanarLocation? node = null)
            {
                mShearPoints.Add(new CheckPoint(MakeDemand(result), new DemandLocation(node, point)));
            }

            /// <summary>
            /// The parent combination is filled only when the result case comes from a
            /// FactoredCombination, copying its flags and each load case with its factor; for any
            /// other parent it stays null. The plate's own result is chosen by matching model
            /// object ID.
            /// </summary>
            private PlateDemands MakeDemand(ResultCase result)
            {
                ParentCombination parent = null;
                if (result.Parent is FactoredCombination fc)
                {
                    parent = new ParentCombination(fc.Name, result.Tag, fc.IsSeismicOS, null, fc.DeflectionType, fc.CombinationType, fc.IsConstruction
                    , fc.CasesAndFactors.Select(f => new CombinationCase(f.Key.ID, f.Key.LoadSource, f.Value)));
                }
                var pr = result.PlateResults.FirstOrDefault(r => mPlate.ID == r.ModelObject.ID);
                Debugging.AssertObject(pr, "plate result in CheckPointCalculator.MakeDemand");
                return new PlateDemands(parent, pr.Core);
            }

            /// <summary>
            /// With includeSides false the test is strictly inside; callers pass true to count
            /// points on the outer edge as inside.
            /// </summary>
            internal bool IsPointInOutsideBoundary(IPoint3D pt, bool includeSides = false)
            {
                return mModel.IsPointInOutsideBoundary(pt, includeSides);
            }

            internal bool IsPointInHole(IPoint3D pt)
            {
                return mModel.IsPointInHole(pt);
            }

            /// <summary>
            /// Builds the polygon from the corners on each call; edges count as inside, so
            /// crossings on plate edges pass.
            /// </summary>
            private bool PlateContains(IPoint3D point)
            {
                var poly = new Polygon3D(mPlate.CornerPoints);
                return poly.IsPointContained(point, true);
            }

            /// <summary>
            /// Takes the first side, in Sides order, whose intersection with the line is non-null,
            /// so a line cutting the polygon twice yields only one crossing.
            /// </summary>
            private static bool HasCrossingPoint(IPolygon3D poly, ILine3D line, out IPoint3D crossingPt)
            {
                crossingPt = poly.Sides
                    .Select(side => side.SegmentIntersection(line, true))
                    .FirstOrDefault(pt => pt != null);
                return crossingPt != null;
            }

            /// <summary>
            /// OutsideCriticalShear is the reset value, and the classifiers only move a corner
            /// toward WithinSupport, the strongest status.
            /// </summary>
            private enum Classification
            {
                WithinSupport,
                WithinCriticalShear,
                OutsideCriticalShear
            }
        }
    }
}

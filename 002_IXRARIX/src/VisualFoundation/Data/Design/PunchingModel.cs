using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;
using IXRARIX.Data.TwoD;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using static IXRARIX.Design.Members.Concrete.ConcreteCodes;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Design
{
    /// <summary>
    /// Builds the punching-shear check perimeters once, at construction, from the model's piles,
    /// piers, grade beams, walls and foundation outline. Later calls read these cached groups and
    /// do not rebuild them.
    /// </summary>
    public class PunchingModel
    {
        public enum ETPunchingShearCheckType
        {
            PIER,
            PILE,
            WALL
        }
        List<PunchingShearGroup> mPileShearGroups;
        List<PunchingShearGroup> mPierShearGroups;
        List<PunchingShearGroup> mWallPunchingShearGroups;
        IReadonlyModel mModel;
        List<DesignPier> mDesignPiers = null;
        List<DesignPile> mDesignPiles = null;

        public PunchingModel(IReadonlyModel model, IEnumerable<DesignPier> dPiers, IEnumerable<DesignPile> dPiles)
        {
            mModel = model;
            // The design lists are copied because the perimeter builders and ReinforcedBoundary
            // search them repeatedly, and a lazy enumerable would otherwise be re-run on every
            // lookup.
            mDesignPiers = dPiers.ToList();
            mDesignPiles = dPiles.ToList();
            // This must run last, because PunchingPerimeterPoints reads mDesignPiers and
            // mDesignPiles for override offsets.
            SetupShearGroups();
        }

        public IEnumerable<PunchingShearGroup> PilePunchingShearGroups => mPileShearGroups;

        public IEnumerable<PunchingShearGroup> PierPunchingShearGroups => mPierShearGroups;

        /// <summary>
        /// Wall groups are never filled by SetupShearGroups, so on first access this creates an
        /// empty list and AllGroups gets nothing from it.
        /// </summary>
        public IEnumerable<PunchingShearGroup> WallPunchingShearGroups => mWallPunchingShearGroups ?? (mWallPunchingShearGroups = new List<PunchingShearGroup>());

        /// <summary>
        /// Returns the merged pile and pier groups plus one single-object group for each puncher
        /// that has an inner boundary. Groups that run into a support of the other kind are then
        /// dropped.
        /// </summary>
        public IEnumerable<PunchingShearGroup> AllGroups(Specification spec)
        {
            var retVal = new List<PunchingShearGroup>();
            retVal.AddRange(PilePunchingShearGroups);
            retVal.AddRange(PierPunchingShearGroups);
            retVal.AddRange(WallPunchingShearGroups);
            foreach (StructureObject obj in mModel.Punchers())
            {
                // The inner boundary is null when the object is not a pile, pier or member, or
                // when SkipPunchingShearCheck rejects it. The reinforced boundary may be null even
                // when the inner one is not.
                var (lowerBndy, upperBndy) = PunchingBoundary(obj, spec);
                if (lowerBndy != null)
                {
                    var g = new PunchingShearGroup(
                        new List<StructureObject> { obj }, lowerBndy.CornerPoints, upperBndy);
                    retVal.Add(g);
                }
            }

            // This iterates over a snapshot so that groups can be removed from retVal inside the
            // loop.
            foreach (var g in retVal.ToList())
            {
                var bndy = Polygon3D.TryConstructPolygon3D(g.Boundary);
                if (bndy != null)
                {
                    // A group of several piles is dropped if any pier touches its merged perimeter
                    // or any wall crosses it, because the pile grouping only looked at other
                    // piles.
                    if (g.Piles.Count() > 1 && !g.Piers.Any() && !g.Walls.Any())
                    {
                        foreach (var p in mModel.Piers)
                        {
                            if (p.OutlineWithOffset(0).Overlaps(bndy))
                            {
                                retVal.Remove(g);
                                break;
                            }
                        }

                        // The wall test is skipped when a pier has already removed this group, so
                        // it is not removed twice.
                        if (retVal.Contains(g))
                        {
                            foreach (var m in mModel.Walls)
                            {
                                if (bndy.SegmentIntersection(m) != null)
                                {
                                    retVal.Remove(g);
                                    break;
                                }
                            }
                        }
                    }
                    else if (g.Piers.Count() > 1 && !g.Piles.Any())
                    {
                        foreach (var p in mModel.Piles)
                        {
                            if (p.OutlineWithOffset(0).Overlaps(bndy))
                            {
                                retVal.Remove(g);
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Piles are grouped first, then piers, each in two stages. The first stage grows clusters
        /// by repeatedly absorbing any neighbour whose perimeter merges. The second stage merges
        /// whole clusters whose boundaries overlap.
        /// </summary>
        void SetupShearGroups()
        {
            var allPiles = mModel.Piles;
            var allPiers = mModel.Piers;
            // generate pile define punching shear perimeter list mPileShearGroups

            mPileShearGroups = new List<PunchingShearGroup>();
            List<Pile> pileshaveEstablishMenberShip = new List<Pile>();
            bool foundConnect = true;
            // The outer loop repeats only while a new group was accepted. Piles already in a
            // cluster are skipped on each pass, so the loop ends once a pass adds nothing.
            while (foundConnect)
            {//find all group of piles which are in a conntect area, and should check punching shear together
                foundConnect = false;
                foreach (Pile p1 in allPiles)
                {
                    // A pile at the same location as a pier is left to the pier logic and never
                    // forms a pile cluster.
                    if (!(pileshaveEstablishMenberShip.Contains(p1)) && !(allPiers.Any(c => c.IsSameLocation(p1))))
                    {//this current pile is not in any pile group list and not project on the pier
                        // The seed pile is marked as a member before its neighbours are searched.
                        // A seed that ends up alone stays marked, so it is never tried again as a
                        // neighbour and gets no group here. Single piles are handled by AllGroups
                        // through Punchers.
                        pileshaveEstablishMenberShip.Add(p1);
                        List<Pile> currentPileShereGroup = new List<Pile>();
                        currentPileShereGroup.Clear();
                        currentPileShereGroup.Add(p1);
                        // The offset is half of MinD, taken from the seed pile. Every pile added
                        // to this cluster is offset with the seed's value, not its own, unless a
                        // design override exists for that pile.
                        double pileOutlineOffset = MinD(p1);
                        List<IPoint3D> currentShearBoundaryPoints = PunchingPerimeterPoints(p1, pileOutlineOffset / 2);
                        // This collects the raw perimeter corners of every member, flattened to Z
                        // = 0, so the convex hull later covers all of them and not just the merged
                        // outline.
                        List<IPoint3D> currentPierBoundary = currentShearBoundaryPoints.Select(pt => new Point3D(pt.X, pt.Y)).Cast<IPoint3D>().ToList();

                        bool foundp2 = true;
                        // Each success restarts the scan over all piles, because a newly added
                        // pile can bring a pile that was skipped earlier within reach.
                        while (foundp2)
                        {
                            foundp2 = false; //neither p1 or p2 for punching shear for both of them is the same, have to go over all  pile in the list again
                            foreach (Pile p2 in allPiles)
                            {
                                if (!pileshaveEstablishMenberShip.Contains(p2))
                                {//p2 is not in any class
                                    //check their distance
                                    double minDistance = 1e20;
                                    // This is an estimate of the footprint's extent used as a
                                    // diameter. A square uses width × 1.414 (for example, 0.5 wide
                                    // gives 0.707). A circle uses 2 × Width, a rectangle uses its
                                    // true diagonal.
                                    double p2Diagonal = p2.Width * 1.414;
                                    if (p2.IsCircle)
                                    { p2Diagonal = 2 * p2.Width; }
                                    else if (!p2.IsSquare)
                                    { p2Diagonal = Math.Sqrt(p2.Width * p2.Width + (p2.Height * p2.Height)); }
                                    foreach (Pile p1Current in currentPileShereGroup)
                                    {
                                        double p1CurrentDiagonal = p1Current.Width * 1.414;
                                        if (p1Current.IsCircle)
                                        { p1CurrentDiagonal = 2 * p1Current.Width; }
                                        else if (!p1Current.IsSquare)
                                        { p1CurrentDiagonal = Math.Sqrt(p1Current.Width * p1Current.Width + p1Current.Height * p1Current.Height); }
                                        // This is the centre distance minus both half-extents,
                                        // which is roughly the clear gap. For example, centres 3.0
                                        // apart with extents 0.707 each give a gap of 3.0 − 0.707
                                        // = 2.293.
                                        var actualDistance = Math.Sqrt((p1Current.X - p2.X) * (p1Current.X - p2.X)
                                                                            + (p1Current.Y - p2.Y) * (p1Current.Y - p2.Y))
                                                                            - (p2Diagonal / 2 + p1CurrentDiagonal / 2);//actual distance should be the average distance minus half of pile diameter
                                        if (actualDistance < minDistance)
                                        {
                                            minDistance = actualDistance;
                                        }
                                    }

                                    //check if the pile have intersection with the current concreate shear area
                                    if (minDistance <= pileOutlineOffset * 2)//if p2 offset is less than(only looking for 1/2d) if they have intersection
                                    {
                                        var p2pt = PunchingPerimeterPoints(p2, pileOutlineOffset / 2);
                                        if (MergeTwoBoundaries(currentShearBoundaryPoints, p2pt, out var mergeResult))
                                        {
                                            currentPileShereGroup.Add(p2);
                                            pileshaveEstablishMenberShip.Add(p2);
                                            currentShearBoundaryPoints = mergeResult;
                                            currentPierBoundary.AddRange(p2pt.Select(pt => new Point3D(pt.X, pt.Y)));
                                            foundp2 = true;
                                        }
                                    }
                                }
                            }
                        }//go over all piles and try to find pile have intersection with current pile punchng 
                        // Only clusters of two or more piles are stored. The merged outline is
                        // replaced by the convex hull of all member perimeters, then clipped to
                        // the slab.
                        if (currentPileShereGroup.Count > 1)//if there are more than 2 pile, and their punching area have intersection
                        {
                            // After collecting all of the individual piles, we need to determine the
                            // required convex hull of the shear circumference.

                            // Since we know that original list of points are already in a clockwise order
                            // we don't have to rerun the clock-wise ordering process on our final hull...

                            var hull = new Convex2DHull();
                            foreach (var item in currentPierBoundary)
                            {
                                hull.AddPoint(item.X, item.Y);
                            }
                            var polyHull = hull.Hull;
                            // The count comes from HPtArray, while the pier branch below uses
                            // polyHull.CornerCount. Both index the same polyHull.
                            var boundaryCount = hull.HPtArray.Count;
                            currentShearBoundaryPoints.Clear();
                            for (int index = 0; index < boundaryCount; index++)
                            {
                                Point3D pt = new Point3D { X = polyHull.Corner(index).X, Y = polyHull.Corner(index).Y, Z = 0 };
                                currentShearBoundaryPoints.Add(pt);
                            }

                            var result = new List<IPoint3D>();
                            // If clipping fails, the unclipped hull is kept and still goes to
                            // TryAddGroup.
                            if (IntersectWithOverallBoundary(currentShearBoundaryPoints, out result))
                            {
                                currentShearBoundaryPoints.Clear();
                                currentShearBoundaryPoints.AddRange(result);
                            }
                            // foundConnect is set only when the group passes TryAddGroup. A
                            // rejected cluster still leaves its piles marked as members.
                            if (TryAddGroup(mPileShearGroups, currentPileShereGroup, currentShearBoundaryPoints, ETPunchingShearCheckType.PILE))
                            {
                                foundConnect = true;
                            }
                        }//if there are more than 2 pile, and their punching area have intersection
                    }
                }//go over all piles and check if there are overlaps punching shear area
            }

            //add pile shear cluster/group together when they are related to each other
            bool groupHappendToConnect = mPileShearGroups.Count > 1;
            // Each pass merges at most one pair, then breaks out and rescans, because removing
            // entries from the list shifts the indices. The loop stops after a full scan finds no
            // pair that merges.
            while (groupHappendToConnect)
            {
                bool foundConnection = false;
                for (int i = 0; i < mPileShearGroups.Count - 1; i++)
                {
                    var g1 = mPileShearGroups[i];
                    var boundary1 = g1.Boundary;

                    for (int j = i + 1; j < mPileShearGroups.Count; j++)
                    {
                        var g2 = mPileShearGroups[j];
                        var boundary2 = g2.Boundary;
                        // foundConnection is overwritten for each j. After the inner loop it is
                        // true only if the last comparison made was a merge that caused the break.
                        foundConnection = MergeTwoBoundaries(boundary1, boundary2, out var mergeResult);
                        if (foundConnection)
                        {
                            //create newGroup and delete group i and j: 
                            var g1AllItem = g1.Piles.Where(pile => pile != null).ToList();
                            mPileShearGroups.Remove(g1);
                            g1AllItem.AddRange(g2.Piles.Where(pile => pile != null));
                            mPileShearGroups.Remove(g2);
                            // The merged group skips the convex hull, the slab clip and the
                            // TryAddGroup filtering that the first-stage groups went through.
                            var newGroup = new PunchingShearGroup(g1AllItem, mergeResult);
                            mPileShearGroups.Add(newGroup);
                            break;
                        }
                    }//go over all the shear group (j)

                    if (foundConnection)
                        break;
                }//go over all the shear group (i)

                groupHappendToConnect = foundConnection;
            }//while (foundConnection)

            mPierShearGroups = new List<PunchingShearGroup>();
            List<Pier> pierhaveEstablishMenberShip = new List<Pier>();
            foundConnect = true;
            while (foundConnect)
            {//find all group of pier which are in a conntect area, and should check punching shear together
                foundConnect = false;
                // The pier stage mirrors the pile stage. It iterates over a copy of Piers, and it
                // computes the offset before the membership test for every pier.
                foreach (Pier p1 in allPiers.ToList())
                {
                    double pierOffset = MinD(p1);
                    // A pier at the same location as a pile is left out so that the same support
                    // is not checked twice.
                    if (!(pierhaveEstablishMenberShip.Contains(p1)) && !(allPiles.Any(c => c.IsSameLocation(p1))))
                    {//this current pier is not in any pier group list, and not project to pile
                        pierhaveEstablishMenberShip.Add(p1);
                        List<Pier> currentPierShereGroup = new List<Pier>();
                        currentPierShereGroup.Clear();
                        currentPierShereGroup.Add(p1);
                        List<IPoint3D> currentShearBoundaryPoints = PunchingPerimeterPoints(p1, pierOffset / 2);
                        List<IPoint3D> currentPierBoundary = currentShearBoundaryPoints.Select(pt => new Point3D(pt.X, pt.Y)).Cast<IPoint3D>().ToList();
                        List<Pier> allPierList = allPiers.ToList();
                        bool foundp2 = true;
                        while (foundp2)
                        {
                            foundp2 = false; //neither p1 or p2 for punching shear for both of them is the same, have to go over all  pile in the list again
                            foreach (Pier p2 in allPierList)
                            {
                                if (!pierhaveEstablishMenberShip.Contains(p2))
                                {//p2 is not in any class
                                    //check their distance
                                    double minDistance = 1e20;
                                    double p2Diagonal = p2.Width * 1.414;
                                    // Piers that are neither circle nor rectangle, meaning square
                                    // or octagon, keep the width × 1.414 estimate. The circle uses
                                    // 2 × Radius.
                                    if (p2.Shape == PierShape.Circle)
                                    { p2Diagonal = 2 * p2.Radius; }
                                    else if (p2.Shape == PierShape.Rectangle)
                                    { p2Diagonal = Math.Sqrt(p2.Width * p2.Width + p2.Height * p2.Height); }

                                    foreach (Pier p1Current in currentPierShereGroup)
                                    {
                                        double p1CurrentDiagonal = p1Current.Width * 1.414;
                                        if (p1Current.Shape == PierShape.Circle)
                                        { p1CurrentDiagonal = 2 * p1Current.Radius; }
                                        else if (p1Current.Shape == PierShape.Rectangle)
                                        { p1CurrentDiagonal = Math.Sqrt(p1Current.Width * p1Current.Width + p1Current.Height * p1Current.Height); }
                                        var actualDistance = Math.Sqrt((p1Current.X - p2.X) * (p1Current.X - p2.X)
                                                                            + (p1Current.Y - p2.Y) * (p1Current.Y - p2.Y))
                                                                            - (p2Diagonal / 2 + p1CurrentDiagonal / 2);//actual distance should be the average distance minus half of pile diameter
                                        if (actualDistance < minDistance)
                                        {
                                            minDistance = actualDistance;
                                        }
                                    }

                                    //check if the pile have intersection with the current concreate shear area
                                    if (minDistance <= pierOffset * 2)//if p2 offset is less than(only looking for 1/2d) if they have intersection
                                    {
                                        var p2pt = PunchingPerimeterPoints(p2, pierOffset / 2);
                                        if (MergeTwoBoundaries(currentShearBoundaryPoints, p2pt, out var mergeResult))
                                        {
                                            currentPierShereGroup.Add(p2);
                                            pierhaveEstablishMenberShip.Add(p2);
                                            currentShearBoundaryPoints = mergeResult;
                                            currentPierBoundary.AddRange(p2pt.Select(pt => new Point3D(pt.X, pt.Y)));
                                            foundp2 = true;
                                        }
                                    }
                                }
                            }
                        }//go over all piers and try to find pier have intersection with current pier punchng 
                        if (currentPierShereGroup.Count > 1)//if there are more than 2 pier, and their punching area have intersection
                        {
                            // After collecting all of the individual piers, we need to determine the
                            // required convex hull of the shear circumference.

                            // Since we know that original list of points are already in a clockwise order
                            // we don't have to rerun the clock-wise ordering process on our final hull...

                            var hull = new Convex2DHull();
                            foreach (IPoint3D item in currentPierBoundary)
                            {
                                hull.AddPoint(item.X, item.Y);
                            }
                            var polyHull = hull.Hull;
                            var boundaryCount = polyHull.CornerCount;
                            currentShearBoundaryPoints.Clear();
                            for (int index = 0; index < boundaryCount; index++)
                            {
                                Point3D pt = new Point3D { X = polyHull.Corner(index).X, Y = polyHull.Corner(index).Y, Z = 0 };
                                currentShearBoundaryPoints.Add(pt);
                            }

                            var result = new List<IPoint3D>();
                            if (IntersectWithOverallBoundary(currentShearBoundaryPoints, out result))
                            {
                                currentShearBoundaryPoints.Clear();
                                currentShearBoundaryPoints.AddRange(result);
                            }
                            // As with piles, only groups that pass the perimeter, polygon and skip
                            // tests are kept.
                            if (TryAddGroup(mPierShearGroups, currentPierShereGroup, currentShearBoundaryPoints, ETPunchingShearCheckType.PIER))
                            {
                                foundConnect = true;
                            }
                        }//if there are more than 2 pier, and their punching area have intersection
                    }
                }//go over all pier and check if there are overlaps punching shear area
            }

            //add pier shear cluster/group together when they are related to each other
            groupHappendToConnect = mPierShearGroups.Count > 1;
            while (groupHappendToConnect)
            {
                bool foundConnection = false;
                for (int i = 0; i < mPierShearGroups.Count - 1; i++)
                {
                    var g1 = mPierShearGroups[i];
                    var boundary1 = g1.Boundary;

                    for (int j = i + 1; j < mPierShearGroups.Count; j++)
                    {
                        var g2 = mPierShearGroups[j];
                        var boundary2 = g2.Boundary;
                        foundConnection = MergeTwoBoundaries(boundary1, boundary2, out var mergeResult);
                        if (foundConnection)
                        {
                            //create newGroup and delete group i and j: 
                            List<Pier> g1AllItem = new List<Pier>();
                            foreach (Pier pier in g1.Piers)
                            {
                                if (pier != null)
                                {
                                    g1AllItem.Add(pier);
                                }
                            }
                            mPierShearGroups.Remove(g1);

                            foreach (Pier pier in g2.Piers)
                            {
                                if (pier != null)
                                {
                                    g1AllItem.Add(pier);
                                }
                            }
                            mPierShearGroups.Remove(g2);
                            // The merged pier group skips the hull, clip and skip filters, just as
                            // the merged pile group does.
                            var newGroup = new PunchingShearGroup(g1AllItem, mergeResult);
                            mPierShearGroups.Add(newGroup);
                            break;
                        }
                    }//go over all the shear group (j)

                    if (foundConnection)
                        break;
                }//go over all the shear group (i)
                groupHappendToConnect = foundConnection;
            }//while (foundConnection)
        }

        /// <summary>
        /// The group is added only when it has a positive full perimeter, its points build a
        /// polygon, and SkipPunchingShearCheck does not reject it. A null polygon is rejected,
        /// because SkipPunchingShearCheck returns true for null.
        /// </summary>
        bool TryAddGroup(List<PunchingShearGroup> groups, IReadOnlyList<StructureObject> objs, IEnumerable<IPoint3D> bnd, ETPunchingShearCheckType type)
        {
            var g = new PunchingShearGroup(objs, bnd);
            // The `is var p` pattern always matches, even when p is null, so a null polygon
            // reaches SkipPunchingShearCheck and is rejected there.
            if (g.PunchingFullPerimeter > 0 && Polygon3D.TryConstructPolygon3D(bnd) is var p && !SkipPunchingShearCheck(p, type))
            {
                groups.Add(g);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the inner check boundary and the reinforced outer boundary. Either one can be
        /// null.
        /// </summary>
        public (IPolygon3D, IPolygon3D) PunchingBoundary(StructureObject obj, Specification spec)
        {
            return (InnerPunchingBoundary(obj), ReinforcedBoundary(obj, spec));
        }

        /// <summary>
        /// The inner boundary sits at half of MinD from the face, or at the design override offset
        /// if there is one. Members are treated as walls.
        /// </summary>
        IPolygon3D InnerPunchingBoundary(StructureObject obj)
        {
            if (obj is Pile p)
            {
                double offset = MinD(p);
                var b = Polygon3D.TryConstructPolygon3D(PunchingPerimeterPoints(p, offset / 2));
                if (SkipPunchingShearCheck(b, ETPunchingShearCheckType.PILE))
                    return null;
                return b;
            }
            if (obj is Pier c)
            {
                double offset = MinD(c);
                var b = Polygon3D.TryConstructPolygon3D(PunchingPerimeterPoints(c, offset / 2));
                if (SkipPunchingShearCheck(b, ETPunchingShearCheckType.PIER))
                    return null;
                return b;
            }
            if (obj is Member m)
            {
                double offset = MinD(m);
                var b = Polygon3D.TryConstructPolygon3D(PunchingPerimeterPoints(m, offset / 2));
                if (SkipPunchingShearCheck(b, ETPunchingShearCheckType.WALL))
                    return null;
                return b;
            }

            return null;
        }

        /// <summary>
        /// Builds an outer perimeter as the hull of two crossing boxes centred on the support. One
        /// box is stretched along X and the other along Y, each by the reinforcement offset
        /// distance.
        /// </summary>
        IPolygon3D ReinforcedBoundary( StructureObject obj, Specification spec)
        {
            if (!(obj is DataPoint p))
            {
                // only boundaries for piles and piers
                return null;
            }
            // Pier design data is checked before pile design data. An object with no design entry,
            // or whose entry has no reinforcement, gets no outer boundary.
            var reinf = mDesignPiers.FirstOrDefault(dp => dp.Pier == obj)?.PunchingReinforcement
                        ?? mDesignPiles.FirstOrDefault(dp => dp.Pile == obj)?.PunchingReinforcement;
            if (reinf == null)
                return null;

            double addedOffset = mDesignPiers.FirstOrDefault(dp => dp.Pier == obj)?.OverridePunchingOffset
                                 ?? mDesignPiles.FirstOrDefault(dp => dp.Pile == obj)?.OverridePunchingOffset ?? .5 * MinD(p);
            // If the added offset already reaches the reinforced zone, no separate outer perimeter
            // is produced.
            if (addedOffset >= reinf.OffsetDistance)
                return null;

            // Enhanced 2014 CSA requirement
            if (spec == Specification.CSA2014)
                addedOffset = 0;

            // This is the rough estimate of where each venture of the punching shear reinforcing will
            // cover.  The issue here is that the column could be a different thickness than the
            // punching shear reinforcing, so that can give a conservative answer with this procedure.
            var boxX = new Box3D(p, p.LocalSection.Max(q => q.X) - p.LocalSection.Min(q => q.X) + 2 * (reinf.OffsetDistance + addedOffset),
                reinf.XReinfGroupWidth + 2 * addedOffset);
            var boxY = new Box3D(p, reinf.YReinfGroupWidth + 2 * addedOffset,
                p.LocalSection.Max(q => q.Y) - p.LocalSection.Min(q => q.Y) + 2 * (reinf.OffsetDistance + addedOffset));

            var allPoints = Points(boxX).Concat(Points(boxY));
            var hull = new Convex2DHull();
            foreach(var point in allPoints)
            {
                hull.AddPoint(point.X, point.Y);
            }
            
            var polyHull = hull.TryGetHull();
            if (polyHull == null)
            {
                return null;
            }

            // this whole boundary needs to be clipped so that it is within the drawn foundation....
            var ibnd = Clip(p, polyHull);
            if(ibnd != null && !SkipPunchingShearCheck(ibnd, p is Pile ? ETPunchingShearCheckType.PILE : ETPunchingShearCheckType.PIER))
                return ibnd;
            return null;
        }

        /// <summary>
        /// Returns true when the perimeter must be excluded. That happens when it is null, when
        /// there is no slab outline, when a grade beam covers more than 5% of it, when it encloses
        /// a support of the other kind, when a wall crosses a pile perimeter, or when it does not
        /// punch the slab.
        /// </summary>
        bool SkipPunchingShearCheck(IPolygon3D bndy, ETPunchingShearCheckType obj)
        {
            if (bndy == null || Foundation?.OutsideBoundary == null)
                return true;
            
            foreach (var gb in mModel.GradeBeams)
            {
                var r = gb.ToRectangle(gb.Width);
                Polygon3DClipper.Default.Intersect(r, bndy, out var outPnts);
                // The ratio is the overlap area over the perimeter area. For example, 0.3 of
                // overlap over an area of 4.0 gives 0.075, which is above 0.05, so the perimeter
                // is skipped.
                if (outPnts.Sum(q => q.Area) / bndy.Area > .05)
                {
                    // only remove it if the grade beam is at least 5% of the punching area
                    return true;
                }
            }

            // if it punches a pile, a wall, or an opening or the area beyond the slab, it is not included
            if (obj == ETPunchingShearCheckType.PIER || obj == ETPunchingShearCheckType.WALL)
            {
                foreach (var p in mModel.Piles)
                {
                    if (bndy.IsPointContained(p))
                        return true;
                }
            }
            else if (obj == ETPunchingShearCheckType.PILE)
            {
                foreach (var p in mModel.Piers)
                {
                    if (bndy.IsPointContained(p))
                        return true;
                }
                foreach (var m in mModel.Walls)
                {
                    var crossings = bndy.GetAllBoundaryCrossings(m, true);
                    if (crossings != null && crossings.Count > 0)
                        return true;
                }
            }

            if (!Utilities.Punches(new Polygon3D(Foundation.OutsideBoundary), bndy))
                return true;

            return false;
        }
        
        /// <summary>
        /// Both outlines are made counter-clockwise before the union. The merge succeeds only when
        /// it yields exactly one counter-clockwise polygon, so disjoint shapes fail. Clockwise
        /// outputs, which are taken to be holes, are ignored.
        /// </summary>
        static bool MergeTwoBoundaries(IEnumerable<IPoint3D> boundary1, IEnumerable<IPoint3D> boundary2, out List<IPoint3D> resultOfMerge)
        {
            resultOfMerge = new List<IPoint3D>();
            if (boundary1 == null || boundary2 == null)
                return false;
            // Inputs with fewer than three corners are rejected before any polygon is built. Empty
            // perimeters from supports outside the slab end up here.
            if (boundary1.Count() < 3 || boundary2.Count() < 3)
                return false;
            var b1 = new Polygon3D(boundary1);
            if (!b1.IsWellDefined)
                return false;
            var b2 = new Polygon3D(boundary2);
            if (!b2.IsWellDefined)
                return false;
            
            if (b1.HasClockwiseOrdering)
                b1.ReverseCorners();
            if (b2.HasClockwiseOrdering)
                b2.ReverseCorners();

            bool foundMerge = Polygon3DClipper.Default.Merge(b1, b2, out var outPnts);

            if (foundMerge)
            {
                outPnts = outPnts.Where(p => !p.HasClockwiseOrdering).ToList();
                if (outPnts.Count() == 1)
                {
                    foreach (var pt in outPnts[0].CornerPoints)
                    {
                        resultOfMerge.Add(pt);
                    }
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// The wall rectangle is extended by the offset beyond each end along the member axis and
        /// widened by 2 × offset.
        /// </summary>
        List<IPoint3D> PunchingPerimeterPoints(Member m, double dOffset)
        {
            var retVal = new List<IPoint3D>();
            double deltaX = m.EndPoint.X - m.StartPoint.X;
            double theta = Math.Atan2(m.EndPoint.Y - m.StartPoint.Y, deltaX);
            var A = new Point3D(m.StartPoint.X - dOffset * Math.Cos(theta), m.StartPoint.Y - dOffset * Math.Sin(theta));
            var B = new Point3D(m.EndPoint.X + dOffset * Math.Cos(theta), m.EndPoint.Y + dOffset * Math.Sin(theta));
            BoundaryCreator.CreateRectangle(A, B, m.Width + 2 * dOffset, ref retVal);

            
            // if the member intersects the overall boundary, we must shorten it at the intersect
            if (HasABoundaryAt(m.StartPoint) && HasABoundaryAt(m.EndPoint) && IntersectWithOverallBoundary(retVal, out var thePolygon))
            {
                return thePolygon;
            }
            return retVal;
        }

        List<IPoint3D> PunchingPerimeterPoints(Pile p, double dOffset)
        {
            var designP =mDesignPiles.FirstOrDefault(dp => dp.Pile == p);
            // A design override replaces the offset passed in, including the seed offset used by
            // the grouping code.
            dOffset = designP?.OverridePunchingOffset ?? dOffset;
            var retVal = p.OutlineWithOffset(dOffset).CornerPoints.ToList();
            var hitCounts = PerimeterLocationStatus(p, retVal);
            // A perimeter fully inside the slab is returned unchanged. A pile outside every
            // boundary gets an empty list, which later merges and polygon builds reject.
            if (hitCounts == ETVertexLocation.Interior)
                return retVal;
            if (hitCounts == ETVertexLocation.Outside_Boundary)
            {
                retVal.Clear();
                return retVal;
            }

            var thePolygon = new List<IPoint3D>();
            // if the pile completely resides within the overall boundary, no further work can be done because fails check above
            // if the pile completely outside the overall boundary, also fails check above
            // only the case where the boundary intersects the pile that work needs to be done
            if (HasABoundaryAt(p) && IntersectWithOverallBoundary(retVal, out thePolygon))
            {
                return thePolygon;
            }
            // An edge or corner case that cannot be clipped is treated as an error, not silently
            // skipped.
            throw new IXRARIXException("Could not intersect boundaries in pile perimeter");
        }

        List<IPoint3D> PunchingPerimeterPoints(Pier c, double dOffset)
        {
            var designP = mDesignPiers.FirstOrDefault(dp => dp.Pier == c);
            dOffset = designP?.OverridePunchingOffset ?? dOffset;
            var retVal = new List<IPoint3D>();
            // A pier shape outside these four cases leaves retVal empty, which
            // PerimeterLocationStatus reports as Interior.
            if (c.Shape == PierShape.Circle)
            {
                BoundaryCreator.CreateCircle(new Point3D(c.X, c.Y), c.Radius + dOffset, ref retVal);
            }
            else if (c.Shape == PierShape.Rectangle)
            {
                BoundaryCreator.CreateRectangle(new Point3D(c.X, c.Y), c.Width + 2 * dOffset, c.Height + 2 * dOffset, ref retVal, c.Theta);
            }
            else if (c.Shape == PierShape.Square)
            {
                BoundaryCreator.CreateSquare(new Point3D(c.X, c.Y), c.Width + 2 * dOffset, ref retVal, c.Theta);
            }
            else if (c.Shape == PierShape.Octagon)
            {
                BoundaryCreator.CreatePolygon(new Point3D(c.X, c.Y), c.Radius + dOffset, 8, ref retVal, c.Theta);
            }

            var hitCounts = PerimeterLocationStatus(c, retVal);
            if (hitCounts == ETVertexLocation.Interior)
                return retVal;
            if (hitCounts == ETVertexLocation.Outside_Boundary)
            {
                retVal.Clear();
                return retVal;
            }

            var thePolygon = new List<IPoint3D>();
            // if the pile completely resides within the overall boundary, no further work can be done because fails check above
            // if the pile completely outside the overall boundary, also fails check above
            // only the case where the boundary intersects the pile that work needs to be done
            if (HasABoundaryAt(c) && IntersectWithOverallBoundary(retVal, out thePolygon))
            {
                return thePolygon;
            }
            throw new IXRARIXException("Could not intersect boundaries in pier perimeter");
        }
        
        /// <summary>
        /// Counts how many perimeter corners miss the slab area. Zero misses means Interior, one or
        /// two means Edge, and more than two means Corner. A centre with no boundary means
        /// Outside_Boundary.
        /// </summary>
        ETVertexLocation PerimeterLocationStatus(IPoint3D center, List<IPoint3D> b)
        {
            if (HasABoundaryAt(center))
            {
                int outsideCount = 0;
                foreach (var pt in b)
                {
                    if (Foundation.HitTest(pt) != ETAreaHit.AREA_HIT)
                        outsideCount++;
                }

                if (outsideCount == 0)
                    return ETVertexLocation.Interior;
                return outsideCount > 2 ? ETVertexLocation.Corner : ETVertexLocation.Edge;
            }
            return ETVertexLocation.Outside_Boundary;
        }

        /// <summary>
        /// Returns true with the input unchanged when there is nothing to clip against. It returns
        /// false, also with the input unchanged, when the polygon is ill-formed or the clip yields
        /// nothing.
        /// </summary>
        bool IntersectWithOverallBoundary(List<IPoint3D> boundary2, out List<IPoint3D> resultOfMerge)
        {
            // to cut up the punching contour to remain within the overall footing boundary
            if (!Foundation.HasABoundary)
            {
                resultOfMerge = new List<IPoint3D>(boundary2); // no boundary, just return what was sent
                return true;
            }

            var b2 = new Polygon3D(boundary2);
            if (!b2.IsWellDefined)
            {
                resultOfMerge = new List<IPoint3D>(boundary2);
                return false;
            }

            // Any area that has no boundary cannot be punched out... this would indicate that
            // the foundation is meshed onto another polygon at this general area..
            if (Foundation.BoundaryAt(b2.Centroid) == null)
            {
                resultOfMerge = new List<IPoint3D>(boundary2);
                return true;
            }

            // The centroid picks which clipped region to keep. This assumes the centroid lies
            // inside the intended region.
            var pnts = Clip(b2.Centroid, b2);
            if (pnts != null)
            {
                resultOfMerge = pnts.CornerPoints.ToList();
                return true;
            }
            resultOfMerge = new List<IPoint3D>(boundary2);
            return  false;
        }

        IPolygon3D Clip(IPoint3D item, IPolygon3D boundary)
        {
            // this whole boundary needs to be clipped so that it is within the drawn foundation....
            var p = mModel.Foundation.OutsideBoundary;
            if (p == null)
                return null;
            var pnts2 = Polygon3D.TryConstructPolygon3D(p);
            if (pnts2 == null)
                return null;
            if (!Polygon3DClipper.Default.Intersect(pnts2, boundary, out var outPnts))
                return null;
            // Holes from every mesh area are subtracted, so openings cut out parts of the
            // perimeter.
            var diffs = Polygon3DClipper.Default.Subtract(outPnts, mModel.Foundation.MeshAreas.SelectMany(ma => ma.Holes).ToList());
            if (diffs == null || !diffs.Any())
                return null;

            // it intersected, but it is possible that the point is not within the primary bounding boundary if
            // there are congruent boundaries (wall openings may give an area in the clip)
            // but since holes have been merged into mesh, need to reconstruct the hole into regions
            return diffs.Select(x => x.Item1).FirstOrDefault(poly => poly.IsPointContained(item, true));
        }

        bool HasABoundaryAt(IPoint3D pt)
        {
            return mModel.HasABoundaryAt(pt, true);
        }
        FoundationBoundary Foundation => mModel.Foundation;

        /// <summary>
        /// The smaller effective depth at the point, of the bottom and the top bars.
        /// </summary>
        double MinD(IPoint3D pt)
        {
            return System.Math.Min(mModel.MinD(pt, true), mModel.MinD(pt, false));
        }

        double MinD(ILine3D l)
        {
            return MinD(l.MidPoint());
        }
        
        /// <summary>
        /// Yields the four plan corners of the box in order around its outline, taking Z from the
        /// max and min points.
        /// </summary>
        internal static IEnumerable<IPoint3D> Points(IBox3D box)
        {
            Debugging.AssertObject(box, "box sent to Points");
            yield return box.MaximumPoint;
            yield return box.MaximumPoint.WithAdd(-box.Width(), 0, 0);
            yield return box.MinimumPoint;
            yield return box.MinimumPoint.WithAdd(box.Width(), 0, 0);
        }

    }

}

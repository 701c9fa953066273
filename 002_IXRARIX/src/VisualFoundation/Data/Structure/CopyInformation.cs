/*
 * Holds the settings of a copy operation for structure objects and their loads, and presents them
 * as editable properties whose visibility, read-only state and choice lists depend on the current
 * selection. The constructor works out everything from that selection: which copy choices are
 * offered, which objects and load cases can still receive loads, default target objects, and
 * pattern spacings taken from the bounding box of the model objects. Visible, IsPropertyReadOnly
 * and EnumConverter then steer the property display from mWhat, mMethod and those lists, while
 * ShowDialog lets the user change a target list through the control's UserSelect. Callers read the
 * result through What, Method, LoadMultiplier, the pattern properties and the CopyTo methods, and
 * IsValid returns a message when the chosen setup cannot run, or null when it can. The choice map
 * for What is static, so each new instance replaces the map that every instance reads.
 */
using IXRARIX.Core;
using Units = IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Overrides the UIObject hooks for read-only state, visibility, enum choice lists and dialogs
    /// to drive how its properties are shown.
    /// </summary>
    public class CopyInformation : UIObject
    {
        /// <summary>
        /// Picks which pattern object builds the copies; Visible shows only the matching pattern
        /// and IsValid checks only that one, and any value other than the first three is handled as
        /// LinearPattern.
        /// </summary>
        public enum CopyMethod
        {
            RectangularPattern,
            CircularPattern,
            MirrorCopy,
            LinearPattern
        }

        /// <summary>
        /// The first three values copy model objects and the next two copy only loads; Nothing is
        /// never put into the choice map here, and IsValid accepts it with no checks.
        /// </summary>
        public enum WhatToCopy
        {
            ModelOnly,
            ModelAndSelectedLoads,
            ModelAndAllRelatedLoads,
            LoadsToOtherObjects,
            LoadsToOtherCases,
            Nothing
        }

        /// <summary>
        /// Works in a fixed order: default load targets first, then candidate pools with the
        /// objects and cases that own selected loads removed, then the choice map built from those
        /// pools, then the pattern spacings. Every list argument and model are enumerated directly,
        /// so none of them may be null, even when empty.
        /// </summary>
        public CopyInformation(IGenerateCopiesControl control, IEnumerable<StructureObject> model, IEnumerable<Load> loads, IReadOnlyList<Pier> piers, IReadOnlyList<Member> gradeBeams, IReadOnlyList<Member> walls, IReadOnlyList<Area> areas, IReadOnlyList<LoadCase> cases, IReadOnlyList<NamedPoint> namedPoints, bool loadsToOtherObjects)
        {
            // Starts at 1, so loads are copied unchanged unless the user sets a factor.
            this.mLoadMultiply = 1.0;
            this.mControl = control;
            // Only decides whether the model-and-selected-loads choice is offered.
            this.mHaveSelectedLoads = ((loads != null) && (loads.Count() > 0));
            // Decides between the full choice list and a single load-only choice, and makes What
            // read-only when false.
            this.mHaveModelObjects = ((model != null) && (model.Count() > 0));

            this.mRectangularPattern = new RectangularPattern();
            // Circular and mirror patterns receive the named points, while rectangular and linear
            // receive their spacings at the end of the constructor.
            this.mCircularPattern = new CircularPattern(namedPoints);
            this.mMirrorPattern = new MirrorPattern(namedPoints);
            this.mLinearPattern = new LinearPattern();
            // The static map is cleared here and rebuilt further down, which replaces the map seen
            // by every existing instance.
            mCopyWhatMap = null;
            // Target cases start empty, unlike the object targets below; the user fills them only
            // through ShowDialog.
            mLoadCases = new List<ServiceCase>();
            mPiers = new List<Pier>();
            foreach (Pier pier in piers)
            {
                if (pier.IsSelected) //only selected piers that have no selected loads
                {
                    // Any selected PierLoad whose Element is this pier keeps it out of the
                    // defaults, so a pier that already carries a selected load is not a default
                    // receiver.
                    if (!loads.Where(l => l is PierLoad).Any(l => (l as PierLoad).Element == pier))
                    {
                        mPiers.Add(pier);
                    }
                }
            }

            mGradeBeams = new List<Member>();
            mWalls = new List<Member>();
            mAreas = new List<Area>();
            // Grade beams and walls follow the same rule as piers, each matched against the
            // Element of the selected MemberLoads.
            foreach (Member member in gradeBeams)
            {
                if (member.IsSelected)
                {
                    if (!loads.Where(l => l is MemberLoad).Any(l => (l as MemberLoad).Element == member))
                    {

                        mGradeBeams.Add(member);
                    }
                }
            }

            foreach (Member member in walls)
            {
                if (member.IsSelected)
                {
                    if (!loads.Where(l => l is MemberLoad).Any(l => (l as MemberLoad).Element == member))
                    {

                        mWalls.Add(member);
                    }
                }
            }

            foreach (Area area in areas)
            {
                if (area.IsSelected)
                {
                    // Areas are matched on AreaLoad.Area here, while the pool trimming below reads
                    // AreaLoad.DataElement.
                    if (!loads.Where(l => l is AreaLoad).Any(l => (l as AreaLoad).Area == area))
                    {

                        mAreas.Add(area);
                    }
                }
            }

            // The pools start as new lists copied from the arguments, so removing entries below
            // leaves the caller's lists unchanged.
            mAllPiers = piers.ToList();
            mLoads = loads.ToList();
            mAllGradeBeams = gradeBeams.ToList();
            mAllWalls = walls.ToList();
            mAllAreas = areas.ToList();
            mAllLoadCases = cases.ToList();
            // Trims the pools: each selected load removes its parent load case and the object it
            // sits on, leaving only cases and objects that can receive a copy. The Contains checks
            // skip entries already removed, so several loads on one object or in one case are
            // fine.
            foreach (Load _load in loads)
            {
                if (mAllLoadCases.Contains(_load.Parent))
                {
                    mAllLoadCases.Remove(_load.Parent);
                }

                if (_load is PierLoad)
                {
                    PierLoad load = _load as PierLoad;
                    if (mAllPiers.Contains(load.Element))
                    {
                        mAllPiers.Remove(load.Element);
                    }
                }
                else if (_load is MemberLoad)
                {
                    MemberLoad load = _load as MemberLoad;
                    // A member is removed from grade beams if found there, otherwise from walls,
                    // so it leaves at most one pool.
                    if (mAllGradeBeams.Contains(load.Element))
                    {
                        mAllGradeBeams.Remove(load.Element);
                    }
                    else if (mAllWalls.Contains(load.Element))
                    {
                        mAllWalls.Remove(load.Element);
                    }
                }
                else if (_load is AreaLoad)
                {
                    AreaLoad load = _load as AreaLoad;
                    Area area = (Area)load.DataElement;
                    if (mAllAreas.Contains(area))
                    {
                        mAllAreas.Remove(area);
                    }
                }
            }

            // True when at least one case is left to copy into and there is a selected load; this
            // offers the copy-to-other-cases choice.
            bool hasCases = ((mAllLoadCases.Count > 0) && (loads.Count() > 0));
            bool hasLoads = false;
            // Looks only at cases that hold no selected load; one of them having any load is
            // enough to offer the model-and-all-related-loads choice.
            foreach (LoadCase lc in mAllLoadCases)
            {
                if (lc.LoadCount > 0)
                {
                    hasLoads = true;
                    break;
                }
            }

            // True when some selected load has a non-empty pool of its own kind; a MemberLoad
            // qualifies if either grade beams or walls remain, whatever kind of member it sits on.
            // Example: a single PierLoad with an empty pier pool leaves this false.
            bool canCopyLoadsToObjects = false;
            foreach (Load load in loads)
            {
                if ((load is PierLoad) && (mAllPiers.Count > 0))
                {
                    canCopyLoadsToObjects = true;
                    break;
                }
                else if ((load is MemberLoad) && (mAllGradeBeams.Count > 0))
                {
                    canCopyLoadsToObjects = true;
                    break;
                }
                else if ((load is MemberLoad) && (mAllWalls.Count > 0))
                {
                    canCopyLoadsToObjects = true;
                    break;
                }
                else if ((load is AreaLoad) && (mAllAreas.Count > 0))
                {
                    canCopyLoadsToObjects = true;
                    break;
                }
            }

            // Keys are the display texts that EnumConverter hands out for What, each mapped to its
            // enum value.
            mCopyWhatMap = new Dictionary<string, System.Enum>();
            if (mHaveModelObjects)
            {
                mCopyWhatMap.Add("Copy model objects only.", WhatToCopy.ModelOnly);
                if (mHaveSelectedLoads)
                {
                    mCopyWhatMap.Add("Copy model objects and selected loads.", WhatToCopy.ModelAndSelectedLoads);
                }
                // Each load-only choice is added when loads can reach its kind of target.
                if (hasLoads)
                {
                    mCopyWhatMap.Add("Copy model objects and all related loads", WhatToCopy.ModelAndAllRelatedLoads);
                }
                if (canCopyLoadsToObjects)
                {
                    mCopyWhatMap.Add("Copy loads only: to other objects", WhatToCopy.LoadsToOtherObjects);
                }
                if (hasCases)
                {
                    mCopyWhatMap.Add("Copy loads only: to other cases", WhatToCopy.LoadsToOtherCases);
                }

                // ModelOnly is always added in this branch, so it is a valid default.
                mWhat = WhatToCopy.ModelOnly;
            }
            else
            {
                // Without model objects at most one load-only choice is added, picked by
                // loadsToOtherObjects. If its condition fails the map stays empty and mWhat keeps
                // whatever value it already holds, which for a new instance is the enum default,
                // ModelOnly.
                if (canCopyLoadsToObjects && loadsToOtherObjects)
                {
                    mCopyWhatMap.Add("Copy loads only: to other objects", WhatToCopy.LoadsToOtherObjects);
                    mWhat = WhatToCopy.LoadsToOtherObjects;
                }
                if (hasCases && !loadsToOtherObjects)
                {
                    mCopyWhatMap.Add("Copy loads only: to other cases", WhatToCopy.LoadsToOtherCases);
                    mWhat = WhatToCopy.LoadsToOtherCases;
                }
            }

            //calculate the spacings since they will be the same for the rectangular and linear
            double posiX = double.MinValue;
            // Bounds start at the opposite extremes so the first point sets all four; the posi
            // values hold maxima and the nega values minima.
            double posiY = double.MinValue;
            double negaX = double.MaxValue;
            double negaY = double.MaxValue;

            // Grows the bounding box over node positions, both end nodes of members, outside
            // boundary corners of areas, piles and piers; other object kinds do not count.
            foreach (StructureObject so in model)
            {
                if (so is Node)
                {
                    Node node = so as Node;
                    posiX = Math.Max(posiX, node.X);
                    posiY = Math.Max(posiY, node.Y);
                    negaX = Math.Min(negaX, node.X);
                    negaY = Math.Min(negaY, node.Y);
                }
                else if (so is Member)
                {
                    Member element = so as Member;
                    posiX = Math.Max(posiX, element.Node1.X);
                    posiY = Math.Max(posiY, element.Node1.Y);
                    negaX = Math.Min(negaX, element.Node1.X);
                    negaY = Math.Min(negaY, element.Node1.Y);
                    posiX = Math.Max(posiX, element.Node2.X);
                    posiY = Math.Max(posiY, element.Node2.Y);
                    negaX = Math.Min(negaX, element.Node2.X);
                    negaY = Math.Min(negaY, element.Node2.Y);
                }
                else if (so is Area)
                {
                    Area area = so as Area;
                    // Only the corner points of OutsideBoundary are read for an area.
                    foreach (var p in area.OutsideBoundary.CornerPoints)
                    {
                        posiX = Math.Max(posiX, p.X);
                        posiY = Math.Max(posiY, p.Y);
                        negaX = Math.Min(negaX, p.X);
                        negaY = Math.Min(negaY, p.Y);
                    }
                }
                else if (so is Pile)
                {
                    Pile element = so as Pile;
                    posiX = Math.Max(posiX, element.X);
                    posiY = Math.Max(posiY, element.Y);
                    negaX = Math.Min(negaX, element.X);
                    negaY = Math.Min(negaY, element.Y);
                }
                else if (so is Pier)
                {
                    Pier pier = so as Pier;
                    posiX = Math.Max(posiX, pier.X);
                    posiY = Math.Max(posiY, pier.Y);
                    negaX = Math.Min(negaX, pier.X);
                    negaY = Math.Min(negaY, pier.Y);
                }
            }
            // Spacing equals the extent of the box. Example: nodes at X 2 and X 12 give SpacingX
            // 10. With no counted object the bounds stay at their seeds and MinValue minus
            // MaxValue overflows to negative infinity.
            this.RectangularPattern.SpacingX = posiX - negaX;
            this.RectangularPattern.SpacingY = posiY - negaY;

            // The linear pattern gets the same spacings as the rectangular one.
            this.LinearPattern.SpacingX = posiX - negaX;
            this.LinearPattern.SpacingY = posiY - negaY;
        }

        /// <summary>
        /// Setting a model-copy choice or Nothing resets the multiplier to 1, so a factor entered
        /// for a load-only choice does not carry over; setting the same value again changes
        /// nothing.
        /// </summary>
        [DisplayName("Copy What")]
        [Description("Choose what you would like to copy.")]
        [Category("Copy")]
        public WhatToCopy What
        {
            get { return mWhat; }
            set
            {
                if (mWhat != value)
                {
                    mWhat = value;
                    if ((mWhat != WhatToCopy.LoadsToOtherCases) && (mWhat != WhatToCopy.LoadsToOtherObjects))
                    {
                        mLoadMultiply = 1.0;
                    }
                }
            }
        }

        /// <summary>
        /// Only stored; Visible and IsValid read mMethod to pick the active pattern.
        /// </summary>
        [DisplayName("Copy Method")]
        [Category("Model Objects")]
        [Description("Choose what pattern you would like to use to copy the selected model objects.")]
        public CopyMethod Method
        {
            get { return mMethod; }
            set
            {
                if (mMethod != value)
                {
                    mMethod = value;
                }
            }
        }

        /// <summary>
        /// Shown only for load-only choices; the Units attribute marks zero as outside its range,
        /// while the setter itself stores any value.
        /// </summary>
        [Category("Loads")]
        [DisplayName("Load Mulitplier")]
        [Units(Units.ETUnit.UNITLESS_UNIT, Units.ETUnitRange.NOT_ZERO_VALUE)]
        [Description("Factor to multiply all loads by as they are copied")]
        public double LoadMultiplier
        {
            get { return mLoadMultiply; }
            set { mLoadMultiply = value; }
        }

        /// <summary>
        /// Read-only summary of the target cases for the display: "None." when empty, names joined
        /// with ", " for fewer than 10, otherwise a count. Example: cases A, B and C give "A, B,
        /// C"; 12 cases give "12 cases.".
        /// </summary>
        [Category("Loads")]
        [DisplayName("Copy to Cases")]
        [DialogControl]
        [Description("Selected the service cases which selected loads will be copied to.")]
        public string ServiceCases
        {
            get
            {
                if (mLoadCases == null || mLoadCases.Count == 0)
                {
                    return "None.";
                }
                else if (mLoadCases.Count < 10)
                {
                    String result = mLoadCases[0].Name;
                    for (int i = 1; i < mLoadCases.Count; ++i)
                    {
                        result += ", " + mLoadCases[i].Name;
                    }

                    return result;
                }

                return mLoadCases.Count<ServiceCase>().ToString() + " cases.";
            }
        }

        /// <summary>
        /// Returns the live target list, not a copy, so a later change made in ShowDialog is seen
        /// by any caller holding it.
        /// </summary>
        public List<ServiceCase> CopyToCases()
        {
            return mLoadCases;
        }

        /// <summary>
        /// Same summary rule as ServiceCases, over pier targets that start as the constructor's
        /// defaults.
        /// </summary>
        [Category("Loads")]
        [DisplayName("Copy to Piers")]
        [DialogControl]
        [Description("Selected the piers which selected loads will be copied to.")]
        public string Piers
        {
            get
            {
                if (mPiers == null || mPiers.Count == 0)
                {
                    return "None.";
                }
                else if (mPiers.Count < 10)
                {
                    String result = mPiers[0].Name;
                    for (int i = 1; i < mPiers.Count; ++i)
                    {
                        result += ", " + mPiers[i].Name;
                    }

                    return result;
                }

                return mPiers.Count<Pier>().ToString() + " piers.";
            }
        }
        /// <summary>
        /// Live list, also rebuilt in place by ShowDialog.
        /// </summary>
        public List<Pier> CopyToPiers()
        {
            return mPiers;
        }

        /// <summary>
        /// Same summary rule over grade beam targets, ending in " grade beams." for 10 or more.
        /// </summary>
        [Category("Loads")]
        [DisplayName("Copy to GradeBeams")]
        [DialogControl]
        [Description("Selected the grade beams which selected loads will be copied to.")]
        public string GradeBeams
        {
            get
            {
                if (mGradeBeams == null || mGradeBeams.Count == 0)
                {
                    return "None.";
                }
                else if (mGradeBeams.Count < 10)
                {
                    String result = mGradeBeams[0].Name;
                    for (int i = 1; i < mGradeBeams.Count; ++i)
                    {
                        result += ", " + mGradeBeams[i].Name;
                    }

                    return result;
                }

                return mGradeBeams.Count<Member>().ToString() + " grade beams.";
            }
        }
        /// <summary>
        /// Live list, rebuilt in place by ShowDialog.
        /// </summary>
        public List<Member> CopyToGradeBeams()
        {
            return mGradeBeams;
        }



        /// <summary>
        /// Same summary rule over wall targets, ending in " walls." for 10 or more.
        /// </summary>
        [Category("Loads")]
        [DisplayName("Copy to Walls")]
        [DialogControl]
        [Description("Selected the walls which selected loads will be copied to.")]
        public string Walls
        {
            get
            {
                if (mWalls == null || mWalls.Count == 0)
                {
                    return "None.";
                }
                else if (mWalls.Count < 10)
                {
                    String result = mWalls[0].Name;
                    for (int i = 1; i < mWalls.Count; ++i)
                    {
                        result += ", " + mWalls[i].Name;
                    }

                    return result;
                }

                return mWalls.Count<Member>().ToString() + " walls.";
            }
        }
        /// <summary>
        /// Live list, rebuilt in place by ShowDialog.
        /// </summary>
        public List<Member> CopyToWalls()
        {
            return mWalls;
        }

        /// <summary>
        /// Same summary rule over area targets, ending in " areas." for 10 or more.
        /// </summary>
        [Category("Loads")]
        [DisplayName("Copy to Areas")]
        [DialogControl]
        [Description("Selected the areas which selected loads will be copied to.")]
        public string Areas
        {
            get
            {
                if (mAreas == null || mAreas.Count == 0)
                {
                    return "None.";
                }
                else if (mAreas.Count < 10)
                {
                    String result = mAreas[0].Name;
                    for (int i = 1; i < mAreas.Count; ++i)
                    {
                        result += ", " + mAreas[i].Name;
                    }

                    return result;
                }

                return mAreas.Count<Area>().ToString() + " areas.";
            }
        }

        /// <summary>
        /// Live list, rebuilt in place by ShowDialog.
        /// </summary>
        public List<Area> CopyToAreas()
        {
            return mAreas;
        }

        /// <summary>
        /// Pattern objects are created once in the constructor and handed out by reference, so
        /// edits made through these properties change this instance's settings.
        /// </summary>
        public RectangularPattern RectangularPattern
        {
            get
            {
                return this.mRectangularPattern;
            }
        }

        public CircularPattern CircularPattern
        {
            get { return mCircularPattern; }
        }

        public MirrorPattern MirrorPattern
        {
            get { return mMirrorPattern; }
        }

        public LinearPattern LinearPattern
        {
            get { return mLinearPattern; }
        }

        /// <summary>
        /// What is locked without model objects, where the constructor offers at most one choice.
        /// </summary>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            if ((propertyName == "What") && !mHaveModelObjects)
            {
                return true;
            }

            return base.IsPropertyReadOnly(propertyName);
        }

        /// <summary>
        /// Decides which properties the display shows from the current What and Method and the
        /// remaining pools; names not handled here go to the base class.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "What")
            {
                // Hides the choice when there is nothing to choose between; it reads the static
                // map, so it reflects the most recently constructed instance.
                return mCopyWhatMap.Count() > 1;
            }
            else
            {
                // Nothing falls in neither group, so it hides Method, every pattern and every load
                // setting.
                bool copyModelObjects = ((What == WhatToCopy.ModelAndAllRelatedLoads) || (What == WhatToCopy.ModelAndSelectedLoads) || (What == WhatToCopy.ModelOnly));
                bool copyLoads = ((What == WhatToCopy.LoadsToOtherCases) || (What == WhatToCopy.LoadsToOtherObjects));

                if (propertyName == "Method")
                {
                    return copyModelObjects;
                }
                else if (propertyName == "RectangularPattern")
                {
                    return (copyModelObjects && (mMethod == CopyMethod.RectangularPattern));
                }
                else if (propertyName == "CircularPattern")
                {
                    return (copyModelObjects && (mMethod == CopyMethod.CircularPattern));
                }
                else if (propertyName == "MirrorPattern")
                {
                    return (copyModelObjects && (mMethod == CopyMethod.MirrorCopy));
                }
                else if (propertyName == "LinearPattern")
                {
                    return (copyModelObjects && (mMethod == CopyMethod.LinearPattern));
                }
                else if (propertyName == "LoadMultiplier")
                {
                    return copyLoads;
                }
                else if (propertyName == "ServiceCases")
                {
                    // Also hidden when every passed case holds a selected load, since no case is
                    // left to pick.
                    return (copyLoads && (mWhat == WhatToCopy.LoadsToOtherCases) && (mAllLoadCases.Count > 0));
                }
                else if (propertyName == "Piers")
                {
                    // Each target list shows only when some selected load has that kind and
                    // candidates of that kind remain.
                    return (copyLoads && (mWhat == WhatToCopy.LoadsToOtherObjects) &&
                        mLoads.Any(l => l is PierLoad) && (mAllPiers.Count > 0));
                }
                else if (propertyName == "GradeBeams")
                {
                    // Member loads are told apart by Element.Source, so a wall load alone does not
                    // reveal the grade beam list.
                    return (copyLoads && (mWhat == WhatToCopy.LoadsToOtherObjects) &&
                        mLoads.Any(l => l is MemberLoad && (l as MemberLoad).Element.Source == MemberSource.GradeBeam) && (mAllGradeBeams.Count > 0));
                }
                else if (propertyName == "Walls")
                {
                    return (copyLoads && (mWhat == WhatToCopy.LoadsToOtherObjects) &&
                        mLoads.Any(l => l is MemberLoad && (l as MemberLoad).Element.Source == MemberSource.Wall) && (mAllWalls.Count > 0));
                }
                else if (propertyName == "Areas")
                {
                    return (copyLoads && (mWhat == WhatToCopy.LoadsToOtherObjects) &&
                        mLoads.Any(l => l is AreaLoad) && (mAllAreas.Count > 0));
                }
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Supplies display-text to enum maps: the fixed method map, or the What map built by the
        /// latest constructor.
        /// </summary>
        public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "Method")
            {
                return mCopyMethodMap;
            }
            else if (propertyName == "What")
            {
                return mCopyWhatMap;
            }

            return base.EnumConverter(propertyName);
        }
        /// <summary>
        /// Edits one target list: seeds a name list from the current picks, lets the control change
        /// it against the full pool, then rebuilds the picks by matching names in the pool. Nothing
        /// changes when UserSelect returns false or the name is not handled.
        /// </summary>
        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "ServiceCases")
            {
                List<string> list = new List<string>();
                foreach (ServiceCase sc in mLoadCases)
                {
                    list.Add(sc.Name);
                }
                // The same list is read after the call, so the control returns the chosen names by
                // writing them into it.
                if (UserSelect(mAllLoadCases, list, "Service Cases"))
                {
                    // Cleared only after the user accepts, so a cancelled dialog keeps the old
                    // picks.
                    mLoadCases.Clear();

                    foreach (string s in list)
                    {
                        // Matching by name takes the first pool entry with that name, so duplicate
                        // names resolve to one object.
                        BaseData bd = mAllLoadCases.First(d => d.Name == s);
                        if(bd != null)
                        {
                            mLoadCases.Add((ServiceCase)bd);
                        }
                    }
                }
            }
            else if (propertyName == "Piers")
            {
                List<string> list = new List<string>();
                foreach (Pier pier in mPiers)
                {
                    list.Add(pier.Name);
                }
                if (UserSelect(mAllPiers, list, "Piers"))
                {
                    mPiers.Clear();

                    foreach (string s in list)
                    {
                        BaseData bd = mAllPiers.First(d => d.Name == s);
                        if (bd != null)
                        {
                            mPiers.Add((Pier)bd);
                        }
                    }
                }
            }
            else if (propertyName == "GradeBeams")
            {
                List<string> list = new List<string>();
                foreach (Member member in mGradeBeams)
                {
                    list.Add(member.Name);
                }
                if (UserSelect(mAllGradeBeams, list, "GradeBeams"))
                {
                    mGradeBeams.Clear();

                    foreach (string s in list)
                    {
                        BaseData bd = mAllGradeBeams.First(d => d.Name == s);
                        if (bd != null)
                        {
                            mGradeBeams.Add((Member)bd);
                        }
                    }
                }
            }
            else if (propertyName == "Walls")
            {
                List<string> list = new List<string>();
                foreach (Member member in mWalls)
                {
                    list.Add(member.Name);
                }
                if (UserSelect(mAllWalls, list, "Walls"))
                {
                    mWalls.Clear();

                    foreach (string s in list)
                    {
                        BaseData bd = mAllWalls.First(d => d.Name == s);
                        if (bd != null)
                        {
                            mWalls.Add((Member)bd);
                        }
                    }
                }
            }
            else if (propertyName == "Areas")
            {
                List<string> list = new List<string>();
                foreach (Area area in mAreas)
                {
                    list.Add(area.Name);
                }
                if (UserSelect(mAllAreas, list, "Areas"))
                {
                    mAreas.Clear();

                    foreach (string s in list)
                    {
                        BaseData bd = mAllAreas.First(d => d.Name == s);
                        if (bd != null)
                        {
                            mAreas.Add((Area)bd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the control given to the constructor, passing the pool as a list of objects.
        /// </summary>
        private bool UserSelect(IReadOnlyList<System.Object> fullList, List<string> selectionList, string listName)
        {
            return mControl.UserSelect(fullList, selectionList, listName);
        }

        /// <summary>
        /// Returns null when the setup can run, otherwise a message for the user; model-copy
        /// choices defer to the active pattern's own check.
        /// </summary>
        public String IsValid()
        {
            switch (this.mWhat)
            {
                case WhatToCopy.ModelAndAllRelatedLoads:
                case WhatToCopy.ModelAndSelectedLoads:
                case WhatToCopy.ModelOnly:
                    {
                        if (this.mMethod == CopyInformation.CopyMethod.RectangularPattern)
                        {
                            return this.RectangularPattern.IsValid();
                        }
                        else if (this.mMethod == CopyInformation.CopyMethod.CircularPattern)
                        {
                            return this.CircularPattern.IsValid();
                        }
                        else if (this.mMethod == CopyInformation.CopyMethod.MirrorCopy)
                        {
                            return this.MirrorPattern.IsValid();
                        }
                        else
                        {
                            // Any method that is not one of the first three is checked as linear.
                            return this.LinearPattern.IsValid();
                        }
                    }
                case WhatToCopy.LoadsToOtherCases:
                    {
                        if (this.mLoadCases.Count < 1)
                        {
                            return "No load cases have been selected to copy loads to.";
                        }
                        // mLoads holds every selected load, so this fails only when the selection
                        // had none.
                        if (this.mLoads.Count < 1)
                        {
                            return "There are no loads to copy.";
                        }
                        break;
                    }
                case CopyInformation.WhatToCopy.LoadsToOtherObjects:
                    {
                        // One target of any kind is enough; target kinds are not matched to the
                        // load kinds here.
                        if (mGradeBeams.Count + mWalls.Count + mAreas.Count + mPiers.Count < 1)
                        {
                            return "No model objects have been selected to copy loads to.";
                        }
                        break;
                    }
            }

            return null;
        }

        CopyInformation.WhatToCopy mWhat;
        /// <summary>
        /// Static, so shared by all instances and replaced by each constructor.
        /// </summary>
        static Dictionary<string, System.Enum> mCopyWhatMap;
        IGenerateCopiesControl mControl;

        RectangularPattern mRectangularPattern;
        CircularPattern mCircularPattern;
        MirrorPattern mMirrorPattern;
        LinearPattern mLinearPattern;

        CopyInformation.CopyMethod mMethod;

        double mLoadMultiply;

        /// <summary>
        /// Targets chosen by the user or filled with defaults; read by the CopyTo methods and the
        /// summary properties.
        /// </summary>
        List<ServiceCase> mLoadCases;

        List<Pier> mPiers;

        List<Member> mGradeBeams;

        List<Member> mWalls;

        List<Area> mAreas;

        /// <summary>
        /// Candidate pools: all passed cases and objects minus those carrying a selected load;
        /// ShowDialog offers picks from these and Visible checks that they are not empty.
        /// </summary>
        List<LoadCase> mAllLoadCases;
        List<Pier> mAllPiers;
        List<Member> mAllGradeBeams;
        List<Member> mAllWalls;
        List<Area> mAllAreas;
        /// <summary>
        /// Every selected load, kept for IsValid and Visible.
        /// </summary>
        List<Load> mLoads;

        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        bool mHaveSelectedLoads;
        bool mHaveModelObjects;

        /// <summary>
        /// Fixed display texts for Method, returned by EnumConverter and shared by all instances.
        /// </summary>
        static Dictionary<string, System.Enum> mCopyMethodMap = new Dictionary<string, System.Enum>()
        {
            {"Use a rectangular pattern", CopyMethod.RectangularPattern }
            , {"Use a circular pattern", CopyMethod.CircularPattern}
            , {"Make a mirror copy", CopyMethod.MirrorCopy }
            , {"Use a linear pattern", CopyMethod.LinearPattern }
        };
    }
}

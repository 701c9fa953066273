/*
 * Builds the property-grid inspector for the member loads selected in the visible service load
 * case. The loads are wrapped in UIMemberLoad objects, and a read-only "placement" summary is
 * added that shows which members are loaded and their length range. The labels read "wall" or
 * "grade beam" depending on the first selected load's element. When properties are edited, the
 * changed loads are either sent to the project controller or swapped into the wrappers in place.
 * Which of the two happens depends on the justBuild flag given at construction.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

using IXRARIX.VisualFoundation.Management.ViewModels;


namespace IXRARIX.VisualFoundation.Inspectors
{
    public class MemberLoadInspector : BaseInspector<UIMemberLoad>
    {
        #region Constructors

        /// <summary>
        /// Returns null rather than an empty inspector when no member loads are selected, so
        /// callers can skip this inspector entirely.
        /// </summary>
        public static MemberLoadInspector TryConstruct()
        {
            IEnumerable<UIMemberLoad> uiMemberLoads = GetUIMemberLoads();

            if (uiMemberLoads.Any())
                return new MemberLoadInspector(uiMemberLoads, false);
            return null;
        }

        private static IEnumerable<UIMemberLoad> GetUIMemberLoads()
        {
            // Only loads in the case currently visible through the model filter are considered,
            // and no case means no loads.
            LoadCase currentCase = ModelFilter.Filter.VisibleServiceCase;

            if (Management.VF.Controller.IsProjectOpen && currentCase != null)
                return currentCase.MemberLoads.Where(d => d.IsSelected).Select(d => new UIMemberLoad(d, false)).ToList();

            return Enumerable.Empty<UIMemberLoad>();
        }

        /// <summary>
        /// With justBuild set, edits update the wrapped loads locally instead of being pushed
        /// through the controller; TryConstruct always passes false.
        /// </summary>
        public MemberLoadInspector(IEnumerable<UIMemberLoad> uiMemberLoads, bool justBuild)
            : base(uiMemberLoads)
        {
            mJustBuild = justBuild;

            if (uiMemberLoads.Count() > 0)
            {
                // Wall versus grade-beam labelling is decided by the first load alone, so a mixed
                // selection gets the first load's labels.
                isWall = uiMemberLoads.ElementAt(0).WrappedLoad.Element.Source == MemberSource.Wall;
            }

            if (isWall)
            {
                mOnMembers = new IXRARIX.Data.ReadOnlyPropertyInfo("OnMembers", "On Wall(s)", "Wall(s) loaded",
                    "Placement", "error");
                mLength = new IXRARIX.Data.ReadOnlyPropertyInfo("Length", "Wall Length(s)", "Length of selected wall(s)",
                    "Placement", "error");
            }
            else
            {
                mOnMembers = new IXRARIX.Data.ReadOnlyPropertyInfo("OnMembers", "On Grade Beam(s)", "Grade Beam(s) loaded",
                    "Placement", "error");
                mLength = new IXRARIX.Data.ReadOnlyPropertyInfo("Length", "Grade Beam Length(s)", "Length of selected beams(s)",
                    "Placement", "error");
            }
        }

        #endregion

        #region Overrides

        protected override IEnumerable<UIMemberLoad> GetUIObjects()
        {
            return GetUIMemberLoads();
        }

        public override void OnObjectsModified()
        {
            IXRARIX.Data.ModificationSet<MemberLoad> set = IXRARIX.UI.Inspector.InspectorUtilites.CollectModifiedObjects<MemberLoad, UIMemberLoad>(mObjects, GetPair);

            if (set.Count > 0)
            {
                // In build-only mode each edited load's template replaces the original inside its
                // matching wrapper, found by reference to the original load.
                if (mJustBuild)
                {
                    foreach (IXRARIX.Data.ModificationPair<MemberLoad> pair in set)
                    {
                        UIMemberLoad ui = mObjects.FirstOrDefault(u => u.WrappedLoad == pair.Original);
                        if (ui != null)
                            ui.WrappedLoad = pair.Template;
                    }
                }
                else
                {
                    // Otherwise the whole modification set goes to the controller in one call.
                    Management.VF.Controller.ModifyLoads(set);
                }
            }

            // Runs in both branches and also when nothing was modified.
            base.OnObjectsModified();
        }

        protected override List<IXRARIX.Data.IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIX.Data.IXRARIXPropertyInfo> items = base.InspectorItems();

            // Totals are recomputed before the two summary rows are appended, so the rows never
            // show stale values.
            CalculateTotals();

            items.Add(mOnMembers);
            items.Add(mLength);

            return items;
        }

        #endregion

        protected override void RefreshInspectorLevelItems()
        {
            CalculateTotals();
            base.RefreshInspectorLevelItems();
        }

        /// <summary>
        /// Fills the two summary rows from the current wrappers. For example, two grade beams named
        /// GB1 and GB2 with lengths 10 and 25 show as "GB1, GB2" and "10-&gt; 25" with a unit shown
        /// only after the maximum.
        /// </summary>
        private void CalculateTotals()
        {
            string walls = "";
            // These start at the opposite extremes so that the first length seen replaces both of
            // them.
            double minLength = Double.MaxValue;
            double maxlength = Double.MinValue;

            foreach (UIMemberLoad mem in mObjects)
            {
                walls += mem.WrappedLoad.Element.Name + ", ";

                minLength = Math.Min(minLength, mem.WrappedLoad.Element.Length);
                maxlength = Math.Max(maxlength, mem.WrappedLoad.Element.Length);
            }

            // Drops the trailing ", " left by the loop.
            walls = walls.Substring(0, walls.Length - 2);

            // A joined name list longer than 20 characters is replaced by a count, such as "5
            // Grade Beams".
            if (walls.Length > 20)
            {
                if (isWall)
                    walls = mObjects.Count.ToString() + " Walls";
                else
                    walls = mObjects.Count.ToString() + " Grade Beams";

            }

            string minLengthString = Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, minLength, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT);
            string maxLengthString = Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, maxlength, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT);
            // A single load shows one length with its unit rather than a range.
            if (mObjects.Count > 1)
            {
                mLength.UpdateValue(minLengthString + "-> " + maxLengthString);
            }
            else
            {
                mLength.UpdateValue(maxLengthString);
            }
            mOnMembers.UpdateValue(walls);

        }

        /// <summary>
        /// Yields a pair only for wrappers that hold a template, that is, an edited copy of the
        /// load.
        /// </summary>
        private IXRARIX.Data.ModificationPair<MemberLoad> GetPair(UIMemberLoad uiLoad)
        {
            if (uiLoad != null && uiLoad.Template != null)
                return new IXRARIX.Data.ModificationPair<MemberLoad>(uiLoad.WrappedLoad, uiLoad.Template);

            return null;
        }


        #region Fields

        private bool mJustBuild;
        private readonly IXRARIX.Data.ReadOnlyPropertyInfo mOnMembers;
        private readonly IXRARIX.Data.ReadOnlyPropertyInfo mLength;
        /// <summary>
        /// Set once in the constructor from the first load and reused for the count label in
        /// CalculateTotals.
        /// </summary>
        private bool isWall;

        #endregion
    }
}

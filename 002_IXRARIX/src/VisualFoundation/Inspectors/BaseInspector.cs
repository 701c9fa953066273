/*
 * Gives inspectors a shared reaction to model changes and a way to turn member location templates
 * into move requests. The generic subclass owns the list of wrapped UI objects and rebuilds it
 * from a query each subclass supplies. HandleChange either refreshes in place or calls
 * ResetObjects, which clears the list, refills it from GetUIObjects and returns false when nothing
 * is found, so a false result means the inspector is left with no objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public abstract class BaseInspector : Inspector
    {
        protected abstract Boolean ResetObjects();

        /// <summary>
        /// Returns true when the inspector still has objects to show; false can only come from
        /// ResetObjects finding none.
        /// </summary>
        public virtual Boolean HandleChange(Change change)
        {
            switch (change.Type) 
            {
                case ChangeType.Data:
                    // A data change that deleted something may have removed inspected objects, so
                    // the list is rebuilt instead of refreshed.
                    if(change.IncludedDelete)
                    {
                        return ResetObjects();
                    }
                    Refresh();
                    return true;
                case ChangeType.Criteria:
                    Refresh();
                    return true;
                // Saves and finished computations leave the inspector untouched and still report
                // true.
                case ChangeType.Save:
                case ChangeType.StabilityDone:
                case ChangeType.MeshingDone:
                case ChangeType.MemberMeshingDone:
                case ChangeType.AreaLoadsDone:
                case ChangeType.AnalysisDone:
                case ChangeType.DesignDone:
                    break;
                // Project changes and any change type not listed rebuild the object list from
                // scratch.
                case ChangeType.Project:
                default:
                    return ResetObjects();
            }
            return true;
        }

        protected static void MemberMove(IEnumerable<IUIMember> members)
        {
            List<MemberMove> moves = new List<MemberMove>();
            foreach (IUIMember member in members)
            {
                // Location 1 takes precedence: a member with templates on both ends yields a
                // single move flagged true, and a member with neither is skipped.
                if (member.Location1.Template != null)
                {
                    moves.Add(new MemberMove(member.WrappedMember, true, member.Location1.Template));
                }
                else if(member.Location2.Template != null)
                {
                    moves.Add(new MemberMove(member.WrappedMember, false, member.Location2.Template));
                }
            }
            // The controller is called only when at least one member has a pending location
            // template.
            if (moves.Any())
            {
                VF.Controller.MoveMembers(moves);
            }
        }
    }
    public abstract class BaseInspector<T> : BaseInspector where T : UIObject
    {
        /// <summary>
        /// One list backs both Objects and UIObjects; ResetObjects changes it in place, so the
        /// readonly reference never changes.
        /// </summary>
        protected readonly List<T> mObjects;
        
        protected abstract IEnumerable<T> GetUIObjects();
        
        protected override IEnumerable<UIObject> Objects
        {
            get { return mObjects; }
        }
        
        public IEnumerable<T> UIObjects
        {
            get { return mObjects; }
        }
        
        protected BaseInspector(IEnumerable<T> uiObjects) : base()
        {
            // The sequence is copied into a new list, so the caller's collection is not the one
            // later cleared or refilled.
            mObjects = uiObjects.ToList();
        }
        
        protected BaseInspector(T uiObject) : base()
        {
            mObjects = new List<T>{uiObject};
        }
        
        protected override bool ResetObjects()
        {
            mObjects.Clear();
            IEnumerable<T> uiObjects = GetUIObjects();
            // On an empty result the list stays cleared and neither OnCategoriesInvalid nor
            // Refresh runs.
            if (uiObjects.Any())
            {
                mObjects.AddRange(uiObjects);
                OnCategoriesInvalid();
                Refresh();
                return true;
            }
            return false;
        }
    }
}

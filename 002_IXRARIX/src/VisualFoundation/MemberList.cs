/*
 * Holds an ordered run of grade-beam members plus a flag per member saying whether the run crosses
 * it from Node2 to Node1. The parameterless constructor wraps the selected grade beams in RMember
 * directed lines and asks the chain helpers to link them. The two lists are only appended in
 * pairs, so isReversed[i] always describes memberList[i]. Node1, Node2, Name and Length then read
 * the run's ends and totals from that pair of lists.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualFoundation
{
    public class MemberList
    {
        private List<Member> memberList;
        private List<bool> isReversed;

        public MemberList(Member m)
        {
            memberList = new List<Member>();
            isReversed = new List<bool>();

            memberList.Add(m);
            isReversed.Add(false);
        }

        
        /// <summary>
        /// Builds the run from the project's selected grade beams. With nothing selected both lists
        /// stay empty, so Node1 and Node2 return null and Name returns an empty string.
        /// </summary>
        public MemberList()
        {
            memberList = new List<Member>();
            isReversed = new List<bool>();
            var selected = VF.Controller.Project.GradeBeams.Where(m => m.IsSelected).ToList();

            if (selected.Any())
            {
                // Trying both orientations of n members gives 2^n combinations: 7 members give 128
                // and 8 would give 256. So above 7 members only the stored orientation is tried.
                var chain = selected.Count > 7 ? GetChain(selected) : GetReversedChain(selected);

                // A null chain means the selection could not be linked. The run then falls back to
                // the first selected member alone, unreversed.
                if (chain != null)
                    foreach (var rMember in chain)
                    {
                        memberList.Add(rMember.Member);
                        isReversed.Add(rMember.Reversed);
                    }
                else
                {
                    memberList.Add(selected[0]);
                    isReversed.Add(false);
                }
            }
        }
        

        /// <summary>
        /// Presents a member as a directed line for the chain helpers. A reversed RMember runs from
        /// Node2 to Node1, so a member can be flipped without changing the member itself.
        /// </summary>
        private class RMember : ILine3D
        {
            private readonly Member mMember;
            private readonly bool mReversed;
            private ImmutableLine mLine;

            public Member Member
            {
                get
                {
                    return mMember;
                }
            }

            public bool Reversed
            {
                get
                {
                    return mReversed;
                }
            }
            
            public RMember(Member m, bool reversed)
            {
                mMember = m;
                mReversed = reversed;

                mLine = reversed ? new ImmutableLine(m.Node2, m.Node1) : new ImmutableLine(m.Node1, m.Node2);
            }

            public IPoint3D StartPoint
            {
                get { return mLine.StartPoint; }
            }

            public IPoint3D EndPoint
            {
                get { return mLine.EndPoint; }
            }

            public double X
            {
                get { return mLine.X; }
            }

            public double Y
            {
                get { return mLine.Y; }
            }

            public double Z
            {
                get { return mLine.Z; }
            }

            public double W
            {
                get { return 0; }
            }

            public double Length
            {
                get { return mLine.Length; }
            }
        }

        private static IEnumerable<RMember> GetChain(IEnumerable<Member> selected)
        {
            return selected.Select(c => new RMember(c, false)).GetOpenChain();
        }

        /// <summary>
        /// Offers each member as a forward and reversed pair and walks the Cartesian product of
        /// those pairs. It returns the first combination that forms an open chain, or null if none
        /// does. With 3 members that is up to 8 combinations.
        /// </summary>
        private static IEnumerable<RMember> GetReversedChain(IEnumerable<Member> selected)
        {
            return selected.Select(member => new[] { new RMember(member, false), new RMember(member, true) }.Enumerate()).CartesianProduct().Select(members => members.GetOpenChain()).FirstOrDefault(chain => chain != null);
        }

        /// <summary>
        /// Returns the backing list itself, typed as read-only, not a copy.
        /// </summary>
        public IReadOnlyList<Member> Members
        {
            get
            {
                return memberList;
            }
        }

        /// <summary>
        /// Members named B1, B2 and B3 give "B1...B3". One member gives its own name.
        /// </summary>
        public string Name
        {
            get
            {
                if (Members.Count == 1)
                    return Members.First().Name;
                
                return Members.Count > 1 ? Members.First().Name + "..." + Members.Last().Name : "";
            }
        }

        /// <summary>
        /// Start of the run: a reversed first member begins at its Node2. The result is null for an
        /// empty run.
        /// </summary>
        public Node Node1
        {
            get
            {
                Member first = memberList.FirstOrDefault();
                return first != null ? isReversed.First() ? first.Node2 : first.Node1 : null;
            }
        }

        public Node Node2
        {
            get
            {
                Member last = memberList.LastOrDefault();
                return last != null ? isReversed.Last() ? last.Node1 : last.Node2 : null;
            }
        }
        
        public double Length
        {
            get
            {
                return memberList.Sum(m => m.Length);
            }
        }
        
        /// <summary>
        /// Matches by Name, not by reference, so the first member with that name decides. A name
        /// not in the run gives false.
        /// </summary>
        public bool IsReversed(Member m)
        {
            var index = memberList.FindIndex(mm => mm.Name == m.Name);
            return index >= 0 && index < isReversed.Count && isReversed[index];
        }
        
        /// <summary>
        /// True when every member's LocalY and LocalZ have a dot product of 1 with the first
        /// member's, under DoubleUtility.Equals. Zero or one member counts as consistent, and the
        /// reversal flags are not consulted.
        /// </summary>
        public bool HasConsistentLocalAxes
        {
		    get 
		    {
                if (memberList.Count <= 1)
                    return true;

                for (int i = 1; i < memberList.Count; i++)
                {
                    if (!DoubleUtility.Equals(memberList[0].LocalY.Dot(memberList[i].LocalY), 1))
                        return false;

                    if (!DoubleUtility.Equals(memberList[0].LocalZ.Dot(memberList[i].LocalZ), 1))
                        return false;
                }

                return true;
            }
        }
    }
}

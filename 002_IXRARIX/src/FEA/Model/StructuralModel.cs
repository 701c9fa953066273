using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// The nodes, members, plates and springs of an analysis model.
	/// </summary>
	public class StructuralModel
	{
		private readonly List<Node> mNodes = new List<Node>();
		private readonly List<Member> mMembers = new List<Member>();
		private readonly List<Plate> mPlates = new List<Plate>();
		private readonly List<Spring> mSprings = new List<Spring>();
		private readonly Dictionary<int, Member> mMemberByID = new Dictionary<int, Member>();

		public IReadOnlyList<Node> Nodes => mNodes;

		public IReadOnlyList<Member> Members => mMembers;

		public IReadOnlyList<Plate> Plates => mPlates;

		public IReadOnlyList<Spring> Springs => mSprings;

		public void Add(Node node) => mNodes.Add(node);

		public void Add(Member member)
		{
			mMembers.Add(member);
			mMemberByID.Add(member.ID, member);
		}

		public void Add(Plate plate) => mPlates.Add(plate);

		public void Add(Spring spring) => mSprings.Add(spring);

		/// <summary>
		/// Null when no member has the ID.
		/// </summary>
		public Member FindMember(int id) => mMemberByID.TryGetValue(id, out var member) ? member : null;

		/// <summary>
		/// The node closest to the point; null in an empty model.
		/// </summary>
		public Node NearestNode(IPoint3D point)
		{
			return mNodes.OrderBy(n => (n.X - point.X) * (n.X - point.X) + (n.Y - point.Y) * (n.Y - point.Y) + (n.Z - point.Z) * (n.Z - point.Z)).FirstOrDefault();
		}
	}
}

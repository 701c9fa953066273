/*
 * Models a wall or grade beam as a straight line between two Node objects, with a width, a height,
 * a concrete material and subgrade settings. The Member class stores and restores itself through a
 * versioned binary format. It stays subscribed to its nodes' ChangeEvent, and it derives local
 * axes, offset centre lines, outlines and an orientation class from the node positions. ToFEA
 * turns it into finite-element members: it splits the line at intermediate ratios and combines the
 * member depth with the slab thickness to build the section and material.
 */
using IXRARIX.Core.Interfaces;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.FEA.Model;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Engineering;

namespace IXRARIX.VisualFoundation.Data.Structure
{
	public class Member : StructureObject, ILine3D, IBoundsProvider, IMember
	{
		#region Version One

		/// <summary>
		/// The two end nodes. They are only assigned through SubscribeToNode, so the member's
		/// handler is always attached to whichever nodes it currently holds.
		/// </summary>
		private Node mReferencedNode1;
		private Node mReferencedNode2;
		private double mWidth;
		private double mHeight;
		protected MemberSource mSource;

		#region New in Version 4

		/// <summary>
		/// Decides how a grade beam sits relative to the concrete model; Offset and AdjustedDepth
		/// both branch on it.
		/// </summary>
		private ETBeamOffset mGradeBeamOffsetType;

		#endregion New in Version 4

		private bool mAdditionalSelfWeight;

		/// <summary>
		/// Template sizes. Grade beams default to 12 by 12, and walls default to 6 thick and 120
		/// high.
		/// </summary>
		private static double defaultGradeBeamWidth = 12.0;
		private static double defaultGradeBeamHeight = 12.0;
		protected static double defaultWallThickness = 6.0;
		protected static double defaultWallHeight = 120.0;

		/// <summary>
		/// The field order here must match Read exactly. The same version stamp opens and closes
		/// the record, and a missing node is written as ID -1.
		/// </summary>
		public override void Write(BinaryWriter stream)
		{
			stream.Write(20180703);
			base.Write(stream);
			if(mReferencedNode1 != null)
				stream.Write(mReferencedNode1.ID);
			else
				stream.Write(-1);
			if(mReferencedNode2 != null)
				stream.Write(mReferencedNode2.ID);
			else
				stream.Write(-1);
			stream.Write(mWidth);
			stream.Write(mHeight);
			// The enums are narrowed to ushort, so Read must read them back with ReadUInt16.
			stream.Write((ushort)mSource);
			stream.Write(mAdditionalSelfWeight);
			stream.Write((ushort)mGradeBeamOffsetType);
			stream.Write(mModifySubgrade);
			stream.Write(mSubgradeIncrement);
			IXRARIX.Data.Materials.MaterialFactory.Write(stream, mWallMaterial);
			stream.Write(20180703);
		}

		/// <summary>
		/// Fields that older versions lacked keep their current values or get explicit defaults.
		/// Fields that older versions wrote but this version no longer keeps are read and thrown
		/// away, so the stream stays aligned.
		/// </summary>
		public override void Read(BinaryReader stream, IReadReference project)
		{
			var fileVersion = ReadFile.CheckVersion(stream, "Member", 20180703);
			base.Read(stream, project);
			// Only positive IDs are resolved. The -1 written for a missing node, or zero, leaves
			// that node unset.
			int tempID = stream.ReadInt32();
			if(tempID > 0)
				SubscribeToNode(ref mReferencedNode1, project.FindObjectByID<Node>(tempID));
			tempID = stream.ReadInt32();
			if(tempID > 0)
				SubscribeToNode(ref mReferencedNode2, project.FindObjectByID<Node>(tempID));
			// Files older than the width/height change stored one int in this place. It is read to
			// advance the stream, and the width and height keep the values they already had.
			if(fileVersion < 20160512)
				tempID = stream.ReadInt32();
			else
			{
				mWidth = stream.ReadDouble();
				mHeight = stream.ReadDouble();
			}
			// Files older than this version carried a material block here. It is read and dropped,
			// because the wall material now comes later in the record.
			if(fileVersion < 20160620)
			{
				var temp = MaterialFactory.Read(stream);
			}
			mSource = (MemberSource)stream.ReadUInt16();
			mAdditionalSelfWeight = stream.ReadBoolean();
			// In older files the offset type is not stored and keeps its existing value. The
			// parameterless constructor sets it to DropppedBelowConcreteModel.
			if(fileVersion >= 20160601)
				mGradeBeamOffsetType = (ETBeamOffset)stream.ReadUInt16();
			if(fileVersion >= 20171018)
			{
				mModifySubgrade = stream.ReadBoolean();
				mSubgradeIncrement = stream.ReadDouble();
			}
			else
			{
				mSubgradeIncrement = 0.0;
				mModifySubgrade = false;
			}

			// For files that do not store a wall material, the project's FootingMaterial is used
			// when the project is a ReadReference; otherwise Concrete.Default is used.
			mWallMaterial = fileVersion >= 20180703 ? (Concrete)MaterialFactory.Read(stream) : (project as ReadReference)?.FootingMaterial ?? Concrete.Default;

			ReadFile.DoubleCheckVersion(stream, fileVersion);
		}

		#endregion Version One

		#region Construction

		/// <summary>
		/// Used before Read fills the object. It sets wall defaults of 12 by 12 and leaves
		/// NeedSelfWeight false.
		/// </summary>
		public Member()
			: base("serialization member")
		{
			mSource = MemberSource.Wall;
			mGradeBeamOffsetType = ETBeamOffset.DropppedBelowConcreteModel;
			mHeight = 12.0;
			mWidth = 12.0;
			mWallMaterial = Concrete.Default;
		}

		/// <summary>
		/// Both nodes are subscribed at once, and self-weight is turned on.
		/// </summary>
		public Member(string name, Node n1, Node n2, double h, double w, MemberSource source)
			: base(name)
		{
			Debugging.AssertObject(n1, "node 1 sent to Member");
			Debugging.AssertObject(n2, "node 2 sent to Member");
			SubscribeToNode(ref mReferencedNode1, n1);
			SubscribeToNode(ref mReferencedNode2, n2);
			mSource = source;
			mGradeBeamOffsetType = ETBeamOffset.DropppedBelowConcreteModel;
			mAdditionalSelfWeight = true;
			mHeight = h;
			mWidth = w;
			mWallMaterial = Concrete.Default;
		}

		/// <summary>
		/// A template member of the given kind with that kind's default dimensions and no nodes.
		/// </summary>
		public Member(MemberSource source)
			: base("template member")
		{
			mSource = source;
			mGradeBeamOffsetType = ETBeamOffset.DropppedBelowConcreteModel;
			mAdditionalSelfWeight = true;
			// Any source other than GradeBeam gets the wall template sizes.
			mWidth = source == MemberSource.GradeBeam ? defaultGradeBeamWidth : defaultWallThickness;
			mHeight = source == MemberSource.GradeBeam ? defaultGradeBeamHeight : defaultWallHeight;
			mWallMaterial = Concrete.Default;
		}

		// copy constructor
		public Member(Member toCopy)
			: base(toCopy)
		{
			Copy(toCopy);
		}

		/// <summary>
		/// Builds a new member that takes every setting from the template. Nodes are attached only
		/// when both are supplied; otherwise the result has no nodes.
		/// </summary>
		public static Member BuildFromTemplate(Node n1, Node n2, string name, Member template)
		{
			var result = new Member(template.Source);
			result.Name = name;
			if(n1 != null && n2 != null)
			{
				result.Node1 = n1;
				result.Node2 = n2;
			}
			result.mSource = template.mSource;
			result.mGradeBeamOffsetType = template.mGradeBeamOffsetType;
			result.mAdditionalSelfWeight = template.mAdditionalSelfWeight;
			result.mWidth = template.mWidth;
			result.mHeight = template.mHeight;
			result.mModifySubgrade = template.mModifySubgrade;
			result.mSubgradeIncrement = template.mSubgradeIncrement;
			result.mWallMaterial = template.mWallMaterial;
			return result;
		}
		#endregion Construction

		/// <summary>
		/// Picks the graphics factory for the member's source. If that factory is null, nothing is
		/// created.
		/// </summary>
		protected override void CreateVisual()
		{
			if(Source == MemberSource.GradeBeam)
				GradeBeam.GraphicsFactory?.Invoke(this);
			else if(Source == MemberSource.Wall)
				Wall.GraphicsFactory?.Invoke(this);
		}

		#region IMember Members

		#region Public Properties

		public MemberSource Source { get { return mSource; } }

		/// <summary>
		/// Specifies a positional relationship between a grade beam and a wall
		/// when they have the same geometric end locations. Each type of offset
		/// yields a different mapping from the centerline dimension property
		/// of the member to the offset geometry that is drawn in the 3d view.
		/// </summary>
		public ETBeamOffset GradeBeamOffsetType
		{
			get
			{
				return mGradeBeamOffsetType;
			}
			set
			{
				CheckID();
				mGradeBeamOffsetType = value;
			}
		}

		/// <summary>
		/// Each setter calls CheckID and then goes through SubscribeToNode, so the old node's
		/// handler is removed before the new one is added.
		/// </summary>
		public Node Node1
		{
			get
			{
				return mReferencedNode1;
			}
			set
			{
				CheckID();
				Debugging.AssertObject(value, "Must have a node to set");
				SubscribeToNode(ref mReferencedNode1, value);
			}
		}

		public Node Node2
		{
			get
			{
				return mReferencedNode2;
			}
			set
			{
				CheckID();
				Debugging.AssertObject(value, "Must have a node to set");
				SubscribeToNode(ref mReferencedNode2, value);
			}
		}

		public Node GetNode(bool atStart)
		{
			return atStart ? Node1 : Node2;
		}

		public void SetNode(bool atStart, Node newNode)
		{
			if(atStart)
				Node1 = newNode;
			else
				Node2 = newNode;
		}
		/// <summary>
		/// Vertical dimension of the member
		/// </summary>
		public double Height
		{
			get
			{
				return mHeight;
			}
			set
			{
				CheckID();
				mHeight = value;
			}
		}

		/// <summary>
		/// Horizontal dimension of the member
		/// </summary>
		public double Width
		{
			get
			{
				return mWidth;
			}
			set
			{
				CheckID();
				mWidth = value;
			}
		}

		public virtual bool NeedSelfWeight
		{
			get
			{
				return mAdditionalSelfWeight;
			}
			set
			{
				CheckID();
				mAdditionalSelfWeight = value;
			}
		}

		/// <summary>
		/// Copied, serialized and set like the other settings. It is not used in any calculation
		/// here.
		/// </summary>
		bool mModifySubgrade;

		public bool ModifySubgrade
		{
			get
			{
				return mModifySubgrade;
			}
			set
			{
				CheckID();
				mModifySubgrade = value;
			}
		}

		double mSubgradeIncrement;

		public double SubgradeIncrement
		{
			get
			{
				return mSubgradeIncrement;
			}
			set
			{
				CheckID();
				mSubgradeIncrement = value;
			}
		}

		/// <summary>
		/// Vertical shift from the modelled line to the drawn centre line. A wall 120 high gives
		/// +60. A 12-high grade beam gives -6 when dropped, +6 when raised, and 0 when centred or
		/// for any other offset type.
		/// </summary>
		public double Offset
		{
			get
			{
				if(mSource == MemberSource.Wall)
					return Height * 0.5;
				else
					switch(GradeBeamOffsetType)
					{
					default:
					case ETBeamOffset.CenteredOnConcreteModel:
						return 0.0;
					case ETBeamOffset.DropppedBelowConcreteModel:
						return -Height * 0.5;
					case ETBeamOffset.RaisedAboveConcreteModel:
						return Height * 0.5;
					}
			}
		}

		/// <summary>
		/// Moves the point at the given ratio along LocalY by Offset. For example, ratio 0.5 on a
		/// wall 120 high gives the midpoint shifted 60 along LocalY.
		/// </summary>
		public Point3D OffsetPointAtRatio(double ratio) => LocalY.WithMultiply(Offset)
				.Map(shift =>
					PointAtRatio(ratio).WithAdd(shift));

		/// <summary>
		/// Index 0 gives the start. Any other index gives the end.
		/// </summary>
		public Point3D OffsetCenterLineLocation(int zeroBasedNode) => zeroBasedNode == 0 ? OffsetPointAtRatio(0.0) : OffsetPointAtRatio(1.0);

		public Line3D OffsetCenterLine() => new Line3D(OffsetCenterLineLocation(0), OffsetCenterLineLocation(1));

		/// <summary>
		/// Angle (in radians) that the local y-axis of the member is transformed about its local x-axis.
		/// </summary>
		public double Beta
		{
			// Builds the transformation with a fixed rotation of π/2 and reads only the sign of
			// element [1,2]. The result is therefore always either +π/2 or -π/2.
			get
			{
				double[,] tVector = new double[3, 3];
				FEA.Model.Member.MemberTransformationMatrix(mReferencedNode1, mReferencedNode2, Math.PI * .5, tVector);
				return tVector[1, 2] < 0.0 ? -Math.PI * 0.5 : Math.PI * 0.5;
			}
		}

		/// <summary>
		/// The volume of a prism times the unit weight gamma. A 12 by 12 member 100 long gives
		/// 14400·gamma.
		/// </summary>
		public virtual double Weight(double gamma)
		{
			return mWidth * mHeight * Length * gamma;
		}

		#endregion Public Members

		/// <summary>
		/// Each local axis is one row of the transformation matrix. Every access computes Beta and
		/// then the full matrix again.
		/// </summary>
		public IVector3D LocalX
		{
			get
			{
				var tVector = GetTransformationMatrix();
				return new Vector3D(tVector[0, 0], tVector[0, 1], tVector[0, 2]);
			}
		}

		public IVector3D LocalY
		{
			get
			{
				var tVector = GetTransformationMatrix();
				return new Vector3D(tVector[1, 0], tVector[1, 1], tVector[1, 2]);
			}
		}

		public IVector3D LocalZ
		{
			get
			{
				var tVector = GetTransformationMatrix();
				return new Vector3D(tVector[2, 0], tVector[2, 1], tVector[2, 2]);
			}
		}

		Concrete mWallMaterial;

		public Concrete WallMaterial
		{
			get
			{
				return mWallMaterial;
			}
			set
			{
				CheckID();
				mWallMaterial = value;
			}
		}
		#endregion IMember Members

		#region ILine3D Members

		/// <summary>
		/// Zero when either node is missing, so the result of Weight is also zero in that case.
		/// </summary>
		public double Length
		{
			get
			{
				return StartPoint != null && EndPoint != null ? StartPoint.DistanceTo(EndPoint) : 0.0;
			}
		}

		public IPoint3D StartPoint
		{
			get
			{
				return mReferencedNode1;
			}
		}

		public IPoint3D EndPoint
		{
			get
			{
				return mReferencedNode2;
			}
		}

		/// <summary>
		/// Lifted nullable subtraction gives null when either end is missing, and GetValueOrDefault
		/// then turns that into 0.
		/// </summary>
		public double X
		{
			get
			{
				return (EndPoint?.X - StartPoint?.X).GetValueOrDefault();
			}
		}

		public double Y
		{
			get
			{
				return (EndPoint?.Y - StartPoint?.Y).GetValueOrDefault();
			}
		}

		/// <summary>
		/// Always zero, whatever the node elevations.
		/// </summary>
		public double Z
		{
			get
			{
				return 0;
			}
		}

		#endregion ILine3D Members

		#region IBoundsProvider Members

		/// <summary>
		/// Box that encloses the two end nodes.
		/// </summary>
		IBox3D IBoundsProvider.Bounds => new[] { Node1, Node2 }.Enumerate().Bounds();

		#endregion IBoundsProvider Members

		#region IMember Members

		/// <summary>
		/// Always true for this type.
		/// </summary>
		bool IMember.ConnectCrossings
		{
			get
			{
				return true;
			}
		}

		INode IMember.Node1
		{
			get
			{
				return Node1;
			}
		}

		INode IMember.Node2
		{
			get
			{
				return Node2;
			}
		}

		#endregion IMember Members

		public enum Orientation
		{
			Column, BeamX, BeamY, BeamZ, RoofX, RoofY, RoofZ, VBrace, HBrace
		}

		/// <summary>
		/// Classifies the member using the absolute cosines between LocalX and the global axes, so
		/// reversing the member does not change the result. The vertical argument picks which axis
		/// counts as vertical; any value other than Y or Z treats X as vertical.
		/// </summary>
		public Orientation GetOrientation(Cartesian vertical)
		{
			var x = LocalX;
			var absX = Math.Abs(Vector3D.GlobalX.Dot(x));
			var absY = Math.Abs(Vector3D.GlobalY.Dot(x));
			var absZ = Math.Abs(Vector3D.GlobalZ.Dot(x));
			// The tests run from most vertical to least: Column, then VBrace, then Roof (slightly
			// inclined and close to one horizontal axis), then Beam, then HBrace. The first test
			// that passes decides. For example, a member along global X with Z vertical gives absZ
			// 0 and absX 1, so the result is BeamX.
			if(vertical == Cartesian.Y)
				if(absY >= 0.8888888888888888)
					return Orientation.Column;
				else if(absY >= 0.34444444444444444)
					return Orientation.VBrace;
				else if(absY >= 0.12222222222222222 && absX >= 0.8888888888888888)
					return Orientation.RoofX;
				else if(absY >= 0.12222222222222222 && absZ >= 0.8888888888888888)
					return Orientation.RoofZ;
				else if(absX >= 0.8888888888888888)
					return Orientation.BeamX;
				else
				if(absZ >= 0.8888888888888888)
					return Orientation.BeamZ;
				else
					return Orientation.HBrace;
			else if(vertical == Cartesian.Z)
				if(absZ >= 0.8888888888888888)
					return Orientation.Column;
				else if(absZ >= 0.34444444444444444)
					return Orientation.VBrace;
				else if(absZ >= 0.12222222222222222 && absX >= 0.8888888888888888)
					return Orientation.RoofX;
				else if(absZ >= 0.12222222222222222 && absY >= 0.8888888888888888)
					return Orientation.RoofY;
				else if(absX >= 0.8888888888888888)
					return Orientation.BeamX;
				else
				if(absY >= 0.8888888888888888)
					return Orientation.BeamY;
				else
					return Orientation.HBrace;
			else
				if(absX >= 0.8888888888888888)
				return Orientation.Column;
			else if(absX >= 0.34444444444444444)
				return Orientation.VBrace;
			else if(absX >= 0.12222222222222222 && absY >= 0.8888888888888888)
				return Orientation.RoofY;
			else if(absX >= 0.12222222222222222 && absZ >= 0.8888888888888888)
				return Orientation.RoofZ;
			else if(absY >= 0.8888888888888888)
				return Orientation.BeamY;
			else
			if(absZ >= 0.8888888888888888)
				return Orientation.BeamZ;
			else
				return Orientation.HBrace;
		}

		/// <summary>
		/// Produces one FEA member for each segment between the end nodes and the accepted
		/// intermediate nodes. Every segment shares the same material and section.
		/// </summary>
		internal IReadOnlyList<FEA.Model.Member> ToFEA(Func<IPoint3D, FEA.Model.Node> getNode, IEnumerable<double> intermediateNodes, double slabThickness, Concrete material, double eFactor)
		{
			// An invalid member is reported through an assertion before any mapping takes place.
			var problems = IsValid();
			if(problems != null)
			{
				Debugging.AssertCondition(false, "Members must be valid before mapping to FEA. Details: " + problems);
			}
			// Grade beams use the material passed in by the caller. Walls use their own
			// WallMaterial.
			var feaMaterial = ToFEAMaterial(Source == MemberSource.GradeBeam ? material : WallMaterial, eFactor, slabThickness);
			var feaSection = ToFEASection(slabThickness);
			return Segments(intermediateNodes, getNode).Select(nodePair =>
					MakeFEAMember(nodePair.Item1, nodePair.Item2, feaMaterial, feaSection)
				).ToList();
		}

		/// <summary>
		/// Creates a member with no end releases and normal action, rotated by Beta.
		/// </summary>
		private FEA.Model.Member MakeFEAMember(FEA.Model.Node node1, FEA.Model.Node node2, FEA.Model.Material material, MemberShape section)
		{
			return new FEA.Model.Member(
				Name,
				node1,
				node2,
				material,
				section,
				EndReleases.None,
				OneWayAction.Normal,
				Beta,
				0.0,
				0.0,
				1.0,
				1.0,
				1.0,
				1.0,
				1.0,
				null,
				null);
		}

		/// <summary>
		/// A centred grade beam counts its height twice. Height 12 with slab 6 gives 30; every
		/// other case gives 12 + 6 = 18.
		/// </summary>
		public double AdjustedDepth(double slabThickness)
		{
			return Source == MemberSource.GradeBeam && GradeBeamOffsetType == ETBeamOffset.CenteredOnConcreteModel ? 2.0 * Height + slabThickness : Height + slabThickness;
		}

		/// <summary>
		/// The rectangle's properties are carried over, with Ix replaced by its stiffened value.
		/// </summary>
		MemberShape ToFEASection(double slabThickness) => AdjustedShape(slabThickness).Map(shape =>
			new MemberShape(shape.Area, StiffenedIx(shape), shape.Iy, shape.J.GetValueOrDefault(), shape.Cw, shape.SyPlus, shape.SyPlus, shape.SxPlus, shape.SxPlus));

		/// <summary>
		/// Parallel-axis shift by Offset. A dropped beam with depth 18 and width 12 has area 216,
		/// and an offset of -6 adds 216·36 = 7776.
		/// </summary>
		double StiffenedIx(RectangleShape shape)
		{
			return shape.Ix + shape.Area * Offset * Offset;
		}

		/// <summary>
		/// Fraction of the adjusted depth that lies below the slab, or 0 when self-weight is off. A
		/// depth of 18 with slab 6 gives 12/18 ≈ 0.667; a depth of 30 gives 0.8.
		/// </summary>
		double AdjustedDensity(double slabThickness)
		{
			return NeedSelfWeight ? (AdjustedDepth(slabThickness) - slabThickness) / AdjustedDepth(slabThickness) : 0.0;
		}

		FEA.Model.Material ToFEAMaterial(Concrete concrete, double eFactor, double slabThickness)
		{
			return FEAController.FEAMaterial(concrete, eFactor, AdjustedDensity(slabThickness));
		}

		/// <summary>
		/// Walks the ratios and chains the segments. Ratios 0.25 and 0.5 give the pairs (n1,a),
		/// (a,b) and (b,n2). If there are no usable ratios, a single pair (n1,n2) is returned.
		/// </summary>
		private IReadOnlyList<System.Tuple<FEA.Model.Node, FEA.Model.Node>> Segments(IEnumerable<double> ratios, Func<IPoint3D, FEA.Model.Node> getNode)
		{
			var pairHolder = new List<System.Tuple<FEA.Model.Node, FEA.Model.Node>>();

			var localNode1 = getNode(mReferencedNode1);
			var localNode2 = getNode(mReferencedNode2);
			foreach(var ratio in ratios)
			{
				// Ratios at or beyond either end would duplicate an end node, so they are skipped.
				if(ratio <= 0)
					continue;
				if(ratio >= 1)
					continue;

				// If getNode returns the node already at the current start or at the far end, for
				// example when a ratio repeats, no zero-length segment is added.
				var temp = getNode(PointAtRatio(ratio));
				if(localNode1 == temp || temp == localNode2)
					continue;

				pairHolder.Add(System.Tuple.Create(localNode1, temp));
				localNode1 = temp;
			}

			// The last pair always closes the chain at the second end node.
			pairHolder.Add(System.Tuple.Create(localNode1, localNode2));

			return pairHolder;
		}

		public RectangleShape AdjustedShape(double slabThickness)
		{
			return new RectangleShape(AdjustedDepth(slabThickness), mWidth);
		}

		/// <summary>
		/// Returns null when the member is valid. Otherwise it returns the first problem found,
		/// worded with "Grade Beam" or "Wall".
		/// </summary>
		public override string IsValid()
		{
			if(mReferencedNode1 == mReferencedNode2)
				return TypeName + " cannot be zero length.";
			if(mReferencedNode1.DistanceTo(mReferencedNode2) <= 0)
				return TypeName + " cannot be zero length.";
			if(mHeight <= 0.0)
				return TypeName + " height must be positive.";
			if(mWidth <= 0.0)
				return TypeName + " width must be positive.";
			return null;
		}

		private string TypeName
		{
			get
			{
				return mSource == MemberSource.GradeBeam ? "Grade Beam" : "Wall";
			}
		}

		/// <summary>
		/// Copies the base data first and then this member's fields from the other member.
		/// </summary>
		public override void PrivateProjectAssignment(IXRARIX.Data.IBaseData idata)
		{
			var other = idata as Member;
			base.PrivateProjectAssignment(other);
			Copy(other);
		}

		/// <summary>
		/// Copies every member setting. A node is replaced only when the source has one, so missing
		/// source nodes leave this member's nodes unchanged.
		/// </summary>
		private void Copy(Member toCopy)
		{
			if(toCopy.mReferencedNode1 != null)
				SubscribeToNode(ref mReferencedNode1, toCopy.mReferencedNode1);
			if(toCopy.mReferencedNode2 != null)
				SubscribeToNode(ref mReferencedNode2, toCopy.mReferencedNode2);
			mSource = toCopy.mSource;
			mWidth = toCopy.mWidth;
			mHeight = toCopy.mHeight;
			mGradeBeamOffsetType = toCopy.mGradeBeamOffsetType;
			mAdditionalSelfWeight = toCopy.mAdditionalSelfWeight;
			mModifySubgrade = toCopy.mModifySubgrade;
			mSubgradeIncrement = toCopy.mSubgradeIncrement;
			mWallMaterial = toCopy.mWallMaterial;
		}

		/// <summary>
		/// Detaches the handler from each node that is present, so deleted members no longer
		/// receive node changes.
		/// </summary>
		public override void PrivateProjectDelete()
		{
			base.PrivateProjectDelete();
			if(mReferencedNode1 != null)
				mReferencedNode1.ChangeEvent -= new EventHandler<IXRARIX.Data.DataChangeEventArgs>(OnReferenceNotification);
			if(mReferencedNode2 != null)
				mReferencedNode2.ChangeEvent -= new EventHandler<IXRARIX.Data.DataChangeEventArgs>(OnReferenceNotification);
		}

		/// <summary>
		/// Delegate removal works here because C# delegates compare equal when they have the same
		/// target and method. Without the removal, a replaced node would keep calling this member.
		/// </summary>
		private void SubscribeToNode(ref Node currentNode, Node newNode)
		{
			Debugging.AssertObject(newNode, "new node sent to SubscribeToNode");
			if(currentNode != null)
				currentNode.ChangeEvent -= new EventHandler<IXRARIX.Data.DataChangeEventArgs>(OnReferenceNotification);
			currentNode = newNode;
			currentNode.ChangeEvent += new EventHandler<IXRARIX.Data.DataChangeEventArgs>(OnReferenceNotification);
		}

		/// <summary>
		/// Builds the matrix with the current Beta. Its rows are the local x, y and z axes.
		/// </summary>
		private double[,] GetTransformationMatrix()
		{
			var tVector = new double[3, 3];
			FEA.Model.Member.MemberTransformationMatrix(this.mReferencedNode1, this.mReferencedNode2, Beta, tVector);
			return tVector;
		}

		/// <summary>
		/// Unlike PrivateProjectDelete, this reads both nodes without a null check.
		/// </summary>
		public void UnSubscribeNodes()
		{
			Node1.ChangeEvent -= new EventHandler<IXRARIX.Data.DataChangeEventArgs>(OnReferenceNotification);
			Node2.ChangeEvent -= new EventHandler<IXRARIX.Data.DataChangeEventArgs>(OnReferenceNotification);
		}

		/// <summary>
		/// Plan rectangle that uses the member's own Width; ToRectangle takes the width as an
		/// argument instead.
		/// </summary>
		public Polygon3D Outline()
		{
			var ret = new List<IPoint3D>();
			BoundaryCreator.CreateRectangle(StartPoint, EndPoint, Width, ref ret);
			return new Polygon3D(ret);
		}

		/// <summary>
		/// The plan rectangle of the given width centred on the member line.
		/// </summary>
		public Polygon3D ToRectangle(double width)
		{
			var ret = new List<IPoint3D>();
			BoundaryCreator.CreateRectangle(StartPoint, EndPoint, width, ref ret);
			return new Polygon3D(ret);
		}

		/// <summary>
		/// The point on the member line at ratio 0 (start) to 1 (end).
		/// </summary>
		public Point3D PointAtRatio(double ratio)
			=> new Point3D(StartPoint.X + ratio * (EndPoint.X - StartPoint.X), StartPoint.Y + ratio * (EndPoint.Y - StartPoint.Y), StartPoint.Z + ratio * (EndPoint.Z - StartPoint.Z));

		/// <summary>
		/// Always yields both ends in order, including any that are null.
		/// </summary>
		public IEnumerable<Node> Nodes
		{
			get
			{
				yield return mReferencedNode1;
				yield return mReferencedNode2;
			}
		}

		/// <summary>
		/// True when the given node is either end.
		/// </summary>
		public bool HasMemberAttached(Node node) => mReferencedNode1 == node || mReferencedNode2 == node;
	}
}

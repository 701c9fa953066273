/*
 * Wraps a punching shear check under a group name so it can be shown as project data. The boundary
 * is read straight from the check, and drawing is handed to the static GraphicsFactory hook. The
 * group cannot be written or read in binary form, and it never reports itself as selected.
 */
using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Design.Plates.Concrete.SlabDesign.Punching;

namespace IXRARIX.VisualFoundation.Data.Design
{
	public class DesignPunchingGroup : BaseData
	{
		public IPolygon3D Boundary
		{
			get
			{
				return Check.Boundary;
			}
		}
		/// <summary>
		/// When this is left null, CreateVisual creates no visual for the group.
		/// </summary>
		public static Action<DesignPunchingGroup> GraphicsFactory;
		private readonly PunchingCheck mCheck;
		public PunchingCheck Check
		{
			get
			{
				return mCheck;
			}
		}
		public DesignPunchingGroup(string groupName, PunchingCheck check)
			: base(groupName)
		{
			Debugging.AssertObject(check, "check sent to DesignPunchingGroup");
			mCheck = check;
		}
		public override string IsValid()
		{
			return null;
		}
		protected override void CreateVisual()
		{
			GraphicsFactory?.Invoke(this);
		}
		public override void Write(BinaryWriter stream)
		{
			throw new NotSupportedException("not needed");
		}
		public override void Read(BinaryReader stream, IReadReference project)
		{
			throw new NotSupportedException("not needed");
		}
		public override bool IsSelected => false;
		public override void PrivateProjectSelect(SelectAction action)
		{
		}
	}
}

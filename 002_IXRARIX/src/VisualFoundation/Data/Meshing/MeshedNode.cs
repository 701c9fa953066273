/*
 * Defines a mesh node that never draws a visual and rejects project assignment. It asks to be
 * deleted whenever an object it references reports a change. Its base node data is serialized
 * between two copies of one version marker.
 */
using System.IO;
using System.Windows;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Meshing
{
	public class MeshedNode : Node
	{
		public MeshedNode() {}

		public MeshedNode(IPoint3D location, string name) : base(location, name) { }

		public MeshedNode(MeshedNode otherMeshedNode) : base(otherMeshedNode)	{}

		/// <summary>
		/// Reaching this method fails a debug check, so a meshed node is never attached to a
		/// project this way.
		/// </summary>
		public override void PrivateProjectAssignment(IBaseData idata)
		{
			Debugging.CheckCondition(false); // shouldn't call this
		}

		protected override void CreateVisual() { }

		/// <summary>
		/// Every reference notification becomes a delete, whatever kind of change it reports.
		/// </summary>
		protected override void OnReferenceNotification(object sender, DataChangeEventArgs args)
		{
			this.NotifyDelete(args);
		}

		#region Read Write Methods
		public override void Write(BinaryWriter stream)
		{
			// The same marker is written before and after the base data so Read can check both
			// ends of the record.
			stream.Write(20140923);
			base.Write(stream);
			stream.Write(20140923);
		}

		public override void Read(BinaryReader stream, IReadReference project)
		{
			int version = ReadFile.CheckVersion(stream, "MeshedNode", 20140923);
			base.Read(stream, project);
			// Compares the trailing marker with the version read first, after the base data has
			// been consumed.
			ReadFile.DoubleCheckVersion(stream, version);
		}
		#endregion
	}
}

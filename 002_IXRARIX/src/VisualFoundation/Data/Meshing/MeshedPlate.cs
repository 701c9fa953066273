/*
 * Defines a mesh plate that records the IDs of the areas it was meshed from and a subgrade
 * modulus. It never draws a visual and asks for deletion on any reference notification. It writes
 * the base plate, an area ID count, the IDs and the modulus between two version markers. Older
 * records hold a single area ID and no modulus.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Windows;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Meshing
{
	public class MeshedPlate : Plate
	{
		/// <summary>
		/// Holds the area IDs this plate belongs to. The full constructor asserts the list is
		/// non-empty.
		/// </summary>
		ImmutableList<int> mAreaIDs;

		/// <summary>
		/// Never negative when set by the constructor. It is 0 by default and stays unchanged when
		/// an older record is read.
		/// </summary>
		double mSubgradeModulus;

		public MeshedPlate() 
		{
			mAreaIDs = ImmutableList<int>.Empty;
			mSubgradeModulus = 0;
		}

        public MeshedPlate(string name, IEnumerable<Node> nodes, double thickness, bool membraneOnly, Material mat,
            IEnumerable<int> areaIDs, double subgradeModulus) : base(name, nodes, thickness, membraneOnly, mat)
        {
			Debugging.AssertObject(areaIDs, "areaIDs sent to MeshedPlate");
			Debugging.AssertCondition(areaIDs.Any(), "empty areaIDs sent to MeshedPlate");
			Debugging.AssertCondition(subgradeModulus >= 0, "subgradeModulus sent to MeshedPlate");
			mAreaIDs = areaIDs.ToImmutableList();
			mSubgradeModulus = subgradeModulus;
        }

		public override void PrivateProjectAssignment(IBaseData idata)
		{
			Debugging.CheckCondition(false); // shouldn't call this
		}

		public double SubgradeModulus { get { return mSubgradeModulus; } }

		public bool BelongsTo(Area area)
		{
            // A null area gives false instead of throwing.
            return area != null && mAreaIDs.Contains(area.ID);
        }

		protected override void CreateVisual() { }

		protected override void OnReferenceNotification(object sender, DataChangeEventArgs args)
		{
			this.NotifyDelete(args);
		}

		#region Read Write Methods
		public override void Write(BinaryWriter stream)
		{
			stream.Write(20160707);
			base.Write(stream);
			stream.Write(mAreaIDs.Count);
			foreach(var id in mAreaIDs)
				stream.Write(id);
			stream.Write(mSubgradeModulus);
			stream.Write(20160707);
        }

		public override void Read(BinaryReader stream, IReadReference project)
		{
			int version = ReadFile.CheckVersion(stream, "MeshedPlate", 20160707);
			base.Read(stream, project);
			// Records older than 20160707 store exactly one area ID with no count prefix. For
			// example, a record marked 20140923 gives num = 1, so one Int32 is read.
			int num = version < 20160707 ? 1 : stream.ReadInt32();
			// Reads num Int32 values in stream order and appends each one, so the list keeps the
			// written order.
			mAreaIDs = Enumerable.Range(0, num).Aggregate(ImmutableList<int>.Empty, (set, i) => set.Add(stream.ReadInt32()));
			// The modulus exists only in the newer format. Otherwise the field keeps its current
			// value, which is 0 for an object built by the parameterless constructor.
			if(version >= 20160707)
				mSubgradeModulus = stream.ReadDouble();
			ReadFile.DoubleCheckVersion(stream, version);
		}
		#endregion
	}
}

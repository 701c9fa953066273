/*
 * Presents a structural plate together with its slab design as a selectable data item, taking name
 * and selection from the plate and creating graphics through an optional static hook.
 */
using System;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Design
{
	public class DesignPlate : BaseData
	{
		/// <summary>
		/// Static hook shared by every instance; CreateVisual does nothing while it is unset.
		/// </summary>
		public static Action<DesignPlate> GraphicsFactory;

		private readonly IXRARIX.VisualFoundation.Data.Structure.Plate mPlate;

		private readonly PlateDesign mDesign;

		public IXRARIX.VisualFoundation.Data.Structure.Plate Plate => mPlate;

		public PlateDesign Check => mDesign;

		public override string Name
		{
			get
			{
				return Plate.Name;
			}
			set
			{
				// The name always comes from the wrapped plate, so setting it throws.
				throw new IXRARIXException("DesignPlate use their plate's name.");
			}
		}

		public DesignPlate(IXRARIX.VisualFoundation.Data.Structure.Plate plate, PlateDesign check)
			: base("DesignPlate")
		{
			// Only the plate is asserted; the check is stored as given.
			Debugging.AssertObject(plate, "plate sent to DesignPlate");
			mPlate = plate;
			mDesign = check;
		}

		public override string IsValid()
		{
			return null;
		}

		protected override void CreateVisual()
		{
			if (GraphicsFactory != null)
			{
				GraphicsFactory(this);
			}
		}

		/// <summary>
		/// Selecting the design selects its plate, and IsSelected reads back from that same plate.
		/// </summary>
		public override void PrivateProjectSelect(SelectAction action)
		{
			Plate.PrivateProjectSelect(action);
		}

		public override bool IsSelected => Plate.IsSelected;

		public override bool DefersSelection => true;
	}
}

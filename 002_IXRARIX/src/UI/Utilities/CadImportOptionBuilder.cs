/*
 * Holds the editable settings for importing a CAD file, along with the file's bounding points, and
 * turns them into a CadImportOptions value through ToImmutable. The attributes on the properties
 * drive an attribute-based property editor. StringDropDownOptions supplies the unit choices for
 * CadFileUnits, and ShowDialog opens the material picker for DefaultMaterial. The chosen
 * CadFileUnits feeds both the scale passed by ToImmutable and the bound points shown, and both are
 * recomputed on every read.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Materials;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.UI.Dialogs.Materials;

namespace IXRARIX.UI.Utilities
{
    public class CadImportOptionBuilder : UIObject
    {
        private readonly IPoint3D mMinCadPoint;
        private readonly IPoint3D mMaxCadPoint;
        private IXRARIX.Data.Materials.Material mMaterial;

        /// <summary>
        /// The bounds are read once here and never change, so later unit changes only alter how
        /// they are shown.
        /// </summary>
        public CadImportOptionBuilder(IBox3D dxfBounds, String initialMaterialPath)
        {
            mMinCadPoint = dxfBounds.MinimumPoint;
            mMaxCadPoint = dxfBounds.MaximumPoint;
            // If the lookup gives null, Steel.Default is used, so mMaterial always starts
            // non-null.
            mMaterial = MaterialDatabase.DB.FindMaterial(initialMaterialPath) ?? Steel.Default;

            CadFileUnits = Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT);
            CadMultiplier = 1.0;
            ArcDivisions = 10;
            CenterAtOrigin = true;
        }

        public CadImportOptions ToImmutable()
        {
            // The scale passed on is the user multiplier divided by the factor between the large
            // length unit and CadFileUnits. For example, a multiplier of 2 with a factor of 0.5
            // passes 4, and a multiplier of 1 with a factor of 1 passes 1.
            return new CadImportOptions(CadMultiplier / Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, CadFileUnits), ArcDivisions, CenterAtOrigin, mMaterial);
        }

        [Category("General")]
        [StringComboBox]
        [Description("Assumed units of the Cad file.")]
        [DisplayName("Cad File Units")]
        public String CadFileUnits
        {
            get; set;
        }

        [Category("General")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Coordinate Multiplier")]
        [Description("Multiplier used for the Cad file coordinates. This will effectively scale the parts being imported.")]
        public Double CadMultiplier
        {
            get; set;
        }

        [Category("General")]
        [IntValueRange(2, false)]
        [Description("The number of line segments used to approximate arc and circle shapes. Use a lower number for better performance.")]
        [DisplayName("Arc/Circle Segment Divisions")]
        public Int32 ArcDivisions
        {
            get; set;
        }

        [Category("General")]
        [BooleanText("Yes", "No")]
        [Description("Should the center of the cad file bounds be located at the model origin?")]
        [DisplayName("Center at Origin")]
        public Boolean CenterAtOrigin
        {
            get; set;
        }

        [Category("Cad File Bounds")]
        [DisplayName("Min Point")]
        [Description("The minimum point in the Cad file.")]
        public String MinCadPoint => mMinCadPoint.WithMultiply(1.0 / Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, CadFileUnits)).Print(-1, false, false);

        [Category("Cad File Bounds")]
        [DisplayName("Max Point")]
        [Description("The maximum point in the Cad file.")]
        public String MaxCadPoint => mMaxCadPoint.WithMultiply(1.0 / Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, CadFileUnits)).Print(-1, false, false);

        [DialogControl]
        [Category("Template Properties")]
        [DisplayName("Material")]
        [Description("The material to use for the imported shapes.")]
        public String DefaultMaterial => mMaterial.ShortName;

        public override IReadOnlyList<String> StringDropDownOptions(String propertyName)
        {
            // Only CadFileUnits gets its own list, taken from the large length unit options, and
            // every other property falls back to the base class.
            if (propertyName == nameof(CadFileUnits))
            {
                return Unit.unitOptionNames(ETUnit.LENGTH_LARGE_UNIT).ToArray();
            }
            return base.StringDropDownOptions(propertyName);
        }

        public override void ShowDialog(String propertyName)
        {
            if (propertyName == nameof(DefaultMaterial))
            {
                // A null result leaves the current material unchanged, and the base handler still
                // runs for every property name.
                Material result = MaterialDialog.Show(mMaterial);
                if (result != null)
                {
                    mMaterial = result;
                }
            }
            base.ShowDialog(propertyName);
        }
    }
}

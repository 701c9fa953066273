using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using static IXRARIX.Data.TwoD.MeshRefinement;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.VisualFoundation.Management.ViewModels.Model
{
/// <summary>
/// This is the view model for one pile. Getters read Original, and each edit stages a copy of
/// Original with a single change.
/// </summary>
[DisplayName("Pile")]
public class UIPile : IXRARIX.Data.UIObject
{
    /// <summary>
    /// Null means no pending edit; like UIPier, each edit stages a fresh copy of Original holding
    /// that one change.
    /// </summary>
    private Pile mTemplate;
    private readonly UILocation mLocation;
    private readonly Builder mMeshRefinement;
    /// <summary>
    /// Display names for the capacity choices are built on first use and shared by every instance.
    /// </summary>
    private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mCapacityMap = MakeLazyMap<PileCapacity>(ModelEnums.PileCapacities, x => ModelEnums.Name(x));

    [Browsable(false)]
    public Pile Original { get; private set; }

    /// <summary>
    /// A staged edit, else a location edit (X and Y only), else a changed mesh refinement; null
    /// when nothing changed.
    /// </summary>
    [Browsable(false)]
    public Pile Template
    {
        get
        {
            // A fallback is built only when nothing is staged, and it is then cached until
            // ClearTemplates or the next edit.
            if (mTemplate == null)
            {
                // A location edit wins over a refinement change, so only one of the two reaches
                // the template.
                if (Location.Template != null)
                    mTemplate = new Pile(Original) { X = Location.Template.X, Y = Location.Template.Y };
                else if (MeshRefinement.ToImmutable() != Original.Refinement)
                    mTemplate = new Pile(Original) { Refinement = MeshRefinement.ToImmutable() };
            }
            return mTemplate;
        }
    }

    public UIPile(Pile p)
    {
        Original = p;
        mLocation = new UILocation(p, "Pile");
        mMeshRefinement = new Builder(p.Refinement);
    }

    /// <summary>
    /// Points the view model at the applied pile and drops the staged edits.
    /// </summary>
    public void Update(Pile p)
    {
        Original = p;
        // The builder is resynced first; otherwise Template would keep seeing the old refinement
        // as a change.
        MeshRefinement.Assign(p.Refinement);
        ClearTemplates();
    }

    public void ClearTemplates()
    {
        mTemplate = null;
        // The location's template is cleared as well, because Template falls back to it.
        Location.Template = null;
    }

    [Category("General")]
    public string Name
    {
        get { return Original.Name; }
        set
        {
            // Setting a value equal to the current one clears any staged edit, even an edit of
            // another property.
            mTemplate = null;
            if (value != Name)
                mTemplate = new Pile(Original) { Name = value };
        }
    }

    public UILocation Location => mLocation;

    [Category("Material")]
    [DisplayName("Name")]
    [DialogControl]
    [Description("Select a predefined material from the material database.")]
    public string Material => Original.Material.ShortName;

    /// <summary>
    /// Material and section edits always stage a copy, even when the value is unchanged.
    /// </summary>
    public void SetMaterial(Material mat) { mTemplate = new Pile(Original) { Material = mat }; }

    [Category("Section")]
    [DisplayName("Database Shape")]
    [DialogControl]
    [Description("Select a section from the shape database.")]
    public string DatabaseShape => Original.Section?.Source == ShapeSource.Database ? Original.Section.SectionName : "";

    [Category("Section")]
    [DisplayName("Parametric Shape")]
    [DialogControl]
    [Description("Define a section by its dimensions.")]
    public string ParametricShape => Original.Section?.Source == ShapeSource.Parametric ? Original.Section.SectionName : "";

    public void SetSection(ISection section) { mTemplate = new Pile(Original) { Section = section }; }

    [Category("Pile")]
    [DisplayName("Length")]
    [Description("Length of the pile below the footing.")]
    [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Length
    {
        get { return Original.Length; }
        set
        {
            mTemplate = null;
            // The comparison uses a tolerance, so a length within rounding of the current one
            // stages nothing.
            if (!DoubleUtility.Equals(value, Length))
                mTemplate = new Pile(Original) { Length = value };
        }
    }

    [Category("Pile")]
    [DisplayName("Capacity")]
    [Description("Whether the pile resists tension, compression or both.")]
    public PileCapacity CapacityType
    {
        get { return Original.CapacityType; }
        set
        {
            mTemplate = null;
            if (value != CapacityType)
                mTemplate = new Pile(Original) { CapacityType = value };
        }
    }

    [Category("Pile")]
    [DisplayName("Custom Stiffness")]
    [BooleanText("Yes", "No")]
    [Description("Give the axial stiffness yourself instead of A·E/L.")]
    public bool CustomStiffness
    {
        // This reads Original, so toggling the flag leaves Stiffness read-only until the edit is
        // applied.
        get { return Original.CustomStiffness; }
        set
        {
            mTemplate = null;
            if (value != CustomStiffness)
                mTemplate = new Pile(Original) { CustomStiffness = value };
        }
    }

    [Category("Pile")]
    [DisplayName("Axial Stiffness")]
    [Description("The pile's axial spring stiffness.")]
    [Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Stiffness
    {
        get { return Original.Stiffness; }
        set
        {
            mTemplate = null;
            if (!DoubleUtility.Equals(value, Stiffness))
                mTemplate = new Pile(Original) { Stiffness = value };
        }
    }

    public Builder MeshRefinement => mMeshRefinement;

    /// <summary>
    /// The stiffness can be edited only when it is custom.
    /// </summary>
    public override bool IsPropertyReadOnly(string propertyName)
        => propertyName == nameof(Stiffness) ? !CustomStiffness : base.IsPropertyReadOnly(propertyName);

    /// <summary>
    /// Only CapacityType has named choices; every other property gets null.
    /// </summary>
    public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        => propertyName == nameof(CapacityType) ? mCapacityMap.Value : null;
}
}

/*
 * Presents a Pier to a property grid without changing it. Getters read Original. Each setter drops
 * any pending edit and, if the value differs, stores a fresh copy of Original that carries only
 * that value in mTemplate. The Template getter also turns location edits (taking X and Y from the
 * UILocation's template) or a changed mesh refinement builder into a copy, with the location case
 * checked first. Update swaps in a new Original and refills the builder, and ClearTemplates drops
 * pending edits. Visible shows only the dimension fields that fit the current Shape, and
 * EnumConverter supplies the shape names.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using static IXRARIX.Data.TwoD.MeshRefinement;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation.Management.ViewModels.Model
{
[DisplayName("Pier")]
public class UIPier : IXRARIX.Data.UIObject
{
    /// <summary>
    /// Pending edited copy of Original; null means no edit yet, and each setter replaces it rather
    /// than adding to it.
    /// </summary>
    private Pier mTemplate;
    private readonly UILocation mLocation;
    private readonly Builder mMeshRefinement;
    /// <summary>
    /// Built on first use and shared by all instances; maps each name from ModelEnums.Name to its
    /// entry in ModelEnums.PierShapes for the Shape drop-down.
    /// </summary>
    private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mShapeMap = MakeLazyMap<PierShape>(ModelEnums.PierShapes, x => ModelEnums.Name(x));

    [Browsable(false)]
    public Pier Original { get; private set; }

    [Browsable(false)]
    public Pier Template
    {
        get
        {
            // When no setter has stored a copy, one is derived on demand; if neither branch
            // produces one, the getter returns null, meaning nothing changed.
            if (mTemplate == null)
            {
                if (this.Location.Template != null)
                {
                    // A location edit wins: the copy takes only X and Y from the location's
                    // template, so a changed mesh refinement is not carried into it.
                    mTemplate =
                        new Pier(Original)
                        {
                            X = this.Location.Template.X,
                            Y = this.Location.Template.Y,
                        };
                }
                else
                {
                    var newMesh = this.MeshRefinement.ToImmutable();
                    // The builder is snapshotted and compared with the stored refinement; only a
                    // difference yields a copy, and that copy is cached so later reads skip this
                    // check.
                    if (newMesh != Original.Refinement)
                    {
                        mTemplate = new Pier(Original)
                        {
                            Refinement = newMesh,
                        };
                    }
                }
            }

            return mTemplate;
        }
    }

    public UIPier(Pier p)
    {
        Original = p;
        mTemplate = null;
        mLocation = new UILocation(p, "Pier");
        // The builder starts from the pier's own refinement, so an untouched builder compares
        // equal at the Template check and produces no copy.
        mMeshRefinement = new Builder(p.Refinement);
    }

    public void Update(Pier m)
    {
        Original = m;
        // mMeshRefinement is readonly, so the existing builder is refilled instead of replaced;
        // callers holding MeshRefinement keep seeing the same instance.
        MeshRefinement.Assign(m.Refinement);
        // Cached copies were made from the old Original, so they are dropped and the next Template
        // read starts from m.
        ClearTemplates();
    }

    public void ClearTemplates()
    {
        mTemplate = null;
        // The mesh refinement builder is not reset here, so if it still differs from
        // Original.Refinement the next Template read builds a refinement copy again.
        this.Location.Template = null;
    }

    [Category("General")]
    public string Name
    {
        get { return Original.Name; }
        set
        {
            // Clearing first means that setting the current value cancels an earlier edit, while a
            // different value yields a copy of Original with just the name changed; for example,
            // renaming and then setting Length leaves only the Length change.
            mTemplate = null;
            if (value != Name)
            {
                mTemplate = new Pier(Original);
                mTemplate.Name = value;
            }
        }
    }

    public UILocation Location { get { return mLocation; } }

    [Category("Material")]
    [DisplayName("Name")]
    [DialogControl]
    [Description("Select a predefined material from the material database.")]
    public string Material => Original.Material.ShortName;
    public Material GetMaterial() { return Original.Material; }
    /// <summary>
    /// Unlike the setters, this always makes a copy, even when mat is the material already held.
    /// </summary>
    public void SetMaterial(Concrete mat) { mTemplate = new Pier(Original) { Material = mat }; }

    [Category("Material")]
    [BooleanText("Yes", "No")]
    [DisplayName("Add Self Weight")]
    [Description("Indicates whether or not the wall self-weight needs to be added in addition to the applied loads in all calculations.")]
    public bool NeedSelfWeight
    {
        get { return Original.NeedSelfWeight; }
        set
        {
            mTemplate = null;
            if (value != NeedSelfWeight)
            {
                mTemplate = new Pier(Original) { NeedSelfWeight = value };
            }
        }
    }

    [Category("Material")]
    [Units(ETUnit.FORCE_UNIT)]
    public double Weight => NeedSelfWeight ? Original.Weight : 0;

    [Category("Pier Size & Shape")]
    [DisplayName("Height")]
    [Description("Vertical length of the pier measured from the top of the footing.")]
    [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    public double Length
    {
        get { return Original.Length; }
        set
        {
            mTemplate = null;
            // Compared through DoubleUtility.Equals instead of ==, so a value the utility treats
            // as equal to the current length creates no copy.
            if (!DoubleUtility.Equals(value, Length))
            {
                mTemplate = new Pier(Original) { Length = value };
            }
        }
    }

    [Category("Pier Size & Shape")]
    [DisplayName("Shape Type")]
    [Description("The cross-sectional shape of the pier, used to define shear-check area.")]
    public PierShape Shape
    {
        get { return Original.Shape; }
        set
        {
            mTemplate = null;
            if (value != Shape)
            {
                mTemplate = new Pier(Original) { Shape = value };
            }
        }
    }

    [Category("Pier Size & Shape")]
    [DisplayName("Dimension Y")]
    [Description("Width of the pier's cross-section in the global Y direction, unless the pier is rotated.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Height
    {
        get { return Original.Height; }
        set
        {
            mTemplate = null;
            if (!DoubleUtility.Equals(value, Height))
            {
                mTemplate = new Pier(Original) { Height = value };
            }
        }
    }

    [Category("Pier Size & Shape")]
    [DisplayName("Dimension X")]
    [Description("Width of the pier's cross-section in the global X direction, unless the pier is rotated.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Width
    {
        get { return Original.Width; }
        set
        {
            mTemplate = null;
            if (!DoubleUtility.Equals(value, Width))
            {
                mTemplate = new Pier(Original) { Width = value };
            }
        }
    }

    [Category("Pier Size & Shape")]
    [DisplayName("Radius")]
    [Description("Horizontal radius of the pier's cross-section.  For octagons this is the distance from the center to the points farthest from the center.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Radius
    {
        get { return Original.Radius; }
        set
        {
            mTemplate = null;
            if (!DoubleUtility.Equals(value, Radius))
            {
                mTemplate = new Pier(Original) { Radius = value };
            }
        }
    }

    [Category("Pier Size & Shape")]
    [DisplayName("Theta")]
    [Description("Rotation of the pier's cross-section axis.")]
    [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
    public double Theta
    {
        get { return Original.Theta; }
        set
        {
            mTemplate = null;
            if (!DoubleUtility.Equals(value, Theta))
            {
                mTemplate = new Pier(Original) { Theta = value };
            }
        }
    }

    public Builder MeshRefinement => mMeshRefinement;

    public override bool Visible(string propertyName, string categoryName)
    {
        // Each shape case settles the dimension fields it names and breaks for the rest; for
        // example, Circle hides Height, Width and Theta, while Octagon hides Height and Width but
        // reaches the Theta check below and shows it.
        switch (Shape)
        {
            case PierShape.Rectangle:
                if (propertyName == nameof(Height)) return true;
                if (propertyName == nameof(Width)) return true;
                if (propertyName == nameof(Radius)) return false;
                break;
            case PierShape.Square:
                // A square has one side, so only Width is shown.
                if (propertyName == nameof(Height)) return false;
                if (propertyName == nameof(Width)) return true;
                if (propertyName == nameof(Radius)) return false;
                break;
            case PierShape.Circle:
                if (propertyName == nameof(Height)) return false;
                if (propertyName == nameof(Width)) return false;
                if (propertyName == nameof(Radius)) return true;
                if (propertyName == nameof(Theta)) return false;
                break;
            case PierShape.Octagon:
                if (propertyName == nameof(Height)) return false;
                if (propertyName == nameof(Width)) return false;
                if (propertyName == nameof(Radius)) return true;
                break;
        }

        // Reached for Theta by every shape except Circle, and by shapes outside the switch.
        if (propertyName == nameof(Theta)) return true;
        // Weight is listed only when self weight is on, matching its zero value otherwise.
        if (propertyName == nameof(Weight)) return NeedSelfWeight;

        return base.Visible(propertyName, categoryName);
    }

    public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
        if (propertyName == nameof(Shape))
        {
            return mShapeMap.Value;
        }

        // Only Shape has a custom name map; every other property gets null.
        return null;
    }
}
}

/*
 * Shows one load case's statics check for a single degree of freedom: applied load, reactions,
 * their difference and percent error. Each property asks the wrapped StaticsCheck for the stored
 * DOF on every read, so nothing is cached. The UnitsAttribute override relabels the three
 * force-valued rows in moment units when that DOF is a rotation.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.FEA.Results;
using System.ComponentModel;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
public class UIStaticsCheck : IXRARIX.Data.UIObject
{
    private readonly StaticsCheck mCheck;
    /// <summary>
    /// Chooses which direction every value below is reported for; it stays fixed for the object's
    /// life.
    /// </summary>
    private readonly GlobalDOF mDOF;

    public UIStaticsCheck(StaticsCheck check, GlobalDOF dof)
    {
        mCheck = check;
        mDOF = dof;
    }

    [DisplayName("Applied")]
    [Description("Shows the total applied load in the above direction for this load case. Use this to \r\ndouble-check the value of your loads. Moments are summed about the coordinate system origin.")]
    [Category("Statics Check")]
    [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
    public double Applied => mCheck.Applied(mDOF);

    [DisplayName("Reactions")]
    [Description("Shows the sum of the reaction in the direction chosen above, at all \r\nsupports for this load case. Moments are summed about the origin.")]
    [Category("Statics Check")]
    [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
    public double Reaction => mCheck.Reaction(mDOF);

    [DisplayName("Balance")]
    [Description("Shows the difference between the applied loads and the reactions in the direction shown \r\nabove.  Normally this should be zero, or close to zero. A nonzero value could indicate \r\nnonlinear behavior, a mechanism, large displacements, or other conditions assumed negligible \r\nin the analysis. You should determine WHY this is nonzero and decide if it's a problem or not.")]
    [Category("Statics Check")]
    [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
    public double Balance => mCheck.Balance(mDOF);

    [DisplayName("% Error")]
    [Description("Shows the percent difference between the applied loads and the reactions, in the direction chosen \r\nabove, for this load case. Normally this will be zero or very close to zero. Values in the range of \r\n0 to 3% are typical in large, complicated projects, and are generally not cause for concern. Larger \r\nerrors are caused by nonlinear behavior and you will need to decide if the results are valid or \r\nnot by inspecting the results carefully. Large displacements are not supported in VisualFoundation.")]
    [Category("Statics Check")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE)]
    public double PercentError => mCheck.PercentError(mDOF);

    /// <summary>
    /// Example: for a rotational DOF, Applied, Reaction and Balance get MOMENT_UNIT with any value
    /// allowed, while PercentError, and every property of a translational DOF, keep the attribute
    /// declared on the property through the base class.
    /// </summary>
    public override UnitsAttribute UnitsAttribute(string propertyName)
    {
        if (propertyName == nameof(Applied) || propertyName == nameof(Reaction) || propertyName == nameof(Balance))
        {
            if (DegreesOfFreedom.IsRotation(mDOF))
            {
                return new UnitsAttribute(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE);
            }
        }
        return base.UnitsAttribute(propertyName);
    }
}
}

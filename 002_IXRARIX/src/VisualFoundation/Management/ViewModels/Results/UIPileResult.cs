/*
 * Turns pile axial-force results into property-grid rows, either for one pile or as an envelope
 * over several. The list constructor combines the Fx ranges of already-wrapped results. The
 * PileResult sequence constructor wraps each item first and then delegates to the list
 * constructor. PileName can be hidden through Visible.
 */
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Results;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation.Management.ViewModels.Results
{
[DisplayName("Pile Result")]
public class UIPileResult : UIBaseResult
{
    private readonly bool mHideName;
    private readonly string mPileName;
    private readonly ResultRange mFx;

    public UIPileResult(PileResult result)
    {
        Debugging.AssertObject(result, "pile result passed to UICableResult");
        mPileName = result.PileName;
        // The label passed here is PileName, which reads mPileName, so the name must be set on the
        // line before.
        mFx = new ResultRange(result.Force, ETUnit.FORCE_UNIT, PileName);
        mHideName = false;
    }

    public UIPileResult(IReadOnlyList<UIPileResult> results, bool hideName)
    {
        Debugging.AssertObject(results, "results sent to UIPileResult");
        // Exactly one result keeps its own name; zero or several results are labelled envelope.
        mPileName = results.Count == 1 ? results[0].PileName : "envelope";
        mFx = ResultRange.EnvelopeOrEmpty(results.Select(r => r.Fx), ETUnit.FORCE_UNIT);
        mHideName = hideName;
    }

    /// <summary>
    /// The envelope of a result case's pile results; isShowAll hides the single pile name.
    /// </summary>
    public UIPileResult(IEnumerable<PileResult> results, bool isShowAll)
        : this(results.Select(r => new UIPileResult(r)).ToList(), isShowAll)
    {
    }

    [DisplayName("Pile")]
    [Description("The data object associated with this result.")]
    [Category("Selected")]
    public string PileName => mPileName;

    [DisplayName("Fx")]
    [Description("Pile axial force")]
    [Category("Piles")]
    [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    public ResultRange Fx => mFx;

    public override bool Visible(string propertyName, string categoryName)
    {
        switch (propertyName)
        {
            case nameof(PileName):
                // Hidden only when the list constructor was given hideName true; the single-result
                // constructor always shows it.
                return !mHideName;
            default:
                return base.Visible(propertyName, categoryName);
        }
    }
}
}

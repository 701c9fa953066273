/*
 * Holds the result of designing one pile: either an error message or a set of soil checks plus a
 * strength check, and reduces them to one worst unity value. Both public constructors go through
 * the private one, so a failed pile passes null soil and strength checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Results;

namespace IXRARIX.VisualFoundation.Data.Design;

public class PileCheck
{
    private readonly int _pileID;
    private readonly string _error;
    private readonly IReadOnlyList<PileSoilCheck> _soil;
    private readonly MemberCheck _strength;

    public int PileID => _pileID;

    public string Error => _error;

    public IReadOnlyList<PileSoilCheck> SoilChecks => _soil;

    public MemberCheck StrengthCheck => _strength;

    public PileCheck(int pileID, IEnumerable<PileSoilCheck> soil, MemberCheck strength)
        : this(pileID, null, soil, strength)
    {
    }

    /// <summary>
    /// A pile whose design failed, with no checks.
    /// </summary>
    public PileCheck(int pileID, string error)
        : this(pileID, error, null, null)
    {
    }

    private PileCheck(int pileID, string error, IEnumerable<PileSoilCheck> soil, MemberCheck strength)
    {
        _pileID = pileID;
        _error = error;
        _soil = soil.ToImmutableArrayOrEmpty();
        _strength = strength;
    }

    /// <summary>
    /// A pile with an error reports a fixed 10 rather than the maxima of its checks. Otherwise,
    /// soil 0.8 and strength 1.1 give 1.1.
    /// </summary>
    public double WorstCaseUnity => Error is null ? Math.Max(SoilUnity, StrengthUnity) : 10d;

    /// <summary>
    /// Takes the largest unity over all soil checks, or 0 when there are none. For example, 0.6 and
    /// 0.9 give 0.9.
    /// </summary>
    public double SoilUnity => SoilChecks.Any()
        ? SoilChecks.MaxBy(cr => cr.Unity).Unity
        : 0d;

    /// <summary>
    /// Falls back to 0 when there is no strength check, as with the error constructor.
    /// </summary>
    public double StrengthUnity => StrengthCheck?.WorstUnity ?? 0d;
}

/*
 * Gives display names for the PileCapacity and PierShape enums and exposes lists of their values,
 * built lazily through EnumHelpers when the static constructor runs. Each Name switch throws for
 * any value it has no case for, so a new enum member needs its own arm here.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data.Structure;

public static class ModelEnums
{
    /// <summary>
    /// Reading Value builds the list on first access and returns the same instance afterwards.
    /// </summary>
    public static IReadOnlyList<PileCapacity> PileCapacities => mPileCapacities.Value;

    /// <summary>
    /// Integers cast to PileCapacity that match no declared member also reach the throwing default
    /// arm.
    /// </summary>
    public static string Name(this PileCapacity type) =>
        type switch
        {
            PileCapacity.TensionAndCompression => "Tension and Compression",
            PileCapacity.TensionOnly           => "Tension Only",
            PileCapacity.CompressionOnly       => "Compression Only",
            _                                  => throw new IXRARIXException("Add a new PileCapacity?")
        };

    public static IReadOnlyList<PierShape> PierShapes => mColumnShapes.Value;

    public static string Name(this PierShape type) =>
        type switch
        {
            PierShape.Square    => "Square",
            PierShape.Rectangle => "Rectangle",
            PierShape.Circle    => "Circle",
            PierShape.Octagon   => "Octagon",
            _                   => throw new IXRARIXException("Add a new PierShape?")
        };

    /// <summary>
    /// Runs before any member is used, so both Lazy fields are set before either list property
    /// reads them.
    /// </summary>
    static ModelEnums()
    {
        mPileCapacities = EnumHelpers.BuildLazyCollection<PileCapacity>();
        mColumnShapes   = EnumHelpers.BuildLazyCollection<PierShape>();
    }

    static readonly Lazy<IReadOnlyList<PileCapacity>> mPileCapacities;
    /// <summary>
    /// Holds PierShape values and backs PierShapes.
    /// </summary>
    static readonly Lazy<IReadOnlyList<PierShape>>    mColumnShapes;
}

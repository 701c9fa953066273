/*
 * Declares the columns of one slab flexure design table, titled with its bar layer and direction
 * and placed in the design group. Each column is added once, with its unit where it holds a
 * quantity, and the table defaults are reset only after the last column is added.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Data.Reporting;

public partial class SlabFlexureDesignTable {
  /// <summary>
  /// The table of one bar layer in one direction, with the 14 columns GenerateTable fills.
  /// </summary>
  protected SlabFlexureDesignTable(ETBarLayer layer, Cartesian direction)
    : base($"Slab Flexure Design: {layer} {direction}", TableGroup.Design, true) {
    mLayer = layer;
    mDirection = direction;
    AddTableColumn("Plate", true, false);
    AddTableColumn("Location", true, false);
    AddTableColumn("Result Case", true, false);
    // Mu and ϕMn share the linear moment unit, so demand and capacity read side by side.
    AddTableColumn("Mu", ETUnit.LINEAR_MOMENT_UNIT, true, false);
    AddTableColumn("ϕMn", ETUnit.LINEAR_MOMENT_UNIT, true, false);
    AddTableColumn("ϕ", ETUnit.UNITLESS_UNIT, false, false);
    AddTableColumn("d", ETUnit.LENGTH_SMALL_UNIT, true, false);
    // The flexure, minimum, required and provided steel areas all use the small area unit, so they
    // can be compared directly.
    AddTableColumn("As Flexure", ETUnit.AREA_SMALL_UNIT, false, true);
    AddTableColumn("As Min", ETUnit.AREA_SMALL_UNIT, false, true);
    AddTableColumn("As Reqd", ETUnit.AREA_SMALL_UNIT, true, true);
    AddTableColumn("As Provd", ETUnit.AREA_SMALL_UNIT, false, false);
    AddTableColumn("Unity Check", ETUnit.UNITLESS_UNIT, true, true);
    AddTableColumn("Details", false, false);
    AddTableColumn("Reinforcement", true, false);
    ResetTableDefaults();
  }
}

/*
 * Reports slab flexure checks per plate. One subclass exists for each pairing of bar layer (top,
 * bottom, single) with X or Y direction, and mLayer and mDirection choose which checks become
 * rows. GenerateTable keeps only checks whose combination is one of the report's result cases.
 * Single-mat plates feed only the Single tables, and other plates feed Top or Bottom according to
 * moment sign. IsAvailableForProject and CloneDefault use the same layer and direction pair to
 * decide visibility and which subclass to recreate.
 */
using System;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design;
using static IXRARIX.VisualFoundation.Data.Reporting.SlabFlexureDesignTable;
using Area = IXRARIX.VisualFoundation.Data.Structure.Area;

namespace IXRARIX.VisualFoundation.Data.Reporting;

public partial class SlabFlexureDesignTable : BaseReportTable {
  public enum ETBarLayer {
    Top,
    Bottom,
    Single
  }

  private readonly ETBarLayer mLayer;
  private readonly Cartesian mDirection;

  /// <summary>
  /// Constructor
  /// </summary>
  public SlabFlexureDesignTable() : base("Slab Flexure Design Table", TableGroup.Design, true) {
    // The value 99 matches no named layer. CloneDefault therefore falls through to its default
    // case, and GenerateTable produces no Top, Bottom or Single rows for this instance.
    mLayer = (ETBarLayer)99;
  }

  public override string Description => "Displays one row per flexure check location per result case with capacity design results.";

  public override ReportTable CloneDefault() {
    // Maps the layer and direction pair back to the matching subclass; any unmatched pair yields a
    // SlabShearDesignTable.
    return (mDirection, mLayer) switch{
             (Cartesian.X, ETBarLayer.Bottom) => new SlabBottomXFlexureDesignTable(),
             (Cartesian.X, ETBarLayer.Single) => new SlabSingleXFlexureDesignTable(),
             (Cartesian.X, ETBarLayer.Top) => new SlabTopXFlexureDesignTable(),
             (Cartesian.Y, ETBarLayer.Bottom) => new SlabBottomYFlexureDesignTable(),
             (Cartesian.Y, ETBarLayer.Single) => new SlabSingleYFlexureDesignTable(),
             (Cartesian.Y, ETBarLayer.Top) => new SlabTopYFlexureDesignTable(),
             _ => new SlabShearDesignTable()
           };
  }

  public override Type DataType => typeof(Area);

  protected override bool GenerateTable(IProgramTextReport report, bool testOnly) {
    // AddFlexureRow writes exactly 14 cells, so generation stops unless 14 columns are available.
    if (AvailableColumns.Count != 14) return false;

    if (!IsAvailableForProject(report.Project)) return false;

    var generated = false;

    // The four steel-area columns are renamed to carry the per-width unit, matching the
    // PerProjectWidth values written into them.
    var unitName = report.ProjectWidthText();

    // Rename columns to include units using existing text
    ModifyTableColumnHeader("As Flexure", $"As Flexure/{unitName}");
    ModifyTableColumnHeader("As Min", $"As Min/{unitName}");
    ModifyTableColumnHeader("As Reqd", $"As Reqd/{unitName}");
    ModifyTableColumnHeader("As Provd", $"As Provd/{unitName}");
    
    // Result-case full names go into a set so each check's Combination is looked up directly.
    var loadCaseNamesSet = report.ResultCases.Select(rc => rc.FullName).ToHashSet();

    foreach (var plate in report.DesignPlates) {
      var targetXDirection = mDirection == Cartesian.X;
      
      var checkLocations = plate.Check.FlexureChecks.Where(fc => loadCaseNamesSet.Contains(fc.Combination));

      // A plate is used only when its mat type matches the table: single-mat plates for Single,
      // other plates for Top and Bottom. Any other pairing skips the plate.
      if (plate.Check.IsSingleMat && mLayer == ETBarLayer.Single) {
        foreach (var flexureCheck in checkLocations.Where(fc => fc.IsXDirection == targetXDirection)) {
          // In test mode the first qualifying check is enough to return true, and no row is added.
          if (testOnly) return true;

          generated = true;

          AddFlexureRow(plate, flexureCheck, plate.Check, report);
        }
      } else if (!plate.Check.IsSingleMat && mLayer != ETBarLayer.Single) {
        var posMomt = mLayer == ETBarLayer.Top;

        foreach (var flexureCheck in checkLocations) {
          // Top takes positive-moment checks and Bottom takes negative-moment checks. For example,
          // a positive-moment X check appears only in the Top X table, and the same check with
          // negative moment appears only in Bottom X.
          if (flexureCheck.IsPositiveMoment && posMomt || !flexureCheck.IsPositiveMoment && mLayer == ETBarLayer.Bottom) {
            if (flexureCheck.IsXDirection == targetXDirection) {
              if (testOnly) return true;

              generated = true;

              AddFlexureRow(plate, flexureCheck, plate.Check, report);
            }
          }
        }
      }
    }

    return generated;
  }

  private static string ErrorMsg(PlateDesign check) {
    if (check.Error == null) return null;

    // With specified reinforcement, RepeatedError is shown in place of the full message.
    return !check.Error.SpecifiedReinf ? check.Error.FullMessage : check.Error.RepeatedError;
  }

  public override bool IsAvailableForProject(IReadOnlyProject project) {
    if (project.Design.DesignPlates.Any()) {
      // Holes are ignored. havePr marks one-layer areas and haveSep marks two-layer areas.
      var areas = project.Areas.Where(a => !a.IsHole).ToArray();

      var havePr = areas.Any(a => a.SlabReinforcement.UseOneLayer);
      var haveSep = areas.Any(a => !a.SlabReinforcement.UseOneLayer);

      // When both kinds of area exist, every layer is offered. For example, a project with only
      // one-layer areas shows the Single tables and hides Top and Bottom.
      return havePr && haveSep || (mLayer == ETBarLayer.Single && havePr) || (mLayer != ETBarLayer.Single && haveSep);
    }

    return false;
  }

  public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern) {
    // Shown only for the by-plates reinforcing pattern and the steel required or steel suggested
    // views.
    return pattern == ReinforcingPatternBoundary.ByPlates && (designType == DesignViewResult.SteelRequired || designType == DesignViewResult.SteelSuggested);
  }

  private void AddFlexureRow(DesignPlate plate, PlateFlexureCheck fc, PlateDesign check, IProgramTextReport report) {
    var tr = AddRow(plate.Plate);

    var col = 0;

    tr.AddCell(col++, plate.Name);
    tr.AddCell(col++, fc.Point.PrintXY());
    tr.AddCell(col++, fc.Combination);

    tr.AddCell(col++, fc.Mu);
    tr.AddCell(col++, fc.PhiMn);
    tr.AddCell(col++, fc.Phi);
    tr.AddCell(col++, fc.d);

    tr.AddCell(col++, report.PerProjectWidth(fc.AsFlexRequired));
    tr.AddCell(col++, report.PerProjectWidth(fc.AsMinRequired));

    tr.AddCell(col++, report.PerProjectWidth(fc.AsRequired));
    tr.AddCell(col++, report.PerProjectWidth(fc.AsProvided));
    tr.AddCell(col++, fc.Unity);

    // The plate's error message comes first, followed by each detail's display text, with nulls
    // dropped before they are joined into one cell.
    var lines = ErrorMsg(check).cons(fc.Details.Select(d => d.Display)).Where(s => s != null);

    tr.AddCell(col++, DisplayDetails.Display(lines));

    // The reinforcing text is chosen by the check's moment sign and direction.
    tr.AddCell(col++, check.ReinforcingText(fc.IsPositiveMoment, fc.IsXDirection));
  }
}

/// <summary>
/// Each subclass fixes one layer and direction pair through the two-argument base constructor;
/// CloneDefault maps that pair back to the same subclass.
/// </summary>
public class SlabBottomXFlexureDesignTable : SlabFlexureDesignTable {
  public SlabBottomXFlexureDesignTable() : base(ETBarLayer.Bottom, Cartesian.X) { }
}

public class SlabBottomYFlexureDesignTable : SlabFlexureDesignTable {
  public SlabBottomYFlexureDesignTable() : base(ETBarLayer.Bottom, Cartesian.Y) { }
}

public class SlabTopXFlexureDesignTable : SlabFlexureDesignTable {
  public SlabTopXFlexureDesignTable() : base(ETBarLayer.Top, Cartesian.X) { }
}

public class SlabTopYFlexureDesignTable : SlabFlexureDesignTable {
  public SlabTopYFlexureDesignTable() : base(ETBarLayer.Top, Cartesian.Y) { }
}

public class SlabSingleXFlexureDesignTable : SlabFlexureDesignTable {
  public SlabSingleXFlexureDesignTable() : base(ETBarLayer.Single, Cartesian.X) { }
}

public class SlabSingleYFlexureDesignTable : SlabFlexureDesignTable {
  public SlabSingleYFlexureDesignTable() : base(ETBarLayer.Single, Cartesian.Y) { }
}

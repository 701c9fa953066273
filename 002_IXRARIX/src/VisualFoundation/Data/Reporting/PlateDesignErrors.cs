/*
 * Lists each design plate whose check carries an error, one row per plate with its name and full
 * error message. In test mode no rows are added, and the result only reports whether any such
 * plate exists.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Design;

namespace IXRARIX.VisualFoundation.Data.Reporting;

public class PlateDesignErrors : BaseReportTable {
  public const string TITLE = "Plate Design Errors";

  /// <summary>
  /// Constructor
  /// </summary>
  public PlateDesignErrors() : base("Plate Design Errors", TableGroup.Design) {
    AddTableColumn("Plate");
    AddTableColumn("Error");
    ResetTableDefaults();

    // Every row is shown; no extreme filtering is applied.
    ExtremeFilter = ExtremeFilter.ShowAllDefault;
  }

  public override ReportTable CloneDefault() {
    return new PlateDesignErrors();
  }

  public override string Description => "Displays one row for each plate with a design error.";

  public override Type DataType => typeof(Structure.Plate);

  public override bool IsAvailableForProject(IReadOnlyProject project) {
    return project.Design.HavePlateChecks;
  }

  public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern) {
    return true;
  }

  protected override bool GenerateTable(IProgramTextReport report, bool testOnly) {
    // Plates whose Check is null or whose Error is null are left out.
    var plates = report.DesignPlates.Where(p => p.Check?.Error != null).ToArray();

    if (!testOnly) {
      foreach (var plate in plates) {
        var tr = AddRow(plate);

        // Cells are filled in the same order as the two columns added in the constructor.
        var iCol = 0;

        tr.AddCell(iCol++, plate.Name);
        tr.AddCell(iCol++, plate.Check.Error.FullMessage);
      }
    }

    // Returns true in test mode whenever at least one row would have been added.
    return plates.Any();
  }
}

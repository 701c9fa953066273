/*
 * Builds the pile design report as a set of subtables: a parameters table for each pile that has
 * parameters, error and warning message tables, a soil table, and one strength table per distinct
 * check type. Each subtable is passed to Generate through TeeSequence, and only those with
 * HaveGeneratedRows are kept. The survivors go to UpdateSubTables together with an equality test
 * that compares SubTable instances through EqualTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Reporting.PilesAndPiers;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Reporting;

public class PileDesignTable : BaseReportTable {
  public const string TitleString = "Pile Design";

  /// <summary>
  /// Constructor
  /// </summary>
  public PileDesignTable() : base(TitleString, TableGroup.Design) {
    // Input echo is turned off. The extreme filter starts from the unity default but is scoped by
    // object and keeps only extreme rows.
    EchoInput = false;
    var builder = ExtremeFilter.UnityDefault.ToBuilder();
    builder.ScopeType = Scope.ByObject;
    builder.IncludedRows = Included.Extreme;
    ExtremeFilter = builder.ToImmutable();
  }

  public override string Description => "Displays detailed pile design checks.";

  public override ReportTable CloneDefault() {
    return new PileDesignTable();
  }

  public override Type DataType => typeof(Pile);

  public override bool CouldShowExtremesOnly => true;

  public override bool IsAvailableForProject(IReadOnlyProject project) {
    // The table is offered only when the project has at least one pile.
    return project.Piles.Any();
  }

  public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern) {
    return true;
  }

  protected override bool GenerateTable(IProgramTextReport report, bool testOnly) {
    var element = "Pile";
    var innerTables = Parameters()
                      .Append(new MessageTable<DesignPile>(element,
                                                           "Error",
                                                           r => r.DesignPiles,
                                                           ErrorText,
                                                           this))
                      .Append(new MessageTable<DesignPile>(element,
                                                           "Warning",
                                                           r => r.DesignPiles,
                                                           pile => pile?.Check?.StrengthCheck?.Warnings is { } warnings && warnings.Any()
                                                                       ? string.Join(Environment.NewLine, warnings)
                                                                       : null,
                                                           this))
                      .Append(new PileSoilTable(this))
                      .Concat(StrengthTables())
                      .TeeSequence(t => t.Generate(report)).Where(t => t.HaveGeneratedRows);

    // Two tables count as equal only when both are SubTable and EqualTable holds for this report;
    // any other pairing is treated as unequal.
    return UpdateSubTables(report, testOnly, innerTables, (_a, _b) => _a is SubTable a && _b is SubTable b && a.EqualTable(report, b));

    IEnumerable<ReportTable> Parameters() {
      return report.DesignPiles.Where(p => p?.Parameters != null)
                   .Select(pile => new ParametersTable(this, pile, pile.Parameters, new UIDesignPile(pile), pile.Pile?.Material));
    }

    IEnumerable<ReportTable> StrengthTables() {
      // Gathers every check result from every pile and keeps the first result of each check type
      // according to EqualCheckType. For example, two piles each with an axial and a shear check
      // yield two strength tables, each reading its rows from all piles through Checks.
      return report.DesignPiles.SelectMany(Checks)
                   .DistinctBy(result => result, EqualCheckType.Instance)
                   .Select(template => new StrengthTable<DesignPile>(element, r => r.DesignPiles, Checks, this, template));
    }

    static string ErrorText(DesignPile pile) {
      // A null pile or null Check yields no error text.
      if (pile?.Check is not { } check) return null;

      // Combines check.Error with the strength-check errors through cons and drops null entries.
      var errors = check.Error.cons(check.StrengthCheck?.Errors ?? Enumerable.Empty<string>())
                        .Where(e => e != null)
                        .ToList();

      // Returns null rather than an empty string when nothing remains.
      return errors.Any() ? string.Join(Environment.NewLine, errors) : null;
    }

    static IEnumerable<CheckResult> Checks(DesignPile pile) {
      // A null anywhere along the Check, StrengthCheck and Checks chain gives an empty sequence,
      // so SelectMany and StrengthTable never see null.
      return pile?.Check?.StrengthCheck?.Checks ?? Enumerable.Empty<CheckResult>();
    }
  }
}

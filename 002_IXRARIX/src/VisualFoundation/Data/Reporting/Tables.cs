/*
 * Builds report tables for a foundation model and assembles them into a full system report. The
 * pier, slab and vertex tables each declare their columns in the constructor and then write one
 * row per element, placing cells by a running index that follows the column order. Each table's
 * GenerateTable can run with testOnly to ask only whether rows would exist, and
 * IsAvailableForProject checks whether the project has anything for the table to list. FullReport
 * starts with three summary tables and adds the requested groups in a fixed order. Its candidates
 * come from TableFactory.Instance, limited to the types in mTables, and a type the report already
 * holds is never added twice.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.Data.TwoD;
using IXRARIX.VisualFoundation.Data.Structure;
using Ab3d.Meshes;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
   internal class PierTable : BaseReportTable
   {
      public const string TitleString = "Piers";

      public PierTable()
         : base(TitleString, TableGroup.Model, true)
      {
         // Columns are registered in the same order as the cells written in GenerateTable, so
         // these twelve columns match the twelve AddCell calls, index 0 through 11.
         AddTableColumn("Name", true, false);
         AddTableColumn("Location", true, false);
         AddTableColumn("Shape", true, false);
         AddTableColumn("Length", ETUnit.LENGTH_LARGE_UNIT, true, false);
         AddTableColumn("Dimension X", ETUnit.LENGTH_SMALL_UNIT, true, false);
         AddTableColumn("Dimension Y", ETUnit.LENGTH_SMALL_UNIT, true, false);
         AddTableColumn("Radius", ETUnit.LENGTH_SMALL_UNIT, true, false);
         AddTableColumn("Theta", ETUnit.ANGLE_UNIT, true, false);
         AddTableColumn("Material", true, false);
         AddTableColumn("Self Weight", true, false);
         AddTableColumn("Weight", ETUnit.FORCE_UNIT, true, false);
         AddTableColumn("Mesh Refinement", true, false);
         ResetTableDefaults();
      }

      public override string Description
      {
         get { return "Displays one row per pier element, with input information."; }
      }

      /// <summary>
      /// Returns a new table with its constructor's default columns rather than a copy of this
      /// instance's state.
      /// </summary>
      public override ReportTable CloneDefault()
      {
         return new PierTable();
      }

      /// <summary>
      /// FullReport's design filters compare DataType, and this table reports Pier.
      /// </summary>
      public override Type DataType
      {
         get { return typeof(Pier); }
      }

      /// <summary>
      /// Walks report.Columns as the pier collection. An empty collection writes no rows and
      /// returns false, which signals that the table has no content.
      /// </summary>
      protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
      {
         var hasRows = false;
         foreach (var c in report.Columns)
         {
            // In test mode the first element is enough to answer true, and no row is added.
            if (testOnly)
               return true;

            // The row is created with the element passed in, so each row is tied to its pier.
            var row = AddRow(c);

            // The index j is incremented after each cell, so each cell lands in the next column in
            // declaration order.
            var j = 0;
            row.AddCell(j++, c.Name);
            row.AddCell(j++, c.PrintXY());
            row.AddCell(j++, c.Shape.Name());
            row.AddCell(j++, c.Length);

            var width = c.Width;
            var height = c.Height;
            var radius = c.Radius;
            // A pier shows only the dimensions that fit its shape, and the others are set to NaN.
            // A circle or octagon keeps only Radius. A rectangle keeps only Dimension X. Any other
            // shape keeps Dimension X and Dimension Y but drops Radius.
            if ((c.Shape == PierShape.Circle) || ((c.Shape == PierShape.Octagon)))
            {
               width = double.NaN;
               height = double.NaN;
            }
            else if (c.Shape == PierShape.Rectangle)
            {
               radius = double.NaN;
               height = double.NaN;
            }
            else
               radius = double.NaN;

            row.AddCell(j++, width);
            row.AddCell(j++, height);
            row.AddCell(j++, radius);
            row.AddCell(j++, c.Theta);
            row.AddCell(j++, c.Material.ShortName);
            row.AddCell(j++, c.NeedSelfWeight ? "Yes" : "No");
            row.AddCell(j++, c.Weight);
            // A pier with no refinement shows "-NA-" instead of a refinement report.
            row.AddCell(j++, (c.Refinement == null) ? "-NA-" : c.Refinement.Report());
            hasRows = true;
         }

         return hasRows;
      }

      public override bool IsAvailableForProject(IReadOnlyProject project)
      {
         // The table is offered only when the project has at least one pier.
         return project.Piers.Any();
      }
   }

   internal class AreaTable : BaseReportTable
   {
      public const string TitleString = "Slabs";

      public AreaTable()
         : base(TitleString, TableGroup.Model, true)
      {
         AddTableColumn("Name", true, false);
         AddTableColumn("Gross Area", ETUnit.AREA_LARGE_UNIT, true, false);
         AddTableColumn("Centroid", false, false);
         AddTableColumn("Vertices", false, false);
         AddTableColumn("Hole?", true, false);
         AddTableColumn("Thickness", ETUnit.LENGTH_SMALL_UNIT, true, false);
         AddTableColumn("Self Weight", true, false);
         AddTableColumn("Material", true, false);
         AddTableColumn("Subgrade", ETUnit.DENSITY_UNIT, true, false);
         AddTableColumn("Reinforcement", false, false);
         ResetTableDefaults();
      }

      public override string Description
      {
         get { return "Displays one slab boundary, with input information."; }
      }

      public override ReportTable CloneDefault()
      {
         return new AreaTable();
      }

      public override Type DataType
      {
         get { return typeof(Area); }
      }

      /// <summary>
      /// Follows the same pattern as the pier table: test mode returns on the first area, and a
      /// report with no areas returns false.
      /// </summary>
      protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
      {
         var hasRows = false;
         foreach (var a in report.Areas)
         {
            if (testOnly)
               return true;
            var row = AddRow(a);

            var j = 0;
            row.AddCell(j++, a.Name);
            row.AddCell(j++, a.NetArea);
            row.AddCell(j++, a.Centroid.Print());
            row.AddCell(j++, a.Vertices.Count().ToString());
            row.AddCell(j++, a.IsHole ? "Yes" : "No");

            // A hole still fills the five remaining columns, so every row has ten cells. Thickness
            // and Subgrade get NaN, and the three text columns get "N.A.".
            if (a.IsHole)
            {
               row.AddCell(j++, double.NaN);
               row.AddCell(j++, "N.A.");
               row.AddCell(j++, "N.A.");
               row.AddCell(j++, double.NaN);
               row.AddCell(j++, "N.A.");
            }
            else
            {
               row.AddCell(j++, a.Mesh.Thickness);
               row.AddCell(j++, a.Mesh.IncludeSelfWeight ? "Yes" : "No");
               // The material cell comes from report.Concrete, so every slab row shows the same
               // material.
               row.AddCell(j++, report.Concrete.ShortName);
               row.AddCell(j++, a.SubgradeModulus);
               row.AddCell(j++, a.SlabReinforcement.ReportReinforcement());
            }

            hasRows = true;
         }

         return hasRows;
      }

      public override bool IsAvailableForProject(IReadOnlyProject project)
      {
         return project.Areas.Any();
      }
   }

   internal class VertexTable : BaseReportTable
   {
      public const string TitleString = "Vertices";

      public VertexTable()
         : base(TitleString, TableGroup.Model, true)
      {
         AddTableColumn("Name", true, false);
         AddTableColumn("X", ETUnit.LENGTH_LARGE_UNIT, true, false);
         AddTableColumn("Y", ETUnit.LENGTH_LARGE_UNIT, true, false);

         ResetTableDefaults();
      }

      public override string Description
      {
         get { return "Displays one vertex per row, with input information."; }
      }

      public override ReportTable CloneDefault()
      {
         return new VertexTable();
      }

      public override Type DataType
      {
         get { return typeof(Vertex); }
      }

      protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
      {
         var hasRows = false;
         // Writes one row per vertex with its name and its X and Y coordinates. As in the other
         // tables, test mode stops at the first vertex.
         foreach (var v in report.Vertices)
         {
            if (testOnly)
               return true;
            var row = AddRow(v);

            var j = 0;
            row.AddCell(j++, v.Name);
            row.AddCell(j++, v.X);
            row.AddCell(j++, v.Y);
            hasRows = true;
         }

         return hasRows;
      }

      public override bool IsAvailableForProject(IReadOnlyProject project)
      {
         return project.Vertices.Any();
      }
   }

   public class FullReport : TextReport
   {
      /// <summary>
      /// Acts as an allow-list: CanAddTable rejects any factory table whose type is not listed
      /// here, whatever group it belongs to. The order within the report comes from the
      /// constructor's group order and the factory's table order, not from the order of this array.
      /// </summary>
      private static readonly Type[] mTables = 
      {
         typeof(TableOfContentsTable), typeof(ProjectSettingsTable), typeof(WarningsTable), typeof(ServiceCaseTable),
         typeof(FactoredCombinationTable),

         typeof(ModelSummaryTable), typeof(VertexTable), typeof(AreaTable), typeof(GradeBeamTable), typeof(WallTable),
         typeof(CompoundWallTable), typeof(PierTable), typeof(PileTable),

         typeof(UniformAreaLoadTable), typeof(LinearAreaLoadTable), typeof(GradeBeamLoadTable), typeof(WallLoadTable),
         typeof(CompoundWallLoadTable), typeof(PierLoadTable),

         typeof(ResultCaseTable), typeof(AnalysisLogTable), typeof(StaticsCheckTable), typeof(PlateBearingPressuresSummaryTable),
         typeof(PlateBearingPressuresTable), typeof(PlateGlobalForcesTable), typeof(GradeBeamForcesTable),
         typeof(GradeBeamDisplacementsTable), typeof(PierResultTable), typeof(PileResultTable),

         typeof(SlidingStabilityTable), typeof(UpliftStabilityTable), typeof(OverturningStabilityTable),

         typeof(DesignSummaryTable), typeof(DesignSettingsTable), typeof(PlateDesignErrors),
         typeof(SlabTopXFlexureDesignTable), typeof(SlabTopYFlexureDesignTable), typeof(SlabBottomXFlexureDesignTable),
         typeof(SlabBottomYFlexureDesignTable), typeof(SlabSingleXFlexureDesignTable), typeof(SlabSingleYFlexureDesignTable),
         typeof(AreaFlexureDesignTable), typeof(ColumnLineFlexureDesignTable),
         typeof(SlabShearDesignTable), typeof(PunchingShearDesignTable), typeof(BearingDesignTable), typeof(BearingDesignBySlabTable),
         typeof(BeamDesignSummaryTable), typeof(BeamLimitStateSummaryTable), typeof(BeamDesignParametersTable),
         typeof(BeamFlexureDesignTable), typeof(BeamShearDesignTable), typeof(BeamTorsionStrengthTable), typeof(BeamMinSteelTable),
         typeof(BeamTransverseMinSteelAreaTable), typeof(BeamTransverseMinSteelSpacingTable),
         typeof(PierDesignSummaryTable), typeof(PierDesignTable), typeof(PileDesignSummaryTable), typeof(PileDesignTable),
         typeof(PierAndPileInteraction)
      };

      /// <summary>
      /// The report order is fixed: the summary tables, then the project plot, then the Project,
      /// Model, Loads, Design and Results groups, each added only if it appears in groups.
      /// </summary>
      public FullReport(IReadOnlyProject project, IDictionary<Type, IEnumerable<BitmapSource>> images,  IEnumerable<TableGroup> groups)
         : base(project, ReportStatus.SystemReport)
      {
         AddSummaryTables();

         // The plot is added only when the caller supplies images and asks for the Graphic group.
         if ((images.Count > 0) && groups.Contains(TableGroup.Graphic))
            AddProjectImage(images);

         if (groups.Contains(TableGroup.Project))
            AddByGroup(project, r => r.Group == TableGroup.Project);

         if (groups.Contains(TableGroup.Model))
            AddByGroup(project, r => r.Group == TableGroup.Model);

         if (groups.Contains(TableGroup.Loads))
            AddByGroup(project, r => r.Group == TableGroup.Loads);

         if (groups.Contains(TableGroup.Design))
         {
            // Only tables whose data type is IReadOnlyReport are added here; the rest of the Design
            // group is added by AddDesignTables, so the two calls together cover the whole group.
            AddByGroup(project, r => r.Group == TableGroup.Design && r.DataType == typeof(IReadOnlyReport));
            // Runs after the AddByGroup call above, so tables that call has already added are
            // skipped as duplicates.
            AddDesignTables(project, images);
         }

         if (groups.Contains(TableGroup.Results))
            AddByGroup(project, r => r.Group == TableGroup.Results);
      }

      private void AddSummaryTables()
      {
          // These three tables go in first at one-third width. When the Model or Design group is
          // added later, ModelSummaryTable and DesignSummaryTable are not added again, because
          // AddToReport skips types the report already holds.
          AddTable(new ProjectSettingsTable(), -1).WidthType = TableWidthType.Third;
          AddTable(new ModelSummaryTable(), -1).WidthType = TableWidthType.Third;
          AddTable(new DesignSummaryTable(), -1).WidthType = TableWidthType.Third;
      }

      private void AddProjectImage(IDictionary<Type, IEnumerable<BitmapSource>> images)
      {
         // The whole-project image is stored under the FullReport type, and only the first bitmap
         // of that entry is used.
         var bitmaps = GetImages(images, typeof(FullReport));
         if (bitmaps != null)
         {
            var t = new GraphicTable("Entire Project Plot", bitmaps.First(), TableWidthType.Full);
            AddTable(t);
         }
      }

      /// <summary>
      /// Each call adds one batch, so the first table of each group starts on a new page.
      /// </summary>
      private void AddByGroup(IReadOnlyProject project, Func<IReportTable, bool> filter)
      {
         AddToReport(GetTables(project, filter));
      }

      private void AddDesignTables(IReadOnlyProject project, IDictionary<Type, IEnumerable<BitmapSource>> images)
      {
         // Design tables are split three ways: those with images, those whose data type is
         // IReadOnlyReport, and the rest. A table that has images and is also an IReadOnlyReport falls in
         // both of the first two sets, and Except removes it from the rest.
         var designResults = GetTables(project, r => r.Group == TableGroup.Design);

         // These Where and Except queries are deferred. Each enumeration re-runs the factory
         // query, including IsAvailableForProject.
         var designImages = designResults.Where(t => images.ContainsKey(t.GetType()));
         var designSettings = designResults.Where(t => t.DataType == typeof(IReadOnlyReport));
         var designOthers = designResults.Except(designImages.Concat(designSettings));

         // A new DesignSettingsTable is placed at the front of the remaining tables, and it is
         // dropped if the report already holds one. For example, if that type was added by the
         // preceding group call, designOthers' first table gets the page break instead.
         AddToReport(new DesignSettingsTable().SequenceOne().Concat(designOthers));
         // Each table that has images is added, followed by its graphics, and runs through the
         // single-table batch path.
         AddToReport(designImages, images);
      }

      /// <summary>
      /// Only the first table actually added gets PageBreakBefore. If the leading tables are
      /// skipped as duplicates, first stays true until one is added.
      /// </summary>
      private void AddToReport(IEnumerable<BaseReportTable> toAdd)
      {
         var first = true;
         foreach (var t in toAdd)
         {
            // A table the report already holds, such as a summary table, is not added again.
            if (IncludedTables.Any(i => i.GetType() == t.GetType()))
               continue;
            AddTable(t).PageBreakBefore = first;
            first = false;
         }
      }

      private void AddToReport(IEnumerable<BaseReportTable> toAdd, IDictionary<Type, IEnumerable<BitmapSource>> images)
      {
         foreach (var t in toAdd)
         {
            // Wrapping the table in a one-item sequence makes it its own batch, so every design
            // table with images starts on a new page.
            AddToReport(t.SequenceOne());

            // GetImages does not return null here, because designImages holds only types that are
            // keys in images.
            foreach (var b in GetImages(images, t.GetType()))
            {
               var bitmap = new GraphicTable("Graphic: " + t.Title, b, TableWidthType.Full);
               AddTable(bitmap);
            }
         }
      }

      private static IEnumerable<BaseReportTable> GetTables(IReadOnlyProject project, Func<IReportTable, bool> filter)
      {
         // The factory tables are filtered by the caller's predicate and narrowed to
         // BaseReportTable. Each one must also pass CanAddTable, which needs both the allow-list
         // and project availability.
         return TableFactory.Instance.Tables.Where(filter).OfType<BaseReportTable>().Where(t =>CanAddTable(project, t));
      }

      private static bool CanAddTable(IReadOnlyProject project, BaseReportTable t)
      {
         return mTables.Contains(t.GetType()) && t.IsAvailableForProject(project);
      }

      private static IEnumerable<BitmapSource> GetImages(IDictionary<Type, IEnumerable<BitmapSource>> images, Type t)
      {
         // Returns null when no images are stored for the type, so callers either check the result
         // or pre-filter by ContainsKey.
         if (!images.ContainsKey(t))
            return null;
         return images[t];
      }
  }

   public class TableOfContentsTable : BaseReportTable
   {
      public TableOfContentsTable()
         : base("Table of Contents", TableGroup.Project, false)
      {
         AddTableColumn("Table of Contents", true, false);
         ResetTableDefaults();
         ShowColumnHeaders = false;
      }

      public override string Description { get { return "Provides a list of the tables currently in the report."; } }

      public override ReportTable CloneDefault()
      {
			return new TableOfContentsTable();
      }

      public override System.Type DataType { get { return typeof(string); } }

      protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
      {
         // Always reports content in test mode, so the table of contents counts as non-empty even
         // before it lists anything.
         if (testOnly)
            return true;

         var text = new System.Text.StringBuilder();
         // Lists the tables the report holds when this runs. Each title is indented by five
         // spaces.
         foreach (var table in report.IncludedTables)
         {
            // The table of contents leaves itself out, by reference comparison.
            if (table != this as IReportTable)
               text.AppendLine("     " + table.Title);
         }
         // If no other table is included, the single line reads "None".
         if (text.Length == 0)
            text.AppendLine("     None");

         // The whole list goes into one cell of one row that has no associated element.
         AddRow(null).AddCell(0, text.ToString());
         return true;
      }

      public override bool IsAvailableForProject(IReadOnlyProject project)
      {
         return true;
      }
   }

   public class WarningsTable : BaseReportTable
   {
      public const string TitleString = "Warnings/Errors";

      public WarningsTable()
         : base("Warnings/Errors", TableGroup.Project, false)
      {
         AddTableColumn(TitleString, true, false);
         ResetTableDefaults();
         ShowColumnHeaders = false;
      }

      public override string Description { get { return "Displays a list of warning information."; } }

      public override ReportTable CloneDefault()
      {
			return new WarningsTable();
		}

      public override System.Type DataType { get { return typeof(string); } }

      protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
      {
         var hasRows = false;
         // Without a project, the table writes nothing and returns false, including in test mode.
         if (report.Project != null)
         {
            var project = report.Project;
            var errors = new List<string>();
            var warnings = new List<string>();
            // The return value is ignored here, and the error and warning lists decide whether
            // there is content.
            project.IsModelFreeFromProblems(errors, warnings);

            // In test mode the answer is true only when at least one error or warning was
            // collected.
            if (((errors.Count > 0) || (warnings.Count > 0)) && testOnly)
               return true;
            if (testOnly)
               return false;

            var row = AddRow(null);
            var j = 0;
            // All messages go into one cell, with errors listed before warnings and each message
            // on its own line.
            var msgText = "Check Information:\n";
            foreach (var e in errors)
               msgText += "Error: " + e + "\n";
            foreach (var w in warnings)
               msgText += "Warning: " + w + "\n";

            row.AddCell(j++, msgText);
            hasRows = true;
         }
         return hasRows;
      }

      public override bool IsAvailableForProject(IReadOnlyProject project)
      {
         var errors = new List<string>();
         var warnings = new List<string>();
         // Availability follows the method's return value rather than the list counts. For
         // example, if it returns false, the table is offered.
         return !project.IsModelFreeFromProblems(errors, warnings);
      }
   }
}

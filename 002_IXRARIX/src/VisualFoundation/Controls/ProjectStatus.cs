using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Pipeline;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// The Project Status window: how each step of the background work went, the stability
    /// checks and the statics of each result case. An item with report tables opens them in a new
    /// report when clicked.
    /// </summary>
    public class ProjectStatus : UserControl
    {
        /// <summary>
        /// A result case whose applied loads and reactions differ by more than this share fails
        /// its statics check.
        /// </summary>
        private const double cStaticsTolerance = 0.05;

        private readonly StackPanel mPanel = new StackPanel { Margin = new Thickness(4) };
        private List<StatusItem> mItems = new List<StatusItem>();

        public ProjectStatus()
        {
            Content = new ScrollViewer { Content = mPanel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            Show();
        }

        internal IReadOnlyList<StatusItem> Items => mItems;

        public void OnChange(Change change) => Show();

        private void Show()
        {
            // The list is replaced rather than edited, so anyone holding an earlier Items list
            // keeps the old lines. A closed project shows nothing.
            mItems = VF.Controller.IsProjectOpen ? MakeItems(VF.Controller.Project).ToList() : new List<StatusItem>();
            mPanel.Children.Clear();
            foreach (var item in mItems)
                mPanel.Children.Add(Line(item));
        }

        private static IEnumerable<StatusItem> MakeItems(IReadOnlyProject project)
        {
            // Each section starts with its separator line. The background work steps come first,
            // then the analysis and statics lines.
            yield return GenericItem.Seperator;
            foreach (var item in Stage("Meshing", project.MeshingInfo)
                .Concat(Stage("Member meshing", project.MemberMeshInfo))
                .Concat(Stage("Slab load generation", project.LoadGenerationInfo))
                .Concat(Stage("Stability checks", project.StabilityInfo)))
                yield return item;
            // Stability results are listed after the "Stability checks" step lines and before the
            // design step.
            foreach (var stability in project.Stability)
                yield return new StabilityItem(stability);
            foreach (var item in Stage("Design", project.DesignInfo))
                yield return item;

            yield return AnalysisItem.Seperator;
            var analysis = project.AnalysisInfo;
            if (analysis != null)
                yield return new AnalysisItem(Kind(analysis), "Analysis " + State(analysis), null, analysis.ErrorMessage, null);
            // Results without a statics check get no line.
            foreach (var result in project.Results.Where(r => r.StaticsCheck != null))
            {
                // The worst of all degrees of freedom decides the line. The value is treated as a
                // fraction: 0.032 prints as "3.2%" and is Okay, while 0.07 prints as "7.0%" and is
                // a Warning.
                double error = DegreesOfFreedom.DOFs.Max(dof => result.StaticsCheck.PercentError(dof));
                yield return new AnalysisItem(error > cStaticsTolerance ? StatusType.Warning : StatusType.Okay,
                    $"Statics of {result.FullName}: {error:P1} largest difference", null, "Applied loads against reactions", null);
            }
        }

        /// <summary>
        /// The outcome of one step of the background work and its warnings; nothing while the
        /// step has not run.
        /// </summary>
        private static IEnumerable<StatusItem> Stage(string name, TaskInfo info)
        {
            if (info == null)
                yield break;
            yield return new GenericItem(Kind(info), name + " " + State(info), null, info.ErrorMessage, null);
            foreach (var warning in info.Warnings)
                yield return new GenericItem(StatusType.Warning, warning, null, null, null);
        }

        /// <summary>
        /// An error outranks the status. Anything neither failed nor completed, such as cancelled
        /// or still running, shows as a warning.
        /// </summary>
        private static StatusType Kind(TaskInfo info)
            => info.HasError || info.Status == TaskStatus.Error ? StatusType.Failure
             : info.Status == TaskStatus.Completed ? StatusType.Okay : StatusType.Warning;

        /// <summary>
        /// Follows the same precedence as Kind, so the icon and the word agree. Keep the two in
        /// step.
        /// </summary>
        private static string State(TaskInfo info)
            => info.HasError || info.Status == TaskStatus.Error ? "failed"
             : info.Status == TaskStatus.Completed ? "done"
             : info.Status == TaskStatus.Cancelled ? "cancelled" : "not finished";

        private static UIElement Line(StatusItem item)
        {
            var line = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 1, 0, 1), Cursor = item.Cursor, ToolTip = item.ToolTip };
            if (item.ImageName != null)
                line.Children.Add(new Image { Source = new BitmapImage(new Uri(item.ImageName)), Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) });
            line.Children.Add(new TextBlock
            {
                Text = item.StatusText,
                FontWeight = item.FontWeight,
                Foreground = item.StatusColor,
                TextDecorations = item.Decorations,
                Margin = item.StatusType == StatusType.Seperator ? new Thickness(0, 6, 0, 2) : new Thickness(0),
            });
            // Only lines with tables react to a click.
            if (item.Tables.Any())
                line.MouseLeftButtonUp += (s, e) => OpenTables(item);
            return line;
        }

        private static void OpenTables(StatusItem item)
        {
            // Tables are added to the active report, and only after a new report was created; if
            // creation fails, nothing is added.
            if (VF.Controller.IsProjectOpen && VF.Controller.CreateReport(new TextReport(VF.Controller.Project)))
                foreach (var table in item.Tables)
                    VF.Controller.ActiveReportAddTable(table);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Units;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.UI.Controls;

namespace IXRARIX.UI.Dialogs.Shapes
{
    /// <summary>
    /// Chooses a parametric section and its dimensions.
    /// </summary>
    public class ParametricDialog : Window
    {
        /// <summary>
        /// A kind of parametric shape: its name, its dimensions, and how it is made from them.
        /// </summary>
        private sealed class Kind
        {
            public Kind(string name, string[] dimensions, Func<double[], BaseParametricShape> make)
            {
                Name = name;
                Dimensions = dimensions;
                Make = make;
            }

            public string Name { get; }
            public string[] Dimensions { get; }
            public Func<double[], BaseParametricShape> Make { get; }
        }

        /// <summary>
        /// Each Make reads its dimensions by position, so every Dimensions array must list them in
        /// its constructor's argument order.
        /// </summary>
        private static readonly Kind[] sKinds =
        {
            new Kind("Circle", new[] { "Diameter" }, d => new CircleShape(d[0])),
            new Kind("Pipe", new[] { "Outer Diameter", "Inner Diameter" }, d => new PipeShape(d[0], d[1])),
            new Kind("Rectangle", new[] { "Depth", "Width" }, d => new RectangleShape(d[0], d[1])),
            new Kind("Rectangular Tube", new[] { "Depth", "Width", "Thickness" }, d => new RectangularTubeShape(d[0], d[1], d[2])),
            new Kind("Regular Polygon", new[] { "Sides", "Depth" }, d => new RegularPolygonShape((int)Math.Round(d[0]), d[1])),
            new Kind("I-Shape", new[] { "Depth", "Width", "Flange Thickness", "Web Thickness" }, d => new IShape(d[0], d[1], d[2], d[3])),
        };

        private readonly ComboBox mKinds = new ComboBox { Width = 180 };
        private readonly StackPanel mDimensions = new StackPanel();
        private readonly List<UnitTextBox> mBoxes = new List<UnitTextBox>();
        private BaseParametricShape mResult;

        private ParametricDialog(BaseParametricShape current)
        {
            foreach (var kind in sKinds)
                mKinds.Items.Add(kind.Name);
            // The current shape's kind is found by name. No shape or no match gives -1, and the
            // first kind is shown with empty boxes.
            var start = Array.FindIndex(sKinds, k => k.Name == current?.Name);
            // The handler is attached before SelectedIndex is set, so setting it builds the boxes,
            // which the current values then fill. Any later change of kind clears the values.
            mKinds.SelectionChanged += (s, e) => ShowDimensions(null);
            mKinds.SelectedIndex = Math.Max(0, start);
            if (start >= 0)
                ShowDimensions(current.Parameters);
            var body = new StackPanel { MinWidth = 320 };
            body.Children.Add(mKinds);
            body.Children.Add(mDimensions);
            DialogLayout.Setup(this, Application.Current?.MainWindow, "Parametric Section", body, Accept);
        }

        private Kind Chosen => sKinds[mKinds.SelectedIndex];

        private void ShowDimensions(IReadOnlyList<double> values)
        {
            mDimensions.Children.Clear();
            mBoxes.Clear();
            for (int i = 0; i < Chosen.Dimensions.Length; i++)
            {
                var box = new UnitTextBox { Width = 120 };
                // Only the "Sides" dimension is a count and takes no unit; every other dimension
                // is a small length.
                bool count = Chosen.Dimensions[i] == "Sides";
                box.SetUnitTypeAndRange(count ? ETUnit.UNITLESS_UNIT : ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
                if (values != null)
                    box.TextValue = Unit.show(count ? ETUnit.UNITLESS_UNIT : ETUnit.LENGTH_SMALL_UNIT, values[i], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
                var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 6, 0, 0) };
                row.Children.Add(new TextBlock { Text = Chosen.Dimensions[i] + ":", Width = 120, VerticalAlignment = VerticalAlignment.Center });
                row.Children.Add(box);
                mDimensions.Children.Add(row);
                mBoxes.Add(box);
            }
        }

        private bool Accept()
        {
            var values = mBoxes.Select(b => b.Value).ToArray();
            // Zero or a negative dimension keeps the dialog open; mResult stays unset until every
            // value passes.
            if (values.Any(v => v <= 0))
            {
                MessageBox.Show(this, "Every dimension must be positive.", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            mResult = Chosen.Make(values);
            return true;
        }

        /// <summary>
        /// The section the user made; null when cancelled.
        /// </summary>
        public static BaseParametricShape ShowShapeDialog(BaseParametricShape current)
        {
            var dialog = new ParametricDialog(current);
            // mResult is set only by a successful Accept.
            return dialog.ShowDialog() == true ? dialog.mResult : null;
        }
    }
}

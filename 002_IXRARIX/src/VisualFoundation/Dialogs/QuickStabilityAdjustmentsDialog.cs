/*
 * Shows the current footing size and the latest stability results. It lets the user grow or shrink
 * every area's thickness, or a single area's width, height or plan area, in steps read from
 * unit-aware input boxes. Each button builds modified copies of areas or vertices and hands them
 * to VF.Controller, which owns the project; the dialog keeps no model state of its own. UpdateText
 * reads the project back into the labels and images. It runs from the constructor and from
 * HandleChangeEvent, never from the buttons. Overturning, uplift and sliding are each reported
 * from the worst check of the first StabilityResult found in the project.
 */
namespace IXRARIX.VisualFoundation.Dialogs
{
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data;
    using IXRARIX.Data.Management;
    using IXRARIX.VisualFoundation.Data.Structure;
    using IXRARIX.VisualFoundation.Management;
    using System;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Interaction logic for QuickStabilityAdjustments.xaml
    /// </summary>
    public partial class QuickStabilityAdjustmentsDialog : Window
    {
        public QuickStabilityAdjustmentsDialog(Window owner)
        {
            Owner = owner;
            // InitializeComponent must come before any use of the named controls below, including
            // the image setters and UpdateText.
            InitializeComponent();

            DataContext = this;
            // Every step box is limited to positive values, so the direction of a change comes
            // only from whether the plus or the minus handler negates the value. The text values
            // give the starting steps, written with their units.
            mIncrementThicknessBy.SetUnitTypeAndRange(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
            mIncrementThicknessBy.TextValue = @"1 in";
            mIncrementAreaBy.SetUnitTypeAndRange(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE);
            mIncrementAreaBy.TextValue = @"1 ft^2";
            mIncrementWidthBy.SetUnitTypeAndRange(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
            mIncrementWidthBy.TextValue = @"1 ft";
            mIncrementHeightBy.SetUnitTypeAndRange(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
            mIncrementHeightBy.TextValue = @"1 ft";

            // All three checks start with the passing image. UpdateText, called next, replaces
            // each image according to the stored results.
            OverturningImageName = @"pack://application:,,,/Resources/CheckOK.png";
            SlidingImageName = @"pack://application:,,,/Resources/CheckOK.png";
            UpliftImageName = @"pack://application:,,,/Resources/CheckOK.png";

            UpdateText();
        }

        private void mOKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void mPlusThickness_Click(object sender, RoutedEventArgs e)
        {
            IncreaseThickness(mIncrementThicknessBy.Value);
        }

        private void mMinusThickness_Click(object sender, RoutedEventArgs e)
        {
            IncreaseThickness(-mIncrementThicknessBy.Value);
        }

        /// <summary>
        /// Applies one thickness step to every area, not just one, so it also works for multi-area
        /// foundations where the dimension buttons refuse. Each area is copied and the copy's mesh
        /// thickness is shifted. The original/copy pairs are then sent as one set through
        /// ModifyAreas; for example, 12 in with a 1 in step becomes 13 in or 11 in. Selection is
        /// cleared afterwards.
        /// </summary>
        private static void IncreaseThickness(double increment)
        {
            var areaModSet = new ModificationSet<Area>();

            foreach (var area in VF.Controller.Project.Areas)
            {
                var modifiedArea = new Area(area);
                modifiedArea.Mesh.Thickness += increment;
                var pair = new ModificationPair<Area>(area, modifiedArea);
                areaModSet.Add(pair);
            }

            VF.Controller.ModifyAreas(areaModSet);
            VF.Controller.UnselectAll();
        }

        private void mPlusArea_Click(object sender, RoutedEventArgs e)
        {
            // Turns the area step into a change of side length by treating the first area as a
            // square whose side is sqrt(NetArea). For NetArea 100 ft^2 and a 21 ft^2 step,
            // sqrt(121) - sqrt(100) = 1 ft is added to both width and height.
            var area = VF.Controller.Project.Areas.FirstOrDefault();
            var originalWidth = Math.Sqrt(area?.NetArea ?? 0);
            var newWidth = Math.Sqrt((area?.NetArea ?? 0) + mIncrementAreaBy.Value);
            IncreaseDimensions(newWidth - originalWidth, newWidth - originalWidth);
        }

        private void mMinusArea_Click(object sender, RoutedEventArgs e)
        {
            // Here the step is subtracted instead: 100 ft^2 less 21 gives sqrt(79) ≈ 8.89, so both
            // dimensions shrink by about 1.11 ft.
            var area = VF.Controller.Project.Areas.FirstOrDefault();
            var originalWidth = Math.Sqrt(area?.NetArea ?? 0);
            var newWidth = Math.Sqrt((area?.NetArea ?? 0) - mIncrementAreaBy.Value);
            // A step larger than the net area makes the square root NaN, and the click is ignored.
            // With no areas at all the call goes ahead, and IncreaseDimensions rejects it because
            // the area count is not one.
            if (area != null && double.IsNaN(newWidth))
            {
                return;
            }
            IncreaseDimensions(newWidth - originalWidth, newWidth - originalWidth);
        }

        /// <summary>
        /// Width and height steps change one axis only; the increment for the other axis is zero.
        /// </summary>
        private void mPlusWidth_Click(object sender, RoutedEventArgs e)
        {
            IncreaseDimensions(mIncrementWidthBy.Value, 0);
        }

        private void mMinusWidth_Click(object sender, RoutedEventArgs e)
        {
            IncreaseDimensions(-mIncrementWidthBy.Value, 0);
        }

        private void mPlusHeight_Click(object sender, RoutedEventArgs e)
        {
            IncreaseDimensions(0, mIncrementHeightBy.Value);
        }

        private void mMinusHeight_Click(object sender, RoutedEventArgs e)
        {
            IncreaseDimensions(0, -mIncrementHeightBy.Value);
        }

        /// <summary>
        /// Resizes the project's only area about its middle. Increments are measured on the whole
        /// span, so each side moves by half. Circles and equal-sided polygons take only the width
        /// increment and ignore height. Rectangles change Width and Height directly, and
        /// vertex-list areas are reshaped one vertex at a time.
        /// </summary>
        private static void IncreaseDimensions(double widthIncrement, double heightIncrement)
        {
            // Anything other than exactly one area, including none, is refused with a warning and
            // nothing changes.
            if (VF.Controller.Project.Areas.Count != 1)
            {
                MessageBox.Show(@"Only single boundary foundations can be modified in this way,", 
                                @"VisualFoundation", 
                                MessageBoxButton.OK, 
                                MessageBoxImage.Warning);
                return;
            }

            var area = VF.Controller.Project.Areas.ElementAt(0);
            Area modifiedArea = null;
            switch (area.Type)
            {
                case Area.AreaType.Circle:
                case Area.AreaType.EqualSidedPolygon:
                {
                    modifiedArea = new Area(area);
                    // Radius grows by half the increment so the diameter grows by the full step: a
                    // 1 ft step turns a 10 ft diameter into 11 ft.
                    modifiedArea.Radius += widthIncrement / 2;
                }
                    break;
                case Area.AreaType.Rectangle:
                {
                    modifiedArea = new Area(area);
                    modifiedArea.Width += widthIncrement;
                    modifiedArea.Height += heightIncrement;
                }
                    break;
                case Area.AreaType.CustomizedVertexList:
                {
                    // modifiedArea stays null in this branch, so the ModifyArea call at the end is
                    // skipped. The vertices are changed directly through the controller instead.
                    var centroid = area.Centroid;
                    int moved = 0;
                    foreach (var v in area.Vertices)
                    {
                        var newX = v.X;
                        var newY = v.Y;
                        // Each vertex moves away from the centroid on each axis, or toward it for
                        // a negative step. With centroid X = 5 and a 2 ft width step, a vertex at
                        // X = 0 goes to -1 and one at X = 10 goes to 11, so the span grows from 10
                        // to 12. A vertex lying exactly on the centroid's X or Y is not moved on
                        // that axis.
                        if (v.X < centroid.X)
                        {
                            newX -= widthIncrement / 2;
                        }
                        else if (v.X > centroid.X)
                        {
                            newX += widthIncrement / 2;
                        }

                        if (v.Y < centroid.Y)
                        {
                            newY -= heightIncrement / 2;
                        }
                        else if (v.Y > centroid.Y)
                        {
                            newY += heightIncrement / 2;
                        }

                        var updatedVertex = new Vertex(v)
                        {
                            X = newX,
                            Y = newY
                        };

                        // Each vertex goes to the controller on its own. At the first vertex it
                        // refuses, the vertices already moved are undone and the loop stops.
                        if (!VF.Controller.ModifyVertex(v, updatedVertex))
                        {
                            VF.Controller.Undo(moved);
                            MessageBox.Show(@"Sorry, we could not automatically resize your slab. Please manually change your slab boundaries as necessary.",
                                Controller<global::IXRARIX.VisualFoundation.Data.Project, global::IXRARIX.VisualFoundation.Data.Change>.ProductName,
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                            break;
                        }
                        moved++;
                    }
                }
                    break;
            }

            // Only the circle, polygon and rectangle branches set modifiedArea. Any other area
            // type falls through and leaves the project unchanged.
            if (modifiedArea != null)
            {
                VF.Controller.ModifyArea(area, modifiedArea);
                VF.Controller.UnselectAll();
            }
        }

        /// <summary>
        /// Rebuilds every label and check image from VF.Controller.Project each time it runs, so it
        /// only shows changes made by the buttons once it is called again.
        /// </summary>
        private void UpdateText()
        {
            // When thicknesses differ across the foundation, the label shows Varies instead of a
            // single value; the comparison uses DoubleUtility.Equals rather than ==.
            if (!DoubleUtility.Equals(VF.Controller.Project.Model.Foundation.MaximumThickness, VF.Controller.Project.Model.Foundation.MinimumThickness))
            {
                mFootingThickness.Text = @"Footing Thickness = Varies";
            }
            else
            {
                mFootingThickness.Text = @"Footing Thickness = " +
                                         Unit.show(ETUnit.LENGTH_SMALL_UNIT, VF.Controller.Project.Model.Foundation.MinimumThickness,
                                             ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            }

            mFootingArea.Text = @"Footing Area = " +
                                Unit.show(ETUnit.AREA_LARGE_UNIT, VF.Controller.Project.Model.Foundation.NetArea, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            var prefix = @"Footing Width X = ";
            // The width label becomes Diameter under the same single circle or polygon condition
            // for which IncreaseDimensions changes only the radius.
            if (VF.Controller.Project.Areas.Count == 1)
            {
                if (VF.Controller.Project.Areas.ElementAt(0).Type == Area.AreaType.Circle ||
                    VF.Controller.Project.Areas.ElementAt(0).Type == Area.AreaType.EqualSidedPolygon)
                {
                    prefix = @"Footing Diameter = ";
                }
            }
            mFootingWidth.Text = prefix + Unit.show(ETUnit.LENGTH_LARGE_UNIT, VF.Controller.Project.Model.Foundation.OutsideWidth, ETUnitFormat.NICE_UNIT, -1,
                                     ETShowUnit.SHOW_UNIT);

            // The height row and its controls are hidden for those shapes because the height step
            // would be ignored for them. They are shown again in every other case, so the row
            // follows the project each time UpdateText reruns.
            if (VF.Controller.Project.Areas.Count == 1 &&
                (VF.Controller.Project.Areas.ElementAt(0).Type == Area.AreaType.Circle ||
                 VF.Controller.Project.Areas.ElementAt(0).Type == Area.AreaType.EqualSidedPolygon))
            {
                mFootingHeight.Visibility = Visibility.Hidden;
                mIncrementHeightBy.Visibility = Visibility.Hidden;
                mPlusHeight.Visibility = Visibility.Hidden;
                mMinusHeight.Visibility = Visibility.Hidden;
                mHeightIncrementByText.Visibility = Visibility.Hidden;

            }
            else
            {
                mFootingHeight.Visibility = Visibility.Visible;
                mIncrementHeightBy.Visibility = Visibility.Visible;
                mPlusHeight.Visibility = Visibility.Visible;
                mMinusHeight.Visibility = Visibility.Visible;
                mHeightIncrementByText.Visibility = Visibility.Visible;

                mFootingHeight.Text = @"Footing Height Y = " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, VF.Controller.Project.Model.Foundation.OutsideHeight, ETUnitFormat.NICE_UNIT, -1,
                                      ETShowUnit.SHOW_UNIT);
            }



            // Overturning

            var latestResult = VF.Controller.Project.Stability.OfType<global::IXRARIX.VisualFoundation.Data.Stability.StabilityResult>().FirstOrDefault();
            // With no StabilityResult in the project, the model is reported as unstable and the
            // Empty checks are used. Each allowed factor of safety below then falls back to 1.0.
            var isStable = latestResult?.IsStable ?? false;

            var worstSliding = latestResult?.WorstSliding ?? global::IXRARIX.VisualFoundation.Data.Stability.SlidingCheck.Empty;
            var worstUplift = latestResult?.WorstUplift ?? global::IXRARIX.VisualFoundation.Data.Stability.UpliftCheck.Empty;
            var worstOverturning = latestResult?.WorstOverturning ?? global::IXRARIX.VisualFoundation.Data.Stability.OverturningCheck.Empty;

            if (isStable)
            {
                mCurrentStatusText.Text = @"Model is currently stable.";
                mCurrentStatusText.Foreground = System.Windows.Media.Brushes.Black;
            }
            else
            {
                mCurrentStatusText.Text = @"Model is currently unstable.";
                mCurrentStatusText.Foreground = System.Windows.Media.Brushes.Red;

            }
            var overturnFSAllowed = latestResult?.OverturningFSAllowed ?? 1.0;
            // A factor of safety over 100 is shown only as > 100. Otherwise the value is printed
            // with two decimals next to the allowed value, joined by >= or <.
            mOverturningFSText.Text = worstOverturning.FactorOfSafety > 100
                ? "Overturning factor of safety is > 100"
                : (worstOverturning.FactorOfSafety >= overturnFSAllowed
                    ? $"Overturning factor of safety = {worstOverturning.FactorOfSafety:F2} >= {overturnFSAllowed:F2}"
                    : $"Overturning factor of safety = {worstOverturning.FactorOfSafety:F2} < {overturnFSAllowed:F2}");

            // Unity is allowed divided by actual, so it stays at or below 1 when the check passes:
            // allowed 1.5 with actual 3.0 gives 0.5, while actual 1.2 gives 1.25.
            mOverturningUnity.Text = @"Unity = " + Nice(overturnFSAllowed) + @" / " + Nice(worstOverturning.FactorOfSafety) + @" = " +
                                     Nice(overturnFSAllowed / worstOverturning.FactorOfSafety);

            // The failing image is chosen when the factor is below the allowed value, the same
            // condition that produces the < form of the text.
            OverturningImageName = worstOverturning.FactorOfSafety < overturnFSAllowed ? @"pack://application:,,,/Resources/CheckFails.png" : @"pack://application:,,,/Resources/CheckOK.png";

            mOverturningMoment.Text = @"Overturning Moment = " + Unit.show(ETUnit.MOMENT_UNIT,
                                          worstOverturning.Applied, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

            mResistingMoment.Text = @"Resisting Moment = " + MomentResistanceText(worstOverturning.Resistance);

            mFootingSide.Text = @"Footing Side = " + worstOverturning.BoundaryVertex;

            mOverturningControlingLoadCombination.Text = @"Controlling LC = " + worstOverturning.EffectiveEquationName;

            // Uplift

            var upliftFSAllowed = latestResult?.UpliftFSAllowed ?? 1.0;
            mUpliftFSText.Text = worstUplift.FactorOfSafety > 100
                ? "Uplift factor of safety is > 100"
                : (worstUplift.FactorOfSafety >= upliftFSAllowed
                    ? $"Uplift factor of safety = {worstUplift.FactorOfSafety:F2} >= {upliftFSAllowed:F2}"
                    : $"Uplift factor of safety = {worstUplift.FactorOfSafety:F2} < {upliftFSAllowed:F2}");

            mUpliftUnity.Text = @"Unity = " + Nice(upliftFSAllowed) + @" / " + Nice(worstUplift.FactorOfSafety) + @" = " + Nice(upliftFSAllowed / worstUplift.FactorOfSafety);
            UpliftImageName = worstUplift.FactorOfSafety < upliftFSAllowed ? @"pack://application:,,,/Resources/CheckFails.png" : @"pack://application:,,,/Resources/CheckOK.png";

            mUpliftForce.Text = @"Uplift Force  = " + Unit.show(ETUnit.FORCE_UNIT,
                                    worstUplift.Applied, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

            mUpliftResistance.Text = @"Resisting Force = " + ForceResistanceText(worstUplift.Resistance);

            mUpliftControlingLoadCombination.Text = @"Controlling LC = " + worstUplift.EffectiveEquationName;

            // Sliding

            var slidingFSAllowed = latestResult?.SlidingFSAllowed ?? 1.0;
            mSlidingFSText.Text = worstSliding.FactorOfSafety > 100
                ? "Sliding factor of safety is > 100"
                : (worstSliding.FactorOfSafety >= slidingFSAllowed
                    ? $"Sliding factor of safety = {worstSliding.FactorOfSafety:F2} >= {slidingFSAllowed:F2}"
                    : $"Sliding factor of safety = {worstSliding.FactorOfSafety:F2} < {slidingFSAllowed:F2}");

            mSlidingUnity.Text = @"Unity = " + Nice(slidingFSAllowed) + @" / " + Nice(worstSliding.FactorOfSafety) + @" = " +
                                     Nice(slidingFSAllowed / worstSliding.FactorOfSafety);

            SlidingImageName = worstSliding.FactorOfSafety < slidingFSAllowed ? @"pack://application:,,,/Resources/CheckFails.png" : @"pack://application:,,,/Resources/CheckOK.png";

            mSlidingForce.Text = @"Sliding Force = " + Unit.show(ETUnit.FORCE_UNIT,
                                     worstSliding.Applied, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

            mSlidingResistance.Text = @"Resisting Force = " + ForceResistanceText(worstSliding.Resistance);

            mSlidingControlingLoadCombination.Text = @"Controlling LC = " + worstSliding.EffectiveEquationName;
        }

        /// <summary>
        /// Values over 1e10 switch to scientific format so very large ratios stay short. Smaller
        /// values use the usual formatting with no unit.
        /// </summary>
        private static string Nice(double d)
        {
            return d > 10000000000
                ? Unit.show(ETUnit.UNITLESS_UNIT, d, ETUnitFormat.SCIENTIFIC_UNIT, 3, ETShowUnit.NO_UNIT)
                : Unit.show(ETUnit.UNITLESS_UNIT, d, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
        }

        private static string ForceResistanceText(double resistance)
        {
            // The negated comparison is true for NaN, for infinity and for any value of 1e10 or
            // more, so all of these are shown as ∞.
            return !(resistance < 10000000000) ? @"∞" : Unit.show(ETUnit.FORCE_UNIT, resistance, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
        }

        private static string MomentResistanceText(double resistance)
        {
            // Same rule as ForceResistanceText, shown in moment units.
            return !(resistance < 10000000000) ? @"∞" : Unit.show(ETUnit.MOMENT_UNIT, resistance, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
        }

        /// <summary>
        /// Write-only. Each of the three image properties loads the given pack URI as a new
        /// BitmapImage into its check's image control, so the value must be a valid absolute URI or
        /// the Uri constructor throws.
        /// </summary>
        public string OverturningImageName
        {
            set
            {
                mOverturning.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(value));
            }
        }

        public string UpliftImageName
        {
            set
            {
                mUplift.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(value));
            }
        }

        public string SlidingImageName
        {
            set
            {
                mSliding.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(value));
            }
        }

        /// <summary>
        /// Has the EventHandler signature so it can be attached to a change event. It only reruns
        /// UpdateText, which rereads the whole project.
        /// </summary>
        public void HandleChangeEvent(object sender, EventArgs e)
        {
            UpdateText();
        }
    }
}

using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// A text box for a physical value. It takes a number with or without a unit name ("1 ft",
    /// "2.5", "1 ft^2"), keeps it in internal units and shows it in the current display units.
    /// </summary>
    public class UnitTextBox : TextBox
    {
        private ETUnit mUnit = ETUnit.UNITLESS_UNIT;
        private ETUnitRange mRange = ETUnitRange.ANY_VALUE;
        private double mValue;

        public UnitTextBox()
        {
            LostKeyboardFocus += (s, e) => TakeText();
            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                    TakeText();
            };
        }

        public void SetUnitTypeAndRange(ETUnit unit, ETUnitRange range)
        {
            mUnit = unit;
            mRange = range;
            Show();
        }

        /// <summary>
        /// The value in internal units.
        /// </summary>
        public double Value => mValue;

        /// <summary>
        /// Sets the value from text; text that cannot be read or is out of range leaves the value
        /// as it was and is marked.
        /// </summary>
        public string TextValue
        {
            get => Text;
            set
            {
                Text = value;
                TakeText();
            }
        }

        private void TakeText()
        {
            string error = Read(Text, out double value);
            if (error == null)
                error = ValueRange.Check(mUnit, mRange, double.NegativeInfinity, double.PositiveInfinity, value);
            if (error != null)
            {
                BorderBrush = Brushes.Red;
                ToolTip = error;
                return;
            }
            mValue = value;
            Show();
        }

        private string Read(string text, out double value)
        {
            value = 0;
            text = text.Trim();
            int end = 0;
            while (end < text.Length && (char.IsDigit(text[end]) || "+-.,eE".IndexOf(text[end]) >= 0))
                end++;
            var number = DoubleUtility.TryParse(text.Substring(0, end));
            if (number == null)
                return "'" + text + "' does not start with a number.";
            string unitName = text.Substring(end).Trim().Replace("^2", "²").Replace("^3", "³").Replace("^4", "⁴").Replace("^6", "⁶");
            if (unitName.Length == 0)
            {
                value = Unit.ToInternal(mUnit, number.Value);
                return null;
            }
            if (!Unit.unitOptionNames(mUnit).Contains(unitName))
                return "'" + unitName + "' is not a unit of this value.";
            value = number.Value / Unit.unitFactor(mUnit, unitName);
            return null;
        }

        private void Show()
        {
            ClearValue(BorderBrushProperty);
            ToolTip = null;
            Text = Unit.show(mUnit, mValue, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
        }
    }
}

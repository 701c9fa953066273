using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Management;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualFoundation.Inspectors
{
    /// <summary>
    /// Specialized Inspector Property for changing the coordinate system of the model.
    /// </summary>
    public class CoordinateProperty : IXRARIXPropertyInfo
    {
        /// <summary>
        /// Action to perform after edit.
        /// </summary>
        private Action mOnModified = () => { };

        /// <summary>
        /// Dictionary between enum and string.
        /// </summary>
        private static IReadOnlyDictionary<DefaultCoordinateSystem, string> mOptions = new Dictionary<DefaultCoordinateSystem, string>()
        {
            { DefaultCoordinateSystem.Cartesian, "Cartesian" },
            { DefaultCoordinateSystem.PolarX, "Polar X" },
            { DefaultCoordinateSystem.PolarY, "Polar Y" },
            { DefaultCoordinateSystem.PolarZ, "Polar Z" },
            { DefaultCoordinateSystem.Spherical, "Spherical" }
        };

        /// <summary>
        /// Sets the modified delegate.
        /// </summary>
        /// <param name="a">The delegate.</param>
        public void SetModifiedDelegate(Action a)
        {
            // A null delegate is rejected because SetValue calls it without a null check.
            Debugging.AssertObject(a, "action passed to CoordinateProperty");
            mOnModified = a;
        }

        /// <summary>
        /// Gets a boolean representing whether this property is controlled via dialog.
        /// </summary>
        public bool IsDialogControl => false;

        /// <summary>
        /// Gets a value representing whether the properties being displayed in the inspector with this property should be displayed in a string combo box.
        /// </summary>
        public bool IsStringComboBox => true;

        /// <summary>
        /// Gets a boolean representing whether or not this <see cref="IXRARIXPropertyInfo"/> has varying units.
        /// </summary>
        public bool HasUnits => false;

        /// <summary>
        /// Parses this property's value as an double.
        /// </summary>
        /// <param name="var">The value to parse.</param>
        /// <param name="error">Description of error to send back to the caller.</param>
        /// <returns>The parsed value.</returns>
        public double Parse(string var, out string error)
        {
            // This property is a string combo box and is never numeric, so parsing always fails
            // with an error.
            error = "Not a double";
            return 0;
        }

        /// <summary>
        /// Gets the unit label for this <see cref="IXRARIXPropertyInfo"/>.
        /// </summary>
        public string UnitLabel => null;

        /// <summary>
        /// Gets the range this property allows if it is associated with integers.
        /// </summary>
        public IntValueRange IntRange => null;

        /// <summary>
        /// Gets the <see cref="System.Type"/> being represented. This is allows views to react based on the type.
        /// </summary>
        public Type PropertyType => typeof(DefaultCoordinateSystem);

        /// <summary>
        /// Gets the ID of this property. A convenient identifying name which is often used in dictionaries.
        /// </summary>
        public string ID => "CoordinateSystem";

        /// <summary>
        /// Checks if two <see cref="IXRARIXPropertyInfo"/>s represent the same value, i.e. if ID and Category are the same string.
        /// </summary>
        /// <param name="otherProp">The property to compare against.</param>
        /// <returns>True if the properties can be considered the same (something like Total Force compared against Total Force), False if not (Force vs. Pressure).</returns>
        public bool IsSameProperty(IXRARIXPropertyInfo otherProp)
        {
            // Returning false means this property is never merged with another property.
            return false;
        }

        /// <summary>
        /// Gets the display name, which the user sees.
        /// </summary>
        public string DisplayName => "System";

        /// <summary>
        /// Gets the displayed description.
        /// </summary>
        public string Description => "Choose the coordinate system to use for your data.";

        /// <summary>
        /// Gets the category of the property. This groups properties in the display.
        /// </summary>
        public string Category => "Location";

        /// <summary>
        /// Gets a bool representing whether this property is readonly.
        /// </summary>
        public bool IsPropertyReadOnly => false;

        /// <summary>
        /// Gets the options in string form.
        /// </summary>
        public IReadOnlyDictionary<string, Enum> DropDownOptions => null;

        /// <summary>
        /// Gets the strings for the dropdown options.
        /// </summary>
        public IReadOnlyList<string> StringDropDownOptions => mOptions.Values.ToList();

        /// <summary>
        /// Gets a value indicating whether this <see cref="IXRARIXPropertyInfo" /> should be shown in inspectors or hidden behind an expander.
        /// </summary>
        public bool IsVisible => true;

        /// <summary>
        /// Shows a dialog if this property is a dialog object.
        /// </summary>
        public void ShowDialog()
        {
            
        }

        /// <summary>
        /// Converts a bool value to a string representation. How this is displayed depends on the <see cref="IsStringComboBox"/> and the <see cref="IXRARIXPropertyInfo.DropDownOptions" /> dictionary.
        /// </summary>
        /// <returns>The display value.</returns>
        public string DisplayBoolean()
        {
            return null;
        }

        /// <summary>
        /// Gets the value of the wrapped enum.
        /// </summary>
        /// <returns>The Display String.</returns>
        public object GetValue()
        {
            // The displayed value and the raw value are the same option label.
            return GetRawValue();
        }

        /// <summary>
        /// Gets the raw (unformatted) value from the underlying value source. Best used to support copy/past operations so that users can paste without leaking view logic (e.g. formatted numbers).
        /// </summary>
        /// <returns>The raw value.</returns>
        public object GetRawValue()
        {
            // Without an open project the label for Cartesian is shown.
            if (VF.Controller.IsProjectOpen)
            {
                DefaultCoordinateSystem system = VF.Controller.Project.Criteria.CoordinateSystem;
                // The lookup throws if the project holds a coordinate system that has no entry in
                // mOptions.
                return mOptions[system];
            }
            else
            {
                return mOptions[DefaultCoordinateSystem.Cartesian];
            }
        }

        /// <summary>
        /// Converts a passed value to the appropriate format. Refreshes the project structure if necessary.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void SetValue(object value)
        {
            // Edits are ignored when no project is open, and the callback is not called.
            if (VF.Controller.IsProjectOpen)
            {
                Criteria oldCriteria = VF.Controller.Project.Criteria;
                // A copy of the criteria is changed so the controller receives both old and new
                // values for the modification.
                Criteria newCriteria = new Criteria(oldCriteria);
                // The label is mapped back to its enum; Single throws unless exactly one option
                // has this text, so the labels must stay unique.
                DefaultCoordinateSystem newSystem = mOptions.Single(e => e.Value == value.ToString()).Key;
                newCriteria.CoordinateSystem = newSystem;

                // The criteria change goes through the controller before the callback runs, so the
                // callback sees the updated coordinate system.
                VF.Controller.ModifyCriteria(oldCriteria, newCriteria);

                mOnModified();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// One row standing for the same property of several objects: it shows the common value
    /// (blank where they differ), sets every one of them and then reports the modification.
    /// </summary>
    public class IXRARIXPropertyInfoCollection : IXRARIXPropertyInfo
    {
        private readonly Action<string> mShowDialog;
        private readonly Action mOnModified;
        private readonly List<IXRARIXPropertyInfo> mProperties = new List<IXRARIXPropertyInfo>();

        public IXRARIXPropertyInfoCollection(Action<string> showDialog, Action onModified, IXRARIXPropertyInfo first)
        {
            mShowDialog = showDialog;
            mOnModified = onModified;
            mProperties.Add(first);
        }

        public void Add(IXRARIXPropertyInfo property) => mProperties.Add(property);

        private IXRARIXPropertyInfo First => mProperties[0];

        public string ID => First.ID;
        public string DisplayName => First.DisplayName;
        public string Description => First.Description;
        public string Category => First.Category;
        public Type PropertyType => First.PropertyType;
        public bool IsVisible => First.IsVisible;
        public bool IsPropertyReadOnly => mProperties.Any(p => p.IsPropertyReadOnly);
        public bool IsDialogControl => First.IsDialogControl;
        public bool IsStringComboBox => First.IsStringComboBox;
        public bool HasUnits => First.HasUnits;
        public string UnitLabel => First.UnitLabel;
        public IntValueRange IntRange => First.IntRange;
        public IReadOnlyDictionary<string, Enum> DropDownOptions => First.DropDownOptions;
        public IReadOnlyList<string> StringDropDownOptions => First.StringDropDownOptions;

        public bool IsSameProperty(IXRARIXPropertyInfo otherProp) => First.IsSameProperty(otherProp);

        public double Parse(string var, out string error) => First.Parse(var, out error);

        public object GetValue() => Common(p => p.GetValue());

        public object GetRawValue() => Common(p => p.GetRawValue());

        private object Common(Func<IXRARIXPropertyInfo, object> value)
        {
            var first = value(First);
            return mProperties.Skip(1).All(p => Equals(value(p), first)) ? first : null;
        }

        public void SetValue(object value)
        {
            foreach (var property in mProperties)
                property.SetValue(value);
            mOnModified();
        }

        public string DisplayBoolean()
        {
            var first = First.DisplayBoolean();
            return mProperties.Skip(1).All(p => p.DisplayBoolean() == first) ? first : null;
        }

        public void ShowDialog() => mShowDialog(ID);
    }
}

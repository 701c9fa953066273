/*
 * Base for result view models that shows ResultRange properties in the property's own unit format
 * and precision; any other value falls back to the default display.
 */
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
public abstract class UIBaseResult : IXRARIX.Data.UIObject
{
    protected UIBaseResult() { }

    public override string DisplayValue(string propertyName, bool showUnit)
    {
        var res = GetRawValue(propertyName) as ResultRange;
        if (res != null)
        {
            var prop = GetProperty(propertyName);
            GetFormat(propertyName, prop, out ETUnitFormat format, out int precision);
            // The unit is always shown here, whatever showUnit asks for.
            return res.Show(format, precision, ETShowUnit.SHOW_UNIT);
        }
        return base.DisplayValue(propertyName, showUnit);
    }
}
}

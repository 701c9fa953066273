/*
 * Base for the design parameter grid objects, where subclasses supply the original and edited
 * ParametersBuilder objects and the category order. Browsable properties are grouped by category
 * and sorted by each category's index in GetOrderedCategories().
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Members
{
    public abstract class UIDesignParameters : UIObject
    {
        #region Data

        public abstract ParametersBuilder Original { get; }

        public abstract ParametersBuilder Template { get; }

        #endregion

        #region UIObject Overrides

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties() =>
            base.BrowsableProperties().GroupBy(p => p.Category).OrderBy(category => GetOrderedCategories().IndexOf(category.Key)).SelectMany(group => group);

        #endregion

        #region Methods

        public abstract void ClearTemplate(ParametersBuilder original);

        public abstract ImmutableList<string> GetOrderedCategories();

        #endregion


    }
}

using System.Collections.Generic;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// Inspects one object.
    /// </summary>
    public class SingleInspector : Inspector
    {
        public SingleInspector(UIObject obj)
        {
            Single = obj;
        }

        public UIObject Single { get; }

        protected override IEnumerable<UIObject> Objects => new[] { Single };
    }
}

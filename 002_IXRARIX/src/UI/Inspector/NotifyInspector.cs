using System;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// Inspects one object and tells its owner after every modification.
    /// </summary>
    public class NotifyInspector : SingleInspector
    {
        private readonly Action mOnChange;

        public NotifyInspector(UIObject obj, Action onChange) : base(obj)
        {
            mOnChange = onChange;
        }

        public override void OnObjectsModified()
        {
            base.OnObjectsModified();
            mOnChange?.Invoke();
        }
    }
}

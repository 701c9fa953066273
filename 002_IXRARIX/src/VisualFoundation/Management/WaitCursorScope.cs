using System;
using System.Windows.Input;

namespace IXRARIX.VisualFoundation.Management
{
    /// <summary>
    /// Shows the wait cursor over the program until disposed, then the cursor before it.
    /// </summary>
    public sealed class WaitCursorScope : IDisposable
    {
        private readonly Cursor mPrevious;

        private WaitCursorScope()
        {
            mPrevious = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        /// <summary>
        /// A scope for a short wait, such as switching views.
        /// </summary>
        public static WaitCursorScope Short => new WaitCursorScope();

        public void Dispose()
        {
            Mouse.OverrideCursor = mPrevious;
        }
    }
}

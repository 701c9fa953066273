/*
 * WindowProc is meant to be added as an HwndSource hook. On WM_GETMINMAXINFO it asks for the
 * monitor nearest the window and rewrites the maximized position and size to that monitor's work
 * area, measured from the monitor's own corner. Every other message, and any failed monitor
 * lookup, returns without setting handled, so normal processing goes on.
 */
using System;
using System.Runtime.InteropServices;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// A window message hook that keeps a maximized window within the work area of its monitor,
    /// so it does not cover the task bar.
    /// </summary>
    public static class WPFMaximizeWindow
    {
        /// <summary>
        /// The message Windows sends to ask a window for its size limits, including its maximized
        /// size and position.
        /// </summary>
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int MONITOR_DEFAULTTONEAREST = 2;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT { public int X, Y; }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public POINT Reserved, MaxSize, MaxPosition, MinTrackSize, MaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int Size;
            public RECT Monitor, Work;
            public int Flags;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr monitor, ref MONITORINFO info);

        public static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg != WM_GETMINMAXINFO)
                return IntPtr.Zero;
            var monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            // GetMonitorInfo needs Size set to the structure's size before the call.
            var info = new MONITORINFO { Size = Marshal.SizeOf<MONITORINFO>() };
            if (monitor == IntPtr.Zero || !GetMonitorInfo(monitor, ref info))
                return IntPtr.Zero;
            var mmi = Marshal.PtrToStructure<MINMAXINFO>(lParam);
            // With a 40-pixel task bar on the left of a 1920 by 1080 monitor, the work area starts
            // at 40, giving position X 40 and width 1880.
            mmi.MaxPosition.X = Math.Abs(info.Work.Left - info.Monitor.Left);
            mmi.MaxPosition.Y = Math.Abs(info.Work.Top - info.Monitor.Top);
            mmi.MaxSize.X = Math.Abs(info.Work.Right - info.Work.Left);
            mmi.MaxSize.Y = Math.Abs(info.Work.Bottom - info.Work.Top);
            // The changed structure is written back into the memory that lParam points to, and
            // handled = true skips the default processing of this message.
            Marshal.StructureToPtr(mmi, lParam, true);
            handled = true;
            return IntPtr.Zero;
        }
    }
}

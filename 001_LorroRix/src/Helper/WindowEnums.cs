/*
 * Win32 constants for changing native windows: GWL offsets for Get/SetWindowLong, insert-after
 * handles and flags for SetWindowPos, and a z-order level enum.
 */
using System;

namespace LorroRix.Helper
{
    public enum GWLParameter
    {
        GWL_EXSTYLE = -20,
        GWL_HINSTANCE = -6,
        GWL_HWNDPARENT = -8,
        GWL_ID = -12,
        GWL_STYLE = -16,
        GWL_USERDATA = -21,
        GWL_WNDPROC = -4
    }

    /// <summary>
    /// Levels run from -2 (desktop) up to 2 (topmost).
    /// </summary>
    enum ZPOSITION
    {
        ZPOSITION_ONDESKTOP = -2,
        ZPOSITION_ONBOTTOM = -1,
        ZPOSITION_NORMAL = 0,
        ZPOSITION_ONTOP = 1,
        ZPOSITION_ONTOPMOST = 2
    }

    /// <summary>
    /// The hWndInsertAfter values of SetWindowPos.
    /// </summary>
    static class CStatus
    {
        public static readonly IntPtr HWND_BOTTOM = new IntPtr(1);
        /// <summary>
        /// HWND_NOTOPMOST puts the window above every non-topmost window and clears its topmost
        /// state.
        /// </summary>
        public static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
    }

    /// <summary>
    /// The flags of SetWindowPos.
    /// </summary>
    static class UFlag
    {
        /// <summary>
        /// Flags are bits combined with |. For example, SWP_NOSIZE | SWP_NOMOVE = 0x0003 changes
        /// only the Z order.
        /// </summary>
        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_NOOWNERZORDER = 0x0200;
        public const uint SWP_NOSENDCHANGING = 0x0400;
    }
}

/*
 * Wraps user32 calls for a desktop app: changing extended styles of a WPF window, moving and
 * reading the cursor, registering hotkeys, turning virtual-key codes into display text, and
 * locating the desktop's icon list view. The style helpers obtain the HWND through
 * WindowInteropHelper, read the current extended style and OR in new bits so existing ones
 * survive. The two desktop lookups walk Progman, SHELLDLL_DefView and SysListView32 by class name,
 * and only GetDesktopPtr also searches WorkerW windows. POINT mirrors the Win32 point layout that
 * GetCursorPos fills.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using LorroRix.Model;
using System.Management;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Windows;
using LorroRix.Helper;

namespace LorroRix.Helper
{
    static public class User32Helper
    {
        /// <summary>
        /// GWL_EXSTYLE selects the extended-style slot that GetWindowLong and SetWindowLong read
        /// and write.
        /// </summary>
        private const int GWL_EXSTYLE = -20;//{扩展模式－20};
        private const int WS_EX_DLGMODALFRAME = 0x0001;//{对话窗口模式1};
        private const int SWP_NOSIZE = 0x0001;// {保持大小};
        private const int SWP_NOMOVE = 0x0002;//{保持位置};
        private const int SWP_NOZORDER = 0x0004;// {保持z轴值}
        private const int SWP_FRAMECHANGED = 0x0020;//{替换窗口};
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        private const uint WM_SETICON = 0x80;//{替换图标};
        /// <summary>
        /// 移动鼠标 
        /// </summary>
        [DllImport("User32")]
        public extern static void SetCursorPos(int x, int y);
        /// <summary>
        /// 鼠标点位置
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(out POINT pt);
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr FindWindow([MarshalAs(UnmanagedType.LPTStr)]string lpClassName, [MarshalAs(UnmanagedType.LPTStr)]string lpWindowName);
        [DllImport("user32")]
        private static extern IntPtr FindWindowEx(IntPtr hWnd1, IntPtr hWnd2, string lpsz1, string lpsz2);
        /// <summary>
        /// The 32-bit and 64-bit entry points are declared separately because user32 exports
        /// SetWindowLongPtr only on 64-bit Windows; the public SetWindowLong wrapper picks between
        /// them.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong32(HandleRef hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong32(IntPtr windowHandle, GWLParameter nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        internal static extern IntPtr SetWindowLongPtr64(IntPtr windowHandle, GWLParameter nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        internal static extern IntPtr SetWindowLongPtr64(HandleRef hWnd, int nIndex, IntPtr dwNewLong);
        /// <summary>
        /// 设置窗口的父窗体。
        /// 如果函数执行成功，返回值为原父窗口的句柄。如果函数执行失败，返回值为NULL。
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// 判断窗口句柄是否有效
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern bool IsWindow(IntPtr hWnd);

        /// <summary>
        /// 判断窗口是否可见
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern bool IsWindowVisible(IntPtr hWnd);
        /// <summary>
        /// Register a system-wide hot key
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, uint controlKey, uint virtualKey);

        /// <summary>
        /// Cancel a registered hot key
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// Declared private and reached only through KeyCodeToChar.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int MapVirtualKey(uint uCode, uint uMapType);

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfoA")]
        public static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int SystemParametersInfo(uint uAction, uint uParam, System.Text.StringBuilder lpvParam, uint init);

        /// <summary>
        /// 去掉图标
        /// </summary>
        /// <param name="window"></param>
        public static void RemoveIcon(System.Windows.Window window)
        {
            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(window).Handle;
            //  获取隐藏前窗口的扩展属性
            int exstyle = GetWindowLong(hwnd, GWL_EXSTYLE);

            //  设置窗口为对话框模式
            SetWindowLong(hwnd, GWL_EXSTYLE, exstyle | WS_EX_DLGMODALFRAME);

            //  通知windows，窗口属性已改变，刷新任务栏
            SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, (uint)(SWP_FRAMECHANGED | SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER));
        }
        /// <summary>
        /// Same read-then-OR pattern as RemoveIcon but without the SetWindowPos refresh; any
        /// exception is swallowed and the method returns normally.
        /// </summary>
        public static void HideWinTab(System.Windows.Window window)
        {
            try
            {
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(window).Handle;
                int a = GetWindowLong(hwnd, GWL_EXSTYLE);
                a = a | 0x00000080;
                SetWindowLong(hwnd, GWL_EXSTYLE, a);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// IntPtr.Size is 8 in a 64-bit process, so the pointer-sized call is used there; its
        /// result is cast to int.
        /// </summary>
        public static int SetWindowLong(IntPtr windowHandle, GWLParameter nIndex, int dwNewLong)
        {
            if (IntPtr.Size == 8)
                return (int)SetWindowLongPtr64(windowHandle, nIndex, new IntPtr(dwNewLong));
            else
                return SetWindowLong32(windowHandle, nIndex, dwNewLong);
        }
        /// <summary>
        /// 将键码转换成字符
        /// </summary>
        /// <param name="k"></param>
        /// <returns></returns>
        private static char KeyCodeToChar(System.Windows.Forms.Keys k)
        {
            // MapVirtualKey returns 0 when there is no translation, and Convert.ToChar then turns
            // that into '\0'. A dead (accent) key comes back with its top bit set, which is
            // cleared to leave the accent's character.
            int a = MapVirtualKey((uint)k, 2) & 0x7FFFFFFF;
            return Convert.ToChar(a);
        }
        /// <summary>
        /// 将键码转换成字符串
        /// </summary>
        /// <param name="k"></param>
        /// <returns></returns>
        public static string KeyCodeToStr(System.Windows.Forms.Keys k)
        {
            char ch = KeyCodeToChar(k);
            string s = ch.ToString();

            // A key falls back to its enum name when it maps to whitespace, CR, LF or the same
            // character as F1, which has no text. For example, Keys.A gives "A", Keys.Tab maps to
            // '\t' and gives "Tab", and Keys.F5 gives "F5".
            if (char.IsWhiteSpace(ch) == false && !string.IsNullOrEmpty(s) && ch != '\r' && ch != '\n' && ch != KeyCodeToChar(System.Windows.Forms.Keys.F1))
            {
                // Escape translates to a control character rather than whitespace, so it reaches
                // this branch and is shown as "Esc".
                return k == System.Windows.Forms.Keys.Escape ? "Esc" : s ?? "";
            }
            else
            {
                //  返回特殊键值（非ASCII字符）
                return k.ToString();
            }
        }
        /// <summary>
        /// Returns the desktop icon list view handle, or IntPtr.Zero when neither Progman nor any
        /// WorkerW window holds one.
        /// </summary>
        public static IntPtr GetDesktopPtr()
        {
            IntPtr workerW = IntPtr.Zero;
            IntPtr SHELLDLL_DefView = IntPtr.Zero;
            IntPtr SysListView32 = IntPtr.Zero;
            IntPtr programManager = User32Helper.FindWindow("Progman", "Program Manager");
            if (programManager != IntPtr.Zero)
            {
                SHELLDLL_DefView = User32Helper.FindWindowEx(programManager, IntPtr.Zero, "SHELLDLL_DefView", null);
                if (SHELLDLL_DefView != IntPtr.Zero)
                {
                    SysListView32 = User32Helper.FindWindowEx(SHELLDLL_DefView, IntPtr.Zero, "SysListView32", null);
                }
            }
            // The WorkerW search runs only when the Progman chain found nothing.
            if (SysListView32 == IntPtr.Zero)
            {
                while (SysListView32 == IntPtr.Zero)
                {
                    // Passing the previous workerW as the child-after argument continues the
                    // search from that window, so each top-level WorkerW is tried once until none
                    // remain.
                    workerW = User32Helper.FindWindowEx(IntPtr.Zero, workerW, "WorkerW", null);
                    if (workerW == IntPtr.Zero)
                    {
                        break;
                    }
                    SHELLDLL_DefView = User32Helper.FindWindowEx(workerW, IntPtr.Zero, "SHELLDLL_DefView", null);
                    if (SHELLDLL_DefView == IntPtr.Zero)
                    {
                        // continue keeps the loop going because SysListView32 is still zero,
                        // moving on to the next WorkerW.
                        continue;
                    }
                    SysListView32 = User32Helper.FindWindowEx(SHELLDLL_DefView, IntPtr.Zero, "SysListView32", null);
                }
            }
            return SysListView32;
        }
        /// <summary>
        /// Only follows the Progman chain; if a step returns zero, the next FindWindowEx treats the
        /// zero parent as the desktop and searches top-level windows instead.
        /// </summary>
        public static IntPtr GetParIntPtr()
        {
            IntPtr resPtr = FindWindow("Progman", null);
            resPtr = FindWindowEx(resPtr, IntPtr.Zero, "SHELLDLL_DefVIew", null);
            resPtr = FindWindowEx(resPtr, IntPtr.Zero, "SysListView32", null);
            return resPtr;
        }
    }

    /// <summary>
    /// 屏幕坐标点
    /// </summary>
    public struct POINT
    {
        /// <summary>
        /// X then Y in declaration order gives the sequential layout that GetCursorPos fills
        /// through its out parameter.
        /// </summary>
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using System.Windows.Interop;


namespace LorroRix
{
    public class HotKey
    {
        #region 变量
        private int KeyId;

        private IntPtr Handle;

        private Window Window;

        private uint ControlKey;

        private uint Key;

        public enum KeyFlags
        {
            None = 0,

            Alt = 1,

            Ctrl = 2,

            Shift = 4,

            Win = 8
        }

        private const int WM_HOTKEY = 0x0312;

        #endregion


        #region DLLimport

        [DllImport("user32", EntryPoint = "RegisterHotKey")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint controlKey, uint virtualKey);

        [DllImport("user32", EntryPoint = "UnregisterHotKey")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);


        #endregion

        #region Events

        public delegate void OnHotKeyEventHandler();
        public event OnHotKeyEventHandler OnHotKey = null;

        public Dictionary<int, string> dicError = new Dictionary<int, string>();

        private static Hashtable KeyPair = new Hashtable();

        /// <summary>
        /// The windows whose messages already go through HotKeyHook.
        /// </summary>
        private static List<IntPtr> hookedHandles = new List<IntPtr>();
        #endregion


        #region Constructor

        public HotKey()
        {
        }

        public HotKey(Window win, KeyFlags control, Keys key)
        {
            this.RegisterHotKey(win, control, key);
        }
        #endregion


        #region Member Methods

        public void RegisterHotKey(Window win, KeyFlags control, Keys key)
        {
            Handle = new WindowInteropHelper(win).Handle;

            Window = win;
            ControlKey = (uint)control;
            Key = (uint)key;

            // The id is built from the modifier flags (0 to 15) plus sixteen times the virtual
            // key, so no two combinations share one. Ctrl (2) with key 65 gives id 1042. It is
            // also the key used to find this instance when the hotkey message arrives.
            KeyId = (int)ControlKey + (int)Key * 16;

            // dicError.Add throws if the same code is already present, so a second failure of the
            // same kind on one instance raises an exception here.
            if (KeyPair.ContainsKey(KeyId))
            {
                dicError.Add(1, "");
                WriteLog.Write("hotkey","热键已经被注册!" );
            }

            if (!RegisterHotKey(Handle, KeyId, ControlKey, Key))
            {
                dicError.Add(2, "");
                WriteLog.Write("hotkey", "热键注册失败!");
            }
            
            // The static hook is attached once a window, whatever the number of HotKey objects on
            // it, so a press runs its handler once.
            if (!hookedHandles.Contains(Handle))
            {
                if (!InstallHotKeyHook(this))
                {
                    dicError.Add(3, "");
                    throw new Exception("消息挂钩连接失败!");
                }
                hookedHandles.Add(Handle);
            }
            // A combination already in the table stays with the instance that holds it; the
            // failure is reported through dicError above.
            if (!KeyPair.ContainsKey(KeyId))
                KeyPair.Add(KeyId, this);
        }

        public void UnHotKey()
        {
            // Only the instance that holds the combination gives it up.
            if (KeyPair[KeyId] != this)
                return;
            UnregisterHotKey(Handle, KeyId);

            if (KeyPair.ContainsKey(KeyId))
            {
                KeyPair.Remove(KeyId);   
            }                       
        }

        /// <summary>
        /// The finalizer runs on the finalizer thread. It removes the entry from the shared static
        /// table only while the entry is this instance's, so a combination registered again by
        /// another instance stays registered.
        /// </summary>
        ~HotKey()
        {
            if (KeyPair[KeyId] != this)
                return;
            UnregisterHotKey(Handle, KeyId);

            if (KeyPair.ContainsKey(KeyId))
            {
                KeyPair.Remove(KeyId);

                if (KeyPair.ContainsKey(KeyId))
                {
                    KeyPair.Remove(KeyId);
                }
            }
        }
        #endregion


        private static bool InstallHotKeyHook(HotKey hk)
        {
            if (hk.Window == null || hk.Handle == System.IntPtr.Zero)
            {
                return false;
            }

            HwndSource hWndSource = HwndSource.FromHwnd(hk.Handle);
            if (hWndSource == null)
            {
                return false;
            }
            hWndSource.CompositionTarget.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            hWndSource.AddHook(new HwndSourceHook(HotKeyHook));

            return true;
        }

        /// <summary>
        /// The static hook looks up wParam, which carries the registered id, and dispatches to the
        /// owning instance. It returns zero without setting handled, so other hooks still see the
        /// message.
        /// </summary>
        private static IntPtr HotKeyHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_HOTKEY)
            {
                HotKey hk = (HotKey)KeyPair[(int)wParam];

                if (hk != null && hk.OnHotKey != null)
                {
                    hk.OnHotKey();
                }
            }

            return IntPtr.Zero;
        }
    }
}

/*
 * Window helpers for the desktop app. They refresh the taskbar state, pull a window back onto the
 * work area of the screen it sits on, and climb the visual tree to an ancestor of a given type.
 * They also place a window in a desktop, normal or always-on-top layer through User32Helper, and
 * fetch the Bing home-page image as wallpaper. All methods are static and share no state.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using LorroRix.Helper;

namespace LorroRix
{
    internal class CMethodWin
    {

        #region 操作Windows有关
        /// <summary>
        /// 解决任务栏图标刷新延迟问题
        /// </summary>
        /// <param name="w"></param>

        public static void RefreshTaskBar(System.Windows.Window w)
        {
            try
            {
                // Turning ShowInTaskbar on and straight back off leaves the window out of the
                // taskbar. Any exception here is ignored.
                w.ShowInTaskbar = true;
                w.ShowInTaskbar = false;
            }
            catch (Exception ee)
            {

            }
        }


        /// <summary>
        /// 窗体在屏幕之外 自动调整
        /// 屏幕状态如有变动 需要处理 碰撞事件,同时调用该函数
        /// 多个扩展屏幕 如果屏幕没找到 默认使用主屏幕
        /// </summary>
        /// <param name="win"></param>
        public static void AutoFitScreen(Window win, bool bMoveLeftTop = false)
        {
            try
            {
                // Acts only on a visible window. The screen chosen is the one whose bounds contain
                // the window's top-left corner, edges included; with several matches, the last one
                // in AllScreens wins. With no match, the primary work area from SystemParameters
                // is used.
                if (win != null && win.Visibility == System.Windows.Visibility.Visible)
                {
                    StringBuilder sb = new StringBuilder();
                    System.Windows.Forms.Screen screen = null;
                    // Screen gives device pixels and the window logical units, so the window's
                    // place is scaled to pixels to find its screen, and the work area back to units.
                    System.Windows.Media.Matrix toDevice = PresentationSource.FromVisual(win).CompositionTarget.TransformToDevice;
                    sb.AppendFormat("窗体{0} 位置:{1}*{2} 宽高:{3}*{4}\r\n", win.GetType().Name.Replace("frm", ""), win.Left, win.Top, win.Width, win.Height);
                    foreach (System.Windows.Forms.Screen s in System.Windows.Forms.Screen.AllScreens)
                    {
                        var inScreen = false;

                        // Example: at 150% scaling M11 is 1.5, so Left 1400 maps to pixel 2100,
                        // inside a second screen whose bounds start at 1920.
                        if (win.Left * toDevice.M11 >= s.Bounds.Left && win.Left * toDevice.M11 <= (s.Bounds.Left + s.Bounds.Width) &&
                            win.Top * toDevice.M22 >= s.Bounds.Top && win.Top * toDevice.M22 <= (s.Bounds.Top + s.Bounds.Height))
                        {
                            screen = s;
                            inScreen = true;
                        }
                        sb.AppendFormat("屏幕名称:{0} 坐标:{1}*{2} 宽高:{3}*{4} {5}", s.DeviceName, s.Bounds.Left, s.Bounds.Top, s.Bounds.Width, s.Bounds.Height, s.Primary ? "主屏幕" : "");
                        if (inScreen)
                            sb.AppendFormat("  在当前屏幕 有效工作区:{0}*{1} 宽高:{2}*{3}\r\n", s.WorkingArea.X, s.WorkingArea.Y, s.WorkingArea.Width, s.WorkingArea.Height);
                        else
                            sb.Append("\r\n");
                    }

                    var workArea = SystemParameters.WorkArea;

                    if (screen != null)
                    {
                        // Pixels back to units: a 1920-pixel working width at a factor of 1.5
                        // becomes 1280.
                        workArea = new Rect() { X = screen.WorkingArea.X / toDevice.M11, Y = screen.WorkingArea.Y / toDevice.M22, Width = screen.WorkingArea.Width / toDevice.M11, Height = screen.WorkingArea.Height / toDevice.M22 };
                    }
                    else
                    {
                        sb.AppendFormat("位置未查找到有效屏幕,默认主屏有效工作区:{1}*{2} 宽高:{3}*{4}\r\n", "", workArea.X, workArea.Y, workArea.Width, workArea.Height);
                    }

                    if (bMoveLeftTop)
                    {
                        // With bMoveLeftTop, the window is placed 5 units inside the top-left of
                        // the work area, and nothing is logged.
                        win.Left = workArea.X + 5;
                        win.Top = workArea.Y + 5;
                    }
                    else
                    {
                        bool screenErr = false;
                        if (workArea.Width > 0)
                        {
                            // A Left outside [X, X+Width) moves the window so its right edge meets
                            // the work area's right edge. Example: X 0, width 1280, window width
                            // 300, Left -50 gives 980.
                            if (!(win.Left >= workArea.X && win.Left < (workArea.X + workArea.Width)))
                            {
                                screenErr = true;
                                sb.AppendFormat("修改X前后:{1} {2}\r\n", "", win.Left, (workArea.X + workArea.Width - win.Width));
                                win.Left = workArea.X + workArea.Width - win.Width;
                            }
                        }

                        if (workArea.Height > 0)
                        {
                            // A Top outside the work area snaps to the work area's top edge.
                            if (!(win.Top >= workArea.Y && win.Top < (workArea.Y + workArea.Height)))
                            {
                                screenErr = true;
                                sb.AppendFormat("修改Y前后:{1} {2}\r\n", "", win.Top, workArea.Y);
                                win.Top = workArea.Y;
                            }
                        }

                        // The log entry is written only when a coordinate was changed.
                        if (screenErr)
                        {
                            WriteLog.WriteOneDay("位置调整", sb.ToString(), 1);
                        }
                    }
                }
            }
            catch (Exception ee)
            { 
            }
        }

        /// <summary>
        /// 坐标是否在矩形内
        /// </summary>
        /// <param name="r"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool IsPointInRect(Rect r, double x, double y)
        {
            // Edges count as inside.
            return x >= r.Left && x <= (r.Left + r.Width) && y >= r.Top && y <= (r.Top + r.Height);
        }


        /// <summary>
        /// 窗体布局转换 窗体移动时使用
        /// </summary>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="tbUsing"></param>
        /// <returns></returns>
        public static T GetParent<U, T>(U tbUsing)
            where U : System.Windows.UIElement
            where T : System.Windows.UIElement
        {
            // Starts with the element itself, so it is returned if it already is a T. Otherwise it
            // climbs VisualTreeHelper parents until a T is found, and returns null at the root.
            T found = null;
            System.Windows.DependencyObject parent = tbUsing;

            while (parent != null)
            {
                found = parent as T;

                if (!(found is null))
                {
                    return found;
                }

                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }

            return null;
        }

        /// <summary>
        /// 窗体属性设置
        /// </summary>
        /// <param name="win">窗体</param>
        /// <param name="sTypeLayer">窗体层类型 L_embed 背景层 L_normal 普通层  L_topmost 浮动层</param>
        public static void SetFormStyle(Window win, ETypeLayer sTypeLayer)
        {
            // embed makes the desktop window the owner and moves to the bottom of the z-order.
            // normal clears the owner and the topmost state. topmost clears the owner, then sets
            // WPF Topmost after the native call. The flags keep size, position and activation
            // unchanged.
            var handle = new WindowInteropHelper(win).Handle;
            IntPtr progmanPtr = User32Helper.GetDesktopPtr();

            win.ShowInTaskbar = false;
            switch (sTypeLayer)
            {
                case ETypeLayer.embed:
                    {
                        win.Topmost = false;
                        User32Helper.SetWindowLong(handle, GWLParameter.GWL_HWNDPARENT, progmanPtr.ToInt32());
                        User32Helper.SetWindowPos(handle, CStatus.HWND_BOTTOM, 0, 0, 0, 0,
                                      UFlag.SWP_NOACTIVATE | UFlag.SWP_NOMOVE | UFlag.SWP_NOOWNERZORDER | UFlag.SWP_NOSENDCHANGING | UFlag.SWP_NOSIZE);
                    }
                    break;
                case ETypeLayer.normal:
                    {
                        win.Topmost = false;
                        User32Helper.SetWindowLong(handle, GWLParameter.GWL_HWNDPARENT, 0);
                        User32Helper.SetWindowPos(handle, CStatus.HWND_NOTOPMOST, 0, 0, 0, 0,
                              UFlag.SWP_NOACTIVATE | UFlag.SWP_NOMOVE | UFlag.SWP_NOOWNERZORDER | UFlag.SWP_NOSENDCHANGING | UFlag.SWP_NOSIZE);
                    }
                    break;
                case ETypeLayer.topmost:
                    {
                        User32Helper.SetWindowLong(handle, GWLParameter.GWL_HWNDPARENT, 0);
                        User32Helper.SetWindowPos(handle, CStatus.HWND_NOTOPMOST, 0, 0, 0, 0,
                              UFlag.SWP_NOACTIVATE | UFlag.SWP_NOMOVE | UFlag.SWP_NOOWNERZORDER | UFlag.SWP_NOSENDCHANGING | UFlag.SWP_NOSIZE);
                        win.Topmost = true;
                    }
                    break;
            }
        }

        public static string GetBingBk(bool bEn=true)
        {
            // Returns the first quoted path ending in .jpg on the Bing home page, prefixed with
            // the host, or null when there is none. With bEn the ensearch=1 query is added.
            WebClientEx wc = new WebClientEx(6000);
            string pub = "https://cn.bing.com";
            string content = wc.DownloadString($"{pub}/?FORM=BEHPTB{(bEn ? "&ensearch=1" : "")}");

            string url=null;
            string ss = ".jpg\"";
            var iEnd = content.IndexOf(ss);
            if (iEnd > 0)
            {  
                // iEnd moves onto the closing quote. The backward search starts before ".jpg" and
                // finds the opening quote, so for "/img/a.jpg" in quotes the substring is
                // /img/a.jpg. With no opening quote, LastIndexOf gives -1, iStart becomes 0 and no
                // URL is built.
                iEnd += ss.Length-1;
                var iStart = content.LastIndexOf("\"",iEnd-ss.Length)+1;
                if (iStart > 0)
                {
                    url = $"{pub}{content.Substring(iStart, iEnd - iStart)}";
                }
            }

            return url;
        }
        /// <summary>
        /// 设置bing 桌面背景
        /// </summary>
        public static void SetBingBk()
        {
            // Keeps at most one image per day, named yyyyMMdd.jpg in the Image folder under the
            // documents path. If today's file exists, nothing is downloaded or set.
            string dir = CMethod.GetDocumentPath() + @"\Image"; 
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            string dest = Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".jpg");
            if (!File.Exists(dest))
            {
                string url = GetBingBk(false);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    WebClientEx wc = new WebClientEx(6000);
                    wc.DownloadFile(url, dest);
                    // Asks Windows, through SystemParametersInfo, to use the downloaded file as
                    // the desktop background.
                    User32Helper.SystemParametersInfo(0x0014, 1, dest, 0x0001);
                }
            }
        }
        #endregion
    }
}

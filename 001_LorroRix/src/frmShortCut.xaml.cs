using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorroRix.Helper;
using System.Windows.Interop;
using System.Windows.Threading;
using Newtonsoft.Json;
using static LorroRix.HotKey;
using Keys = System.Windows.Forms.Keys;
namespace LorroRix
{
    public partial class frmShortCut : Window
    {
        //全局快捷键
        List<KeyFlags> listKeySys = new List<KeyFlags>();
        /// <summary>
        /// listKeySys and listKeyUser hold the combination captured by the latest key press;
        /// btnConfirm passes them to frmStart.SwitchHotKey.
        /// </summary>
        List<Keys> listKeyUser = new List<Keys>();
        public frmStart f = null;
        public frmShortCut()
        {
            InitializeComponent();
        }
        public frmShortCut(frmStart _f)
        {
            InitializeComponent();
            f = _f;
            // Shows the current hotkey from CState: modifiers joined by '+', then the first user
            // key if one exists, e.g. A+B+F; with no user key only the modifiers appear.
            tbKey.Text = String.Format("{0}{1}", String.Join("+", CState.listKeySys), CState.listKeyUser.Count > 0 ? "+" + CState.listKeyUser[0].ToString() : "");
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left button is no longer down, so the exception is
            // swallowed and no drag takes place.
            try
            {
                DragMove();
            }
            catch (Exception ex)
            {
            }

        }

        private void btnsClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                if (btn == btnConfirm)
                {
                    if (f != null)
                    {
                        // The hotkey is switched only when JudgeHotKeyChange returns true; either
                        // way the window closes.
                        if (CMethod.JudgeHotKeyChange(listKeySys, listKeyUser))
                        {
                            f.SwitchHotKey(listKeySys, listKeyUser);
                            // dicError is cleared after the message so the same failures are not
                            // reported again on a later change.
                            if (f.hotKey.dicError.Count > 0)
                            {
                                MessageBox.Show(CState.clan.GetLanFromEnum(EMulLanguage.hotKeyErr));
                                f.hotKey.dicError.Clear();
                            }
                        }
                    }
                    Close();

                }
                else if (btn == btnCancel)
                {
                    Close();
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Both lists are rebuilt on every key press, so the captured combination is whatever
            // is held down at the last press.
            listKeySys.Clear();
            listKeyUser.Clear();
            List<int> listKeyDownValues = new List<int>();
            foreach (var item in CMethod.DicSysKey)
            {
                if (Keyboard.IsKeyDown(item.Key))//if a specific key is pressed
                {
                    listKeySys.Add(item.Value);
                }
            }
            // Key has several names for one number, so listKeyDownValues skips repeats; modifiers
            // from DicSysKey and value 0 are skipped too.
            foreach (var item in Enum.GetValues(typeof(System.Windows.Input.Key)))
            {
                int i = (int)item;
                if (listKeyDownValues.Contains(i))
                    continue;
                listKeyDownValues.Add(i);
                if (CMethod.DicSysKey.ContainsKey((System.Windows.Input.Key)item))
                    continue;
                if (i != 0 && Keyboard.IsKeyDown((Key)item))
                {
                    Keys vk = (Keys)System.Windows.Input.KeyInterop.VirtualKeyFromKey((Key)item);
                    if (!string.IsNullOrWhiteSpace(LorroRix.Helper.User32Helper.KeyCodeToStr(vk)))//有些按键无法转换，需要忽略
                    {
                        listKeyUser.Add(vk);
                        // The scan stops at the first convertible key, so at most one non-modifier
                        // key is kept.
                        break;
                    }
                }
            }
            string s = CMethod.GetHotKeyText(listKeySys, listKeyUser);
            tbKey.Text = s;
        }
    }


}

/*
 * Creates Windows shortcut files through the Windows Script Host COM object and reads their
 * targets. It also copies or removes them in the current user's Startup folder, which starts their
 * target at logon. Write puts the shortcut next to the executable and returns its path. SetStart
 * copies it into Startup under the same file name, and DelStart and GetCutFullPath use that name
 * to find it there.
 */
using IWshRuntimeLibrary;
using System;
using System.IO;

namespace LorroRix
{
    class CShortcut
    {
        /// <summary>
        /// Returns the full .lnk path, or an empty string after logging on failure. lnkName needs
        /// the .lnk extension, and the suffix ", 0" selects the executable's first icon.
        /// </summary>
        public string Write(string pathexe, string lnkName )
        {
            try
            {
                string lnkDir = Path.GetDirectoryName(pathexe);

                string cutfilename = System.IO.Path.Combine(lnkDir, lnkName );
                //创建Shell实例，并强制转换为WshShell类型
                WshShell shell = new WshShell();
                //创建Shell快捷方式，并强制转换为IWshShortcut类型
                IWshShortcut link = (IWshShortcut)shell.CreateShortcut(cutfilename);
                //设置快捷方式指向文件
                link.TargetPath = pathexe;
                //description
                link.Description = lnkName;
                //设置图标(如果图标文件是一个exe,需要加上一个逗号然后再跟图标的序号)
                link.IconLocation = pathexe + ", 0";
                //保存快捷方式
                link.Save();
                return cutfilename;
            }
            catch (Exception ex)
            {
                WriteLog.Write("Create Shortcut", ex);
                return "";
            }
        }

        /// <summary>
        /// Has no try block, so COM or path errors reach the caller.
        /// </summary>
        public string Read(string pathCut )
        {
            WshShell shell = new WshShell();
            //创建Shell快捷方式，并转换为IWshShortcut类型
            IWshShortcut link = shell.CreateShortcut(pathCut);
            if (link != null)
            {
                //快捷方式指向的文件
                return link.TargetPath;
            }
            else return "";
            
        }
        public void SetStart(string pathCut)
        {
            // Overwrite is true, so calling this again replaces an earlier copy.
            System.IO.File.Copy(pathCut, Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + System.IO.Path.GetFileName(pathCut), true);
        }
        public void DelStart(string pathCut)
        {
            // File.Delete does not throw when the file is already absent.
            System.IO.File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + System.IO.Path.GetFileName(pathCut));
        }
        public string GetCutFullPath(string name)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + name;
        }
    }
}

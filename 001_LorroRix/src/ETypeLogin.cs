using System.Xml.Serialization;

using System.IO;
using System.Windows;

using Microsoft.Win32;
using IWshRuntimeLibrary;
using File = System.IO.File;
using System.Windows.Interop;

using LorroRix.EnumClass;
using LorroRix.Helper;

namespace LorroRix
{
    /// <summary>
    /// A second ETypeLogin in LorroRix.EnumClass uses different numbers. For example, wx is 1 here
    /// while weixin is 3 there.
    /// </summary>
    public enum ETypeLogin
    {
        none = 0,
        wx,
        mailLogin,
        mailRegister
    }
}

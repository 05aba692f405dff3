// Stand-in for Windows Script Host's IWshRuntimeLibrary (a COM library that these machines do
// not have): only the members that CShortcut calls. A shortcut is kept as a small text file of
// its own layout, not as a Windows .lnk file; CreateShortcut on an existing one reads it back.
using System.IO;
using System.Linq;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShell
    {
        public IWshShortcut CreateShortcut(string pathLink)
        {
            return new Shortcut(pathLink);
        }

        class Shortcut : IWshShortcut
        {
            readonly string path;

            public Shortcut(string path)
            {
                this.path = path;
                if (!File.Exists(path))
                    return;
                var values = File.ReadAllLines(path).Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
                values.TryGetValue("TargetPath", out string target);
                values.TryGetValue("Description", out string description);
                values.TryGetValue("IconLocation", out string icon);
                TargetPath = target;
                Description = description;
                IconLocation = icon;
            }

            public string TargetPath { get; set; }
            public string Description { get; set; }
            public string IconLocation { get; set; }

            public void Save()
            {
                File.WriteAllLines(path, new[] { "TargetPath=" + TargetPath, "Description=" + Description, "IconLocation=" + IconLocation });
            }
        }
    }
}

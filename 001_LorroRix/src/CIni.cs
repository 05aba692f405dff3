using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace LorroRix
{
    /// <summary>
    /// The settings file (an ini file in CMethod.GetDocumentPath()), read and written in managed
    /// code. It is kept in UTF-16, as CLanguage.WriteIniNew writes it; sections and keys match
    /// without regard to case.
    /// </summary>
    class CIni
    {
        private readonly string fileName;

        public CIni(string fileName)
        {
            this.fileName = fileName;
        }

        private string FilePath
        {
            get { return Path.Combine(CMethod.GetDocumentPath(), fileName); }
        }

        /// <summary>
        /// The file as last read, kept while its path, time and length stay the same: the texts
        /// ask for the chosen language at every lookup.
        /// </summary>
        private string cachePath;
        private DateTime cacheTime;
        private long cacheLength;
        private List<string> cacheLines;

        private List<string> ReadLines()
        {
            FileInfo file = new FileInfo(FilePath);
            if (!file.Exists)
                return new List<string>();
            if (cacheLines == null || cachePath != file.FullName || cacheTime != file.LastWriteTimeUtc || cacheLength != file.Length)
            {
                cacheLines = File.ReadAllLines(file.FullName).ToList();
                cachePath = file.FullName;
                cacheTime = file.LastWriteTimeUtc;
                cacheLength = file.Length;
            }
            return new List<string>(cacheLines);
        }

        private void WriteLines(List<string> lines)
        {
            cacheLines = null;
            File.WriteAllLines(FilePath, lines, Encoding.Unicode);
        }

        /// <summary>
        /// The line of key in section, or -1; sectionEnd is the line after the section's last
        /// entry, or -1 when the section is missing.
        /// </summary>
        private static int Find(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection) sectionEnd = i + 1;
                    continue;
                }
                if (!inSection) continue;
                if (line.Length > 0) sectionEnd = i + 1;
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The value, or an empty string when the key is missing.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int i = Find(lines, section, key, out sectionEnd);
            return i < 0 ? "" : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// The value, or def when the key is missing or empty.
        /// </summary>
        public string IniReadValue(string section, string key, string def)
        {
            string value = IniReadValue(section, key);
            return value == "" ? def : value;
        }

        /// <summary>
        /// The value as a number, or def when the key is missing or not a number.
        /// </summary>
        public int IniReadInt(string section, string key, int def)
        {
            int value;
            return int.TryParse(IniReadValue(section, key), out value) ? value : def;
        }

        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int i = Find(lines, section, key, out sectionEnd);
            string line = key + "=" + value;
            if (i >= 0)
                lines[i] = line;
            else if (sectionEnd >= 0)
                lines.Insert(sectionEnd, line);
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(line);
            }
            WriteLines(lines);
        }

        public void IniWriteInt(string section, string key, int value)
        {
            IniWriteValue(section, key, value.ToString());
        }

        public void DelKey(string section, string key)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int i = Find(lines, section, key, out sectionEnd);
            if (i < 0) return;
            lines.RemoveAt(i);
            WriteLines(lines);
        }
    }
}

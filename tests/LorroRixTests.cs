/*
 * Tests the LorroRix library's log files, provider sign-in return addresses, Set.ini settings,
 * interface texts, shortcuts, time and hash helpers and the time label shown on a task. A module
 * initializer points HOME at a new temporary folder with a Documents subfolder before any test
 * runs, and the tests find Set.ini and the Log folder through Home.Documents. The settings file,
 * the lanUsing key and the thread culture are shared between tests, so the assembly attribute
 * turns off parallel runs. Tests that depend on that shared state first delete the file or key, or
 * set the culture themselves.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using LorroRix;
using LorroRix.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Holds the per-run home folder and the culture switch that the test classes in this document
    /// share.
    /// </summary>
    public static class Home
    {
        // The user's documents (where LorroRix keeps Set.ini and its logs) in a folder of the run's own.
        [ModuleInitializer]
        internal static void Init()
        {
            // Each run gets a new uniquely named folder, so settings and logs from earlier runs
            // never leak in.
            string home = Directory.CreateTempSubdirectory("home").FullName;
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            // The environment variable is changed, not a .NET setting, so any later lookup of the
            // home folder in this process sees the temporary one.
            Environment.SetEnvironmentVariable("HOME", home);
        }

        /// <summary>
        /// Asks the program for its own documents path, so the tests follow wherever it resolves
        /// instead of assuming HOME/Documents.
        /// </summary>
        public static string Documents => CMethod.GetDocumentPath();

        public static void UseCulture(string name)
        {
            // Only the current thread's culture changes and nothing restores it, so a test that
            // depends on the culture must set it itself.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
        }
    }

    public class WriteLogTests
    {
        string LogDir => Path.Combine(Home.Documents, "Log");

        [Fact]
        public void WriteAppendsToTheDaysFile()
        {
            WriteLog.Write("title1", "message1");
            WriteLog.Write("title2", "message2");
            // The day's file is named from the local date, for example 20240105.txt.
            string text = File.ReadAllText(Path.Combine(LogDir, DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            // Matches searches the whole file, which may already hold entries from this run's
            // other tests; '.' does not cross '\n', so whatever precedes title2 must sit on the
            // line right after message1.
            Assert.Matches("title1\r\nmessage1\r\n.*title2\r\nmessage2", text);
        }

        [Fact]
        public void DelLogDeletesOnlyFilesOlderThanTheDays()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "old.txt"), "");
            // The two files sit 31 and 29 days back on either side of the 30-day limit, so only
            // the older one should go.
            File.SetLastWriteTime(Path.Combine(dir, "old.txt"), DateTime.Now.AddDays(-31));
            File.WriteAllText(Path.Combine(dir, "new.txt"), "");
            File.SetLastWriteTime(Path.Combine(dir, "new.txt"), DateTime.Now.AddDays(-29));
            WriteLog.DelLog(dir, 30);
            Assert.Equal(new[] { "new.txt" }, Directory.GetFiles(dir).Select(Path.GetFileName));
        }

        [Fact]
        public void UploadLogSendsDumpsAndDeletesOnlyThoseUploaded()
        {
            // Created here because no earlier test is guaranteed to have made the Log folder.
            Directory.CreateDirectory(LogDir);
            string stored = Path.Combine(Path.GetTempPath(), "qiniu", "yynotelog");
            // Random names keep these dumps apart from files left in the shared Log folder by
            // other runs.
            string sent = "dump" + Guid.NewGuid().ToString("N") + ".txt", refused = "dump" + Guid.NewGuid().ToString("N") + ".txt";
            File.WriteAllText(Path.Combine(LogDir, sent), "crash");
            File.WriteAllText(Path.Combine(LogDir, refused), "crash");
            File.WriteAllText(Path.Combine(LogDir, "other.txt"), "log");
            // A file cannot be written where a directory of the same name exists, so this dump's
            // upload fails.
            Directory.CreateDirectory(Path.Combine(stored, refused)); // the store cannot take this one

            WriteLog.UploadLog();

            Assert.Equal("crash", File.ReadAllText(Path.Combine(stored, sent)));
            Assert.False(File.Exists(Path.Combine(LogDir, sent)));
            // The dump whose upload failed stays in Log; only the one that reached the store is
            // deleted.
            Assert.True(File.Exists(Path.Combine(LogDir, refused)));
            Assert.True(File.Exists(Path.Combine(LogDir, "other.txt")));
            // other.txt is not a dump, so it is neither sent nor deleted.
            Assert.False(File.Exists(Path.Combine(stored, "other.txt")));
        }
    }

    public class SignInTests
    {
        [Fact]
        public void ProviderReturnAddressesGiveTheTokenAlone()
        {
            var facebook = new CLoginFaceBook();
            // The token is cut from the fragment up to the next '&', or to the end when it is the
            // only value.
            Assert.Equal("tok", facebook.Get_TokenNew("http://login.notes-login.example/#access_token=tok&data_access_expiration_time=1700000000&expires_in=5183"));
            Assert.Equal("tok", facebook.Get_TokenNew("http://login.notes-login.example/#access_token=tok"));
            var google = new CLoginGoogle();
            Assert.Equal("tok", google.Get_Code("https://www.notes-login.example/oauth2callback#access_token=tok&token_type=Bearer"));
            // A return address without access_token, here a denied consent, gives null rather than
            // an empty string.
            Assert.Null(google.Get_Code("https://www.notes-login.example/oauth2callback#error=access_denied"));
        }
    }

    public class SettingsTests
    {
        static string SetIni => Path.Combine(Home.Documents, "Set.ini");

        [Fact]
        public void WriteIniNewWritesTheDefaultSettingsOnceInUtf16()
        {
            // Deleting first makes WriteIniNew start from no file, whatever earlier tests left.
            File.Delete(SetIni);
            CState.clan.WriteIniNew();
            // FF FE is the UTF-16 little-endian byte order mark.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, File.ReadAllBytes(SetIni).Take(2));
            Assert.Equal(new Dictionary<string, string> { { "0", "简体中文" }, { "1", "English" } }, CState.clan.GetLans());

            CState.ini.IniWriteInt("language", "lanNum", 1);
            // Once lanNum is changed to 1, a second call leaves the existing file alone, so
            // GetLans now gives one language instead of the two defaults.
            CState.clan.WriteIniNew();
            Assert.Single(CState.clan.GetLans());
        }

        [Fact]
        public void IniReadsDefaultsWritesAndDeletesKeepingUtf16()
        {
            File.Delete(SetIni);
            CState.clan.WriteIniNew();
            // VerUpdateData is not among the defaults, so the given default 7 comes back, while
            // the font size has a written default of 20.
            Assert.Equal(7, CState.ini.IniReadInt(CString.iniSection, "VerUpdateData", 7));
            Assert.Equal(20, CState.ini.IniReadInt(CString.iniSection, CString.iniFontSize, 7));

            CState.ini.IniWriteInt(CString.iniSection, "VerUpdateData", 3);
            CState.ini.IniWriteInt(CString.iniSection, CString.iniFontSize, 16);
            CState.ini.IniWriteInt("New", "Key", 5);
            // Lower-case section and key names read the value written under Setting and
            // VerUpdateData, so lookup ignores case.
            Assert.Equal(3, CState.ini.IniReadInt("setting", "verupdatedata", 0));
            Assert.Equal(16, CState.ini.IniReadInt(CString.iniSection, CString.iniFontSize, 0));
            Assert.Equal(5, CState.ini.IniReadInt("New", "Key", 0));
            Assert.Equal("简体中文", CState.ini.IniReadValue("language0", "strLangLocal"));

            CState.ini.DelKey(CString.iniSection, "VerUpdateData");
            // After DelKey the read falls back to the given default, and keys in other sections
            // are untouched.
            Assert.Equal(-1, CState.ini.IniReadInt(CString.iniSection, "VerUpdateData", -1));
            Assert.Equal("English", CState.ini.IniReadValue("language1", "strLangLocal"));
            // Reading with Encoding.Unicode checks that writes and deletes kept the file in
            // UTF-16.
            string text = File.ReadAllText(SetIni, Encoding.Unicode);
            Assert.Contains("[Setting]", text);
            Assert.DoesNotContain("VerUpdateData", text);
        }
    }

    public class TextTests
    {
        [Fact]
        public void FixedTextsFollowTheCulture()
        {
            // Without lanUsing the culture alone picks the texts: zh-CN gives Chinese, while zh-TW
            // falls back to English.
            CState.ini.DelKey("language", "lanUsing");
            Home.UseCulture("zh-CN");
            Assert.Equal("登录", CState.clan.GetLanFromEnum(EMulLanguage.login));
            Home.UseCulture("zh-TW");
            Assert.Equal("Login", CState.clan.GetLanFromEnum(EMulLanguage.login));
        }

        [Fact]
        public void TheLanguageChosenInSettingsDecidesTheTexts()
        {
            Home.UseCulture("en-US");
            try
            {
                // Index 0 is 简体中文 and 1 is English, matching GetLans; the stored choice wins over
                // the culture in both directions.
                CState.clan.WriteLanUsing(0);
                Assert.Equal("登录", CState.clan.GetLanFromEnum(EMulLanguage.login));
                Home.UseCulture("zh-CN");
                CState.clan.WriteLanUsing(1);
                Assert.Equal("Login", CState.clan.GetLanFromEnum(EMulLanguage.login));
            }
            finally
            {
                // Removed in finally so later tests again pick texts by culture.
                CState.ini.DelKey("language", "lanUsing");
            }
        }

        [Fact]
        public void AShortcutIsWrittenAndReadBack()
        {
            string exe = Path.Combine(Directory.CreateTempSubdirectory().FullName, "LorroRix.exe");
            File.WriteAllText(exe, "");
            var shortcut = new CShortcut();
            // Write puts the link beside the target under the given name and returns the link's
            // path; Read gives the target back.
            string link = shortcut.Write(exe, CString.ExeLnkName);
            Assert.Equal(Path.Combine(Path.GetDirectoryName(exe), CString.ExeLnkName), link);
            Assert.Equal(exe, shortcut.Read(link));
        }

        [Fact]
        public void TimeCovFormatsAndParses()
        {
            var dt = new DateTime(2024, 1, 5, 13, 45, 30);
            // Seconds are shown when asked for and by default; passing false drops them.
            Assert.Equal("2024-01-05 13:45:30", TimeCov.ToDateTimeStr(dt, true));
            Assert.Equal("2024-01-05 13:45:30", TimeCov.ToDateTimeStr(dt));
            Assert.Equal("2024-01-05 13:45", TimeCov.ToDateTimeStr(dt, false));
            Assert.Equal("2024-01-05 13:45:30", TimeCov.ToDateTimeStr((DateTime?)dt, true));
            Assert.Equal("", TimeCov.ToDateTimeStr((DateTime?)null, true));
            Assert.Equal(dt, TimeCov.ToDateTime("2024-01-05 13:45:30"));
            // Text that does not parse gives CState.dateNull instead of throwing.
            Assert.Equal(CState.dateNull, TimeCov.ToDateTime("never"));
            Assert.Equal(dt, TimeCov.ToDateTimeCanNull("2024-01-05 13:45:30"));
            // An all-zero date string gives null from the nullable version.
            Assert.Null(TimeCov.ToDateTimeCanNull("0000-00-00 00:00:00"));
        }

        [Fact]
        public void Md5IsLowerCaseHexOfUtf8()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CMethod.GetMD5("abc"));
            // A new ModelList starts with the checksum of an empty string.
            Assert.Equal(CMethod.GetMD5(""), new ModelList().checksum);
        }

        [Fact]
        public void CMethodMakesTimestampsIdsAndJsonLists()
        {
            // 2024-01-01 00:00 UTC is 1704067200; four days (345600) and 14:25:30 (51930) more
            // give 1704464730 seconds.
            Assert.Equal(1704464730, CMethod.GetTimeStamp(new DateTime(2024, 1, 5, 14, 25, 30, DateTimeKind.Utc)));
            string id = CMethod.GetTimestampNewGuid("pc_list_");
            // The id is the prefix, a 10-digit timestamp and a 32-digit hex GUID without hyphens;
            // two calls never give the same id here.
            Assert.Matches("^pc_list_[0-9]{10}[0-9a-f]{32}$", id);
            Assert.NotEqual(id, CMethod.GetTimestampNewGuid("pc_list_"));
            // Single quotes are left as they are in the JSON text.
            Assert.Equal("[\"a\",\"b'c\"]", CMethod.SerializeJson(new List<string> { "a", "b'c" }));
            Assert.Equal(new List<string> { "a", "b'c" }, CMethod.DeserializeJson("[\"a\",\"b'c\"]"));
            // Empty or invalid JSON gives an empty list instead of throwing.
            Assert.Empty(CMethod.DeserializeJson(""));
            Assert.Empty(CMethod.DeserializeJson("not json"));
        }

        static string Label(DateTime modified)
        {
            var item = new ModelList { modify_timeEx = modified };
            // Clearing done_timeEx leaves modify_timeEx as the only time set on the task.
            item.done_timeEx = null;
            return item.client_update_timeStr;
        }

        [Fact]
        public void TaskTimeLabelIsTodayYesterdayOrWeekdayAndDate()
        {
            DateTime now = DateTime.Now;
            Home.UseCulture("en-US");
            // Today and yesterday get words; older dates get the weekday and the date; a future
            // date gets an empty label.
            Assert.Equal("Today", Label(now));
            Assert.Equal("Yesterday", Label(now.AddDays(-1)));
            DateTime older = now.AddDays(-9);
            // In en-US the weekday is the DayOfWeek name, for example "Friday 2024-01-05".
            Assert.Equal(older.DayOfWeek + " " + older.ToString("yyyy-MM-dd"), Label(older));
            Assert.Equal("", Label(now.AddDays(2)));
            Home.UseCulture("zh-CN");
            Assert.Equal("昨天", Label(now.AddDays(-1)));
            // In zh-CN the weekday comes from CState.weekdaysZh, indexed by DayOfWeek, which
            // counts from Sunday as 0.
            Assert.Equal(CState.weekdaysZh[(int)older.DayOfWeek] + " " + older.ToString("yyyy-MM-dd"), Label(older));
        }
    }
}

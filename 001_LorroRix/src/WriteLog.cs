/*
 * Appends timestamped entries to text files in a Log folder under the document path, creating the
 * folder when needed. Most entries go to one file per day, named by an eight-digit year, month and
 * day. WriteOneDay writes to a separate LogOther folder. DelLog prunes old files, and UploadLog
 * sends dump files through CQiNiu and deletes each one that uploads. Every write catches its own
 * exceptions, so logging never throws into the caller.
 */
using System;
using System.Text;
using LorroRix.C;
using System.IO;

namespace LorroRix
{
    class WriteLog
    {
        /// <summary>
        /// Writes to the named file instead of the daily one, with the exception's message and
        /// stack trace under the title.
        /// </summary>
        public static void Write(string txtFileName, string title, Exception ex)
        {
            try
            {
                string dirLog = Path.Combine(CMethod.GetDocumentPath(), "Log");
                if (!Directory.Exists(dirLog))
                {
                    Directory.CreateDirectory(dirLog);
                }
                File.AppendAllText(  Path.Combine( dirLog, txtFileName),String.Format( "{0:yyyy-MM-dd HH:mm:ss}  {1}\r\n{2}\r\n{3}\r\n", DateTime.Now,title, ex.Message ,ex.StackTrace ));
            }
            catch (Exception ex2)
            {
            }
        }
        /// <summary>
        /// Flattens the exception into text and passes it to the daily-file overload below.
        /// </summary>
        public static void Write(string title, Exception ex)
        {
            Write(title, string.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
        }
        public static void Write(string title, string message)
        {
            try
            {
                // The name holds no time of day, so every entry from one calendar day goes to the
                // same file.
                string txtFileName = string.Format("{0}.txt",DateTime.Now.ToString("yyyyMMdd"));
                string dirLog = Path.Combine(CMethod.GetDocumentPath(), "Log");
                if (!Directory.Exists(dirLog))
                {
                    Directory.CreateDirectory(dirLog);
                }
                 

                // Each entry is the timestamp, two spaces and the title, then the message on the
                // following lines.
                File.AppendAllText(Path.Combine(dirLog, txtFileName), String.Format("{0:yyyy-MM-dd HH:mm:ss}  {1}\r\n{2}\r\n", DateTime.Now, title, message));
            }
            catch (Exception ex2)
            {
            }
        }

        public static void WriteOneDay(string title, string message,int flag = 0)
        {
            // Only a flag of 3 writes. A call that leaves out the flag, which defaults to 0,
            // writes nothing.
            if (flag != 3) return;
            try
            {
                string txtFileName = string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMdd"));
                string dirLog = Path.Combine(CMethod.GetDocumentPath(), "LogOther");
                if (!Directory.Exists(dirLog))
                {
                    Directory.CreateDirectory(dirLog);
                }
                
                StringBuilder sb = new StringBuilder();
                sb.Append(String.Format(@"{0:yyyy-MM-dd HH:mm:ss}  {1}", DateTime.Now, title ));
                // A blank or whitespace-only message is left out, so the entry stays on one line.
                if (!string.IsNullOrWhiteSpace( message))
                {
                    sb.AppendFormat("\r\n{0}", message );
                }
                sb.AppendFormat("\r\n");
                File.AppendAllText(Path.Combine(dirLog, txtFileName), sb.ToString() );
            }
            catch (Exception ex2)
            {
            }
        }

        public static void WriteTest(string title, Exception ex)
        {
            if (CState.isTest)
            {
            }
        }


        /// <summary>
        /// Deletes every file in pathDir, not in subfolders, that was last written more than
        /// daysPre days ago. For example, 7 removes files older than a week. A missing folder does
        /// nothing. Each file has its own try, so one locked file does not stop the rest.
        /// </summary>
        public static void DelLog(string pathDir, int daysPre)
        {
            if (Directory.Exists(pathDir))
            {
                var ff = Directory.GetFiles(pathDir);
                foreach (string p in ff)
                {
                    try
                    {
                        DateTime t = File.GetLastWriteTime(p);
                        if (t < DateTime.Now.AddDays(-daysPre)) File.Delete(p);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        public static void UploadLog()
        {
            // Skipped entirely in test mode.
            if (CState.isTest) return;
            try
            {
                string dirLog = Path.Combine(CMethod.GetDocumentPath(), "Log");
                if (Directory.Exists(dirLog))
                {
                    // Only files whose names start with dump and end in .txt are uploaded.
                    var fs = Directory.GetFiles(dirLog, "dump*.txt");
                    CQiNiu qiniu = new CQiNiu();
                    foreach (string f in fs)
                    {
                        var bs = File.ReadAllBytes(f);
                        bool isDone = qiniu.UpLoadFile(bs, Path.GetFileName(f));
                        // A file is deleted only after a confirmed upload, so a failed one is
                        // tried again on the next call.
                        if (isDone )
                        {
                            File.Delete(f);
                        }
                    }
                }
            }
            catch (Exception )
            {
            }
        }


    }
}

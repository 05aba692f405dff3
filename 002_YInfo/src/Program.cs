/*
 * Builds an install-success report from a MAC address parsed from ipconfig output, WMI processor
 * and disk identifiers, the client version and the OS version, all gathered into one string
 * dictionary. GetJsonParams turns the dictionary into a flat JSON object, and
 * HttpPostJsonAndHeader posts it with timestamp, version and token headers. Main swallows every
 * exception, so the process always exits without output. The identifier helpers fall back to
 * "unknow", and the poster falls back to an empty string, so a partial report can still be sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Management;

namespace YInfo
{
    public class Program
    {
        //常规安装成功上报
        static void Main(string[] args)
        {
            try
            {
                // The first MAC found in ipconfig's output order is used; an empty list leaves
                // device_id1 as "".
                List<string> macList = GetMacByIPConfig();
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("uid", "0");
                dicPara.Add("event_type", "安装");
                dicPara.Add("event_name", "安装成功");
                dicPara.Add("event_result", "");
                dicPara.Add("device_id1", macList.Count > 0 ? macList[0] : "");
                // GetCpuID returns "" when WMI lists no processor and "unknow" when a query fails.
                dicPara.Add("device_id2", GetCpuID().Trim());
                dicPara.Add("device_id3", GetDiskID().Trim());
                dicPara.Add("client_version", CMethod.versionAndType);
                dicPara.Add("os_version", System.Environment.OSVersion.ToString());

                // A first command-line argument overrides the built-in report URL.
                string address = args.Length > 0 ? args[0] : "https://reports.example/report/commonreport";
                string postJson = GetJsonParams(dicPara);

                // The token is empty, so the authorization header is sent with an empty value; the
                // response text is discarded.
                HttpPostJsonAndHeader(address, postJson, "");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the JSON by hand in dictionary enumeration order, so Main's Add order sets the
        /// key order. Traced: uid "0" parses and reads back as "0", so it is written as "uid":0,
        /// while an empty event_result fails TryParse and is written as "event_result":"".
        /// </summary>
        public static string GetJsonParams(Dictionary<string, string> mdicPara)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{");
            int i = 0;
            foreach (KeyValuePair<string, string> item in mdicPara)
            {
                // A comma goes before every pair except the first, so there is no trailing comma
                // and an empty dictionary gives "{}".
                if (i > 0)
                    sb.Append(",");
                decimal result;
                // A value is written as a number only when it reads back the same in the invariant
                // culture, so "12.5" is a number while "0012" or "1,5" stay strings.
                bool bDecimal = decimal.TryParse(item.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out result)
                    && result.ToString(System.Globalization.CultureInfo.InvariantCulture) == item.Value;
                sb.Append(string.Format("\"{0}\":{1}", item.Key, bDecimal ? item.Value : $"\"{item.Value}\""));
                i++;
            }
            sb.Append("}");

            return sb.ToString();
        }
        // 通过ipconfig命令获取Mac地址
        public static List<string> GetMacByIPConfig()
        {
            // Reads `ipconfig /all` line by line and keeps any trimmed line with exactly five
            // hyphens. For example, "Physical Address. . . : 00-1A-2B-3C-4D-5E" loses its hyphens
            // and its last 12 characters, "001A2B3C4D5E", are kept.
            List<string> MacList = new List<string>();
            ProcessStartInfo startInfo = new ProcessStartInfo("ipconfig", "/all");
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.CreateNoWindow = true;

            Process p = Process.Start(startInfo);

            System.IO.StreamReader strm = p.StandardOutput;

            string strLine = strm.ReadLine();


            while (strLine != null)
            {
                if (!string.IsNullOrEmpty(strLine))
                {
                    strLine = strLine.Trim();
                    int count = 0;
                    for (int i = 0; i < strLine.Length; i++)
                    {
                        char c = strLine[strLine.Length - 1 - i];
                        if (c == '-')
                        {
                            count++;
                        }
                    }

                    if (count == 5)
                    {
                        string mac = strLine.Replace("-", "");
                        // If the line has fewer than 12 characters once its hyphens are removed,
                        // Substring throws, and the exception reaches Main's catch.
                        string mainMac = mac.Substring(mac.Length - 12, 12);
                        MacList.Add(mainMac);
                    }

                }
                strLine = strm.ReadLine();

            }

            // Standard output is read to its end before waiting, so the child process never blocks
            // on a full output pipe.
            p.WaitForExit();
            p.Close();
            strm.Close();

            return MacList;
        }

        public static string GetCpuID()
        {
            try
            {
                // The loop overwrites cpuid for each processor, so the last instance's ProcessorId
                // is returned. A null property value throws here, and the catch turns that into
                // "unknow".
                string cpuid = "";
                //创建ManagementClass对象
                ManagementClass mclass = new ManagementClass("Win32_Processor");
                //创建ManagementObjectCollection对象
                ManagementObjectCollection moc = mclass.GetInstances();
                //遍历ManagementObjectCollection中的所有ManagementObject对象
                foreach (ManagementObject mo in moc)
                {
                    //返回指定CPU的ID
                    cpuid = mo.Properties["ProcessorId"].Value.ToString();
                }
                moc.Dispose();
                mclass.Dispose();
                return cpuid;
            }
            catch
            {
                return "unknow";
            }
        }

        public static string GetDiskID()
        {
            // Only the first physical media instance's SerialNumber is taken. No instances, a
            // failed query or a null value all give "unknow".
            string DiskId = "unknow";
            try
            {
                ManagementClass mclass = new ManagementClass("Win32_PhysicalMedia");
                ManagementObjectCollection moc = mclass.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    DiskId = mo.Properties["SerialNumber"].Value.ToString();
                    break;
                }
            }
            catch (Exception)
            {
                return DiskId;
            }
            return DiskId;
        }
        //固定方法发送Post Json请求和header头域
        internal static string HttpPostJsonAndHeader(string url, string jsonParas, string token)
        {
            //创建一个HTTP请求  
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            // The cast yields null for request types other than HTTP, and the method then returns
            // an empty string.
            if (request == null)
            {
                return string.Empty;
            }
            // The header carries the current time converted by CMethod.GetTimeStamp, in whole
            // seconds.
            request.Headers.Add("X-Dalsara-Timestamp", CMethod.GetTimeStamp(DateTime.Now).ToString());
            request.Headers.Add("X-Dalsara-AppVersion", CMethod.versionAndType);
            request.Headers.Add("X-Dalsara-Authorization", token);
            request.Method = "POST";//上传json方式  
            request.ContentType = "application/json";
            byte[] paramBytes = Encoding.UTF8.GetBytes(jsonParas);
            // ContentLength must be the UTF-8 byte count and not the string length, because each
            // Chinese character in the event fields takes three bytes.
            request.ContentLength = paramBytes.Length;
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    //转化为byte发送  
                    stream.Write(paramBytes, 0, paramBytes.Length);
                    stream.Close();
                }
                using (HttpWebResponse webResponse = request.GetResponse() as HttpWebResponse)
                {
                    // GetResponse throws WebException for error statuses, and the catch below
                    // turns that into an empty string. This branch covers other non-OK success
                    // statuses.
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        Stream stream = webResponse.GetResponseStream();
                        StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                        // 读取  
                        return reader.ReadToEnd();
                    }
                    else
                    {
                        return string.Empty;

                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

    }
}

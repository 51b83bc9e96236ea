// Stand-in for the BLSoft utility library that FormMain uses: ErrorLog, which appends timestamped
// lines to a log file beside the program, and FlowConnect, which reads a Flow server's
// preferences over HTTP. Only the members FormMain calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml.Linq;

namespace BLSoft
{
    public enum ErrorLogType
    {
        INFO,
        ERROR
    }

    /// <summary>
    /// Appends one line per call to ErrorLog.txt in the program's folder. The reader's background
    /// workers log too, so writes are serialised.
    /// </summary>
    public static class ErrorLog
    {
        private static readonly object locker = new object();

        private static readonly string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt");

        public static void Log(string message)
        {
            Log(ErrorLogType.INFO, message);
        }

        public static void Log(ErrorLogType type, string message)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1,-5} {2}{3}", DateTime.Now, type, message, Environment.NewLine);
            lock (locker)
            {
                File.AppendAllText(fileName, line);
            }
        }
    }

    /// <summary>
    /// The preferences of one Flow server, read from the document at
    /// http://{url}/preferences.xml:
    /// &lt;preferences&gt;&lt;preference name="DBLocation"&gt;host&lt;/preference&gt;...&lt;/preferences&gt;
    /// </summary>
    public class FlowConnect
    {
        private readonly string url;

        public FlowConnect(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// An unreachable server or a document that is not a preferences list is logged and gives
        /// empty preferences.
        /// </summary>
        public FlowPreferences GetPreferences()
        {
            FlowPreferences preferences = new FlowPreferences();
            string address = "http://" + url.TrimEnd('/') + "/preferences.xml";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
                request.Timeout = 10000;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    XElement root = XElement.Load(stream);
                    if (root.Name.LocalName != "preferences")
                    {
                        throw new InvalidDataException("not a preferences document");
                    }
                    foreach (XElement preference in root.Elements("preference"))
                    {
                        preferences.values[(string)preference.Attribute("name") ?? string.Empty] = preference.Value.Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Log(ErrorLogType.ERROR, "Flow preferences from " + address + ": " + ex.Message);
            }
            return preferences;
        }
    }

    public class FlowPreferences
    {
        internal readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>The named value, or an empty string when the server did not give it.</summary>
        public string GetValue(string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : string.Empty;
        }
    }
}

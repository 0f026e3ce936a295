// Stand-in for the CefSharp browser engine, which no registry serves here: the engine's settings.
using System.Collections.Generic;

namespace CefSharp
{
    public class CefSettings
    {
        public CefSettings()
        {
            CefCommandLineArgs = new Dictionary<string, string>();
        }

        public string LogFile { get; set; }
        public LogSeverity LogSeverity { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public string CachePath { get; set; }
        public string UserAgent { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; private set; }
    }
}

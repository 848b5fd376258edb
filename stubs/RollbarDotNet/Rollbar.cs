// Stand-in for RollbarDotNet, the error-reporting service. Nothing is sent anywhere: once Init has
// been given a configuration, Report keeps the last reports in memory (Reports, oldest first).
using System;
using System.Collections.Generic;

namespace RollbarDotNet
{
    public enum ErrorLevel { Error }

    public class RollbarConfig
    {
        public string AccessToken { get; set; }
        public string Environment { get; set; }
    }

    public static class Rollbar
    {
        const int KeptReports = 50;

        public static RollbarConfig Config { get; private set; }
        public static readonly List<(DateTime Time, Exception Exception, ErrorLevel Level, Dictionary<string, object> Custom)> Reports
            = new List<(DateTime, Exception, ErrorLevel, Dictionary<string, object>)>();

        public static void Init(RollbarConfig config) => Config = config;

        public static void Report(Exception exception, ErrorLevel level, IDictionary<string, object> custom = null)
        {
            if (Config == null) return;
            lock (Reports)
            {
                Reports.Add((DateTime.Now, exception, level, custom == null ? null : new Dictionary<string, object>(custom)));
                if (Reports.Count > KeptReports) Reports.RemoveAt(0);
            }
        }
    }
}

// Stand-in for Enterprise Library 5 Logging (not served by any registry): Logger.Write appends
// one line to trace.log in the application folder, which the application-log job reads.
using System;
using System.IO;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public static class Logger
    {
        private static readonly object _lock = new object();

        public static string LogFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "trace.log"); }
        }

        public static void Write(object message, string category, int priority)
        {
            lock (_lock)
            {
                File.AppendAllText(LogFilePath, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} [{2}] {3}{4}",
                    DateTime.Now, category, priority, message, Environment.NewLine));
            }
        }
    }
}

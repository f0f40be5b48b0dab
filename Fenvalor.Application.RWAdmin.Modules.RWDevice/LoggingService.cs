using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Fenvalor.Application.RWAdmin.Common.Services;
using Unity;


namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// Logging service for log any error and information occurred in common agent.
    /// </summary>
    public class LoggingService : ILoggingService
    {                
        /// <summary>
        /// Constructs the Logging Service
        /// </summary>
        public LoggingService()
        {
            ActionLogs = new ObservableCollection<string>();
            ErrorLogs = new ObservableCollection<string>();
        }

        /// <summary>
        /// All information
        /// </summary>
        public ObservableCollection<string> ActionLogs { get; set; }

        /// <summary>
        /// All error logs
        /// </summary>
        public ObservableCollection<string> ErrorLogs { get; set; }

        /// <summary>
        /// This apis used to log the action, information witch is performing by the system
        /// </summary>
        /// <param name="pMessage">Actual logging message</param>
        public void LogAction(string pMessage)
        {
            try
            {
                ActionLogs.Add(pMessage);
            }
            catch { }

            // With lretries++ < 3 in a do-while, the write is attempted up to 4 times: the first
            // try plus 3 retries.
            int lretries = 0;
            bool lSuccess = false;
            do
            {
                try
                {
                    // The relative path "debug.log" resolves against the current working directory
                    // and is opened in append mode.
                    StreamWriter lstr = new StreamWriter("debug.log", true);
                    // The timestamp holds the time of day only, with no date.
                    lstr.WriteLine(DateTime.Now.ToLongTimeString() + " : " + pMessage);
                    lstr.Close();
                    lSuccess = true;
                }
                catch { }
            }
            while (lretries++ < 3 && !lSuccess);
        }

        ///<summary>
        /// This method will Fetch all ActionLogs
        /// </summary>
        /// <returns>List of logs</returns>
        public List<string> GetActionLogs()
        {
            // Returns a copy, so later logging does not change the returned list.
            return ActionLogs.ToList<string>();
        }

        /// <summary>
        /// This apis used to log the error occurred by the system
        /// </summary>
        /// <param name="pMessage">Actual logging message</param>
        public void LogError(string pMessage)
        {
            try
            {
                // Error messages are kept in memory only and are not written to debug.log.
                ErrorLogs.Add(pMessage);
            }
            catch { }
        }
        ///<summary>
        /// This method will Fetch all ErrorLogs
        /// </summary>
        /// <returns>List of logs</returns>
        public List<string> GetErrorLogs()
        {
            return ErrorLogs.ToList<string>();
        }
    }
}

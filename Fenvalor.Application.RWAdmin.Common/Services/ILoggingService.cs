/*
 * Contract for two logs, actions and errors, each exposed as a settable observable collection for
 * binding, written through a log method and readable as a plain list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Fenvalor.Application.RWAdmin.Common.Services
{
    public interface ILoggingService
    {
        ObservableCollection<string> ActionLogs
        {
            get;
            set;
        }

        void LogAction(string pMessage);
        List<string> GetActionLogs();
       

        ObservableCollection<string> ErrorLogs
        {
            get;
            set;
        }

        void LogError(string pMessage);
        List<string> GetErrorLogs();
    }
}

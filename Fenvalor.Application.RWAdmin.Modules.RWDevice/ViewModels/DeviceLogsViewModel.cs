/*
 * Backs a log viewer dialog that shows one log's text in DeviceLog and lets the user refresh,
 * clear or save it. When LogName is View_Application_Log, the text is read from trace.log in the
 * application's base directory. For any other LogName, the ShellAccess assigned by the caller
 * downloads or clears the log on the device, and the returned Response is handled by its
 * OperationStatus. Outcomes are reported through the error dialog, the logging service, the status
 * bar and the EnterpriseLibLoggerAdapter logger. ShellAccess, LogName, LocalHostFileName and the
 * device IP and name are all set from outside after construction.
 */
using System;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Microsoft.Win32;
using System.IO;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// IDisposable is implemented with an empty Dispose, so disposing this view model releases
    /// nothing.
    /// </summary>
    public class DeviceLogsViewModel : BaseViewModel, IDisposable
    {
        #region local variables

        /// <summary>
        /// Name string handed to SetPropertyValue together with the DeviceLog backing field; it
        /// equals the property's name, and SEARCHTEXT plays the same role for SearchText.
        /// </summary>
        private const string DEVICELOG = "DeviceLog";
        private const string SEARCHTEXT = "SearchText";
        private IStatusBarService _statusBarService;
        private IDialogService _dialogService;
        private IUnityContainer _container;
        /// <summary>
        /// Receives the short user-facing entries through LogAction and LogError, while _logger
        /// receives the detailed technical text with a category and a priority.
        /// </summary>
        private ILoggingService _loogingService;
        /// <summary>
        /// Taken from the static GetInstance rather than from the container; every catch block in
        /// this class writes to it.
        /// </summary>
        private EnterpriseLibLoggerAdapter _logger;
        /// <summary>
        /// Starts empty and is replaced as a whole by each successful read, download or clear;
        /// SaveMyFile writes this same text to disk.
        /// </summary>
        private string _DeviceLog = string.Empty;
        private string _SearchText = string.Empty;
        /// <summary>
        /// Called only on a connection failure, to remove the stored password for the ShellAccess
        /// host.
        /// </summary>
        private IDevicePassWordService _DevicePassWordService;
        /// <summary>
        /// Public field assigned by whoever opens the dialog; ClearLog and the device branch of
        /// Refresh dereference it, so it must be set before those commands run, otherwise the
        /// exception ends up in their catch blocks.
        /// </summary>
        public ShellAccess _ShellAccess;
        #endregion local variables

        #region Properties

        public DelegateCommand INext { get; set; }
        public DelegateCommand IPrevious { get; set; }
        public DelegateCommand IClearLog { get; set; }
        public DelegateCommand IRefresh { get; set; }
        public DelegateCommand IExit { get; set; }
        public DelegateCommand ISave { get; set; }
        public DelegateCommand ILoaded { get; set; }
        public string DeviceLog
        {
            get { return _DeviceLog; }
            set { SetPropertyValue(ref _DeviceLog, value, DEVICELOG); }
        }

        public string SearchText
        {
            get { return _SearchText; }
            set { SetPropertyValue(ref _SearchText, value, SEARCHTEXT); }
        }

        /// <summary>
        /// Chooses the source: View_Application_Log means the local trace.log, and any other value
        /// is passed to ShellAccess as the device log to download or clear.
        /// </summary>
        public MenuItemSelection LogName { get; set; }
        /// <summary>
        /// _DeviceIP and _DeviceName only feed messages, where the result of Helper.GetName on both
        /// is appended right after the IP.
        /// </summary>
        public string _DeviceIP { get; set; }

        /// <summary>
        /// Passed to ShellAccess.ClearLog along with LogName; DownloadLog does not receive it.
        /// </summary>
        public string LocalHostFileName { get; set; }

        public string _DeviceName { get; set; }

        #endregion Properties

        #region constructors

        /// <summary>
        /// Constructor which initializes the parameters as necessary
        /// </summary>
        public DeviceLogsViewModel(IUnityContainer container, IDialogService dialogService)
        {
            // Services are resolved from the container, except the dialog service, which is
            // injected, and the logger, which comes from GetInstance; any exception during setup
            // is handled and logged instead of rethrown, so the object is still created.
            try
            {
                _container = container;
                _statusBarService = _container.Resolve<IStatusBarService>();
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _dialogService = dialogService;

                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();



                // Each command is bound to its handler with CanExecute, which always allows
                // execution.
                IExit = new DelegateCommand(CloseDialog, CanExecute);
                IClearLog = new DelegateCommand(ClearLog, CanExecute);
                IRefresh = new DelegateCommand(Refresh, CanExecute);
                ISave = new DelegateCommand(SaveMyFile, CanExecute);
                ILoaded = new DelegateCommand(CtrlLoaded, CanExecute);

                DeviceLog = string.Empty;
                // This constructor has not assigned LogName, so the branch depends on the value
                // LogName holds at this point; a LogName set later takes effect when Refresh runs.
                if (this.LogName == MenuItemSelection.View_Application_Log)
                {

                    ShowApplicationLogs();
                }
            }
            catch (Exception ex)
            {
                //Log the error in logfile
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }

        }
        #endregion constructors
        #region Other Methods

        /// <summary>
        /// Close button - Close the dialog
        /// </summary>
        private void CloseDialog()
        {
            // A failure to close is handled and logged, not rethrown to the command.
            try
            {
                _dialogService.CloseEmptyDialog();
            }
            catch (Exception ex)
            {
                //Log the error in logfile
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Clears the log.
        /// </summary>
        private void ClearLog()
        {
            try
            {
                // The view is emptied before the device is contacted, so for every outcome except
                // Success, and also after an exception, it stays empty.
                DeviceLog = string.Empty;
                // The Response carries OperationStatus plus Result, ErrorMessage and ErrorInfo,
                // which the cases below use in different combinations.
                Response _result = _ShellAccess.ClearLog(this.LogName, LocalHostFileName);

                switch (_result.OperationStatus)
                {
                    // Besides the dialog, action, error, status bar and logger messages, this case
                    // removes the stored password for _ShellAccess.Host as its last step.
                    case Status.ConnectionFailed: //could not connect to client
                        _dialogService.OpenErrorDialog("Clearing the log file(s) failed. Could not connect to client.");
                        _loogingService.LogAction("Clearing the  log file(s) failed. Could not connect to client.");
                        _loogingService.LogError("Clearing the  log file(s) failed. Could not connect to client : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                        _statusBarService.DisplayMessage("Clearing the log file(s) failed. Could not connect to client.");
                        _logger.Log("Clearing the log file(s) failed. Could not connect to client for executing SSH command.\\n Command:\nError Message : " + _result.ErrorInfo + "\n" + "Host:" + _DeviceIP, Category.Exception, Priority.High);
                        _DevicePassWordService.RemoveDevicePassword(_ShellAccess.Host);
                        break;
                    case Status.Success: //Executed command successfully
                        // The device's Result text replaces the emptied view.
                        DeviceLog = _result.Result;
                        _loogingService.LogAction("Cleared the log file(s) for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                        _statusBarService.DisplayMessage("Cleared the log file(s) for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                        _logger.Log("Cleared the log file(s). Executed command successfully.\\n Command:\n" + "Host:" + _DeviceIP, Category.Info, Priority.None);
                        break;
                    // Failure shows ErrorInfo in the dialog, while Warning below shows
                    // ErrorMessage; both write the same short text to the logging service and the
                    // status bar.
                    case Status.Failure: //Executing command failed
                        _dialogService.OpenErrorDialog("Clearing the log file failed for device\n" + _result.ErrorInfo);
                        _loogingService.LogAction("Clearing the log file failed for device\n");
                        _loogingService.LogError("Clearing the log file failed for device\n");
                        _statusBarService.DisplayMessage("Clearing the log file failed for device\n");
                        _logger.Log("Clearing the log file failed for device\\n. Executing command failed.\\n Command:\nHost:" + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName) + "\n" + "Error Message : " + _result.ErrorMessage + "\n" + "Error Info : " + _result.ErrorInfo, Category.Exception, Priority.Medium);
                        break;
                    case Status.Warning: //More than one file exists in the specified folder
                        _dialogService.OpenErrorDialog("Clearing the log file failed for device\n.\n" + _result.ErrorMessage);
                        _loogingService.LogAction("Clearing the log file failed for device\n");
                        _loogingService.LogError("Clearing the log file failed for device\n");
                        _statusBarService.DisplayMessage("Clearing the log file failed for device\n");
                        _logger.Log("Clearing the log file failed for device\\n. Executing command failed.\\n Command:\nHost:" + _DeviceIP + "\n" + "Error Message : " + _result.ErrorMessage + "\n" + "Error Info : " + _result.ErrorInfo, Category.Exception, Priority.Medium);
                        break;
                    // Any other status reports nothing and leaves the view empty.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                //Log the error in logfile
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Refresh
        /// </summary>
        private void Refresh()
        {
            try
            {
                // The application log is read again from trace.log; it has no device behind it.
                if (this.LogName == MenuItemSelection.View_Application_Log)
                {
                    ShowApplicationLogs();
                    return;
                }
                // DownloadLog receives only LogName, and the status handling mirrors ClearLog.
                // DeviceLog is not emptied first, so a failed download keeps the text that was
                // shown before.
                Response _result = _ShellAccess.DownloadLog(this.LogName);

                switch (_result.OperationStatus)
                {
                    case Status.ConnectionFailed: //could not connect to client
                        _dialogService.OpenErrorDialog("Downloading the log file(s) failed. Could not connect to client.");
                        _loogingService.LogAction("Downloading the log file(s) failed. Could not connect to client.");
                        _loogingService.LogError("Downloading the log file(s) failed. Could not connect to client :" + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                        _statusBarService.DisplayMessage("Downloading the log file(s) failed. Could not connect to client.");
                        _logger.Log("Downloading the log file(s) failed. Could not connect to client for executing SSH command.\\n Command:\nError Message : " + _result.ErrorInfo + "\n" + "Host:" + _DeviceIP, Category.Exception, Priority.High);
                        // As in ClearLog, a connection failure also drops the stored password for
                        // the host.
                        _DevicePassWordService.RemoveDevicePassword(_ShellAccess.Host);
                        break;
                    case Status.Success: //Executed command successfully
                        DeviceLog = _result.Result;
                        _loogingService.LogAction("Downloaded the log file(s) for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                        _statusBarService.DisplayMessage("Downloaded the log file(s) for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                        _logger.Log("Downloaded the log file(s). Executed command successfully.\\n Command:\n" + "Host:" + _DeviceIP, Category.Info, Priority.None);
                        break;
                    case Status.Failure: //Executing command failed
                        _dialogService.OpenErrorDialog("Could not downloaded the log file(s) for device" + "\n" + _result.ErrorInfo);
                        _loogingService.LogAction("Could not downloaded the log file(s) for device");
                        _loogingService.LogError("Could not downloaded the log file(s) for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                        _statusBarService.DisplayMessage("Could not downloaded the log file(s) for device");
                        _logger.Log("Could not downloaded the log file(s) for device. Executing command failed.\\n Command:\nHost:" + _DeviceIP + "\n" + "Error Message : " + _result.ErrorMessage + "\n" + "Error Info : " + _result.ErrorInfo, Category.Exception, Priority.Medium);
                        break;
                    case Status.Warning: //More than one file exists in the specified folder
                        _dialogService.OpenErrorDialog("Could not downloaded the log file(s) for device" + ".\n" + _result.ErrorMessage);
                        _loogingService.LogAction("Could not downloaded the log file(s) for device");
                        _loogingService.LogError("Could not downloaded the log file(s) for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                        _statusBarService.DisplayMessage("Could not downloaded the log file(s) for device");
                        _logger.Log("Could not downloaded the log file(s) for device. Executing command failed.\\n Command:\nHost:" + _DeviceIP + "\n" + "Error Message : " + _result.ErrorMessage + "\n" + "Error Info : " + _result.ErrorInfo, Category.Exception, Priority.Medium);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                //Log the error in logfile
                RWExceptionHandler.HandleException(ex);
                // Unlike the other handlers, this catch also shows an error dialog, and its log
                // entry leaves out the exception text; RWExceptionHandler still receives the
                // exception itself.
                _logger.Log("Exception occurred when tried refresh the log", Category.Exception, Priority.High);
                _dialogService.OpenErrorDialog("Could not refresh the log file(s) for device");
            }
        }
        /// <summary>
        /// Run through the ILoaded command; it only switches the status bar's processing state off.
        /// </summary>
        public void CtrlLoaded()
        {
            _statusBarService.ProcessingOff();
        }



        /// <summary>
        /// Save
        /// </summary>
        public void SaveMyFile()
        {
            try
            {

                // The save action is logged and shown on the status bar before the dialog opens,
                // so it is recorded even when the user cancels.
                _loogingService.LogAction("Save the log file(s) for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                _statusBarService.DisplayMessage("Save the log file(s) for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                // ShowDialog returns a nullable bool, and only true proceeds; false or null go to
                // the cancel branch, which logs an error.
                SaveFileDialog dlg = new SaveFileDialog();
                // The text filter is listed first and all files second; the suggested name is
                // Untitled.
                dlg.Filter = "Notepad documents (.txt)|*.txt|Show All Files (*.*)|*.*";
                dlg.FileName = "Untitled";
                dlg.Title = "Save";
                //When user clicks ok, check if the file already exists - if it does, it is moved aside and a new one gets created with the chosen filename
                if (dlg.ShowDialog() == true)
                {
                    // An existing file is renamed instead of overwritten: the tick count and
                    // ".txt" are appended to the whole chosen path, so dev.txt with Ticks 1234
                    // becomes dev.txt1234.txt.
                    if (System.IO.File.Exists(dlg.FileName))
                    {
                        var newFileName = dlg.FileName + DateTime.Now.Ticks + ".txt";
                        System.IO.File.Move(dlg.FileName, newFileName);
                    }
                    // CreateText makes a new file at the chosen path, and WriteLine adds a line
                    // terminator after the log text.
                    TextWriter logfile = System.IO.File.CreateText(dlg.FileName);
                    logfile.WriteLine(DeviceLog);
                    logfile.Close();
                }
                else
                {
                    _loogingService.LogError("Path not provided for save the log file(s). Operation cancelled for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
                }
            }
            catch (Exception ex)
            {
                //Log the error in logfile
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                _loogingService.LogError("Save the log file(s) failed for device : " + _DeviceIP + Helper.GetName(_DeviceIP, _DeviceName));
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute].
        /// </summary>
        /// <returns></returns>
        private bool CanExecute()
        {
            // Always true, so every command built with it is always enabled.
            return true;
        }

        /// <summary>
        /// Shows the application logs.
        /// </summary>
        private void ShowApplicationLogs()
        {



            // Reads the whole of trace.log from the application's base directory into DeviceLog.
            // If opening or reading fails, the exception is handled here, DeviceLog keeps its
            // earlier text and the failure goes to the logger, logging service and status bar.
            try
            {
                // Shared read, so the log can be read while the logger still holds it open.
                using (FileStream lStream = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + @"trace.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader lReader = new StreamReader(lStream))
                {
                    DeviceLog = lReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                //Log the error in logfile
                RWExceptionHandler.HandleException(ex);
                // The formatted entry records the exception message, the stack trace and the full
                // path that was tried.
                string exMessage = "Exception occurred when tried to read application log.Exception:{0} \nStalkTrace:{1} \nFilePath:{2}";
                exMessage = string.Format(exMessage, ex.Message, ex.StackTrace, System.AppDomain.CurrentDomain.BaseDirectory + @"trace.log");
                _logger.Log(exMessage, Category.Exception, Priority.High);
                _loogingService.LogAction("Could not load the application logs.");
                _loogingService.LogError("Could not load the application logs.");
                _statusBarService.DisplayMessage("Could not load the application logs.");
            }
        }

        #endregion Other Methods

        /// <summary>
        /// Hooks required by BaseViewModel; this view model registers no property map, raises no
        /// commands in them and validates nothing.
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }

        protected override void RaiseCommands()
        {
        }

        public override void Validate()
        {
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {

        }
    }
}

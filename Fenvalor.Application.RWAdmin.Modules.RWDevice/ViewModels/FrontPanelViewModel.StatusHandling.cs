/*
 * Uploads a certificate file to a device over FTP or SFTP, imports it into the device's Java trust
 * store, downloads the resulting cacerts file to a local copy and reboots the unit, reporting the
 * outcome through ref parameters. Background-worker completion handlers read a
 * ThreadCommonParameters result, decrement the shared DeviceCount, hide the processing indicator
 * when it reaches zero and pass the response to HandleError. HandleError logs according to the
 * response status and forwards to HandleOperationStatus, which replaces or appends the device's
 * row in the status list, matched by IP. AddReadyMessage marks devices ready through that same
 * path, and the remaining methods open the log and About dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using Fenvalor.Application.RWAdmin.Services;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// Sets up the View Models for Device.FrontPanelView.xaml
    /// </summary>
    public partial class FrontPanelViewModel : BaseViewModel
    {
        /// <summary>
        /// Uploads the device certificate
        /// </summary>
        /// <param name="pDeviceIpAddress">contains device ip address</param>
        /// <param name="pFilePath">contains path of file to be uploaded</param>
        /// <param name="pAlias">contains device alias</param>
        /// <param name="lShellAccess">contains shell aceess</param>
        /// <param name="pResponse">contains output response</param>
        /// <param name="pMessage">contains status message</param>
        bool UploadCertificateProcess(string pDeviceIpAddress, string pFilePath, string pAlias, ShellAccess lShellAccess, ref Response pResponse, ref string pMessage, string pDeviceName)
        {
            string lTargetFilePath;
            string lTargetCertificatePath;
            string lCertificateImportCommand;
            string lPlatform;
            string lCacertsPath;
            string lUploadUserName;
            Response lProtocolResponse;
            // Starts false, so an exception thrown before the upload call leaves the upload
            // counted as not done.
            bool lUploaded = false;
            System.IO.FileStream stream;
            try
            {
                lCacertsPath = string.Empty;
                lProtocolResponse = null;
                // The device type response also becomes the first value of pResponse, so the
                // failure branches below set their status on this same object unless a later call
                // has replaced it.
                pResponse = lShellAccess.GetDeviceType();

                // Only the exact text "RW10" selects these settings; every other result, including
                // an unexpected one, takes the RW20 branch.
                if (pResponse.Result.ToString() == "RW10")
                {
                    lTargetFilePath = string.Format(@"ftp://{0}/{1}", pDeviceIpAddress, "Admin.cer");
                    lUploadUserName = ConfigurationSettings.GetAppSetingValue("ftpRW10Pwd").ToString();

                    // The device-side path of the same uploaded file; the import reads it and
                    // RemoveFile deletes it afterwards.
                    lTargetCertificatePath = "/home/appliance/backup/websigns/" + "Admin.cer";
                    lPlatform = "RW10";
                    // The device trust store that is downloaded back once the import succeeds.
                    lCacertsPath = "/opt/jre/lib/security/cacerts";
                }
                else
                {
                    lTargetFilePath = string.Format(@"ftp://{0}/backup/upgrade/{1}", pDeviceIpAddress, "Admin.cer");
                    lUploadUserName = ConfigurationSettings.GetAppSetingValue("PuttyUser").ToString();

                    lTargetCertificatePath = "/home/root/backup/upgrade/" + "Admin.cer";
                    lPlatform = "RW20";

                    // Default trust store path, replaced below only when the version check
                    // succeeds.
                    lCacertsPath = "/opt/ejre1.6.0_10/lib/security/cacerts";

                    // A failed version lookup is ignored, so the default cacerts path stays in use
                    // and the upload still goes ahead.
                    try
                    {
                        lProtocolResponse = lShellAccess.GetDeviceVersion();
                        // The newer path is used when CompareVersions returns zero or more for the
                        // device's version against the fixed version string.
                        if (Helper.CompareVersions(lProtocolResponse.Result, "4.6.0.5") >= 0)
                        {
                            lCacertsPath = "/opt/java/lib/security/cacerts";
                        }
                    }
                    catch { }

                    // This response is reused below to pick SFTP or FTP, so it must be the last
                    // value assigned to lProtocolResponse before the upload; on RW10 it
                    // stays null and plain FTP is used.
                    lProtocolResponse = lShellAccess.GetFileTransferProtocol();
                    if (lProtocolResponse.Result.Equals("sftp"))
                    {
                        lTargetFilePath = lTargetFilePath.Replace("ftp://", "sftp://");
                    }

                }

                try
                {
                    lUploaded = false;
                    if (lProtocolResponse != null && lProtocolResponse.Result.Equals("sftp"))
                    {
                        // Both upload paths log in with the same user name and the device root
                        // password held by the shell access object.
                        lUploaded = Helper.UploadFileToServerUsingSFTP(lTargetFilePath, lUploadUserName, lShellAccess.DeviceRootPassword.ToString(), pFilePath.ToString(), true);
                    }
                    else
                    {
                        lUploaded = Helper.UploadFileToServer(lTargetFilePath, lUploadUserName, lShellAccess.DeviceRootPassword.ToString(), pFilePath.ToString(), true);
                    }

                    if (lUploaded)
                    {
                        // The value passed to the import is the alias, an underscore and the
                        // current local time in the culture's default format, so imports of one
                        // alias made at different times get different values.
                        lCertificateImportCommand = pAlias + "_" + DateTime.Now.ToString();
                        pResponse = lShellAccess.ImportRootCert(lTargetCertificatePath, lPlatform, lCertificateImportCommand.Trim());

                        // The uploaded file is removed from the device straight after the import,
                        // whether or not the import succeeded.
                        lShellAccess.RemoveFile(lTargetCertificatePath);

                        // When the import does not succeed, pMessage is left as it was and the
                        // method ends at the final return false, with pResponse holding the import
                        // response.
                        if (pResponse.OperationStatus == Status.Success)
                        {
                            // Any earlier local copy is deleted so that the download starts from
                            // an empty file.
                            if (File.Exists(CERTIFICATE_COPY_PATH))
                            {
                                File.Delete(CERTIFICATE_COPY_PATH);
                            }

                            // File.Create leaves the file open; closing the stream releases the
                            // handle so that SCPDownload can write to the path.
                            stream = File.Create(CERTIFICATE_COPY_PATH);
                            if (stream != null)
                            {
                                stream.Close();
                            }
                            stream.Dispose();
                            // Copies the device's cacerts into the local file; the local copy is
                            // removed by workerCertificate_RunWorkerCompleted once the last device
                            // has finished.
                            pResponse = lShellAccess.SCPDownload(CERTIFICATE_COPY_PATH, lCacertsPath);

                            if (pResponse.OperationStatus == Status.Success)
                            {
                                _loogingService.LogAction(string.Format(Resources.msgUpCertiDone.ToString(), pDeviceIpAddress + Helper.GetName(pDeviceIpAddress, pDeviceName)));
                                // The reboot response replaces pResponse, but its status and texts
                                // are then overwritten with the success values, so the caller sees
                                // success whatever the reboot returned.
                                pResponse = lShellAccess.RebootUnit();

                                pResponse.OperationStatus = Status.Success;

                                pResponse.ErrorInfo = Resources.msgUpCertiDone.ToString();
                                pResponse.ErrorMessage = Resources.msgUpCertiDone.ToString();

                                pMessage = Resources.msgUpCertiDone.ToString();



                                return true;

                            }
                            else if (pResponse.OperationStatus == Status.ConnectionFailed)
                            {
                                // A connection failure during the download gets its own message,
                                // and any other download status gets the general failure text;
                                // pResponse keeps the download's status in both cases.
                                pMessage = Resources.errMsgUpCert.ToString();
                            }
                            else
                            {
                                pMessage = Resources.msgUpCertiFail.ToString();
                            }
                        }

                    }
                    else
                    {
                        // An upload that returns false is reported as Failure, which HandleError
                        // logs at medium priority, unlike the Error status set by the catch below.
                        pResponse.OperationStatus = Status.Failure;
                        pResponse.ErrorInfo = Resources.errMsgCertUploadFileFailed.ToString();
                        pResponse.ErrorMessage = Resources.errMsgCertUploadFileFailed.ToString();
                        pMessage = Resources.msgUpCertiFail.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // An exception during upload or import is reported as Status.Error with
                    // the upload failure text; pResponse is the device type response or a later
                    // one, never null here once GetDeviceType returned.
                    pResponse.OperationStatus = Status.Error;

                    pResponse.ErrorInfo = Resources.errMsgCertUploadFileFailed.ToString();
                    pResponse.ErrorMessage = Resources.errMsgCertUploadFileFailed.ToString();

                    pMessage = Resources.msgUpCertiFail.ToString();
                    RWExceptionHandler.HandleException(ex);
                    return false;
                }
                // Reached when the import or the download did not succeed; only the download
                // branches set pMessage before this point.
                return false;

            }
            catch (Exception ex)
            {
                // This outer catch covers the device type, version and protocol queries; here
                // pResponse and pMessage may keep the values they had when the exception was
                // thrown.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgUpCertiFileEx.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// Sets up the property maps. 
        /// RegisterPropertyMap() method is used to register the properties of the models with the views.
        /// </summary>
        protected override void RegisterPropertyMap() { }

        /// <summary>
        /// Registration details for the commands in the View Model.
        /// </summary>
        protected override void RaiseCommands() { }

        /// <summary>
        /// Validate the values entered in the view and the data binding validations.
        /// </summary>
        public override void Validate() { }

        /// <summary>
        /// Locking Objects
        /// </summary>
        static Semaphore _DeferLock = new Semaphore(1, 1);

        /// <summary>
        /// Like _DeferLock, each of these semaphores starts with its single slot free, so the first
        /// WaitOne returns at once and any later caller blocks until Release is called.
        /// </summary>
        static Semaphore _CompleteLock = new Semaphore(1, 1);

        static Semaphore _GlobalPromptLock = new Semaphore(1, 1);

        static Semaphore _GlobalSyncProceedLock = new Semaphore(1, 1);

        /// <summary>
        /// Handles Pushconfig completed events.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The as-cast gives null for a result of another type, and the next line then
                // throws into the catch, which skips the DeviceCount decrement for this worker.
                ThreadCommonParameters _ThreadCommonParameters = e.Result as ThreadCommonParameters;
                HandleError(_ThreadCommonParameters.DeviceIP, _ThreadCommonParameters.SSHCommandResponse, _ThreadCommonParameters.Message, _ThreadCommonParameters.RebootMessage,
                    _ThreadCommonParameters.Session, _ThreadCommonParameters.DeviceName);
                // DeviceCount tracks workers still running in the batch; with three devices it
                // goes 3, 2, 1, 0 and only the third completion hides the processing indicator.
                DeviceCount--;
                if (DeviceCount == 0)
                {

                    if (OperationStatusViewModel != null) OperationStatusViewModel.ShowProcessing = false;
                }
                // Completion is registered for every finished worker, not only for the last one.
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgUpCertiFileEx.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// handles the certificate upload completed event.
        /// </summary>
        void workerCertificate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Here completion is registered and the count decremented before the result is
                // read, so an unreadable result still counts this device as finished.
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

                DeviceCount -= 1;
                if (DeviceCount == 0)
                {
                    // The shared local certificate copy is deleted only once every device in the
                    // batch has finished.
                    if (File.Exists(CERTIFICATE_COPY_PATH)) File.Delete(CERTIFICATE_COPY_PATH);
                    OperationStatusViewModel.ShowProcessing = false;
                }
                ThreadCommonParameters _ThreadCommonParameters = e.Result as ThreadCommonParameters;
                HandleError(_ThreadCommonParameters.DeviceIP, _ThreadCommonParameters.SSHCommandResponse, _ThreadCommonParameters.Message, _ThreadCommonParameters.RebootMessage, _ThreadCommonParameters.Session, _ThreadCommonParameters.DeviceName);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// This is used to handle the error information while executing SSh command.
        /// </summary>
        void HandleError(string pIp, Response lCommandResponse, string pErrorString, string pRebootNeeded, string pSession, string pName)
        {

            // A status other than the four handled below causes no logging and no update to the
            // status row.
            switch (lCommandResponse.OperationStatus)
            {
                // A connection failure also removes the stored password for this IP through
                // _DevicePassWordService.
                case Status.ConnectionFailed:
                    _loogingService.LogAction(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _loogingService.LogError(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _statusBarService.DisplayMessage(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _logger.Log("Could not connect to device for executing SSH command."
                                    + "\nError Message : " + lCommandResponse.ErrorInfo
                                    + "\nHost:" + pIp + pName.ToString()
                                    , Category.Exception, Priority.High);
                    // The row message is the error text and the reboot text on two lines with
                    // colons removed, so "Upload done:" and "Reboot needed:" become "Upload done"
                    // and "Reboot needed" on separate lines.
                    HandleOperationStatus(pIp, pName, Resources.OperationFailed.ToString(), pErrorString.ToString().Replace(":", string.Empty) + Environment.NewLine + pRebootNeeded.ToString().Replace(":", string.Empty), pSession);
                    _DevicePassWordService.RemoveDevicePassword(pIp);
                    break;
                // Success writes an action log, a status bar message and an Info entry, but no
                // error log.
                case Status.Success:
                    _loogingService.LogAction(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _statusBarService.DisplayMessage(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _logger.Log("Executed command successfully:" + "\nHost:" + pIp + Helper.GetName(pIp.ToString(), pName.ToString())
                                    , Category.Info, Priority.None);
                    HandleOperationStatus(pIp, pName, Resources.OperationSucess.ToString(), pErrorString.ToString().Replace(":", string.Empty) + Environment.NewLine + pRebootNeeded.ToString().Replace(":", string.Empty), pSession);
                    break;
                case Status.Failure:
                    _loogingService.LogAction(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _loogingService.LogError(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _statusBarService.DisplayMessage(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _logger.Log("Executing command failed." + "\nHost:" + pIp + Helper.GetName(pIp.ToString(), pName.ToString())
                                    + "\nError Message : " + lCommandResponse.ErrorMessage
                                    + "\nError Info : " + lCommandResponse.ErrorInfo
                                    , Category.Exception, Priority.Medium);
                    HandleOperationStatus(pIp, pName, Resources.OperationFailed.ToString(), pErrorString.ToString().Replace(":", string.Empty) + Environment.NewLine + pRebootNeeded.ToString().Replace(":", string.Empty), pSession);
                    break;

                // Error follows the same steps as Failure, but logs at High priority and includes
                // pErrorString in the log text.
                case Status.Error:
                    _loogingService.LogAction(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _loogingService.LogError(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _statusBarService.DisplayMessage(pErrorString + pIp.ToString() + Helper.GetName(pIp.ToString(), pName.ToString()));
                    _logger.Log("Executing command failed :" + pErrorString
                                    + "\nHost:" + pIp + pName.ToString()
                                    + "\nError Message : " + lCommandResponse.ErrorMessage
                                    + "\nError Info : " + lCommandResponse.ErrorInfo
                                    , Category.Exception, Priority.High);
                    HandleOperationStatus(pIp, pName, Resources.OperationFailed.ToString(), pErrorString.ToString().Replace(":", string.Empty) + Environment.NewLine + pRebootNeeded.ToString().Replace(":", string.Empty), pSession);
                    break;
            }
        }

        /// <summary>
        /// Handles the opertion status infromation.
        /// </summary>
        void HandleOperationStatus(string pDeviceIp, string pDeviceName, string pOperation, string pMessage, string pSession)
        {
            int index;
            string lOperation;
            try
            {
                if (OperationStatusViewModel != null)
                {
                    // Finds the existing row by exact IP match; when there is none, FirstOrDefault
                    // gives null, and IndexOf gives -1 as long as the list holds no null entry.
                    index = OperationStatusViewModel.StatusOfDevices.IndexOf(OperationStatusViewModel.StatusOfDevices.Where(x => x.DeviceIP == pDeviceIp).FirstOrDefault());
                    lOperation = "";
                    // Maps the given label, ignoring case, onto the canonical resource text; a
                    // label that matches none of these leaves the operation column empty.
                    if (pOperation.Equals(Resources.OperationFailed, StringComparison.InvariantCultureIgnoreCase))
                    {
                        lOperation = Resources.OperationFailed.ToString();
                    }
                    else if (pOperation.Equals(Resources.OperationCancelled, StringComparison.InvariantCultureIgnoreCase))
                    {
                        lOperation = Resources.OperationCancelled.ToString();
                    }
                    else if (pOperation.Equals(Resources.OperationInProgress, StringComparison.InvariantCultureIgnoreCase))
                    {
                        lOperation = Resources.OperationInProgress.ToString();
                    }
                    else if (pOperation.Equals(Resources.DeviceReady, StringComparison.InvariantCultureIgnoreCase))
                    {
                        lOperation = Resources.DeviceReady.ToString();
                    }
                    else if (pOperation.Equals(Resources.OperationSucess, StringComparison.InvariantCultureIgnoreCase))
                    {
                        lOperation = Resources.OperationSucess.ToString();
                    }

                    try
                    {
                        if (index > -1)
                        {
                            // Removing and inserting at the same index keeps the device in its
                            // place in the list while replacing the whole row model.
                            OperationStatusViewModel.StatusOfDevices.RemoveAt(index);
                            // Colons are removed from the message and whitespace is trimmed at
                            // both ends before it is shown.
                            OperationStatusViewModel.StatusOfDevices.Insert(index, new OperationStatusModel(pDeviceIp.ToString(), pDeviceName, lOperation, pMessage.Replace(":", string.Empty).TrimStart().TrimEnd()));
                        }
                        else
                        {
                            // A device that is not yet listed is added at the end.
                            OperationStatusViewModel.StatusOfDevices.Add(new OperationStatusModel(pDeviceIp.ToString(), pDeviceName, lOperation, pMessage.Replace(":", string.Empty).TrimStart().TrimEnd()));
                        }
                    }
                    catch (Exception ex)
                    {
                        RWExceptionHandler.HandleException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Adds the ready message to the status window.
        /// </summary>
        void AddReadyMessage(List<string> pIPAddress, List<string> pIPNames, string pSession)
        {
            try
            {
                // A null or empty list does nothing. pIPNames is indexed in step with pIPAddress,
                // so it needs at least as many entries; otherwise the out-of-range exception ends
                // the loop in the catch, leaving only the earlier devices marked.
                if (pIPAddress != null && pIPAddress.Count > 0)
                {
                    string lDeviceNames = string.Empty;
                    for (int i = 0; i < pIPAddress.Count(); i++)
                    {
                        HandleOperationStatus(pIPAddress[i], pIPNames[i], Resources.DeviceReady.ToString(), string.Empty, pSession);
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// View Application logs.
        /// </summary>
        void ViewApplicationLogs(string pViewapplog)
        {
            string lTraceLogFilePath;
            FileStream lStream;
            StreamReader lReader;
            string _ErrrorMessagePattern;
            string _ErrorMessage;
            try
            {
                _logger.Log("Going to read application log.", Category.Info, Priority.None);
                _loogingService.LogAction("Reading the application log.");
                _statusBarService.HideMessage();

                // The log view model is disposed when this block ends, which is after
                // OpenEmptyDialog has returned.
                using (_DeviceLogsView = new DeviceLogsViewModel(_container, _dialogService))
                {
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = "View Logs";
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                    _DeviceLogsView.LogName = MenuItemSelection.View_Application_Log;

                    lTraceLogFilePath = AppDomain.CurrentDomain.BaseDirectory + "trace.log";
                    // FileShare.ReadWrite lets the file be opened even while another handle has it
                    // open for writing, as a live trace log may be.
                    using (lStream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "trace.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (lReader = new StreamReader(lStream))
                        {
                            // The whole log is read into one string for the dialog.
                            _DeviceLogsView.DeviceLog = lReader.ReadToEnd();
                            lReader.Close();
                        }
                    }

                    _statusBarService.DisplayMessage("Application log loaded successfully.");
                    _loogingService.LogAction("Application log loaded successfully.");
                    // The dialog opens only after the log has been read, so a missing or
                    // unreadable trace.log goes to the catch and no dialog is shown.
                    _dialogService.OpenEmptyDialog(_DeviceLogsView, _dialogOptions);


                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                // The logged error includes the exception message, its stack trace and the log
                // file path that was tried.
                _ErrrorMessagePattern = "Exception occurred when tried to read application log.Exception:{0} \nStalkTrace:{1} \nFilePath:{2}";
                _ErrorMessage = string.Format(_ErrrorMessagePattern, ex.Message, ex.StackTrace, AppDomain.CurrentDomain.BaseDirectory + "trace.log");
                _logger.Log(_ErrorMessage, Category.Exception, Priority.High);
                _loogingService.LogAction("Could not load the application logs.");
                _loogingService.LogError("Could not load the application logs.");
                _statusBarService.DisplayMessage("Could not load the application logs.");
            }
        }

        /// <summary>
        /// Displays information about the product.
        /// </summary>
        void AboutProduct(object sender)
        {
            try
            {
                // The About view model is disposed once the dialog call returns.
                using (AboutProductDetailsViewModel _AboutProductDetailsView = new AboutProductDetailsViewModel(_container))
                {
                    // The options object comes from the container and is stored in the shared
                    // _dialogOptions field, replacing whatever options an earlier dialog had set
                    // there.
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = "About";
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                    _dialogService.OpenEmptyDialog(_AboutProductDetailsView, _dialogOptions);
                }

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                string _ErrrorMessagePattern = "Exception occurred when tried to Open about product page. Error message:{0} \nStalkTrace:{1}";
                string lLogMessage = string.Format(_ErrrorMessagePattern, ex.Message, ex.StackTrace);
                _logger.Log(lLogMessage, Category.Exception, Priority.High);
                _loogingService.LogAction("Could not open About product page.");
                _loogingService.LogError("Could not open About product page.");
                _statusBarService.DisplayMessage("Could not open About product page.");
            }
        }



    }
}

/*
 * Handles device selection, opening web pages and telnet sessions, and fetching device logs for
 * the front panel. There are two sets of selection fields. ReceiveDeviceIP fills the plain fields,
 * which drive the embedded web page and the property view. ReceiveRMB_IP fills the _RMB_ fields,
 * which drive the telnet session and the external browser, so each action needs its matching
 * receive call first. DownloadLog either shows one log dialog per device in turn or, for the
 * all-logs command, starts one BackgroundWorker per device to save a zip file into a chosen
 * folder. The shared DownloadAllLogsDeviceCount counts devices still pending and clears the status
 * bar once it drops below one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Fenvalor.Application.RWAdmin.Common;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Unity;
using Fenvalor.Application.RWAdmin.Common.Enum;
using System.IO;
using System.Security;
using Fenvalor.Application.RWAdmin.Services;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class FrontPanelViewModel : BaseViewModel 
    {
        #region "Private Methods"
        /// <summary>
        /// Get selected device IP and refresh the device property display.
        /// </summary>
        private void ReceiveDeviceIP(RWUnit pSelectedDevice)
        {
            try
            {
                // The unit is cast to RoomWizardDeviceProperties throughout, so a unit of any
                // other type throws InvalidCastException and ends in the catch below.
                _IpAddress = ((RoomWizardDeviceProperties)pSelectedDevice).IP;
                _DeviceName = ((RoomWizardDeviceProperties)pSelectedDevice).Name;
                // The IP and name are joined with no separator before being placed into the
                // loading message.
                _statusBarService.DisplayMessage(string.Format(Resources.msgLoadingConfiguration, _IpAddress+_DeviceName));
                // Enum.GetName returns null when the stored value is not a defined member, which
                // is why the two fallbacks below exist.
                _DeviceType = Enum.GetName(typeof(UnitType), ((RoomWizardDeviceProperties)pSelectedDevice).Type);
                _HTTPChek = Enum.GetName(typeof(UnitProtocol), ((RoomWizardDeviceProperties)pSelectedDevice).Protocol);
                if (_HTTPChek == null)
                    _HTTPChek = "http";
                if (_DeviceType == null)
                    _DeviceType = "RW20";

                // The property view is refreshed with false here, while RefreshProperty passes
                // true for the same call.
                DevicePropertyViewModel.ReceiveDeviceIP(pSelectedDevice,false);

                // This must run after _HTTPChek, _DeviceType and _DeviceName are set, because
                // LoadWebPage reads those fields to build the address.
                LoadWebPage(((RoomWizardDeviceProperties)pSelectedDevice).IP);
               
            }
            catch (Exception exp)
            {
                // Any failure is reported and logged rather than thrown, so the selection fields
                // may be left partly updated.
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred :" + exp.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Get Remote Management selected device IP and refresh the device property display.
        /// </summary>
        private void ReceiveRMB_IP(RWUnit pSelectedDevice)
        {
            try
            {
                // The address is recorded in the action log before any field changes, so it is
                // logged even if a later step throws.
                _loogingService.LogAction("RMB_IpAddress = "+((RoomWizardDeviceProperties)pSelectedDevice).IP);
                // These _RMB_ fields are the only inputs StartPutty and StartBrowserProcess use,
                // so they keep their last values until this method runs again.
                _RMB_IpAddress = ((RoomWizardDeviceProperties)pSelectedDevice).IP;
                _RMB_DeviceName = ((RoomWizardDeviceProperties)pSelectedDevice).Name;
                _RMB_DeviceType = Enum.GetName(typeof(UnitType), ((RoomWizardDeviceProperties)pSelectedDevice).Type);
                _RMB_HTTPChek = Enum.GetName(typeof(UnitProtocol), ((RoomWizardDeviceProperties)pSelectedDevice).Protocol);
                // The same null fallbacks as in ReceiveDeviceIP apply, but they are stored in the
                // separate _RMB_ fields.
                if (_RMB_HTTPChek == null)
                    _RMB_HTTPChek = "http";
                if (_RMB_DeviceType == null)
                    _RMB_DeviceType = "RW20";
 
            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred :" + exp.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Refresh the device property display.
        /// </summary>
        private void RefreshProperty(RWUnit pSelectedDevice)
        {
            try
            {
             
                 // Only the property view is refreshed; unlike ReceiveDeviceIP, no selection field
                 // and no web page is changed.
                 DevicePropertyViewModel.ReceiveDeviceIP(pSelectedDevice,true);
                
            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred :" + exp.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary> 
        /// Loads the web page for RW administration
        /// </summary>
        /// <param name="pValues">IP Address</param>
        private void LoadWebPage(String pValues)
        {
            try
            {
                String strprtocol = "http://";
                string strTemp = _HTTPChek;
              if (strTemp != null)
              {
                  if (strTemp.Trim().ToUpper() != "http".ToUpper())
                      strprtocol = "https://";
              }

                // The prefix and the bare address are passed separately, together with the device
                // type and name taken from the last ReceiveDeviceIP call.
                WebBrowserViewModel.ReceiveDeviceIP(strprtocol, pValues, _DeviceType,_DeviceName);
            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred :" + exp.ToString(), Category.Exception, Priority.High);
            }
 
        }

        /// <summary>
        /// Changes the web page selection
        /// </summary>
        /// <param name="pValue">Selected web page</param>
        private void WbPageSelectionChange(object pValue)
        {
            try
            {
                // With no address selected yet, a page selection change does nothing; the selected
                // page itself is not passed on here.
                if(_IpAddress!=String.Empty)
                {
                // The protocol is chosen by the same rule as in LoadWebPage, from _HTTPChek.
                String strprtocol = "http://";
                string strTemp = _HTTPChek;
                  if (strTemp != null)
                  {
                      if (strTemp.Trim().ToUpper() != "http".ToUpper())
                          strprtocol = "https://";
                  }
                // The page is reloaded from the stored selection fields rather than from an
                // address supplied by the caller.
                WebBrowserViewModel.ReceiveDeviceIP(strprtocol, _IpAddress, _DeviceType, _DeviceName);
                }
                
            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred when tried to webpage selection change", Category.Exception, Priority.High);
                // Unlike most handlers in this file, a failure here also shows an error dialog to
                // the user.
                _dialogService.OpenErrorDialog("Could not change webpage selection.");
            }
        }

        /// <summary>
        /// Start telnet session
        /// </summary>
        /// <param name="pParameter">Different options for the telnet varies in putty</param>
        private void StartPutty(string pParameter)
        {
            // The password is filled in by reference by the password service, and it is declared
            // outside the try so that it can be reset after the catch.
            string strPassword = string.Empty;
            try
            {
                // The session starts only when the password service reports success. Otherwise the
                // warning below is logged, and its text says the user gave no password or a wrong
                // one three times.
                if (_DevicePassWordService.GetDevicePasswords(_RMB_IpAddress, ref strPassword, "Start telnet session",true,""))
                {

                    Helper.StartPutySession(pParameter, _RMB_IpAddress, strPassword);
                    
                }
                else
                {
                    _logger.Log("Operation failed for start telnet.User did not provided password or gave wrong password 3 times.", Category.Warn, Priority.High);
                    // The same formatted message is written to both the action log and the error
                    // log, with the device name added by Helper.GetName.
                    _loogingService.LogAction(string.Format(Resources.errMsgPasswordPutty, _RMB_IpAddress+Helper.GetName(_RMB_IpAddress,_RMB_DeviceName)));
                    _loogingService.LogError(string.Format(Resources.errMsgPasswordPutty, _RMB_IpAddress + Helper.GetName(_RMB_IpAddress, _RMB_DeviceName)));
                }
            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred when tried to open telnet session", Category.Exception, Priority.High);
            }
            // The local copy of the password is reset after every path, because the catch handles
            // all exceptions and control always reaches this line.
            strPassword = string.Empty;
        }

        /// <summary>
        /// Start web page in browser
        /// </summary>
        private void StartBrowserProcess(object pValue)
        {
            try
            {
                String strprtocol = "http://";
                // This uses the _RMB_ protocol set by ReceiveRMB_IP, not _HTTPChek, so the
                // external browser can point at a different device than the embedded page.
                string strTemp = _RMB_HTTPChek;


                if (strTemp != null)
                {
                    if (strTemp.Trim().ToUpper() != "http".ToUpper())
                        strprtocol = "https://";
                }
                // The browser is started on the scheme and IP only, with no path added.
                Helper.StartBrowser(strprtocol + _RMB_IpAddress);
            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred when tried to start browser", Category.Exception, Priority.High);
                _dialogService.OpenErrorDialog("Could not start browser.");
            }
        }

        /// <summary>
        /// Download the device log files (script log,audit log)
        /// </summary>
        /// <param name="pContextMenuCommandEventsArgs">Selected log command and devices</param>
        private void DownloadLog(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                // Download_All_Logs runs in the background with one worker per device. Every other
                // command is handled one device after another on the calling thread.
                if (pContextMenuCommandEventsArgs.Command == MenuItemSelection.Download_All_Logs)
                {
                    _statusBarService.ProcessingOn();
                    _statusBarService.SetIndeterminent(true);
                    _statusBarService.DisplayMessage(Resources.msgDownloadAllLogsStart);

                    List<RWUnit> RWUnitItems = pContextMenuCommandEventsArgs.SelectedDevices;
                    // The counter starts at the number of selected devices and goes down once for
                    // each device that either fails the password check or finishes its worker.
                    // When it falls below one, the whole operation is treated as finished.
                    DownloadAllLogsDeviceCount = RWUnitItems.Count;

                    // The folder dialog comes from Windows Forms and is disposed by the using
                    // block once a path has been read.
                    using (FolderBrowserDialog fb = new FolderBrowserDialog())
                    {
                        fb.ShowNewFolderButton = true;
                        fb.Description = Resources.lblSelectPathForDownloadAllLog;
                        
                        // The dialog is shown once for the whole batch, so all devices write into
                        // the same folder.
                        DialogResult result = fb.ShowDialog();                        
                        if (result == DialogResult.OK)
                        {
                            // A trailing backslash is added so that the file name can be joined
                            // directly to the path in DownloadAllLogsForDevice.
                            DownloadAllLogsPath = fb.SelectedPath + "\\";
                        }
                        else
                        {
                            _logger.Log(Resources.errmsgPathNotProvidedDownloadAllLogs, Category.Info, Priority.Medium);
                            _loogingService.LogError(Resources.errmsgPathNotProvidedDownloadAllLogs);
                            _loogingService.LogAction(Resources.errmsgPathNotProvidedDownloadAllLogs);
                            _statusBarService.DisplayMessage(Resources.errMsgOpreationCancelledDownloadAllLogs);
                            _statusBarService.ProcessingOff();
                            _statusBarService.SetIndeterminent(false);
                            // Cancelling the folder choice resets the status bar and returns
                            // before any password is asked for or any worker is started.
                            return;
                        }
                    }

                    _logger.Log(Resources.msgOperationStartedDownloadAllLogs, Category.Info, Priority.None);
                    _loogingService.LogAction(Resources.msgOperationStartedDownloadAllLogs);

                    String strPassword = string.Empty;
                    String strFilePath = string.Empty;
                    foreach (RWUnit rwUnit in RWUnitItems)
                    {
                        // Both locals are reset for each device, so a password from one device is
                        // not carried over to the next.
                        strPassword = string.Empty;
                        strFilePath = string.Empty;

                        // A password is asked for each device in turn on this thread, before that
                        // device's worker is started.
                        if (_DevicePassWordService.GetDevicePasswords(((RoomWizardDeviceProperties)rwUnit).IP, ref strPassword, Resources.msgDownloadAllLogs,true,((RoomWizardDeviceProperties)rwUnit).Name))
                        {
                            // Each worker gets its own ShellAccess, built from that device's IP
                            // and password.
                            ShellAccess shellAccess = new ShellAccess(((RoomWizardDeviceProperties)rwUnit).IP, strPassword, _dialogService);
                            _loogingService.LogAction(Resources.msgDownloadAllLogsForDevice + ((RoomWizardDeviceProperties)rwUnit).IP + Helper.GetName(((RoomWizardDeviceProperties)rwUnit).IP, ((RoomWizardDeviceProperties)rwUnit).Name));

                            // Most parameters are empty here; the worker reads only ShellAccess,
                            // DeviceIP and DeviceName from this object.
                            ThreadCommonParameters downloadlogActionThreadParameters = new ThreadCommonParameters(string.Empty, string.Empty, string.Empty, shellAccess, ((RoomWizardDeviceProperties)rwUnit).IP, string.Empty, string.Empty, string.Empty, string.Empty, RWUnitItems, true, string.Empty, ((RoomWizardDeviceProperties)rwUnit).Name, "sftp", 0);
                            BackgroundWorker dowloadAllActionThread = new BackgroundWorker();
                            // DoWork runs DownloadAllLogsForDevice on a thread-pool thread, and
                            // RunWorkerCompleted then decrements the shared counter.
                            dowloadAllActionThread.DoWork += new DoWorkEventHandler(DownloadAllLogsForDevice);
                            dowloadAllActionThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DownloadAllLogs_RunWorkerCompleted);
                            // The worker starts at once, so downloads for earlier devices can run
                            // while the user is still entering passwords for later ones.
                            dowloadAllActionThread.RunWorkerAsync(downloadlogActionThreadParameters);
                        }
                        else
                        {
                            _logger.Log(Resources.errMsgCouldNotConnectDownloadAllLogs + ((RoomWizardDeviceProperties)rwUnit).IP, Category.Info, Priority.Medium);
                            _loogingService.LogError(Resources.errMsgCouldNotConnectDownloadAllLogs + ((RoomWizardDeviceProperties)rwUnit).IP + Helper.GetName(((RoomWizardDeviceProperties)rwUnit).IP, ((RoomWizardDeviceProperties)rwUnit).Name));
                            _loogingService.LogAction(Resources.errMsgCouldNotConnectDownloadAllLogs + ((RoomWizardDeviceProperties)rwUnit).IP +Helper.GetName(((RoomWizardDeviceProperties)rwUnit).IP, ((RoomWizardDeviceProperties)rwUnit).Name));


                            // A device that fails the password check never starts a worker, so it
                            // is counted off here instead. For example, with 3 devices of which
                            // one fails, the count drops to 2 here and the two workers bring it to
                            // 0.
                            DownloadAllLogsDeviceCount--;
                            // This check covers the case where the last pending device is one that
                            // failed here rather than in a worker.
                            if (DownloadAllLogsDeviceCount < 1)
                            {
                                _logger.Log("Download all log file operation completed", Category.Info, Priority.None);
                                _loogingService.LogAction("Download all log file operation completed");

                                _statusBarService.HideMessage();
                                _statusBarService.ProcessingOff();
                                _statusBarService.SetIndeterminent(false);
                            }
                        }
                    }


                }
                else
                {
                    // For single-log commands the status bar is turned on once for the loop.
                    // DownloadLogForDevice turns it off again after each device's download.
                    _statusBarService.ProcessingOn();
                    _statusBarService.SetIndeterminent(true);
                    foreach (RWUnit rwUnit in pContextMenuCommandEventsArgs.SelectedDevices)
                    {
                        // Each call asks for a password and opens a log dialog, so the devices are
                        // handled strictly one after another.
                        DownloadLogForDevice(pContextMenuCommandEventsArgs.Command, ((RoomWizardDeviceProperties)rwUnit).IP, ((RoomWizardDeviceProperties)rwUnit).Name);
                    }
                    _statusBarService.ProcessingOff();
                    _statusBarService.SetIndeterminent(false);
                }

                 
            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log(Resources.errMsgExceptionDownloadAllLogs, Category.Exception, Priority.High);
                
                _loogingService.LogError(Resources.errMsgExceptionDisplayDownAllLogs);
                _statusBarService.ProcessingOff();
                // The catch also clears SetCanCancel, which the normal paths in this method do not
                // touch.
                _statusBarService.SetCanCancel(false);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It asks the device to build its log archive, downloads the
        /// archive through FTP or SFTP, and writes it as a zip file into DownloadAllLogsPath.
        /// </summary>
        private void DownloadAllLogsForDevice(object sender, DoWorkEventArgs e)
        {
            ThreadCommonParameters actionParam = null;
            Response response = new Response();

            // The argument is the ThreadCommonParameters built in DownloadLog, which carries the
            // device's ShellAccess, IP and name.
            actionParam = e.Argument as ThreadCommonParameters;
            ShellAccess shellAccess = actionParam.ShellAccess;
	    System.IO.Stream webStream = null;
            String strfilenamewithdatetimestamp = null;
            try
            {
                // On success, response.Result holds the address used below to download the
                // archive.
                response = shellAccess.DownloadAllLogs();
                // The response is also stored on the parameter object that was passed in.
                actionParam.SSHCommandResponse = response;
                if (response.OperationStatus == Status.Success)
                {
                    try
                    {
                        // The device reports which file transfer protocol it uses. FTP is tried
                        // only when that result equals "ftp" exactly.
                        Response fileTransferResponse = shellAccess.GetFileTransferProtocol();
                        webStream = null;
                        if (fileTransferResponse.Result.Equals("ftp"))
                        {
                            try
                            {
                                // The archive is fetched as the root user with the device's root
                                // password.
                                webStream = Helper.DownloadFileStreamFromServer(response.Result, "root", shellAccess.DeviceRootPassword,true);
                            }
                            catch
                            {
                                // Any FTP failure is swallowed, and the null stream leads to the
                                // SFTP attempt below.
                                webStream = null;
                            }
                        }
                        if (webStream == null)
                        {
                            response.Result = response.Result.Replace("ftp://", "sftp://");
                            webStream = Helper.DownloadFileStreamFromServerUsingSFTP(response.Result, "root", shellAccess.DeviceRootPassword,true);
                        }

                        strfilenamewithdatetimestamp = string.Empty;
                        // The name is Device_<host>_Logs_ followed by day, short month name, year,
                        // 12-hour hour, minute, second and the AM/PM designator, each joined by
                        // underscores, ending in .zip. Because hh is a 12-hour hour, the tt part
                        // is what tells morning and afternoon downloads apart.
                        strfilenamewithdatetimestamp = "Device_" + shellAccess.Host + "_Logs_"+ String.Format("{0:dd}", DateTime.Now)+"_"+
                    String.Format("{0:MMM}", DateTime.Now) + "_" +
                    String.Format("{0:yyyy}", DateTime.Now) + "_" +
                    String.Format("{0:hh}", DateTime.Now) + "_" +
                    String.Format("{0:mm}", DateTime.Now) + "_" +
                    String.Format("{0:ss}", DateTime.Now) + "_" +
                    String.Format("{0:tt}", DateTime.Now)+".zip";
                        // File.Create replaces any existing file with the same name, so two
                        // downloads from one host in the same second share a name and the later
                        // one replaces the earlier.
                        using (FileStream fileToUpload = System.IO.File.Create(DownloadAllLogsPath + strfilenamewithdatetimestamp ))
                        {
                            webStream.CopyTo(fileToUpload);
                        }
                        // The download stream is closed only on this success path.
                        webStream.Close();

                        _loogingService.LogAction(string.Format(Resources.msgSuccessDownloadedAllLogs, shellAccess.Host + Helper.GetName(actionParam.DeviceIP,actionParam.DeviceName), DownloadAllLogsPath + strfilenamewithdatetimestamp));
                    }
                    catch(Exception exp)
                    {

                        // An error while downloading or writing the file is logged for this device
                        // only; the worker still completes, so the counter is still decremented.
                        RWExceptionHandler.HandleException(exp); 
                        _logger.Log("Could not download all logs for device: " + shellAccess.Host + "Exception: " + exp.Message + "StackTrace: " + exp.StackTrace, Category.Exception, Priority.High);
                        _loogingService.LogError("Could not download all logs for device: " + shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName));
                        _loogingService.LogAction("Could not download all logs for device: " + shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName));
                    }
                }
                else 
                {
                    if (response.OperationStatus == Status.ConnectionFailed) 
                    {
                        // A failed login removes the stored password for this IP, so the next
                        // operation on this device asks for it again.
                        _DevicePassWordService.RemoveDevicePassword(actionParam.DeviceIP);
                        string message = "Could not download all logs for device. As could not logged in to device.: {0}.ErrorMessage: {1}.ErrorInfo: {2}. ExitStatus: {3}";
                        message = String.Format(message, shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName), response.ErrorMessage, response.ErrorInfo, response.ExitStatus);
                        _logger.Log(message, Category.Exception, Priority.High);
                        _loogingService.LogError("Could not download all logs for device, as could not logged in to device using available credentials. " + shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName));
                        _loogingService.LogAction("Could not download all logs for device, as could not logged in to device using available credentials. " + shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName));
                    }
                    else 
                    {
                        // Any other non-success status is logged with the error message, error
                        // info and exit status, but the stored password is kept.
                        string message = "Could not download all logs for device: {0}.ErrorMessage: {1}.ErrorInfo: {2}. ExitStatus: {3}";
                        message = String.Format(message, shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName), response.ErrorMessage, response.ErrorInfo, response.ExitStatus);
                        _logger.Log(message, Category.Exception, Priority.High);
                        _loogingService.LogError("Could not download all logs for device: " + shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName));
                        _loogingService.LogAction("Could not download all logs for device: " + shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName));
                    }
                }
            }
            catch (Exception exp) 
            {
                // This outer catch handles errors thrown by DownloadAllLogs itself, before any
                // transfer starts.
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Could not download all logs for device: " + shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName), Category.Exception, Priority.High);
                _loogingService.LogError("Could not download all logs for device: " + shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName));
                _loogingService.LogAction("Could not download all logs for device: " + shellAccess.Host + Helper.GetName(actionParam.DeviceIP, actionParam.DeviceName));
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the synchronization context that was current when
        /// RunWorkerAsync was called. This handler counts off one finished device.
        /// </summary>
        private void DownloadAllLogs_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                DownloadAllLogsDeviceCount--;
                // Only the call that brings the count below one logs completion and clears the
                // status bar. SetIndeterminent is not reset here.
                if (DownloadAllLogsDeviceCount < 1)
                {
                    _logger.Log("Download all log file operation completed", Category.Info, Priority.None);
                    _loogingService.LogAction("Download all log file operation completed");
                    _statusBarService.HideMessage();
                    _statusBarService.ProcessingOff();
                }
            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred :" + exp.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Download log for device
        /// </summary>
        /// <param name="pValue">Download log type</param>
        /// <param name="pIP">Device IP Address</param>
        /// <param name="pName">Device name</param>
        private void DownloadLogForDevice(MenuItemSelection pValue, string pIP, string pName)
        {
            try
            {
                string strPassword = string.Empty;
                // The password prompt is labelled "Download log(s)", and it includes the device
                // name.
                if (_DevicePassWordService.GetDevicePasswords(pIP, ref strPassword, "Download log(s)",true,pName))
                {

                    ShellAccess m_ShellAccess = new ShellAccess(pIP, strPassword, _dialogService);

                    Response response = null;

                    // The command chosen in the menu decides which log the device returns.
                    response = m_ShellAccess.DownloadLog(pValue);

                    String strDisplayLog = string.Empty;
                    // The text shown in the dialog is the log itself on success, or an error text
                    // otherwise. A status not listed here leaves the text empty.
                    switch (response.OperationStatus)
                    {
                        case Status.ConnectionFailed:
                            strDisplayLog = "Downloading the log file(s) failed. Could not connect to client : " + pIP + Helper.GetName(pIP, pName);
                            break;
                        case Status.Success:
                            strDisplayLog = response.Result;
                            break;
                        case Status.Failure:
                            strDisplayLog = "Could not download the log file(s) for device\n" + response.ErrorInfo;
                            break;
                        case Status.Error:
                            strDisplayLog = "Could not download the log file(s) for device.\n" + response.ErrorMessage;
                            break;
                    }

                    // The status bar is turned off before the dialog opens, so in the DownloadLog
                    // loop it is already off after the first device.
                    _statusBarService.ProcessingOff();
                    _statusBarService.SetIndeterminent(false);

                    // The view model is stored in a field and also disposed by the using block
                    // after OpenEmptyDialog returns, so the field then refers to a disposed
                    // object.
                    _DeviceLogsView = new DeviceLogsViewModel(_container, _dialogService);
                    using (_DeviceLogsView)
                    {
                        _DeviceLogsView.DeviceLog = strDisplayLog;
                        // The ShellAccess that already holds the device password is handed to the
                        // dialog so that it can talk to the same device again.
                        _DeviceLogsView._ShellAccess = m_ShellAccess;
                        _DeviceLogsView._DeviceIP = pIP;
                        _DeviceLogsView._DeviceName = pName;
                        _DeviceLogsView.LogName = pValue;
                        // The local host file name is cleared first and set only for
                        // View_Localhost_Log, where it comes from response.ReturnInformation.
                        _DeviceLogsView.LocalHostFileName = string.Empty;
                        if(pValue==MenuItemSelection.View_Localhost_Log)
                        {
                            // ReturnInformation is read only for this command; if it is null,
                            // ToString throws and the catch below handles it.
                            _DeviceLogsView.LocalHostFileName = response.ReturnInformation.ToString();
                        }
                        _dialogOptions =  _container.Resolve<IDialogOptions>();
                        // The title shows the enum name of the chosen log command.
                        _dialogOptions.DialogTitle = "RoomWizard logs (" + pValue + ")";
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        _dialogService.OpenEmptyDialog(_DeviceLogsView, _dialogOptions);
                    }


                    // Logging is done after the dialog, by a second switch on the same status as
                    // the display text.
                    switch (response.OperationStatus)
                    {
                        case Status.ConnectionFailed:
                            _loogingService.LogAction("Downloading the log file(s) failed. Could not connect to client : " + pIP + Helper.GetName(pIP, pName));
                            _loogingService.LogError("Downloading the log file(s) failed. Could not connect to client : " + pIP +Helper.GetName(pIP, pName));
                            _statusBarService.DisplayMessage("Downloading the log file(s) failed. Could not connect to client.");
                            _logger.Log("Downloading the log file(s) failed. Could not connect to client for executing SSH command.\\n Command:\nError Message : " + response.ErrorInfo+"\nHost:"+pIP+Helper.GetName(pIP,pName), Category.Exception, Priority.High);
                            // As in the all-logs worker, a failed connection removes the stored
                            // password for this IP so that the next attempt asks again.
                            _DevicePassWordService.RemoveDevicePassword(pIP);
                            break;
                        case Status.Success:
                            _logger.Log("Downloaded the log file(s). Executed command successfully.\\n Command:\nHost:" + pIP+Helper.GetName(pIP,pName), Category.Info, Priority.None);
                            break;
                        case Status.Failure:
                            _loogingService.LogAction("Could not download the log file(s) for device :" + pIP+Helper.GetName(pIP,pName));
                            _loogingService.LogError("Could not download the log file(s) for device :" + pIP+Helper.GetName(pIP,pName));
                            _statusBarService.DisplayMessage("Could not download the log file(s) for device");
                            _logger.Log("Could not download the log file(s) for device. Executing command failed.\\n Command:\nHost:" + pIP + "\nError Message : " + response.ErrorMessage + "\nError Info : " + response.ErrorInfo, Category.Exception, Priority.Medium);
                            break;
                        case Status.Error:
                            _loogingService.LogAction("Could not download the log file(s) for device : " + pIP+Helper.GetName(pIP,pName));
                            _loogingService.LogError("Could not download the log file(s) for device : " + pIP+Helper.GetName(pIP,pName));
                            _statusBarService.DisplayMessage("Could not download the log file(s) for device");
                            _logger.Log("Could not download the log file(s) for device. Executing command failed.\\n Command:\nHost:" + pIP + Helper.GetName(pIP,pName)+"\nError Message : " + response.ErrorMessage + "\nError Info : " + response.ErrorInfo, Category.Exception, Priority.Medium);
                            break;
                    }
                }
                else
                {
                    // When no valid password is obtained, no connection or dialog is made; the
                    // message goes to both logs and to the status bar.
                    _loogingService.LogAction(string.Format(Resources.errMsgPasswordLog, pIP+Helper.GetName(pIP,pName)));
                    _loogingService.LogError(string.Format(Resources.errMsgPasswordLog, pIP + Helper.GetName(pIP, pName)));
                    _statusBarService.DisplayMessage(string.Format(Resources.errMsgPasswordLog, pIP + Helper.GetName(pIP, pName)));
                }

               

            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred :" + exp.ToString(), Category.Exception, Priority.High);
            }
          
        }
       

        #endregion
    }

}

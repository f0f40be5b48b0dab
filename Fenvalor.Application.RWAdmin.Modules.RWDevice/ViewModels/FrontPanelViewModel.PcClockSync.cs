/*
 * Handles device actions from the front panel's context menu: firmware upgrade, root-password
 * update, storing device passwords and setting device clocks from the PC. Firmware upgrade and
 * clock sync both reset the shared OperationStatusViewModel, stamp a new _Session from the current
 * local time, post ready messages for the selected devices and then open the status dialog.
 * Dialogs are opened through _dialogService, with options resolved from the Unity container into
 * the shared _dialogOptions field. UpgradeFirmware reads _pContextMenuCommandEventsArgs, so
 * FirmwareModification must store it first. Clock sync starts one BackgroundWorker per device
 * whose root password is obtained. SyncPcClockThread runs the device checks and settings over
 * ShellAccess and returns its outcome in a ThreadCommonParameters for worker_RunWorkerCompleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Common.Enum;
using System.Windows;
using System.Windows.Threading;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using System.Globalization;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Services;
using System.Data;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class FrontPanelViewModel : BaseViewModel
    {
        #region MethodsI

        /// <summary>
        /// handles upgrading of the device firmware
        /// </summary>
        /// <param name="pContextMenuCommandEventsArgs"></param>
        private void FirmwareModification(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                // Only the Upgrade_Firmware command is acted on; any other command returns without
                // touching the stored arguments.
                if (pContextMenuCommandEventsArgs.Command == MenuItemSelection.Upgrade_Firmware)
                {
                    // Kept in the field because UpgradeFirmware takes no parameters and reads the
                    // selected devices from it.
                    _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                    UpgradeFirmware();
                }
            }
            catch(Exception ex)
            {
                // Errors go to RWExceptionHandler and are also logged at high priority with the
                // full exception text, so nothing propagates back to the menu command.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// The view model is built around the given device list and disposed by the using block
        /// once OpenEmptyDialog returns.
        /// </summary>
        private void UpdateRootPasswordOfDevice(List<RWUnit> pSelectedDevices)
        {
            try
            {
                // Display the UpdateRootPasswordView as a dialog modal window      
                using (var oUpdateRootPasswordViewModel = new UpdateRootPasswordViewModel(_container, _eventAggregator,
                                                                                            _dialogService, pSelectedDevices))
                {
                    // Options are resolved afresh from the container into the shared
                    // _dialogOptions field, which every other dialog in this class also overwrites
                    // before use.
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = Resources.lblUpdateRootPassword;
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                    _dialogService.OpenEmptyDialog(oUpdateRootPasswordViewModel, _dialogOptions);
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Works in two dialog steps: first the shared operation-status dialog titled for
        /// pre-screening, then the upgrade dialog itself, both for the devices in
        /// _pContextMenuCommandEventsArgs.
        /// </summary>
        private void UpgradeFirmware()
        {
            try
            {
                #region Operation Status
                // Any exception while preparing or showing the pre-screening status is swallowed
                // here without logging, so the upgrade dialog below is still attempted.
                try
                {
                    // Prepares the status view for a new run: the device list is emptied and
                    // replaced, the processing indicator is on, OK is disabled and Cancel is
                    // visible but not yet requested.
                    OperationStatusViewModel.StatusOfDevices.Clear();
                    OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();
                    OperationStatusViewModel.ShowProcessing = true;
                    OperationStatusViewModel.EnableOK = false;
                    OperationStatusViewModel.ShowCancel = true;
                    OperationStatusViewModel.IsCancel = false;
                    DeviceCount = _pContextMenuCommandEventsArgs.SelectedDevices.Count;

                    // The session key is the current local time as text; the local copy keeps the
                    // value this run passed to AddReadyMessage even if another run later
                    // overwrites _Session.
                    _Session = DateTime.Now.ToString();
                    string lSession = _Session;
                    AddReadyMessage(_pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), _pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), lSession);
                    // _bOperationStarted is cleared and _ProgressTimer restarted at a 10
                    // millisecond interval before the dialog opens, so the timer is already
                    // ticking while the dialog is shown.
                    _bOperationStarted = false;
                    _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                    _ProgressTimer.Start();
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = "Pre-screening for current version prior to beginning Upgrade Process";
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                    _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);
                }
                catch { }
                #endregion

                // DeviceCount is read again because the block above may have failed before setting
                // it; with no selected devices the upgrade dialog is skipped and no tree change is
                // published.
                DeviceCount = _pContextMenuCommandEventsArgs.SelectedDevices.Count;
                if (DeviceCount > 0)
                {
                    using (UpgradeFirmwareViewModel oUpgradeFirmwareViewModel = new UpgradeFirmwareViewModel(_container, _eventAggregator,
                                                                                            _dialogService,
                                                                                            _pContextMenuCommandEventsArgs.SelectedDevices))
                    {
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = Resources.lblUpgradeFirmware;
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        _dialogService.OpenEmptyDialog(oUpgradeFirmwareViewModel, _dialogOptions);
                    }

                    // Once the upgrade dialog call has returned and its view model is disposed,
                    // ChangeTreeView is published with a null payload.
                    _eventAggregator.GetEvent<ChangeTreeView>().Publish(null);
                }
            }
            catch(Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// A password is stored only when the dictionary has both the Constants.IP and the
        /// Constants.PWD keys; if either is missing, the method returns without storing anything
        /// and without an error.
        /// </summary>
        private void AddDevicePasswords(Dictionary<string, string> pValues)
        {
            try
            {
                string lDeviceIp;
                string lDeviceRootPassword;
                //The addDevicePasswords key value pair will contain the key value pairs inside each device
                // If the devicep is key and iprootpassword is the value then this adds to the existing set
                if (pValues.TryGetValue(Constants.IP, out lDeviceIp) && pValues.TryGetValue(Constants.PWD, out lDeviceRootPassword))
                {
                    _DevicePassWordService.AddDevicePasswords(lDeviceIp, lDeviceRootPassword);
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                // Only a fixed text is logged here, not the exception details.
                _logger.Log("Exception occurred when tried to add device password", Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// To sync RW Clock to PCC time
        /// </summary>
        /// <param name="pContextMenuCommandEventsArgs"></param>
        private void SyncPcClock(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                string lPassword = string.Empty;
                // The status bar stays in processing mode until the end of the method, on both the
                // normal path and the exception path.
                _statusBarService.ProcessingOn();
                _statusBarService.DisplayMessage(Resources.msgSynClockStatus.ToString());
                OperationStatusViewModel.StatusOfDevices.Clear();
                OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();
                OperationStatusViewModel.ShowProcessing = true;
                                
                // DeviceCount starts at the number of selected IPs. It is lowered below for each
                // device whose password can't be obtained, and when it reaches zero the status
                // dialog's processing indicator is turned off.
                DeviceCount = pContextMenuCommandEventsArgs.GetSelectedDeviceIPs().Count;

                string lProxy = string.Empty;

                // Same session scheme as the upgrade: the local copy is what every ready message
                // and status entry of this run is tagged with.
                _Session = DateTime.Now.ToString();
                string session = _Session;
                AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), session);

                foreach (RWUnit selectedDevice in pContextMenuCommandEventsArgs.SelectedDevices)
                {
                    // Reset on every pass because the password is passed by ref, so each lookup
                    // starts empty rather than with the previous device's password.
                    lPassword = string.Empty;
                    //Get the device root password
                    if (_DevicePassWordService.GetDevicePasswords(selectedDevice.IP, ref lPassword, Resources.msgSynClock.ToString(), true,selectedDevice.Name))
                    {
                        // Each device gets its own ShellAccess built from its IP and root
                        // password; it reaches the worker inside ThreadCommonParameters.
                        ShellAccess lShellAccess = new ShellAccess(selectedDevice.IP, lPassword,_dialogService);

                        HandleOperationStatus(selectedDevice.IP, selectedDevice.Name, Resources.OperationInProgress.ToString(), Resources.msgSynClock.ToString(), session);
                        _loogingService.LogAction(string.Format(Resources.SyncPc.ToString(), selectedDevice.IP.ToString()+ Helper.GetName(selectedDevice.IP.ToString(),selectedDevice.Name.ToString())));
                        // Apart from the ShellAccess, IP, device list, session, device name and
                        // the "sftp" value, the string arguments are passed empty.
                        ThreadCommonParameters lThreadCommonParamaters = new ThreadCommonParameters(String.Empty, String.Empty, String.Empty, lShellAccess, selectedDevice.IP, String.Empty, String.Empty, String.Empty, String.Empty,
                            pContextMenuCommandEventsArgs.SelectedDevices, true, session,selectedDevice.Name,"sftp");

                        // One BackgroundWorker per device, so the devices are handled concurrently
                        // off the UI thread; worker_RunWorkerCompleted receives the
                        // ThreadCommonParameters that SyncPcClockThread puts in e.Result.
                        BackgroundWorker worker = new BackgroundWorker();
                        worker.DoWork += new DoWorkEventHandler(SyncPcClockThread);
                        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                        worker.RunWorkerAsync(lThreadCommonParamaters);
                    }
                    else
                    {
                        DeviceCount = DeviceCount - 1;
                        if(DeviceCount==0)
                        {
                            OperationStatusViewModel.ShowProcessing = false;
                        }
                        // The password failure is written to the action log, the error log, the
                        // status bar and the Prism logger, and the device is marked failed in the
                        // status list under this session.
                        _loogingService.LogAction(string.Format(Resources.errMsgPasswordSyncPC, selectedDevice.IP.ToString() + Helper.GetName(selectedDevice.IP.ToString(), selectedDevice.Name.ToString())));
                        _loogingService.LogError(string.Format(Resources.errMsgPasswordSyncPC, selectedDevice.IP.ToString() + Helper.GetName(selectedDevice.IP.ToString(), selectedDevice.Name.ToString())));
                        _statusBarService.DisplayMessage(string.Format(Resources.errMsgPasswordSyncPC, selectedDevice.IP.ToString() + Helper.GetName(selectedDevice.IP.ToString(), selectedDevice.Name.ToString())));
                        HandleOperationStatus(selectedDevice.IP, selectedDevice.Name, Resources.OperationFailed.ToString(), Resources.errMsgSyncPc.ToString(), session);
                        _logger.Log(string.Format(Resources.errMsgSyncPc, selectedDevice.IP), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                    }
                }
                // The status dialog opens after the loop, once every device has either a started
                // worker or a failure entry.
                _dialogOptions = _container.Resolve<IDialogOptions>();
                _dialogOptions.DialogTitle = Resources.msgSynClock.ToString();
                _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);

                // The completion message and ProcessingOff follow the dialog call whatever the
                // per-device outcomes, since this method doesn't look at worker results.
                _statusBarService.DisplayMessage(Resources.msgSynClockSucess.ToString());
                _statusBarService.ProcessingOff();
            }
            catch (Exception ex)
            {
                // On an exception the user also gets an error dialog, and processing is switched
                // off so the status bar isn't left busy.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgSynClockEx.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                _dialogService.OpenErrorDialog(Resources.msgSynClockErr.ToString());
                _statusBarService.ProcessingOff();
            }
        }

        /// <summary>
        /// Thread mothod to sync pc clock
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncPcClockThread(object sender, DoWorkEventArgs e)
        {
            // Declared outside the try so that the catch can still return the parameters in
            // e.Result.
            ThreadCommonParameters lThreadCommonParamaters = null;
            // Starts as a new Response so the catch has an object to annotate even if the first
            // shell call throws.
            Response lResponse = new Response();
            try
            {
                lThreadCommonParamaters = e.Argument as ThreadCommonParameters;
                string lDeviceUsername = lThreadCommonParamaters.Param1;
                string lDevicePassword = lThreadCommonParamaters.Param2;
                string ldeviceIP = lThreadCommonParamaters.DeviceIP;
                string ldeviceName = lThreadCommonParamaters.DeviceName;
                ShellAccess lshellAccess = lThreadCommonParamaters.ShellAccess;

                bool lbGetNewTime = true;

                // The clock is written only if the NTP check reports False and then either the
                // exchange check doesn't start with True, or it does and the time-from-server
                // check doesn't. Example: NTP " false " (trimmed, case ignored, equals False),
                // exchange "True", time-from-server "False", so lbGetNewTime stays true and the
                // zone and clock are set.
                lResponse = lshellAccess.CheckNTPServerSettings();
                if (lResponse.OperationStatus == Status.Success)
                {
                    // Here Result is trimmed and must equal False exactly, ignoring case, while
                    // the later checks only test whether Result starts with True.
                    if (lResponse.Result.ToString().Trim().Equals(Boolean.FalseString.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        lResponse = lshellAccess.CheckExchangeServerSettings();
                        if (lResponse.OperationStatus == Status.Success)
                        {
                            if (lResponse.Result.ToString().StartsWith(Boolean.TrueString.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // If this check succeeds with a result that doesn't start with
                                // True, no branch clears lbGetNewTime, so the device time is set
                                // below.
                                lResponse = lshellAccess.CheckTimeFromServerServerSettings();
                                if (lResponse.OperationStatus == Status.Success)
                                {
                                    if (lResponse.Result.ToString().StartsWith(Boolean.TrueString.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // Exchange and time-from-server settings both report True,
                                        // so the device is treated as already in sync: the status
                                        // becomes Information and the device is left unchanged.
                                        lThreadCommonParamaters.Message = Resources.msgSynClockInSync.ToString();
                                        lResponse.ErrorMessage = Resources.msgSynClockInSync.ToString();
                                        lResponse.ErrorInfo = Convert.ToString(lResponse.ErrorInfo) + lResponse.ErrorMessage.ToString();
                                        lResponse.OperationStatus = Status.Information;
                                        lbGetNewTime = false;
                                    }
                                }
                                else
                                {
                                    // Like every failed check, this appends its message to
                                    // ErrorInfo and lowers the status to Information, unless the
                                    // device reported Error, in which case the generic
                                    // errMsgSyncPc text is shown instead.
                                    lbGetNewTime = false;
                                    lResponse.ErrorMessage = Resources.msgSynClockTimeCheck.ToString();
                                    lResponse.ErrorInfo = Convert.ToString(lResponse.ErrorInfo) + lResponse.ErrorMessage.ToString();
                                    if (lResponse.OperationStatus != Status.Error)
                                    {
                                        lResponse.OperationStatus = Status.Information;
                                        lThreadCommonParamaters.Message = Resources.msgSynClockTimeCheck.ToString();
                                    }
                                    else
                                    {
                                        lThreadCommonParamaters.Message = Resources.errMsgSyncPc.ToString();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A failed exchange-server query stops the sync the same way: the
                            // message is appended and the status is kept only when it is already
                            // Error.
                            lbGetNewTime = false;
                            lResponse.ErrorMessage = Resources.msgSynClockExchange.ToString();
                            lResponse.ErrorInfo = Convert.ToString(lResponse.ErrorInfo) + lResponse.ErrorMessage.ToString();
                            if (lResponse.OperationStatus != Status.Error)
                            {
                                lResponse.OperationStatus = Status.Information;
                                lThreadCommonParamaters.Message = Resources.msgSynClockExchange.ToString();
                            }
                            else
                            {
                                lThreadCommonParamaters.Message = Resources.errMsgSyncPc.ToString();
                            }
                        }
                    }
                    else
                    {
                        // Any successful NTP result other than False ends here with the NTP
                        // in-sync message, and the device time is left as it is.
                        lResponse.ErrorMessage = Resources.msgSynClockInSyncNTP.ToString();
                        lResponse.ErrorInfo = Convert.ToString(lResponse.ErrorInfo) + lResponse.ErrorMessage.ToString();
                        if (lResponse.OperationStatus != Status.Error)
                        {
                            lResponse.OperationStatus = Status.Information;
                            lThreadCommonParamaters.Message = Resources.msgSynClockInSyncNTP.ToString();
                        }
                        else
                        {
                            lThreadCommonParamaters.Message = Resources.errMsgSyncPc.ToString();
                        }
                        lbGetNewTime = false;
                    }
                }
                else
                {
                    // If the NTP query itself fails, nothing further is queried on the device.
                    lbGetNewTime = false;
                    lResponse.ErrorMessage = Resources.msgSynClockPCNTP.ToString();
                    lResponse.ErrorInfo = Convert.ToString(lResponse.ErrorInfo) + lResponse.ErrorMessage.ToString();
                    if (lResponse.OperationStatus != Status.Error)
                    {
                        lResponse.OperationStatus = Status.Information;
                        lThreadCommonParamaters.Message = Resources.msgSynClockPCNTP.ToString();
                    }
                    else
                    {
                        lThreadCommonParamaters.Message = Resources.errMsgSyncPc.ToString();
                    }
                }

                if (lbGetNewTime)
                {
                    #region Setting RW Time
                    //Get the local time zone string
                    String localTimeZone = Helper.GetLocalPCTimeZone().DisplayName;
                    //Get the corresponding offset value from string
                    int lindex = _TimeZoneSettings.lstDeviceProperty.IndexOf(_TimeZoneSettings.lstDeviceProperty.Where(x => x.DisplayName.Contains(localTimeZone)).FirstOrDefault());
                    if (lindex >= 0)
                    {
                        //Pass the offset value to set the device timezone
                        lResponse = lshellAccess.SetTimeZone(_TimeZoneSettings.lstDeviceProperty[lindex].value.ToString());
                        // The zone is set before the clock, and if it fails the clock isn't
                        // touched; that branch picks a message but leaves the response status as
                        // the shell returned it.
                        if (lResponse.OperationStatus == Status.Success)
                        {
                            //Get current time
                            string lCurrentTime = string.Empty;
                            // lResponse is reused, so from here it holds the latest shell call:
                            // first the device type, then the clock, then the reboot.
                            lResponse = lshellAccess.GetDeviceType();
                            //For RW10 pass the time in MM/dd/yyyy HH:mm:ss format, for others pass it as dd/MM/yyyy HH:mm:ss
                            if (lResponse.OperationStatus == Status.Success)
                            {
                                // Only a Result of exactly RW10 gets month first. At 14:07:09 on
                                // day 5 of month 3, RW10 receives 03/05/yyyy 14:07:09 and other
                                // types receive 05/03/yyyy 14:07:09, with a four-digit year. If
                                // the type query fails, SetClock is called with the empty
                                // lCurrentTime.
                                if (lResponse.Result == "RW10")
                                {
                                    lCurrentTime = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    lCurrentTime = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                                }
                            }
                            lResponse = lshellAccess.SetClock(lCurrentTime);
                            //if response result is success set the time else give a error
                            if (lResponse.OperationStatus == Status.Success)
                            {
                                //Clock setting success
                                //Write to log file
                                _loogingService.LogAction(string.Format(Resources.RebootUnit.ToString(), ldeviceIP.ToString() + Helper.GetName(ldeviceIP, ldeviceName)));
                                // The reboot runs only after a successful clock set. Its outcome
                                // goes to RebootMessage while Message reports the sync as done
                                // either way, and the returned response is the reboot's.
                                lResponse = lshellAccess.RebootUnit();
                                if (lResponse.OperationStatus != Status.Success)
                                {
                                    lThreadCommonParamaters.RebootMessage = Resources.msgRebootFail.ToString();
                                }
                                else
                                {
                                    lThreadCommonParamaters.RebootMessage = Resources.msgRebootOpr.ToString();
                                }
                                lThreadCommonParamaters.Message = Resources.msgSynClockDone.ToString();
                            }
                            else
                            {
                                // A failed clock set is marked Failure rather than Information,
                                // unlike the check branches above.
                                lResponse.ErrorMessage = Resources.msgSynClockFail.ToString();
                                lResponse.ErrorInfo = Convert.ToString(lResponse.ErrorInfo) + lResponse.ErrorMessage.ToString();
                                if (lResponse.OperationStatus != Status.Error)
                                {
                                    lResponse.OperationStatus = Status.Failure;
                                    lThreadCommonParamaters.Message = Resources.msgSynClockFail.ToString();
                                }
                                else
                                {
                                    lThreadCommonParamaters.Message = Resources.errMsgSyncPc.ToString();
                                }
                            }
                        }
                        else
                        {
                            // Only the message is chosen here; the failing SetTimeZone response is
                            // returned with its own status.
                            if (lResponse.OperationStatus != Status.Error)
                            {
                                lThreadCommonParamaters.Message = Resources.msgSynClockTimeFail.ToString();
                            }
                            else
                            {
                                lThreadCommonParamaters.Message = Resources.errMsgSyncPc.ToString();
                            }
                        }
                    }
                    else
                    {
                        // No device zone matches the PC's zone, so neither the zone nor the clock
                        // is changed.
                        lResponse.ErrorMessage = Resources.msgTimeZoneGetFail.ToString();
                        lResponse.ErrorInfo = Convert.ToString(lResponse.ErrorInfo) + lResponse.ErrorMessage.ToString();
                        if (lResponse.OperationStatus != Status.Error)
                        {
                            lResponse.OperationStatus = Status.Information;
                            lThreadCommonParamaters.Message = Resources.msgTimeZoneGetFail.ToString();
                        }
                        else
                        {
                            lThreadCommonParamaters.Message = Resources.errMsgSyncPc.ToString();
                        }
                    }
                    #endregion
                }
                // Whatever branch ran, the last response and the chosen messages go back as
                // e.Result for worker_RunWorkerCompleted.
                lThreadCommonParamaters.SSHCommandResponse = lResponse;
                e.Result = lThreadCommonParamaters;
            }
            catch (Exception ex)
            {
                // Catching here lets the worker complete with a Result instead of an error: the
                // response is marked Information and the exception message is appended to it.
                lResponse.OperationStatus = Status.Information;
                lResponse.ErrorMessage = lResponse.ErrorMessage + ex.Message;
                lThreadCommonParamaters.SSHCommandResponse = lResponse;
                e.Result = lThreadCommonParamaters;
                _statusBarService.ProcessingOff();
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgRebootEx.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }     
       

        #endregion
    }
}

/*
 * Pushes one master device's configuration out to a set of devices and syncs device clocks with
 * NTP, reporting each device's progress into OperationStatusViewModel. PushConfiguration finds the
 * master entry, gets its password and works out whether it uses ftp or sftp. It stores the run's
 * shared state in fields (lPullConfigArgs, pPushConfigArgs, pIPAddress, lShellAccess, _Session),
 * then starts background workers that run PushConfigurationMasterThread and finish in
 * masterWorker_RunWorkerCompleted. PushConfigurationThread and SyncNTPThread are DoWork handlers
 * for one device each and return their outcome as a ThreadCommonParameters in e.Result.
 * SyncNTPClock starts one such worker per device whose password is known, and each finishes in
 * worker_RunWorkerCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Fenvalor.Application.RWAdmin.Common;
using System.Collections.ObjectModel;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Common.Services;
using System.ComponentModel;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Unity;
using Microsoft.Practices.Prism.Logging;
using Status = Fenvalor.Application.RWAdmin.Common.Enum.Status;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class FrontPanelViewModel : BaseViewModel
    {
        #region Private Methods

        /// <summary>
        /// Called from Push Config Service Action service,If Show errors decides to Push configuration to devices
        /// </summary>
        /// <param name="pPushConfigArgs">List of devices to update</param>
        private void PushConfiguration(List<PushConfigArgs> pPushConfigArgs)
        {
            // Any exception raised while the run is being set up lands in the catch below, which
            // logs it, shows an error dialog and turns the status-bar processing indicator off;
            // exceptions inside the worker bodies are not caught here.
            try
            {
                // These stay empty, or zero, when no entry is flagged as master; in that case the
                // method ends without any status, dialog or message.
                string lmasterIP = string.Empty;
                string lmasterName = string.Empty;
                string lMasterType = string.Empty;
                UInt64 lMasterVersion = 0;
              
                // The IP list and the name list are built side by side from the same arguments, so
                // each is in argument order; the master is taken out of both further down.
                List<string> masterIPAddress = pPushConfigArgs.Select(x => x.DeviceIp).ToList();
                List<string> masterName = pPushConfigArgs.Select(x => x.Name).ToList();

                // FindIndex returns the first entry with IsMaster set, or -1 when there is none;
                // only that first master is used.
                int masterRWIndex = pPushConfigArgs.FindIndex(p => p.IsMaster);
                // The local copy pins this run's session text, so status updates and the worker
                // lambdas keep using this value even if _Session is reassigned by a later
                // operation.
                _Session = DateTime.Now.ToString();
                string lSession = _Session;
                if (masterRWIndex > -1)
                {
                    lmasterIP = pPushConfigArgs[masterRWIndex].DeviceIp.ToString();
                    lMasterType = pPushConfigArgs[masterRWIndex].DeviceType.ToString();
                    lmasterName = pPushConfigArgs[masterRWIndex].Name.ToString();
                    lMasterVersion = pPushConfigArgs[masterRWIndex].Version;
                    // The master is marked ready on its own, and the remaining devices are marked
                    // ready through AddReadyMessage once the status collection has been reset.
                    HandleOperationStatus(lmasterIP, lmasterName, Modules.RWDevice.Properties.Resources.DeviceReady.ToString(), string.Empty, lSession);
                    // List.Remove drops only the first matching entry, so after this the two lists
                    // hold the non-master devices; an IP or name that appears twice keeps its
                    // second copy.
                    masterIPAddress.Remove(lmasterIP);
                    masterName.Remove(lmasterName);
                    string fileName = string.Empty;
                    _statusBarService.ProcessingOn();
                    _statusBarService.DisplayMessage(Modules.RWDevice.Properties.Resources.msgPushConfStatus.ToString());
                    string masterPassword = string.Empty;
                    string masterTimeZone = string.Empty;
                    string masterProtocol = "sftp";
                    
                    // The old collection is emptied before a new one is assigned, so any holder of
                    // the old reference also sees it empty.
                    OperationStatusViewModel.StatusOfDevices.Clear();
                    OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();
                    AddReadyMessage(masterIPAddress, masterName,lSession);
                   
                    OperationStatusViewModel.ShowProcessing = true;

                    OperationStatusViewModel.OperationalProgress = 0;
                    // Both progress counters restart at zero for each run; PushConfigurationThread
                    // increments total_RWs_processed on its worker thread.
                    total_RWs_complete = total_RWs_processed = 0;
                    // Worked example: three entries (one master, two others) give a target of 3 *
                    // 2 = 6.
                    total_RWs_to_process = pPushConfigArgs.Count * 2;
                    // GetDevicePasswords fills masterPassword through the ref argument and returns
                    // false when no password is obtained, which sends the run to the failure
                    // branch below.
                    if (_DevicePassWordService.GetDevicePasswords(lmasterIP.ToString(), ref masterPassword, Modules.RWDevice.Properties.Resources.msgPushConfmaster.ToString(),true,lmasterName))
                    {
                        // The same ShellAccess is kept in the field and handed to the master
                        // worker, so both work on one connection object for the master.
                        ShellAccess lShellAccess = new ShellAccess(lmasterIP.ToString(), masterPassword, _dialogService);
                        string lMasterPassword = masterPassword;
                        this.lShellAccess = lShellAccess;
                        HandleOperationStatus(lmasterIP, lmasterName, Modules.RWDevice.Properties.Resources.OperationInProgress.ToString(), Modules.RWDevice.Properties.Resources.msgPushConfmaster.ToString(), lSession);
                        _loogingService.LogAction(string.Format(Modules.RWDevice.Properties.Resources.PushMasterData.ToString(), lmasterIP.ToString() + Common.Helper.GetName(lmasterIP.ToString(),lmasterName.ToString())));
                        try
                        {
                            // The preset "ftp" is replaced by whatever GetFileTransferProtocol
                            // returns. The protocol switches to ftp only when the call succeeds
                            // and its Result is exactly "ftp" (case-sensitive); any exception is
                            // swallowed, which leaves the default "sftp".
                            Response lResponse = new Response();
                            lResponse.Result = "ftp";
                            lResponse = lShellAccess.GetFileTransferProtocol();
                            if ((lResponse.OperationStatus == Status.Success) && (lResponse.Result.Equals("ftp")))
                            {
                                masterProtocol = "ftp";
                            }
                        }
                        catch { }

                        // What the master step and the slave fan-out (masterWorker_RunWorkerCompleted) read.
                        lPullConfigArgs = new PullConfigArgs { MasterIP = lmasterIP, MasterName = lmasterName, MasterDeviceType = lMasterType, MasterPassword = lMasterPassword, MasterProtocol = masterProtocol, MasterVersion = lMasterVersion, MasterTimeZone = string.Empty, Session = lSession };
                        // The arguments and the non-master IP list go into fields before any
                        // worker starts, so the completion handler can read them once the master
                        // step is done.
                        this.pPushConfigArgs = pPushConfigArgs;
                        pIPAddress = masterIPAddress;
                    
                        // The outer worker only builds and starts the inner one. Because the inner
                        // worker is started from a thread-pool thread, BackgroundWorker has no UI
                        // synchronization context to return to, so masterWorker_RunWorkerCompleted
                        // is raised on a pool thread.
                        BackgroundWorker lSendfileWorker = new BackgroundWorker();
                        lSendfileWorker.DoWork += (dowork, doworkarg) =>
                        {
                            BackgroundWorker lsendTaskWorker = new BackgroundWorker();
                            lsendTaskWorker.DoWork += PushConfigurationMasterThread;
                            lsendTaskWorker.RunWorkerCompleted += masterWorker_RunWorkerCompleted;
                            // The master's IP is passed twice to the constructor, and the master
                            // fields are then set again explicitly so the worker has the password,
                            // protocol, version and IP under the master-specific properties.
                            ThreadCommonParameters threadParameters = new ThreadCommonParameters(masterTimeZone, string.Empty, lMasterType, lShellAccess, lmasterIP, lmasterIP, masterPassword, string.Empty, string.Empty, null, true, lSession, lmasterName, masterProtocol, lMasterVersion);
                            masterTimeZone = string.Empty;
                            // The master starts out reported as in progress, and ChildThreadCount
                            // starts at zero for this run.
                            threadParameters.CommnResponse = Modules.RWDevice.Properties.Resources.OperationInProgress.ToString();
                            threadParameters.ChildThreadCount = 0;
                            threadParameters.MasterDevicePWD = lMasterPassword;
                            threadParameters.MasterDeviceProtocol = masterProtocol;
                            threadParameters.MasterDeviceVersion = lMasterVersion;
                            threadParameters.MasterDeviceIP = lmasterIP.ToString();
                            lsendTaskWorker.RunWorkerAsync(threadParameters);
                        };                
                        lSendfileWorker.RunWorkerAsync();
                    }
                    else
                    {
                        // Password failure path: the processing indicator is hidden and no worker
                        // is started. The same message is written to the action log, the error
                        // log, the status bar and the Prism logger.
                        OperationStatusViewModel.ShowProcessing = false;
                        _loogingService.LogAction(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordMaster, lmasterIP + Common.Helper.GetName(lmasterIP.ToString(), lmasterName.ToString())));
                        _loogingService.LogError(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordMaster, lmasterIP + Common.Helper.GetName(lmasterIP.ToString(), lmasterName.ToString())));
                        _statusBarService.DisplayMessage(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordMaster, lmasterIP + Common.Helper.GetName(lmasterIP.ToString(), lmasterName.ToString())));
                        _logger.Log(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordMaster, lmasterIP), Category.Exception, Priority.High);
                        // Every non-master device is marked failed with an empty name, because
                        // without the master's password there is nothing to push to them.
                        foreach (string lip in masterIPAddress)
                        {
                            // Not Reporting to Master as the Master Password is Wrong
                            HandleOperationStatus(lip, "", Modules.RWDevice.Properties.Resources.OperationFailed.ToString(), Modules.RWDevice.Properties.Resources.msgPushConfNot.ToString(), lSession);
                        }
                        // The master is marked failed last, after all the other devices.
                        HandleOperationStatus(lmasterIP, lmasterName, Modules.RWDevice.Properties.Resources.OperationFailed.ToString(), Modules.RWDevice.Properties.Resources.errMsgMaster.ToString(), lSession);
                    }
                    // The status dialog is opened in both branches, with OperationStatusViewModel
                    // as its content, so the user sees the per-device results whether or not the
                    // password was found.
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = Modules.RWDevice.Properties.Resources.msgPushConfg.ToString();
                    _dialogOptions.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                    _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);
                    // The success text and ProcessingOff run right after the dialog call; they do
                    // not wait for the workers to finish.
                    _statusBarService.DisplayMessage(Modules.RWDevice.Properties.Resources.msgPushConfStatusSucess.ToString());
                    _statusBarService.ProcessingOff();
                }
            }
            catch (Exception ex)
            {
                // Handles setup failures: the error is reported and the status bar indicator is
                // turned off, but OperationStatusViewModel.ShowProcessing is left as it was.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Modules.RWDevice.Properties.Resources.msgPushconfEx.ToString(), Category.Exception, Priority.High);
                _dialogService.OpenErrorDialog(Modules.RWDevice.Properties.Resources.msgPushconfErr.ToString());
                _statusBarService.ProcessingOff();
            }
        }

        /// <summary>
        /// Called from new thread to push the configuration to a device, set its time zone and reboot it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PushConfigurationThread(object sender, DoWorkEventArgs e)
        {
            ThreadCommonParameters threadParameters = null;
            Response lSSHCommandResponse = new Response();
            try
            {
                // Param1 carries the time zone to set on this device; an empty or whitespace-only
                // value skips the time-zone step.
                threadParameters = e.Argument as ThreadCommonParameters;
                string timeZone = threadParameters.Param1;
                string temp1 = threadParameters.Param2;
                string type = threadParameters.DeviceType;
                string ip = threadParameters.DeviceIP;
                string name = threadParameters.DeviceName;
                string masterip = threadParameters.MasterDeviceIP;
                string masterpwd = threadParameters.MasterDevicePWD;
                string masterprotocol = threadParameters.MasterDeviceProtocol;
                ShellAccess shellAccess = threadParameters.ShellAccess;
                // Counts this device as processed before any SSH work, so a device that fails
                // still moves the shared counter that PushConfiguration reset to zero.
                total_RWs_processed++;
                // The device's own type is sent along with the master's IP, password and protocol;
                // the rest of the method branches on the status of this call.
                lSSHCommandResponse = shellAccess.WritePushConfiguration(type, masterip, masterpwd, masterprotocol);
                if (lSSHCommandResponse.OperationStatus == Status.Success)
                {
                    // A time-zone failure only records a message; it does not stop the reboot that
                    // follows.
                    if (timeZone.Trim().Length > 0)
                    {
                        lSSHCommandResponse = shellAccess.SetTimeZone(timeZone);
                        if (lSSHCommandResponse.OperationStatus != Status.Success)
                        {
                           threadParameters.Message = Modules.RWDevice.Properties.Resources.msgTimeZoneSetFail.ToString();
                       }
                   }
                    // The reboot is attempted after every successful push, whether or not the time
                    // zone was set.
                    _loogingService.LogAction(string.Format(Modules.RWDevice.Properties.Resources.RebootUnit.ToString(),ip.ToString() + Common.Helper.GetName(ip, name)));
                    lSSHCommandResponse = shellAccess.RebootUnit();
                    // Message must not be null here. A time-zone failure text is kept and the
                    // push-done text is added on a new line, giving for example "time zone failed"
                    // then "push done"; otherwise Message is just the push-done text.
                    if (threadParameters.Message.Trim().Length > 0)
                       threadParameters.Message = threadParameters.Message + System.Environment.NewLine + Modules.RWDevice.Properties.Resources.msgPushConfDone.ToString();
                   else
                        threadParameters.Message = Modules.RWDevice.Properties.Resources.msgPushConfDone.ToString();
                    // From here on lSSHCommandResponse holds the reboot result, so the reported
                    // response reflects the reboot rather than the push. A timeout gets
                    // errMsgUpReboot, any other failure gets msgRebootFail, and success gets
                    // msgRebootOpr.
                    if (lSSHCommandResponse.OperationStatus != Status.Success)
                    {
                        if (lSSHCommandResponse.OperationStatus == Status.TimeOut)
                       {
                          threadParameters.RebootMessage = Modules.RWDevice.Properties.Resources.errMsgUpReboot.ToString();
                       }
                        else
                      {
                         threadParameters.RebootMessage = Modules.RWDevice.Properties.Resources.msgRebootFail.ToString();
                      }
                   }
                    else 
                    {
                        threadParameters.RebootMessage = Modules.RWDevice.Properties.Resources.msgRebootOpr.ToString();
                    }
                  
                }
                else
                {
                    // When the push fails there is no time-zone step and no reboot; a timeout gets
                    // its own message, and every other failure gets msgPushConfFail.
                    if (lSSHCommandResponse.OperationStatus == Status.TimeOut)
                    {
                        threadParameters.Message = Modules.RWDevice.Properties.Resources.errMsgPushConf.ToString();
                    }
                    else
                    {
                        threadParameters.Message = Modules.RWDevice.Properties.Resources.msgPushConfFail.ToString();
                    }
                }
                
                // The completion handler reads the outcome only from e.Result, so both the
                // response and the messages travel back inside threadParameters.
                threadParameters.SSHCommandResponse = lSSHCommandResponse;
                e.Result = threadParameters;
            }
            catch (Exception ex)
            {
                // The response in hand is forced to Failure and the exception text is added to its
                // ErrorMessage; it is still returned as e.Result so the completion handler sees a
                // failed device rather than a missing result.
                lSSHCommandResponse.OperationStatus = Status.Failure;
                lSSHCommandResponse.ErrorMessage = lSSHCommandResponse.ErrorMessage + ex.Message;            
                threadParameters.SSHCommandResponse = lSSHCommandResponse;
                e.Result = threadParameters;
                _statusBarService.ProcessingOff();
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Modules.RWDevice.Properties.Resources.msgRebootEx.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Called from Sync NTP Clock Service Action service, If Show errors decides whether to Sync NTP Clock on devices
        /// </summary>
        /// <param name="pContextMenuCommandEventsArgs">Selected devices to update</param>
        private void SyncNTPClock(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                // Same reset as the push: the old status collection is emptied and replaced, and
                // the processing indicators are turned on before any device is touched.
                string fileName = string.Empty;
                OperationStatusViewModel.StatusOfDevices.Clear();
                OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();
                OperationStatusViewModel.ShowProcessing = true;
                _statusBarService.ProcessingOn();
                _statusBarService.DisplayMessage(Modules.RWDevice.Properties.Resources.msgSynNTPStatus.ToString());
                // DeviceCount starts at the number of selected IPs and goes down once for each
                // device whose password is not obtained. For example, two selected devices with no
                // password go 2, then 1, then 0, which hides the processing indicator.
                DeviceCount = pContextMenuCommandEventsArgs.GetSelectedDeviceIPs().Count;
                string masterPassword = string.Empty;
                string lCommnResponse = string.Empty;
                // A fresh session text for this run; the local copy is what each device's status
                // and worker parameters carry.
                _Session = DateTime.Now.ToString();
                string lSession = _Session;
                // Every selected device is shown as ready before the per-device loop starts.
                AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), lSession);
                foreach (RWUnit lrwUnit in pContextMenuCommandEventsArgs.SelectedDevices)
                {
                    // Resets the password on each pass so every device's lookup starts from empty
                    // rather than from the previous device's value.
                    masterPassword = string.Empty;
                    if (_DevicePassWordService.GetDevicePasswords(lrwUnit.IP, ref masterPassword, Modules.RWDevice.Properties.Resources.msgSynNTP.ToString(),true,lrwUnit.Name))
                    {
                        ShellAccess shellAccess = new ShellAccess(lrwUnit.IP.ToString(), masterPassword, _dialogService);
                        HandleOperationStatus(lrwUnit.IP, lrwUnit.Name, Modules.RWDevice.Properties.Resources.OperationInProgress.ToString(), Modules.RWDevice.Properties.Resources.msgSynNTP.ToString(), lSession);
                        _loogingService.LogAction(string.Format(Modules.RWDevice.Properties.Resources.SyncNTP.ToString(),lrwUnit.IP.ToString() + Common.Helper.GetName(lrwUnit.IP.ToString(),lrwUnit.Name.ToString())));

                        // Only the shell access, IP, selected devices, session, name, protocol
                        // "sftp" and version 0 are filled in; the time-zone and other string
                        // parameters are empty because the NTP worker does not push configuration.
                        ThreadCommonParameters parameters = new ThreadCommonParameters(string.Empty, string.Empty,
                          string.Empty, shellAccess, lrwUnit.IP, string.Empty, string.Empty,
                          string.Empty,  string.Empty, pContextMenuCommandEventsArgs.SelectedDevices,true, lSession,lrwUnit.Name,"sftp", 0);


                      
                        // One worker per device, each started within the loop, so several devices
                        // can be synced at the same time, each with its own ShellAccess.
                        BackgroundWorker syncNTP = new BackgroundWorker();                       
                        syncNTP.DoWork += (s3, t) => { SyncNTPThread(s3, t); };
                        syncNTP.RunWorkerCompleted += (t, f) => { worker_RunWorkerCompleted(t, f); };
                        syncNTP.RunWorkerAsync(parameters);
                    }
                    else
                    {
                        // A device with no password gets no worker; it is marked failed and taken
                        // out of the count of devices still being worked on.
                        DeviceCount = DeviceCount - 1;
                        if (DeviceCount == 0)
                        {
                            OperationStatusViewModel.ShowProcessing = false;
                        }
                        _loogingService.LogAction(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordSyncNTP,lrwUnit.IP.ToString() + Common.Helper.GetName(lrwUnit.IP.ToString(),lrwUnit.Name.ToString())));
                        _loogingService.LogError(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordSyncNTP, lrwUnit.IP.ToString() + Common.Helper.GetName(lrwUnit.IP.ToString(), lrwUnit.Name.ToString())));
                        _statusBarService.DisplayMessage(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordSyncNTP, lrwUnit.IP.ToString() + Common.Helper.GetName(lrwUnit.IP.ToString(), lrwUnit.Name.ToString())));
                        HandleOperationStatus(lrwUnit.IP, lrwUnit.Name, Modules.RWDevice.Properties.Resources.OperationFailed.ToString(), Modules.RWDevice.Properties.Resources.errMsgSyncNTP.ToString(), lSession);                        
                        _logger.Log(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordSyncNTP, lrwUnit.IP), Category.Exception, Priority.High);
                    }

                }


                // The status dialog opens after every worker has been started, and results keep
                // arriving as the workers complete.
                _dialogOptions = _container.Resolve<IDialogOptions>();
                _dialogOptions.DialogTitle = Modules.RWDevice.Properties.Resources.msgSynNTP.ToString();
                _dialogOptions.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);
                // As with the push, the success text and ProcessingOff follow the dialog call
                // directly; they do not wait for the workers to finish.
                _statusBarService.DisplayMessage(Modules.RWDevice.Properties.Resources.msgSynNTPSucess.ToString());
                _statusBarService.ProcessingOff();
            }
            catch (Exception ex)
            {
                // Covers setup failures only; each worker reports its own exceptions through
                // SyncNTPThread's catch.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Modules.RWDevice.Properties.Resources.msgSynNTPEx.ToString(), Category.Exception, Priority.High);
                _dialogService.OpenErrorDialog(Modules.RWDevice.Properties.Resources.msgSynNTPErr.ToString());
                _statusBarService.ProcessingOff();
            }
        }
   
        /// <summary>
        /// Called from new thread to Sync NTP Clock
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncNTPThread(object sender, DoWorkEventArgs e)
        {
            ThreadCommonParameters threadParameters = null;
            Response lSSHCommandResponse = new Response();
            try
            {
                threadParameters = e.Argument as ThreadCommonParameters;
                string timeZone = threadParameters.Param1;
                string temp1 = threadParameters.Param2;
                string ip = threadParameters.DeviceIP;
                string name = threadParameters.DeviceName;
                ShellAccess shellAccess = threadParameters.ShellAccess;

                // The steps run in a chain: check that NTP is enabled, read the server address,
                // sync with it, then reboot. The first step that fails sets the message and ends
                // the chain.
                lSSHCommandResponse = shellAccess.CheckNTPServerSettings();
                if (lSSHCommandResponse.OperationStatus == Status.Success)
                {
                   // Only the text "False", compared after trimming and ignoring case, counts as
                   // NTP disabled; any other result moves on to the address check.
                   if(lSSHCommandResponse.Result.ToString().Trim().Equals(System.Boolean.FalseString.ToString(),StringComparison.InvariantCultureIgnoreCase))
                    {
                       lSSHCommandResponse.ErrorMessage = Modules.RWDevice.Properties.Resources.msgSynNTPDisable.ToString();
                       // ErrorInfo builds up over the steps: Convert.ToString turns a null value
                       // into an empty string before the new message is appended.
                       lSSHCommandResponse.ErrorInfo = Convert.ToString(lSSHCommandResponse.ErrorInfo) + lSSHCommandResponse.ErrorMessage.ToString();
                       if (lSSHCommandResponse.OperationStatus != Status.TimeOut)
                       {
                          lSSHCommandResponse.OperationStatus = Status.Failure;
                          threadParameters.Message = Modules.RWDevice.Properties.Resources.msgSynNTPDisable.ToString();
                       }
                        else
                       {
                           threadParameters.Message = Modules.RWDevice.Properties.Resources.errMsgSyncNTP.ToString();
                       }
                       
                    }
                   else
                   {
                        // The address check replaces the response, so from here on its status and
                        // Result describe the address lookup.
                        lSSHCommandResponse = shellAccess.CheckNTPServerAddressSettings();
 
                        // A blank or whitespace-only address counts as no NTP server set. A
                        // timeout keeps its TimeOut status and gets the general errMsgSyncNTP
                        // text; any other case becomes Failure.
                        if (!(lSSHCommandResponse.Result.ToString().Trim().Length > 0))
                        {                            
                            lSSHCommandResponse.ErrorMessage = Modules.RWDevice.Properties.Resources.msgSynNTPNotSet.ToString();
                            lSSHCommandResponse.ErrorInfo = Convert.ToString(lSSHCommandResponse.ErrorInfo) + lSSHCommandResponse.ErrorMessage.ToString();
                            if (lSSHCommandResponse.OperationStatus != Status.TimeOut)
                            {
                                lSSHCommandResponse.OperationStatus = Status.Failure;
                                threadParameters.Message = Modules.RWDevice.Properties.Resources.msgSynNTPNotSet.ToString();
                            }
                            else
                            {
                                threadParameters.Message = Modules.RWDevice.Properties.Resources.errMsgSyncNTP.ToString();
                            }
                        }
                        else
                        {
                            // The trimmed address from the previous step is the server passed to
                            // the sync command.
                            lSSHCommandResponse = shellAccess.SycWithNTPClock(lSSHCommandResponse.Result.ToString().Trim());
                            if (lSSHCommandResponse.OperationStatus != Status.Success)
                            {
                                lSSHCommandResponse.ErrorMessage = Modules.RWDevice.Properties.Resources.msgSynNTPFail.ToString();
                                lSSHCommandResponse.ErrorInfo = Convert.ToString(lSSHCommandResponse.ErrorInfo) + lSSHCommandResponse.ErrorMessage.ToString();
                                if (lSSHCommandResponse.OperationStatus != Status.TimeOut)
                                {                         
                                    lSSHCommandResponse.OperationStatus = Status.Failure;
                                    threadParameters.Message = Modules.RWDevice.Properties.Resources.msgSynNTPFail.ToString();
                                }
                                else
                                {
                                    threadParameters.Message = Modules.RWDevice.Properties.Resources.errMsgSyncNTP.ToString();
                                }
                            }
                            else
                            {
                                // The reboot is attempted only after a successful sync.
                                _loogingService.LogAction(string.Format(Modules.RWDevice.Properties.Resources.RebootUnit.ToString(), ip.ToString() + Common.Helper.GetName(ip, name)));
                                lSSHCommandResponse = shellAccess.RebootUnit();
                                // A failed reboot still reports msgSynNTPDone as the main message,
                                // because the clock was synced. A non-timeout failure becomes
                                // PartialSucess with msgRebootFail, and a timeout keeps TimeOut
                                // with errMsgUpReboot.
                                if (lSSHCommandResponse.OperationStatus != Status.Success)
                                {
                                    threadParameters.Message = Modules.RWDevice.Properties.Resources.msgSynNTPDone.ToString();
                                    lSSHCommandResponse.ErrorMessage = Modules.RWDevice.Properties.Resources.msgSynNTPDone.ToString();
                                    lSSHCommandResponse.ErrorInfo = Convert.ToString(lSSHCommandResponse.ErrorInfo) + lSSHCommandResponse.ErrorMessage.ToString();
                                    if (lSSHCommandResponse.OperationStatus != Status.TimeOut)
                                    {
                                        lSSHCommandResponse.OperationStatus = Status.PartialSucess;
                                        threadParameters.RebootMessage = Modules.RWDevice.Properties.Resources.msgRebootFail.ToString();
                                    }
                                    else
                                    {
                                        threadParameters.RebootMessage = Modules.RWDevice.Properties.Resources.errMsgUpReboot.ToString();
                                    }
                                }
                                else
                                {
                                    threadParameters.Message = Modules.RWDevice.Properties.Resources.msgSynNTPDone.ToString();
                                    threadParameters.RebootMessage = Modules.RWDevice.Properties.Resources.msgRebootOpr.ToString();
                                }
                            }
                        }
                   }
                 }
                else
                {
                    // Reached when the NTP-enabled check itself did not succeed; a timeout keeps
                    // its status, and any other status is turned into Failure.
                    lSSHCommandResponse.ErrorMessage = Modules.RWDevice.Properties.Resources.msgSynClockNTP.ToString();
                    lSSHCommandResponse.ErrorInfo = Convert.ToString(lSSHCommandResponse.ErrorInfo) + lSSHCommandResponse.ErrorMessage.ToString();
                    if (lSSHCommandResponse.OperationStatus != Status.TimeOut)
                    {
                        lSSHCommandResponse.OperationStatus = Status.Failure;
                        threadParameters.Message = Modules.RWDevice.Properties.Resources.msgSynClockNTP.ToString();
                    }
                    else
                    {
                        threadParameters.Message = Modules.RWDevice.Properties.Resources.errMsgSyncNTP.ToString();
                    }
                }
                // Every branch above ends here, so the completion handler always gets the last
                // response together with the messages set along the way.
                threadParameters.SSHCommandResponse = lSSHCommandResponse;
                e.Result = threadParameters;
            }
            catch (Exception ex)
            {
                // Same failure reporting as PushConfigurationThread: the response is marked
                // Failure, the exception text is added and it is returned as e.Result, but nothing
                // is written to the Prism logger here.
                lSSHCommandResponse.OperationStatus = Status.Failure;
                lSSHCommandResponse.ErrorMessage = lSSHCommandResponse.ErrorMessage + ex.Message;
                threadParameters.SSHCommandResponse = lSSHCommandResponse;
                e.Result = threadParameters;
                _statusBarService.ProcessingOff();
                RWExceptionHandler.HandleException(ex);
            }
        }
        #endregion
    }
}

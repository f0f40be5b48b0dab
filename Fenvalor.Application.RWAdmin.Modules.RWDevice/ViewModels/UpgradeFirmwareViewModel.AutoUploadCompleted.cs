/*
 * Handles the end of a firmware upload. On failure it retries or skips the current device, and on
 * success it starts the per-device upgrade workers. DeviceIpToUpgrade is the shared work list, and
 * during uploading its entry 0 is the device being served. The status rows in
 * FirmwareUpgradationStatusOfDevices are only rewritten while holding _DisplayLock, each time by
 * removing a row and inserting a replacement. After a good upload the device list is filtered by
 * credential checks and reversed. A BackgroundWorker running UpgradeDevices, completed by
 * worker_RunWorkerCompleted, is started for each device except the last one, which is prepared as
 * the root.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Services;
using Microsoft.Practices.Prism.Commands;
using Helper = Fenvalor.Application.RWAdmin.Common.Helper;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Runs when uploadFileWorker finishes. Its only input is e.Result, read as a success flag.
        /// </summary>
        void uploadFileWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool uploaded = false;
            try
            {
                // A null, missing or non-convertible result throws here or converts to false, and
                // either way it counts as a failed upload.
                uploaded = Convert.ToBoolean(e.Result);
            }
            catch
            {
                uploaded = false;
            }
            if (!uploaded)
            {
                // Stays false if any step in the try block throws. In that case the current device
                // is dropped rather than retried.
                bool RetryIterationNeeded = false;
                _loogingService.LogAction("Abandon due to: Upload file failed (2)");
                try
                {
                    _DisplayLock.WaitOne();
                    // The failed device is found as the one row still marked in progress. If there
                    // is no such row, IndexOf returns -1 and the indexer throws. If there are two
                    // or more, SingleOrDefault throws. Either way the catch leaves
                    // RetryIterationNeeded false.
                    int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(Upgrading => Upgrading.UpgradeStatus == Resources.DeviceStatusInProgress));
                    String DeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                    FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                    // AbandonDevice decides whether this device gets another attempt: true means
                    // retry, false means give up on it.
                    if (!AbandonDevice(DeviceIpToUpgrade[0], false, false))
                    {
                        // A given-up device is re-added at the end of the list, not at its old
                        // position, so it moves below the rows still being processed.
                        FirmwareUpgradationStatusOfDevices.Insert(FirmwareUpgradationStatusOfDevices.Count, new DeviceFirmwareUpgradationStatus(DeviceIpToUpgrade[0], DeviceName, Resources.Abandoned, Resources.errMsgUploadFileFailed));
                    }
                    else
                    {
                        RetryIterationNeeded = true;
                        // A device being retried keeps its position in the list, and only its
                        // status text changes.
                        FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(DeviceIpToUpgrade[0], DeviceName, Resources.Retrying, Resources.errMsgUploadFileFailed)); 
                    }                    
                }
                catch
                {
                }
                // The release sits outside the try block so that it runs even when the row update
                // above threw. It must pair with the WaitOne above.
                _DisplayLock.Release();
                if (RetryIterationNeeded)
                {
                    // A retry reruns the upload for the same entry 0, because nothing has been
                    // removed from DeviceIpToUpgrade yet.
                    uploadFileWorker.RunWorkerAsync();
                }
                else
                {
                    // Dropping entry 0 makes the next device the upload target. For example, with
                    // three queued IPs, two remain and the next upload goes to the old entry 1.
                    DeviceIpToUpgrade.Remove(DeviceIpToUpgrade[0]);
                    if (DeviceIpToUpgrade.Count > 0)
                    {
                        Status = Resources.msgUploading + Alias(RequiredUpgradeVersion) + " --> (" + DeviceIpToUpgrade[0] + ")...";
                        uploadFileWorker.RunWorkerAsync();
                    }
                    else
                    {
                        // When no upload target is left, one selected device that is not abandoned
                        // is enough to move on to the next upgrade iteration. The early return
                        // skips the final failure state below.
                        foreach (RWUnit lDevice in SelectedDevices)
                        {
                            if (lDevice.IsAbandoned == false)
                            {
                                StartNextUpgradeIteration();
                                return;
                            }
                        }
                        // At this point every selected device is abandoned, so the dialog is left
                        // in a closed, error-only state.
                        Status = Resources.errMsgUploadFileFailed;
                        ShowProcessing = false;
                        IsOKButtonEnable = false;
                        CloseOrCancel = Resources.lblClose;
                    }
                }

            }
            else
            {
                // ShowProcessing is turned off and then on again around the status change. The
                // upgrade phase starts with processing shown.
                ShowProcessing = false;
                Status = Resources.msgUpgradingDevices;
                ShowProcessing = true;
                String sUploadAndUpgradeWithoutMountCommand = String.Empty;
                String sUploadAndUpgradeWithMountCommand = String.Empty;
                String sPreserveData = String.Empty;
                String sPreserveNetwork = String.Empty;
                // These flags are blank unless the matching option is set. Blank values make the
                // formatted commands below omit the option.
                if (IsPreserverNetworkSettings)
                {
                    sPreserveNetwork = "-n";
                }
                if (IsPreserveData)
                {
                    sPreserveData = "-d";
                }
                // The file name picks the command family: a name ending in tar.gz uses the RW10
                // templates, and any other name uses the RW20 templates. If a key is missing,
                // TryGetValue sets its output to null.
                if (SafeFileName.EndsWith("tar.gz"))
                {
                    DevicePropertyCommands.GetInstance().UpdateRW10PropertyCommands.TryGetValue("FTPRW10FirmwareUpgrade", out sUploadAndUpgradeWithoutMountCommand);
                    DevicePropertyCommands.GetInstance().UpdateRW10PropertyCommands.TryGetValue("FILERW10FirmwareUpgrade", out sUploadAndUpgradeWithMountCommand);
                }
                else
                {
                    DevicePropertyCommands.GetInstance().UpdateRW20PropertyCommands.TryGetValue("FTPRW20FirmwareUpgrade", out sUploadAndUpgradeWithoutMountCommand);
                    DevicePropertyCommands.GetInstance().UpdateRW20PropertyCommands.TryGetValue("FILERW20FirmwareUpgrade", out sUploadAndUpgradeWithMountCommand);
                }
                FileServerUrl = FileServerUrl.Replace("sftp://", "ftp://");
                // This template takes five arguments in this order: server URL, user name,
                // password, data flag and network flag.
                sUploadAndUpgradeWithoutMountCommand = String.Format(sUploadAndUpgradeWithoutMountCommand, FileServerUrl, FTPUserName, FTPPassword, sPreserveData, sPreserveNetwork);
                // This template takes the bare file name instead of server details, then the same
                // two preserve flags.
                sUploadAndUpgradeWithMountCommand = String.Format(sUploadAndUpgradeWithMountCommand, SafeFileName, sPreserveData, sPreserveNetwork);

                // The old list is kept for iteration while DeviceIpToUpgrade is replaced with an
                // empty list. Only devices that pass the credential check are added back.
                List<String> deviceIpsToUpgrade = DeviceIpToUpgrade;
                DeviceIpToUpgrade = new List<string>();

                foreach (String lDeviceIP in deviceIpsToUpgrade)
                {
                    String password = String.Empty;
                    // The device name comes from the first selected device with this IP. The
                    // original password is stored on it for the step described below.
                    if (_DevicePassWordService.GetDevicePasswords(lDeviceIP, ref password, "Upgrade firmware", true, Helper.GetName(lDeviceIP, SelectedDevices.FirstOrDefault(d => d.IP == lDeviceIP).Name.ToString())))
                    {
                        DeviceIpToUpgrade.Add(lDeviceIP);
                        // Kept so that worker_ReadyWorkerCompleted puts the root password back when
                        // the upgrade has reset it (as the FILE mode does).
                        try
                        {
                            SelectedDevices.FirstOrDefault(d => d.IP == lDeviceIP).OriginalPW = password;
                        }
                        catch { }
                    }
                    else
                    { 
                        // A failed check is written to both logging services and the Prism logger.
                        // The row is then marked skipped, so it is left out of everything after
                        // this loop.
                        _loogingService.LogAction(String.Format(Resources.errMsgPasswordOrNetworkDown, lDeviceIP + Helper.GetName(lDeviceIP, SelectedDevices.FirstOrDefault(d => d.IP == lDeviceIP).Name.ToString())));
                        _loogingService.LogError(String.Format(Resources.errMsgPasswordOrNetworkDown, lDeviceIP + Helper.GetName(lDeviceIP, SelectedDevices.FirstOrDefault(d => d.IP == lDeviceIP).Name.ToString())));
                        _logger.Log(String.Format(Resources.errMsgPasswordOrNetworkDown, lDeviceIP),Category.Exception, Priority.High);

                        try
                        {
                            _DisplayLock.WaitOne();
                            // The row is matched by IP here, unlike the failure path above, which
                            // matched by in-progress status.
                            int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(Status => Status.DeviceIP == lDeviceIP));
                            String DeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                            FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                            FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(lDeviceIP, DeviceName, Resources.DeviceStatusSkipped, Resources.msgPasswordOrNetworkDown));
                        }
                        catch
                        {                            
                        }                       
                        _DisplayLock.Release();
                    }
                }
                // This branch is reached when every device failed the credential check. The dialog
                // then closes with the credential or network failure text.
                if ((DeviceIpToUpgrade == null) ||
                    (DeviceIpToUpgrade.Count <= 0))
                {
                   // No device passed the check, so an error dialog is shown and the dialog
                   // switches to its close-only state.
                   _dialogService.OpenErrorDialog(Resources.msgSelectDevicesSupportingFirmwareFile);
                    Status = Resources.msgPasswordOrNetworkDown;
                    ShowProcessing = false;
                    IsOKButtonEnable = false;
                    CloseOrCancel = Resources.lblClose;
                }
                else
                {
                try
                {
                    String password = String.Empty;
                    // Only the first remaining device is asked which transfer protocol it
                    // supports. Its answer decides the command for every device.
                    if (_DevicePassWordService.GetDevicePasswords(DeviceIpToUpgrade[0], ref password, "Upgrade firmware", true, Helper.GetName(DeviceIpToUpgrade[0], SelectedDevices.FirstOrDefault(d => d.IP == DeviceIpToUpgrade[0]).Name.ToString())))
                    {
                        ShellAccess shellinst = new ShellAccess(DeviceIpToUpgrade[0], password, _dialogService);
                        ftpResponse = shellinst.GetFileTransferProtocol();
                        // When the device reports "sftp", " -s" is added to the server-based
                        // command, and the EndsWith check keeps it from being added twice. Any
                        // exception in this block leaves the command unchanged.
                        if (ftpResponse.Result.Equals("sftp"))
                        {
                            if (!sUploadAndUpgradeWithoutMountCommand.EndsWith(" -s"))
                            {
                                sUploadAndUpgradeWithoutMountCommand += " -s";
                            }


                        }
                    }
                }
                catch
                {

                }
                    // The progress settings are reset before any worker starts, with perpetual
                    // progress and a maximum duration of 900.
                    UpdateProgress(0);
                    MaxProgressDuration = 900;
                    TotalProgressDuration = 0;
                    bUsePerpetualProgress = true;
                    // Each device counts as two tasks. For example, three devices give TotalTasks
                    // = 6 and CompletedTasks = 0.
                    TotalTasks = 2 * DeviceIpToUpgrade.Count;
                    CompletedTasks = 0;
                    ProgressVisibility = Visibility.Visible;

                    // Reversing the list puts the first device that passed the checks at the last
                    // index. The loop below treats that index as the root device.
                    DeviceIpToUpgrade.Reverse();
                    // Both counters start at the number of devices that passed the credential
                    // check.
                    DeviceCountToUpgrade = DeviceCountToComplete = DeviceIpToUpgrade.Count;

                    // The password is checked a third time here. A device that fails at this point
                    // is abandoned instead of being skipped.
                    for (int i = 0; i < DeviceIpToUpgrade.Count; i++)
                    {
                        String DeviceIP = DeviceIpToUpgrade[i];
                        String password = String.Empty;
                        if (_DevicePassWordService.GetDevicePasswords(DeviceIP, ref password, "Upgrade Firmware", true, Helper.GetName(DeviceIP, SelectedDevices.FirstOrDefault(d => d.IP == DeviceIP).Name.ToString())))
                        {

                            Fenvalor.Application.RWAdmin.Services.ShellAccess shellInstance = new Fenvalor.Application.RWAdmin.Services.ShellAccess(DeviceIP, password, _dialogService);
                            // The last index is the root. Its parameters carry both commands,
                            // while every other device gets only the server-based command.
                            if (i == DeviceIpToUpgrade.Count - 1)
                            {
                                // With more than one device, the root parameters are only stored
                                // in this field and no worker is started for them in this method.
                                lRootDeviceThreadParameters = new ThreadParameters(sUploadAndUpgradeWithoutMountCommand, sUploadAndUpgradeWithMountCommand, shellInstance, DeviceIP, UnitType.RW20);
                                try
                                {
                                    _DisplayLock.WaitOne();
                                    int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(Status => Status.DeviceIP == DeviceIP));
                                    String strVersionAliasWithArrow = Alias(SelectedDevices.SingleOrDefault(d => d.IP == DeviceIP).Version);
                                    strVersionAliasWithArrow += " --> ";
                                    // The status text is the current version, then the required
                                    // upgrade version if it differs from the target, then the
                                    // target. For example, it reads "X --> Y --> Z", or "X --> Z"
                                    // when the required and target versions compare equal.
                                    if (Helper.CompareVersions(RequiredUpgradeVersion, TargetVersion) != 0)
                                    {
                                        strVersionAliasWithArrow += Alias(RequiredUpgradeVersion) + " --> ";
                                    }
                                    strVersionAliasWithArrow += TargetVersion;
                                    String DeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;

                                    FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                    FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(DeviceIP, DeviceName, Resources.DeviceIsUpgradeRoot, strVersionAliasWithArrow));
                                }
                                catch
                                {
                                }
                                _DisplayLock.Release();
                            }
                            else
                            {
                                // Each non-root device is marked in progress and gets its own
                                // worker straight away, so these upgrades run concurrently.
                                try
                                {
                                    _DisplayLock.WaitOne();
                                    int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(Status => Status.DeviceIP == DeviceIP));
                                    String strVersionAliasWithArrow = Alias(SelectedDevices.SingleOrDefault(d => d.IP == DeviceIP).Version);
                                    strVersionAliasWithArrow += " --> ";
                                    if (Helper.CompareVersions(RequiredUpgradeVersion, TargetVersion) != 0)
                                    {
                                        strVersionAliasWithArrow += Alias(RequiredUpgradeVersion) + " --> ";
                                    }
                                    strVersionAliasWithArrow += TargetVersion;
                                    String DeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                    FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                    FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(DeviceIP, DeviceName, Resources.DeviceStatusInProgress, strVersionAliasWithArrow));
                                }
                                catch
                                {
                                }
                                _DisplayLock.Release();
                                // The with-mount command is passed as empty, so only the root's
                                // parameters carry it.
                                ThreadParameters lThreadParameters = new ThreadParameters(sUploadAndUpgradeWithoutMountCommand, String.Empty, shellInstance, DeviceIP, UnitType.RW20);
                                BackgroundWorker worker = new BackgroundWorker();
                                worker.DoWork += new DoWorkEventHandler(UpgradeDevices);
                                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                                worker.RunWorkerAsync(lThreadParameters);
                            }

                            // With a single device, that device is at index 0 and also at the last
                            // index. Its root status is overwritten with in-progress, and it is
                            // started right away using the root parameters.
                            if (DeviceIpToUpgrade.Count == 1)
                            {
                          

                                try
                                {
                                    _DisplayLock.WaitOne();
                                    int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(Status => Status.DeviceIP == DeviceIP));
                                    String strVersionAliasWithArrow = Alias(SelectedDevices.SingleOrDefault(d => d.IP == DeviceIP).Version);
                                    strVersionAliasWithArrow += " --> ";
                                    if (Helper.CompareVersions(RequiredUpgradeVersion, TargetVersion) != 0)
                                    {
                                        strVersionAliasWithArrow += Alias(RequiredUpgradeVersion) + " --> ";
                                    }
                                    strVersionAliasWithArrow += TargetVersion;
                                    String DeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                    FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                    FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(DeviceIP, DeviceName, Resources.DeviceStatusInProgress, strVersionAliasWithArrow));
                                }
                                catch
                                {
                                }
                                _DisplayLock.Release();
                                BackgroundWorker worker = new BackgroundWorker();
                                worker.DoWork += new DoWorkEventHandler(UpgradeDevices);
                                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

                                // This start uses lRootDeviceThreadParameters, which were just set
                                // in the root branch for the same device.
                                worker.RunWorkerAsync(lRootDeviceThreadParameters);
                            }
                        }
                        else
                        {
                            _loogingService.LogAction(String.Format(Resources.errMsgPasswordOrNetworkDown, DeviceIP + Helper.GetName(DeviceIP, SelectedDevices.FirstOrDefault(d => d.IP == DeviceIP).Name.ToString())));
                            _loogingService.LogError(String.Format(Resources.errMsgPasswordOrNetworkDown, DeviceIP + Helper.GetName(DeviceIP, SelectedDevices.FirstOrDefault(d => d.IP == DeviceIP).Name.ToString())));
                            _logger.Log(String.Format(Resources.errMsgPasswordOrNetworkDown, DeviceIP + Helper.GetName(DeviceIP, SelectedDevices.FirstOrDefault(d => d.IP == DeviceIP).Name.ToString())), Category.Exception, Priority.High);
                            //abandon device
                            try
                            {
                                _DisplayLock.WaitOne();
                                int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(Status => Status.DeviceIP == DeviceIP));
                                String DeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                // A popup on failure is requested only for the root device when
                                // other devices are also being upgraded.
                                Boolean bShowPopUpIfFailure = false;
                                if ((i == DeviceIpToUpgrade.Count - 1) && (DeviceIpToUpgrade.Count > 1))
                                {
                                    bShowPopUpIfFailure = true; 
                                }
                                // In this path both outcomes keep the row at its original
                                // position: Abandoned when AbandonDevice returns false, and
                                // Retrying when it returns true.
                                if (!AbandonDevice(DeviceIP, false, bShowPopUpIfFailure))
                                {
                                    FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(DeviceIP, DeviceName, Resources.Abandoned, Resources.msgPasswordOrNetworkDown));
                                }
                                else
                                {
                                    FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(DeviceIP, DeviceName, Resources.Retrying, Resources.msgPasswordOrNetworkDown));
                                }
                            }
                            catch
                            {
                            }
                            _DisplayLock.Release();
                            // Counts one of this device's two tasks as done, even though no worker
                            // was started for it.
                            CompletedTasks++;
                        }
                    }
                }
            }
        }
    }
}

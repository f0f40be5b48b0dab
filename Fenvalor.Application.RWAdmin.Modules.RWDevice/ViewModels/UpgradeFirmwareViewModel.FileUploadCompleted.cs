/*
 * Finishes the firmware file upload and then starts the upgrade on each device. If the upload
 * failed, the first pending IP is either abandoned or its upload is rerun, and the remaining IPs
 * are uploaded one after another. If it succeeded, the method builds an FTP command and a
 * share-folder command from templates, probes the first device's transfer protocol, and narrows
 * DeviceIpToUpgrade to devices whose passwords can be read. It then starts one BackgroundWorker
 * per device, running UpgradeDevices and reporting to worker_RunWorkerCompleted. Every change to a
 * row of FirmwareUpgradationStatusOfDevices is made while holding _DisplayLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Runs as the RunWorkerCompleted step of the upload worker. The caller's FileServerUrl is
        /// rewritten in place. ftpResponse receives the protocol reported by the first pending
        /// device.
        /// </summary>
        private void UploadFileWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e, BackgroundWorker uploadFileWorker, ref string FileServerUrl, ref Response ftpResponse)
        {
            // Convert.ToBoolean turns a null result into false, so a missing worker result counts
            // as a failed upload.
            bool isUploaded = Convert.ToBoolean(e.Result);
            if (!isUploaded)
            {
                _loogingService.LogAction("Abandoned due to: Upload file failed (1)");
                string lDeviceStatus = Resources.DeviceStatusFailed;
                // When AbandonDevice returns false, the same first IP stays at the head of the
                // list and the upload worker is started again for it. Nothing is removed and no
                // row is changed.
                if (AbandonDevice(DeviceIpToUpgrade[0], false, false))
                {
                    lDeviceStatus = Resources.Abandoned;
                }
                else
                {
                    uploadFileWorker.RunWorkerAsync();
                    return;
                }
                try
                {
                    // A row is replaced by removing it and inserting a new status object at the
                    // same index, so it keeps its position in the displayed list. If no row
                    // matches, IndexOf(null) gives -1 and the indexer throws. If two rows share
                    // the IP, SingleOrDefault throws. In both cases the empty catch absorbs the
                    // exception and the list is left unchanged.
                    _DisplayLock.WaitOne();
                    int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == DeviceIpToUpgrade[0]));
                    string deviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                    FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                    FirmwareUpgradationStatusOfDevices.Insert(index,
                    new DeviceFirmwareUpgradationStatus(
                        DeviceIpToUpgrade[0],
                        deviceName,
                        lDeviceStatus,
                        Resources.errMsgUploadFileFailed,
                        string.Empty,
                        UpgradeType.File, true));
                }
                catch { }
                // The lock is released after the try/catch, so a swallowed exception inside the
                // block still frees it.
                _DisplayLock.Release();

                // This removes the first entry equal to the head value, which is the entry at
                // index 0 itself.
                DeviceIpToUpgrade.Remove(DeviceIpToUpgrade[0]);
                // With IPs still pending, the same upload worker is started again for the new
                // head. Otherwise the dialog moves to its closed, failed state.
                if (DeviceIpToUpgrade.Count > 0)
                {
                    uploadFileWorker.RunWorkerAsync();
                }
                else
                {
                    Status = Resources.errMsgUploadFileFailed;
                    ShowProcessing = false;
                    IsOKButtonEnable = false;
                    CloseOrCancel = Resources.lblClose;
                }
                return;
            }

            string lCommand = string.Empty;
            string lCommand_ShareFile = string.Empty;
            string lPreserverNetworkSettingsCommand = string.Empty;
            string lPreserverdataCommand = string.Empty;

            ShowProcessing = false;
            Status = Resources.msgUpgradingDevices;

            ShowProcessing = true;
            // These switches fill placeholders in the command templates below. When an option is
            // off, its placeholder gets an empty string.
            if (IsPreserverNetworkSettings)
            {
                lPreserverNetworkSettingsCommand = "-n";
            }
            if (IsPreserveData)
            {
                lPreserverdataCommand = "-d";
            }

            // A file name ending in "tar.gz" selects the RW10 templates, and any other name
            // selects RW20. Each family supplies one FTP template and one share-folder template.
            if (SafeFileName.EndsWith("tar.gz"))
            {
                DevicePropertyCommands.GetInstance().UpdateRW10PropertyCommands.TryGetValue("FTPRW10FirmwareUpgrade", out lCommand);
                DevicePropertyCommands.GetInstance().UpdateRW10PropertyCommands.TryGetValue("FILERW10FirmwareUpgrade", out lCommand_ShareFile);
            }
            else
            {
                DevicePropertyCommands.GetInstance().UpdateRW20PropertyCommands.TryGetValue("FTPRW20FirmwareUpgrade", out lCommand);
                DevicePropertyCommands.GetInstance().UpdateRW20PropertyCommands.TryGetValue("FILERW20FirmwareUpgrade", out lCommand_ShareFile);
            }

            FileServerUrl = FileServerUrl.Replace("sftp://", "ftp://");

            //FTP
            lCommand = string.Format(lCommand, FileServerUrl, FTPUserName, FTPPassword, lPreserverdataCommand, lPreserverNetworkSettingsCommand);

            //Share Folder
            lCommand_ShareFile = string.Format(lCommand_ShareFile, SafeFileName, lPreserverdataCommand, lPreserverNetworkSettingsCommand);
            // Only the first pending device is asked which transfer protocol it supports. Its
            // answer decides the FTP command used for every device. If that device fails, the
            // catch leaves the command without " -s" and ftpResponse unchanged.
            try
            {
                string originalPasswords = string.Empty;
                // Get device username and password
                if (_DevicePassWordService.GetDevicePasswords(DeviceIpToUpgrade[0], ref originalPasswords, "Upgrade firmware", true, Helper.GetName(DeviceIpToUpgrade[0], ((RoomWizardDeviceProperties)SelectedDevices.FirstOrDefault(x => ((RoomWizardDeviceProperties)x).IP == DeviceIpToUpgrade[0])).Name.ToString())))
                {
                    ShellAccess shellService = new ShellAccess(DeviceIpToUpgrade[0], originalPasswords, _dialogService);
                    ftpResponse = shellService.GetFileTransferProtocol();
                    // The EndsWith check keeps the suffix from being added twice. For example,
                    // "... -d -n" becomes "... -d -n -s" only once.
                    if (ftpResponse.Result.Equals("sftp") && !lCommand.EndsWith(" -s"))
                    {
                        lCommand = lCommand + " -s";
                    }
                }
            }
            catch
            {
            }

            // The old list is kept for iteration while DeviceIpToUpgrade is rebuilt. It keeps only
            // devices whose passwords are returned, in their original order. Each kept device also
            // has the password stored on its selected-device entry as OriginalPW.
            List<string> lDeviceIpList = DeviceIpToUpgrade;
            DeviceIpToUpgrade = new List<string>();
            foreach (var lDeviceIP in lDeviceIpList)
            {
                string originalPasswords = string.Empty;
                // Get device username and password
                if (_DevicePassWordService.GetDevicePasswords(lDeviceIP, ref originalPasswords, "Upgrade firmware", true, Helper.GetName(lDeviceIP, ((RoomWizardDeviceProperties)SelectedDevices.FirstOrDefault(x => ((RoomWizardDeviceProperties)x).IP == lDeviceIP)).Name.ToString())))
                {
                    DeviceIpToUpgrade.Add(lDeviceIP);
                    try
                    {
                        ((RoomWizardDeviceProperties)SelectedDevices.FirstOrDefault(y => ((RoomWizardDeviceProperties)y).IP == lDeviceIP)).OriginalPW = originalPasswords;
                    }
                    catch { }
                }
                else
                {
                    // A device without credentials is logged three times and its row is marked
                    // Skipped. It is left out of every later step.
                    _loogingService.LogAction(string.Format(Resources.errMsgPasswordOrNetworkDown, lDeviceIP + Helper.GetName(lDeviceIP, ((RoomWizardDeviceProperties)SelectedDevices.FirstOrDefault(x => ((RoomWizardDeviceProperties)x).IP == lDeviceIP)).Name.ToString())));
                    _loogingService.LogError(string.Format(Resources.errMsgPasswordOrNetworkDown, lDeviceIP + Helper.GetName(lDeviceIP, ((RoomWizardDeviceProperties)SelectedDevices.FirstOrDefault(x => ((RoomWizardDeviceProperties)x).IP == lDeviceIP)).Name.ToString())));
                    _logger.Log(string.Format(Resources.errMsgPasswordOrNetworkDown, lDeviceIP), Category.Exception, Priority.High);
                    try
                    {
                        _DisplayLock.WaitOne();
                        int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lDeviceIP));
                        string deviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                        FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                        FirmwareUpgradationStatusOfDevices.Insert(index,
                        new DeviceFirmwareUpgradationStatus(
                            lDeviceIP,
                            deviceName,
            Resources.DeviceStatusSkipped,
                            Resources.msgPasswordOrNetworkDown,
                            string.Empty,
                            UpgradeType.File, true));
                    }
                    catch { }
                    _DisplayLock.Release();
                }
            }

            // If no device remains, an error dialog is shown and the dialog closes without
            // starting any upgrade worker.
            if (DeviceIpToUpgrade == null || DeviceIpToUpgrade.Count <= 0)
            {
                _dialogService.OpenErrorDialog(Resources.msgSelectDevicesSupportingFirmwareFile);
                Status = Resources.msgFirmwareUpgradationSucceed;
                ShowProcessing = false;
                IsOKButtonEnable = false;
                CloseOrCancel = Resources.lblClose;
            }
            else
            {
                UpdateProgress(0);
                // Progress is set up to run continuously with a ceiling of 900. TotalTasks counts
                // two tasks per device, so three devices give 6.
                MaxProgressDuration = 900;
                TotalProgressDuration = 0;
                bUsePerpetualProgress = true;

                TotalTasks = 2 * DeviceIpToUpgrade.Count;
                CompletedTasks = 0;

                ProgressVisibility = Visibility.Visible;
                // Reversing moves the originally first device to the last index. For example,
                // [A,B,C] becomes [C,B,A], so A is the device whose protocol was probed.
                DeviceIpToUpgrade.Reverse();
                // Both counters are set from the list before the loop. A device skipped inside the
                // loop is still counted in them.
                DeviceCountToComplete = DeviceCountToUpgrade = DeviceIpToUpgrade.Count;
                for (int lDeviceIndex = 0; lDeviceIndex < DeviceIpToUpgrade.Count; lDeviceIndex++)
                {
                    string lPassword = string.Empty;
                    string DeviceIP = DeviceIpToUpgrade[lDeviceIndex];
                    // Passwords are fetched again here for each device. A device that passed the
                    // earlier check can still be skipped at this point.
                    if (_DevicePassWordService.GetDevicePasswords(DeviceIP, ref lPassword, "Upgrade Firmware", true, Helper.GetName(DeviceIP, ((RoomWizardDeviceProperties)SelectedDevices.FirstOrDefault(x => ((RoomWizardDeviceProperties)x).IP == DeviceIP)).Name.ToString())))
                    {
                        ShellAccess shellService = new ShellAccess(DeviceIP, lPassword, _dialogService);

                        // The device at the last index gets both the FTP and share-folder commands
                        // in lRootDeviceThreadParameters. When the list has more than one device,
                        // that worker is not started here.
                        if (lDeviceIndex == DeviceIpToUpgrade.Count - 1)
                        {
                            lRootDeviceThreadParameters = new ThreadParameters(lCommand, lCommand_ShareFile, shellService, DeviceIP, UnitType.RW20);
                        }
                        else
                        {
                            try
                            {
                                _DisplayLock.WaitOne();
                                int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == DeviceIP));
                                string deviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                FirmwareUpgradationStatusOfDevices.Insert(index,
                                new DeviceFirmwareUpgradationStatus(
                                    DeviceIP,
                                    deviceName, Resources.DeviceStatusInProgress, string.Empty,
                                    string.Empty,
                                    UpgradeType.File, true));
                            }
                            catch { }
                            _DisplayLock.Release();
                            // Non-last devices start immediately with only the FTP command. Their
                            // share-folder command is empty.
                            ThreadParameters parameters = new ThreadParameters(lCommand, string.Empty, shellService, DeviceIP, UnitType.RW20);
                            BackgroundWorker device_worker = new BackgroundWorker();
                            device_worker.DoWork += UpgradeDevices;
                            device_worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                            device_worker.RunWorkerAsync(parameters);
                        }


                        // With a single device, that device is both at the last index and matched
                        // here. Its row is marked in progress and the stored root parameters are
                        // started at once.
                        if (DeviceIpToUpgrade.Count == 1)
                        {
                            try
                            {
                                _DisplayLock.WaitOne();
                                int j = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == DeviceIP));
                                string deviceName = FirmwareUpgradationStatusOfDevices[j].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(j);
                                FirmwareUpgradationStatusOfDevices.Insert(j,
                                new DeviceFirmwareUpgradationStatus(
                                    DeviceIP,
                                    deviceName, Resources.DeviceStatusInProgress, string.Empty,
                                    string.Empty,
                                    UpgradeType.File, true));
                            }
                            catch { }
                            _DisplayLock.Release();
                            BackgroundWorker device_worker = new BackgroundWorker();
                            device_worker.DoWork += UpgradeDevices;
                            device_worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                            device_worker.RunWorkerAsync(lRootDeviceThreadParameters);
                        }
                    }
                    else
                    {
                        // This failure path repeats the skip handling used during the first
                        // password pass. The only difference is that the device name is also added
                        // to the high-priority log entry.
                        _loogingService.LogAction(string.Format(Resources.errMsgPasswordOrNetworkDown, DeviceIP + Helper.GetName(DeviceIP, ((RoomWizardDeviceProperties)SelectedDevices.FirstOrDefault(x => ((RoomWizardDeviceProperties)x).IP == DeviceIP)).Name.ToString())));
                        _loogingService.LogError(string.Format(Resources.errMsgPasswordOrNetworkDown, DeviceIP + Helper.GetName(DeviceIP, ((RoomWizardDeviceProperties)SelectedDevices.FirstOrDefault(x => ((RoomWizardDeviceProperties)x).IP == DeviceIP)).Name.ToString())));
                        _logger.Log(string.Format(Resources.errMsgPasswordOrNetworkDown, DeviceIP + Helper.GetName(DeviceIP, ((RoomWizardDeviceProperties)SelectedDevices.FirstOrDefault(x => ((RoomWizardDeviceProperties)x).IP == DeviceIP)).Name.ToString())), Category.Exception, Priority.High);
                        try
                        {
                            _DisplayLock.WaitOne();
                            int index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == DeviceIP));
                            string deviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                            FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                            FirmwareUpgradationStatusOfDevices.Insert(index,
                            new DeviceFirmwareUpgradationStatus(
                                DeviceIP,
                                deviceName,
                Resources.DeviceStatusSkipped,
                                Resources.msgPasswordOrNetworkDown,
                                string.Empty,
                                UpgradeType.File, true));
                        }
                        catch { }
                        _DisplayLock.Release();
                    }
                }
            }
        }
    }
}

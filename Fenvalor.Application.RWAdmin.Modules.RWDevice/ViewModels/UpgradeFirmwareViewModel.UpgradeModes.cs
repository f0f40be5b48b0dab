/*
 * Starts firmware upgrades on the selected devices in one of two ways, and runs the per-device
 * upgrade command on background threads. In AUTO mode the image is first uploaded to the head of
 * DeviceIpToUpgrade on a worker, and uploadFileWorker_RunWorkerCompleted takes over when the
 * upload ends. In FTP mode one command template is filled from the server address, the devices are
 * filtered by type, password and transfer protocol, and a BackgroundWorker is started for each
 * remaining device. Each of those workers runs UpgradeDevices with a ThreadParameters and hands it
 * to worker_RunWorkerCompleted. Every status row change goes through _DisplayLock and replaces the
 * row in FirmwareUpgradationStatusOfDevices by removing it and inserting a new one at the same
 * index.
 */
using System.Collections.Generic;



using Microsoft.Practices.Prism.Logging;

using Fenvalor.Application.RWAdmin.Common;


using Fenvalor.Application.RWAdmin.Common.Services;

using Fenvalor.Application.RWAdmin.Services;


using System;


using System.ComponentModel;

using System.IO;

using System.Linq;



using System.Threading;

using Fenvalor.Application.RWAdmin.Common.Enum;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Needs both SafeFileName and RequiredUpgradeVersion. It trims and reorders
        /// DeviceIpToUpgrade, because the upload targets its head. It then starts the upload worker
        /// and returns at once, so everything after the upload happens in the completion handler.
        /// </summary>
        private void UpgradeFirmwareViaAUTO()
        {
            try
            {
                _loogingService.LogAction("UpgradeFirmwareViaAuto...");
                // If either value is empty, nothing is started and the error dialog at the else
                // branch is shown instead.
                if (!string.IsNullOrEmpty(SafeFileName) && !string.IsNullOrEmpty(RequiredUpgradeVersion))
                {
                    string FTPAddress = string.Empty;
                    string lPassword = string.Empty;

                    // The path is built from the version and file name. For example, version "5.1"
                    // and file "a.img" give "SC_FW\RW20\5.1\a.img".
                    FilePath = "SC_FW\\RW20\\" + RequiredUpgradeVersion + "\\" + SafeFileName;

                    // Caps the device list at MAX_SPAWNS entries, with one exception. If
                    // MAX_SPAWNS were 4, a list of 7 drops its last 3 entries. A list of exactly 5
                    // (MAX_SPAWNS + 1) is left whole because of the inner check.
                    if (this.DeviceIpToUpgrade.Count > MAX_SPAWNS)
                        if (this.DeviceIpToUpgrade.Count - 1 != MAX_SPAWNS)
                        {
                            // i is the count of entries past index MAX_SPAWNS, so RemoveRange
                            // removes everything from that index to the end.
                            int i = this.DeviceIpToUpgrade.Count - MAX_SPAWNS;
                            this.DeviceIpToUpgrade.RemoveRange(MAX_SPAWNS, i);
                        }

                    // The null check keeps Equals from being called on a null MasterFTPRW. The
                    // swap only applies when there is a second device to swap with.
                    if (this.DeviceIpToUpgrade.Count > 1 && this.MasterFTPRW != null && this.MasterFTPRW.Equals(this.DeviceIpToUpgrade[0]))
                    {
                        // Swaps the first two devices and makes the new head the master. For
                        // example, [A, B, C] with master A becomes [B, A, C] with master B.
                        this.MasterFTPRW = this.DeviceIpToUpgrade[1];
                        this.DeviceIpToUpgrade[1] = this.DeviceIpToUpgrade[0];
                        this.DeviceIpToUpgrade[0] = this.MasterFTPRW;
                    }

                    // The AUTO upload worker (a field, so its completion can start it again for a
                    // retry or for the next device).
                    uploadFileWorker = new BackgroundWorker();

                    // This event will be raised when we start the execution of the BackgroundWorker by calling RunWorkerAsync. 

                    Status = Properties.Resources.msgUploading + Alias(RequiredUpgradeVersion) + " --> (" + this.DeviceIpToUpgrade[0].ToString() + ")...";
                    // Turns on the processing indicator. The completion handler or the outer catch
                    // is responsible for turning it off again.
                    ShowProcessing = true;

                    // Runs on the worker thread. It first shows the head device as uploading, then
                    // performs the upload itself.
                    uploadFileWorker.DoWork += (o, ea) =>
                    {
                        try
                        {
                            // The lock is taken outside the inner try and released after its empty
                            // catch. A failed row update therefore never leaves _DisplayLock held.
                            _DisplayLock.WaitOne();
                            try
                            {
                                // If no row has this IP, IndexOf returns -1 and the indexer
                                // throws. If two rows share the IP, SingleOrDefault throws. In
                                // both cases the empty catch leaves the rows as they were.
                                int changetoTransfering = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == this.DeviceIpToUpgrade[0]));
                                string devicename = FirmwareUpgradationStatusOfDevices[changetoTransfering].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(changetoTransfering);
                                // The replacement row shows the uploading text with the version
                                // alias and target IP, and it is tagged AutoUpgrade.
                                FirmwareUpgradationStatusOfDevices.Insert(changetoTransfering, new DeviceFirmwareUpgradationStatus(this.DeviceIpToUpgrade[0], devicename, Properties.Resources.msgUploading + " " + Alias(RequiredUpgradeVersion) + " --> " + this.DeviceIpToUpgrade[0].ToString() + "...","", "", UpgradeType.AutoUpgrade, true));
                            }
                            catch
                            {

                            }
                            // Released before the upload so the UI list is not blocked while the
                            // file transfers.
                            _DisplayLock.Release();
                            // Uploads the image (FilePath) and its .md5 to the first device, logged in
                            // as root with that device's password; e.Result tells whether it went through.
                            upgradeFile_DoWork(o, ea);
                        }
                        catch (Exception ex)
                        {
                            // The exception is handled inside DoWork, so it does not reach the
                            // worker. RunWorkerCompleted still runs and sees no Error from it.
                            _logger.Log(Properties.Resources.errMsgFirmwareUpgradationFailed + ex.Message, Category.Exception, Priority.High);
                            _loogingService.LogError(Properties.Resources.errMsgFirmwareUpgradationFailed);
                            _loogingService.LogAction(Properties.Resources.errMsgFirmwareUpgradationFailed);
                            RWExceptionHandler.HandleException(ex);
                        }
                    };

                    // This event handler will be raised after the job on the BackgroundWorker's thread ends, or it's cancelled or abandoned due to an unhandled exception. 
                    // On success the first device gets the local-image command and the others fetch the
                    // image from it; on failure the upload is retried or moves to the next device.
                    uploadFileWorker.RunWorkerCompleted += uploadFileWorker_RunWorkerCompleted;

                    // The call returns immediately. The upload and its completion run later, off
                    // this method's stack.
                    uploadFileWorker.RunWorkerAsync();
                }
                else
                {
                    // Reached when no file or no required version was chosen. No worker is created
                    // in this case.
                    _dialogService.OpenErrorDialog(Properties.Resources.msgSelectFile);
                }
            }
            catch (Exception ex)
            {
                // Clears the processing indicator so the dialog does not stay busy after a failure
                // while setting up.
                ShowProcessing = false;
                _logger.Log(Properties.Resources.errMsgFirmwareUpgradationFailed + ex.Message, Category.Exception, Priority.High);
                _loogingService.LogError(Properties.Resources.errMsgFirmwareUpgradationFailed);
                _loogingService.LogAction(Properties.Resources.errMsgFirmwareUpgradationFailed);
                RWExceptionHandler.HandleException(ex);

            }
        }

        /// <summary>
        /// The older AUTO upload (first commit), kept but not used: it sends the image with
        /// SSHFTPUploadService and then marks the device as transferred. UpgradeFirmwareViaAUTO
        /// uses the UploadWorker upload (upgradeFile_DoWork) and the AutoUploadCompleted completion
        /// (uploadFileWorker_RunWorkerCompleted) instead.
        /// </summary>
        private void UpgradeFirmwareViaSSHFTPUploadService()
        {
                    Response ftpResponse = null;
                    // A local worker: its completion handler below is the only code that reacts to
                    // this upload.
                    BackgroundWorker uploadFileWorker = new BackgroundWorker();
                    uploadFileWorker.DoWork += (o, ea) =>
                    {
                        try
                        {
                            // FilePath is the value that the AUTO path sets from the version and
                            // file name.
                            string localFile = FilePath;

                            // Create image name
                            SSHFTPUploadService fileUploadService = new SSHFTPUploadService(this.DeviceIpToUpgrade[0],
                                                                     Constant.FTPName,
                                                                     Constant.FTPPassword,
                                                                     Constant.FTPPort,
                                                                     localFile,
                                                                     SafeFileName,
                                                                     Constant.RResponderFirmwareFilePath,
                                                                     "upload", SafeFileName);
                            new BackgroundWorker
                            {
                                WorkerReportsProgress = true
                            };
                            new BackgroundWorker();
                            // Runs the transfer synchronously on the worker thread. Any exception
                            // is logged and handled in the catch, so completion always follows.
                            fileUploadService.ExecuteFTP();
                        }
                        catch (Exception ex)
                        {
                            _logger.Log(Properties.Resources.errMsgFirmwareUpgradationFailed + ex.Message, Category.Exception, Priority.High);
                            RWExceptionHandler.HandleException(ex);
                        }
                    };
                    // Runs after the upload, whether or not it succeeded, because DoWork handles
                    // its own exceptions. It marks the head device in progress, starts an
                    // AbortDevice worker for it, then marks it transferred.
                    uploadFileWorker.RunWorkerCompleted += (o, ea) =>
                    {
                        _loogingService.LogAction("RunWorkerCompleted: CommandResponse.ExitStatus : " + this.DeviceIpToUpgrade[0] + " : " + "upload complete!");
                        Response s = new Response();
                        s.OperationStatus = Common.Enum.Status.Success;
                        s.ExitStatus = 0;
                        s.UpdateUI = false;

                        BackgroundWorker NewBackgroundWorker1 = new BackgroundWorker();
                        new BackgroundWorker
                        {
                            WorkerReportsProgress = true
                        };

                        // One outer catch covers both row updates and starting the worker. Errors
                        // are reported with the post-upgrade message.
                        try
                        {
                            // Update the firmware update status to the UI list.
                            #region UPDATE UI COLLECTION

                            // Get the old value of the device and the device name.
                            _DisplayLock.WaitOne();
                            try
                            {
                                // Same lookup rule as the other row updates: a missing or
                                // duplicated IP leaves the row unchanged.
                                int changetoValidate = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == this.DeviceIpToUpgrade[0]));
                                string devicename = FirmwareUpgradationStatusOfDevices[changetoValidate].DeviceName;

                                // Remove the old value from the device.
                                FirmwareUpgradationStatusOfDevices.RemoveAt(changetoValidate);

                                // Update the value with new status and add it again.
                                FirmwareUpgradationStatusOfDevices.Insert(changetoValidate, new DeviceFirmwareUpgradationStatus(this.DeviceIpToUpgrade[0], devicename, Properties.Resources.DeviceStatusInProgress, string.Empty, "", UpgradeType.AutoUpgrade, true));

                            }
                            catch
                            {

                            }
                            _DisplayLock.Release();

                            #endregion

#pragma warning disable 219
                            var worker1 = new BackgroundWorker
                            {
                                WorkerSupportsCancellation = true
                            };

                            // The shell access uses the first default password, not a password
                            // fetched from the device. Both commands are empty because AbortDevice
                            // only logs and passes the parameters on.
                            var mainParameters = new ThreadParameters(string.Empty, string.Empty, new ShellAccess(this.DeviceIpToUpgrade[0], _DevicePassWordService.DefaultPasswords[0], this._dialogService), this.DeviceIpToUpgrade[0], UnitType.RW20);
                            worker1.DoWork += AbortDevice;

                            // worker_ReadyWorkerCompleted receives the ThreadParameters that
                            // AbortDevice returns as its result.
                            worker1.RunWorkerCompleted += worker_ReadyWorkerCompleted;
                            worker1.RunWorkerAsync(mainParameters);
#pragma warning restore 219

                            try
                            {
                                _DisplayLock.WaitOne();
                                // RunWorkerAsync above returns at once, so the row switches from
                                // In Progress to transferred almost immediately, without waiting
                                // for the AbortDevice worker.
                                int changetoPast = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == this.DeviceIpToUpgrade[0]));
                                string devicename = FirmwareUpgradationStatusOfDevices[changetoPast].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(changetoPast);
                                FirmwareUpgradationStatusOfDevices.Insert(changetoPast, new DeviceFirmwareUpgradationStatus(this.DeviceIpToUpgrade[0], devicename, Properties.Resources.upgradetransfered + " " + Alias(RequiredUpgradeVersion), string.Empty, "", UpgradeType.AutoUpgrade, true));
                            }
                            catch
                            {

                            }
                            _DisplayLock.Release();
                        }
                        catch (Exception ex)
                        {
                            // Any failure after the upload lands here and is logged with the
                            // post-upgrade message.
                            _logger.Log(Properties.Resources.errMsgPostFirmwareUpgradationFailed + ex.Message, Category.Exception, Priority.High);
                            _loogingService.LogError(Properties.Resources.errMsgPostFirmwareUpgradationFailed);
                            _loogingService.LogAction(Properties.Resources.errMsgPostFirmwareUpgradationFailed + ex.Message);
                            RWExceptionHandler.HandleException(ex);
                        }
                    };
                    uploadFileWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Needs a server address and an FTP password. It fills one command template, keeps the
        /// devices that pass the type, password and protocol checks, and starts one UpgradeDevices
        /// worker per kept device.
        /// </summary>
        private void UpgradeFirmwareViaFTP()
        {
            #region Upgrade Firmware via FTP

            try
            {
                _loogingService.LogAction("UpgradeFirmwareViaFile...");
                if (!string.IsNullOrEmpty(FTPServerAddress) && !string.IsNullOrEmpty(FTPPassword))
                {
                    UnitType rwType = UnitType.RW20;
                    string RW20HTTP = string.Empty;
                    string RW10HTTP = string.Empty;
                    string NetworkSettings = string.Empty;
                    string DataSettings = string.Empty;

                    // The requested protocol comes from the address scheme. NotSpecified later
                    // turns off the device protocol check.
                    FileTransferProtocol upgradeFileTransferProtocol = FileTransferProtocol.SFTP;

                    if (FTPServerAddress.Contains("sftp://"))
                    {
                        upgradeFileTransferProtocol = FileTransferProtocol.SFTP;
                    }
                    else if (FTPServerAddress.Contains("ftp://"))
                    {
                        upgradeFileTransferProtocol = FileTransferProtocol.FTP;
                    }
                    else
                    {
                        FTPServerAddress = "ftp://" + FTPServerAddress;
                        upgradeFileTransferProtocol = FileTransferProtocol.NotSpecified;
                    }

                    if (this.IsPreserverNetworkSettings)
                    {
                        NetworkSettings = "-n";
                    }
                    if (this.IsPreserveData)
                    {
                        DataSettings = "-d";
                    }

                    // An address ending in ".tar.gz" selects the RW10 template and type. The
                    // variable named RW20HTTP holds whichever template was found.
                    if (FTPServerAddress.EndsWith(".tar.gz"))
                    {
                        rwType = UnitType.RW10;
                        DevicePropertyCommands.GetInstance().UpdateRW10PropertyCommands.TryGetValue("FTPRW10FirmwareUpgrade", out RW20HTTP);
                    }
                    else
                    {
                        DevicePropertyCommands.GetInstance().UpdateRW20PropertyCommands.TryGetValue("FTPRW20FirmwareUpgrade", out RW20HTTP);
                    }

                    // The template's placeholders receive, in order, the address, user name,
                    // password, data flag and network flag. If the key was not found the template
                    // is null, string.Format throws, and the outer catch ends the method.
                    RW20HTTP = string.Format(RW20HTTP, FTPServerAddress, FTPUserName, FTPPassword, DataSettings, NetworkSettings);

                    // The list is replaced by the filter result, which may be null or empty. The
                    // later checks cover both cases.
                    this.DeviceIpToUpgrade = FilterDevicesByType(this.DeviceIpToUpgrade, rwType);

                    if (this.DeviceIpToUpgrade != null && this.DeviceIpToUpgrade.Count > 0)
                    {
                        // First pass: the list is rebuilt in order from the devices that pass, and
                        // failing devices get a status row instead.
                        List<string> masterDeviceIps = this.DeviceIpToUpgrade;
                        this.DeviceIpToUpgrade = new List<string>();
                        foreach (string deviceIp in masterDeviceIps)
                        {
                            string originalPassword = string.Empty;

                            // GetDevicePasswords fills originalPassword through ref. If no
                            // selected device has this IP, FirstOrDefault gives null, the Name
                            // access throws, and the outer catch stops the whole run.
                            if (this._DevicePassWordService.GetDevicePasswords(deviceIp, ref originalPassword, "Upgrade Firmware", true, Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())))
                            {
                                try
                                {
                                    // Stores the password on the selected device, and a failure to
                                    // do so is ignored.
                                    this.SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).OriginalPW = originalPassword;
                                }
                                catch
                                {
                                }

                                // Only RW20 devices with an explicit scheme are asked which
                                // protocol they support.
                                if (rwType == UnitType.RW20 && !upgradeFileTransferProtocol.Equals(FileTransferProtocol.NotSpecified))
                                {
                                    // check the device support the header file transfer protocol.
                                    ShellAccess newShellAccess = new ShellAccess(deviceIp, originalPassword, this._dialogService);
                                    Response fileTransferProtocolResponse = newShellAccess.GetFileTransferProtocol();

                                    if ((upgradeFileTransferProtocol.Equals(FileTransferProtocol.SFTP) && fileTransferProtocolResponse.Result.Equals("sftp")) ||
                                         (upgradeFileTransferProtocol.Equals(FileTransferProtocol.FTP) && !fileTransferProtocolResponse.Result.Equals("sftp")))
                                    {
                                        this.DeviceIpToUpgrade.Add(deviceIp);
                                    }
                                    else
                                    {
                                        _loogingService.LogAction(String.Format(Properties.Resources.errMsgSkippedUpgradationFileTransferProtocolNotSupportingDevice, deviceIp + Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())));
                                        _loogingService.LogError(String.Format(Properties.Resources.errMsgSkippedUpgradationFileTransferProtocolNotSupportingDevice, deviceIp + Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())));
                                        // The lock is taken before the try here, but it is still
                                        // released only after the catch, as in the other row
                                        // updates.
                                        _DisplayLock.WaitOne();
                                        try
                                        {
                                            int changetoSkipped = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == deviceIp));
                                            string devicename = FirmwareUpgradationStatusOfDevices[changetoSkipped].DeviceName;
                                            FirmwareUpgradationStatusOfDevices.RemoveAt(changetoSkipped);
                                            FirmwareUpgradationStatusOfDevices.Insert(changetoSkipped, new DeviceFirmwareUpgradationStatus(deviceIp, devicename, Properties.Resources.DeviceStatusFailed, Properties.Resources.msgSkippedUpgradationFileTransferProtocolNotSupportingDevice, "", UpgradeType.AutoUpgrade, true));

                                        }
                                        catch
                                        {

                                        }

                                        _DisplayLock.Release();

                                    }
                                }
                                else
                                {
                                    // RW10 devices and addresses with no scheme are kept without a
                                    // protocol check.
                                    this.DeviceIpToUpgrade.Add(deviceIp);
                                }
                            }
                            else
                            {
                                // A device whose password cannot be got is logged three times,
                                // marked Skipped and abandoned.
                                _loogingService.LogAction(string.Format(Properties.Resources.errMsgPasswordOrNetworkDown, deviceIp + Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())));
                                _loogingService.LogError(string.Format(Properties.Resources.errMsgPasswordOrNetworkDown, deviceIp + Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())));
                                _logger.Log(string.Format(Properties.Resources.errMsgPasswordOrNetworkDown, deviceIp + Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())), Category.Exception, Priority.High);
                                _DisplayLock.WaitOne();

                                try
                                {
                                    int changetoPast = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == deviceIp));
                                    string devicename = FirmwareUpgradationStatusOfDevices[changetoPast].DeviceName;
                                    FirmwareUpgradationStatusOfDevices.RemoveAt(changetoPast);
                                    FirmwareUpgradationStatusOfDevices.Insert(changetoPast, new DeviceFirmwareUpgradationStatus(deviceIp, devicename, Properties.Resources.DeviceStatusSkipped, Properties.Resources.msgPasswordOrNetworkDown, "", UpgradeType.AutoUpgrade, true));

                                }
                                catch
                                {

                                }

                                _DisplayLock.Release();
                                AbandonDevice(deviceIp, true, false);
                                // Counts the skipped device as a finished task so progress still
                                // accounts for it.
                                CompletedTasks++;
                            }
                        }
                    }

                    // When no device is left, the dialog goes to its final state with only Close
                    // offered, and no worker is started.
                    if (this.DeviceIpToUpgrade == null || this.DeviceIpToUpgrade.Count <= 0)
                    {
                        _dialogService.OpenErrorDialog(Properties.Resources.msgSelectDevicesSupportingFirmwareFile);
                        this.Status = Properties.Resources.msgFirmwareUpgradationSucceed;
                        this.ShowProcessing = false;
                        this.IsOKButtonEnable = false;
                        this.CloseOrCancel = Properties.Resources.lblClose;
                        return;
                    }

                    // Both counters start at the number of devices kept by the first pass.
                    this.DeviceCountToComplete = this.DeviceCountToUpgrade = this.DeviceIpToUpgrade.Count;
                    this.ShowProcessing = true;

                    // Second pass: passwords are requested again for each device, so a device that
                    // passed before can still be skipped here.
                    for (int slot = 0; slot < this.DeviceIpToUpgrade.Count; slot++)
                    {
                        string deviceIp = this.DeviceIpToUpgrade[slot];
                        string originalPassword = string.Empty;
                        // Each device starts from the shared template, so " -s" is added per
                        // device. For example, if device A reports sftp it gets "... -s", while
                        // device B, reporting ftp, keeps the plain command.
                        string deviceCommand = RW20HTTP;

                        if (this._DevicePassWordService.GetDevicePasswords(deviceIp, ref originalPassword, "Upgrade Firmware", true, Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())))
                        {
                            ShellAccess newShellAccess = new ShellAccess(deviceIp, originalPassword, this._dialogService);

                            // If the protocol query fails, the device keeps the command without "
                            // -s".
                            try
                            {
                                Response fileTransferProtocolResponse = newShellAccess.GetFileTransferProtocol();
                                if (fileTransferProtocolResponse.Result.Equals("sftp"))
                                {
                                    //add "-s" to RW_FW command
                                    if (!deviceCommand.EndsWith(" -s"))
                                    {
                                        deviceCommand = deviceCommand + " -s";
                                    }
                                }
                            }
                            catch
                            {

                            }

                            try
                            {
                                // The row is marked In Progress before the worker starts, so the
                                // UI shows progress from the start.
                                _DisplayLock.WaitOne();
                                int changetoPast = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == deviceIp));
                                string devicename = FirmwareUpgradationStatusOfDevices[changetoPast].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(changetoPast);
                                FirmwareUpgradationStatusOfDevices.Insert(changetoPast, new DeviceFirmwareUpgradationStatus(deviceIp, devicename, Properties.Resources.DeviceStatusInProgress, string.Empty, "", UpgradeType.AutoUpgrade, true));

                            }
                            catch
                            {

                            }

                            _DisplayLock.Release();
                            var worker = new BackgroundWorker();

                            // RootDeviceCommand is empty, so UpgradeDevices takes its else branch
                            // and runs this device's command.
                            var mainParameters = new ThreadParameters(deviceCommand, string.Empty, newShellAccess, deviceIp, UnitType.RW20);
                            worker.DoWork += UpgradeDevices;
                            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                            worker.RunWorkerAsync(mainParameters);
                        }
                        else
                        {
                            // Unlike the first pass, this branch neither abandons the device nor
                            // counts a finished task.
                            _loogingService.LogAction(string.Format(Properties.Resources.errMsgPasswordOrNetworkDown, deviceIp + Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())));
                            _loogingService.LogError(string.Format(Properties.Resources.errMsgPasswordOrNetworkDown, deviceIp + Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())));
                            _logger.Log(string.Format(Properties.Resources.errMsgPasswordOrNetworkDown, deviceIp + Common.Helper.GetName(deviceIp, SelectedDevices.FirstOrDefault(x => x.IP == deviceIp).Name.ToString())), Category.Exception, Priority.High);
                            _DisplayLock.WaitOne();
                            try
                            {
                                int changetoPast = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == deviceIp));
                                string devicename = FirmwareUpgradationStatusOfDevices[changetoPast].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(changetoPast);
                                FirmwareUpgradationStatusOfDevices.Insert(changetoPast, new DeviceFirmwareUpgradationStatus(deviceIp, devicename, Properties.Resources.DeviceStatusSkipped, Properties.Resources.msgPasswordOrNetworkDown, "", UpgradeType.AutoUpgrade, true));

                            }
                            catch
                            {

                            }
                            _DisplayLock.Release();
                        }
                    }
                }
                else
                {
                    // Shown when the server address or the FTP password is empty, and nothing is
                    // started.
                    _dialogService.OpenErrorDialog(Properties.Resources.msgProvideFTPServerAddress);
                }
            }
            catch (Exception ex)
            {
                // Clears the processing indicator and reports the failure. Workers that were
                // already started keep running.
                ShowProcessing = false;
                _logger.Log(Properties.Resources.errMsgFirmwareUpgradationFailed + ex.Message, Category.Exception, Priority.High);
                _loogingService.LogError(Properties.Resources.errMsgFirmwareUpgradationFailed);
                _loogingService.LogAction(Properties.Resources.errMsgFirmwareUpgradationFailed);
                RWExceptionHandler.HandleException(ex);

            }

            #endregion
        }

        #region Background Processes

        /// <summary>
        /// Execute actual RW upgrade in a thread
        /// </summary>
        /// <param name="sender">THe seneding object</param>
        /// <param name="e">The event data passed on starting the thread</param>
        private void UpgradeDevices(object sender, DoWorkEventArgs e)
        {
            // Declared outside the try so the catch can still attach the response and return it.
            ThreadParameters mainParameters = null;
            Response sshResponse = new Response();

            try
            {
                mainParameters = e.Argument as ThreadParameters;
                var command = mainParameters.Command;
                var rootDeviceCommand = mainParameters.RootDeviceCommand;
                var shellAccess = mainParameters.ShellAccess;
                var localDeviceIp = mainParameters.DeviceIP;
                
                // Makes at most three attempts. The loop leaves after the first attempt that does
                // not throw, whatever exit status it returns.
                for (int nRetry = 0; nRetry < 3; nRetry++) 
                {                        
                    try {
                        
                        var strLog = mainParameters.DeviceIP + " : ";
                        // A non-empty RootDeviceCommand is run instead of Command, and it is
                        // logged in full.
                        if (!string.IsNullOrEmpty(rootDeviceCommand))
                        {
                            strLog += rootDeviceCommand;
                            _loogingService.LogAction(strLog);
                            //didn't use command pattern in this case
                            //we would like to keep output from the command when something is wrong such device is busy or shell account doesn't exist
                            //so, we use shellAccess.ExecuteSimple instead of shellAccess.ExecuteWithoutOutputSimple, that doesn't return output.
                            sshResponse = shellAccess.ExecuteSimple(rootDeviceCommand, true);
                        }
                        else
                        { 
                            int startPos = command.IndexOf("-u");
                            if (startPos > 0)
                            {
                                strLog = strLog + command.Substring(0, startPos) + "...";
                            }
                            else
                            {
                                strLog += command;
                            }
                            _loogingService.LogAction(strLog);

                            //didn't use command pattern in this case
                            //we would like to keep output from the command when something is wrong such device is busy or shell account doesn't exist
                            //so, we use shellAccess.ExecuteSimple instead of shellAccess.ExecuteWithoutOutputSimple, that doesn't return output.
                            sshResponse = shellAccess.ExecuteSimple(command, true);
                        }
                        // Reached only when ExecuteSimple returned without throwing.
                        break;
                    } 
                    catch(Exception ex) 
                    {
                        _loogingService.LogAction("Catch(1)!!! : " + mainParameters.DeviceIP + " : " + ex.Message);
                    }
                    // Waits three minutes after each attempt that threw, the third included. Three
                    // failures therefore add about nine minutes before the status is read.
                    System.Threading.Thread.Sleep(3 * 60000);
                }
                // Exit codes 0, 110 and 200 count as success. Any other code leaves
                // OperationStatus as ExecuteSimple set it.
                if(sshResponse.ExitStatus == 0 || sshResponse.ExitStatus == 110 || sshResponse.ExitStatus == 200) {
                    sshResponse.OperationStatus = Common.Enum.Status.Success;
                }

                // sResult is used only for the log line below. It keeps "Unknown Error" for any
                // code not listed, so 200 is logged as "Unknown Error" even though it is counted
                // as success.
                string sResult = "Unknown Error";
                switch (sshResponse.ExitStatus)
                {
                    case 0:
                        sResult = "Success";
                        break;
                    case 1:
                        sResult = "Bad Upgrade File";
                        break;
                    case 2:
                        sResult = "Missing Upgracde Conf file";
                        break;
                    case 3:
                        sResult = "Backup Overwrite Error";
                        break;
                    case 4:
                        sResult = "File Image Partition Mismatch";
                        break;
                    case 5:
                        sResult = "Invalid Parameters";
                        break;
                    case 6:
                        sResult = "No Patch found";
                        break;
                    case 7:
                        sResult = "General Command Failure";
                        break;
                    case 8:
                        sResult = "MD5 Check Failed";
                        break;
                    case 9:
                        sResult = "Insufficient Space";
                        break;     
                    case 20:
                        sResult = "Incompatible Firmware";
                        break;              
                    case 107:
                        sResult = "Incompatible Patch";
                        break;
                    case 110:
                        sResult = "Success (Patch)";
                        break;
                    case 111:
                        sResult = "General Patch Error";
                        break;
                    case 112:
                        sResult = "Data Backup Failed";
                        break;
                    case 113:
                        sResult = "Error Fetching Upgrade Package";
                        break;
                    case 114:
                        sResult = "GZIP Integrity Failure";
                        break;

                    
                    // Codes 10 to 19, 108 and 109 end up with "Unknown Error" in the log, the same
                    // as the default.
                    case 10:
                        break;
                    case 11:
                        break;
                    case 12:
                        break;
                    case 13:
                        break;
                    case 14:
                        break;
                    case 15:
                        break;
                    case 16:
                        break;
                    case 17:
                        break;
                    case 18:
                        break;
                    case 19:
                        break;

                    case 108:
                        break;
                    case 109:
                        break;
                }


                // One log line per device with the IP, the exit code and its text.
                _loogingService.LogAction("CommandResponse.ExitStatus : " + mainParameters.DeviceIP + " : " + sshResponse.ExitStatus.ToString() + " : " + sResult);

                // The response travels back inside the same parameters object, which
                // worker_RunWorkerCompleted receives as e.Result.
                mainParameters.SSHCommandResponse = sshResponse;
                
                e.Result = mainParameters;
            }
            catch (Exception ex) 
            {
                // The response is marked Error here, and the exception message is appended to any
                // error text it already had.
                _loogingService.LogAction("Catch(2)!!! : " + mainParameters.DeviceIP + " : " + ex.Message);

                sshResponse.OperationStatus = Common.Enum.Status.Error;
                sshResponse.ErrorMessage = sshResponse.ErrorMessage + ex.Message;

                mainParameters.SSHCommandResponse = sshResponse;
                e.Result = mainParameters;

                // Even after an error, the result is set before this point, so the completion
                // handler still gets the device parameters.
                RWExceptionHandler.HandleException(ex);
            }
        }     

        
        /// <summary>
        /// Logs that the device is being aborted and passes the thread parameters on as the result.
        /// </summary>
        /// <param name="sender">The sending object</param>
        /// <param name="e">The event data passed on starting the thread</param>
        private void AbortDevice(object sender, DoWorkEventArgs e)
        {
            // Runs no device command. It only logs the abort and passes the parameters on.
            ThreadParameters mainParameters = e.Argument as ThreadParameters;
            try
            {
                // If the argument is not a ThreadParameters, the log call throws, the empty catch
                // ignores it, and the result becomes null.
                _loogingService.LogAction("Aborting Device: " + mainParameters.DeviceIP);
            }
            catch
            {

            }
            // Passed on unchanged, so worker_ReadyWorkerCompleted can tell which device was
            // aborted.
            e.Result = mainParameters;
        }
        #endregion
    }
}

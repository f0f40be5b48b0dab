/*
 * Runs a firmware upgrade for the selected devices in three modes: from a local file, from an FTP
 * address, or automatically from a master image site. UpgradeFirmWare asks for confirmation,
 * fetches a License_en_US.txt into the working directory and shows it in an EULA dialog. It then
 * hands off to the file or FTP upgrade, or, for the automatic mode, to SpinOffAutoUpgrade on a
 * BackgroundWorker chain. That chain sets ActiveUpgradeVersion and RequiredUpgradeVersion from the
 * devices' versions and MasterRevisionList, and downloads the image for the next step with up to
 * three attempts. The downloaded image is kept under SC_FW/RW20/<version>/ before
 * UpgradeFirmwareViaAUTO runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Microsoft.Practices.Prism.Events;


namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Function to upgrade firmware for the devices
        /// </summary>
        private void UpgradeFirmWare()
        {
            // Starts as false so that a closed or dismissed dialog, which returns null, counts the
            // same as a refusal in the != true tests below.
            bool? dialogresult = false;
            try
            {
                // Any exception from the dialog service ends the upgrade silently, with no log
                // entry and no Status change.
                dialogresult = _dialogService.OpenWarningDialog(Properties.Resources.msgConfirmUpgradation);
                if (dialogresult != true)
                {
                    _logger.Log(Properties.Resources.msgUserCancelUpgradation, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Medium);
                    _loogingService.LogAction(Properties.Resources.msgUserCancelUpgradation);
                    _loogingService.LogError(Properties.Resources.msgUserCancelUpgradation);
                    Status = Properties.Resources.msgUserCancelUpgradation;
                    return;
                }
            }
            catch { return; }

            // Only the file and FTP modes need this second, risk-specific confirmation; the
            // automatic mode goes straight on to the license.
            if (UpgradeFirmwareByFILE || UpgradeFirmwareByFTP)
            {
                try
                {
                    dialogresult = _dialogService.OpenWarningDialog(Properties.Resources.msgConfirmDirectUpgradeRisks);
                    if (dialogresult != true)
                    {
                        _logger.Log(Properties.Resources.msgUserCancelUpgradation, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Medium);
                        _loogingService.LogAction(Properties.Resources.msgUserCancelUpgradation);
                        _loogingService.LogError(Properties.Resources.msgUserCancelUpgradation);
                        Status = Properties.Resources.msgUserCancelUpgradation;
                        return;
                    }
                }
                catch { return; }
            }

            if (UpgradeFirmwareByFILE)
            {
                try
                {
                    // Searches for a backslash first and falls back to a forward slash only when
                    // none is found. The slash that matched is reused to join the license name, so
                    // for C:\fw\image.bin the path checked is C:\fw\License_en_US.txt.
                    char[] slashChar = { '\\' };
                    int lastSlash = FilePath.LastIndexOfAny(slashChar);
                    if (lastSlash == -1)
                    {
                        slashChar[0] = '/';
                        lastSlash = FilePath.LastIndexOfAny(slashChar);
                    }

                    // If FilePath has neither slash, lastSlash stays -1 and Substring throws. The
                    // empty catch then skips the license, so the EULA dialog is not shown.
                    string lFileServerUrl = FilePath.Substring(0, lastSlash);
                    lFileServerUrl = lFileServerUrl + slashChar[0] + "License_en_US.txt";
                    if(File.Exists(lFileServerUrl))
                    {
                        // File.Copy does not overwrite, so a License_en_US.txt left in the working
                        // directory makes it throw. The catch swallows that and the older file is
                        // the one displayed.
                        File.Copy(lFileServerUrl, "License_en_US.txt");
                    }
                }
                catch{}
            }
            else if (UpgradeFirmwareByFTP)
            {
                try
                {
                    char[] slashChar = { '\\' };
                    // Applies the same slash search to the FTP address, so the license is fetched
                    // from the folder that holds the firmware on that server.
                    int lastSlash = FTPServerAddress.LastIndexOfAny(slashChar);
                    if (lastSlash == -1)
                    {
                        slashChar[0] = '/';
                        lastSlash = FTPServerAddress.LastIndexOfAny(slashChar);
                    }

                    string lFileServerUrl = FTPServerAddress.Substring(0, lastSlash);
                    lFileServerUrl = lFileServerUrl + slashChar[0] + "License_en_US.txt";
                    Helper.DownloadFileFromServer(lFileServerUrl, FTPUserName, FTPPassword, "", "License_en_US.txt", "", true, false);
                }
                catch{}
            }
            else if (UpgradeFirmwareByAUTO)
            {
                // Stays false when the HTTPS download throws, so the master FTP server from the
                // app settings is tried as the fallback.
                bool lFetchWithHTTP = false;

                try
                {
                    lFetchWithHTTP = Helper.DownloadFileFromServer("HTTPS://updates.example/Roomwizard/RWAC_Updates/SC_FW/RW20/" + TargetVersion + "/License_en_US.txt", 
                        "YOUR_USERNAME", "YOUR_PASSWORD", "", "License_en_US.txt", "", true, false);
                }
                catch { }

                if (lFetchWithHTTP == false)
                {
                    try
                    {
                        Helper.DownloadFileFromServer(ConfigurationSettings.GetAppSetingValue("MasterFTPServer") + "/SC_FW/RW20/" + TargetVersion + "/License_en_US.txt", 
                            ConfigurationSettings.GetAppSetingValue("MasterFTPUser"), ConfigurationSettings.GetAppSetingValue("MasterFTPPwd"), "", "License_en_US.txt", "", true, false);
                    }
                    catch { }
                }
            }
            // Whichever mode ran, the license is read from the same relative name in the working
            // directory. When no license arrived, the EULA step is skipped and the upgrade
            // continues.
            if(File.Exists("License_en_US.txt"))
            {
            try
            {
                EULANoticeForm eulaForm = new EULANoticeForm();
                eulaForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                // Each line of the file becomes one ListBox item, so line breaks in the license
                // are kept.
                System.IO.StreamReader sr = new System.IO.StreamReader("License_en_US.txt");

                //now loop through each line
                while (sr.Peek() >= 0)
                {
                    string line = sr.ReadLine();
                    eulaForm.License_ListBox.Items.Add(line);
                }
                sr.Close();
                // Any result other than OK, including closing the form, cancels the upgrade. An
                // exception while reading or showing it also returns, without a log entry.
                if (eulaForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    _logger.Log(Properties.Resources.msgUserCancelUpgradation, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Medium);
                    _loogingService.LogAction(Properties.Resources.msgUserCancelUpgradation);
                    _loogingService.LogError(Properties.Resources.msgUserCancelUpgradation);
                    Status = Properties.Resources.msgUserCancelUpgradation;
                    return;
                }
            }
            catch{ return; }
            }
            // Removes the local license after it is accepted or when it never existed; File.Delete
            // does nothing for a missing file. The early returns above leave the file in place.
            File.Delete("License_en_US.txt");

            try
            {
                Status = Properties.Resources.mspProcessing;
                StatusVisibility = Visibility.Visible;

                if (DeviceIpToUpgrade != null && DeviceIpToUpgrade.Count > 0)
                {
                    string lDevicesString = string.Empty;
                    foreach (string deviceIp in DeviceIpToUpgrade)
                    {
                        // Builds a comma list with a trailing comma for the debug log; two devices
                        // A and B log as "A,B,".
                        lDevicesString = lDevicesString + deviceIp + ",";
                    }
                    _logger.Log("Going to perform firmware upgrade on these devices : " + lDevicesString, Microsoft.Practices.Prism.Logging.Category.Debug, Microsoft.Practices.Prism.Logging.Priority.Low);
                }

                if (UpgradeFirmwareByFILE)
                {
                    UpgradeFirmwareViaFile();
                }
                else if (UpgradeFirmwareByFTP)
                {
                    UpgradeFirmwareViaFTP();
                }
                else if (UpgradeFirmwareByAUTO)
                {
                    // The unit type is chosen from the image name alone: a name ending in tar.gz
                    // means RW10, anything else RW20.
                    UnitType lType = UnitType.RW20;

                    if (SafeFileName.EndsWith("tar.gz"))
                    {
                        lType = UnitType.RW10;
                    }

                    DeviceIpToUpgrade = FilterDevicesByVersionAndType(DeviceIpToUpgrade, TargetVersion, lType);
                    // Clears the previous master FTP and file path state and MasterFTPRW before
                    // the automatic run fills them again.
                    _Prev_FTP_Master = "";
                    _Prev_FilePath = "";

                    MasterFTPRW = null;

                    // When no device passes the version and type filter, nothing further happens
                    // here, and the processing status set above stays in place.
                    if (DeviceIpToUpgrade.Count > 0)
                    {
                        BackgroundWorker devicePreparationBW = new BackgroundWorker();

                        Status = "Checking Passwords and Connectivity of participating RoomWizards...";
                        ShowProcessing = true;

                        // DoWork does nothing, so the completion handler calls SpinOffAutoUpgrade
                        // once the worker finishes, after this method has already returned.
                        devicePreparationBW.DoWork += (o, e) =>
                        {
                        };
                        devicePreparationBW.RunWorkerCompleted += (o,e) =>
                        {
                            SpinOffAutoUpgrade();
                        };

                        devicePreparationBW.RunWorkerAsync();
                    }
                }
            }
            catch (Exception Ex)
            {
                Fenvalor.Application.RWAdmin.Common.RWExceptionHandler.HandleException(Ex);
                _logger.Log("Exception occurred :" + Ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

                
        /// <summary>
        /// Must run after DeviceIpToUpgrade has been filtered and MasterRevisionList is loaded,
        /// because both are read on the worker thread.
        /// </summary>
        private void SpinOffAutoUpgrade()
        {
            BackgroundWorker DownloadWorker = new BackgroundWorker();

            DownloadWorker.DoWork += (o, e) =>
            {
                // Sets ActiveUpgradeVersion and RequiredUpgradeVersion, which choose the device
                // filter below and the image folder used by the download and by the completion
                // handler.
                GetActiveUpgradeVersion();
                _loogingService.LogAction("ActiveUpgradeVersion: " + ActiveUpgradeVersion + ", RequiredUpgradeVersion: " + RequiredUpgradeVersion);
                if(RequiredUpgradeVersion.CompareTo("4.3.0.4") == 0 && TargetVersion.CompareTo("4.3.0.4") != 0)
                {
                    DeviceIpToUpgrade = FilterDevicesByVersionSaveDisplay(DeviceIpToUpgrade, "4.3.0");
                }
                else DeviceIpToUpgrade = FilterDevicesByVersionSaveDisplay(DeviceIpToUpgrade, ActiveUpgradeVersion);
                // With no device left to upgrade, the worker ends here; the completion handler
                // then reports from whatever image file is on disk.
                if(DeviceIpToUpgrade.Count ==0)
                {
                    return;
                }
                Status = "Downloading Version " + Alias(RequiredUpgradeVersion) + " Firmware from Master FW Image site...";
                ShowProcessing = true;
                // Each pass either downloads the md5 and image or skips ahead. A good file is not
                // an early exit, but later passes find it at the expected size and go to the next
                // pass through the continue.
                for (int i = 0; i < 3; i++)  // loop will be done three times when each fails.
                {
                    //start downloading the master image file
                    if (!String.IsNullOrEmpty(SafeFileName) && !String.IsNullOrEmpty(RequiredUpgradeVersion))
                    {
                        string newsrc = "SC_FW/RW20/" + RequiredUpgradeVersion + "/" + SafeFileName;
                        string newsrcmd5 = newsrc + ".md5";

                        FileInfo finfo = new FileInfo(newsrc);

                        bool lFetchWithHTTP = false;

                        // The md5 file is fetched only when it is not cached locally, over HTTPS
                        // first and then from the master FTP server if HTTPS did not succeed.
                        if (!File.Exists(newsrcmd5))
                        {
                            try
                            {
                                Directory.CreateDirectory("SC_FW/RW20/" + RequiredUpgradeVersion);
                            }
                            catch{}
                            try
                            {
                                lFetchWithHTTP = Helper.DownloadFileFromServer("HTTPS://updates.example/Roomwizard/RWAC_Updates/SC_FW/RW20/" + RequiredUpgradeVersion + "/"
                                    + SafeFileName + ".md5", "YOUR_USERNAME", "YOUR_PASSWORD", "", newsrcmd5, "", true, false);
                            }
                            catch { }

                            if (lFetchWithHTTP == false)
                            {
                                try
                                {
                                    Helper.DownloadFileFromServer(ConfigurationSettings.GetAppSetingValue("MasterFTPServer") + "/SC_FW/RW20/" + RequiredUpgradeVersion + "/"
                                        + SafeFileName + ".md5", ConfigurationSettings.GetAppSetingValue("MasterFTPUser"), ConfigurationSettings.GetAppSetingValue("MasterFTPPwd"), "", newsrcmd5, "", true, false);
                                }
                                catch { }
                            }
                        }

                        try
                        {
                            // Downloads again when the image is missing or its length differs from
                            // the FileSize that MasterRevisionList gives for this version. If that
                            // version is not in the list, FirstOrDefault yields null and the empty
                            // catch skips the download for this pass.
                            if (File.Exists(newsrc) == false || finfo.Length != MasterRevisionList.FirstOrDefault(x => x.Version == RequiredUpgradeVersion).FileSize)
                            {
                                try
                                {
                                    Directory.CreateDirectory("SC_FW/RW20/" + RequiredUpgradeVersion);
                                }
                                catch{}
                                ProgressVisibility = Visibility.Visible;
                                Progress = 0;
                                try
                                {
                                    // Both download helpers get the expected size and
                                    // _eventAggregator, presumably so they can publish progress
                                    // while the bar is shown.
                                    lFetchWithHTTP = Helper.DownloadFileFromServerWithProgressWithHTTP("HTTPS://updates.example/Roomwizard/RWAC_Updates/SC_FW/RW20/" + RequiredUpgradeVersion + "/"
                                        + SafeFileName, "YOUR_USERNAME", "YOUR_PASSWORD", newsrc, true, MasterRevisionList.FirstOrDefault(x => x.Version == RequiredUpgradeVersion).FileSize, _eventAggregator);
                                }
                                catch{}
                                if (lFetchWithHTTP == false)
                                {
                                    try
                                    {
                                        Helper.DownloadFileFromServerWithProgressWithFTP(ConfigurationSettings.GetAppSetingValue("MasterFTPServer") + "/SC_FW/RW20/" + RequiredUpgradeVersion + "/"
                                            + SafeFileName, ConfigurationSettings.GetAppSetingValue("MasterFTPUser"), ConfigurationSettings.GetAppSetingValue("MasterFTPPwd"), newsrc, true, MasterRevisionList.FirstOrDefault(x => x.Version == RequiredUpgradeVersion).FileSize, _eventAggregator);
                                    }
                                    catch{}
                                }
                                ProgressVisibility = Visibility.Hidden;
                            }
                            else
                            {
                                // The cached image already has the expected size, so this pass
                                // neither downloads nor deletes anything.
                                continue;
                            }
                        }
                        catch{}
                    }

                    try
                    {
                        string newsrc = "SC_FW/RW20/" + RequiredUpgradeVersion + "/" + SafeFileName;
                        // Remove file if its size is not the expected size; ready for next download
                        FileInfo finfo = new FileInfo(newsrc);
                        // A partial or oversized file is deleted so the next pass downloads it
                        // from scratch. After the third pass, a wrong-sized file is gone and the
                        // completion handler reports the download as failed.
                        if (finfo.Length != MasterRevisionList.FirstOrDefault(x => x.Version == RequiredUpgradeVersion).FileSize)
                        {
                            File.Delete(newsrc);
                            continue;
                        }
                    }
                    catch{}
                }
            };

            DownloadWorker.RunWorkerCompleted += (o, e) =>
            {
                // Carry out upgrade
                string newsrc = "SC_FW/RW20/" + RequiredUpgradeVersion + "/" + SafeFileName;
                // Runs after DoWork, and relies on the image file at the versioned path as the
                // only sign that the download worked.
                if (!File.Exists(newsrc))
                {
                    Status = Properties.Resources.errMsgDownloadFileFailed;
                    ShowProcessing = false;
                    IsOKButtonEnable = false;
                    CloseOrCancel = Properties.Resources.lblClose;
                    return;
                }

                // An empty device list after filtering is reported as success, because no device
                // needs this step.
                if (DeviceIpToUpgrade.Count == 0)
                {
                    Status = Properties.Resources.msgFirmwareUpgradationSucceed;
                    ShowProcessing = false;
                    IsOKButtonEnable = false;
                    CloseOrCancel = Properties.Resources.lblClose;
                    return;
                }

                UpgradeFirmwareViaAUTO();
            };
            DownloadWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Changes the versions only when the lowest device version is below TargetVersion;
        /// otherwise both properties keep their earlier values.
        /// </summary>
        private void GetActiveUpgradeVersion()
        {
            string lLowVersion = GetLowestVersion(DeviceIpToUpgrade);

            if (Helper.CompareVersions(lLowVersion, TargetVersion) < 0)
            {
                ActiveUpgradeVersion = lLowVersion;
                // The next step is a required or recommended revision between the lowest device
                // version and the target, or the target itself.
                RequiredUpgradeVersion = GetRequiredBetween(ActiveUpgradeVersion, TargetVersion);
                if(Helper.CompareVersions(ActiveUpgradeVersion, "4.3.0") == 0 && RequiredUpgradeVersion.CompareTo("4.3.0.4") == 0 &&  TargetVersion.CompareTo("4.3.0.4") != 0)
                {
                    RequiredUpgradeVersion = GetRequiredBetween(RequiredUpgradeVersion, TargetVersion);
                }
                if (RequiredUpgradeVersion.CompareTo("4.4.0.6") == 0 && TargetVersion.CompareTo("4.5.0.0") >= 0)
                {
                    RequiredUpgradeVersion = GetRequiredBetween(RequiredUpgradeVersion, TargetVersion);
                }
                if (RequiredUpgradeVersion.CompareTo("4.3.0.4") == 0 && ActiveUpgradeVersion.CompareTo("4.2.99.98") == 0)
                {
                    RequiredUpgradeVersion = "4.2.99.99";
                }
                if (IsDowngradeEnabled)
                {
                    string lHighVersion = GetHighestVersion(DeviceIpToUpgrade);
                    // When downgrading and a device is above the target, the step is recomputed
                    // from the lowest version. ActiveUpgradeVersion becomes the highest device
                    // version, or "*.*.*.*" if the step equals the lowest version.
                    if (Helper.CompareVersions(lHighVersion, TargetVersion) > 0)
                    {
                        RequiredUpgradeVersion = GetRequiredBetween(ActiveUpgradeVersion, TargetVersion);
                        if (Helper.CompareVersions(RequiredUpgradeVersion, ActiveUpgradeVersion) == 0)
                        {
                            ActiveUpgradeVersion = "*.*.*.*";
                        }
                        else
                        {
                            ActiveUpgradeVersion = lHighVersion;
                        }
                    }
                }
                else
                {
                    // Without downgrade enabled, the active version is always the wildcard
                    // "*.*.*.*", passed to the device filter in SpinOffAutoUpgrade.
                    ActiveUpgradeVersion = "*.*.*.*";
                }
            }
        }

        /// <summary>
        /// Both range tests are strict, so start and target themselves never qualify, and target is
        /// returned when no revision matches.
        /// </summary>
        private string GetRequiredBetween(string start, string target)
        {
            int lpassby;
            if (Helper.CompareVersions(start, target) > 0)
            {
                // Walks MasterRevisionList from its first entry and returns the first required or
                // recommended version found in range.
                for (lpassby = 0; lpassby < MasterRevisionList.Count; lpassby++)
                {
                    if ((MasterRevisionList[lpassby].IsRequiredStep || MasterRevisionList[lpassby].IsRecommended)
                        && Helper.CompareVersions(MasterRevisionList[lpassby].Version, start) > 0
                        && Helper.CompareVersions(MasterRevisionList[lpassby].Version, target) < 0)
                    {
                        return MasterRevisionList[lpassby].Version;
                    }
                }
            }
            else
            {
                for (lpassby = MasterRevisionList.Count - 1; lpassby >= 0; lpassby--)
                {
                    if ((MasterRevisionList[lpassby].IsRequiredStep || MasterRevisionList[lpassby].IsRecommended)
                        && Helper.CompareVersions(MasterRevisionList[lpassby].Version, start) > 0
                        && Helper.CompareVersions(MasterRevisionList[lpassby].Version, target) < 0)
                    {
                        // A revision that is recommended but not required counts only when it
                        // shares its upper 32 bits with the target; a required step is always
                        // accepted.
                        if (MasterRevisionList[lpassby].IsRecommended && !MasterRevisionList[lpassby].IsRequiredStep)
                        {
                            ulong lpassbyval = Helper.VersionAsNumber(MasterRevisionList[lpassby].Version);
                            ulong lstartatval = Helper.VersionAsNumber(target);
                            // The mask keeps the upper 32 bits of each Helper.VersionAsNumber
                            // result and clears the lower 32 before comparing.
                            lpassbyval &= 0xffffffff00000000;
                            lstartatval &= 0xffffffff00000000;
                            if (!(lpassbyval == lstartatval))
                            {
                                continue;
                            }
                        }
                        return MasterRevisionList[lpassby].Version;
                    }
                }
            }

            return target;
        }
        private string GetLowestVersion(List<string> pDeviceIP)
        {
            if (pDeviceIP.Count == 0)
            {
                return "";
            }
            // Starts from a sentinel above any expected version. If every device is abandoned, the
            // sentinel itself is returned, while an empty list returns "".
            string lLowestVersion = "99.99.99.99";
            for(int lpassby =0; lpassby<pDeviceIP.Count; lpassby++)
            {
                string lDeviceIP = pDeviceIP[lpassby];
                // Each IP must match an entry in SelectedDevices; one that does not gives null,
                // and the member access throws.
                if (SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).IsAbandoned)
                {
                    continue;
                }

                RWUnit lUnit = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP);
                // The lowest version is taken from AssessedVersion of version and patch, whereas
                // GetHighestVersion compares the raw Version.
                string lVersion = AssessedVersion(lUnit.Version, lUnit.Patch);

                if (Helper.CompareVersions(lLowestVersion, lVersion) > 0)
                {
                    lLowestVersion = lVersion;
                }
            }
            return lLowestVersion;
        }

        private string GetHighestVersion(List<string> pDeviceIP)
        {
            if (pDeviceIP.Count == 0)
            {
                return "";
            }
            string lHighestVersion = "0.0.0.0";
            for (int lpassby = 0; lpassby < pDeviceIP.Count; lpassby++)
            {
                string lDeviceIP = pDeviceIP[lpassby];
                if (SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).IsAbandoned)
                {
                    continue;
                }

                if (Helper.CompareVersions(lHighestVersion, SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Version) < 0)
                {
                    lHighestVersion = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Version;
                }
            }
            return lHighestVersion;
        }

        private void UpgradeFirmwareViaFile()
        {
            try
            {
                _loogingService.LogAction("UpgradeFirmwareViaFile...");
                // Both the image name and its path are needed; otherwise an error dialog is shown
                // and no worker starts.
                if (!string.IsNullOrEmpty(SafeFileName) && !string.IsNullOrEmpty(FilePath))
                {
                    string FileServerUrl = string.Empty;
                    string ftpResponse = null;

                    BackgroundWorker uploadFileWorker = new BackgroundWorker();                    
                    // The status names only the first device in DeviceIpToUpgrade. An empty list
                    // throws here, and the catch below logs it as a failed upgrade.
                    Status = Properties.Resources.msgUploadingFile + "(" + DeviceIpToUpgrade[0].ToString() + ")...";
                    ShowProcessing = true;

                    // The upload (UploadWorker) fills the FileServerUrl and ftpResponse fields that the
                    // completion (FileUploadCompleted) turns into the upgrade commands.
                    uploadFileWorker.DoWork += (o,e) =>
                    {
                        upgradeFile_DoWork(o, e);
                    };
                    uploadFileWorker.RunWorkerCompleted += (o,e) =>
                    {
                        // The completion handler gets the worker and the view model's
                        // FileServerUrl and ftpResponse fields by reference, so it works on the
                        // values the upload step left in them.
                        UploadFileWorker_RunWorkerCompleted(o, e, uploadFileWorker, ref this.FileServerUrl, ref this.ftpResponse);
                    };

                    uploadFileWorker.RunWorkerAsync();
                }
                else
                {
                    _dialogService.OpenErrorDialog(Properties.Resources.msgSelectFile);
                }
            }
            catch (Exception Ex)
            {
                ShowProcessing = false;
                _logger.Log(Properties.Resources.errMsgFirmwareUpgradationFailed + Ex.Message, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                _loogingService.LogError(Properties.Resources.errMsgFirmwareUpgradationFailed);
                _loogingService.LogAction(Properties.Resources.errMsgFirmwareUpgradationFailed);
                Fenvalor.Application.RWAdmin.Common.RWExceptionHandler.HandleException(Ex);
            }
        }

        private string Alias(string version)
        {
            // Gives three internal version strings a display label for the download status; any
            // other version is shown unchanged.
            if(version.CompareTo("4.0.4.99")==0)
            {
                return "Prep 4.3 Part 1";
            }
            else if(version.CompareTo("4.2.99.98") == 0)
            {
                return "Locked NAND";
            }
            else if(version.CompareTo("4.2.99.99")==0)
            {
                return "4.3 Part 1";
            }
            return version;
        }
    }
}

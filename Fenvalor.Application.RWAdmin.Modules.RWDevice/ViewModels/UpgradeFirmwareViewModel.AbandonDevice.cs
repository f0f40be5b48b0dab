/*
 * Part of the firmware-upgrade view model: it handles retry counting and abandonment of devices
 * that fail, turns upgrade exit statuses into readable reasons, and checks the form before the
 * upgrade command may run. Validate fills ErrorMessages for whichever upgrade source is chosen
 * (automatic version, local file or FTP), and CanExecute reads IsValid, which RaiseCommands pushes
 * to the IOK command. Background worker handlers finish the file step by starting the automatic
 * upgrade and, per device, publish a FWVersionUpdate event when the unit's reported version is
 * below the type's threshold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.Common.Events;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        #region Methods

        /// <summary>
        /// Acts only on the first entry in SelectedDevices whose IP matches; if none matches,
        /// nothing changes and false is returned, the same value as a retry, so callers see false
        /// for both.
        /// </summary>
        private bool AbandonDevice(string DeviceIP, bool pForceit = false, bool pDontDec = false)
        {
            foreach (var lDevice in SelectedDevices)
            {
                // CompareTo is a culture-aware string comparison, and zero means the two IPs are
                // equal under it.
                if (lDevice.IP.CompareTo(DeviceIP) == 0)
                {
                    _loogingService.LogAction(DeviceIP + " RETRIES = " + lDevice.Retries.ToString() +", pForceit = " + pForceit.ToString() +", UpgradeFirmwareByAUTO = " + UpgradeFirmwareByAUTO.ToString());
                    // lets give this one more tries before labeling it abandoned
                    if ((lDevice.Retries > 0) && (pForceit == false) && (UpgradeFirmwareByAUTO == true))
                    {
                        _loogingService.LogAction(DeviceIP + " RETRY");
                        // With pDontDec set, the device gets another attempt without spending a
                        // retry, so it can loop this way without ever reaching abandonment.
                        if (!pDontDec)
                        {
                            lDevice.Retries--;
                        }
                        return false;
                    }
                    else
                    {
                        _loogingService.LogAction(DeviceIP + " ABANDON!!!");
                        // Once flagged here, the device stays abandoned as far as this method is
                        // concerned; nothing in it clears the flag.
                        lDevice.IsAbandoned = true;
                        return true;
                    }
                }
            }
            return false;
        }

        private string GetResasonBasedOnExitStatus(int pExitStatus)
        {
            try
            {
                string lReason = string.Empty;
                // Statuses 10 and 20 give the same text, and both timeout constants give "Command
                // Timed Out."
                switch (pExitStatus)
                {
                    case 1: lReason = "Bad Upgrade Archive"; break;
                    case 2: lReason = "Missing Upgrade.conf"; break;
                    case 3: lReason = "Improper Upgrade.conf"; break;
                    case 4: lReason = "Image Partition Mismatch"; break;
                    case 5: lReason = "Invalid Parameters"; break;
                    case 6: lReason = "No Patch script Found"; break;
                    case 7: lReason = "Error Executing Command"; break;
                    case 8: lReason = "Error due to MD5 Checksum Mismatch"; break;
                    case 9: lReason = "Error due to lack of available space"; break;
                    case 10: lReason = "Incompatible Firmware Version"; break;
                    case 20: lReason = "Incompatible Firmware Version"; break;                    
                    case 107: lReason = "Tarball not compatible with current version"; break;
                    case 111: lReason = "Error executing patch.sh script"; break;
                    case 112: lReason = "Error in pre upgrade script"; break;
                    case 113: lReason = "Error in post upgrade script"; break;
                    case 115: lReason = "Error in upgrade script"; break;
                    case 143: lReason = "Error NAND is locked, 143 Error code encountered."; break;                    
                    case Constants.TIMEOUT_EXITSTATUS: lReason = "Command Timed Out."; break;
                    case Constants.GENERAL_EXITSTATUS: lReason = "Command Timed Out."; break;
                    // Any unlisted status falls through to a generic text, so status 42 yields
                    // "Error 42 during upgrade process."
                    default:
                        lReason = "Error " +pExitStatus.ToString()+" during upgrade process."; break;
                }
                return lReason;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                // An empty reason is returned only when something in the try block threw.
                return string.Empty;
            }


        }


        #region Action Methods

        private void Refresh()
        {
        }

        #endregion Action Methods

        #region Action Method Window Properties

        /// <summary>
        /// The OK command is enabled exactly when the view model reports itself valid; an exception
        /// disables it instead of propagating.
        /// </summary>
        private bool CanExecute()
        {
            try
            {
                return this.IsValid;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }
        private bool CanExecuteCancel()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }
        public override void Validate()
        {
            try
            {

                // Only one source branch is checked: automatic mode takes precedence, then file,
                // then FTP.
                if (UpgradeFirmwareByAUTO)
                {
                    // check target version
                    if (string.IsNullOrEmpty(this.TargetVersion))
                    {
                        this.ErrorMessages.Add(TARGETVERSION, "Please select the FW Revision to install on devices");
                    } else {
                        // The active upgrade version is refreshed before filtering, so the device
                        // check uses current data.
                        GetActiveUpgradeVersion();
                        var result = this.FilterDevicesByVersionSaveDisplay(this.DeviceIpToUpgrade, this.TargetVersion);
                        // An empty filter result means none of the chosen devices would receive
                        // the selected version, which is reported as an error on the version
                        // field.
                        if (result.Count == 0)
                        {
                            this.ErrorMessages.Add(TARGETVERSION, "This FW Version will not be applied to any selected units");
                        }
                    }
                     
                } else {                
                    // check file type
                    if (UpgradeFirmwareByFILE)
                    {
                        if (string.IsNullOrEmpty(this.FilePath))
                        {
                            this.ErrorMessages.Add(FILEPATH, "Please select firmware file to upload");
                        }
                        else
                        {
                            // GetExtension returns only the last extension and the comparison is
                            // case-sensitive, so "fw.tar.gz" passes while "fw.GZ" fails.
                            if (Path.GetExtension(this.FilePath) != ".gz")
                            {
                                this.ErrorMessages.Add(FILEPATH, string.Format(Modules.RWDevice.Properties.Resources.msgFileFormate.ToString(), ".gz"));
                            }
                            else if (!File.Exists(this.FilePath))
                            {
                                this.ErrorMessages.Add(FILEPATH, Modules.RWDevice.Properties.Resources.msgFirmwareFile);
                            }
                        }
                    }
                    else if (UpgradeFirmwareByFTP)
                    {
                        // An empty string is not null, so it lands here and fails the "gz" suffix
                        // check rather than getting the missing-address message.
                        if (this.FTPServerAddress != null)
                        {
                            if (!FTPServerAddress.EndsWith("gz", StringComparison.InvariantCultureIgnoreCase))
                            {
                                this.ErrorMessages.Add(FTPSERVERADDRESS, "Please select proper ftp path for firmware/patch file");
                            }
                        }
                        else if (!this.ErrorMessages.ContainsKey(FTPSERVERADDRESS) && string.IsNullOrEmpty(this.FTPServerAddress))
                        {
                            this.ErrorMessages.Add(FTPSERVERADDRESS, "Please enter FTP server address");
                        }
                    }
                    // The credential checks sit outside the file/FTP branches, so they apply in
                    // every non-automatic mode, including the file upload.
                    if (string.IsNullOrWhiteSpace(this.FTPUserName))
                    {
                        this.ErrorMessages.Add(FTPUSERNAME, "Please enter FTP user name");
                    }
                    if (string.IsNullOrWhiteSpace(this.FTPPassword))
                    {
                        this.ErrorMessages.Add(FTPPASSWORD, "Please enter FTP password");
                    }
                
                 }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        protected override void RegisterPropertyMap()
        {
        }

        protected override void RaiseCommands()
        {
            try
            {
                // Makes the bound OK command query CanExecute again so its enabled state follows
                // the latest validation.
                this.IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        #endregion Action Method Window Properties

        #endregion Methods

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion


        #region Background Workers

        static Semaphore _DisplayLock = new Semaphore(1, 1);
        static Semaphore _CountLock = new Semaphore(1, 1);

        // Worker to upload file 
        static private void UploadFile(object o, DoWorkEventArgs e)
        {
            // nothing to do
        }
        
        private void UploadFile_RunWorkerCompleted(object o, RunWorkerCompletedEventArgs e)
        {
            // The upload worker itself does nothing, so its completion is just the point where the
            // automatic upgrade is started.
            SpinOffAutoUpgrade();            
        }


        #endregion

        #region Update Version


        /// <summary>
        /// Runs on a background worker thread and reads _eventAggregator, which must be static to
        /// be reachable from this static method.
        /// </summary>
        static private void UpdateDeviceVersion(object o, DoWorkEventArgs e1)
        {
            var lDevice = (RWUnit)e1.Argument;

            // RW10 units from 3.5.2 and RW20 units from 4.1.0, as ranked by
            // Helper.CompareVersions, skip the publish; every other unit type or lower version
            // falls to the else branch.
            if (((lDevice.Type == Fenvalor.Application.RWAdmin.Common.Enum.UnitType.RW10) && (Helper.CompareVersions(lDevice.Version, "3.5.2") >= 0)) ||
                ((lDevice.Type == Fenvalor.Application.RWAdmin.Common.Enum.UnitType.RW20) && (Helper.CompareVersions(lDevice.Version, "4.1.0") >= 0)))
            {

                 //do nothing, full version is already available
            }
            else
            {
                Dictionary<string, string> lDevicePayload = new Dictionary<string, string>();
                // The payload pairs the device IP with its current version string under the shared
                // constant keys read by FWVersionUpdate subscribers.
                lDevicePayload.Add(Fenvalor.Application.RWAdmin.Common.Constants.IP, lDevice.IP);
                lDevicePayload.Add(Fenvalor.Application.RWAdmin.Common.Constants.PWD, lDevice.Version);
                _eventAggregator.GetEvent<FWVersionUpdate>().Publish(lDevicePayload);
            }

            // Passing the argument through as Result lets the completion handler cast it back to
            // RWUnit.
            e1.Result = e1.Argument;
        }

        /// <summary>
        /// Log that the version worker for the device is complete
        /// </summary>
        private void OnVersionComplete(object o, RunWorkerCompletedEventArgs e1)
        {
            // If DoWork threw, reading Result raises the worker's exception here instead of
            // returning the device.
            var lDevice = (RWUnit)e1.Result;
            _loogingService.LogAction(lDevice.IP + " : Version/Name/Status Info Complete");
        }


        #endregion
    }
}

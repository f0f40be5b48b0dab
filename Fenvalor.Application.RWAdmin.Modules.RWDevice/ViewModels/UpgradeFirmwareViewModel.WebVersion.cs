/*
 * Reads a RoomWizard device's firmware version by fetching its About.action page over HTTP,
 * falling back to HTTPS. It also reads the device's patch level through GetDevicePatch and
 * publishes both through the Prism event aggregator as dictionaries keyed by Constants.IP and
 * Constants.PWD. The completion handler for per-device upgrade workers counts down a shared device
 * total under _CountLock, sets the device's root password back to its stored original, and
 * rewrites the device's row in FirmwareUpgradationStatusOfDevices under _DisplayLock. When the
 * last device of a round finishes, it calls StartNextUpgradeIteration, which either starts another
 * automatic upgrade round or reports success.
 */
namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Text;
    using System.Windows;
    using Microsoft.Practices.Prism.Events;
    using Fenvalor.Application.RWAdmin.Common;
    using Fenvalor.Application.RWAdmin.Common.Enum;
    using Fenvalor.Application.RWAdmin.Common.Events;
    using Fenvalor.Application.RWAdmin.Common.Services;
    using Fenvalor.Application.RWAdmin.Services;

    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Returns "" when the HTTP and HTTPS requests both fail or the response stream can't be
        /// opened, "Unknown" when the page lacks the expected markers, and otherwise the parsed
        /// dotted version; lShellAccess is only handed to GetDevicePatch.
        /// </summary>
        public string GetAndSetDeviceVersionAndPatchWEB(string DeviceIP, ShellAccess lShellAccess)
        {
            // Stays empty on every early return, so callers can tell "no answer" apart from
            // "Unknown".
            string version = "";
            string _requestString = "http://" + DeviceIP + "/About.action";
            Stream lResponseStream;
            HttpWebResponse lHttpWebResponse = null;
            StringBuilder lPageText = new StringBuilder();
            byte[] _buffer = new byte[8192];
            HttpWebRequest httpWebRequest;
            Exception lError;
            try
            {
                _loogingService.LogAction(DeviceIP + _requestString);
                httpWebRequest = WebRequest.Create(_requestString) as HttpWebRequest;
                lHttpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch (Exception exp)
            {
                lError = exp;
                _loogingService.LogAction(DeviceIP + lError.ToString());
                lHttpWebResponse = null;
            }

            // A null response means the plain HTTP attempt threw; the same page is then tried once
            // over HTTPS, and a second failure ends the method with the empty version.
            if (lHttpWebResponse == null)
            {
                try
                {
                    _requestString = "https://" + DeviceIP + "/About.action";
                    _loogingService.LogAction(DeviceIP + _requestString);
                    httpWebRequest = WebRequest.Create(_requestString) as HttpWebRequest;
                    lHttpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                }
                catch (Exception exp)
                {
                    lError = exp;
                    _loogingService.LogAction(DeviceIP + lError.ToString());
                    return version;
                }
            }

            try
            {
                // If the stream can't be obtained, the response is closed before returning so the
                // connection is not left open.
                lResponseStream = lHttpWebResponse.GetResponseStream();
            }
            catch (Exception exp)
            {
                lError = exp;
                _loogingService.LogAction(DeviceIP + lError.ToString());
                lHttpWebResponse.Close();
                return version;
            }

            string tempString = null;
            int count = 0;
            // Reads 8192-byte chunks until Read returns 0; ASCII is one byte per character, so a
            // chunk boundary never splits a character of the digit-and-dot version text.
            do
            {
                count = lResponseStream.Read(_buffer, 0, _buffer.Length);
                if (count != 0)
                {
                    tempString = Encoding.ASCII.GetString(_buffer, 0, count);
                    lPageText.Append(tempString);
                }
            }
            while (count > 0);

            lResponseStream.Close();
            lHttpWebResponse.Close();

            int index;
            // Both markers must appear, so a page from some other web server yields "Unknown"
            // instead of a version.
            if (lPageText.ToString().Contains("RoomWizard") && lPageText.ToString().Contains("Firmware version:"))
            {
                index = lPageText.ToString().IndexOf("Firmware version:");
                while (!(('0' <= lPageText[index] && lPageText[index] <= '9')))
                {
                    index++;
                }

                while (('0' <= lPageText[index] && lPageText[index] <= '9') || lPageText[index] == '.')
                {
                    version = version + lPageText[index++];
                }

                if (version.Length != 0)
                {
                    // The version text goes under the Constants.PWD key next to the IP, the same
                    // dictionary shape used for the patch below.
                    Dictionary<string, string> lDeviceFWVersionDictionary = new Dictionary<string, string>();
                    lDeviceFWVersionDictionary.Add(Constants.IP, DeviceIP);
                    lDeviceFWVersionDictionary.Add(Constants.PWD, version);
                    _eventAggregator.GetEvent<FWVersionUpdate>().Publish(lDeviceFWVersionDictionary);
                }
            }
            else
            {
                version = "Unknown";
            }

            // The patch is queried whether or not a version was found, and its text is read
            // through .Result.
            string s = GetDevicePatch(lShellAccess).Result;
            string prevString = s;

            try
            {
                // Keeps the last line that ends in a newline, e.g. "P1\nP2\n" leaves prevString =
                // "P2"; the scan also stops when s starts with a newline, so "P1\n\nP2\n" leaves
                // "P1", and text with no newline is kept whole.
                index = s.IndexOf('\n');
                while (index > 0)
                {
                    prevString = s.Substring(0, index);
                    if (index <= s.Length - 1)
                    {
                        s = s.Substring(index + 1);
                    }

                    index = s.IndexOf('\n');
                }

                if (prevString.Length != 0)
                {
                    int tag;
                    // Drops the text from '#' onward only when '#' is not the first character;
                    // e.g. "P2 #note" becomes "P2 " with its trailing space.
                    tag = prevString.IndexOf('#');
                    if (tag > 0)
                    {
                        prevString = prevString.Substring(0, tag);
                    }
                }
            }
            catch
            {
                // Any exception, including one from a null result of GetDevicePatch, clears the
                // patch so nothing is published.
                prevString = "";
            }

            // Only a non-empty patch is sent through FWPatchUpdate.
            if (prevString.Length != 0)
            {
                Dictionary<string, string> lDevicePatchDictionary = new Dictionary<string, string>();
                lDevicePatchDictionary.Add(Constants.IP, DeviceIP);
                lDevicePatchDictionary.Add(Constants.PWD, prevString);
                _eventAggregator.GetEvent<FWPatchUpdate>().Publish(lDevicePatchDictionary);
            }

            _loogingService.LogAction(DeviceIP + ": leaving GetDeviceVersion, version reports as: " + version);
            return version;
        }

        /// <summary>
        /// Called once all devices of a round have completed. In auto mode, another round starts
        /// through SpinOffAutoUpgrade while the lowest device version differs from TargetVersion,
        /// or, with downgrade enabled, while the highest differs. Otherwise the dialog reports
        /// success, stops the spinner, disables OK and relabels the button to Close.
        /// </summary>
        private void StartNextUpgradeIteration()
        {
            DeviceIpToUpgrade = DeviceIPPassedToUpgrade;

            // For Auto Firmware Upgradation...
            if (UpgradeFirmwareByAUTO && (Helper.CompareVersions(GetLowestVersion(DeviceIpToUpgrade), TargetVersion) != 0 ||
                (IsDowngradeEnabled && Helper.CompareVersions(GetHighestVersion(DeviceIpToUpgrade), TargetVersion) != 0)))
            {
                Status = Properties.Resources.msgUpgradingDevices;
                ShowProcessing = true;
                SpinOffAutoUpgrade();
            }
            else
            {
                Status = Properties.Resources.msgFirmwareUpgradationSucceed;
                ShowProcessing = false;
                IsOKButtonEnable = false;
                CloseOrCancel = Properties.Resources.lblClose;
            }
        }

        /// <summary>
        /// Even handler for RunWorkerCompleted of Backgroup worker.
        /// </summary>
        /// <param name="sender">current object</param>
        /// <param name="e">e contains the RoomWizard device details in result.</param>
        private void worker_ReadyWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            int loclDeviceCountToComplete;
            // The decrement and its copy happen together under _CountLock, so each handler gets
            // its own count and only the one whose decrement reaches zero goes on to start the
            // next iteration.
            _CountLock.WaitOne();
            DeviceCountToComplete -= 1;
            loclDeviceCountToComplete = DeviceCountToComplete;
            _CountLock.Release();
            CompletedTasks++;
            try
            {
                ThreadParameters lThreadParameters = e.Result as ThreadParameters;
                // Matches the worker's result to a selected device by IP; a missing match leaves
                // lDevice null, and the resulting exception lands in the outer catch.
                RoomWizardDeviceProperties lDevice = (RoomWizardDeviceProperties)SelectedDevices.SingleOrDefault(o => (o as RoomWizardDeviceProperties).IP == lThreadParameters.DeviceIP);
                int lIndex = 0;

                try
                {
                    // When an original root password is stored, it is set back on the device using
                    // the current password, and recorded as the device's password; failures are
                    // swallowed so the status update still runs.
                    if (lDevice.OriginalPW.Length != 0)
                    {
                        string curPassword = "";
                        _DevicePassWordService.GetDevicePasswords(lDevice.IP, ref curPassword, "Set Root Password", true, lDevice.Name);
                        ShellAccess lShellAccess = new ShellAccess(lDevice.IP, curPassword, null);
                        lShellAccess.UpdateProperty("rootloginpw", lDevice.OriginalPW);
                        _DevicePassWordService.AddDevicePasswords(lDevice.IP, lDevice.OriginalPW);
                    }
                }
                catch
                {
                }

                _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + loclDeviceCountToComplete.ToString(CultureInfo.InvariantCulture) + "): entering worker_ReadyWorkerCompleted");

                // Alive path: the device answered and is neither abandoned nor in error.
                if (lDevice.IsAlive && !lDevice.IsAbandoned && !(lDevice.IsInError))
                {
                    try
                    {
                        // _DisplayLock serialises edits to the shared status list; it is released
                        // after the try/catch, so it is freed even if the lookup throws.
                        _DisplayLock.WaitOne();
                        // Removing and reinserting at the same index keeps the row in place. The
                        // new row carries the alive status and Alias(RequiredUpgradeVersion) in
                        // auto mode or "Target Firmware Loaded" otherwise. Its last argument is
                        // true in manual mode, and in auto mode only when RequiredUpgradeVersion
                        // compares equal to TargetVersion.
                        lIndex = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(o => o.DeviceIP == lThreadParameters.DeviceIP));
                        String lDeviceName = FirmwareUpgradationStatusOfDevices[lIndex].DeviceName;
                        FirmwareUpgradationStatusOfDevices.RemoveAt(lIndex);
                        _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + loclDeviceCountToComplete.ToString(CultureInfo.InvariantCulture) + "): Mark as ALIVE at index " + lIndex.ToString(CultureInfo.InvariantCulture));
                        FirmwareUpgradationStatusOfDevices.Insert(lIndex, new DeviceFirmwareUpgradationStatus(lThreadParameters.DeviceIP, lDeviceName, Properties.Resources.DeviceStatusFoundToBeAlive, UpgradeFirmwareByAUTO ? Alias(RequiredUpgradeVersion) : "Target Firmware Loaded", string.Empty, UpgradeType.Nochange, UpgradeFirmwareByAUTO ? Helper.CompareVersions(RequiredUpgradeVersion, TargetVersion) == 0 : true));
                    }
                    catch
                    {
                    }

                    _DisplayLock.Release();
                    if (UpgradeFirmwareByAUTO)
                    {
                        // Records the version this round brought the device to, which later rounds
                        // and the worker below read.
                        lDevice.Version = RequiredUpgradeVersion;
                    }

                    // A follow-up worker runs only in manual mode or once auto mode has reached
                    // TargetVersion.
                    if (!UpgradeFirmwareByAUTO || RequiredUpgradeVersion == TargetVersion)
                    {
                        _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + DeviceCountToUpgrade.ToString(CultureInfo.InvariantCulture) + "): Spawn Worker to get actual Status info");

                        BackgroundWorker _getVerWorker = new BackgroundWorker();

                        _getVerWorker.DoWork += new DoWorkEventHandler(
                            (o, e1) =>
                            {
                                RoomWizardDeviceProperties lDevice1 = (RoomWizardDeviceProperties)e1.Argument;

                                // RW10 units at 3.5.2 or later and RW20 units at 4.1.0 or later
                                // publish nothing here; e.g. an RW20 at "4.0.9" gets its stored
                                // version published through FWVersionUpdate.
                                if ((lDevice1.Type == UnitType.RW10 && Helper.CompareVersions(lDevice1.Version, "3.5.2") >= 0) ||
                                    (lDevice1.Type == UnitType.RW20 && Helper.CompareVersions(lDevice1.Version, "4.1.0") >= 0))
                                {
                                }
                                else
                                {
                                    Dictionary<string, string> lDeviceFWVersionDictionary = new Dictionary<string, string>();
                                    lDeviceFWVersionDictionary.Add(Constants.IP, lDevice1.IP);
                                    lDeviceFWVersionDictionary.Add(Constants.PWD, lDevice1.Version);
                                    _eventAggregator.GetEvent<FWVersionUpdate>().Publish(lDeviceFWVersionDictionary);
                                }

                                // Passes the device on so the completion handler can log its IP.
                                e1.Result = e1.Argument;
                            }
                        );

                        _getVerWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                            (o, e1) =>
                            {
                                RoomWizardDeviceProperties e1Unit = (RoomWizardDeviceProperties)e1.Result;
                                _loogingService.LogAction(e1Unit.IP + " : Version/Name/Status Info Complete");
                            }
                        );

                        _getVerWorker.RunWorkerAsync(lDevice);
                    }
                }
                else
                {
                    if (!lDevice.IsAlive || !lDevice.IsInError || lDevice.IsAbandoned)
                    {
                        try
                        {
                            // Rows of devices that could not take the upgrade are moved to the end
                            // of the list with an Abandoned status, and their last message is
                            // kept.
                            _DisplayLock.WaitOne();

                            lIndex = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(o => o.DeviceIP == lThreadParameters.DeviceIP));
                            String lCurrentMessage = FirmwareUpgradationStatusOfDevices[lIndex].Message;
                            String lDeviceName = FirmwareUpgradationStatusOfDevices[lIndex].DeviceName;
                            FirmwareUpgradationStatusOfDevices.RemoveAt(lIndex);

                            // Add the device to end of the list as the device is not able to accept Firmware upgradation request (that means device has problem like it is down, not got initiated etc...
                            FirmwareUpgradationStatusOfDevices.Insert(FirmwareUpgradationStatusOfDevices.Count, new DeviceFirmwareUpgradationStatus(lThreadParameters.DeviceIP, lDeviceName, Properties.Resources.Abandoned, lCurrentMessage, "", UpgradeType.Default, true));
                            _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + DeviceCountToUpgrade.ToString(CultureInfo.InvariantCulture) + "): Mark as ABANDONED at index " + lIndex.ToString(CultureInfo.InvariantCulture));
                            // Marks the device abandoned after its row has been moved.
                            AbandonDevice(lThreadParameters.DeviceIP, true, false);
                        }
                        catch
                        {
                        }

                        _DisplayLock.Release();
                    }
                }

                // While other devices are still running, this handler stops here; only the last
                // one to finish hides the progress bar.
                if (loclDeviceCountToComplete > 0)
                {
                    _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + loclDeviceCountToComplete.ToString(CultureInfo.InvariantCulture) + "): More Units to Process");
                    return;
                }

                _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + loclDeviceCountToComplete.ToString(CultureInfo.InvariantCulture) + "): All Units Indicate Processed, Fall Through to Next Upgrade Iteration");
                ProgressVisibility = Visibility.Hidden;
                MaxProgressDuration = 0;
            }
            catch (Exception exp)
            {
                RWExceptionHandler.HandleException(exp);
                _logger.Log("Exception occurred :" + exp.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                _loogingService.LogAction("(" + loclDeviceCountToComplete.ToString(CultureInfo.InvariantCulture) + "): Exception occurred :" + exp.ToString());
            }

            // Checked after the try/catch, so an exception while handling the last device still
            // starts the next iteration.
            if (loclDeviceCountToComplete == 0)
            {
                _loogingService.LogAction("(" + loclDeviceCountToComplete.ToString(CultureInfo.InvariantCulture) + "): Starting next iteration...");
                StartNextUpgradeIteration();
            }
        }  // void worker_ReadyWorkerCompleted().
    }  // End class UpgradeFirmwareViewModel.
}

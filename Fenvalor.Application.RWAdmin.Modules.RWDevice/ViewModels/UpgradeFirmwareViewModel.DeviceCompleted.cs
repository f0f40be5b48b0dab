/*
 * Handles the end of one device's firmware upgrade worker. It lowers the shared count of devices
 * still to upgrade, and when one device remains and several IPs are queued, it starts the root
 * device's upgrade; that worker reports back to this same handler. It then reads the SSH response
 * carried in the worker's ThreadParameters result. By its OperationStatus and exit status, it
 * rebuilds that device's row in FirmwareUpgradationStatusOfDevices, sets flags on the matching
 * RWUnit and, in most paths, starts one follow-up BackgroundWorker (wait for reboot, clean disk or
 * abort) wired to worker_ReadyWorkerCompleted. The count is changed only under _CountLock and each
 * row replacement under _DisplayLock. The completion that brings the count to zero switches the
 * view's Status to the looking-for-life message.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Events;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;

using System.Net.NetworkInformation;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System.Windows.Controls;
using Microsoft.Win32;
using Unity;
using Fenvalor.Application.RWAdmin.Common.Services;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// This method it called when an individual device finishes (on its own thread) the Firmware Upgradation process.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The decrement and the copy into CountLocal happen under one hold of _CountLock.
            // Every later test in this call (== 1 for the root start, == 0 for the final status)
            // therefore uses the count as it stood right after this device's own decrement, not a
            // value changed by another completion in between.
            _CountLock.WaitOne();
            DeviceCountToUpgrade--;
            int CountLocal = DeviceCountToUpgrade;
            _CountLock.Release();

            // Taken once at entry and written into every log line of this call, so entries from
            // one completion can be grouped even when lines from several devices interleave in the
            // log.
            long lNow = DateTime.Now.Ticks;

            //Below code requires to be executed only when there is a device at root hub and firmware upgradation thread
            //is Completed (also excluding ready wait thread). After this completion device status should be moved to ready for operation.         
            CompletedTasks++;     

            // CompletedTasks is raised before this try, so it counts this completion even if
            // everything below throws. The outer catch at the end only reports the exception and
            // starts no follow-up worker for the device.
            try
            {
                // If e.Result is not a ThreadParameters, the as cast gives null and the first use
                // of lThreadParameters throws into the outer catch, leaving the device with no
                // follow-up worker.
                ThreadParameters lThreadParameters = e.Result as ThreadParameters;

                // Get the corresponding RW Device (the first and only one) so we can set the various 'flag(s)'
                RWUnit thisDevice = SelectedDevices.SingleOrDefault(x => x.IP == lThreadParameters.DeviceIP);
                // thisDevice comes from SingleOrDefault, which throws into the outer catch if two
                // selected units share the IP and gives null if none has it. The Success, 111,
                // 134/9 and 143 paths test for null; the other paths dereference it inside a try.
                // index is reused by each switch case for the row it rewrites.
                int index = 0;

                _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + CountLocal.ToString() + "): (" + lNow.ToString() + "): entering worker_RunWorkerCompleted");

                // Worked example: if DeviceCountToUpgrade stood at 2 when this device finished,
                // CountLocal is 1, and with more than one IP in DeviceIpToUpgrade the root
                // device's worker is started here. When that worker finishes it re-enters this
                // handler and takes the count to 0. With a single queued IP this block never runs.
                if ((CountLocal == 1) && (DeviceIpToUpgrade.Count > 1))
                {
                    // Only FILE and AUTO mode start the root upgrade from here; in any other mode
                    // the count still drops but this handler launches no root worker.
                    if ((UpgradeFirmwareByFILE == true) || (UpgradeFirmwareByAUTO == true))
                    {
                        //
                        // Actively indicate root device as being beyond queueing state (transitioned to processing)
                        //
                        int lIndex = -1;

                        // Filled only in AUTO mode; in FILE mode the root's row is rebuilt without
                        // version text.
                        string lVersionInfo = string.Empty;

                        try
                        {
                            // The lookup and row replacement run under _DisplayLock. The Release
                            // sits after the swallowed catch, so it is reached even when the
                            // lookup or replacement throws, and the row then simply stays as it
                            // was.
                            _DisplayLock.WaitOne();

                            // When no row has the root's IP, SingleOrDefault gives null and
                            // IndexOf finds no match, leaving -1 for the test below; more than one
                            // matching row makes SingleOrDefault throw into the empty catch.
                            lIndex = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lRootDeviceThreadParameters.DeviceIP));


                            // Example: with the root at current version A, RequiredUpgradeVersion
                            // B and TargetVersion C, the text reads Alias(A) --> Alias(B) --> C;
                            // when B and C compare equal, the middle step is dropped, giving
                            // Alias(A) --> C. TargetVersion itself is not passed through Alias,
                            // and a root missing from SelectedDevices throws into the empty catch,
                            // leaving the row untouched.
                            if (UpgradeFirmwareByAUTO == true)
                            {
                                //
                                // Compile version information of upgrade path
                                //  e.g. <Current Version> --> <intermediate version (if applicable)> --> <Final version for Upgrade>
                                //
                                lVersionInfo = Alias(SelectedDevices.SingleOrDefault(x => x.IP == lRootDeviceThreadParameters.DeviceIP).Version);
                                lVersionInfo += " --> ";

                                if (Helper.CompareVersions(RequiredUpgradeVersion, TargetVersion) != 0)
                                {
                                    lVersionInfo += Alias(RequiredUpgradeVersion) + " --> ";
                                }

                                lVersionInfo += TargetVersion;
                            }

                            // Found it?  Remove so we can replace with 'modified (status) ' instance...
                            if (lIndex >= 0)
                            {
                                // The row is rebuilt rather than edited: the old DeviceName is
                                // kept and the new status object is inserted at the same index, so
                                // the root keeps its place in the list while it shows as in
                                // progress.
                                string lDeviceName = FirmwareUpgradationStatusOfDevices[lIndex].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(lIndex);
                                FirmwareUpgradationStatusOfDevices.Insert(lIndex, new DeviceFirmwareUpgradationStatus(lRootDeviceThreadParameters.DeviceIP, lDeviceName, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.DeviceStatusInProgress, lVersionInfo, "", UpgradeType.Default, true));
                            }
                        }
                        catch { }
                        _DisplayLock.Release();


                        //
                        // Start a new thread to perform the upgradation of the root device
                        //
                        try
                        {
                            // The root worker is wired to this same handler, not to
                            // worker_ReadyWorkerCompleted, so its result goes through the full
                            // status switch below and lowers DeviceCountToUpgrade once more.
                            _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + CountLocal.ToString() + "): (" + lNow.ToString() + "): " + "Spawn worker to Upgrade " + lRootDeviceThreadParameters.DeviceIP);
                            BackgroundWorker aWorker = new BackgroundWorker();
                            aWorker.DoWork += new DoWorkEventHandler(UpgradeDevices);
                            aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                            aWorker.RunWorkerAsync(lRootDeviceThreadParameters);
                        }
                        catch (Exception ex)
                        {
                            // If wiring or starting the root worker throws, an AbortDevice worker
                            // is started with the finishing device's lThreadParameters, not the
                            // root's parameters, and the exception message is logged.
                            BackgroundWorker aWorker = new BackgroundWorker();
                            aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                            aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);
                            aWorker.RunWorkerAsync(lThreadParameters);
                            _loogingService.LogAction("!!! Catch1 !!! " + ex.Message);
                        }
                    }
                }

                try
                {
                    // Every branch below is driven by this response. If it is null, the next line
                    // throws into the catch at the end of this try, which starts AbortDevice for
                    // the device.
                    Response lCommandResponse = lThreadParameters.SSHCommandResponse;

                    _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + CountLocal.ToString() + "): (" + lNow.ToString() + "): " + "Operation Status = " + lCommandResponse.OperationStatus.ToString());

                    // Four statuses are handled. Any other OperationStatus starts no follow-up
                    // worker from this switch and goes straight to the zero-count check after it.
                    switch (lCommandResponse.OperationStatus)
                    {
                        case Fenvalor.Application.RWAdmin.Common.Enum.Status.ConnectionFailed:
                            // The device name is read with FirstOrDefault(...).Name. If the IP is
                            // not in SelectedDevices this throws, and control jumps to the catch
                            // at the end of this try, which starts AbortDevice; the same holds for
                            // the name lookups in the other cases.
                            _loogingService.LogAction(string.Format(Resources.errMsgFirmwareColuldNotConnectToClient, lThreadParameters.DeviceIP + Helper.GetName(lThreadParameters.DeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lThreadParameters.DeviceIP).Name.ToString())));
                            _loogingService.LogError(string.Format(Resources.errMsgFirmwareColuldNotConnectToClient, lThreadParameters.DeviceIP + Helper.GetName(lThreadParameters.DeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lThreadParameters.DeviceIP).Name.ToString())));

                            _logger.Log(string.Format(Resources.errMsgDetailFirmwareFailedCouldNotConnectClient, lThreadParameters.DeviceIP,
                                                  lThreadParameters.Command,
                                                  lThreadParameters.RootDeviceCommand,
                                                  lThreadParameters.SSHCommandResponse.ErrorInfo, lThreadParameters.SSHCommandResponse.ErrorMessage, Convert.ToString(lThreadParameters.SSHCommandResponse.ExitStatus)), Category.Exception, Priority.High);

                            // Unlike the other cases, this lookup and the DeviceName read are not
                            // inside an empty catch. A missing row (index -1) throws into the
                            // catch at the end of this try, which starts AbortDevice instead of
                            // running the steps below.
                            index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.DeviceIP));

                            string lDeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;

                            try
                            {
                                _DisplayLock.WaitOne();

                                FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(lThreadParameters.DeviceIP, lDeviceName, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.Retrying, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgCouldNotAuthenticate, "", UpgradeType.Default, true));
                            }
                            catch
                            {
                            }
                            _DisplayLock.Release();

                            try
                            {
                                // AbandonDevice's boolean result decides whether the stored
                                // password for this IP is removed. A null thisDevice throws before
                                // either call, and the empty catch skips both, but the abort
                                // worker below still starts.
                                thisDevice.IsInError = true;
                                if (this.AbandonDevice(lThreadParameters.DeviceIP, false, false) == true)
                                {
                                    _DevicePassWordService.RemoveDevicePassword(lThreadParameters.DeviceIP);
                                }
                            }
                            catch { }

                            {
                                // Started whatever AbandonDevice returned, so on this path a
                                // connection failure ends in AbortDevice, whose completion goes to
                                // worker_ReadyWorkerCompleted rather than back here.
                                BackgroundWorker aWorker = new BackgroundWorker();
                                aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);
                                aWorker.RunWorkerAsync(lThreadParameters);
                            }
                            break;

                        case Fenvalor.Application.RWAdmin.Common.Enum.Status.Success:

                            _loogingService.LogAction(string.Format(Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.msgUpgradedFirmwareOfDevice, lThreadParameters.DeviceIP + Helper.GetName(lThreadParameters.DeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lThreadParameters.DeviceIP).Name.ToString())));
                            _logger.Log(string.Format(Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.msgUpgradedDeviceFirmware,
                                                       lThreadParameters.DeviceIP,
                                                       lThreadParameters.Command,
                                                       lThreadParameters.RootDeviceCommand,
                                                       lThreadParameters.SSHCommandResponse.ErrorInfo,
                                                       lThreadParameters.SSHCommandResponse.ErrorMessage,
                                                       Convert.ToString(lThreadParameters.SSHCommandResponse.ExitStatus)), Category.Info, Priority.None);

                            try
                            {
                                _DisplayLock.WaitOne();

                                index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.DeviceIP));

                                string aDeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(index);

                                string aVerInfo = Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.DeviceStatusUpgradedSuccessfully;
                                // In AUTO mode, when ActiveUpgradeVersion differs from
                                // TargetVersion, the row reads the upgraded-to text followed by
                                // Alias(RequiredUpgradeVersion). When the two compare equal, or
                                // outside AUTO mode, it reads upgraded successfully.
                                if ((UpgradeFirmwareByAUTO == true) && (Helper.CompareVersions(ActiveUpgradeVersion, TargetVersion) != 0))
                                {
                                    aVerInfo = Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.DeviceStatusUpgradedTo + Alias(RequiredUpgradeVersion);
                                }
                                // The status becomes Rebooting because this path goes on to start
                                // WaitForDeviceToBeAlive below when a reboot is expected.
                                FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(lThreadParameters.DeviceIP, aDeviceName, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.Rebooting, aVerInfo, "", UpgradeType.Default, true));
                            }
                            catch
                            {
                            }
                            _DisplayLock.Release();

                            try
                            {
                                // Mark the device as no longer being alive...
                                if (thisDevice != null)
                                {
                                    // The three flags are cleared together, so the unit enters the
                                    // reboot wait as not alive, not waiting for ready and not in
                                    // error. If thisDevice is null, this whole block is skipped
                                    // and no follow-up worker is started for the device.
                                    thisDevice.IsAlive = false;
                                    thisDevice.IsWaitingForReady = false;
                                    thisDevice.IsInError = false;

                                    //
                                    // Reboot once for every upgrade (1 or 2) we will perform
                                    //
                                    // Auto mode: the first reboot will take us to a 'new master/revision', we may or may not reboot for the second upgrade of this firmware round
                                    //
                                    if ((UpgradeFirmwareByAUTO == true) && (RequiredUpgradeVersion != null))
                                    {
                                        // In AUTO mode with RequiredUpgradeVersion set, the
                                        // matching MasterRevisionList entry's Reboots value is
                                        // used, so an entry with 2 gives 2 and one with 0 gives 0.
                                        // Any other mode uses 1. If the lookup throws, the catch
                                        // below starts AbortDevice.
                                        thisDevice.NumberOfRebootsRemaining = MasterRevisionList.SingleOrDefault(x => x.Version == RequiredUpgradeVersion).Reboots;
                                        }
                                    else
                                    {
                                        thisDevice.NumberOfRebootsRemaining = 1;
                                    }

                                    // Only a positive reboot count leads to
                                    // WaitForDeviceToBeAlive, with RebootStartTime stamped now and
                                    // Retries reset to 3 first. Zero or a negative value takes the
                                    // else branch, which logs and starts AbortDevice instead.
                                    if (thisDevice.NumberOfRebootsRemaining > 0)
                                    {
                                        thisDevice.RebootStartTime = DateTime.Now;
                                        thisDevice.Retries = 3;

                                        _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + CountLocal.ToString() + "): (" + lNow.ToString() + "): " + "Spawn WaitForDeviceToBeAlive");
                                        BackgroundWorker aWorker = new BackgroundWorker();
                                        aWorker.DoWork += new DoWorkEventHandler(WaitForDeviceToBeAlive);
                                        aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);
                                        aWorker.RunWorkerAsync(lThreadParameters);
                                    }
                                    else
                                    {
                                        _loogingService.LogAction("!!! Error !!! " + lThreadParameters.DeviceIP + "(" + CountLocal.ToString() + "): " + "null Unit (Just Decrement Completion Count)");

                                        BackgroundWorker aWorker = new BackgroundWorker();
                                        aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                        aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);
                                        aWorker.RunWorkerAsync(lThreadParameters);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception in the flag or reboot setup, such as from the
                                // MasterRevisionList lookup, still gives the device an AbortDevice
                                // worker.
                                BackgroundWorker aWorker = new BackgroundWorker();
                                aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);
                                aWorker.RunWorkerAsync(lThreadParameters);
                                _loogingService.LogAction("!!! Catch2 !!! " + ex.Message);
                            }
                            break;

                        case Fenvalor.Application.RWAdmin.Common.Enum.Status.Failure:
                            // lReason is computed once from the exit status and reused in the
                            // error log and in the Retrying, Ignoring, insufficient-space and
                            // Unlocking rows below.
                            string lReason = GetResasonBasedOnExitStatus(lCommandResponse.ExitStatus);

                            _loogingService.LogAction(string.Format(Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgFirmwareCommandError, lThreadParameters.DeviceIP + Helper.GetName(lThreadParameters.DeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lThreadParameters.DeviceIP).Name.ToString())));
                            _loogingService.LogError(lReason + string.Format(Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgFirmwareCommandError, lThreadParameters.DeviceIP + Helper.GetName(lThreadParameters.DeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lThreadParameters.DeviceIP).Name.ToString())));

                            _logger.Log(string.Format(Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgFirmwareUpgradationFailedCommandError,
                                                    lThreadParameters.DeviceIP,
                                                    lThreadParameters.Command,
                                                    lThreadParameters.RootDeviceCommand,
                                                    lThreadParameters.SSHCommandResponse.ErrorInfo,
                                                    lThreadParameters.SSHCommandResponse.ErrorMessage,
                                                    Convert.ToString(lThreadParameters.SSHCommandResponse.ExitStatus)), Category.Exception, Priority.High);

                            try
                            {
                                _DisplayLock.WaitOne();

                                index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.DeviceIP));

                                string aDeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                // Every failure first shows Retrying; the exit-status branches
                                // below may overwrite this row again with Ignoring, the
                                // insufficient-space text or Unlocking.
                                FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(lThreadParameters.DeviceIP, aDeviceName, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.Retrying, "Executing command on device failed.For details check logs.", lReason, UpgradeType.Default, true));
                            }
                            catch
                            {
                            }
                            _DisplayLock.Release();


                            _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + CountLocal.ToString() + "): (" + lNow.ToString() + "): " + "Error status code = " + lCommandResponse.ExitStatus.ToString());
                            // IsInError is set for every failure before the exit-status branches;
                            // the 111 branch clears it again. A null thisDevice throws here into
                            // the catch at the end of this try, which starts AbortDevice.
                            thisDevice.IsInError = true;

                            //Command execute failed with device
                            if (lCommandResponse.ExitStatus == 111)
                            {
                                //
                                // Mark this hub as ignored, overwriting the firmware upgradation's initial 'in processing marker'
                                //
                                try
                                {
                                    // Exit status 111 gets its own follow-up here. The final else
                                    // below excludes 111, so such a device is never also sent down
                                    // the abandon path.
                                    _DisplayLock.WaitOne();

                                    index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.DeviceIP));

                                    string aDeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                    FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                    FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(lThreadParameters.DeviceIP, aDeviceName, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.Ignoring, "Executing command on device failed.For details check logs.", lReason, UpgradeType.Default, true));
                                }
                                catch
                                {
                                }
                                _DisplayLock.Release();


                                try
                                {
                                    if (thisDevice != null)
                                    {

                                        //  Mark the device as no longer being alive...
                                        thisDevice.IsAlive = false;
                                        // IsInError, set just above for every failure, is cleared
                                        // here, so a 111 device goes into the reboot wait with the
                                        // same flags as a successful upgrade.
                                        thisDevice.IsWaitingForReady = false;
                                        thisDevice.IsInError = false;

                                        //
                                        // Reboot once for every upgrade (1 or 2) we will perform
                                        //
                                        // Auto mode: the first reboot will take us to a 'new master/revision', we may or may not reboot for the second upgrade of this firmware round
                                        //
                                        if ((UpgradeFirmwareByAUTO == true) && (RequiredUpgradeVersion != null))
                                        {
                                            // Same reboot-count rule as in the Success case: the
                                            // MasterRevisionList entry's Reboots in AUTO mode with
                                            // RequiredUpgradeVersion set, otherwise 1.
                                            thisDevice.NumberOfRebootsRemaining = MasterRevisionList.SingleOrDefault(x => x.Version == RequiredUpgradeVersion).Reboots;
                                        }
                                        else
                                        {
                                            thisDevice.NumberOfRebootsRemaining = 1;
                                        }

                                        // Example: an entry with Reboots 0 marks the unit alive
                                        // again and aborts it without waiting. Any other value,
                                        // say 2, is overwritten with 1 below, so this path waits
                                        // for a single reboot.
                                        if (thisDevice.NumberOfRebootsRemaining == 0)
                                        {
                                            thisDevice.IsAlive = true;
                                            BackgroundWorker aWorker = new BackgroundWorker();
                                            aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                            aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);

                                            aWorker.RunWorkerAsync(lThreadParameters);
                                        }
                                        else
                                        {
                                            thisDevice.NumberOfRebootsRemaining = 1;

                                            thisDevice.RebootStartTime = DateTime.Now;

                                            thisDevice.Retries = 3;

                                            _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + CountLocal.ToString() + "): (" + lNow.ToString() + "): " + "Spawn WaitForDeviceToBeAlive");
                                            BackgroundWorker aWorker = new BackgroundWorker();
                                            aWorker.DoWork += new DoWorkEventHandler(WaitForDeviceToBeAlive);
                                            aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);
                                            aWorker.RunWorkerAsync(lThreadParameters);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    BackgroundWorker aWorker = new BackgroundWorker();
                                    aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                    aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);

                                    aWorker.RunWorkerAsync(lThreadParameters);
                                    _loogingService.LogAction("!!! Catch3 !!! " + ex.Message);
                                }
                            }
                            // Exit status 1 or 8 clears _Prev_FTP_Master and _Prev_FilePath, the
                            // only place this handler resets them, before the branches below
                            // decide the follow-up worker.
                            if ((lCommandResponse.ExitStatus == 1) || (lCommandResponse.ExitStatus == 8))
                            {
                                // failure code if the image on hub client lock file are on different image
                                // reset the image on hub client to unlock all device
                                _Prev_FTP_Master = "";
                                _Prev_FilePath = "";
                            }

                            // The branches form one else-if chain, so only one of disk cleanup
                            // (134 or 9), unlock (143) or abandon runs for a given exit status.
                            if (lCommandResponse.ExitStatus == 134 || (lCommandResponse.ExitStatus == 9))
                            {
                                // 134,9 -'Insufficient Storage on Device' - Need to delete file and try the upgradation again

                                try
                                {
                                    _DisplayLock.WaitOne();

                                    index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.DeviceIP));

                                    string aDeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                    FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                    FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(lThreadParameters.DeviceIP, aDeviceName, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.Retrying, "Insufficient Space on Device. Removing files to make room.", lReason, UpgradeType.Default, true));
                                }
                                catch
                                {
                                }

                                _DisplayLock.Release();

                                try
                                {
                                    // Nothing is started when thisDevice is null. Otherwise
                                    // AbandonDevice is consulted first: CleanDisk runs only when
                                    // it returns false, and AbortDevice takes its place when it
                                    // returns true.
                                    if (thisDevice != null)
                                    {
                                        thisDevice.RebootStartTime = DateTime.Now;
                                        thisDevice.IsAlive = false;

                                        _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + CountLocal.ToString() + "): (" + lNow.ToString() + "): " + "Spawn CleanDisk");

                                        BackgroundWorker aWorker = new BackgroundWorker();
                                        if (this.AbandonDevice(lThreadParameters.DeviceIP, false, false) == false)
                                        {
                                            aWorker.DoWork += new DoWorkEventHandler(CleanDisk);
                                        }
                                        else
                                        {
                                            aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                        }

                                        aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);
                                        aWorker.RunWorkerAsync(lThreadParameters);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    BackgroundWorker aWorker = new BackgroundWorker();
                                    aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                    aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);

                                    aWorker.RunWorkerAsync(lThreadParameters);
                                    _loogingService.LogAction("!!! Catch4 !!! " + ex.Message);
                                }
                            }
                            else if ((lCommandResponse.ExitStatus == 143) && (thisDevice != null) && (thisDevice.IsUnlocked == false))
                            {
                                try
                                {
                                    // Only the first 143 for a unit lands here. IsUnlocked is
                                    // false before and is set true below, so a repeat 143, or one
                                    // with a null thisDevice, falls to the final else and is
                                    // abandoned.
                                    _DisplayLock.WaitOne();

                                    index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.DeviceIP));

                                    string aDeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                    FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                    FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(lThreadParameters.DeviceIP, aDeviceName, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.Unlocking, "Executing command on device failed.For details check logs.", lReason, UpgradeType.Default, true));
                                }
                                catch
                                {
                                }

                                _DisplayLock.Release();

                                try
                                {
                                    if (thisDevice != null)
                                    {
                                        thisDevice.IsInError = true;

                                        thisDevice.Retries = 3;
                                        // The unit's recorded Version is overwritten with a fixed
                                        // value, and Retries is reset to 3, before the AbortDevice
                                        // worker is started.
                                        thisDevice.Version = "4.2.99.98";
                                        thisDevice.IsUnlocked = true;

                                        BackgroundWorker aWorker = new BackgroundWorker();
                                        aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                        aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);
                                        aWorker.RunWorkerAsync(lThreadParameters);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    BackgroundWorker aWorker = new BackgroundWorker();
                                    aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                    aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);

                                    aWorker.RunWorkerAsync(lThreadParameters);
                                    _loogingService.LogAction("!!! Catch5 !!! " + ex.Message);
                                }
                            }
                            else if (lCommandResponse.ExitStatus != 111)
                            {
                                // Every failure exit status not handled above, including 1 and 8,
                                // ends here.
                                try
                                {
                                    // The AbandonDevice result is not checked here, and unlike the
                                    // connection-failed case no stored password is removed;
                                    // AbortDevice is started even if abandoning throws.
                                    _loogingService.LogAction("Abandoned due to: Unknown (1)");
                                    this.AbandonDevice(lThreadParameters.DeviceIP, false, false);
                                }
                                catch { }

                                BackgroundWorker aWorker = new BackgroundWorker();
                                aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);

                                aWorker.RunWorkerAsync(lThreadParameters);
                            }

                            break;

                        case Fenvalor.Application.RWAdmin.Common.Enum.Status.Error:
                            _loogingService.LogAction(string.Format(Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgFirmwareUpgradationFailedApplicationError, lThreadParameters.DeviceIP + Helper.GetName(lThreadParameters.DeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lThreadParameters.DeviceIP).Name.ToString())));
                            _loogingService.LogError(string.Format(Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgFirmwareUpgradationFailedApplicationError, lThreadParameters.DeviceIP + Helper.GetName(lThreadParameters.DeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lThreadParameters.DeviceIP).Name.ToString())));

                            _logger.Log(string.Format(Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgFirmwareUpgradationFailedApplication,
                                                    lThreadParameters.DeviceIP,
                                                    lThreadParameters.Command,
                                                    lThreadParameters.RootDeviceCommand,
                                                    lThreadParameters.SSHCommandResponse.ErrorInfo,
                                                    lThreadParameters.SSHCommandResponse.ErrorMessage,
                                                    Convert.ToString(lThreadParameters.SSHCommandResponse.ExitStatus)), Category.Exception, Priority.High);

                            try
                            {
                                _DisplayLock.WaitOne();

                                index = FirmwareUpgradationStatusOfDevices.IndexOf(FirmwareUpgradationStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.DeviceIP));

                                string aDeviceName = FirmwareUpgradationStatusOfDevices[index].DeviceName;
                                FirmwareUpgradationStatusOfDevices.RemoveAt(index);
                                // The reason text is computed again from the exit status, as
                                // lReason is only assigned in the Failure case.
                                FirmwareUpgradationStatusOfDevices.Insert(index, new DeviceFirmwareUpgradationStatus(lThreadParameters.DeviceIP, aDeviceName, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.Retrying, "Application error occurred.For detail check logs.", GetResasonBasedOnExitStatus(lCommandResponse.ExitStatus), UpgradeType.Default, true));
                            }
                            catch
                            {
                            }
                            _DisplayLock.Release();

                            //Device is in error
                            try
                            {
                                // As in the connection-failed case, a null thisDevice skips
                                // AbandonDevice through the empty catch, and the AbortDevice
                                // worker below starts regardless.
                                thisDevice.IsInError = true;

                                this.AbandonDevice(lThreadParameters.DeviceIP, false, false);
                            }
                            catch { }

                            {
                                BackgroundWorker aWorker = new BackgroundWorker();
                                aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                                aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);

                                aWorker.RunWorkerAsync(lThreadParameters);
                            }
                            break;
                    }

                    // Runs after whichever case was taken. The completion that brings the count to
                    // 0, such as the root device's after it was started above, switches the view's
                    // Status to the looking-for-life message.
                    if (CountLocal == 0)
                    {
                        _loogingService.LogAction(lThreadParameters.DeviceIP + "(" + CountLocal.ToString() + "): (" + lNow.ToString() + "): " + "Last unit processed, start looking for life");
                        Status = Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.msgLookingForLife;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the logging, lookups or flag changes in the switch lands
                    // here and still gives this device an AbortDevice worker. The zero-count
                    // status update above is then skipped for this call.
                    BackgroundWorker aWorker = new BackgroundWorker();
                    aWorker.DoWork += new DoWorkEventHandler(AbortDevice);
                    aWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_ReadyWorkerCompleted);

                    aWorker.RunWorkerAsync(lThreadParameters);
                    _loogingService.LogAction("!!! Catch !!! in switch handling " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                // This outer catch only reports the exception. It starts no follow-up worker, so a
                // failure this early (a null result, duplicate IPs in SelectedDevices, a failing
                // log call at entry) leaves the device without AbortDevice.
                Fenvalor.Application.RWAdmin.Common.RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
    }
}

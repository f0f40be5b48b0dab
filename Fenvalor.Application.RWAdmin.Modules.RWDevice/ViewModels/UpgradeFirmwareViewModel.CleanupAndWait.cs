/*
 * Two background-worker DoWork handlers and two shell readers support a firmware upgrade.
 * CleanDisk runs a fixed list of shell commands on one device to rotate, delete and empty log and
 * backup files. WaitForDeviceToBeAlive pings the device until it has finished its reboots and
 * reports ready, or until a time budget runs out. Both handlers read a ThreadParameters from
 * e.Argument and return the same object as e.Result. They share state through the RWUnit in
 * SelectedDevices whose IP matches: IsAlive, IsWaitingForReady, NumberOfRebootsRemaining and
 * RebootStartTime. GetDeviceVersion and GetDevicePatch read version text over the shell, and the
 * wait handler uses them after a timeout.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Media;

using Microsoft.Practices.Prism.Events;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;

using Microsoft.Win32;

using Unity;

#endregion
namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Runs on a worker thread. Each command's ErrorMessage is only logged and never checked,
        /// so the sequence goes on after a command reports an error. Afterwards the matching device
        /// is marked alive whether or not the cleanup worked.
        /// </summary>
        private void CleanDisk(object sender, DoWorkEventArgs e)
        {
            string sCmd;
            Response oResponse;

            // If e.Argument is not a ThreadParameters, this is null. The first use below then
            // throws into the empty catch, and e.Result ends up null.
            ThreadParameters lThreadParameters = e.Argument as ThreadParameters;
            
            // Any exception ends the remaining commands at that point, and control moves on to the
            // IsAlive step below.
            try
            {
                sCmd = "";
                oResponse = new Response();
                ShellAccess oShellAccess = lThreadParameters.ShellAccess;
                // The two device-side scripts run first, then the direct rm and truncate commands,
                // in the order listed.
                sCmd = "/opt/sbin/cleanup/rotatelogfiles.sh";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                // Each log line has the form "<DeviceIP>--> <command> result: <ErrorMessage>".
                // This gives one line per command, in order.
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "/opt/sbin/cleanup/cleanupfiles.sh";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/upgrade/*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/rw20_logs*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/logs/backup/*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/logs/restore/*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/logs/cleanup*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/logs/rotatelogs*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/logs/oldlogfiles*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                // ls -t lists the newest files first, and tail -n +5 prints from the fifth line
                // on. The four newest upgrade_logs_ entries therefore survive, and xargs removes
                // the rest. With six matches, the two oldest are deleted. With four or fewer,
                // nothing is deleted.
                sCmd = "ls -t /home/root/backup/logs/upgrade_logs_* | tail -n +5 | xargs rm -rf";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                // Same keep-the-four-newest rule, applied to the upgrade .err files.
                sCmd = "ls -t /home/root/backup/logs/upgrade*.err | tail -n +5 | xargs rm -rf";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                // Same keep-the-four-newest rule, applied to the upgrade .out files.
                sCmd = "ls -t /home/root/backup/logs/upgrade*.out | tail -n +5 | xargs rm -rf";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                // truncate --size=0 empties the file in place rather than removing it, so the path
                // stays present. GNU truncate also creates the file if it is missing. The suffixed
                // copies are removed further down.
                sCmd = "truncate --size=0 /home/root/backup/freeze_log/epiphany.err";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /home/root/backup/freeze_log/epiphany.out";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /home/root/backup/freeze_log/jettystart";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/freeze_log/epiphany.err_*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/freeze_log/epiphany.out_*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/freeze_log/jettystart_*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/freeze_log/partitionmemcheck*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /home/root/backup/freeze_log/top_mem_dump.txt";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /opt/jetty/logs/enduser.log.*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /opt/jetty/logs/admin.log.*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                // The shell expands the glob, and truncate empties every matching access log while
                // leaving the files in place.
                sCmd = "truncate --size=0 /opt/jetty/logs/localhost_access_*.log";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /opt/jetty/logs/*.stderrout.log.*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "rm -rf /opt/jetty/logs/*.request.log.*";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /home/root/log/jettystart";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /home/root/log/hsqldbstart";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /home/root/log/epiphany.err";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /home/root/log/epiphany.out";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /var/volatile/log/jettystart";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /var/volatile/log/hsqldbstart";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /var/volatile/log/epiphany.err";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                sCmd = "truncate --size=0 /var/volatile/log/epiphany.out";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);

                // Only files ending in .old are removed here; the live files above were emptied,
                // not deleted.
                sCmd = "rm -rf /var/volatile/log/*.old";
                oResponse = oShellAccess.ExecuteSimple(sCmd);
                _loogingService.LogAction(lThreadParameters.DeviceIP + "--> " + sCmd + " result: " + oResponse.ErrorMessage);
            }
            catch
            {

            }
            // SingleOrDefault throws if two devices share the IP and returns null if none match.
            // Either case ends up in the empty catch, leaving IsAlive unchanged.
            try
            {
                RWUnit unit = SelectedDevices.SingleOrDefault(ee => ee.IP == lThreadParameters.DeviceIP);
                unit.IsAlive = true;
            }
            catch
            {

            }
            // Returned so the worker's completion receives the same parameters it was given.
            e.Result = lThreadParameters;
        }
        /// <summary>
        /// Loops on a worker thread: ping, update reboot counting, then recompute the elapsed time
        /// from device.RebootStartTime. It stops when IsAlive becomes true or when the elapsed
        /// minutes reach timeOut. A timeout falls back to checking the installed version or patch
        /// over the shell.
        /// </summary>
        private void WaitForDeviceToBeAlive(object sender, DoWorkEventArgs e)
        {
            RWUnit device;
            TimeSpan elapsed;
            int timeOut;
            bool abort;

            ThreadParameters lThreadParameters = e.Argument as ThreadParameters;
            try
            {
                _loogingService.LogAction("Waiting for reboot: " + lThreadParameters.DeviceIP);

                device = SelectedDevices.SingleOrDefault(ee => ee.IP == lThreadParameters.DeviceIP);
                // The budget is in minutes and is measured from device.RebootStartTime, not from
                // this call. Time spent before the call therefore counts against the 18 minutes.
                timeOut = 18;
                // Used only so the first pass pings at once; every later pass sleeps 3 s first.
                abort = true;

                do
                {
                    if (abort)
                    {
                        abort = false;
                    }
                    else
                    {
                        // One pass takes about 3 s plus up to 5 s of ping timeout, longer when the
                        // offline check below runs.
                        System.Threading.Thread.Sleep(3000);
                    }

                    Ping pingSender = new Ping();
                    PingOptions options = new PingOptions();
                    options.DontFragment = true;
                    int pingTimeout = 5000;

                    try
                    {
                        // device is null when no unit has this IP. The NullReferenceException is
                        // then caught by the catch at the end of this pass.
                        PingReply reply = pingSender.Send(device.IP, pingTimeout);
                        if (reply.Status == IPStatus.Success)
                        {
                            // A successful ping counts as a finished reboot only after the device
                            // was confirmed offline, which sets IsWaitingForReady. Example: with 2
                            // reboots remaining, it goes offline, comes back (1 remains), goes
                            // offline again and comes back (0 remain).
                            if (device.NumberOfRebootsRemaining > 0 && device.IsWaitingForReady)
                            {
                                device.NumberOfRebootsRemaining = device.NumberOfRebootsRemaining - 1;
                                device.IsWaitingForReady = false;
                                _loogingService.LogAction(device.IP + " is OnLine. Needs to reboot " + device.NumberOfRebootsRemaining + " more time(s).");

                                if (device.NumberOfRebootsRemaining > 0)
                                {
                                    elapsed = DateTime.Now.Subtract(device.RebootStartTime);
                                    // Each finished reboot that still leaves more to do extends
                                    // the budget to the elapsed minutes plus 18. Example: after 7
                                    // minutes, timeOut becomes 25, giving the next reboot a fresh
                                    // 18 minutes.
                                    timeOut = ((int)elapsed.TotalMinutes) + 18;
                                }
                            }
                            else
                            {
                                elapsed = DateTime.Now.Subtract(device.RebootStartTime);
                            }

                            // Runs on every successful ping once no reboots remain, including
                            // devices that began at 0 or below. The version is re-read on each
                            // such pass until the condition below holds.
                            if (device.NumberOfRebootsRemaining <= 0)
                            {
                                string lstrVersion = GetAndSetDeviceVersionAndPatchWEB(device.IP, lThreadParameters.ShellAccess);
                                _loogingService.LogAction("GetAndSetDeviceVersionAndPatchWEB Reported as: " + lstrVersion);
                                // In auto mode the device counts as ready only when exactly 0
                                // reboots remain; otherwise any remaining count is accepted. The
                                // returned version must also be non-empty. If it were null, Length
                                // would throw and this pass's catch would log it.
                                if ((UpgradeFirmwareByAUTO == false  || device.NumberOfRebootsRemaining == 0) && lstrVersion.Length > 0)
                                {
                                    DateTime lDateTime = DateTime.Now;

                                    if (RequiredUpgradeVersion != TargetVersion && UpgradeFirmwareByAUTO)
                                    {
                                        _loogingService.LogAction(device.IP + " is Alive. Delay to allow time for unit to be ready.");
                                        int lnOfSecondsForDelay = (Helper.CompareVersions(TargetVersion, "4.7.0.0") > 0 ? 4 * 60 : 2 * 60);
                                        TimeSpan span;
                                        do
                                        {
                                            System.Threading.Thread.Sleep(5000);
                                            span = DateTime.Now.Subtract(lDateTime);
                                        }
                                        while (span.TotalSeconds < lnOfSecondsForDelay);
                                    }

                                    // The StatusUpdate payload carries the device IP under
                                    // Constants.IP and the text "Success" under Constants.PWD.
                                    Dictionary<string, string> StatusMessageData = new Dictionary<string, string>();
                                    StatusMessageData.Add(Constants.IP, device.IP);
                                    StatusMessageData.Add(Constants.PWD, "Success");
                                    _eventAggregator.GetEvent<StatusUpdate>().Publish(StatusMessageData);
                                
                                    // Setting IsAlive is what ends the do-while loop below.
                                    device.IsAlive = true;
                                    _loogingService.LogAction(device.IP + " is Ready");
                                    System.Media.SystemSounds.Beep.Play();
                                }
                            }
                        }
                        else
                        {
                            // A failed ping is only examined before the device is known to be
                            // offline. Once IsWaitingForReady is set, further failures are ignored
                            // until it answers again.
                            if (!device.IsWaitingForReady) 
                            {
                                // *** Checking for timeout issues
                                bool lbAreWeSure = true;
                                int lnPingTimeout = 1000;
                                // Five confirming pings with a 1 s timeout each, with a 500 ms
                                // pause after each failure, taking at most about 7.5 s. A single
                                // success among the five means the device is not declared offline.
                                for (int lnX = 0; lnX < 5; lnX++)
                                {
                                    reply = pingSender.Send(device.IP, lnPingTimeout);
                                    if (reply.Status == IPStatus.Success)
                                    {
                                        lbAreWeSure = false;
                                        elapsed = DateTime.Now.Subtract(device.RebootStartTime);
                                    }
                                    else
                                    {
                                        System.Threading.Thread.Sleep(500);
                                    }
                                }
                                if (lbAreWeSure)
                                {
                                    // The next successful ping will now be counted as a completed
                                    // reboot by the branch above.
                                    device.IsWaitingForReady = true;
                                    _loogingService.LogAction(device.IP + " is Offline");
                                }
                                else
                                {
                                    _loogingService.LogAction(device.IP + " is not definatively offline.");
                                }
                            }
                        }
                }
                catch (Exception ex)
                {
                    // Exceptions in one pass are logged and the loop continues. This keeps a
                    // transient ping error from ending the wait.
                    _loogingService.LogAction("Exception(1) Thrown : " + device.IP + " : " + ex.Message);
                }
                // Recomputed every pass, so the loop condition always compares the current elapsed
                // minutes with a timeOut that may have been extended.
                elapsed = DateTime.Now.Subtract(device.RebootStartTime);
                }
                while ((device.IsAlive == false) && (elapsed.TotalMinutes < timeOut));
                // Fallback after a timeout: the device still counts as alive if either text
                // contains RequiredUpgradeVersion as a substring. On failure both readers return a
                // fixed message in Result, and a Result that is null is skipped by the checks
                // below.
                if (device.IsAlive == false)
                {
                    Response response = GetDeviceVersion(lThreadParameters.ShellAccess);
                    string deviceVersion = response.Result;
                    response = GetDevicePatch(lThreadParameters.ShellAccess);
                    string devicePatch = response.Result;
                    // The minutes logged are from the last recomputation inside the loop.
                    _loogingService.LogAction("Wait For Life TIMEOUT  (after " + ((int)elapsed.TotalMinutes) + " Minutes): " + device.IP);
                    if ((deviceVersion != null && deviceVersion.Contains(RequiredUpgradeVersion)) ||
                        (devicePatch != null && devicePatch.Contains(RequiredUpgradeVersion)))
                    {
                        _loogingService.LogAction(device.IP + " at version or patch which matches the required version " + RequiredUpgradeVersion + " so consider alive anyway.");
                        device.IsAlive = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the polling loop, such as a null ThreadParameters, are logged
                // and passed to RWExceptionHandler. e.Result is still assigned below.
                _loogingService.LogAction("Exception(2) Thrown : " + lThreadParameters.DeviceIP + " : " + ex.Message);
                RWExceptionHandler.HandleException(ex);
            }
            e.Result = lThreadParameters;
        }
        /// <summary>
        /// Reads the device patch list. An Error status from the shell is turned into Failure
        /// with a fixed message. An exception produces Failure with the exception text. This method
        /// always returns a Response and never throws.
        /// </summary>
        public Response GetDevicePatch(ShellAccess lShellAccess)
        {
            Response response = new Response();
            // Despite its name, this holds the complete shell command that prints the patch list.
            string filepath = "cat /home/root/data/firmware.patches";
            try
            {
                response = lShellAccess.ExecuteSimple(filepath, false);
                // Only an Error status is rewritten. Success, Failure or any other status passes
                // through with the shell's own Result.
                if (response.OperationStatus == Common.Enum.Status.Error) {
                    response.Result = "Could not determine the device patch(es)";
                    response.OperationStatus = Common.Enum.Status.Failure;
                    response.ErrorInfo = "Could not determine the device patch(es)";
                }
                return response;
            }
            catch (Exception ex)
            {
                // If ExecuteSimple threw, response is still the empty Response created above, so
                // only these fields carry information.
                response.Result = "Could not determine the device patch(es)";
                response.OperationStatus = Common.Enum.Status.Failure;
                response.ErrorInfo = ex.Message;
                response.ErrorMessage = ex.Message;
                return response;
            }
        }
        /// <summary>
        /// Reads the installed firmware version, using the same status mapping as GetDevicePatch:
        /// Error becomes Failure, and an exception becomes Failure.
        /// </summary>
        public Response GetDeviceVersion(ShellAccess lShellAccess)
        {
            Response response = new Response();
            try
            {
                // The version text comes back in response.Result. WaitForDeviceToBeAlive matches
                // it against RequiredUpgradeVersion with Contains.
                response = lShellAccess.ExecuteSimple("cat /etc/firmware.version", false);
                if (response.OperationStatus == Common.Enum.Status.Error) {
                    response.Result = "Could not determine the device type";
                    response.OperationStatus = Common.Enum.Status.Failure;
                    response.ErrorInfo = "Could not determine the device type";
                }
                return response;
            }
            catch (Exception ex)
            {
                // As in GetDevicePatch, a thrown exception leaves the freshly created Response,
                // filled in here with the exception message.
                response.Result = "Could not determine the device type";
                response.OperationStatus = Common.Enum.Status.Failure;
                response.ErrorInfo = ex.Message;
                response.ErrorMessage = ex.Message;
                return response;
            }
        }

    }
}

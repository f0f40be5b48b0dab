using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Services;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class FrontPanelViewModel : BaseViewModel
    {
        #region Per-device dispatch of the timer path

        /// <summary>
        /// The front panel that runs the per-device work of the bulk operations.
        /// </summary>
        private static class GlobalDeviceHandlers
        {
            public static FrontPanelViewModel handler;
        }

        /// <summary>
        /// The per-device operations PerformOperationOnSelectedList hands to DoWorkUsingProgBar.
        /// </summary>
        private static class CommandConstants
        {
            public const string RebuildCommand = "Rebuild";
            public const string RebootCommand = "Reboot";
            public const string CustomizationCommand = "Customization";
            public const string DeviceVersion = "DeviceVersion";
            public const string UpdatePasswordCommand = "UpdatePassword";
            public const string SYNCClockCommand = "SyncClock";
            public const string SYNCNTPClockCommand = "SyncNTPClock";
            public const string FIRMUPGRADECommand = "FirmwareUpgrade";
            public const string AnalyticsDownloadBuildingLocationCommand = "AnalyticsDownloadBuildingLocation";
            public const string ViewApplicationLogCommand = "ViewApplicationLog";
        }

        /// <summary>
        /// The master of the configuration push and what the slaves need of it (PushConfiguration).
        /// </summary>
        private class PullConfigArgs
        {
            public string MasterIP { get; set; }
            public string MasterName { get; set; }
            public string MasterDeviceType { get; set; }
            public string MasterPassword { get; set; }
            public string MasterProtocol { get; set; }
            public ulong MasterVersion { get; set; }
            public string MasterTimeZone { get; set; }
            public string Session { get; set; }
        }

        /// <summary>
        /// The device named first by the non-sequential run, ahead of the selection; none is named
        /// unless it is set.
        /// </summary>
        private class XmlReader : IDisposable
        {
            public string RWName { get; set; }
            public string IPAddress { get; set; }

            public void Dispose()
            {
            }
        }

        private sealed partial class au
        {
            private readonly FrontPanelViewModel pf;
            private readonly ShellAccess lShellAccess;
            private readonly string ip;
            private readonly string name;

            public au(FrontPanelViewModel pFrontPanel, ShellAccess pShellAccess, string pIP, string pName)
            {
                pf = pFrontPanel;
                lShellAccess = pShellAccess;
                ip = pIP;
                name = pName;
            }
        }

        // The configuration push: the master's shell, its last answer and the push's devices.
        private ShellAccess lShellAccess;
        private Response lCommandResponse;
        private PullConfigArgs lPullConfigArgs;
        private List<PushConfigArgs> pPushConfigArgs;
        private List<string> pIPAddress;

        // Dots a version must have for the firmware pre-screen (NumdotCountFormatChkUpgrade).
        private int DotCount;

        /// <summary>
        /// Runs one device's part of the bulk operation: gets its password without asking, then
        /// runs the body of the command. A device whose password is not known is queued with
        /// errMsgPassword, so the next timer tick asks the user and retries it.
        /// </summary>
        public void DoWorkUsingProgBar(string pCommand, string pIP, string pName, string pSubType)
        {
            _CompleteLock.WaitOne();
            total_RWs_processed++;
            _CompleteLock.Release();

            string devicePassword = string.Empty;
            if (_DevicePassWordService.GetDevicePasswords(pIP, ref devicePassword, pCommand, false, pName))
            {
                RunDeviceOperation(pCommand, pSubType, pIP, pName, new ShellAccess(pIP, devicePassword, _dialogService));
            }
            else
            {
                _loogingService.LogAction(Resources.errMsgPassword + " " + pIP + Helper.GetName(pIP, pName));
                _DeferLock.WaitOne();
                DeferredOps.Add(new OpStatus(pIP, pName, Resources.OperationFailed, Resources.errMsgPassword));
                _DeferLock.Release();
            }
        }

        /// <summary>
        /// Runs the body that speaks this device's commands on a BackgroundWorker and counts one
        /// completion when it ends; the calendar sync body counts all of its own.
        /// </summary>
        private void RunDeviceOperation(string pCommand, string pSubType, string pIP, string pName, ShellAccess pShellAccess)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (o, e) =>
            {
                switch (pCommand)
                {
                    case CommandConstants.RebootCommand:
                        DoReboot(pIP, pName, pShellAccess, o, e);
                        break;
                    case CommandConstants.RebuildCommand:
                        RebuildThread(o, e);
                        break;
                    case CommandConstants.DeviceVersion:
                    case CommandConstants.FIRMUPGRADECommand:
                        GetVersionThread(o, e);
                        break;
                    case CommandConstants.CustomizationCommand:
                        switch (pSubType)
                        {
                            case "GENERAL_AUTH":
                                new au(this, pShellAccess, pIP, pName).UpdateGeneralAuthentication(o, e);
                                break;
                            case "LOG_VIA_FTP":
                                DoSendLogViaFTP(pIP, pName, pShellAccess);
                                break;
                            case "SNMP":
                                DoUploadSNMP(pIP, pName, pShellAccess, o, e);
                                break;
                            case "WPA":
                                DoSend802dot1xSetting(pIP, pName, pShellAccess);
                                break;
                            case "MISC":
                                DoSendSyncSetting(pIP, pName, pShellAccess);
                                break;
                            default:
                                DoUploadLogo(pIP, pName, pShellAccess, o, e);
                                break;
                        }
                        break;
                }
            };
            if (pSubType != "MISC")
            {
                worker.RunWorkerCompleted += (o, e) => RegisterComplete(_pContextMenuCommandEventsArgs.Command);
            }
            worker.RunWorkerAsync(new ThreadCommonParameters { ShellAccess = pShellAccess, DeviceIP = pIP, DeviceName = pName });
        }

        /// <summary>
        /// Asks the property view to load the device's current configuration.
        /// </summary>
        public void GetCurrentConfiguration(string pIP)
        {
            RWUnit device = _pContextMenuCommandEventsArgs.SelectedDevices.FirstOrDefault(x => x.IP == pIP);
            _eventAggregator.GetEvent<IPGetConfig>().Publish(pIP + ":" + (device != null && device.Protocol == UnitProtocol.HTTPS ? "HTTPS" : "HTTP"));
        }

        /// <summary>
        /// True when the device answers a ping; the name stays as given.
        /// </summary>
        public bool IsDevicePresent(string pIP, ref string pName)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(pIP, 3000).Status == IPStatus.Success;
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                return false;
            }
        }

        #endregion
    }
}

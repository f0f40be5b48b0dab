using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Services;
using Microsoft.Practices.Prism.Logging;
using Unity;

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

        private sealed partial class GeneralAuthUpdater
        {
            private readonly FrontPanelViewModel frontPanel;
            private readonly ShellAccess lShellAccess;
            private readonly string ip;
            private readonly string name;

            public GeneralAuthUpdater(FrontPanelViewModel pFrontPanel, ShellAccess pShellAccess, string pIP, string pName)
            {
                frontPanel = pFrontPanel;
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
                                new GeneralAuthUpdater(this, pShellAccess, pIP, pName).UpdateGeneralAuthentication(o, e);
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

        #region Analytics

        // The unit's meeting log, one line per meeting (AnalyticsLogParser reads its format).
        private const string MEETING_LOG_PATH = "/home/root/log/meetings.log";

        private readonly AnalyticsLogParser _analyticsLogParser = new AnalyticsLogParser();

        /// <summary>
        /// Lines of meeting log downloaded from each unit, by IP.
        /// </summary>
        private static class progDownData
        {
            public static Dictionary<string, int> resultsCount = new Dictionary<string, int>();
        }

        /// <summary>
        /// The meetings read for each unit of the current analysis (AnalyticsStruct.tempCurIterationIndex).
        /// </summary>
        private static class AnalyticsMainForm
        {
            public static List<AnalyticsResult> results = new List<AnalyticsResult>();
        }

        private class AnalyticsResult
        {
            private readonly List<analyticsParseRecord> _returnedList = new List<analyticsParseRecord>();

            public string IP { get; set; }

            public List<analyticsParseRecord> getReturnedList()
            {
                return _returnedList;
            }
        }

        /// <summary>
        /// The tree's Analytics items. A standard range is the last twelve months and a custom one
        /// comes from AnalyticsCustomViewModel: the units' meeting logs are downloaded on the timer
        /// path, then the chart opens. From file analyses a log the user picks for the first unit.
        /// </summary>
        private void AnalyzeDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                AnalyticsMainForm.results.Clear();
                progDownData.resultsCount.Clear();
                DateTime lEndDate = DateTime.Today;
                DateTime lStartDate = lEndDate.AddMonths(-11);

                if (pContextMenuCommandEventsArgs.Command == MenuItemSelection.AnalyticsFromFile)
                {
                    using (System.Windows.Forms.OpenFileDialog lFileDialog = new System.Windows.Forms.OpenFileDialog())
                    {
                        if (lFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                            return;
                        int lRetVal;
                        AnalyticsResult lResult = new AnalyticsResult { IP = pContextMenuCommandEventsArgs.SelectedDevices[0].IP };
                        lResult.getReturnedList().AddRange(_analyticsLogParser.ParseLogFile(File.ReadAllLines(lFileDialog.FileName).ToList(), out lRetVal));
                        AnalyticsMainForm.results.Add(lResult);
                    }
                    ShowAnalytics(pContextMenuCommandEventsArgs.SelectedDevices.Take(1).ToList(), lStartDate, lEndDate);
                    return;
                }

                if (pContextMenuCommandEventsArgs.Command == MenuItemSelection.AnalyticsCustom)
                {
                    using (AnalyticsCustomViewModel lCustomRange = new AnalyticsCustomViewModel(_container, _dialogService))
                    {
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = Resources.lblAnalyticsHeader;
                        _dialogOptions.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                        _dialogService.OpenEmptyDialog(lCustomRange, _dialogOptions);
                        if (lCustomRange._DialogOperation != DialogOperation.OK)
                            return;
                        lStartDate = DateTime.Parse(lCustomRange.SelectedStartDate);
                        lEndDate = DateTime.Parse(lCustomRange.SelectedEndDate);
                    }
                }

                // Both ranges download and analyse the meeting logs.
                pContextMenuCommandEventsArgs.AnalyticsParameters = new AnalyticsValues(1, lStartDate, lEndDate) { GET_SystemLogFlag = 1 };
                pContextMenuCommandEventsArgs.Command = MenuItemSelection.AnalyticsStandard;
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                OperationStatusViewModel.StatusOfDevices.Clear();
                OperationStatusViewModel.ShowProcessing = true;
                OperationStatusViewModel.EnableOK = false;
                OperationStatusViewModel.ShowCancel = true;
                OperationStatusViewModel.IsCancel = false;
                _Session = DateTime.Now.ToString();
                AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), _Session);
                _bOperationStarted = false;
                _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                _ProgressTimer.Start();
                _dialogOptions = _container.Resolve<IDialogOptions>();
                _dialogOptions.DialogTitle = Resources.lblAnalyticsHeader;
                _dialogOptions.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);

                ShowAnalytics(pContextMenuCommandEventsArgs.SelectedDevices, lStartDate, lEndDate);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Downloads one unit's meeting log over SFTP or FTP, as the unit says, into SysLog_List.
        /// False when the unit's password is not known: it waits for the prompt, whose replay
        /// counts its steps.
        /// </summary>
        private bool DownloadAnalytics(string pIP, string pName, AnalyticsStruct pAnalytics)
        {
            // The results are shared with the prompt's replay, which runs on a worker of its own.
            lock (AnalyticsMainForm.results)
            {
                pAnalytics.tempCurIterationIndex = AnalyticsMainForm.results.Count;
                AnalyticsMainForm.results.Add(new AnalyticsResult { IP = pIP });
                progDownData.resultsCount[pIP] = 0;
            }
            string lStatus = Resources.OperationFailed;
            string lMessage = Resources.errMsgPassword;
            try
            {
                string lPassword = string.Empty;
                if (_DevicePassWordService.GetDevicePasswords(pIP, ref lPassword, Resources.lblAnalyticsHeader, false, pName))
                {
                    ShellAccess lShellAccess = new ShellAccess(pIP, lPassword, _dialogService);
                    string lUrl = "ftp://" + pIP + "/" + MEETING_LOG_PATH;
                    using (Stream lStream = lShellAccess.GetFileTransferProtocol().Result.Equals("ftp")
                        ? Helper.DownloadFileStreamFromServer(lUrl, ConfigurationSettings.GetAppSetingValue("PuttyUser"), lPassword, true)
                        : Helper.DownloadFileStreamFromServerUsingSFTP(lUrl.Replace("ftp://", "sftp://"), ConfigurationSettings.GetAppSetingValue("PuttyUser"), lPassword, true))
                    using (StreamReader lReader = new StreamReader(lStream))
                    {
                        string lLine;
                        while ((lLine = lReader.ReadLine()) != null)
                            pAnalytics.SysLog_List.Add(lLine);
                    }
                    lock (AnalyticsMainForm.results)
                        progDownData.resultsCount[pIP] = pAnalytics.SysLog_List.Count;
                    lStatus = Resources.OperationSucess;
                    lMessage = string.Empty;
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                lMessage = ex.Message;
            }

            _DeferLock.WaitOne();
            DeferredOps.Add(new OpStatus(pIP, pName, lStatus, lMessage));
            _DeferLock.Release();
            return !lMessage.Equals(Resources.errMsgPassword);
        }

        /// <summary>
        /// Parses the log lines a unit's download left in pAnalytics into the unit's result, then
        /// empties them for the next unit.
        /// </summary>
        private void ParseAnalytics(string pIP, AnalyticsStruct pAnalytics)
        {
            lock (AnalyticsMainForm.results)
            {
                if (pAnalytics.GET_SystemLogFlag == 1)
                {
                    int prRetVal = 0;
                    // The collected syslog lines are parsed. prRetVal 0
                    // marks a successful parse.
                    List<analyticsParseRecord> retListL = _analyticsLogParser.ParseLogFile(pAnalytics.SysLog_List, out prRetVal); // syslog
                    ShowDebugStatus("SysLog_List returned " + prRetVal + " count " + retListL.Count().ToString() + " for ip " + pIP);
                    // Results for the current iteration are replaced
                    // only on a successful parse that returns more than
                    // two records. Otherwise the earlier results are
                    // kept.
                    if ((retListL.Count() > 2) && (prRetVal == 0))
                    {
                        pAnalytics.tempcnt = (progDownData.resultsCount[pIP] - retListL.Count()).ToString();
                        AnalyticsMainForm.results[pAnalytics.tempCurIterationIndex].getReturnedList().Clear();
                        AnalyticsMainForm.results[pAnalytics.tempCurIterationIndex].getReturnedList().AddRange(retListL);
                    }
                        // The syslog buffer is cleared whether or not
                        // parsing succeeded, so the next device starts with
                        // an empty list.
                        pAnalytics.SysLog_List.Clear();

                }
                if (pAnalytics.GET_EventLogFlag == 1)
                    {
                    int prRetVal = 0; // eventlog
                    // This mirrors the syslog handling above, using the
                    // event log buffer instead.
                    List<analyticsParseRecord> retListL = _analyticsLogParser.ParseLogFile(pAnalytics.EventLog_List, out prRetVal); // eventlog
                    ShowDebugStatus("EventLog_List returned " + prRetVal + " count " + retListL.Count().ToString() + " for ip " + pIP + " result count " + progDownData.resultsCount[pIP].ToString());
                    if ((retListL.Count() > 2) && (prRetVal == 0))
                        {
                        pAnalytics.tempcnt = (progDownData.resultsCount[pIP] - retListL.Count()).ToString();

                        AnalyticsMainForm.results[pAnalytics.tempCurIterationIndex].getReturnedList().Clear();
                        AnalyticsMainForm.results[pAnalytics.tempCurIterationIndex].getReturnedList().AddRange(retListL);
                    }
                        // The event log buffer is cleared for the same
                        // reason as the syslog buffer.
                        pAnalytics.EventLog_List.Clear();

                }
            }
        }

        /// <summary>
        /// Counts every step of one unit of the analytics run, once its log is parsed or it is
        /// found absent.
        /// </summary>
        private void RegisterAnalyticsSteps()
        {
            for (int i = 0; i < _NumOperationsToComplete; ++i)
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command);
            }
        }

        /// <summary>
        /// The password prompt's replay of a unit's analytics: the same download and parse as the
        /// first pass, on a worker (the timer holds the deferred list) and into lines of its own,
        /// as the first pass may be reading the next unit.
        /// </summary>
        private void ReplayAnalytics(string pIP, string pName)
        {
            AnalyticsStruct lRun = (AnalyticsStruct)_pContextMenuCommandEventsArgs.AnalyticsParameters;
            AnalyticsValues lAnalytics = new AnalyticsValues(lRun.Months_per_Step, lRun.StartDate, lRun.EndDate) { GET_SystemLogFlag = lRun.GET_SystemLogFlag, GET_EventLogFlag = lRun.GET_EventLogFlag };
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (o, e) =>
            {
                if (DownloadAnalytics(pIP, pName, lAnalytics))
                {
                    ParseAnalytics(pIP, lAnalytics);
                    RegisterAnalyticsSteps();
                }
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Opens the chart on the meetings read for the units.
        /// </summary>
        private void ShowAnalytics(List<RWUnit> pUnits, DateTime pStartDate, DateTime pEndDate)
        {
            int lMonths = (pEndDate.Year - pStartDate.Year) * 12 + pEndDate.Month - pStartDate.Month + 1;
            RWGroupMeetings lMeetings = new RWGroupMeetings(pStartDate.Month, pStartDate.Year, lMonths, pUnits);
            foreach (AnalyticsResult lResult in AnalyticsMainForm.results)
            {
                foreach (analyticsParseRecord lRecord in lResult.getReturnedList())
                {
                    lMeetings.AddMeeting(lResult.IP, lRecord.Day, lRecord.Month, lRecord.Year, lRecord.StartTime, lRecord.EndTime, lRecord.Operation, lRecord.FPOperation, lRecord.Attendees);
                }
            }

            using (AnalyticsViewModel lChart = new AnalyticsViewModel(_container, _dialogService))
            {
                lChart.RWMeetings = lMeetings;
                lChart.RangeStartDate = pStartDate.ToShortDateString();
                lChart.RangeEndDate = pEndDate.ToShortDateString();
                lChart.SelectedStartDate = pStartDate.ToShortDateString();
                lChart.SelectedEndDate = pEndDate.ToShortDateString();
                // The chart and its legend (RWActive, read once by the view) are drawn before the
                // dialog opens: the date setters redraw only for a Custom range.
                lChart.CalculateDataSeries();
                lChart.Chart = lChart.GenerateChart();
                lChart.chart_title = lChart.GenerateChartTitle();
                _dialogOptions = _container.Resolve<IDialogOptions>();
                _dialogOptions.DialogTitle = Resources.lblAnalyticsHeader;
                _dialogOptions.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                _dialogService.OpenEmptyDialog(lChart, _dialogOptions);
            }
        }

        #endregion
    }
}

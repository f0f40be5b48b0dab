/*
 * Runs RoomWizard device commands across a set of devices from BackgroundWorker handlers. Each
 * device's outcome is collected as an OpStatus in the shared DeferredOps list, guarded by
 * _DeferLock, while the counters used for progress and throttling are guarded by _CompleteLock.
 * CallExecuteNonSequential walks the devices one at a time: it waits while too much work is in
 * flight, honors cancellation, and checks PrePing and a password before starting the chosen
 * command through RunDeviceOperation or DoAnalytics. Push configuration runs in two stages:
 * PushConfigurationMasterThread pushes to the master, then masterWorker_RunWorkerCompleted reads
 * the master's time zone and starts one worker per compatible slave. GetVersionThread and
 * RebuildThread are worker bodies that run one command on a device's ShellAccess and queue the
 * result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Threading;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Services;
using System.Linq;
using System.Windows;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
	/// <summary>
	/// View Model for the front panel
	/// </summary>
    public partial class FrontPanelViewModel : BaseViewModel
    {
		/// <summary>
		/// Handles the operations non-sequentially
		/// </summary>
		/// <param name="o">Represents the sender</param>
		/// <param name="d">RoomWizard arguments</param>
		public void CallExecuteNonSequential(object o, DoWorkEventArgs d)
		{
		    // IPList and NameList are kept parallel by index: every insert or add touches both at
		    // the same position, so IPList[i] and NameList[i] always describe the same device.
		    List<string> IPList = new List<String>();
		    List<string> NameList = new List<String>();

            // When the XmlReader yields a non-empty RWName, that device goes first in both lists,
            // ahead of the selected devices. An empty name adds nothing.
            using (XmlReader xmlReader = new XmlReader())
            {
                if (!string.IsNullOrEmpty(xmlReader.RWName))
                {
                    NameList.Insert(0, xmlReader.RWName);
                    IPList.Insert(0, xmlReader.IPAddress);
                }
            }

            // The selected devices are copied into the lists, so removing an unreachable device
            // from SelectedDevices further down does not shift the indexes this loop walks.
            foreach (RoomWizardDeviceProperties Property in _pContextMenuCommandEventsArgs.SelectedDevices)
            {
                IPList.Add(Property.IP);
                NameList.Add(Property.Name);
            }

		    for (int i = 0; i < IPList.Count(); i++)
		    {
		        // Wait until the actual number of processed action is within throttling limits before starting the next operation
		        int throttleWait = 0;
                string ip = IPList[i];
                string name = NameList[i];
		        // The processed counter is raised under _CompleteLock before any waiting, so this
		        // device already counts in the throttle expression below.
		        _CompleteLock.WaitOne();
		        total_RWs_processed++;
		        _CompleteLock.Release();
		        // The left side estimates work in flight: devices started, plus results queued in
		        // DeferredOps, minus finished devices. Finished devices are completions divided by
		        // _NumOperationsToComplete, using integer division. Example: 5 processed, 2
		        // deferred and 7 completions at 3 per device give 5 + 2 - 2 = 5, which waits when
		        // ThrottlingLimit is 4.
		        while ((total_RWs_processed + DeferredOps.Count - (total_RWs_complete / _NumOperationsToComplete)) > ThrottlingLimit)
		        {
		            ShowDebugStatus("Throttling..... " + (1 + (throttleWait / 5)) + " seconds.");
		            // The wait grows by one second every five polls: polls 0-4 sleep 1 s, polls
		            // 5-9 sleep 2 s, and so on. Sleeping in one-second steps lets a cancel end the
		            // wait within about a second.
		            for (int w = 0; w < (1 + (throttleWait/5)); w++)  // Wait one second per step before polling for completion
		            {
		                if (OperationStatusViewModel.IsCancel) break;
                        Thread.Sleep(1000);
		            }
		            if(OperationStatusViewModel.IsCancel) break;
		            throttleWait++;
		            // throttleWait passes 30 after 31 polls, which is 5+10+15+20+25+30+7 = 112
		            // seconds of sleep. The flag then stays set in this code, so every later
		            // device leaves the loop after a single one-second poll. In both cases the
		            // loop just ends and the device is still processed below.
		            if (throttleWait > 30 || bCompletionTimeoutOccurred)
		            {
                        ShowDebugStatus(String.Format(Properties.Resources.msgOperationTimeout));
		                bCompletionTimeoutOccurred = true;
		                break;
		            }
		        }

                // Check if user has cancelled this operation
		        if (OperationStatusViewModel.IsCancel)
		        {
		            // A cancelled device gets a cancelled status through DeferredOps and one
		            // RegisterComplete call. None of the ping, password or command steps run for
		            // it.
		            var opStatus = new OpStatus(ip, name,
                                                Properties.Resources.OperationCancelled,
                                                Properties.Resources.OperationCancelled);
		            // Every add to DeferredOps in this file is wrapped in _DeferLock because
		            // worker threads append to the same list.
		            _DeferLock.WaitOne();
		            DeferredOps.Add(opStatus);
		            _DeferLock.Release();
		            RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
		            continue; // If cancelled, no further action for this device
		        }

                // errMessage only prefixes the log text for password and connection failures; for
                // any command not listed it
                // stays empty.
                string errMessage = "";
                switch (_pContextMenuCommandEventsArgs.Command)
                {
                    case MenuItemSelection.Rebuilt_Units:
	                    errMessage = Properties.Resources.errMsgRebuildPlus;
	                    break;
                    case MenuItemSelection.Reboot_Units:
	                    errMessage = Properties.Resources.errMsgRebootPlus;
	                    break;
                    case MenuItemSelection.Customize:
	                    errMessage = Properties.Resources.errMsgCustomizePlus;
	                    break;
                    case MenuItemSelection.DeviceVersion:
	                    errMessage = Properties.Resources.errMsgGetVersionPlus;
	                    break;
                    case MenuItemSelection.Add_Certificate:
	                    errMessage = Properties.Resources.errUpCertiFilePlus;
	                    break;
                    case MenuItemSelection.Push_Configuration:
	                    errMessage = Properties.Resources.errMsgPushConfigPlus;
	                    break;
                    case MenuItemSelection.Update_PartialConfigurations:
	                    errMessage = Properties.Resources.errMsgPartialConfigPlus;
	                    break;
                    case MenuItemSelection.GenAuth:
	                    errMessage = Properties.Resources.errMsgGenAuthPlus;
	                    break;
                    case MenuItemSelection.LogViaFTP:
	                    errMessage = Properties.Resources.errMsgLogViaFTPPlus;
	                    break;
                    case MenuItemSelection.SNMP:
	                    errMessage = Properties.Resources.errMsgSNMPPlus;
	                    break;
                    case MenuItemSelection.WPA:
	                    errMessage = Properties.Resources.errMsgWPAPlus;
	                    break;
                    case MenuItemSelection.SYNC:
	                    errMessage = Properties.Resources.errMsgSyncPlus;
	                    break;
                    case MenuItemSelection.AnalyticsStandard:
                    // AnalyticsStandard and AnalyticsCustom share one case and get a literal
                    // prefix rather than a resource string.
                    case MenuItemSelection.AnalyticsCustom:
                    {
	                    errMessage = "drb test string";
	                    break;
                    }
                }

                string devicePassword = string.Empty;
		        ShellAccess lShellAccess;
                // PrePing gates the device: when it returns false, the connection-failure branch
                // below runs and no password is requested.
                if (PrePing(ip))
                {
                    // GetDevicePasswords returns whether a password was obtained and fills
                    // devicePassword through the ref argument. A ShellAccess is built for this
                    // device only in that case.
                    if (_DevicePassWordService.GetDevicePasswords(ip, ref devicePassword, "Customize Device", false, name))
                    {
                        lShellAccess = new ShellAccess(ip, devicePassword, _dialogService);
                        // Only commands with a case here start work. A command that is in the
                        // first switch but not here, such as Push_Configuration, does nothing
                        // further for this device in this method. GenAuth, LogViaFTP, SNMP, WPA
                        // and SYNC all reuse the customization command and differ only in the
                        // section string.
                        switch (_pContextMenuCommandEventsArgs.Command)
                        {
                            case MenuItemSelection.Rebuilt_Units:
                                RunDeviceOperation(CommandConstants.RebuildCommand, "", ip, name, lShellAccess);
                                break;
                            case MenuItemSelection.Reboot_Units:
                                RunDeviceOperation(CommandConstants.RebootCommand, "", ip, name, lShellAccess);
                                break;
                            case MenuItemSelection.Customize:
                                RunDeviceOperation(CommandConstants.CustomizationCommand, "", ip, name, lShellAccess);
                                break;
                            case MenuItemSelection.DeviceVersion:
                                RunDeviceOperation(CommandConstants.DeviceVersion, "", ip, name, lShellAccess);
                                break;
                            case MenuItemSelection.GenAuth:
                                RunDeviceOperation(CommandConstants.CustomizationCommand, "GENERAL_AUTH", ip, name, lShellAccess);
                                break;
                            case MenuItemSelection.LogViaFTP:
                                RunDeviceOperation(CommandConstants.CustomizationCommand, "LOG_VIA_FTP", ip, name, lShellAccess);
                                break;
                            case MenuItemSelection.SNMP:
                                RunDeviceOperation(CommandConstants.CustomizationCommand, "SNMP", ip, name, lShellAccess);
                                break;
                            case MenuItemSelection.WPA:
                                RunDeviceOperation(CommandConstants.CustomizationCommand, "WPA", ip, name, lShellAccess);
                                break;
                            case MenuItemSelection.SYNC:
                                RunDeviceOperation(CommandConstants.CustomizationCommand, "MISC", ip, name, lShellAccess);
                                break;
                            case MenuItemSelection.AnalyticsStandard:
                            case MenuItemSelection.AnalyticsCustom:
                                DoAnalytics(ip, name, lShellAccess);
                                break;
                        }
                    }
                    else
                    {
                        // The two logging-service entries get the IP and name joined into a single
                        // format argument, while _logger below receives only the IP.
                        _loogingService.LogAction(string.Format(errMessage + Properties.Resources.errMsgPassword, ip + name));
                        _loogingService.LogError(string.Format(errMessage + Properties.Resources.errMsgPassword, ip + name));
	                    var opStatus = new OpStatus(ip, name, Properties.Resources.OperationFailed,
                                                    Properties.Resources.errMsgPassword);
                        _DeferLock.WaitOne();
                        DeferredOps.Add(opStatus);
                        _DeferLock.Release();
                        _logger.Log(string.Format(errMessage + Properties.Resources.errMsgPassword, ip), Category.Exception, Priority.High);
                    }
                }
                else
                {
                    _loogingService.LogAction(string.Format(errMessage + Properties.Resources.errMsgConnect, ip +name));
                    _loogingService.LogError(string.Format(errMessage + Properties.Resources.errMsgConnect, ip + name));
	                var opStatus = new OpStatus(ip, name, Properties.Resources.OperationFailed, Properties.Resources.errMsgConnect);
                    _DeferLock.WaitOne();
                    DeferredOps.Add(opStatus);
                    _DeferLock.Release();
                    _logger.Log(string.Format(errMessage + Properties.Resources.errMsgConnect, ip), Category.Exception, Priority.High);

                    // An unreachable device will run none of its operations, so RegisterComplete
                    // is called once per expected operation, _NumOperationsToComplete times. This
                    // counts the device as fully finished.
                    for (int j = 0; j < _NumOperationsToComplete; j++)
                    {
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                    }

                    // FirstOrDefault gives the first selected device with this IP, or null when
                    // none matches. IndexOf then returns -1 and nothing is removed.
                    int deletionIndex = _pContextMenuCommandEventsArgs.SelectedDevices.IndexOf(_pContextMenuCommandEventsArgs.SelectedDevices.FirstOrDefault(y => ((RoomWizardDeviceProperties)y).IP == ip));
                    if(deletionIndex > 0)
                    {
                        // to avoid unnecessary connecting to the inaccessbile RW again!
                        _pContextMenuCommandEventsArgs.SelectedDevices.RemoveAt(deletionIndex);
                    }
                }
            }
		}

		/// <summary>
		/// Handles the operation Push Configuration
		/// </summary>
		/// <param name="sender">Represents the sender</param>
		/// <param name="e">RoomWizard arguments</param>
		public void PushConfigurationMasterThread(object sender, DoWorkEventArgs e)
        {
            // Progress is processed plus completed devices as a share of the total. Example: 1
            // processed and 0 complete out of 4 gives 25. The > 0 check avoids dividing by zero.
            _CompleteLock.WaitOne();
			total_RWs_processed++;
			_CompleteLock.Release();
            if (total_RWs_to_process > 0)
            {
				long newProgress = 100 * (total_RWs_processed + total_RWs_complete) / total_RWs_to_process;
				OperationStatusViewModel.OperationalProgress = newProgress;
            }
		    // PushConfiguration runs on the ShellAccess held in the lShellAccess field. The
		    // response is kept in the lCommandResponse field so masterWorker_RunWorkerCompleted
		    // can read its error details after a failure.
		    lCommandResponse = lShellAccess.PushConfiguration();

		    if (lCommandResponse.OperationStatus == Status.Success)
		    {
		        e.Result = true;
		    }
		    else
		    {
		        e.Result = false;
		    }
		}
		
		/// <summary>
		/// Push Configuration is done. After that Timezone info will be taken from the master RW and will be 
		/// assigned to the slave RWs. In this function of handle the timezone code of master RW
		/// </summary>
		public void masterWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Convert.ToBoolean turns the worker's result back into a bool; a null result converts
			// to false and takes the failure branch.
			var Response = Convert.ToBoolean(e.Result);
            // The master's push counts as one completion before progress is recomputed with the
            // same formula as in the master worker.
            total_RWs_complete++;
            if (total_RWs_to_process > 0)
            {
				long newProgress = 100 * (total_RWs_processed + total_RWs_complete) / total_RWs_to_process;
				OperationStatusViewModel.OperationalProgress = newProgress;
            }
			if (Response)
			{
				// The master is reported successful first. The time zone must be read now, because
				// the loop below replaces lShellAccess with each slave's connection. If reading
				// fails, it is only logged and MasterTimeZone keeps its earlier value.
				HandleOperationStatus(lPullConfigArgs.MasterIP, lPullConfigArgs.MasterName, Properties.Resources.OperationSucess.ToString(), Properties.Resources.msgPushConfDone.ToString(), lPullConfigArgs.Session);
				lCommandResponse = lShellAccess.GetTimeZone();
				if (lCommandResponse.OperationStatus == Status.Success)
				{
					lPullConfigArgs.MasterTimeZone = lCommandResponse.Result;
				}
				else
				{
					_loogingService.LogAction(Properties.Resources.msgFailTogettimeZone.ToString() + lPullConfigArgs.MasterIP.ToString() + Common.Helper.GetName(lPullConfigArgs.MasterIP, lPullConfigArgs.MasterName));
					_loogingService.LogError(Properties.Resources.msgFailTogettimeZone.ToString() + lPullConfigArgs.MasterIP.ToString() + Common.Helper.GetName(lPullConfigArgs.MasterIP, lPullConfigArgs.MasterName));
				}
				// DeviceCount starts at the entry count minus one for the master and drops for
				// each slave skipped in this loop. At 0 the processing indicator is hidden.
				// Example: master plus two slaves gives 2, and two type mismatches bring it to 0.
				DeviceCount = pPushConfigArgs.Count - 1;
				foreach (PushConfigArgs DeviceInfo in pPushConfigArgs)
				{
					//only slave devices, never the master itself
					if (DeviceInfo.IsMaster == false && DeviceInfo.DeviceIp != lPullConfigArgs.MasterIP)
					{
						//device type of the master device should be exactly the same as that of the slave device
						if (lPullConfigArgs.MasterDeviceType == DeviceInfo.DeviceType)
						{
							//master is 4.8.0.0 or above while the slave is below 4.8.0.0
							if (lPullConfigArgs.MasterVersion >= Helper.VersionAsNumber("4.8.0.0") && DeviceInfo.Version < Helper.VersionAsNumber("4.8.0.0"))
							{
								// A skipped slave is reported in five places: both logging-service
								// logs, the status bar, its operation status and _logger. continue
								// then moves on to the next slave.
								DeviceCount = DeviceCount - 1;
								if (DeviceCount == 0)
									OperationStatusViewModel.ShowProcessing = false;

								_loogingService.LogAction(String.Format(Properties.Resources.errMsgVersionPushConf,
											   DeviceInfo.DeviceIp + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
								_loogingService.LogError(String.Format(Properties.Resources.errMsgVersionPushConf,
											   DeviceInfo.DeviceIp + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
								_statusBarService.DisplayMessage(String.Format(Properties.Resources.errMsgVersionPushConf,
											   DeviceInfo.DeviceIp + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
								HandleOperationStatus(DeviceInfo.DeviceIp, DeviceInfo.Name, Properties.Resources.OperationFailed.ToString(), Properties.Resources.errMsgVersionPushConf.ToString(), lPullConfigArgs.Session);
								_logger.Log(String.Format(Properties.Resources.errMsgVersionPushConf, DeviceInfo.DeviceIp),
											  Category.Exception,
											  Priority.High);
								continue;
							}
							// deviceCollection stays empty here and is only passed along in the
							// thread arguments.
							string NewPassword = string.Empty;
							List<RWUnit> deviceCollection = new List<RWUnit>();
							// The slave's password is requested with the push-configuration
							// message. On success, a ShellAccess for the slave replaces the field
							// and its row is set to in progress.
							if (_DevicePassWordService.GetDevicePasswords(DeviceInfo.DeviceIp, ref NewPassword, Properties.Resources.msgPushConfg.ToString(), true, DeviceInfo.Name))
							{
								lShellAccess = new ShellAccess(DeviceInfo.DeviceIp, NewPassword, _dialogService);
								HandleOperationStatus(DeviceInfo.DeviceIp.ToString(), DeviceInfo.Name, Properties.Resources.OperationInProgress.ToString(), Properties.Resources.msgPushConfg.ToString(), lPullConfigArgs.Session);
								_loogingService.LogAction(String.Format(Properties.Resources.msgPushConfgDetail.ToString(), DeviceInfo.DeviceIp.ToString() + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
								// These arguments bundle the slave's IP, name and the ShellAccess
								// object created in this iteration with the master's time zone,
								// type, IP, password and protocol. The worker therefore holds this
								// slave's shell even after the next iteration overwrites the
								// lShellAccess field.
								var threadArgs = new ThreadCommonParameters(lPullConfigArgs.MasterTimeZone, string.Empty, lPullConfigArgs.MasterDeviceType, lShellAccess,
											 DeviceInfo.DeviceIp, lPullConfigArgs.MasterIP, lPullConfigArgs.MasterPassword, string.Empty, string.Empty,
											 deviceCollection, true, lPullConfigArgs.Session, DeviceInfo.Name, lPullConfigArgs.MasterProtocol);

								// Each slave gets its own BackgroundWorker, so slave pushes run in
								// parallel, and worker_RunWorkerCompleted receives each result.
								var pushWorker = new BackgroundWorker();
								pushWorker.DoWork += PushConfigurationThread;
								pushWorker.RunWorkerCompleted += worker_RunWorkerCompleted;
								pushWorker.RunWorkerAsync(threadArgs);
							}
							else
							{
								// Same bookkeeping as the version skip, but the operation status
								// uses the generic push-configuration error while the logs use the
								// password message.
								DeviceCount = DeviceCount - 1;
								if (DeviceCount == 0)
									OperationStatusViewModel.ShowProcessing = false;

								_loogingService.LogAction(String.Format(Properties.Resources.errMsgPasswordPushConf,
											   DeviceInfo.DeviceIp + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
								_loogingService.LogError(String.Format(Properties.Resources.errMsgPasswordPushConf,
											   DeviceInfo.DeviceIp + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
								_statusBarService.DisplayMessage(String.Format(Properties.Resources.errMsgPasswordPushConf,
											   DeviceInfo.DeviceIp + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
								HandleOperationStatus(DeviceInfo.DeviceIp, DeviceInfo.Name, Properties.Resources.OperationFailed.ToString(), Properties.Resources.errMsgPushConf.ToString(), lPullConfigArgs.Session);
								_logger.Log(String.Format(Properties.Resources.errMsgPasswordPushConf, DeviceInfo.DeviceIp),
											   Category.Exception,
											   Priority.High);
							}
						}
                        else
                        {
                            // A type mismatch follows the same bookkeeping, with its own log
                            // message and a separate operation-status message.
                            DeviceCount = DeviceCount - 1;
                            if (DeviceCount == 0)
                                OperationStatusViewModel.ShowProcessing = false;

                                _loogingService.LogAction(String.Format(Properties.Resources.errMsgTypeMissMatchPush,
                                               DeviceInfo.DeviceIp + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
                                _loogingService.LogError(String.Format(Properties.Resources.errMsgTypeMissMatchPush,
                                               DeviceInfo.DeviceIp + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
                                _statusBarService.DisplayMessage(String.Format(Properties.Resources.errMsgTypeMissMatchPush,
                                               DeviceInfo.DeviceIp + Helper.GetName(DeviceInfo.DeviceIp, DeviceInfo.Name)));
                                HandleOperationStatus(DeviceInfo.DeviceIp, DeviceInfo.Name, Properties.Resources.OperationFailed.ToString(), Properties.Resources.errMsgTypePushConf.ToString(), lPullConfigArgs.Session);
                                _logger.Log(String.Format(Properties.Resources.errMsgTypeMissMatchPush, DeviceInfo.DeviceIp),
                                               Category.Exception,
                                               Priority.High);
                        }
					}
				}
			}
			else
			{
				// The master push failed, so no slave is attempted. The failure text is appended
				// to whatever ErrorInfo held, and Convert.ToString turns a null ErrorInfo into an
				// empty string.
				lCommandResponse.ErrorMessage = Properties.Resources.msgPushConfFail.ToString();
				lCommandResponse.ErrorInfo = Convert.ToString(lCommandResponse.ErrorInfo) + lCommandResponse.ErrorMessage.ToString();
				// Every address in pIPAddress is marked as not pushed, with an empty name.
				foreach (var IPAddress in pIPAddress)
				{
					HandleOperationStatus(IPAddress, String.Empty, Properties.Resources.OperationFailed.ToString(), Properties.Resources.msgPushConfNot.ToString(), lPullConfigArgs.Session);
				}
				// A connection failure keeps its status and gets the master connection message.
				// Any other outcome is forced to Failure and reported with the master-push
				// message.
				if (lCommandResponse.OperationStatus != Status.ConnectionFailed)
				{
					lCommandResponse.OperationStatus = Status.Failure;
					HandleError(lPullConfigArgs.MasterIP, lCommandResponse, Properties.Resources.msgPushConfFailMaster.ToString(), String.Empty, lPullConfigArgs.Session, lPullConfigArgs.MasterName);
				}
				else
				{
					HandleError(lPullConfigArgs.MasterIP, lCommandResponse, Properties.Resources.errMsgMaster.ToString(), String.Empty, lPullConfigArgs.Session, lPullConfigArgs.MasterName);
				}
                if (OperationStatusViewModel != null)
				    OperationStatusViewModel.ShowProcessing = false;
			}
		}

		/// <summary>
		/// Handles the operation Get version
		/// </summary>
		/// <param name="o">Represents the sender</param>
		/// <param name="e">RoomWizard arguments</param>
		public void GetVersionThread(object o, DoWorkEventArgs e)
		{
			// A response counts as success when its status is Success, or when its ErrorInfo
			// contains "exit 0" despite another status. lStatus starts as success and changes only
			// on failure.
			var lThreadArgs = e.Argument as ThreadCommonParameters;
			var lCommandResponse = new Response();
			string lOperationStatus = "";
			var lStatus = Properties.Resources.OperationSucess;
			lCommandResponse = lThreadArgs.ShellAccess.GetDeviceVersion();
			if (lCommandResponse.OperationStatus != Status.Success && !lCommandResponse.ErrorInfo.Contains("exit 0"))
			{
				lStatus = Properties.Resources.OperationFailed;
				// Connection failures and other failures get different messages, so the status row
				// tells them apart.
				if (lCommandResponse.OperationStatus == Status.ConnectionFailed)
				{
					lOperationStatus = Properties.Resources.errMsgGetVersion;
				}
				else
				{
					lOperationStatus = Properties.Resources.msgGetVersionFail;
				}
			}
			else
			{
				lOperationStatus = Properties.Resources.msgGetVersionDone;
				// On success, the version is written into the SelectedDevices entry whose IP
				// matches this worker's device.
				var m_Property = (RoomWizardDeviceProperties)_pContextMenuCommandEventsArgs.SelectedDevices.FirstOrDefault(x => ((RoomWizardDeviceProperties)x).IP == lThreadArgs.DeviceIP);

				m_Property.Version = lCommandResponse.Result;
			}
			
			// The result is not shown directly but queued in DeferredOps under _DeferLock, where
			// it also counts in the throttle expression of CallExecuteNonSequential.
			var opStatus = new OpStatus(lThreadArgs.DeviceIP, lThreadArgs.DeviceName, lStatus, lOperationStatus);
			_DeferLock.WaitOne();
			DeferredOps.Add(opStatus);
			_DeferLock.Release();
		}


		/// <summary>
		/// Handles the operation Rebuild
		/// </summary>
		/// <param name="o">Represents the sender</param>
		/// <param name="e">RoomWizard arguments</param>
		public void RebuildThread(object o, DoWorkEventArgs e)
		{
			// Same result pattern as GetVersionThread, written as nested checks: a non-success
			// status whose ErrorInfo contains "exit 0" still reports the rebuild as done.
			ThreadCommonParameters lThreadArgs = null;
			var lCommandResponse = new Common.Response();
			lThreadArgs = e.Argument as ThreadCommonParameters;

			var Response = new Common.Response();
			string lOperationStatus = "";
			var lStatus = Properties.Resources.OperationSucess;

            // Register command has been reached, so mark as complete for now.  
            RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

            // RegisterComplete has already run, so the completion is counted whether RebuildUnit
            // succeeds, fails or takes long. GetVersionThread has no such call.
            Response = lThreadArgs.ShellAccess.RebuildUnit();
			if (Response.OperationStatus != Status.Success)
			{
				if (!Response.ErrorInfo.Contains("exit 0"))
				{
					lStatus = Properties.Resources.OperationFailed;
					if (Response.OperationStatus == Status.ConnectionFailed)
					{
						lOperationStatus = Properties.Resources.errMsgRebuild;
					}
					else
					{
						lOperationStatus = Properties.Resources.msgRebuildFail;
					}
				}
				else
				{
					lOperationStatus = Properties.Resources.msgRebuildDone;
				}
			}
			else
			{
				lOperationStatus = Properties.Resources.msgRebuildDone;
			}
			// The status and message are queued in DeferredOps under _DeferLock, like every other
			// result in this file.
			var opStatus = new OpStatus(lThreadArgs.DeviceIP, lThreadArgs.DeviceName, lStatus, lOperationStatus);
			_DeferLock.WaitOne();
			DeferredOps.Add(opStatus);
			_DeferLock.Release();
		}
    }
}

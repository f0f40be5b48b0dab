/*
 * Pushes a certificate and device settings to a list of units using BackgroundWorker threads.
 * uploadFileWorker_RunWorkerCompleted takes the result of one finished unit, removes that unit
 * from the shared IPList, and updates the DeviceCount counter that controls the processing
 * indicator. It then starts work for the units still listed. After a successful result it starts
 * an UploadCertificateThread worker for every remaining unit at once; after a failed result it
 * starts uploadFileWorker_DoWork for one remaining unit, so the units then pass one at a time
 * through this same handler. UploadCertificateThread applies up to three property updates and the
 * certificate upload over ShellAccess, collecting a text report in ThreadCommonParameters.Message.
 * UploadLocalCertficate picks the target path and transfer protocol per device, then uploads and
 * reboots.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using Fenvalor.Application.RWAdmin.Services;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
	/// <summary>
	/// Front Panel View Model
	/// </summary>
	public partial class FrontPanelViewModel : BaseViewModel
	{
		#region Backgrund worker helper methods
	

		 /// <summary>
		 /// Runs when an upload worker finishes and drives the next round. Reading e.Result
		 /// rethrows when the worker ended with an exception, and a result that is not a
		 /// ThreadCommonParameters becomes null. Both cases end in the catch at the bottom, which
		 /// only logs and starts no further unit.
		 /// </summary>
		 void uploadFileWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			ThreadCommonParameters _ThreadCommonParameters = null;
			Response _pResponse = new Response();
			try
			{
				_ThreadCommonParameters = e.Result as ThreadCommonParameters;
				string lGeneratedCertificateFilePath = _ThreadCommonParameters.Param1;
				string lExistingCertificateFilePath = _ThreadCommonParameters.Param2;
				string _pDeviceIP = _ThreadCommonParameters.DeviceIP;
				string _pDeviceName = _ThreadCommonParameters.DeviceName;
				string _pMasterDeviceIP = _ThreadCommonParameters.MasterDeviceIP;
				string _pMasterDevicePWD = _ThreadCommonParameters.MasterDevicePWD;
				string _pDeviceType = _ThreadCommonParameters.DeviceType;
				bool _pUpdateOperationType = _ThreadCommonParameters.OperationType;
				ShellAccess _ShellAccess = _ThreadCommonParameters.ShellAccess;
				List<RWUnit> _pIPList = _ThreadCommonParameters.IPList;
				// The finished unit is matched by IP and removed from the list that every worker
				// shares by reference, so the remaining entries are the units still waiting. If
				// the IP is absent, nothing is removed.
				int indexR = _pIPList.FindIndex(delegate(RWUnit el) { return el.IP == _pDeviceIP; });
				if (indexR > -1)
				{
					_pIPList.RemoveAt(indexR);
				}
				// Reused for every unit in the loops below; GetDevicePasswords fills it by ref, so
				// each unit overwrites the previous value.
				string pPassWord = string.Empty;

				/*First remove waiting    in window screen and then call async operation status */
				{
					// The finished unit counts as one completion; the processing indicator is
					// hidden only when DeviceCount reaches exactly zero.
					RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

                    DeviceCount -= 1;
                    if (DeviceCount == 0)
                    {
                        OperationStatusViewModel.ShowProcessing = false;
                    }
				}
                // The branch depends on the status the worker left in SSHCommandResponse; any
                // status other than Success takes the one-unit-at-a-time path below.
                if (_ThreadCommonParameters.SSHCommandResponse.OperationStatus == Common.Enum.Status.Success)
				{
					// HandleError reports the finished unit here even on success, using the
					// worker's Message and RebootMessage; RebootMessage is passed only on this
					// branch.
					HandleError(_ThreadCommonParameters.DeviceIP, _ThreadCommonParameters.SSHCommandResponse, _ThreadCommonParameters.Message, _ThreadCommonParameters.RebootMessage, _ThreadCommonParameters.Session, _ThreadCommonParameters.DeviceName);
                    // DeviceCount is reset rather than decremented, because every unit left in the
                    // list gets its own worker in the loop. Example: with units A, B and C listed
                    // and A finishing, A is removed, DeviceCount becomes 2, and B and C start in
                    // parallel.
                    DeviceCount = _pIPList.Count;
					foreach (RWUnit _pRWUnit in _pIPList)
					{	
						/*Get Device passwords*/
						if (_DevicePassWordService.GetDevicePasswords(_pRWUnit.IP, ref pPassWord, Modules.RWDevice.Properties.Resources.msgPushConfg.ToString(), true, _pRWUnit.Name))
						{
							/*Create shell access*/
							_ShellAccess = new Services.ShellAccess(_pRWUnit.IP, pPassWord, _dialogService);
							// OperationType selects the status label and texts: true reports a
							// certificate operation, false a partial configuration. The logged
							// action text is the same in both cases.
							if (_pUpdateOperationType)
							{
								HandleOperationStatus(_pRWUnit.IP, _pRWUnit.Name, Properties.Resources.OperationInProgress.ToString(), Properties.Resources.lblCertificate.ToString(), _ThreadCommonParameters.Session);
								_loogingService.LogAction(String.Format(Properties.Resources.UpCertiFile.ToString(), _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
							}
							else
							{
								HandleOperationStatus(_pRWUnit.IP, _pRWUnit.Name, Properties.Resources.OperationInProgress.ToString(), Properties.Resources.msgUpPartialConf.ToString(), _ThreadCommonParameters.Session);
								_loogingService.LogAction(String.Format(Properties.Resources.UpCertiFile.ToString(), _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
							}
							/*Create new thread common parameters*/
							_ThreadCommonParameters = new ThreadCommonParameters(lGeneratedCertificateFilePath, string.Empty, _pDeviceType, _ShellAccess, _pRWUnit.IP, _pMasterDeviceIP, _pMasterDevicePWD, string.Empty, string.Empty, _pIPList, _pUpdateOperationType, _ThreadCommonParameters.Session, _pRWUnit.Name,"sftp",0);
							// Each unit gets its own worker, whose completion goes to
							// workerCertificate_RunWorkerCompleted rather than back to this
							// handler.
							BackgroundWorker uploadCertificateFileWorker = new BackgroundWorker();
							uploadCertificateFileWorker.DoWork += new DoWorkEventHandler(UploadCertificateThread);
							uploadCertificateFileWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(workerCertificate_RunWorkerCompleted);
							uploadCertificateFileWorker.RunWorkerAsync(_ThreadCommonParameters);
						}
						else
						{
							// A unit without a password is counted as finished so the indicator
							// can still turn off. It stays in IPList here, whereas the failure
							// branch removes it.
							RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                            DeviceCount -= 1;
                            if (DeviceCount == 0)
                            {
                                OperationStatusViewModel.ShowProcessing = false;
                            }
                        
							if (_pUpdateOperationType)
							{
								_loogingService.LogAction(String.Format(Properties.Resources.errMsgPasswordUpCert, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
								_loogingService.LogError(String.Format(Properties.Resources.errMsgPasswordUpCert, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
								_statusBarService.DisplayMessage(String.Format(Properties.Resources.errMsgPasswordUpCert, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
								HandleOperationStatus(_pRWUnit.IP, _pRWUnit.Name, Properties.Resources.OperationFailed.ToString(), Properties.Resources.errMsgUpCert.ToString(), _ThreadCommonParameters.Session);
								_logger.Log(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordUpCert, _pRWUnit.IP), Category.Exception, Priority.High);
							}
							else
							{
                            
								_loogingService.LogAction(String.Format(Properties.Resources.errMsgPasswordParCong, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
								_loogingService.LogError(String.Format(Properties.Resources.errMsgPasswordParCong, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
								_statusBarService.DisplayMessage(String.Format(Properties.Resources.errMsgPasswordParCong, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
								HandleOperationStatus(_pRWUnit.IP, _pRWUnit.Name, Properties.Resources.OperationFailed.ToString(), Properties.Resources.errMsgPartConf.ToString(), _ThreadCommonParameters.Session);
								_logger.Log(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordParCong, _pRWUnit.IP), Category.Exception, Priority.High);
							}
						}
					}
				}
				else
				{
                    // On failure only the finished unit is reported, without a RebootMessage; then
                    // at most one further unit is started.
                    HandleError(_pDeviceIP, _ThreadCommonParameters.SSHCommandResponse, _ThreadCommonParameters.Message, string.Empty, _ThreadCommonParameters.Session, _pDeviceName);
					if (_pIPList.Count > 0)
					{
						/*Start operation for another unit with password and else and statemnet specify same only*/
						/*Get reversed list*/
						for (int inx = _pIPList.Count - 1; inx >= 0; inx--)
						{
							// The list is walked from the end, so removing index inx for a unit
							// without a password does not shift the entries still to be visited.
							// Example: with B and C left, C is tried first; if its password lookup
							// fails, C is removed and B is tried next.
							RWUnit _pRWUnit = _pIPList[inx];
							/*Get Device passwords*/
							if (_DevicePassWordService.GetDevicePasswords(_pRWUnit.IP, ref pPassWord, Modules.RWDevice.Properties.Resources.msgPushConfg.ToString(), true, _pRWUnit.Name))
							{
								/*Create shell access*/
								_ShellAccess = new Services.ShellAccess(_pRWUnit.IP, pPassWord, _dialogService);
								if (_pUpdateOperationType)
								{
									HandleOperationStatus(_pRWUnit.IP, _pRWUnit.Name, Properties.Resources.OperationInProgress.ToString(), Properties.Resources.lblCertificate.ToString(), _ThreadCommonParameters.Session);
									_loogingService.LogAction(String.Format(Properties.Resources.UpCertiFile.ToString(), _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
								}
								else
								{
									HandleOperationStatus(_pRWUnit.IP, _pRWUnit.Name, Properties.Resources.OperationInProgress.ToString(), Properties.Resources.msgUpPartialConf.ToString(), _ThreadCommonParameters.Session);
									_loogingService.LogAction(String.Format(Properties.Resources.UpCertiFile.ToString(), _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
								}
								/*Create new thread common parameters*/
								_ThreadCommonParameters = new ThreadCommonParameters(lGeneratedCertificateFilePath, lExistingCertificateFilePath, _pDeviceType, _ShellAccess, _pRWUnit.IP, _pMasterDeviceIP, _pMasterDevicePWD, string.Empty, string.Empty, _pIPList, _pUpdateOperationType, _ThreadCommonParameters.Session, _pRWUnit.Name,"sftp",0);
								// The next unit reuses uploadFileWorker_DoWork with this handler
								// as its completion. Each failed result therefore hands over to
								// one more unit, and the chain ends when the list is empty.
								BackgroundWorker uploadFileWorker = new BackgroundWorker();
								uploadFileWorker.DoWork += new DoWorkEventHandler(uploadFileWorker_DoWork);
								uploadFileWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(uploadFileWorker_RunWorkerCompleted);
								uploadFileWorker.RunWorkerAsync(_ThreadCommonParameters);
                                // Only one unit is started per failed result; the rest wait in
                                // IPList for the next completion of this handler.
                                break;
							}
							else
							{
                                	// Here the skipped unit is both counted down and removed,
                                	// keeping DeviceCount and the list in step.
                                	DeviceCount -= 1;
                                  _pIPList.RemoveAt(inx);
                                if (DeviceCount == 0)
                                {
                                    OperationStatusViewModel.ShowProcessing = false;
                                }
								if (_pUpdateOperationType)
								{
									_loogingService.LogAction(String.Format(Properties.Resources.errMsgPasswordUpCert, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
									_loogingService.LogError(String.Format(Properties.Resources.errMsgPasswordUpCert, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
									_statusBarService.DisplayMessage(String.Format(Properties.Resources.errMsgPasswordUpCert, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
									HandleOperationStatus(_pRWUnit.IP, _pRWUnit.Name, Properties.Resources.OperationFailed.ToString(), Properties.Resources.errMsgUpCert.ToString(), _ThreadCommonParameters.Session);
									_logger.Log(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordUpCert, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())), Category.Exception, Priority.High);
								}
								else
								{
									_loogingService.LogAction(String.Format(Properties.Resources.errMsgPasswordParCong, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
									_loogingService.LogError(String.Format(Properties.Resources.errMsgPasswordParCong, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
									_statusBarService.DisplayMessage(String.Format(Properties.Resources.errMsgPasswordParCong, _pRWUnit.IP.ToString() + Helper.GetName(_pRWUnit.IP.ToString(), _pRWUnit.Name.ToString())));
									HandleOperationStatus(_pRWUnit.IP, _pRWUnit.Name, Properties.Resources.OperationFailed.ToString(), Properties.Resources.errMsgPartConf.ToString(), _ThreadCommonParameters.Session);
									_logger.Log(string.Format(Modules.RWDevice.Properties.Resources.errMsgPasswordParCong, _pRWUnit.IP), Category.Exception, Priority.High);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed, and no further worker is started, so units
				// still in IPList are not processed by this handler.
				RWExceptionHandler.HandleException(ex);
				_logger.Log(Modules.RWDevice.Properties.Resources.msgUpCertiFileEx.ToString(), Category.Exception, Priority.High);
			}
		}

		#endregion

		#region Helper Methods
        /// <summary>
        /// Runs on the worker thread for one unit and returns its report through e.Result. Each
        /// stage runs only when its value is non-blank after Trim, in this order: admin page
        /// password, root login password, NTP server address, then certificate upload or reboot.
        /// RegisterComplete is called after each stage, whether or not the stage ran.
        /// </summary>
        void UploadCertificateThread(object sender, DoWorkEventArgs e)
		{
			ThreadCommonParameters _ThreadCommonParameters = null;
			Response _pResponse = new Response();
            try
            {
				_ThreadCommonParameters = e.Argument as ThreadCommonParameters;
				string lPushGeneratedCertificateFilePath = _ThreadCommonParameters.Param1;
				string lExistingCertificateFilePath = _ThreadCommonParameters.Param2;
				string _pDeviceIPAddress = _ThreadCommonParameters.DeviceIP;
				string _pDeviceName = _ThreadCommonParameters.DeviceName;
				string _pMasterDeviceIP = _ThreadCommonParameters.MasterDeviceIP;
				string _pMasterDevicePWD = _ThreadCommonParameters.MasterDevicePWD;
				string _pDeviceType = _ThreadCommonParameters.DeviceType;
				ShellAccess _ShellAccess = _ThreadCommonParameters.ShellAccess;

				if (_pMasterDeviceIP.ToString().Trim().Length > 0)
				{
					// The value carried in MasterDeviceIP is what gets written as adminpagepw.
					// This is the first stage, so it assigns Message instead of appending to it.
					_pResponse = _ShellAccess.UpdateProperty("adminpagepw", _pMasterDeviceIP);
					if (_pResponse.OperationStatus == Common.Enum.Status.Success)
					{
						_ThreadCommonParameters.Message = "Admin password value update done";
					}
					else if (_pResponse.OperationStatus == Common.Enum.Status.ConnectionFailed)
					{
						_ThreadCommonParameters.Message = "Admin password update fail. Either password is incorrect or could not connect to device.";
					}
					else
					{
						_ThreadCommonParameters.Message = "Admin password update fail";
					}
				}
				RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
				if (_pDeviceType.ToString().Trim().Length > 0)
				{
					_pResponse = _ShellAccess.UpdateProperty("rootloginpw", _pDeviceType); //Root login password is device type result

					if (_pResponse.OperationStatus == Common.Enum.Status.Success)
					{
						// Each later stage appends with a newline when earlier stages already
						// wrote text, so the report has one line per stage in the order they ran.
						if (_ThreadCommonParameters.Message.Length > 0)
							_ThreadCommonParameters.Message = _ThreadCommonParameters.Message + Environment.NewLine + "Root password value update done";
						else
							_ThreadCommonParameters.Message = "Root password value update done";
						// Once the device accepts the new root password, the stored password is
						// replaced and ShellAccess.DeviceRootPassword is updated. The certificate
						// upload below authenticates with DeviceRootPassword, so it uses the new
						// value.
						_DevicePassWordService.RemoveDevicePassword(_pDeviceIPAddress);
						_DevicePassWordService.AddDevicePasswords(_pDeviceIPAddress, _pDeviceType);
						_ShellAccess.DeviceRootPassword = _pDeviceType;
					}
					else if (_pResponse.OperationStatus == Common.Enum.Status.ConnectionFailed)
					{
						if (_ThreadCommonParameters.Message.Length > 0)
							_ThreadCommonParameters.Message = _ThreadCommonParameters.Message + Environment.NewLine + "Root password update fail. Either password is incorrect or could not connect to device.";
						else
							_ThreadCommonParameters.Message = "Root password update fail. Either password is incorrect or could not connect to device.";
					}
					else
					{
						if (_ThreadCommonParameters.Message.Length > 0)
							_ThreadCommonParameters.Message = _ThreadCommonParameters.Message + Environment.NewLine + "Root password update fail";
						else
							_ThreadCommonParameters.Message = "Root password update fail";
					}
				}
				RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
				// MasterDevicePWD carries the NTP server address written in this stage.
				if (_pMasterDevicePWD.ToString().Trim().Length > 0)
				{
					_loogingService.LogAction(string.Format(Properties.Resources.NtpAddress, _pDeviceIPAddress + Helper.GetName(_pDeviceIPAddress, _pDeviceName)));
					_pResponse = _ShellAccess.UpdateProperty("ntpserveraddress", _pMasterDevicePWD);
					if (_pResponse.OperationStatus == Common.Enum.Status.Success)
					{
						if (_ThreadCommonParameters.Message.Length > 0)
							_ThreadCommonParameters.Message = _ThreadCommonParameters.Message + Environment.NewLine + "NTP server address update done";
						else
							_ThreadCommonParameters.Message = "NTP server address update done";
					}
					else if (_pResponse.OperationStatus == Common.Enum.Status.ConnectionFailed)
					{
						if (_ThreadCommonParameters.Message.Length > 0)
							_ThreadCommonParameters.Message = _ThreadCommonParameters.Message + Environment.NewLine + "NTP server setting update fail. Either password is incorrect or could not connect to device.";
						else
							_ThreadCommonParameters.Message = "NTP server setting update fail. Either password is incorrect or could not connect to device.";
					}
					else
					{
						if (_ThreadCommonParameters.Message.Length > 0)
							_ThreadCommonParameters.Message = _ThreadCommonParameters.Message + Environment.NewLine + "NTP server setting update fail";
						else
							_ThreadCommonParameters.Message = "NTP server setting update fail";
					}
				}
				RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
				// At this point _pResponse holds whatever the last update stage returned, or the
				// fresh Response when no stage ran. Its status decides which failure text is used
				// below.
				if (lPushGeneratedCertificateFilePath.ToString().Trim().Length > 0)
				{
					if (!UploadLocalCertficate(_pDeviceIPAddress, _ShellAccess))
					{
						// When the last update stage reported ConnectionFailed, that status is
						// kept and errMsgUpCert is appended; otherwise the status is forced to
						// Failure. In both cases SSHCommandResponse ends up with a status other
						// than Success.
						if (_pResponse.OperationStatus != Fenvalor.Application.RWAdmin.Common.Enum.Status.ConnectionFailed)
						{
							_pResponse.OperationStatus = Fenvalor.Application.RWAdmin.Common.Enum.Status.Failure;
							if (_ThreadCommonParameters.Message.Length > 0)
								_ThreadCommonParameters.Message = _ThreadCommonParameters.Message + Environment.NewLine + Properties.Resources.msgUpCertiFail.ToString();
							else
								_ThreadCommonParameters.Message = Properties.Resources.msgUpCertiFail.ToString();
						}
						else
						{
							if (_ThreadCommonParameters.Message.Length > 0)
								_ThreadCommonParameters.Message = _ThreadCommonParameters.Message + Environment.NewLine + Properties.Resources.errMsgUpCert.ToString();
							else
								_ThreadCommonParameters.Message = Properties.Resources.errMsgUpCert.ToString();
						}

						_pResponse.ErrorMessage = Properties.Resources.msgUpCertiFileFail.ToString();
						// Convert.ToString turns a null ErrorInfo into an empty string before the
						// upload failure text is appended.
						_pResponse.ErrorInfo = Convert.ToString(_pResponse.ErrorInfo) + _pResponse.ErrorMessage.ToString();
					}
					else
					{
						if (_ThreadCommonParameters.Message.Length > 0)
							_ThreadCommonParameters.Message = _ThreadCommonParameters.Message + Environment.NewLine + Properties.Resources.msgCerUpDone.ToString();
						else
							_ThreadCommonParameters.Message = Properties.Resources.msgCerUpDone.ToString();
						// UploadLocalCertficate already reboots the unit after a successful
						// upload, so only the reboot notice is recorded here. _pResponse keeps the
						// value the last update stage gave it.
						_ThreadCommonParameters.RebootMessage = Properties.Resources.msgRebootOpr.ToString();
					}
				}
				else
				{
					// Without a certificate, the unit is rebooted only when an admin password or
					// an NTP address was sent; a root password change alone does not trigger a
					// reboot.
					if (_pMasterDeviceIP.ToString().Trim().Length > 0 || _pMasterDevicePWD.ToString().Trim().Length > 0)
					{
						_pResponse = _ShellAccess.RebootUnit();
						if (_pResponse.OperationStatus == Common.Enum.Status.Success)
						{
							_ThreadCommonParameters.RebootMessage = Properties.Resources.msgRebootOpr.ToString();
						}
						else if (_pResponse.OperationStatus == Common.Enum.Status.ConnectionFailed)
						{
							_ThreadCommonParameters.RebootMessage = Properties.Resources.errMsgUpReboot.ToString();
						}
						else
						{
							_ThreadCommonParameters.RebootMessage = Properties.Resources.msgRebootFail.ToString();
						}
					}
				}
				RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

				// The report goes back through e.Result, which the completion handler reads as
				// RunWorkerCompletedEventArgs.Result.
				_ThreadCommonParameters.SSHCommandResponse = _pResponse;
				e.Result = _ThreadCommonParameters;
			}
            catch (Exception ex)
            {
				// The catch still fills e.Result, with a Failure response and the exception text
				// appended, so the completion handler receives the parameters instead of an error.
				// It also switches the status bar processing off.
				_pResponse.OperationStatus = Common.Enum.Status.Failure;
				_pResponse.ErrorMessage = _pResponse.ErrorMessage + ex.Message;
				_ThreadCommonParameters.SSHCommandResponse = _pResponse;
				e.Result = _ThreadCommonParameters;
                _statusBarService.ProcessingOff();
                RWExceptionHandler.HandleException(ex);
				_logger.Log(Modules.RWDevice.Properties.Resources.msgUpCertiFileEx.ToString(), Category.Exception, Priority.High);
            }
		}

		/// <summary>
		/// Upload Certificate field to the device
		/// </summary>
		/// <param name="lDeviceIpAddress">device ip address</param>
		/// <param name="lShellAccess">shell access to the device</param>

		private Boolean UploadLocalCertficate(string lDeviceIpAddress, ShellAccess lShellAccess)
		{
			// Returns true only when the upload succeeded and the reboot was requested; every
			// other path, including any exception, returns false.
			try
			{
				String lTargetUrl;
                string lUploadUserName = string.Empty;
				String lLocalFilePath;
				Response _pResponse = null;
                Response _pPRotocolResponse = null;


				// The device type decides the target path, user name and protocol. A null Result
				// makes ToString throw, which the outer catch turns into false.
				_pResponse = lShellAccess.GetDeviceType();
				if (_pResponse.Result.ToString() == "RW10")
				{
					// RW10 units always use plain FTP to a fixed path, because _pPRotocolResponse
					// stays null on this branch and the SFTP check below fails. The user name
					// comes from the ftpRW10Pwd setting.
					lTargetUrl = string.Format("ftp://{0}/{1}", lDeviceIpAddress, "/opt/jre/lib/security/cacerts");
					lUploadUserName = ConfigurationSettings.GetAppSetingValue("ftpRW10Pwd").ToString();
					_pResponse = lShellAccess.AccessRightSet("/opt/jre/lib/security/cacerts");
				}
				else
				{
					string lFilePath = "/opt/ejre1.6.0_10/lib/security/cacerts"; 
					try
					{
					Response _pFWVerResponse = lShellAccess.GetDeviceVersion();
					if (Helper.CompareVersions(_pFWVerResponse.Result, "4.6.0.5") >= 0)
					{
						 lFilePath = "/opt/java/lib/security/cacerts"; 
					 
					}else
					{
						lFilePath = "/opt/ejre1.6.0_10/lib/security/cacerts"; 
					}
					}catch
					{
					}
					lTargetUrl = string.Format("ftp://{0}/{1}", lDeviceIpAddress, lFilePath);
					lUploadUserName = ConfigurationSettings.GetAppSetingValue("PuttyUser").ToString();
					_pResponse = lShellAccess.AccessRightSet(lFilePath);
                    _pPRotocolResponse = lShellAccess.GetFileTransferProtocol();
					if ( _pPRotocolResponse.Result.Equals("sftp"))
					{
						lTargetUrl = lTargetUrl.Replace("ftp://", "sftp://");
					}

				}
				// The local file sent is always the CERTIFICATE_COPY_PATH copy, whatever the
				// device type.
				lLocalFilePath = CERTIFICATE_COPY_PATH;
				// The upload runs only if AccessRightSet on the target path succeeded; that call's
				// status is the one checked here, not the status of the protocol or version
				// lookups.
				if (_pResponse.OperationStatus == Common.Enum.Status.Success)
				{
					try
					{
						bool lUploaded = false;

                        // Both helpers receive the same user, DeviceRootPassword and local file.
                        // The null check covers the RW10 branch, where no protocol was queried.
                        if (_pPRotocolResponse != null && _pPRotocolResponse.Result.Equals("sftp"))
                        {
                            lUploaded = Helper.UploadFileToServerUsingSFTP(lTargetUrl, lUploadUserName, lShellAccess.DeviceRootPassword.ToString(), lLocalFilePath.ToString(), true,null);
                        }
                        else
                        {
                            lUploaded = Helper.UploadFileToServer(lTargetUrl, lUploadUserName, lShellAccess.DeviceRootPassword.ToString(), lLocalFilePath.ToString(), true,null);
                        }
						RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

						// If the helper returns false, the reboot is skipped and control falls
						// through to return false after one RegisterComplete call.
						if (lUploaded == true)
						{
							// The reboot's own status is not examined; requesting the reboot is
							// enough to return true.
							_pResponse = lShellAccess.RebootUnit();
							RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

							return true;
						}
					}
					catch (Exception ex)
					{
						RWExceptionHandler.HandleException(ex);
						return false;
					}
				}
				else
				{
					// The two calls here match the two made on the upload-and-reboot path, one
					// after the upload and one after the reboot.
					RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

					RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
				}
				return false;

			}
			catch (Exception ex)
			{
				// Any exception during type, path or permission handling is reported and logged.
				// The method then returns false, so the caller records a certificate upload
				// failure.
				RWExceptionHandler.HandleException(ex);
				_logger.Log(Modules.RWDevice.Properties.Resources.msgUpCertiFileEx.ToString(), Category.Exception, Priority.High);
				return false;
			}
		}

		#endregion
	}
}

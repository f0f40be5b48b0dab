/*
 * Runs the LogViaFTP, SNMP, WPA802dot1x, sync connector, rebuild and reboot actions picked from
 * the front panel's context menu for the selected devices. Each settings action stores the menu
 * arguments and opens its own settings dialog, prefilled from the parameters those arguments
 * carry. Only if that dialog closes with OK are the entered values copied into a parameter object
 * on this view model. A confirmed run then follows the same steps in every method: reset the
 * shared OperationStatusViewModel, record the device count and a new session id, post ready
 * messages, clear _bOperationStarted, start _ProgressTimer at 10 ms and open the status dialog.
 * Rebuild and reboot have no settings dialog and ask for a yes/no answer in a warning dialog
 * instead; an exception escaping any method is handled, logged and shown in an error dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using Unity;

using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using System.Windows.Threading;


namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{   
    public partial class FrontPanelViewModel : BaseViewModel
    
    {
        /// <summary>
        /// Handles the LogViaFTP action: collects settings in a LogViaFTPViewModel and, on OK,
        /// stores them in LogViaFTPParameters and starts the status run. Cancelling the settings
        /// dialog ends the method with nothing started, although _pContextMenuCommandEventsArgs has
        /// already been replaced by then.
        /// </summary>
        private void LogViaFTPDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                // Stored before any dialog opens, so the field reflects this menu invocation even
                // when the user cancels the settings dialog.
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                // Invoke the LogViaFTP Dialog to capture the inputs
                using (LogViaFTPViewModel LogViaFTP = new LogViaFTPViewModel(_container, _dialogService))
                {
                    // Resolved here rather than reused, because _dialogOptions is a shared field
                    // that every method in this file overwrites with its own title.
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblLogViaFTPHeader.ToString();
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;

                    // Prefill only when the arguments carry earlier LogViaFTP values; otherwise
                    // the dialog shows whatever its view model starts with.
                    if (pContextMenuCommandEventsArgs.LogViaFTPParameters != null)
                       {
                        // If any assignment throws, the rest are skipped and the dialog still
                        // opens with the fields set so far, because this catch keeps the exception
                        // from reaching the outer handler.
                        try
                          {   
                           LogViaFTP.bisuploadLogEnabled_logUpload = pContextMenuCommandEventsArgs.LogViaFTPParameters.bisuploadLogEnabled_logUpload;
                           LogViaFTP.strftpLocation_logUpload = pContextMenuCommandEventsArgs.LogViaFTPParameters.ftpLocation_logUpload;                              
                           LogViaFTP.strftpPassword_logUpload = pContextMenuCommandEventsArgs.LogViaFTPParameters.ftpPassword_logUpload;
                           LogViaFTP.strftpUserName_logUpload = pContextMenuCommandEventsArgs.LogViaFTPParameters.ftpUserName_logUpload;                    
                          }   
                           catch (Exception ex)
                         {
                          string strErr = ex.Message ?? "";
                         }
                    }  //if

                    // The outcome is read from _DialogOperation as soon as this call returns.
                    _dialogService.OpenEmptyDialog(LogViaFTP, _dialogOptions);

                    
                    // Only an OK result starts a run; any other result leaves the status view and
                    // the stored parameters as they were.
                    if (LogViaFTP._DialogOperation == Common.Enum.DialogOperation.OK)
                    {
                        //Clear the Results (left from the prior run...)
                        OperationStatusViewModel.StatusOfDevices.Clear();
                        // Clearing first empties the old collection for anything still holding it;
                        // the new instance then takes its place for this run.
                        OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();

                        // Puts the status dialog into its running state: processing shown, OK
                        // disabled, Cancel offered and any earlier cancel request cleared.
                        OperationStatusViewModel.ShowProcessing = true;
                        OperationStatusViewModel.EnableOK = false;
                        OperationStatusViewModel.ShowCancel = true;
                        OperationStatusViewModel.IsCancel = false;                        
                        // With no devices selected this is 0 and the run still starts; a null
                        // SelectedDevices throws here and ends in the outer catch.
                        DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;
                        // The session id is the current local time in the current culture's
                        // default date and time format. The same string is kept in _Session and
                        // passed to AddReadyMessage.
                        _Session = DateTime.Now.ToString();
                        string sessionid = _Session;
                        // Ready messages for the selected devices' IPs and names are posted under
                        // this session before the timer starts.
                        AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), sessionid);
                        // The values are read from the dialog view model now, since that view
                        // model is disposed when the using block ends.
                        LogViaFTPParameters = new LogViaFTPValues(LogViaFTP.bisuploadLogEnabled_logUpload, LogViaFTP.strftpLocation_logUpload, LogViaFTP.strftpUserName_logUpload, LogViaFTP.strftpPassword_logUpload);
                        // Cleared before the timer starts, so the flag is false from the first
                        // tick of this run onward.
                        _bOperationStarted = false;
                        // The TimeSpan arguments are days, hours, minutes, seconds and
                        // milliseconds, so the interval is 10 ms.
                        _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        _ProgressTimer.Start();
                        // Options are resolved again for the status dialog and given the same
                        // title as the settings dialog.
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblLogViaFTPHeader.ToString();
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        // The status dialog opens while still inside the using block, so the
                        // settings view model is disposed only after this call returns.
                        _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);

                    }

                }

            }
            catch (Exception ex)
            {
                // Every failure in the method ends here, including one during the status setup. It
                // goes to the shared handler, is logged at high priority and is shown to the user,
                // with the same msgPartialUpdate resources that every method in this file uses.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);

                _dialogService.OpenErrorDialog(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateErr.ToString());
            }
            finally
            {

            }

        }

        /// <summary>
        /// Follows the same steps as LogViaFTPDevices for the SNMP settings. The dialog is
        /// prefilled from the arguments' SNMPParameters, and on OK the entered values become
        /// SNMPParameters and the status run starts.
        /// </summary>
        private void SNMPDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                // As in LogViaFTPDevices, the arguments are stored before the dialog, so a
                // cancelled SNMP dialog still replaces them.
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                // Invoke the SNMP Dialog to capture the inputs
                using (SNMPViewModel SNMP = new SNMPViewModel(_container, _dialogService))
                {
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblSNMPHeader.ToString();
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;

                    // Prefill only when earlier SNMP values exist; the v3 security fields are
                    // copied together with the basic ones.
                    if (pContextMenuCommandEventsArgs.SNMPParameters != null)
                    {
                        // An exception from any step, including LoadIPList, silently skips the
                        // rest of the prefill, and the dialog opens with the fields set so far.
                        try
                        {
                            SNMP.bissnmpenabled = pContextMenuCommandEventsArgs.SNMPParameters.bissnmpenabled;
                            SNMP.strsnmpContact = pContextMenuCommandEventsArgs.SNMPParameters.snmpContact;
                            SNMP.strsnmpLocation = pContextMenuCommandEventsArgs.SNMPParameters.snmpLocation;
                            SNMP.strsnmpManager = pContextMenuCommandEventsArgs.SNMPParameters.snmpManager;
                            SNMP.bsnmpV3SecurityLevel = pContextMenuCommandEventsArgs.SNMPParameters.bsnmpV3SecurityLevel;
                            SNMP.strsnmpcommunity = pContextMenuCommandEventsArgs.SNMPParameters.snmpcommunity;
                            // The IP list goes in through LoadIPList rather than a property. On OK
                            // it is read back from strsnmpIPList.
                            SNMP.LoadIPList(pContextMenuCommandEventsArgs.SNMPParameters.snmpIPList);
                            SNMP.strsnmpV3SecName = pContextMenuCommandEventsArgs.SNMPParameters.snmpV3SecName;
                            SNMP.strsnmpV3AuthProtocol = pContextMenuCommandEventsArgs.SNMPParameters.snmpV3AuthProto;
                            SNMP.strsnmpV3AuthKey = pContextMenuCommandEventsArgs.SNMPParameters.snmpV3AuthKey;
                            SNMP.strsnmpV3PrivacyProtocol = pContextMenuCommandEventsArgs.SNMPParameters.snmpV3PrivProto;
                            SNMP.strsnmpV3PrivacyKey = pContextMenuCommandEventsArgs.SNMPParameters.snmpV3PrivKey;

                        }
                        catch (Exception)
                        {
                        }
                    }  //if

                    // The dialog's result is checked through _DialogOperation once this returns.
                    _dialogService.OpenEmptyDialog(SNMP, _dialogOptions);


                    if (SNMP._DialogOperation == Common.Enum.DialogOperation.OK)
                    {
                        //Clear the Results (left from the prior run...)
                        OperationStatusViewModel.StatusOfDevices.Clear();
                        // As in LogViaFTPDevices, the old results are emptied before the
                        // collection is replaced.
                        OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();

                        OperationStatusViewModel.ShowProcessing = true;
                        OperationStatusViewModel.EnableOK = false;
                        OperationStatusViewModel.ShowCancel = true;
                        OperationStatusViewModel.IsCancel = false;
                        DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;
                        _Session = DateTime.Now.ToString();
                        string sessionid = _Session;
                        AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), sessionid);
                        // Twelve values are passed in this order: enabled flag, community,
                        // manager, location, contact and IP list, then the v3 security level,
                        // name, auth protocol and key, and privacy protocol and key.
                        SNMPParameters = new SNMPValues(SNMP.bissnmpenabled, SNMP.strsnmpcommunity, SNMP.strsnmpManager, SNMP.strsnmpLocation, SNMP.strsnmpContact, SNMP.strsnmpIPList,
                                                       SNMP.bsnmpV3SecurityLevel, SNMP.strsnmpV3SecName, SNMP.strsnmpV3AuthProtocol, SNMP.strsnmpV3AuthKey, SNMP.strsnmpV3PrivacyProtocol, SNMP.strsnmpV3PrivacyKey);
                        _bOperationStarted = false;
                        _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        // The timer starts before the status dialog opens, at the same 10 ms
                        // interval as every other action here.
                        _ProgressTimer.Start();                                            
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblSNMPHeader.ToString();
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);
                    }

                }

            }
            catch (Exception ex)
            {
                // Same error path as the other actions: handled, logged at high priority and shown
                // in an error dialog.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);

                _dialogService.OpenErrorDialog(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateErr.ToString());
            }
            finally
            {

            }

        }


          //If the proposed value is not the "not set" marker string then we return the new value, otherwise we return the old one.
          private string CopyOnlyIfSet( string original, string proposed)
          {
          // Returns proposed unless it equals the marker string exactly, using an ordinal,
          // case-sensitive compare; in that case original is kept. With original "abc", a proposed
          // "xyz" gives "xyz" and the marker gives "abc". An empty proposed string is not the
          // marker, so it replaces original, and a null proposed makes the Equals call throw
          // NullReferenceException.
          if  (!proposed.Equals("_._._.n0t-s3T._._._"))
              return proposed;
          return original;
          }

        /// <summary>
        /// Follows the same steps for the WPA802dot1x settings. The difference is that most text
        /// fields are prefilled through CopyOnlyIfSet, so a stored marker value leaves the dialog's
        /// own current value in place.
        /// </summary>
        private void WPADevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                // Invoke the WPA802dot1x Dialog to capture the inputs
                using (WPA802dot1xViewModel WPA = new WPA802dot1xViewModel(_container, _dialogService))
                {
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblWPA802dot1xHeader.ToString();
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;

                    // Prefill only when earlier WPA802dot1x values exist; otherwise the dialog
                    // opens with its own values.
                    if (pContextMenuCommandEventsArgs.WPA802dot1xParameters != null)
                    {
                        try
                        {
                            // The enable flag and both passwords are copied as they are, marker or
                            // not.
                            WPA.bis_wpa_enable = pContextMenuCommandEventsArgs.WPA802dot1xParameters.bis_wpa_enable;
                            WPA.strwpa_password = pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_password;
                            WPA.strwpa_privatekey_password = pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_privatekey_password;

                            //Update the text fields, only if they were changed
                            WPA.strwpa_anonymousidentity = CopyOnlyIfSet(WPA.strwpa_anonymousidentity, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_anonymousidentity);
                            // Each of these keeps the dialog's current value when the stored one
                            // is the marker, and takes the stored value otherwise.
                            WPA.strwpa_auth_type = CopyOnlyIfSet(WPA.strwpa_auth_type, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_auth_type);
                            WPA.strwpa_identity = CopyOnlyIfSet(WPA.strwpa_identity, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_identity);
                            WPA.strwpa_inner_auth_type = CopyOnlyIfSet(WPA.strwpa_inner_auth_type, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_inner_auth_type);
                            WPA.strwpa_peap_version = CopyOnlyIfSet(WPA.strwpa_peap_version, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_peap_version);
                            WPA.strwpa_tls_version = CopyOnlyIfSet(WPA.strwpa_tls_version, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_tls_version);
                            WPA.strwpa_username = CopyOnlyIfSet(WPA.strwpa_username, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_username);

                            // Certificate and key fields follow the same rule. A null stored value
                            // makes CopyOnlyIfSet throw; the catch below swallows it and every
                            // later field keeps its current value.
                            WPA.CACert = CopyOnlyIfSet(WPA.CACert, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_CACert);
                            WPA.UserCert = CopyOnlyIfSet(WPA.UserCert, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_UserCert);
                            WPA.PrivateKey = CopyOnlyIfSet(WPA.PrivateKey, pContextMenuCommandEventsArgs.WPA802dot1xParameters.wpa_PrivateKey);
                        }
                        catch (Exception)
                        {
                        }
                    }  //if

                    // As in the other settings actions, the result is read from _DialogOperation
                    // once this returns.
                    _dialogService.OpenEmptyDialog(WPA, _dialogOptions);


                    if (WPA._DialogOperation == Common.Enum.DialogOperation.OK)
                    {
                        //Clear the Results (left from the prior run...)
                        OperationStatusViewModel.StatusOfDevices.Clear();
                        // The previous run's results are cleared and replaced before the new
                        // session starts.
                        OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();

                        OperationStatusViewModel.ShowProcessing = true;
                        OperationStatusViewModel.EnableOK = false;
                        OperationStatusViewModel.ShowCancel = true;
                        OperationStatusViewModel.IsCancel = false;
                        // Device count and session id are set up the same way as in
                        // LogViaFTPDevices.
                        DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;
                        _Session = DateTime.Now.ToString();
                        string sessionid = _Session;
                        AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), sessionid);

                        // Thirteen values are passed: the enable flag, then auth type, TLS
                        // version, identity, anonymous identity, PEAP version, inner auth type,
                        // username, the two passwords, and the three certificate and key fields.
                        WPA802dot1xParameters = new WPA802dot1xValues(WPA.bis_wpa_enable, WPA.strwpa_auth_type, WPA.strwpa_tls_version, WPA.strwpa_identity, WPA.strwpa_anonymousidentity,
                                                                      WPA.strwpa_peap_version, WPA.strwpa_inner_auth_type, WPA.strwpa_username, WPA.strwpa_password, WPA.strwpa_privatekey_password,
                                                                      WPA.CACert, WPA.UserCert, WPA.PrivateKey);
                        _bOperationStarted = false;
                        _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        // The timer starts before the status dialog opens, at the same 10 ms
                        // interval as the other actions.
                        _ProgressTimer.Start();
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblWPA802dot1xHeader.ToString();
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);
                    }

                }

            }
            catch (Exception ex)
            {
                // Same error path as the other actions in this file.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);

                _dialogService.OpenErrorDialog(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateErr.ToString());
            }
            finally
            {

            }

        }

        /// <summary>
        /// Follows the same steps for the sync connector settings, with two differences. When the
        /// arguments carry no ConnectorParameters, the dialog starts with the connector enabled. On
        /// OK, GlobalSyncErrorCode is reset to -1 before the run.
        /// </summary>
        private void SyncDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                // Invoke the Sync Connector Dialog to capture the inputs
                using (SyncConnectorViewModel Sync = new SyncConnectorViewModel(_container, _dialogService))
                {
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblSyncConnectorHeader.ToString();
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                    // Nine stored values are copied when present. The skip flag, prompt and CSV
                    // file fields are not prefilled, so they reach ConnectorValues only from the
                    // dialog itself.
                    if (pContextMenuCommandEventsArgs.ConnectorParameters != null)
                    {
                        try
                        {
                            // As in the other prefill blocks, an exception here silently skips the
                            // remaining fields.
                            Sync.bisConnectorEnabled_Sync = pContextMenuCommandEventsArgs.ConnectorParameters.connector_enable;                            
                            Sync.strConnectorURL_Sync = pContextMenuCommandEventsArgs.ConnectorParameters.connector_url;
                            Sync.strConnectorAuthMode_Sync = pContextMenuCommandEventsArgs.ConnectorParameters.connector_authentication_mode;
                            Sync.strConnectorUsername_Sync = pContextMenuCommandEventsArgs.ConnectorParameters.connector_username;
                            Sync.strConnectorPassword_Sync = pContextMenuCommandEventsArgs.ConnectorParameters.connector_password;
                            Sync.strConnectorPollInterval_Sync = pContextMenuCommandEventsArgs.ConnectorParameters.connector_poll_interval;
                            Sync.strConnectorTimeFromServer_Sync = pContextMenuCommandEventsArgs.ConnectorParameters.connector_time_from_server;
                            Sync.strConnectorRoomID_Sync = pContextMenuCommandEventsArgs.ConnectorParameters.connector_room_ID;
                            Sync.strConnectorRoomPW_Sync = pContextMenuCommandEventsArgs.ConnectorParameters.connector_room_PW;
                        }

                        catch (Exception)
                        {
                        }                                                
                    }
                    else
                    {
                        try
                        {
                            // With no stored parameters, the dialog opens with the connector
                            // enabled rather than with the view model's own default.
                            Sync.bisConnectorEnabled_Sync = true ;

                        }

                        catch (Exception)
                        {
                        }  
                    }

                    // The result is read from _DialogOperation once this returns.
                    _dialogService.OpenEmptyDialog(Sync, _dialogOptions);

                    if (Sync._DialogOperation == Common.Enum.DialogOperation.OK)
                    {
                        //Clear the Results (left from the prior run...)
                        OperationStatusViewModel.StatusOfDevices.Clear();
                        // The previous run's results are cleared and replaced, as in the other
                        // actions.
                        OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();

                        OperationStatusViewModel.ShowProcessing = true;
                        OperationStatusViewModel.EnableOK = false;
                        OperationStatusViewModel.ShowCancel = true;
                        OperationStatusViewModel.IsCancel = false;
                        DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;
                        _Session = DateTime.Now.ToString();
                        string sessionid = _Session;
                        AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), sessionid);
                        // Reset to -1 on each confirmed run, after the ready messages are posted
                        // and before the timer starts.
                        GlobalSyncErrorCode = -1;

                        // Built before the timer starts, so it holds this run's connector values
                        // from the first tick. The skip, prompt and CSV file values are passed
                        // last or near last and come only from the dialog.
                        ConnectorParameters = new ConnectorValues(Sync.bisConnectorEnabled_Sync, Sync.bisConnectorSkip_Sync,
                                                                  Sync.strConnectorURL_Sync, Sync.strConnectorAuthMode_Sync, Sync.strConnectorUsername_Sync,
                                                                  Sync.strConnectorPassword_Sync, Sync.strConnectorPollInterval_Sync, Sync.strConnectorTimeFromServer_Sync,
                                                                  Sync.strConnectorRoomID_Sync, Sync.strConnectorRoomPW_Sync, Sync.strConnectorPrompt_Sync,Sync.strConnectorCSVFile_Sync);
                        _bOperationStarted = false;
                        _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        // The timer starts before the status dialog opens, at the same 10 ms
                        // interval as the other actions.
                        _ProgressTimer.Start();
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblSyncConnectorHeader.ToString();
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);


                    }
                    
                }

            }
            catch (Exception ex)
            {
                // Same error path as the other actions in this file.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);

                _dialogService.OpenErrorDialog(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateErr.ToString());
            }
            finally
            {

            }

        }
        /// <summary>
        /// Starts a rebuild of the selected devices after a yes/no warning. No settings dialog is
        /// shown and no parameter object is built, so the run depends only on the stored menu
        /// arguments and the status setup.
        /// </summary>
        private void RebuildDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                // OpenWarningDialog returns a nullable bool, which the check below reads.
                Nullable<bool> ret = _dialogService.OpenWarningDialog(RWAdmin.Modules.RWDevice.Properties.Resources.msgRebuildConfirm);
                // A null result, where the dialog closed without an answer, is treated as false.
                // Anything but an explicit true cancels the rebuild.
                if (ret != true)
                {
                    // A cancellation is written to the logger at low priority, and to
                    // _loogingService as both an action entry and an error entry.
                    _logger.Log(RWAdmin.Modules.RWDevice.Properties.Resources.msgUserRebuildCancel, Category.Info, Priority.Low);
                    _loogingService.LogAction(RWAdmin.Modules.RWDevice.Properties.Resources.msgUserRebuildCancel);
                    _loogingService.LogError(RWAdmin.Modules.RWDevice.Properties.Resources.msgUserRebuildCancel);
                    return;
                }


                // Unlike the settings actions, the arguments are stored only after confirmation,
                // so a cancelled rebuild leaves the previous _pContextMenuCommandEventsArgs in
                // place.
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                //Clear the Results (left from the prior run...)
                OperationStatusViewModel.StatusOfDevices.Clear();
                // The old results are emptied before the collection is replaced, as in the
                // settings actions.
                OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();

                OperationStatusViewModel.ShowProcessing = true;
                OperationStatusViewModel.EnableOK = false;
                OperationStatusViewModel.ShowCancel = true;
                OperationStatusViewModel.IsCancel = false;
                // With no devices selected this is 0 and the run still starts.
                DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;

                // The session id is the current local time in the current culture's default
                // format.
                _Session = DateTime.Now.ToString();
                string sessionid = _Session;
                AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), sessionid);

                // Cleared before the timer starts, so the flag is false from the first tick of
                // this run onward.
                _bOperationStarted = false;
                _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                _ProgressTimer.Start();    
                _dialogOptions = _container.Resolve<IDialogOptions>();
                // The status dialog gets the lblRebuildHeader title, since no settings dialog set
                // one earlier.
                _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblRebuildHeader.ToString();
                _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);

            }
            catch (Exception ex)
            {
                // Same error path as the other actions in this file.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);

                _dialogService.OpenErrorDialog(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateErr.ToString());
            }
            finally
            {

            }

        }

        /// <summary>
        /// Follows the same steps as RebuildDevices with the reboot confirmation text and the
        /// lblRebootHeader title. A cancelled reboot logs the same msgUserRebuildCancel resource to
        /// all three log targets.
        /// </summary>
        private void RebootDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                // The warning dialog's nullable result decides whether the reboot goes ahead.
                Nullable<bool> ret = _dialogService.OpenWarningDialog(RWAdmin.Modules.RWDevice.Properties.Resources.msgRebootConfirm);
                // As in RebuildDevices, a null dialog result is a cancellation, and the reboot
                // does not proceed.
                if (ret != true)
                {
                    _logger.Log(RWAdmin.Modules.RWDevice.Properties.Resources.msgUserRebuildCancel, Category.Info, Priority.Low);
                    _loogingService.LogAction(RWAdmin.Modules.RWDevice.Properties.Resources.msgUserRebuildCancel);
                    _loogingService.LogError(RWAdmin.Modules.RWDevice.Properties.Resources.msgUserRebuildCancel);
                    return;
                }



                // Stored only after confirmation, so a cancelled reboot leaves the previous
                // arguments in place.
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                //Clear the Results (left from the prior run...)
                OperationStatusViewModel.StatusOfDevices.Clear();
                OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();

                OperationStatusViewModel.ShowProcessing = true;
                OperationStatusViewModel.EnableOK = false;
                OperationStatusViewModel.ShowCancel = true;
                OperationStatusViewModel.IsCancel = false;
                // With no devices selected this is 0 and the run still starts; a null
                // SelectedDevices throws and ends in the outer catch.
                DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;

                _Session = DateTime.Now.ToString();
                string sessionid = _Session;
                // Ready messages for every selected device are posted under the new session before
                // the timer starts.
                AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), sessionid);

                _bOperationStarted = false;
                // Same 10 ms interval as every other action, and the timer is started before the
                // status dialog opens.
                _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                _ProgressTimer.Start();    
                _dialogOptions = _container.Resolve<IDialogOptions>();
                _dialogOptions.DialogTitle = RWAdmin.Modules.RWDevice.Properties.Resources.lblRebootHeader.ToString();
                _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);
                                    

            }
            catch (Exception ex)
            {
                // Same error path as the other actions: handled, logged at high priority and shown
                // in an error dialog.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);

                _dialogService.OpenErrorDialog(RWAdmin.Modules.RWDevice.Properties.Resources.msgPartialUpdateErr.ToString());
            }
            finally
            {

            }

        }
    }
}

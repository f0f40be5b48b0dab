/*
 * Handles a new choice in a device property combo box by comparing it with the property's current
 * value, then either queuing a settings request for one of six grouped properties or writing a
 * single property straight to the device over a shell session. For customized, snmpactive,
 * sendlogsviaftp, general_authentication, 802dot1x and SyncMode, SelectionChange fills the
 * matching parameter object, stores a ContextMenuCommandEventsArgs in _eventArgs and starts
 * _Delay_Timer, then maps an "adjust" choice back to a plain value in the combo box. For any other
 * property it asks _DevicePassWordService for a password, opens ShellAccess and runs a time zone,
 * NTP or general update. It then either commits the value to DeviceConfig or puts the combo box
 * back. The combo box Tag is set to 1 around each programmatic change of its SelectedValue, and
 * SelectionChange returns at once while Tag is 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.ComponentModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Enum = Fenvalor.Application.RWAdmin.Common.Enum;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class DevicePropertyViewModel : BaseViewModel
    {
        /// <summary>
        /// Takes the ComboBox that raised the change as an object, and a null argument returns
        /// before the status bar is touched. The selected value is read through Convert.ToString
        /// and compared with literal strings such as "yes", "no", "adjust", "sync" and "classic".
        /// </summary>
        public void SelectionChange(object value)
        {
            try
            {
                ComboBox cbxValue;
                List<RWUnit> lstSelectedDevices;

                if (value != null)
                {
                    cbxValue = value as ComboBox;
                }
                else
                    return;
                // Three cases end the call early: no property row is selected, the chosen value
                // equals the current one ignoring case (picking "Yes" when the value is "yes" does
                // nothing), or Tag is 1. The code below sets Tag to 1 while it changes
                // SelectedValue itself, so a call raised by that change is ignored.
                if ((SelectedItem == null) || ((_currentPropertyValue.ToUpper() == (Convert.ToString(cbxValue.SelectedValue).ToUpper())) || (Convert.ToInt32(cbxValue.Tag) == 1)))
                    return;

                // The six grouped properties are not written to the device here. Each branch logs
                // the change and, only when a device is selected, fills its parameter object and
                // queues the request. None of these branches returns, so execution goes on to the
                // general update region below.
                if (SelectedItem.Name.Equals("customized"))
                {
                    _loogingService.LogAction("Current = " + _currentPropertyValue + ", cbmValue =" + cbxValue.SelectedValue);
                    
                    // The list holds at most the one selected device. It stays empty, and no
                    // request is queued, when _SelectedDevice is null.
                    lstSelectedDevices = new List<RWUnit>();
                    if(_SelectedDevice !=null)
                    {
                        lstSelectedDevices.Add(_SelectedDevice);
                    // NO clears every customization flag and both logo fields, while YES leaves
                    // CustomizationParameters as it already is.
                    if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("NO"))
                    {
                        CustomizationParameters.bColorNoChange = false;
                        CustomizationParameters.bCustom = false;
                        CustomizationParameters.bLogoNoChange = false;
                        CustomizationParameters.FPLogoFile = "";
                        CustomizationParameters.bURLNoChange = false;
                        CustomizationParameters.WFPLogoURL = "";
                    }
                    else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("ADJUST"))
                    {
                        // A FPLogoFile of "false" skips the download. Otherwise the field is used
                        // as the logo file extension and is then overwritten with the local path.
                        if (!CustomizationParameters.FPLogoFile.Equals("false"))
                        {
                            string sLogoPassword = string.Empty;
                            // The password lookup fills sLogoPassword through ref. When it returns
                            // false the logo is not downloaded and FPLogoFile keeps its extension
                            // value.
                            if (_DevicePassWordService.GetDevicePasswords(_SelectedDevice.IP, ref sLogoPassword, "Customize" + SelectedItem.DisplayName, true,_SelectedDevice.Name))
                            {
                                ShellAccess = new ShellAccess(_SelectedDevice.IP, sLogoPassword, _DialogService);                           
                                string remoteFile = "/data/uploaded/fplogo." + CustomizationParameters.FPLogoFile;
                                // Dropping the leading slash turns, for an extension png,
                                // "/data/uploaded/fplogo.png" into the relative path
                                // "data/uploaded/fplogo.png" that is passed to SCPDownload.
                                remoteFile = remoteFile.Substring(1);
                                // The local target sits in an Images folder under the working
                                // directory, for example <current dir>\Images\Local.png. From here
                                // on FPLogoFile holds this full path rather than the extension.
                                CustomizationParameters.FPLogoFile = Directory.GetCurrentDirectory() + @"\Images\Local." + CustomizationParameters.FPLogoFile;
                                // Download logo file from device
                                Response objResponse = ShellAccess.SCPDownload(CustomizationParameters.FPLogoFile, remoteFile);
                                // A failed download marks the logo as unchanged and clears the
                                // path, so the queued request carries no logo file.
                                if (objResponse.OperationStatus != Enum.Status.Success)
                                {
                                    CustomizationParameters.bLogoNoChange = true;
                                    CustomizationParameters.FPLogoFile = "";
                                }                               
                            }
                           
                         }
                    }
                    // Each grouped property passes its parameter object in a different position of
                    // ContextMenuCommandEventsArgs: customization third, general authentication
                    // fourth, FTP log upload fifth, SNMP sixth, WPA802dot1xParameters seventh and
                    // connector eighth. The request is not sent here; it is kept in _eventArgs and
                    // _Delay_Timer is started.
                    _eventArgs = new ContextMenuCommandEventsArgs(Enum.MenuItemSelection.Customize, lstSelectedDevices, CustomizationParameters, null, null, null, null, null, true);
                    _Delay_Timer.Start();
                }
                }
                if (SelectedItem.Name.Equals("snmpactive"))
                {
                    _loogingService.LogAction("Current = " + _currentPropertyValue + ", cbmValue =" + cbxValue.SelectedValue);
                  
                    lstSelectedDevices = new List<RWUnit>();
                    if(_SelectedDevice !=null)
                    {
                        lstSelectedDevices.Add(_SelectedDevice);
                        // YES and ADJUST both enable SNMP and only NO disables it. Any other value
                        // leaves bissnmpenabled unchanged but still queues the request.
                        if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("NO"))
                        {
                            SNMPParameters.bissnmpenabled = false;
                        }
                        else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("YES"))
                        {
                            SNMPParameters.bissnmpenabled = true;
                        }
                        else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("ADJUST"))
                        {
                            SNMPParameters.bissnmpenabled = true;
                        }
                        _eventArgs = new ContextMenuCommandEventsArgs(Enum.MenuItemSelection.SNMP, lstSelectedDevices, null, null, null, SNMPParameters, null, null, true);
                        _Delay_Timer.Start();
                    }
                }

                if (SelectedItem.Name.Equals("sendlogsviaftp"))
                {
                    _loogingService.LogAction("Current = " + _currentPropertyValue + ", cbmValue =" + cbxValue.SelectedValue);
                    
                    lstSelectedDevices = new List<RWUnit>();
                    if(_SelectedDevice !=null)
                    {
                        lstSelectedDevices.Add(_SelectedDevice);
                    // As with SNMP, YES and ADJUST both switch the upload flag on, and NO switches
                    // it off.
                    if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("NO"))
                    {
                        LogViaFTPParameters.bisuploadLogEnabled_logUpload = false;
                    }
                    else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("YES"))
                    {
                        LogViaFTPParameters.bisuploadLogEnabled_logUpload = true;
                    }
                    else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("ADJUST"))
                    {
                        LogViaFTPParameters.bisuploadLogEnabled_logUpload = true;
                    }
                    _eventArgs = new ContextMenuCommandEventsArgs(Enum.MenuItemSelection.LogViaFTP, lstSelectedDevices, null, null, LogViaFTPParameters, null, null, null, true);
                    _Delay_Timer.Start();
                }
                }
                if (SelectedItem.Name.Equals("general_authentication"))
                {
                    _loogingService.LogAction("Current = " + _currentPropertyValue + ", cbmValue =" + cbxValue.SelectedValue);
                    
                    lstSelectedDevices = new List<RWUnit>();
                    if(_SelectedDevice !=null)
                    {
                        lstSelectedDevices.Add(_SelectedDevice);
                        // ADJUST enables bldapauthenable just as YES does.
                        if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("NO"))
                        {
                            GenAuthParameters.bldapauthenable = false;
                        }
                        else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("YES"))
                        {
                            GenAuthParameters.bldapauthenable = true;
                        }
                        else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("ADJUST"))
                        {
                            GenAuthParameters.bldapauthenable = true;
                        }
                        _eventArgs = new ContextMenuCommandEventsArgs(Enum.MenuItemSelection.GenAuth, lstSelectedDevices, null, GenAuthParameters, null, null, null, null, true);
                        _Delay_Timer.Start();
                    }
                }

                if (SelectedItem.Name.Equals("802dot1x"))
                {
                    _loogingService.LogAction("Current = " + _currentPropertyValue + ", cbmValue =" + cbxValue.SelectedValue);
                    
                    lstSelectedDevices = new List<RWUnit>();
                   if(_SelectedDevice!=null)
                    {
                    lstSelectedDevices.Add(_SelectedDevice);


                    // bis_wpa_enable follows the same NO/YES/ADJUST mapping as the other switches.
                    if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("NO"))
                    {
                        WPA802dot1xParameters.bis_wpa_enable = false;
                    }
                    else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("YES"))
                    {
                        WPA802dot1xParameters.bis_wpa_enable = true;
                    }
                    else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("ADJUST"))
                    {
                        WPA802dot1xParameters.bis_wpa_enable = true;
                    }
                    _eventArgs = new ContextMenuCommandEventsArgs(Enum.MenuItemSelection.WPA, lstSelectedDevices, null, null, null, null, WPA802dot1xParameters, null, true);
                    _Delay_Timer.Start();
                 }
                }
                if (SelectedItem.Name.Equals("SyncMode"))
                {  
                    _loogingService.LogAction("Current = " + _currentPropertyValue + ", cbmValue =" + cbxValue.SelectedValue);
                    
                    lstSelectedDevices = new List<RWUnit>();
                   if(_SelectedDevice!=null)
                    {
                        lstSelectedDevices.Add(_SelectedDevice);
                    // Only CLASSIC turns the connector off. ADJUST, or any other value, turns it
                    // on.
                    if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("ADJUST"))
                    {
                        ConnectorParameters.connector_enable = true;
                    }
                    else if (Convert.ToString(cbxValue.SelectedValue).ToUpper().Equals("CLASSIC"))
                    {
                        ConnectorParameters.connector_enable = false;
                    }
                    else
                    {
                        ConnectorParameters.connector_enable = true;
                    }
                    _eventArgs = new ContextMenuCommandEventsArgs(Enum.MenuItemSelection.SYNC, lstSelectedDevices, null, null, null, null, null, ConnectorParameters, true);
                    _Delay_Timer.Start();
                    }
                }

                // The general region runs for every property, including the grouped ones handled
                // above.
                _statusBarService.HideMessage();
                string val = Convert.ToString(cbxValue.SelectedValue);
        
                #region General Property Updation
                // Convert.ToString on a WPF ComboBoxItem yields its type name and content, so
                // "System.Windows.Controls.ComboBoxItem: Yes" becomes "Yes" for the tooltip. A
                // plain string item passes through unchanged.
                string selectedText = Convert.ToString(cbxValue.SelectedItem).Replace("System.Windows.Controls.ComboBoxItem:", string.Empty).Trim();
                
                string temp = SelectedItem.Name;
                string sPassword = string.Empty;
                // A return inside the try block skips the ProcessingOff call after the catch,
                // which is why several early returns below call it first.
                _statusBarService.ProcessingOn();// Start Process Indicator
                // For grouped properties the device is not contacted here. "adjust" only triggers
                // the queued request and is replaced in the combo box by a concrete value before
                // that value is stored.
                if (temp.Equals("customized") || temp.Equals("snmpactive") || temp.Equals("sendlogsviaftp") || temp.Equals("802dot1x") || temp.Equals("SyncMode") || temp.Equals("general_authentication"))
                {
                    if (!temp.Equals("SyncMode"))
                    {
                        if(Convert.ToString(cbxValue.SelectedValue).Equals("adjust"))
                        {
                            cbxValue.Tag = 1;
                            // With "adjust" picked, a current "yes" shows "no" and any other
                            // current value shows "yes". This comparison is case-sensitive, unlike
                            // the upper-case checks above.
                            if (_currentPropertyValue.Equals("yes"))
                            {
                                cbxValue.SelectedValue = "no";
                            }
                            else
                            {
                                cbxValue.SelectedValue = "yes";
                            }
                            cbxValue.Tag = 0;
                        }

                    }
                    else
                    {
                        if (Convert.ToString(cbxValue.SelectedValue).Equals("adjust"))
                        {
                            // SyncMode shows "sync" in place of "adjust".
                            cbxValue.Tag = 1;
                            cbxValue.SelectedValue = "sync";
                            cbxValue.Tag = 0;
                        }
                    }
                    // _currentProperty is located in DeviceConfig by IndexOf. When it is not found
                    // (-1), only the tooltip changes.
                    int index = DeviceConfig.IndexOf(_currentProperty);
                    if (index > -1)
                    {
                        DeviceConfig.ElementAt(index).Value = Convert.ToString(cbxValue.SelectedValue);
                    }
                    SelectedItem.ToolTip = selectedText; 
                }
                else
                {
                    // Every other property is written directly. The password lookup fills
                    // sPassword through ref, and a false result goes to the else branch, which
                    // logs the failure and restores the old value.
                    if (_DevicePassWordService.GetDevicePasswords(_SelectedDevice.IP, ref sPassword, "Update " + SelectedItem.DisplayName, true, _SelectedDevice.Name))
                    {
                        // Create Shell object to connect Device
                        ShellAccess = new ShellAccess(_SelectedDevice.IP, sPassword, _DialogService);

                        // Create string format to display information for logging purpose.
                        string strFormat = "Going to execute the command for updating {0} \n On Device: {1} \n ";
                        _logger.Log(string.Format(strFormat, temp, _SelectedDevice.IP), Category.Info, Priority.Low);

                        bool? result;
                        Response objResponse = null;
                        if (temp == "timezone")
                        {
                            // FirstOrDefault gives the first time zone entry whose value equals
                            // the chosen text, or null when none matches, and IndexOf then returns
                            // that entry's position or -1. An unknown value or the literal
                            // "TimeZone" ends the update without a dialog or a device call.
                            int count = _TimeZoneSettings.lstDeviceProperty.IndexOf(_TimeZoneSettings.lstDeviceProperty.Where(_timeZoneProp => Convert.ToString(_timeZoneProp.value) == Convert.ToString(val)).FirstOrDefault());
                            if (count >= 0 && val != null && val != "TimeZone")
                            {
                                val = _TimeZoneSettings.lstDeviceProperty[count].value;
                            }
                            else
                            {
                                _statusBarService.ProcessingOff();
                                return;
                            }
                            // The user must confirm a reboot warning. Closing or cancelling the
                            // dialog yields null or false, republishes DeviceSelectionEvent for
                            // the selected device, and returns without writing the time zone.
                            result = _DialogService.OpenWarningDialog(String.Format(Properties.Resources.msgRebootReallyRequired, "TimeZone") + "\n\nClick OK to proceed with change.");                                                      
                            if (result == null || result == false)
                            {
                                _eventAggregator.GetEvent<DeviceSelectionEvent>().Publish(_SelectedDevice);
                                return;
                            }
                            // Modify TimeZone property
                            objResponse = ShellAccess.SetTimeZone(Convert.ToString(val));
                        }
                        else
                        {
                            if (temp == "ntp")
                            {
                                // Only setting NTP to "True" (any case) needs the clock check;
                                // other values go straight to the reboot warning.
                                if (Convert.ToString(val).Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    objResponse = ShellAccess.CheckTimeFromServerServerSettings();
                                    // A failed check blocks the change. The user sees an error,
                                    // the failure is logged, the combo box is set back to
                                    // _currentPropertyValue under the Tag guard, and the call
                                    // returns.
                                    if (objResponse.OperationStatus != Enum.Status.Success)
                                    {
                                        _DialogService.OpenErrorDialog("Could not update the NTP settings as could not determine whether device in sync with Connector server clock.");
                                        _loogingService.LogAction("Could not update the property (" + SelectedItem.DisplayName + ").as could not determine whether device in sync with Connector server clock. Device :" + _SelectedDevice.IP+ Helper.GetName(_SelectedDevice.IP,_SelectedDevice.Name));
                                        _loogingService.LogError("Could not update the property (" + SelectedItem.DisplayName + ").as could not determine whether device in sync with Connector server clock. Device :" + _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP, _SelectedDevice.Name));
                                        _statusBarService.DisplayMessage("Could not update the property (" + SelectedItem.DisplayName + ")");
                                        _logger.Log("Can not update property :" + SelectedItem.DisplayName + "\nError info : " + objResponse.ErrorInfo + "\nError Message : " + objResponse.ErrorMessage + "\nExit status : " + Convert.ToString(objResponse.ExitStatus) + "\nHost:" + _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP, _SelectedDevice.Name), Category.Info, Priority.High);
                                        cbxValue.Tag = 1;
                                        cbxValue.SelectedValue = _currentPropertyValue;
                                        cbxValue.Tag = 0;
                                        _statusBarService.ProcessingOff();
                                        return;
                                    }
                                    else if (objResponse.Result.ToUpper().Contains(bool.TrueString.ToUpper()))
                                    {
                                        // A result containing TRUE, in any case, means the device
                                        // is reported in sync with the Connector server clock. The
                                        // change is then refused in the same way as a failed
                                        // check.
                                        _DialogService.OpenErrorDialog("Could not update the NTP settings as device in sync with Connector server clock.");
                                        _loogingService.LogAction("Could not update the property (" + SelectedItem.DisplayName + ").as device in sync with Connector server clock. Device :" + _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP, _SelectedDevice.Name));
                                        _loogingService.LogError("Could not update the property (" + SelectedItem.DisplayName + ").as device in sync with Connector server clock. Device :" + _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP, _SelectedDevice.Name));
                                        _statusBarService.DisplayMessage("Could not update the property (" + SelectedItem.DisplayName + ")");
                                        _logger.Log("Can not update property :" + SelectedItem.DisplayName + "\nError info : " + objResponse.ErrorInfo + "\nError Message : " + objResponse.ErrorMessage + "\nExit status : " + Convert.ToString(objResponse.ExitStatus) + "\nHost:" + _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP, _SelectedDevice.Name), Category.Info, Priority.High);
                                        cbxValue.Tag = 1;
                                        cbxValue.SelectedValue = _currentPropertyValue;
                                        cbxValue.Tag = 0;
                                        _statusBarService.ProcessingOff();
                                        return;
                                    }
                                }
                                // This warning runs for every NTP value that got past the check,
                                // including false. Cancelling it returns without sending the
                                // update.
                                result = _DialogService.OpenWarningDialog(String.Format(Properties.Resources.msgRebootReallyRequired, "NTP") + "\n\nClick OK to proceed with change.");                                                      
                                if (result == null || result == false)
                                {
                                    _eventAggregator.GetEvent<DeviceSelectionEvent>().Publish(_SelectedDevice);
                                    return;
                                }
                            }
                            // These four properties have their first character removed before
                            // sending, so a value of length n reaches UpdateProperty with length n
                            // - 1. An empty value makes Substring throw, which the catch below
                            // reports.
                            if (temp.Equals("startbtn") || temp.Equals("startearlybtn") || temp.Equals("reservationLength") || temp.Equals("timeFormat"))
                            {
                                val = val.Substring(1);
                            }
                            // Modify property
                            objResponse = ShellAccess.UpdateProperty(temp, val);
                        }
                        // On success the new combo value is stored in DeviceConfig and the tooltip
                        // is updated. On failure the combo box goes back to _currentPropertyValue
                        // with Tag at 1, so the reset does not start another update.
                        if (objResponse.OperationStatus == Enum.Status.Success)
                        {
                            int index = DeviceConfig.IndexOf(_currentProperty);
                            if (index > -1)
                            {
                                DeviceConfig.ElementAt(index).Value = Convert.ToString(cbxValue.SelectedValue);
                            }
                            SelectedItem.ToolTip = selectedText;
                        }
                        else
                        {
                            cbxValue.Tag = 1;
                            cbxValue.SelectedValue = _currentPropertyValue;
                            cbxValue.Tag = 0;
                        }
                    // HandleCommandResponse receives the response for both outcomes, after the
                    // combo box and DeviceConfig have already been adjusted.
                    HandleCommandResponse(objResponse, _SelectedDevice.IP, SelectedItem, _SelectedDevice.Name);
                    }
                    else
                    {
                        // Without a password nothing is sent. The same resource message goes to
                        // the action log, error log, status bar and logger, and the old value is
                        // restored in the combo box.
                        _loogingService.LogAction(String.Format(Properties.Resources.errMsgPasswordDeviceProp, SelectedItem.DisplayName, _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP.ToString(),_SelectedDevice.Name.ToString()) ));
                        _loogingService.LogError(String.Format(Properties.Resources.errMsgPasswordDeviceProp, SelectedItem.DisplayName, _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP.ToString(),_SelectedDevice.Name.ToString()) ));
                        _statusBarService.DisplayMessage(String.Format(Properties.Resources.errMsgPasswordDeviceProp, SelectedItem.DisplayName, _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP.ToString(),_SelectedDevice.Name.ToString())));
                        _logger.Log(String.Format(Properties.Resources.errMsgPasswordDeviceProp, SelectedItem.DisplayName, _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP.ToString(),_SelectedDevice.Name.ToString() )), Category.Exception, Priority.High);
                        cbxValue.Tag = 1;
                        cbxValue.SelectedValue = _currentPropertyValue;
                        cbxValue.Tag = 0;
                    }
                }
                #endregion
            }
            catch(Exception ex)
            {
                // An exception in the steps above is passed to RWExceptionHandler, logged and
                // shown as a generic error dialog. The combo box is not restored here.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred when tried to update the property", Category.Exception, Priority.High);
                _DialogService.OpenErrorDialog("Could not update the property value");
            }
            // Reached after a normal finish, after the grouped branches fall through, or after the
            // catch block. Returns taken inside the try skip it.
            _statusBarService.ProcessingOff();

        }
        /// <summary>
        /// Returns true for every argument, including null.
        /// </summary>
        public bool CanExecute(object pObject)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }

        }

    }
}

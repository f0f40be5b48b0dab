/*
 * Sends an edited device property to the device when the selected item's value differs from the
 * value held before the edit. Password properties must pass a character check and a complexity
 * rule, then be typed again in a dialog, before anything is sent. A credential is then fetched
 * from the password service, a ShellAccess is built for the device IP, and the command named after
 * the property is run with the new value. When validation, the retype check, the credential lookup
 * or the device update fails, the DeviceConfig entry is set back to the earlier value.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Unity;
using Unity.Resolution;
using Fenvalor.Application.RWAdmin.Common.Enum;
using System.Windows;
using Fenvalor.Application.RWAdmin.Services;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class DevicePropertyViewModel : BaseViewModel
    {
        /// <summary>
        /// Works from SelectedItem and _currentPropertyValue, the value captured before editing;
        /// the new value is read from SelectedItem.Value.
        /// </summary>
        public void UpdateValue(object value)
        {
            try
            {
                // The comparison ignores case and surrounding spaces, so "abc " against "ABC"
                // returns at once. This return comes before ProcessingOn, so the indicator needs
                // no reset.
                if (SelectedItem == null || _currentPropertyValue.ToUpper().TrimStart().TrimEnd() == SelectedItem.Value.ToUpper().TrimStart().TrimEnd())
                    return;
                string val, PasswordComment, cmd, commandoutput;
                int Index;

                _statusBarService.HideMessage();
                // Only surrounding whitespace is removed and case is kept. For example, "
                // Pass1!xyZ " is validated and sent as "Pass1!xyZ".
                val = SelectedItem.Value.TrimStart().TrimEnd();
                cmd = SelectedItem.Name;
                PasswordComment = string.Empty;
                _statusBarService.ProcessingOn();

                // Both password kinds share these checks; only rootloginpassword adds the rule
                // against a leading "-".
                if (SelectedItem.PropertyControlType == "rootloginpassword" || SelectedItem.PropertyControlType == "password")
                {
                    // The password is rejected if any entry of invalidCharactersList appears
                    // anywhere in it.
                    if (invalidCharactersList.Any(val.Contains))
                    {
                        _DialogService.OpenErrorDialog("This Password can not have the special characters: " +
                                                       Convert.ToString(invalidCharacters));
                        // IndexOf gives -1 when _currentProperty is not in DeviceConfig, and then
                        // nothing is restored.
                        Index = DeviceConfig.IndexOf(_currentProperty);
                        if (Index > -1)
                        {
                            DeviceConfig.ElementAt(Index).Value = _currentPropertyValue;
                        }
                        // The return below skips the ProcessingOff at the end of the method, so
                        // each early exit turns the indicator off itself.
                        _statusBarService.ProcessingOff();
                        return;
                    }
                    else
                    {
                        // Each character set needs at least one match, and the length must be 8 to
                        // 64 inclusive. "Abcdef1!" passes. "Abcdefg1" fails because it has no
                        // character from the special set, and a character such as '&' does not
                        // count. "-Abcdef1" passes for password but is refused for
                        // rootloginpassword.
                        if (!(("ABCDEFGHIJKLMNOPQRSTUVWXYZ".Any(val.Contains)) &&
                                     ("abcdefghijklmnopqrstuvwxyz".Any(val.Contains)) &&
                                     ("0123456789".Any(val.Contains)) &&
                                     ("~!@#$%^*_+:;|?-=".Any(val.Contains)) &&
                                     val.Length >= 8 && val.Length <= 64) ||
                            (SelectedItem.PropertyControlType == "rootloginpassword" && val.StartsWith("-")))
                        {
                            // The leading-dash case is tested first, so it gets its own message
                            // even when the complexity rule also fails.
                            if (SelectedItem.PropertyControlType == "rootloginpassword" && val.StartsWith("-"))
                            {
                                _DialogService.OpenErrorDialog("This password is not allowed to start with a \"-\"'");
                            }
                            else
                            {
                                _DialogService.OpenErrorDialog("Please provide a password between 8 and 64 characters long with... " +
                                "\n   at least one Capital Letter" +
                                "\n   at least one Lowercase Letter" +
                                "\n   at least one Number (0-9)" +
                                "\n   at least one Special Character");
                            }
                            Index = DeviceConfig.IndexOf(_currentProperty);
                            if (Index > -1)
                            {
                                DeviceConfig.ElementAt(Index).Value = _currentPropertyValue;
                            }
                            _statusBarService.ProcessingOff();
                            return;
                        }
                        else
                        {
                            // The field is replaced by a newly resolved IDialogService. That
                            // instance is shared with the retype dialog and used by all later
                            // dialogs and by ShellAccess.
                            _DialogService = _container.Resolve<IDialogService>(new ParameterOverride[] { });

                            // The using block disposes the retype view model once its dialog has
                            // closed.
                            using (RootLoginPasswordViewModel passwordView = new RootLoginPasswordViewModel(_container, _DialogService,
                                    SelectedItem.DisplayName, "ReType", SelectedItem.DisplayName))
                            {
                                _DialogService.OpenEmptyDialog(passwordView);

                                // The update goes on only when the dialog ended with OK and the
                                // retyped text is exactly equal to val, including case. A
                                // cancelled dialog restores the old value without an error
                                // message.
                                if (passwordView._DialogOperation != DialogOperation.OK || !passwordView.DevicePassword.Equals(val))
                                {
                                     if(passwordView._DialogOperation == DialogOperation.OK )
                                    {
                                         _DialogService.OpenErrorDialog("Re-Typed Password does not match original.");
                                    }
                                    Index = DeviceConfig.IndexOf(_currentProperty);
                                    if (Index > -1)
                                    {
                                        DeviceConfig.ElementAt(Index).Value = _currentPropertyValue;
                                    }
                                    _statusBarService.ProcessingOff();
                                    return;
                                }
                            }
                        }
                    }
                }
                // PasswordComment is passed by ref and then handed to ShellAccess. A false result
                // goes to the logging branch below.
                if (_DevicePassWordService.GetDevicePasswords(_SelectedDevice.IP, ref PasswordComment, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                {
                    ShellAccess = new ShellAccess(_SelectedDevice.IP, PasswordComment, _DialogService);
                    string strEventMessage = "Going to execute the command for updating {0} \n On Device: {1} \n ";
                    _logger.Log(string.Format(strEventMessage, cmd, _SelectedDevice.IP),
                                      Category.Info, Priority.Low);
                    // The command sent is the property's Name, with the trimmed value.
                    var status = ShellAccess.UpdateProperty(cmd, val);
                    // HandleCommandResponse gets the status whether the update succeeded or
                    // failed, before the outcome is checked here.
                    HandleCommandResponse(status, _SelectedDevice.IP, SelectedItem, _SelectedDevice.Name);
                    if (status.OperationStatus == Status.Success)
                    {
                        if (SelectedItem.PropertyControlType == "password" || SelectedItem.PropertyControlType == "rootloginpassword")
                        {
                            // Only the "rootloginpw" command passes the new password to
                            // AddDevicePasswords for this IP and shows a confirmation. Other
                            // password properties get neither.
                            if (cmd == "rootloginpw")
                            {
                                _DevicePassWordService.AddDevicePasswords(_SelectedDevice.IP, val);
                                _DialogService.OpenMessageDialog("Successfully updated the root login password.");
                            }
                        }
                        else
                        {
                            // Non-password values are copied into the tooltip; password values
                            // never are.
                            SelectedItem.ToolTip = val;
                        }
                    }
                    else
                    {
                        // A failed update puts the old value back in the grid.
                        Index = DeviceConfig.IndexOf(_currentProperty);
                        if (Index > -1)
                        {
                            DeviceConfig.ElementAt(Index).Value = _currentPropertyValue;
                        }
                    }
                }
                else
                {
                    // The same resource message goes to four outputs. The first three append
                    // Helper.GetName's result to the IP, while the _logger entry uses the IP
                    // alone.
                    _loogingService.LogAction(string.Format(Properties.Resources.errMsgPasswordDeviceProp, SelectedItem.DisplayName,
                                                                      _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP.ToString(),_SelectedDevice.Name.ToString())));
                    _loogingService.LogError(string.Format(Properties.Resources.errMsgPasswordDeviceProp, SelectedItem.DisplayName,
                                                                      _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP.ToString(),_SelectedDevice.Name.ToString())));
                    _statusBarService.DisplayMessage(string.Format(Properties.Resources.errMsgPasswordDeviceProp, SelectedItem.DisplayName,
                                                                      _SelectedDevice.IP + Helper.GetName(_SelectedDevice.IP.ToString(),_SelectedDevice.Name.ToString())));
                    _logger.Log(string.Format(Properties.Resources.errMsgPasswordDeviceProp, SelectedItem.DisplayName,
                                                                      _SelectedDevice.IP), Category.Exception, Priority.High);
                    Index = DeviceConfig.IndexOf(_currentProperty);
                    if (Index > -1)
                    {
                        DeviceConfig.ElementAt(Index).Value = _currentPropertyValue;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the dialogs or the shell command, ends here.
                // It is passed to the handler, logged and shown as a generic error.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred when tried to update the property",
                                      Category.Exception, Priority.High);
                _DialogService.OpenErrorDialog("Could not update the property value");
            }
            // This runs after the try block finishes normally or after the catch, but not after
            // the early returns inside the try.
            _statusBarService.ProcessingOff();
        }
    }
}

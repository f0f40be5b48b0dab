/*
 * Reads one section of a device's settings and turns the device's XML reply into display-ready
 * properties, then broadcasts selected values to other parts of the application. The loader reads
 * a local visibility list from disk and fetches and adjusts the device reply. It then matches each
 * returned property by name against that list, copying labels, tool tips and control types and
 * rewriting certain values into the form the editor shows. Results leave the loader through the
 * ref parameter Result and through events on the shared event aggregator, keyed by device IP. A
 * nested worker class holds one load's arguments as fields so a BackgroundWorker can run a load
 * off the calling thread and report status and completion afterwards.
 */
#region

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

#endregion

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// Class to get/update Deviceproperty
    /// </summary>
    public partial class DevicePropertyViewModel : BaseViewModel
    {
        #region Private Methods

        /// <summary>
        /// Loads the properties of the selected section from the device.
        /// </summary>
        /// <param name="pSelectedSection">The p selected section.</param>
        /// <param name="targetUnit">The target unit.</param>
        /// <param name="targetIP">The target ip.</param>
        /// <param name="pWebPageRefresh">if set to <c>true</c> [p web page refresh].</param>
        /// <param name="pSetSelectedTab">if set to <c>true</c> [p set selected tab].</param>
        /// <param name="Result">The result.</param>
        /// <param name="lPatch">The l patch.</param>
        private void GutsOfGetPropertiesWorkerEarlierPass(DevicePropertySelected pSelectedSection, RWUnit targetUnit, string targetIP, bool pWebPageRefresh, bool pSetSelectedTab, ref string Result, ref string lPatch)
        {
            try
            {
                // With an empty targetIP nothing is loaded and Result keeps whatever value the
                // caller passed in.
                if (!string.IsNullOrEmpty(targetIP))
                {
                    #region Deserialze and Serialize

                    // The visibility list comes from a file under the application's base
                    // directory.
                    var opath = AppDomain.CurrentDomain.BaseDirectory + DEVICE_PROPERTY_VISIBLITY_PATH;
                    DeviceProperties deserilizedProperty = Helper.DeserializeObject<DeviceProperties>(opath);
                    // Only entries whose IsVisibleProperty is true remain, and these form the
                    // lookup that decides which device properties are shown.
                    deserilizedProperty.lstDeviceProperty = deserilizedProperty.lstDeviceProperty.Where(x => x.IsVisibleProperty == Convert.ToBoolean(1)).ToList();

                    #endregion

                    // Get response from device
                    var response = GetServiceResponse(targetUnit, pSelectedSection);
                    // Each helper call takes a marker and a property name, so the text handed to
                    // the XML parser below carries these adjustments for the four named entries
                    // and for custom_color.
                    response = AddPreString(response, "_", "startbtn");
                    response = AddPreString(response, "_", "startearlybtn");
                    response = AddPreString(response, "_", "reservationLength");
                    response = AddPreString(response, "_", "timeFormat");
                    response = RemovePreString(response, "#", "custom_color");
                    // PropertyLoaded is raised before the reply is checked, so a refresh listener
                    // is notified even when the load then fails.
                    if (pWebPageRefresh)
                    {
                        _eventAggregator.GetEvent<PropertyLoaded>().Publish(targetIP);
                    }
                    if (string.IsNullOrEmpty(response))
                    {
                        // On an empty reply only the visible entries for the selected section get
                        // their labels, tool tips and control types refreshed from resources; no
                        // values are filled, since nothing came back.
                        var list = deserilizedProperty.lstDeviceProperty.Where(x => x.ViewType == Convert.ToString(pSelectedSection) && x.IsVisibleProperty == Convert.ToBoolean(1)).ToList();
                        foreach (var property in list)
                        {
                            var l = property;
                            l.ToolTip = property.ToolTip;

                            // A resource lookup keyed by property name replaces the display name
                            // only when it yields text; otherwise the name from the file stays.
                            if (!string.IsNullOrEmpty(Resources.ResourceManager.GetString(property.Name)))
                            {
                                l.DisplayName = Resources.ResourceManager.GetString(property.Name);
                            }

                            if (!string.IsNullOrEmpty(Resources.ResourceManager.GetString(property.ToolTip)))
                            {
                                l.ToolTip = Resources.ResourceManager.GetString(property.ToolTip);
                            }

                            if (!string.IsNullOrEmpty(property.PropertyControlType))
                            {
                                l.PropertyControlType = property.PropertyControlType;
                            }
                        }
                        // The failure is written both as an action and as an error, with the IP
                        // followed by the unit name from Helper.GetName.
                        _loogingService.LogAction(string.Format(Resources.msgPropertiesLoadingFailed, targetIP.ToString() + Helper.GetName(targetIP.ToString(), ((RoomWizardDeviceProperties)targetUnit).Name.ToString())));
                        _loogingService.LogError(string.Format(Resources.msgPropertiesLoadingFailed, targetIP.ToString() + Helper.GetName(targetIP.ToString(), ((RoomWizardDeviceProperties)targetUnit).Name.ToString())));
                        // Editing is switched off, Result becomes Fail and the method returns
                        // before any parsing.
                        IsEditingEnabled = false;
                        Result = "Fail";
                        return;
                    }
                    // Result is set to "Success" before parsing. If the XML does not parse, the
                    // catch sets it to "Fail", so "Fail" reaches StatusUpdate.
                    Result = "Success";
                    DeviceProperties loadedProperty = Helper.DeserializeXml<DeviceProperties>(response);

                    // Matching runs only when both lists exist and hold at least one entry;
                    // otherwise no property is marked visible or hidden and Result stays Success.
                    if (deserilizedProperty != null && deserilizedProperty.lstDeviceProperty != null && deserilizedProperty.lstDeviceProperty.Count > 0 && loadedProperty != null && loadedProperty.lstDeviceProperty != null && loadedProperty.lstDeviceProperty.Count > 0)
                    {
                        foreach (var property in loadedProperty.lstDeviceProperty)
                        {
                            var _Property = property;
                            // Names match ignoring case; SingleOrDefault throws when the
                            // visibility list holds two entries that differ only in case, which
                            // lands in the catch and turns Result into Fail.
                            var deviceProperty = deserilizedProperty.lstDeviceProperty.SingleOrDefault(l => l.Name.Equals(_Property.Name, StringComparison.OrdinalIgnoreCase));
                            if (deviceProperty != null)
                            {
                                var _DeviceProperty = _Property;
                                // The raw value is kept before any rewriting below, because
                                // fwpatchesinstalled publishes it unchanged.
                                var lCurrentValue = _DeviceProperty.Value;
                                _DeviceProperty.ToolTip = deviceProperty.ToolTip;

                                if (!string.IsNullOrEmpty(Resources.ResourceManager.GetString(deviceProperty.Name)))
                                {
                                    _DeviceProperty.DisplayName = Resources.ResourceManager.GetString(deviceProperty.Name);
                                }

                                if (!string.IsNullOrEmpty(Resources.ResourceManager.GetString(deviceProperty.ToolTip)))
                                {
                                    _DeviceProperty.ToolTip = Resources.ResourceManager.GetString(deviceProperty.ToolTip);
                                }

                                if (!string.IsNullOrEmpty(deviceProperty.PropertyControlType))
                                {
                                    _DeviceProperty.PropertyControlType = deviceProperty.PropertyControlType;
                                }

                                // A null Value throws here and ends in the catch. Each '#' becomes
                                // a line break, so "a#b" shows as two lines.
                                if (_DeviceProperty.Value.Contains('#'))
                                {
                                    _DeviceProperty.Value = _DeviceProperty.Value.Replace("#", Environment.NewLine);
                                }

                                // Only for the ScheduledDisplay section, commas become " : ", e.g.
                                // "09,30" shows as "09 : 30".
                                if (_DeviceProperty.Value.Contains(',') && pSelectedSection == DevicePropertySelected.ScheduledDisplay)
                                {
                                    _DeviceProperty.Value = _DeviceProperty.Value.Replace(",", " : ");
                                }

                                // Unless the control is a password field, a non-empty value also
                                // becomes the tool tip, overriding the resource tool tip set
                                // above; later branches may set the tool tip again.
                                if (_DeviceProperty.PropertyControlType != "password" && _DeviceProperty.PropertyControlType != "rootloginpassword" && Convert.ToString(_DeviceProperty.Value) != String.Empty) _DeviceProperty.ToolTip = _DeviceProperty.Value;


                                // Passwords longer than six characters are cut to their first six,
                                // e.g. a 40-character stored value shows only its first 6
                                // characters; values of six or fewer are left as they are.
                                if ((deviceProperty.Name == "rootloginpw" || deviceProperty.Name == "adminpagepw") && _DeviceProperty.Value.ToString() != String.Empty && _DeviceProperty.Value.ToString().Length > 6)
                                {
                                    if (deviceProperty.Name == "rootloginpw")
                                    {
                                        var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };

                                        // Comparing against DEFAULT_ROOT_PASSWORD_HASH tells
                                        // listeners whether the root password is still the
                                        // default: "false" when equal, "true" otherwise.
                                        if (_DeviceProperty.Value.ToString().Equals(DEFAULT_ROOT_PASSWORD_HASH))
                                        {
                                            dict.Add(Constants.PWD, "false");
                                        }
                                        else
                                        {
                                            dict.Add(Constants.PWD, "true");
                                        }

                                        _eventAggregator.GetEvent<PWSecureUpdate>().Publish(dict);

                                        // RWInitializationUpdate is always published with "true"
                                        // for the IP once a root password longer than six
                                        // characters is seen.
                                        var dict2 = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                                        dict2.Add(Constants.PWD, "true");
                                        _eventAggregator.GetEvent<RWInitializationUpdate>().Publish(dict2);
                                    }

                                    // Truncation comes after the default comparison, which needs
                                    // the full value.
                                    _DeviceProperty.Value = _DeviceProperty.Value.Substring(0, 6);
                                }

                                // The NTP setting becomes a checkbox value: only the exact text
                                // "enabled" gives "true"; the raw text is kept as tool tip.
                                if (deviceProperty.Name == "ntp")
                                {
                                    _DeviceProperty.ToolTip = _DeviceProperty.Value;
                                    if (_DeviceProperty.Value.Equals("enabled"))
                                        _DeviceProperty.Value = "true";
                                    else
                                        _DeviceProperty.Value = "false";
                                }

                                // Only "on" maps to the log level "debug"; any other text,
                                // including empty, gives "info".
                                if (deviceProperty.Name == "debuglogging")
                                {
                                    _DeviceProperty.ToolTip = _DeviceProperty.Value;
                                    if (_DeviceProperty.Value.Equals("on"))
                                        _DeviceProperty.Value = "debug";
                                    else
                                        _DeviceProperty.Value = "info";
                                }

                                if (deviceProperty.Name == "timezone")
                                {
                                    // The device's value is looked up in _TimeZoneSettings by its
                                    // value field; with no match, FirstOrDefault yields null and
                                    // IndexOf returns -1 unless the list holds a null entry.
                                    var index = _TimeZoneSettings.lstDeviceProperty.IndexOf(_TimeZoneSettings.lstDeviceProperty.Where(x => x.value.Equals(_DeviceProperty.Value)).FirstOrDefault());
                                    if (index >= 0)
                                    {
                                        _DeviceProperty.Value = _TimeZoneSettings.lstDeviceProperty[index].ID;
                                        _DeviceProperty.ToolTip = _TimeZoneSettings.lstDeviceProperty[index].DisplayName;
                                    }
                                    else
                                    {
                                        // An unmatched time zone is replaced by a placeholder
                                        // value with a prompt as tool tip.
                                        _DeviceProperty.Value = "TimeZone";
                                        _DeviceProperty.ToolTip = "Please select time zone.";
                                    }
                                }
                                // Every property found in the visibility list becomes visible;
                                // ones not found are hidden in the else branch below.
                                _DeviceProperty.IsVisible = true;

                                // The following names are also broadcast, each as a two-entry
                                // dictionary holding the IP and, under the PWD key, the value
                                // after the rewrites above.
                                if (deviceProperty.Name == "fwversionsinstalled")
                                {
                                    var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                                    dict.Add(Constants.PWD, _DeviceProperty.Value);
                                    _eventAggregator.GetEvent<FWVersionUpdate>().Publish(dict);
                                }
                                else if (deviceProperty.Name == "roomname")
                                {
                                    var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                                    dict.Add(Constants.PWD, _DeviceProperty.Value);
                                    _eventAggregator.GetEvent<RoomNameUpdate>().Publish(dict);
                                }
                                else if (deviceProperty.Name == "httpsenforced")
                                {
                                    var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                                    // HTTPS is reported for any casing of "yes", e.g. "Yes" gives
                                    // HTTPS; anything else gives HTTP.
                                    dict.Add(Constants.PWD, _DeviceProperty.Value.ToUpper().ToString() == "YES" ? "HTTPS" : "HTTP");
                                    _eventAggregator.GetEvent<ProtocolUpdate>().Publish(dict);
                                }
                                else if (deviceProperty.Name == "custom_color_mode")
                                {
                                    // Initial seeting to change CustomizationMode                                
                                    var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                                    // Unlike httpsenforced, this check is case-sensitive: only
                                    // "yes" gives "true".
                                    dict.Add(Constants.PWD, _DeviceProperty.Value == "yes" ? "true" : "false");
                                    _eventAggregator.GetEvent<RWCustomizationUpdate>().Publish(dict);
                                }
                                else if (deviceProperty.Name == "fwpatchesinstalled")
                                {
                                    var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                                    // The patch list is sent as it came from the device, before
                                    // '#' became line breaks.
                                    dict.Add(Constants.PWD, lCurrentValue);
                                    _eventAggregator.GetEvent<FWPatchUpdate>().Publish(dict);
                                }
                                else if (deviceProperty.Name == "macaddress")
                                {
                                    var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                                    dict.Add(Constants.PWD, _DeviceProperty.Value);
                                    _eventAggregator.GetEvent<MacAddressUpdate>().Publish(dict);
                                }
                                else if (deviceProperty.Name == "serialnumber")
                                {
                                    var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                                    dict.Add(Constants.PWD, _DeviceProperty.Value);
                                    _eventAggregator.GetEvent<SerialNumberUpdate>().Publish(dict);
                                }
                                else if (deviceProperty.Name == "Sync_Connector_Name")
                                {
                                    var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                                    dict.Add(Constants.PWD, _DeviceProperty.Value);
                                    _eventAggregator.GetEvent<ConnectorUpdate>().Publish(dict);
                                }
                            }
                            else
                            {
                                // Device properties with no entry in the visibility list stay in
                                // the loaded list but are hidden.
                                property.IsVisible = false;
                            }
                        }
                    }
                }
            }
            #region Exception Catch Block catch (Exception ex)
            catch (Exception ex)
            {
                // Any exception from the helpers, parsing or event handlers ends here with Result
                // set to Fail, which the worker later reports as status.
                Result = "Fail";
                // Handling and logging sit in their own try so a failure while reporting cannot
                // escape the method.
                try
                {
                    RWExceptionHandler.HandleException(ex);
                    var str = "Exception occurred while fetching properties.\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tException Message:{0} \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tSelected Property Category:{1}\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tSelectedDeviceIP:{2}";
                    var text = string.Format(str, ex.Message, Convert.ToString(pSelectedSection), targetIP);
                    _logger.Log(text, Category.Exception, Priority.High);
                    // PropertyLoaded is raised here as well so a refresh listener is notified when
                    // an exception ends the load; if it was already raised above, listeners
                    // receive it twice.
                    if (!string.IsNullOrEmpty(targetIP) && pWebPageRefresh)
                    {
                        _eventAggregator.GetEvent<PropertyLoaded>().Publish(targetIP);
                    }
                }
                catch (Exception exp)
                {
                    RWExceptionHandler.HandleException(exp);
                }
            }
            #endregion Exception Catch Block catch (Exception ex)
        }

        /// <summary>
        /// State and handlers of a background worker that loads device properties.
        /// </summary>
        private sealed class PropertiesWorker
        {
            /// <summary>
            /// These fields carry one load's inputs in and its outputs out; Result and lPatch are
            /// written by reference during DoWork and read again by the completion handler.
            /// </summary>
            public DevicePropertyViewModel ViewModel;
            public string targetIP;
            public string lPatch;
            public string Result;
            public RWUnit targetUnit;
            public DevicePropertySelected pSelectedSection;
            public bool pWebPageRefresh;
            public bool pSetSelectedTab;

            /// <summary>
            /// Loads the device properties in the background.
            /// </summary>
            public void UpdateDevicePropertyWorker_DoWork(object o, DoWorkEventArgs e)
            {
                // The load runs on the worker thread, and the ref arguments write straight into
                // this object's Result and lPatch fields.
                ViewModel.GutsOfGetPropertiesWorker(pSelectedSection, targetUnit, targetIP, pWebPageRefresh, pSetSelectedTab, ref Result, ref lPatch);
                e.Result = targetIP + "|" + Result + "|" + lPatch;
            }

            /// <summary>
            /// Updates the device property worker completed.
            /// </summary>
            /// <param name="o">The o.</param>
            /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
            public void UpdateDevicePropertyWorker_RunWorkerCompleted(object o, RunWorkerCompletedEventArgs e)
            {
                // The completion handler reads the fields rather than e.Result. A patch update is
                // published only when lPatch was assigned.
                if (lPatch != null)
                {
                    var dict2 = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                    dict2.Add(Constants.PWD, lPatch);
                    ViewModel._eventAggregator.GetEvent<FWPatchUpdate>().Publish(dict2);
                }

                // A status is sent only when Result has text, so a load that never set it reports
                // no status.
                if (!string.IsNullOrEmpty(Result))
                {
                    var dict = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                    dict.Add(Constants.PWD, Result);
                    ViewModel._eventAggregator.GetEvent<StatusUpdate>().Publish(dict);
                }

                // SignalComplete with "Config" is always published last, whatever the outcome,
                // telling listeners this IP's load has ended.
                var dict1 = new Dictionary<string, string>() { { Constants.IP, targetIP } };
                dict1.Add(Constants.PWD, "Config");
                ViewModel._eventAggregator.GetEvent<SignalComplete>().Publish(dict1);
            }
        }

        #endregion Private Methods
    }
}

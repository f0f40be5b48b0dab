/*
 * Loads one section of device properties from a panel and turns the reply into grid rows, events
 * and shared settings. GutsOfGetPropertiesWorker fetches the raw reply, adjusts its tag names and
 * parses it as XML. It then matches each returned property against the local visibility file by
 * name and by the selected device's type, rewrites values for display and publishes per-device
 * events. For the selected device only, it fills the shared customization, log upload, SNMP,
 * directory login, 802.1x and connector parameter objects, decrypting secret fields over a shell
 * session built with QuoteShellArgument, and then appends one summary row per group. UI-thread
 * work is queued through the dispatcher, and the status and patch list go back through the Result
 * and lPatch ref parameters, which the PropertiesWorker copies into its own fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common;
using Microsoft.Practices.Prism.Events;
using Unity;
using Microsoft.Practices.Prism.Logging;
using System.Net.NetworkInformation;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// Contains properties and methods for Device Properties.
    /// </summary>
    public partial class DevicePropertyViewModel : BaseViewModel
    {

        /// <summary>
        /// Get Device Properties from service.
        /// </summary>
        public Boolean GutsOfGetPropertiesWorker(DevicePropertySelected pSelectedSection, RWUnit targetUnit, string targetIP, bool pWebPageRefresh, bool pSetSelectedTab, ref string Result ,ref string lPatch)
        {
            // Returns true when the panel's data was processed, and false on an empty response or
            // an exception. Result and lPatch carry the status and patch list back to the caller.
            Boolean lReturn = false;
            // Set only when a response row named uptime matches a visibility entry. If the
            // section's reply has no such row, the final block leaves Result exactly as the caller
            // passed it.
            Boolean lUptimeFound = false;
            // Read only together with lUptimeFound at the end of the method. It becomes true only
            // for a caution_error_code row that comes after uptime in the panel's list.
            Boolean lCautionErrorCodeFound = false;
            // Declared outside the try because it holds two different things over the method:
            // first the matching visibility entry for each response row, then the summary-row
            // entries looked up after the loop.
            DeviceProperty _DeviceProperty = null;
            try
            {
                // The busy indicator turned on here is turned off again on every exit: directly on
                // the empty-response and empty-IP paths and in the catch, and through a queued
                // dispatcher call on the normal path.
                _statusBarService.ProcessingOn();
                _statusBarService.SetIndeterminent(true);
                // This runs before the IP check, so the start is announced even when the IP is
                // empty and the method only shows the select-device message.
                NotifyStartingOperation(pSelectedSection, targetUnit);
                // With an empty IP nothing is fetched. The method then falls through to the end
                // and returns true, with Result and lPatch untouched.
                if (!string.IsNullOrEmpty(targetIP))
                {
                    // The local visibility file lists every property the tool knows about, with
                    // its category, control type and device type. Only entries marked visible take
                    // part in the rest of the method.
                    Model.DeviceProperties deviceProp = Helper.DeserializeObject<Model.DeviceProperties>(AppDomain.CurrentDomain.BaseDirectory + DEVICE_PROPERTY_VISIBLITY_PATH);
                    // Convert.ToBoolean(1) evaluates to true, so this is just a test that
                    // IsVisibleProperty is true. Entries marked false are dropped before any
                    // matching.
                    deviceProp.lstDeviceProperty = deviceProp.lstDeviceProperty.Where(x => x.IsVisibleProperty == Convert.ToBoolean(1)).ToList();
                    // Every load starts from a new, empty collection, so rows from the previously
                    // shown section or device are never mixed into this one. All later Add calls
                    // in this method go into this collection.
                    SelectedDeviceProperties = new ObservableCollection<DeviceProperty>();
                    // Only the selected device's rows go into a tab; loads for other IPs only
                    // publish their events. The dispatcher calls below run on the UI thread, whose
                    // SelectedDeviceProperties is its own, so they take this load's rows along.
                    ObservableCollection<DeviceProperty> lLoadedRows = SelectedDeviceProperties;
                    // Captured once, so the queued dispatcher callbacks test the device that was
                    // selected when this load began, not whichever device is selected by the time
                    // they run. A null _SelectedDevice gives false.
                    bool lIsSelectedDevice = _SelectedDevice != null && targetIP.Equals(_SelectedDevice.IP);
                    // The raw response is text, and its tag names are adjusted before XML parsing.
                    // The prefixes and removals below must match the names used in the visibility
                    // file.
                    string lResult = GetServiceResponse(targetUnit, pSelectedSection);
                    lResult = AddPreString(lResult, "_", "startbtn");
                    lResult = AddPreString(lResult, "_", "startearlybtn");
                    lResult = AddPreString(lResult, "_", "reservationLength");
                    lResult = AddPreString(lResult, "_", "timeFormat");
                    lResult = RemovePreString(lResult, "#", "custom_color");
                    // PropertyLoaded is published before the response is checked, so listeners are
                    // told the load finished even when it returns nothing.
                    if (pWebPageRefresh)
                    {
                        // The payload here is the bare IP string. Every other event published in
                        // this method carries a dictionary with the IP and PWD keys.
                        _eventAggregator.GetEvent<PropertyLoaded>().Publish(targetIP);
                    }
                    // An empty response means the panel gave no data. For the selected device the
                    // grid is still filled from the local file for the selected category so the tab
                    // is not blank, then editing is disabled; the method returns false with Result
                    // set to "Fail".
                    if (string.IsNullOrEmpty(lResult))
                    {
                        // The enum member's name is used as text, so the match below is against
                        // the section's name as written in the enum.
                        string lCompare = Convert.ToString(pSelectedSection);
                        // Contains is a substring test, so any ViewType whose text includes the
                        // section name matches, and one entry can belong to several sections.
                        // Entries with a null ViewType are skipped rather than throwing.
                        List<DeviceProperty> lstdp = deviceProp.lstDeviceProperty.Where(x => x.ViewType != null && x.ViewType.Contains(lCompare)).ToList();
                        foreach (DeviceProperty dp in lstdp)
                        {
                            // lDP is the same object as dp. The localized texts below are written
                            // into the deserialized definition itself, which is then added to the
                            // grid.
                            DeviceProperty lDP = dp;
                            lDP.ToolTip = dp.ToolTip;
                            // ResourceManager.GetString returns null for a missing key, so entries
                            // without a resource keep the DisplayName from the visibility file.
                            if (!String.IsNullOrEmpty(Resources.ResourceManager.GetString(dp.Name)))
                            {
                                lDP.DisplayName = Resources.ResourceManager.GetString(dp.Name);
                            }
                            // The ToolTip from the file is used as a resource key. When a resource
                            // with that key exists, its text replaces the key.
                            if (!String.IsNullOrEmpty(Resources.ResourceManager.GetString(dp.ToolTip)))
                            {
                                lDP.ToolTip = Resources.ResourceManager.GetString(dp.ToolTip);
                            }
                            if (!String.IsNullOrEmpty(dp.PropertyControlType))
                            {
                                lDP.PropertyControlType = dp.PropertyControlType;
                            }
                            // At this point SelectedDeviceProperties is the same collection as
                            // lLoadedRows, so the row is also visible to the queued UI callback
                            // below.
                            SelectedDeviceProperties.Add(lDP);
                            // One dispatcher call is queued per row added. Each call re-notifies
                            // the result and merges any rows that were loaded earlier in the
                            // background.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                            {
                                // Loads for a device that is not selected never touch the UI grid
                                // here. For them, only the log, the status bar and the return
                                // value reflect the failure.
                                if (!lIsSelectedDevice)
                                    return;
                                SelectedDeviceProperties = lLoadedRows;
                                // Runs after the reassignment above, so the notification reflects
                                // this load's rows rather than whatever collection the UI thread
                                // held before.
                                NotifyResult(pSelectedSection);
                                // Set the remaining data to datagrid if loaded earlier in background
                                if (IsPropertyRemainingDataLoaded)
                                {
                                    // The background rows are appended after this section's
                                    // file-based rows, so they appear at the end of the grid.
                                    foreach (DeviceProperty dpl in RemainingDeviceProperties)
                                    {
                                        // Each background row gets the same resource lookup as the
                                        // file-based rows: first the display name by property
                                        // name, then the tooltip by its key.
                                        DeviceProperty ldpl = dpl;
                                        ldpl.ToolTip = dpl.ToolTip;
                                        if (!String.IsNullOrEmpty(Resources.ResourceManager.GetString(dpl.Name)))
                                        {
                                            ldpl.DisplayName = Resources.ResourceManager.GetString(dpl.Name);
                                        }
                                        if (!String.IsNullOrEmpty(Resources.ResourceManager.GetString(dpl.ToolTip)))
                                        {
                                            ldpl.ToolTip = Resources.ResourceManager.GetString(dpl.ToolTip);
                                        }
                                        if (!String.IsNullOrEmpty(dpl.PropertyControlType))
                                        {
                                            ldpl.PropertyControlType = dpl.PropertyControlType;
                                        }
                                        // Adds into the collection that was just reassigned on the
                                        // UI thread, so these rows land in the same grid as this
                                        // load's rows.
                                        SelectedDeviceProperties.Add(ldpl);
                                    }
                                    // Clearing the flag means the background rows are merged by
                                    // the first queued call only, not once per row.
                                    IsPropertyRemainingDataLoaded = false;
                                }
                            }));
                        }
                        // The same message goes to the status bar and to both logs. Its second
                        // part comes from Helper.GetName with the IP and the unit's name. The cast
                        // of targetUnit throws for any other RWUnit type, which sends this path
                        // into the catch block.
                        _statusBarService.DisplayMessage(string.Format(Resources.msgPropertiesLoadingFailed, targetIP + RWAdmin.Common.Helper.GetName(targetIP.ToString(), ((RoomWizardDeviceProperties)targetUnit).Name.ToString())));
                        // Logged as an action as well as an error, so the failure shows in both
                        // logs with identical text.
                        _loogingService.LogAction(string.Format(Resources.msgPropertiesLoadingFailed, targetIP + RWAdmin.Common.Helper.GetName(targetIP.ToString(), ((RoomWizardDeviceProperties)targetUnit).Name.ToString())));
                        _loogingService.LogError(string.Format(Resources.msgPropertiesLoadingFailed, targetIP + RWAdmin.Common.Helper.GetName(targetIP.ToString(), ((RoomWizardDeviceProperties)targetUnit).Name.ToString())));
                        if (lIsSelectedDevice)
                        {
                            // Editing is disabled only when the failed device is the selected one.
                            // A background load for another IP leaves the editor state as it is.
                            IsEditingEnabled = false;
                        }
                        // On this path the status bar is cleared directly rather than through the
                        // dispatcher, because nothing else is queued for the rest of the load.
                        _statusBarService.ProcessingOff();
                        _statusBarService.SetIndeterminent(false);
                        // The caller reads "Fail" from Result, and the false return tells it that
                        // no panel data was processed.
                        Result = "Fail";
                        return false;
                    }

                    // These flags work in pairs. The plain flag (for example bSnmpEnable) records
                    // that at least one field of the group appeared, which guards the one-time
                    // reset. The bDevice flag records that the group's enable field had its "on"
                    // value. Both feed the summary rows after the loop.
                    Boolean bDeviceCustomized = false;
                    Boolean bFetchCustomization = false;
                    Boolean bDeviceSendLogsViaFTP = false;
                    Boolean bSendLogsViaFTP = false;
                    Boolean bDeviceSnmpEnable = false;
                    Boolean bSnmpEnable = false;
                    Boolean bDeviceUseWpa802Dot1XY = false;
                    Boolean bUseWpa802Dot1XY = false;
                    Boolean bDeviceUseGeneralAuth = false;
                    Boolean bUseGeneralAuth = false;
                    // bUseConnectorSync is set when Sync_Enable is "true". bUsingConnector records
                    // that any connector field appeared. The summary row shows "sync" or "classic"
                    // from the first of these.
                    Boolean bUseConnectorSync = false;
                    Boolean bUsingConnector = false;
                    // Starts true, so the NTP rows are visible unless gettimefromserver or an
                    // enabled connector time sync turns them off first.
                    Boolean bUsementp = true;

                    // Holds the visibility entries whose name equals the current response row. It
                    // is re-queried on each pass of the loop.
                    IEnumerable<DeviceProperty> FPProperty = null;

                    // The second list holds the panel's actual values. A property is shown only if
                    // its name and the selected device type also match an entry in the local
                    // visibility list.
                    Model.DeviceProperties deviceProp1 = Helper.DeserializeXml<Model.DeviceProperties>(lResult);
                    // Merging needs both lists to be non-empty. If the reply parsed to nothing but
                    // the file has entries, the else-if branch below fills the grid from the file.
                    // If the file is empty, no rows are added at all.
                    if (deviceProp != null && deviceProp.lstDeviceProperty != null && deviceProp.lstDeviceProperty.Count > 0 && deviceProp1 != null && deviceProp1.lstDeviceProperty != null && deviceProp1.lstDeviceProperty.Count > 0)
                    {
                        // Stays true unless the panel reports Default_root_PW_inuse. In that case
                        // the rootloginpw hash comparison further down is skipped.
                        Boolean bUseDefDefault = true;
                        // This lookup ignores case and reads the panel's own list, not the
                        // visibility file. Two entries with this name in the reply make
                        // SingleOrDefault throw and end the load in the catch.
                        DeviceProperty dpDefault_PW = (from l in deviceProp1.lstDeviceProperty
                                                       where (l.Name).Equals("Default_root_PW_inuse", StringComparison.OrdinalIgnoreCase)
                                                       select l).SingleOrDefault<DeviceProperty>();
                        if (dpDefault_PW != null)
                        {

                            Dictionary<string, string> lDefpw = new Dictionary<string, string>();
                            lDefpw.Add(Constants.IP, targetIP);
                            // The panel's flag is inverted before publishing. "true" (default in
                            // use) is published as "false" (not secure), and any other value is
                            // published as "true".
                            lDefpw.Add(Constants.PWD, dpDefault_PW.Value.Equals("true") ? "false" : "true");
                            _eventAggregator.GetEvent<PWSecureUpdate>().Publish(lDefpw);
                            // Cleared only after the event is published, so at most one
                            // PWSecureUpdate comes from this flag for each response.
                            bUseDefDefault = false;
                        }

                        // The loop follows the panel's order. Several flags set in one pass
                        // (uptime, connector sync, time from server) are read in later passes, so
                        // that order changes the outcome.
                        foreach (DeviceProperty _Property in deviceProp1.lstDeviceProperty)
                        {
                            // Name matching here is exact and case-sensitive, unlike the
                            // Default_root_PW_inuse lookup. The query is deferred, so it only runs
                            // when the DeviceType filter below is evaluated.
                            FPProperty = deviceProp.lstDeviceProperty.Where(x => x.Name.Equals(_Property.Name));
                            // SingleOrDefault throws if the visibility file has two entries with
                            // the same name and device type. That exception ends the whole load in
                            // the catch below.
                            _DeviceProperty = FPProperty.Where(x => x.DeviceType.Equals(SelectedDevice.Type)).SingleOrDefault<DeviceProperty>();

                            // With no definition for this name and device type, the row skips
                            // every conversion and event below and is added hidden.
                            if (_DeviceProperty != null)
                            {
                                // The untouched value is kept because the patch string passed back
                                // through lPatch must not include the newline or separator
                                // substitutions below.
                                var lTempValue = _Property.Value;
                                // The definition's tooltip is copied first. The resource lookup
                                // and the value-as-tooltip rule below may replace it.
                                _Property.ToolTip = _DeviceProperty.ToolTip;
                                if (!String.IsNullOrEmpty(Resources.ResourceManager.GetString(_DeviceProperty.Name)))
                                {
                                    _Property.DisplayName = Resources.ResourceManager.GetString(_DeviceProperty.Name);
                                }
                                if (!String.IsNullOrEmpty(Resources.ResourceManager.GetString(_DeviceProperty.ToolTip)))
                                {
                                    _Property.ToolTip = Resources.ResourceManager.GetString(_DeviceProperty.ToolTip);
                                }
                                if (!String.IsNullOrEmpty(_DeviceProperty.PropertyControlType))
                                {
                                    // Takes the control type from the visibility file so that the
                                    // password checks just below see the file's type, not whatever
                                    // the reply carried.
                                    _Property.PropertyControlType = _DeviceProperty.PropertyControlType;
                                }
                                // The panel uses '#' as a line separator. It is shown as a real
                                // line break here.
                                if (_Property.Value.Contains('#'))
                                {
                                    _Property.Value = _Property.Value.Replace("#", Environment.NewLine);
                                }
                                // In the Security section, commas are shown as " : ". For example,
                                // "a,b" becomes "a : b".
                                if (_Property.Value.Contains(',') && pSelectedSection == DevicePropertySelected.SECURITY)
                                {
                                    _Property.Value = _Property.Value.Replace(",", " : ");
                                }
                                // For non-password fields, the tooltip repeats the value so long
                                // text can be read in full. Password fields keep their descriptive
                                // tooltip.
                                if (_Property.PropertyControlType != "password" && _Property.PropertyControlType != "rootloginpassword" && Convert.ToString(_Property.Value) != string.Empty)
                                    _Property.ToolTip = _Property.Value;
                                // The length test must stay ahead of Substring(0, 6), which would
                                // throw on a value shorter than six characters.
                                if ((_DeviceProperty.Name == "rootloginpw" || _DeviceProperty.Name == "adminpagepw") && _Property.Value.ToString() != string.Empty && _Property.Value.ToString().Length > 6)
                                {
                                    if (_DeviceProperty.Name == "rootloginpw")
                                    {
                                        // When the panel reported Default_root_PW_inuse, that flag
                                        // already set the secure-password state, so the
                                        // rootloginpw comparison is skipped. This avoids
                                        // publishing a second, possibly conflicting
                                        // PWSecureUpdate.
                                        if (bUseDefDefault)
                                        {
                                            // A new dictionary is built for each publish, so
                                            // subscribers never share a map with another event.
                                            Dictionary<string, string> lpw = new Dictionary<string, string>();
                                            lpw.Add(Constants.IP, targetIP);
                                            // A value equal to the known default hash is published
                                            // as not secure ("false"). Any other value is
                                            // published as secure.
                                            if (_Property.Value.ToString().Equals(DEFAULT_ROOT_PW_HASH))
                                                lpw.Add(Constants.PWD, "false");
                                            else
                                                lpw.Add(Constants.PWD, "true");
                                            // When bUseDefDefault is true, this is the only source
                                            // of the secure-password state for this response.
                                            _eventAggregator.GetEvent<PWSecureUpdate>().Publish(lpw);
                                        }
                                        // RWInitializationUpdate is published for every
                                        // rootloginpw longer than six characters, whether or not
                                        // the default check above ran.
                                        Dictionary<string, string> lRWInitPw = new Dictionary<string, string>();
                                        // This reports "true" on every such password and never
                                        // "false", so the event only tells subscribers that a root
                                        // password is set.
                                        lRWInitPw.Add(Constants.IP, targetIP);
                                        lRWInitPw.Add(Constants.PWD, "true");
                                        _eventAggregator.GetEvent<RWInitializationUpdate>().Publish(lRWInitPw);
                                    }
                                    // Only the first six characters are kept, so the full stored
                                    // password or hash never reaches the grid. A 40-character
                                    // value becomes its first 6 characters. Values of 6 characters
                                    // or fewer are left as they are.
                                    _Property.Value = _Property.Value.Substring(0, 6);
                                }
                                // The panel's "enabled" maps to the grid's checkbox value "true".
                                // Any other value, including an empty one, maps to "false". The
                                // tooltip keeps the raw text.
                                if (_DeviceProperty.Name == "ntp")
                                {
                                    // Keeps the panel's original word, such as "enabled", as the
                                    // tooltip before the value is replaced by "true" or "false".
                                    _Property.ToolTip = _Property.Value;
                                    if (_Property.Value.Equals("enabled"))
                                        _Property.Value = "true";
                                    else
                                        _Property.Value = "false";
                                }
                                // The panel's on/off debug flag is shown as the log level "debug"
                                // or "info". Any value other than "on" becomes "info".
                                if (_DeviceProperty.Name == "debuglogging")
                                {
                                    // Keeps the panel's raw on/off text in the tooltip while the
                                    // grid shows the log level.
                                    _Property.ToolTip = _Property.Value;
                                    if (_Property.Value.Equals("on"))
                                        _Property.Value = "debug";
                                    else
                                        _Property.Value = "info";
                                }
                                if (_DeviceProperty.Name == "timezone")
                                {
                                    // The panel's time-zone ID is looked up in the local time-zone
                                    // list. An unknown ID shows the "TimeZone" prompt instead of a
                                    // raw value.
                                    Int32 lIndex = _TimeZoneSettings.lstDeviceProperty.IndexOf(_TimeZoneSettings.lstDeviceProperty.Where(t => t.ID == _Property.Value.ToString()).FirstOrDefault());
                                    if (lIndex >= 0)
                                    {
                                        _Property.Value = _TimeZoneSettings.lstDeviceProperty[lIndex].ID;
                                        _Property.ToolTip = _TimeZoneSettings.lstDeviceProperty[lIndex].DisplayName;
                                    }
                                    else
                                    {
                                        // The "TimeZone" placeholder is written into the value
                                        // itself, so a save without a new choice would carry that
                                        // text.
                                        _Property.Value = "TimeZone";
                                        _Property.ToolTip = "Please select time zone.";
                                    }
                                }
                                // Every matched property starts visible. The grouped settings
                                // below hide their own rows because those are edited through
                                // dialogs.
                                _Property.IsVisible = true;
                                // This chain is exclusive, so each property publishes at most one
                                // event. The values published are the display-adjusted ones, with
                                // '#' already turned into line breaks.
                                if (_DeviceProperty.Name == "fwversionsinstalled")
                                {
                                    // Each event carries the IP under Constants.IP and the value
                                    // under Constants.PWD, even though the value here is a
                                    // firmware version and not a password.
                                    Dictionary<string, string> lFWV = new Dictionary<string, string>();
                                    lFWV.Add(Constants.IP, targetIP);
                                    lFWV.Add(Constants.PWD, _Property.Value);
                                    _eventAggregator.GetEvent<FWVersionUpdate>().Publish(lFWV);
                                }
                                else if (_DeviceProperty.Name == "roomname")
                                {
                                    // Publishes the room name as it appears in the grid after the
                                    // '#' and tooltip handling above.
                                    Dictionary<string, string> lRN = new Dictionary<string, string>();
                                    lRN.Add(Constants.IP, targetIP);
                                    lRN.Add(Constants.PWD, _Property.Value);
                                    _eventAggregator.GetEvent<RoomNameUpdate>().Publish(lRN);
                                }
                                else if (_DeviceProperty.Name == "httpsenforced")
                                {
                                    Dictionary<string, string> lProtocol = new Dictionary<string, string>();
                                    lProtocol.Add(Constants.IP, targetIP);
                                    // The comparison ignores case. "yes" in any case publishes
                                    // HTTPS, and anything else publishes HTTP.
                                    lProtocol.Add(Constants.PWD, _Property.Value.ToUpper().ToString()=="YES"?"HTTPS":"HTTP");
                                    _eventAggregator.GetEvent<ProtocolUpdate>().Publish(lProtocol);
                                }
                                else if (_DeviceProperty.Name == "fwpatchesinstalled")
                                {
                                    Dictionary<string, string> lFWVP = new Dictionary<string, string>();
                                    lFWVP.Add(Constants.IP, targetIP);
                                    lFWVP.Add(Constants.PWD, _Property.Value);
                                    // This publishes the display form of the patch list. For
                                    // example, "p1#p2" arrives here as "p1", a line break and
                                    // "p2", while lPatch below receives "p1#p2".
                                    _eventAggregator.GetEvent<FWPatchUpdate>().Publish(lFWVP);
                                }
                                else if (_DeviceProperty.Name == "macaddress")
                                {
                                    Dictionary<string, string> lMI = new Dictionary<string, string>();
                                    lMI.Add(Constants.IP, targetIP);
                                    lMI.Add(Constants.PWD, _Property.Value);
                                    // The MAC address is published here and also stored on the
                                    // selected device object a few lines below.
                                    _eventAggregator.GetEvent<MacAddressUpdate>().Publish(lMI);
                                }
                                else if (_DeviceProperty.Name == "serialnumber")
                                {
                                    Dictionary<string, string> lSN = new Dictionary<string, string>();
                                    lSN.Add(Constants.IP, targetIP);
                                    lSN.Add(Constants.PWD, _Property.Value);
                                    // The serial number goes both to subscribers and, further
                                    // down, onto the selected device object.
                                    _eventAggregator.GetEvent<SerialNumberUpdate>().Publish(lSN);
                                }
                                else if (_DeviceProperty.Name == "Sync_Connector_Name")
                                {
                                    Dictionary<string, string> ldicConnector = new Dictionary<string, string>();
                                    ldicConnector.Add(Constants.IP, targetIP);
                                    ldicConnector.Add(Constants.PWD, _Property.Value);
                                    // The connector name is published for every IP that is loaded,
                                    // but it is stored only onto the selected device object.
                                    _eventAggregator.GetEvent<ConnectorUpdate>().Publish(ldicConnector);
                                }
                                else if (_DeviceProperty.Name.Equals("uptime"))
                                {
                                    // Uptime has no event of its own. It only arms the
                                    // caution-code check and the final choice of Result.
                                    lUptimeFound = true;
                                }
                                // caution_error_code counts only if uptime appeared before it in
                                // the panel's list. At the end of the method these two flags
                                // decide whether Result is "Error" or "Success".
                                if (lUptimeFound && _DeviceProperty.Name.Equals("caution_error_code"))
                                {
                                    // Once set, this stays true for the rest of the response, so
                                    // any later rows cannot turn Result back to "Success".
                                    lCautionErrorCodeFound = true;
                                }
                                // The patch list goes back to the caller unmodified. MAC address,
                                // serial number and connector name are also stored on the selected
                                // device object.
                                if (_Property.Name == "fwpatchesinstalled")
                                {
                                    // lTempValue was taken before the '#' and ',' rewrites, so the
                                    // caller gets the panel's own text.
                                    lPatch = lTempValue;
                                }
                                else if (_DeviceProperty.Name == "macaddress")
                                {
                                    ((RoomWizardDeviceProperties)_SelectedDevice).Macaddr = _Property.Value;
                                }
                                else if (_DeviceProperty.Name == "serialnumber")
                                {
                                    ((RoomWizardDeviceProperties)_SelectedDevice).SN = _Property.Value;
                                }
                                else if (_DeviceProperty.Name == "Sync_Connector_Name")
                                {
                                    ((RoomWizardDeviceProperties)_SelectedDevice).Connector = _Property.Value;
                                }
                                // The grouped settings and the summary rows are filled only when
                                // this response belongs to the device currently selected in the
                                // UI. Loads for other IPs update only the published events and the
                                // grid.
                                if (targetIP.Equals(((RoomWizardDeviceProperties)_SelectedDevice).IP))
                                {
                                    // The seven customization fields never appear as rows of their
                                    // own. They are hidden, copied into CustomizationParameters,
                                    // and summed up in the single "Device Customized" row added
                                    // after the loop.
                                    if (_DeviceProperty.Name.Equals("custom_color") || _DeviceProperty.Name.Equals("custom_color_mode") ||
                                        _DeviceProperty.Name.Equals("fplogo_file") || _DeviceProperty.Name.Equals("wplogo_file") ||
                                        _DeviceProperty.Name.Equals("display_fplogo") || _DeviceProperty.Name.Equals("display_wplogo") ||
                                        _DeviceProperty.Name.Equals("logourl")
                                        )
                                    {
                                        // The first customization field seen in this response
                                        // resets the shared CustomizationParameters. This stops
                                        // values from a previously loaded panel from mixing with
                                        // this one. Later fields in the same response leave the
                                        // reset alone.
                                        if (!bFetchCustomization)
                                        {
                                            // CustomStartColor is not part of this reset, so it
                                            // keeps its earlier value when this response has no
                                            // non-empty custom_color.
                                            CustomizationParameters.bCustom = false;
                                            CustomizationParameters.FPLogoFile = "";
                                            CustomizationParameters.WFPLogoURL = "";
                                        }

                                        // Set after the reset check, so only the first
                                        // customization field of the response triggers the reset.
                                        bFetchCustomization = true;
                                        // The device counts as customized when colour mode is
                                        // "yes" or either logo display value is anything other
                                        // than "false".
                                        if (_DeviceProperty.Name == "custom_color_mode" && _Property.Value == "yes" || _DeviceProperty.Name == "display_wplogo" && _Property.Value != "false" || _DeviceProperty.Name == "display_fplogo" && _Property.Value != "false")
                                        {
                                            // && binds tighter than ||, so this tests three
                                            // separate name/value pairs. Once it is true, a later
                                            // "no" or "false" in the same response does not clear
                                            // it.
                                            bDeviceCustomized = true;
                                        }
                                        // Hidden here even though IsVisible was set to true
                                        // earlier in this pass, so the group's rows stay out of
                                        // the grid.
                                        _Property.IsVisible = false;
                                        // The NoChange flags are set as soon as any customization
                                        // field is loaded. The editing dialogs can then tell
                                        // untouched values apart from edited ones.
                                        CustomizationParameters.bColorNoChange = true;
                                        CustomizationParameters.bLogoNoChange = true;
                                        CustomizationParameters.bURLNoChange = true;
                                        if (_DeviceProperty.Name.Equals("custom_color") && _Property.Value.Length != 0)
                                        {
                                            // The panel sends the colour without a leading '#',
                                            // which is added here. For example, "FF0000" becomes
                                            // "#FF0000". An empty value leaves the previous colour
                                            // in place.
                                            CustomizationParameters.CustomStartColor = "#" + _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("custom_color_mode"))
                                        {
                                            // Only the exact lowercase "yes" turns custom mode on.
                                            // Any other text, including "YES", turns it off.
                                            CustomizationParameters.bCustom = _Property.Value.ToString().Equals("yes") ? true : false;
                                        }
                                        else if (_DeviceProperty.Name.Equals("display_fplogo"))
                                        {
                                            // "false" means no front-panel logo and becomes an
                                            // empty file name. Any other value is taken as the
                                            // file name itself.
                                            CustomizationParameters.FPLogoFile = _Property.Value.ToString().Equals("false") ? "" : _Property.Value;
                                        }
                                        // The web-page logo fills the one logo only when the
                                        // panel gave no front-panel logo.
                                        else if (_DeviceProperty.Name.Equals("display_wplogo") && CustomizationParameters.FPLogoFile.Length == 0)
                                        {
                                            CustomizationParameters.FPLogoFile = _Property.Value.ToString().Equals("false") ? "" : _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("logourl"))
                                        {
                                            // The URL is copied as it is, with no check for an
                                            // empty value. An empty logourl therefore clears the
                                            // URL that was reset to empty anyway.
                                            CustomizationParameters.WFPLogoURL = _Property.Value;
                                        }
                                    }
                                    // These four fields form the log-upload group. They are hidden
                                    // from the grid, copied into LogViaFTPParameters, and summed
                                    // up in the "Send Logs via FTP/SFTP" row.
                                    if (_DeviceProperty.Name.Equals("isuploadLogEnabled_logUpload") ||
                                        _DeviceProperty.Name.Equals("ftpLocation_logUpload") ||
                                        _DeviceProperty.Name.Equals("ftpUserName_logUpload") ||
                                        _DeviceProperty.Name.Equals("ftpPassword_logUpload")
                                        )
                                    {
                                        // The first log-upload field resets LogViaFTPParameters
                                        // once per response. Password fields start from the fixed
                                        // marker string and are overwritten only if the panel
                                        // reports them.
                                        if (!bSendLogsViaFTP)
                                        {
                                            // Upload is reset to off, so a response that omits
                                            // isuploadLogEnabled_logUpload leaves it disabled.
                                            LogViaFTPParameters.bisuploadLogEnabled_logUpload = false;
                                            LogViaFTPParameters.ftpLocation_logUpload = "";
                                            LogViaFTPParameters.ftpPassword_logUpload = "_._._.n0-cHANGE-PW._._._";
                                            LogViaFTPParameters.ftpUserName_logUpload = "";
                                        }
                                        // Marks the group as present for this response. This both
                                        // blocks a second reset and makes the summary row appear.
                                        bSendLogsViaFTP = true;
                                        if (_DeviceProperty.Name == "isuploadLogEnabled_logUpload" && _Property.Value == "true")
                                        {
                                            // Only the exact text "true" counts as enabled for the
                                            // summary row. "on" or "yes" would show "no".
                                            bDeviceSendLogsViaFTP = true;
                                        }
                                        _Property.IsVisible = false;

                                        if (_DeviceProperty.Name.Equals("isuploadLogEnabled_logUpload"))
                                        {
                                            // The same "true" test as the summary flag above,
                                            // applied to the stored setting.
                                            LogViaFTPParameters.bisuploadLogEnabled_logUpload = _Property.Value.ToString().Equals("true") ? true : false;
                                        }
                                        else if (_DeviceProperty.Name.Equals("ftpLocation_logUpload"))
                                        {
                                            LogViaFTPParameters.ftpLocation_logUpload = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("ftpUserName_logUpload"))
                                        {
                                            LogViaFTPParameters.ftpUserName_logUpload = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("ftpPassword_logUpload"))
                                        {
                                            // The encrypted text is stored first, so it stays in
                                            // place whenever the credentials or the shell call do
                                            // not succeed.
                                            LogViaFTPParameters.ftpPassword_logUpload = _Property.Value;
                                            // The empty catch is there so a failed shell session
                                            // for one secret does not abort loading the remaining
                                            // properties. The field is left holding the
                                            // undecrypted value.
                                            try
                                            {
                                                // Filled through the ref parameter by
                                                // GetDevicePasswords and then handed to ShellAccess
                                                // as the panel's credentials.
                                                String WServiceResult = "";
                                                // Decryption runs on the panel over a shell session,
                                                // so it needs the panel's credentials first. If
                                                // GetDevicePasswords returns false, the field keeps
                                                // the raw stored value.
                                                if (_DevicePassWordService.GetDevicePasswords(targetIP, ref WServiceResult, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                                                {
                                                    // A new ShellAccess is created for each secret
                                                    // field, so a response with several secrets makes
                                                    // several sessions. The property keeps the last one
                                                    // after the load.
                                                    ShellAccess = new ShellAccess(targetIP, WServiceResult, _DialogService);
                                                    // The stored value is passed through
                                                    // QuoteShellArgument so spaces or shell characters
                                                    // in the encrypted text reach the panel's script as
                                                    // one argument. On any failure, the encrypted value
                                                    // set just above stays in LogViaFTPParameters.
                                                    RWAdmin.Common.Response resp = ShellAccess.ExecuteSimple(@"/opt/sbin/decryptPasswordutil.sh " + QuoteShellArgument(_Property.Value), false);
                                                    // Only a successful status replaces the stored
                                                    // value. Any other status keeps the encrypted text
                                                    // silently, with nothing logged.
                                                    if (resp.OperationStatus == Status.Success)
                                                    {
                                                        // The script's output is stored as it is returned,
                                                        // with no trimming shown here.
                                                        LogViaFTPParameters.ftpPassword_logUpload = resp.Result;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    // Twelve SNMP fields are handled here. All are hidden from the
                                    // grid, copied into SNMPParameters, and summed up in the "SNMP
                                    // Active" row.
                                    if (_DeviceProperty.Name.Equals("issnmpenabled") ||
                                        _DeviceProperty.Name.Equals("snmpcommunity") ||
                                        _DeviceProperty.Name.Equals("snmpManager") ||
                                        _DeviceProperty.Name.Equals("snmpLocation") ||
                                        _DeviceProperty.Name.Equals("snmpContact") ||
                                        _DeviceProperty.Name.Equals("snmpIPList") ||
                                        _DeviceProperty.Name.Equals("snmpVer") ||
                                        _DeviceProperty.Name.Equals("snmpV3SecName") ||
                                        _DeviceProperty.Name.Equals("snmpV3PrivProto") ||
                                        _DeviceProperty.Name.Equals("snmpV3PrivKey") ||
                                        _DeviceProperty.Name.Equals("snmpV3AuthProto") ||
                                        _DeviceProperty.Name.Equals("snmpV3AuthKey"))
                                    {
                                        // The first SNMP field resets every SNMP setting once per
                                        // response. This prevents community strings and v3 keys
                                        // from another panel from carrying over.
                                        if (!bSnmpEnable)
                                        {
                                            // The reset also clears bsnmpV3SecurityLevel, so a
                                            // response without snmpVer is treated as not v3.
                                            SNMPParameters.bissnmpenabled = false;
                                            SNMPParameters.snmpContact = "";
                                            SNMPParameters.snmpLocation = "";
                                            SNMPParameters.snmpManager = "";
                                            SNMPParameters.bsnmpV3SecurityLevel = false;
                                            // The community string and both v3 keys start from the
                                            // marker string. Only a reported value, decrypted
                                            // where possible, replaces it.
                                            SNMPParameters.snmpcommunity = "_._._.n0-cHANGE-PW._._._";
                                            SNMPParameters.snmpIPList = "";
                                            SNMPParameters.snmpV3SecName = "";
                                            SNMPParameters.snmpV3AuthProto = "";
                                            SNMPParameters.snmpV3AuthKey = "_._._.n0-cHANGE-PW._._._";
                                            SNMPParameters.snmpV3PrivProto = "";
                                            SNMPParameters.snmpV3PrivKey = "_._._.n0-cHANGE-PW._._._";
                                        }
                                        // Marks the SNMP group as present. The snmpactive summary
                                        // row depends on this flag.
                                        bSnmpEnable = true;
                                        // SNMP uses "on" as its enabled value, unlike the other
                                        // groups, which use "true".
                                        if (_DeviceProperty.Name == "issnmpenabled" && _Property.Value == "on")
                                        {
                                            bDeviceSnmpEnable = true;
                                        }
                                        _Property.IsVisible = false;

                                        if (_DeviceProperty.Name.Equals("issnmpenabled"))
                                        {
                                            // Matches the summary flag's test: only "on" turns the
                                            // stored setting on.
                                            SNMPParameters.bissnmpenabled = _Property.Value.ToString().Equals("on") ? true : false;
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpcommunity"))
                                        {
                                            // The raw community string is kept until the decrypt
                                            // call below succeeds.
                                            SNMPParameters.snmpcommunity = _Property.Value;
                                            try
                                            {
                                                String WServiceResult = "";
                                                // Asks for the panel's credentials again for this
                                                // field. Nothing is cached between the secret fields
                                                // of one response.
                                                if (_DevicePassWordService.GetDevicePasswords(targetIP, ref WServiceResult, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                                                {
                                                    ShellAccess = new ShellAccess(targetIP, WServiceResult, _DialogService);
                                                    RWAdmin.Common.Response resp = ShellAccess.ExecuteSimple(@"/opt/sbin/decryptPasswordutil.sh " + QuoteShellArgument(_Property.Value), false);
                                                    if (resp.OperationStatus == Status.Success)
                                                    {
                                                        SNMPParameters.snmpcommunity = resp.Result;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpManager"))
                                        {
                                            SNMPParameters.snmpManager = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpLocation"))
                                        {
                                            SNMPParameters.snmpLocation = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpContact"))
                                        {
                                            SNMPParameters.snmpContact = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpIPList"))
                                        {
                                            SNMPParameters.snmpIPList = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpVer"))
                                        {
                                            // Only the exact "v3" sets the v3 security level.
                                            // "v2c", "V3" or any other text clears it.
                                            SNMPParameters.bsnmpV3SecurityLevel = _Property.Value.ToString().Equals("v3") ? true : false;
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpV3SecName"))
                                        {
                                            SNMPParameters.snmpV3SecName = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpV3AuthProto"))
                                        {
                                            SNMPParameters.snmpV3AuthProto = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpV3AuthKey"))
                                        {
                                            // As with the other secrets, the encrypted auth key
                                            // stays unless decryption succeeds.
                                            SNMPParameters.snmpV3AuthKey = _Property.Value;
                                            try
                                            {
                                                String WServiceResult = "";
                                                if (_DevicePassWordService.GetDevicePasswords(targetIP, ref WServiceResult, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                                                {
                                                    ShellAccess = new ShellAccess(targetIP, WServiceResult, _DialogService);
                                                    RWAdmin.Common.Response resp = ShellAccess.ExecuteSimple(@"/opt/sbin/decryptPasswordutil.sh " + QuoteShellArgument(_Property.Value), false);
                                                    if (resp.OperationStatus == Status.Success)
                                                    {
                                                        SNMPParameters.snmpV3AuthKey = resp.Result;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpV3PrivProto"))
                                        {
                                            SNMPParameters.snmpV3PrivProto = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("snmpV3PrivKey"))
                                        {
                                            // The encrypted privacy key is stored first and
                                            // replaced only by a successful decrypt.
                                            SNMPParameters.snmpV3PrivKey = _Property.Value;
                                            try
                                            {
                                                String WServiceResult = "";
                                                if (_DevicePassWordService.GetDevicePasswords(targetIP, ref WServiceResult, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                                                {
                                                    ShellAccess = new ShellAccess(targetIP, WServiceResult, _DialogService);
                                                    RWAdmin.Common.Response resp = ShellAccess.ExecuteSimple(@"/opt/sbin/decryptPasswordutil.sh " + QuoteShellArgument(_Property.Value), false);
                                                    if (resp.OperationStatus == Status.Success)
                                                    {
                                                        SNMPParameters.snmpV3PrivKey = resp.Result;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    // Seven directory-login fields make up this group. They are
                                    // hidden, copied into GenAuthParameters, and summed up in the
                                    // "Lookup Host by ID" row.
                                    if (_DeviceProperty.Name.Equals("ldapauthenable") ||
                                        _DeviceProperty.Name.Equals("ldapsearchdomain") ||
                                        _DeviceProperty.Name.Equals("ldapusername") ||
                                        _DeviceProperty.Name.Equals("ldappassword") ||
                                        _DeviceProperty.Name.Equals("ldapsearchbasedoncn") ||
                                        _DeviceProperty.Name.Equals("ldapsearchattribute") ||
                                        _DeviceProperty.Name.Equals("ldapserver")
                                        )
                                    {
                                        // The first directory-login field resets GenAuthParameters
                                        // once per response, before any field from this panel is
                                        // applied.
                                        if (!bUseGeneralAuth)
                                        {
                                            GenAuthParameters.bldapauthenable = false;
                                            // The password starts from the marker string. The
                                            // other fields start empty until the panel reports
                                            // them.
                                            GenAuthParameters.ldappassword = "_._._.n0-cHANGE-PW._._._";
                                            GenAuthParameters.ldapsearchattribute = "";
                                            GenAuthParameters.ldapsearchbasedoncn = "";
                                            GenAuthParameters.ldapsearchdomain = "";
                                            GenAuthParameters.ldapserver = "";
                                            GenAuthParameters.ldapusername = "";
                                        }
                                        // Marks the group as present, which blocks a second reset
                                        // and adds the general_authentication summary row.
                                        bUseGeneralAuth = true;
                                        if (_DeviceProperty.Name == "ldapauthenable" && _Property.Value == "true")
                                        {
                                            // Only "true" from ldapauthenable makes the summary
                                            // row show "yes".
                                            bDeviceUseGeneralAuth = true;
                                        }
                                        _Property.IsVisible = false;

                                        if (_DeviceProperty.Name.Equals("ldapauthenable"))
                                        {
                                            // Only the exact "true" enables directory login in the
                                            // stored settings.
                                            GenAuthParameters.bldapauthenable = _Property.Value.ToString().Equals("true") ? true : false;
                                        }
                                        else if (_DeviceProperty.Name.Equals("ldapsearchdomain"))
                                        {
                                            GenAuthParameters.ldapsearchdomain = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("ldapusername"))
                                        {
                                            GenAuthParameters.ldapusername = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("ldappassword"))
                                        {
                                            // The encrypted password is kept unless the decrypt
                                            // below succeeds.
                                            GenAuthParameters.ldappassword = _Property.Value;
                                            try
                                            {
                                                string WServiceResult = "";
                                                if (_DevicePassWordService.GetDevicePasswords(targetIP, ref WServiceResult, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                                                {
                                                    ShellAccess = new ShellAccess(targetIP, WServiceResult, _DialogService);
                                                    RWAdmin.Common.Response resp = ShellAccess.ExecuteSimple(@"/opt/sbin/decryptPasswordutil.sh " + QuoteShellArgument(_Property.Value), false);
                                                    if (resp.OperationStatus == Status.Success)
                                                    {
                                                        GenAuthParameters.ldappassword = resp.Result;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (_DeviceProperty.Name.Equals("ldapsearchbasedoncn"))
                                        {
                                            GenAuthParameters.ldapsearchbasedoncn = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("ldapsearchattribute"))
                                        {
                                            GenAuthParameters.ldapsearchattribute = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("ldapserver"))
                                        {
                                            GenAuthParameters.ldapserver = _Property.Value;
                                        }
                                    }
                                    // Thirteen 802.1x fields make up this group. They are hidden,
                                    // copied into WPA802dot1xParameters, and summed up in the
                                    // "802.1x Active" row.
                                    if (_DeviceProperty.Name.Equals("is_wpa_enable") ||
                                        _DeviceProperty.Name.Equals("wpa_auth_type") ||
                                        _DeviceProperty.Name.Equals("wpa_tls_version") ||
                                        _DeviceProperty.Name.Equals("wpa_identity") ||
                                        _DeviceProperty.Name.Equals("wpa_anonymousidentity") ||
                                        _DeviceProperty.Name.Equals("wpa_peap_version") ||
                                        _DeviceProperty.Name.Equals("wpa_inner_auth_type") ||
                                        _DeviceProperty.Name.Equals("wpa_username") ||
                                        _DeviceProperty.Name.Equals("wpa_password") ||
                                        _DeviceProperty.Name.Equals("wpa_ca_cert") ||
                                        _DeviceProperty.Name.Equals("wpa_client_cert") ||
                                        _DeviceProperty.Name.Equals("wpa_private_key") ||
                                        _DeviceProperty.Name.Equals("wpa_privatekey_password"))
                                    {
                                        // The first 802.1x field resets all WPA settings to the
                                        // fixed marker strings once per response. Fields the panel
                                        // does not send keep those markers.
                                        if (!bUseWpa802Dot1XY)
                                        {
                                            WPA802dot1xParameters.bis_wpa_enable = false;
                                            // Two marker strings are used: the "n0t-s3T" one for
                                            // plain settings and the "n0-cHANGE-PW" one for the
                                            // two password fields.
                                            WPA802dot1xParameters.wpa_anonymousidentity = "_._._.n0t-s3T._._._";
                                            WPA802dot1xParameters.wpa_auth_type = "_._._.n0t-s3T._._._";
                                            WPA802dot1xParameters.wpa_identity = "_._._.n0t-s3T._._._";
                                            WPA802dot1xParameters.wpa_inner_auth_type = "_._._.n0t-s3T._._._";
                                            WPA802dot1xParameters.wpa_password = "_._._.n0-cHANGE-PW._._._";
                                            WPA802dot1xParameters.wpa_peap_version = "_._._.n0t-s3T._._._";
                                            WPA802dot1xParameters.wpa_privatekey_password = "_._._.n0-cHANGE-PW._._._";
                                            WPA802dot1xParameters.wpa_tls_version = "_._._.n0t-s3T._._._";
                                            WPA802dot1xParameters.wpa_username = "_._._.n0t-s3T._._._";
                                            WPA802dot1xParameters.wpa_CACert = "_._._.n0t-s3T._._._";
                                            WPA802dot1xParameters.wpa_UserCert = "_._._.n0t-s3T._._._";
                                            WPA802dot1xParameters.wpa_PrivateKey = "_._._.n0t-s3T._._._";
                                        }
                                        // Marks the group as present for the 802dot1x summary row
                                        // and blocks any further reset in this response.
                                        bUseWpa802Dot1XY = true;
                                        if (_DeviceProperty.Name == "is_wpa_enable" && _Property.Value == "true")
                                        {
                                            // Only "true" from is_wpa_enable makes the summary row
                                            // show "yes".
                                            bDeviceUseWpa802Dot1XY = true;
                                        }
                                        _Property.IsVisible = false;

                                        if (_DeviceProperty.Name.Equals("is_wpa_enable"))
                                        {
                                            // Only the exact "true" enables 802.1x in the stored
                                            // settings.
                                            WPA802dot1xParameters.bis_wpa_enable = _Property.Value.ToString().Equals("true") ? true : false;
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_auth_type"))
                                        {
                                            // Plain 802.1x settings are copied as they are. A
                                            // field the panel omits keeps its marker from the
                                            // reset.
                                            WPA802dot1xParameters.wpa_auth_type = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_tls_version"))
                                        {
                                            WPA802dot1xParameters.wpa_tls_version = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_identity"))
                                        {
                                            WPA802dot1xParameters.wpa_identity = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_anonymousidentity"))
                                        {
                                            WPA802dot1xParameters.wpa_anonymousidentity = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_peap_version"))
                                        {
                                            WPA802dot1xParameters.wpa_peap_version = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_inner_auth_type"))
                                        {
                                            WPA802dot1xParameters.wpa_inner_auth_type = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_username"))
                                        {
                                            WPA802dot1xParameters.wpa_username = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_password"))
                                        {
                                            // The encrypted password is stored first and replaced
                                            // only by a successful decrypt.
                                            WPA802dot1xParameters.wpa_password = _Property.Value;
                                            try
                                            {
                                                String WServiceResult = "";
                                                if (_DevicePassWordService.GetDevicePasswords(targetIP, ref WServiceResult, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                                                {
                                                    ShellAccess = new ShellAccess(targetIP, WServiceResult, _DialogService);
                                                    RWAdmin.Common.Response resp = ShellAccess.ExecuteSimple(@"/opt/sbin/decryptPasswordutil.sh " + QuoteShellArgument(_Property.Value), false);
                                                    if (resp.OperationStatus == Status.Success)
                                                    {
                                                        WPA802dot1xParameters.wpa_password = resp.Result;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_privatekey_password"))
                                        {
                                            // The private key password goes through the same
                                            // decrypt path as the other secrets.
                                            WPA802dot1xParameters.wpa_privatekey_password = _Property.Value;
                                            try
                                            {
                                                String WServiceResult = "";
                                                if (_DevicePassWordService.GetDevicePasswords(targetIP, ref WServiceResult, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                                                {
                                                    ShellAccess = new ShellAccess(targetIP, WServiceResult, _DialogService);
                                                    RWAdmin.Common.Response resp = ShellAccess.ExecuteSimple(@"/opt/sbin/decryptPasswordutil.sh " + QuoteShellArgument(_Property.Value), false);
                                                    if (resp.OperationStatus == Status.Success)
                                                    {
                                                        WPA802dot1xParameters.wpa_privatekey_password = resp.Result;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_ca_cert"))
                                        {
                                            // Certificate and key files are never read back. The
                                            // setting records only that a file exists, as
                                            // "<existing> " followed by its name. An empty value
                                            // or "false" leaves the marker.
                                            WPA802dot1xParameters.wpa_CACert = "_._._.n0t-s3T._._._";
                                            if (!String.IsNullOrEmpty(_Property.Value) && !_Property.Value.Equals("false"))
                                            {
                                                WPA802dot1xParameters.wpa_CACert = "<existing> " + _Property.Value;
                                            }
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_client_cert"))
                                        {
                                            // The client certificate follows the same rule as the
                                            // CA certificate: the marker first, then "<existing> "
                                            // plus the name when a name is reported.
                                            WPA802dot1xParameters.wpa_UserCert = "_._._.n0t-s3T._._._";
                                            if (!String.IsNullOrEmpty(_Property.Value) && !_Property.Value.Equals("false"))
                                            {
                                                WPA802dot1xParameters.wpa_UserCert = "<existing> " + _Property.Value;
                                            }
                                        }
                                        else if (_DeviceProperty.Name.Equals("wpa_private_key"))
                                        {
                                            // The private key file is likewise recorded by name
                                            // only. An empty value or "false" keeps the marker.
                                            WPA802dot1xParameters.wpa_PrivateKey = "_._._.n0t-s3T._._._";
                                            if (!String.IsNullOrEmpty(_Property.Value) && !_Property.Value.Equals("false"))
                                            {
                                                WPA802dot1xParameters.wpa_PrivateKey = "<existing> " + _Property.Value;
                                            }
                                        }
                                    }

                                    // bUsementp is read when the ntp and ntpserveraddress rows are
                                    // processed. If gettimefromserver or Sync_Time_From_Server
                                    // arrives after them in the panel's list, those rows stay
                                    // visible.
                                    if (_DeviceProperty.Name.Equals("gettimefromserver"))
                                    {
                                        // Only the exact "true" turns NTP display off. This
                                        // affects only the ntp and ntpserveraddress rows processed
                                        // after this one.
                                        if (_Property.Value.Equals("true"))
                                        {
                                            bUsementp = false;
                                        }
                                    }
                                    if (_DeviceProperty.Name.Equals("ntp"))
                                    {
                                        // Visibility for ntp is recomputed here only for the
                                        // selected device's IP. For any other IP the row keeps
                                        // IsVisible = true from above.
                                        _Property.IsVisible = bUsementp;
                                    }
                                    // Follows the same flag as the ntp row, so both NTP rows are
                                    // shown or hidden together.
                                    if (_DeviceProperty.Name.Equals("ntpserveraddress"))
                                    {
                                        _Property.IsVisible = bUsementp;
                                    }

                                    // Nine connector fields make up this group. They are hidden,
                                    // copied into ConnectorParameters, and summed up in the
                                    // "Connector Sync Mode" row.
                                    if (_DeviceProperty.Name.Equals("Sync_Enable") ||
                                        _DeviceProperty.Name.Equals("Sync_URL") ||
                                        _DeviceProperty.Name.Equals("Sync_Authentication_Mode") ||
                                        _DeviceProperty.Name.Equals("Sync_Username") ||
                                        _DeviceProperty.Name.Equals("Sync_Password") ||
                                        _DeviceProperty.Name.Equals("Sync_Poll_Interval") ||
                                        _DeviceProperty.Name.Equals("Sync_Time_From_Server") ||
                                        _DeviceProperty.Name.Equals("Sync_Room_ID") ||
                                        _DeviceProperty.Name.Equals("Sync_Room_Password")
                                        )
                                    {
                                        // The first connector field resets ConnectorParameters to
                                        // its defaults once per response: anonymous
                                        // authentication, a 1 Minute poll interval and no server
                                        // time.
                                        if (!bUsingConnector)
                                        {
                                            ConnectorParameters.connector_enable = false;
                                            // connector_skip is reset here, and nothing in this
                                            // method sets it again.
                                            ConnectorParameters.connector_skip = false;
                                            ConnectorParameters.connector_url = "";
                                            ConnectorParameters.connector_username = "";
                                            ConnectorParameters.connector_password = "_._._.n0-cHANGE-PW._._._";
                                            ConnectorParameters.connector_authentication_mode = "Anonymous";
                                            // The reset default reads "1 Minute", but a reported
                                            // Sync_Poll_Interval replaces it with a bare number of
                                            // minutes such as "5".
                                            ConnectorParameters.connector_poll_interval = "1 Minute";
                                            ConnectorParameters.connector_time_from_server = "false";
                                            ConnectorParameters.connector_room_ID = "";
                                            ConnectorParameters.connector_room_PW = "_._._.n0-cHANGE-PW._._._";
                                        }
                                        // Marks the connector group as present for the SyncMode
                                        // summary row.
                                        bUsingConnector = true;
                                        if (_DeviceProperty.Name == "Sync_Enable" && _Property.Value == "true")
                                        {
                                            // Needed before Sync_Time_From_Server is processed for
                                            // the NTP rows to be hidden, because that row reads
                                            // this flag.
                                            bUseConnectorSync = true;
                                        }
                                        _Property.IsVisible = false;
                                        if (_DeviceProperty.Name.Equals("Sync_Enable"))
                                        {
                                            // Only the exact "true" enables the connector in the
                                            // stored settings.
                                            ConnectorParameters.connector_enable = _Property.Value.ToString().Equals("true") ? true : false;
                                        }
                                        else if (_DeviceProperty.Name.Equals("Sync_URL"))
                                        {
                                            ConnectorParameters.connector_url = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("Sync_Authentication_Mode"))
                                        {
                                            ConnectorParameters.connector_authentication_mode = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("Sync_Username"))
                                        {
                                            ConnectorParameters.connector_username = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("Sync_Poll_Interval"))
                                        {
                                            // Converts the panel's poll interval from seconds to
                                            // whole minutes using integer division. For example,
                                            // 300 becomes 5, 90 becomes 1 and 30 becomes 0. A
                                            // value that does not parse keeps the fallback of 1.
                                            int lSyncVal = 60;
                                            int lSyncValue = 1;
                                            if (Int32.TryParse(_Property.Value, out lSyncVal))
                                            {
                                                lSyncValue = lSyncVal / 60;
                                            }
                                            // The result is stored as a bare number string. For
                                            // example, a reply of "300" gives "5".
                                            ConnectorParameters.connector_poll_interval = lSyncValue.ToString();
                                        }
                                        else if (_DeviceProperty.Name.Equals("Sync_Time_From_Server"))
                                        {
                                            // Stored as the panel sent it, whether or not
                                            // connector sync is on.
                                            ConnectorParameters.connector_time_from_server = _Property.Value;
                                            // Sync_Time_From_Server hides the NTP entries only
                                            // when Sync_Enable was already seen as "true" earlier
                                            // in the list. This depends on the panel sending
                                            // Sync_Enable first.
                                            if (bUseConnectorSync && _Property.Value.Equals("true"))
                                            {
                                                bUsementp = false;
                                            }
                                        }
                                        else if (_DeviceProperty.Name.Equals("Sync_Room_ID"))
                                        {
                                            ConnectorParameters.connector_room_ID = _Property.Value;
                                        }
                                        else if (_DeviceProperty.Name.Equals("Sync_Password"))
                                        {
                                            // The encrypted connector password stays in place
                                            // unless decryption succeeds.
                                            ConnectorParameters.connector_password = _Property.Value;
                                            try
                                            {
                                                String WServiceResult = "";
                                                if (_DevicePassWordService.GetDevicePasswords(targetIP, ref WServiceResult, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                                                {
                                                    ShellAccess = new ShellAccess(targetIP, WServiceResult, _DialogService);
                                                    RWAdmin.Common.Response resp = ShellAccess.ExecuteSimple(@"/opt/sbin/decryptPasswordutil.sh " + QuoteShellArgument(_Property.Value), false);
                                                    if (resp.OperationStatus == Status.Success)
                                                    {
                                                        ConnectorParameters.connector_password = resp.Result;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (_DeviceProperty.Name.Equals("Sync_Room_Password"))
                                        {
                                            // The room password goes through the same decrypt
                                            // path. The encrypted value is kept on any failure.
                                            ConnectorParameters.connector_room_PW = _Property.Value;
                                            try
                                            {
                                                String WServiceResult = "";
                                                if (_DevicePassWordService.GetDevicePasswords(targetIP, ref WServiceResult, "Update " + SelectedItem.DisplayName, true, SelectedItem.DisplayName))
                                                {
                                                    ShellAccess = new ShellAccess(targetIP, WServiceResult, _DialogService);
                                                    RWAdmin.Common.Response resp = ShellAccess.ExecuteSimple(@"/opt/sbin/decryptPasswordutil.sh " + QuoteShellArgument(_Property.Value), false);
                                                    if (resp.OperationStatus == Status.Success)
                                                    {
                                                        ConnectorParameters.connector_room_PW = resp.Result;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Properties the local list does not know for this device type are
                                // still added to the collection, but they are hidden.
                                _Property.IsVisible = false;
                            }
                            // Every row of the reply is added, whether it matched or not and
                            // whether it is visible or hidden, so the grid's collection mirrors
                            // the panel's list in order.
                            SelectedDeviceProperties.Add(_Property);
                        }
                        // Summary rows are added only for groups that appeared in the response.
                        // Each row is looked up in the local visibility file by name, so that file
                        // must contain the matching entry.
                        if (targetIP.Equals(((RoomWizardDeviceProperties)_SelectedDevice).IP))
                        {
                            if (bFetchCustomization)
                            {
                                // This lookup ignores case and does not filter by device type. The
                                // definition object itself gets the summary text and is added as a
                                // row. If the entry is missing, SingleOrDefault returns null and
                                // the next line throws into the catch.
                                _DeviceProperty = (from l in deviceProp.lstDeviceProperty
                                                   where (l.Name).Equals("customized", StringComparison.OrdinalIgnoreCase)
                                                   select l).SingleOrDefault<DeviceProperty>();
                                // The summary captions are fixed English text, not resource
                                // lookups like the other rows.
                                _DeviceProperty.DisplayName = "Device Customized";
                                // The grid shows "yes" or "no", while the event just below carries
                                // "true" or "false" for the same flag.
                                _DeviceProperty.Value = (bDeviceCustomized == true ? "yes" : "no");
                                Dictionary<string, string> ldicCustom = new Dictionary<string, string>();
                                ldicCustom.Add(Constants.IP, targetIP);
                                ldicCustom.Add(Constants.PWD, bDeviceCustomized == true ? "true" : "false");
                                // This event fires only for the selected device, and only when at
                                // least one customization field was in the reply.
                                _eventAggregator.GetEvent<RWCustomizationUpdate>().Publish(ldicCustom);
                                _DeviceProperty.IsVisible = true;
                                SelectedDeviceProperties.Add(_DeviceProperty);
                            }
                            if (bSendLogsViaFTP)
                            {
                                _DeviceProperty = (from l in deviceProp.lstDeviceProperty
                                                   where (l.Name).Equals("sendlogsviaftp", StringComparison.OrdinalIgnoreCase)
                                                   select l).SingleOrDefault<DeviceProperty>();
                                // Shows "yes" only when isuploadLogEnabled_logUpload was "true". A
                                // group that was present but disabled shows "no".
                                _DeviceProperty.DisplayName = "Send Logs via FTP/SFTP";
                                _DeviceProperty.Value = (bDeviceSendLogsViaFTP == true ? "yes" : "no");
                                _DeviceProperty.IsVisible = true;
                                SelectedDeviceProperties.Add(_DeviceProperty);
                            }
                            if (bSnmpEnable)
                            {
                                _DeviceProperty = (from l in deviceProp.lstDeviceProperty
                                                   where (l.Name).Equals("snmpactive", StringComparison.OrdinalIgnoreCase)
                                                   select l).SingleOrDefault<DeviceProperty>();
                                // Reflects whether issnmpenabled was "on" in this response.
                                _DeviceProperty.DisplayName = "SNMP Active";
                                _DeviceProperty.Value = (bDeviceSnmpEnable == true ? "yes" : "no");
                                _DeviceProperty.IsVisible = true;
                                SelectedDeviceProperties.Add(_DeviceProperty);
                            }
                            if (bUseWpa802Dot1XY)
                            {
                                _DeviceProperty = (from l in deviceProp.lstDeviceProperty
                                                   where (l.Name).Equals("802dot1x", StringComparison.OrdinalIgnoreCase)
                                                   select l).SingleOrDefault<DeviceProperty>();
                                // Reflects whether is_wpa_enable was "true" in this response.
                                _DeviceProperty.DisplayName = "802.1x Active";
                                _DeviceProperty.Value = (bDeviceUseWpa802Dot1XY == true ? "yes" : "no");
                                _DeviceProperty.IsVisible = true;
                                SelectedDeviceProperties.Add(_DeviceProperty);
                            }
                            if (bUsingConnector)
                            {
                                _DeviceProperty = (from l in deviceProp.lstDeviceProperty
                                                   where (l.Name).Equals("SyncMode", StringComparison.OrdinalIgnoreCase)
                                                   select l).SingleOrDefault<DeviceProperty>();
                                _DeviceProperty.DisplayName = "Connector Sync Mode";
                                // "sync" when Sync_Enable was "true", otherwise "classic",
                                // including when Sync_Enable was missing from the reply.
                                _DeviceProperty.Value = (bUseConnectorSync == true ? "sync" : "classic");
                                _DeviceProperty.IsVisible = true;
                                SelectedDeviceProperties.Add(_DeviceProperty);
                            }
                            if (bUseGeneralAuth)
                            {
                                _DeviceProperty = (from l in deviceProp.lstDeviceProperty
                                                   where (l.Name).Equals("general_authentication", StringComparison.OrdinalIgnoreCase)
                                                   select l).SingleOrDefault<DeviceProperty>();
                                // Reflects whether ldapauthenable was "true" in this response.
                                _DeviceProperty.DisplayName = "Lookup Host by ID";
                                _DeviceProperty.Value = (bDeviceUseGeneralAuth == true ? "yes" : "no");
                                _DeviceProperty.IsVisible = true;
                                SelectedDeviceProperties.Add(_DeviceProperty);
                            }
                        }
                        if (targetIP.Equals(((RoomWizardDeviceProperties)_SelectedDevice).IP))
                        {
                            // The form is built on the UI thread. bPurchased and the two license
                            // values are read when the callback runs, not when it is queued.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                            {
                                try
                                {
                                    // This only runs for the selected device. Any failure while
                                    // creating the form is ignored so it cannot affect the
                                    // property load.
                                    if (bPurchased)
                                    {
                                        frmLicense frm = new frmLicense(Paypal_Lic_Left, Paypal_Lic_Right);
                                    }
                                }
                                catch { }
                            }));
                        }
                    }
                    else if (deviceProp != null && deviceProp.lstDeviceProperty != null && deviceProp.lstDeviceProperty.Count > 0)
                    {
                        foreach (DeviceProperty _Property in deviceProp.lstDeviceProperty)
                        {
                            _DeviceProperty = _Property;
                            SelectedDeviceProperties.Add(_DeviceProperty);
                        }
                        // Unlike the empty-response path, this callback does not merge
                        // RemainingDeviceProperties into the grid.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                        {
                            if (!lIsSelectedDevice)
                                return;
                            SelectedDeviceProperties = lLoadedRows;
                            NotifyResult(pSelectedSection);
                        }));
                    }
                    // The busy indicator is turned off through the dispatcher, so it is cleared
                    // after any row updates already queued above.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                    {
                        // Queued for every IP, selected or not, so the busy indicator clears after
                        // each load that reaches this point.
                        _statusBarService.ProcessingOff();
                        _statusBarService.SetIndeterminent(false);
                        if (pSetSelectedTab && lIsSelectedDevice)
                        {
                            // The tab index is taken from the section enum's numeric value, so the
                            // enum's order must match the tab order.
                            SelectedTabIndex = Convert.ToInt16(pSelectedSection);
                        }
                    }));
                    // The rows loaded for the selected device go into the section's tab; loads
                    // for other IPs only publish their events.
                    if (targetIP.Equals(((RoomWizardDeviceProperties)_SelectedDevice).IP))
                    {
                        // The single-argument call is made only for the selected device. The
                        // two-argument call below runs for every IP.
                        NotifyResult(pSelectedSection);
                    }
                    // Passes the unit as well, so a load for a device that is not selected still
                    // reports its section result.
                    NotifyResult(pSelectedSection, targetUnit);
                }
                else
                {
                    // No fetch happens with an empty IP. Result is left unchanged here, and the
                    // method still returns true after the final block.
                    _statusBarService.DisplayMessage(Resources.msgSelectDevice);
                    _statusBarService.ProcessingOff();
                    _statusBarService.SetIndeterminent(false);
                }
            }
            catch (Exception Ex)
            {
                // Logging is wrapped in its own try block so a failure while reporting the error
                // still lets the busy indicator be cleared and false be returned.
                try
                {
                    Fenvalor.Application.RWAdmin.Common.RWExceptionHandler.HandleException(Ex);
                    // The status bar text comes from a resource looked up by Error_Message, not
                    // from the exception's own message.
                    _statusBarService.DisplayMessage(Properties.Resources.ResourceManager.GetString(Error_Message));
                    string Text = "Exception occurred while fetching properties.\r\n\t\t\t\t\t\t\t\t\t\t\t\t" +
                        "Exception Message:{0} \r\n\t\t\t\t\t\t\t\t\t\t\t\t" +
                        "Selected Property Category:{1}\r\n\t\t\t\t\t\t\t\t\t\t\t\t" +
                        "SelectedDeviceIP:{2}";
                    // The message, section name and IP are combined into one multi-line entry in
                    // the fixed template above.
                    string logText = string.Format(Text, Ex.Message, Convert.ToString(pSelectedSection), targetIP);
                    // Logged as a high-priority exception through the Prism logger, in addition to
                    // RWExceptionHandler.
                    _logger.Log(logText, Category.Exception, Priority.High);
                    // Listeners waiting on PropertyLoaded are released on failure too, but only
                    // when a web-page refresh was requested.
                    if (!string.IsNullOrEmpty(targetIP) && pWebPageRefresh)
                    {
                        // The payload is the bare IP, the same as on the success path.
                        _eventAggregator.GetEvent<PropertyLoaded>().Publish(targetIP);
                    }
                }
                catch (Exception ex)
                {
                    // A second failure is only handed to the exception handler. The busy-indicator
                    // cleanup below still runs.
                    Fenvalor.Application.RWAdmin.Common.RWExceptionHandler.HandleException(ex);
                }
                // The indicator is cleared directly here, because the queued clear at the end of
                // the normal path is never reached after an exception.
                _statusBarService.ProcessingOff();
                _statusBarService.SetIndeterminent(false);
                // Result is not assigned in this catch, so the caller sees whatever Result held
                // when the exception was thrown, or its original value.
                return false;
            }
            // Result is only written here when uptime was reported. Otherwise it keeps whatever
            // value the caller passed in, and the method still returns true.
            if (lUptimeFound)
            {
                // Three outcomes are possible: uptime together with a later caution_error_code
                // gives "Error", uptime alone gives "Success", and no uptime leaves Result as it
                // was.
                if (lCautionErrorCodeFound)
                    Result = "Error";
                else
                    Result = "Success";
            }
            // Reached after a normal merge, after the file-only fallback and after the empty-IP
            // branch. Only the empty-response path and the catch return false.
            lReturn = true;
            return lReturn;
        }

        /// <summary>
        /// Quotes a value so that it is passed to the device shell as a single literal argument.
        /// </summary>
        private static string QuoteShellArgument(string pValue)
        {
            // A null value becomes an empty string with no quotes, so the shell command receives
            // no argument at all rather than an empty one.
            if (pValue == null)
            {
                // An empty string is not treated like null. It becomes '' (a pair of quotes),
                // which the shell passes as one empty argument.
                return string.Empty;
            }
            // Wraps the value in single quotes and turns each embedded quote into the sequence
            // close-quote, escaped quote, reopen-quote. For example, it's becomes 'it'\''s', which
            // a POSIX shell reads back as the single word it's.
            return "'" + pValue.Replace("'", "'\\''") + "'";
        }
    }
}

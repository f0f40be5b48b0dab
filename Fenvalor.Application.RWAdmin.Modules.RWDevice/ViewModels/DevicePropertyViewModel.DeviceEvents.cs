/*
 * Fetches data from RoomWizard units (firmware patch, firmware version, room name, and the
 * configuration, property and status sections), publishes the results through the Prism event
 * aggregator, and rebuilds the three tab collections from a visibility file. The public Update
 * methods wrap the getters in a try/catch that passes any exception to RWExceptionHandler and logs
 * it at high priority. ReceiveDeviceIP stores the selected device, resets the collections and
 * loads the two unselected sections before the selected one. GetPropertiesOfSelectedDevice takes
 * the instant path when either the search or the update flag, set through DoSetIsSearchOn or
 * DoSetIsUpdateOn, is on. AddPreString and RemovePreString insert or strip a prefix inside the
 * quoted value next to a named attribute in a text fragment.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class DevicePropertyViewModel : BaseViewModel
    {
        #region Public Methods
        /// <summary>
        /// Get RoomWizard Current FW Patch From Device
        /// </summary>
        /// <param name="pDevice">RWUnit</param>
        public void UpdateDeviceFWPatch(RWUnit pDevice)
        {
            try
            {
                GetFWPatchOfDevice(pDevice);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Same wrapper pattern as UpdateDeviceFWPatch, but delegates to GetFWVersionOfDevice,
        /// which publishes FWVersionUpdate only when the device reports a non-empty
        /// fwversionsinstalled value.
        /// </summary>
        public void UpdateDeviceFWVersion(RWUnit pDevice)
        {
            try
            {
                GetFWVersionOfDevice(pDevice);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Get RoomWizard Device Name From Device
        /// </summary>
        /// <param name="pDevice">RWUnit</param>
        public void UpdateDeviceName(RWUnit pDevice)
        {
            try
            {
                // GetNameOfDevice reads the configuration response, not the properties response,
                // because that is where it looks up roomname.
                GetNameOfDevice(pDevice);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Unboxes without a type check: a non-Boolean value throws InvalidCastException and null
        /// throws NullReferenceException. While this flag or _IsUpdateOn is true,
        /// GetPropertiesOfSelectedDevice takes the instant path.
        /// </summary>
        private void DoSetIsSearchOn(object pValue)
        {
            _IsSearchOn = (Boolean)pValue;
        }
        /// <summary>
        /// Same unboxing rule as DoSetIsSearchOn; this flag also sends
        /// GetPropertiesOfSelectedDevice down the instant path.
        /// </summary>
        private void DoSetIsUpdateOn(object pValue)
        {
            _IsUpdateOn = (Boolean)pValue;
        }
        public void UpdateDeviceGetStatus(RWUnit pDevice)
        {
            try
            {
                // The boolean result is ignored. The instant path catches its own exceptions and
                // returns false, so this outer catch sees only errors thrown before its try block,
                // such as a null pDevice.
                GetPropertiesOfSpecificDeviceInstant(pDevice, DevicePropertySelected.STATUS, false, true);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception in Update Device Get Status" + ex.ToString(), Category.Exception, Priority.High);
            }

        }
        public void UpdateDeviceGetConfig(RWUnit pDevice)
        {

            try
            {
                // Asks for the PROPERTY section through the silent variant, with no web refresh
                // and with the tab focus flag set.
                GetPropertiesOfSpecificDeviceSilent(pDevice, DevicePropertySelected.PROPERTY, false, true);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception in Update Device Get Config" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Parses an "address:protocol" string into a new RWUnit. "host:https" gives IP "host" and
        /// HTTPS, and "host:http" gives HTTP because the suffix is upper-cased before the compare.
        /// "host" with no colon gives HTTP. Any suffix other than HTTP, including a port number,
        /// gives HTTPS. A colon at position 0 fails the p &gt; 0 test, so the whole string is kept
        /// as the IP.
        /// </summary>
        public void UpdateIPGetConfig(string IP)
        {

            try
            {
                int p = IP.IndexOf(":");
                RWUnit device = new RWUnit();
                if (p > 0)
                {
                    device.IP = IP.Substring(0, p);
                    device.Protocol = IP.Substring(p + 1).ToUpper().Equals("HTTP") ? UnitProtocol.HTTP : UnitProtocol.HTTPS;
                }
                else
                {
                    device.IP = IP;
                    device.Protocol = UnitProtocol.HTTP;
                }
                // The fresh RWUnit carries only IP and Protocol. The sections are requested in the
                // order CONFIGURATION, PROPERTY, STATUS through the non-silent path.
                GetPropertiesOfSpecificDevice(device, DevicePropertySelected.CONFIGURATION, false, true);
                GetPropertiesOfSpecificDevice(device, DevicePropertySelected.PROPERTY, false, true);
                GetPropertiesOfSpecificDevice(device, DevicePropertySelected.STATUS, false, true);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception in Update Device Get Config" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Same parsing as UpdateIPGetConfig, but uses the silent getter and requests the sections
        /// in the order PROPERTY, CONFIGURATION, STATUS.
        /// </summary>
        public void UpdateIPGetConfigSilent(string IP)
        {

            try
            {
                int p = IP.IndexOf(":");
                RWUnit device = new RWUnit();
                if (p > 0)
                {
                    device.IP = IP.Substring(0, p);
                    device.Protocol = IP.Substring(p + 1).ToUpper().Equals("HTTP") ? UnitProtocol.HTTP : UnitProtocol.HTTPS;
                }
                else
                {
                    device.IP = IP;
                    device.Protocol = UnitProtocol.HTTP;
                }
                GetPropertiesOfSpecificDeviceSilent(device, DevicePropertySelected.PROPERTY, false, true);
                GetPropertiesOfSpecificDeviceSilent(device, DevicePropertySelected.CONFIGURATION, false, true);
                GetPropertiesOfSpecificDeviceSilent(device, DevicePropertySelected.STATUS, false, true);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception in Update Device Get Config" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Each block loads the two unselected sections first, with no web refresh and no tab
        /// focus, then loads the selected section with pLoadWebPage and focus. For example, with
        /// IsStatusSelected the order is CONFIGURATION, then PROPERTY, then STATUS. Each step runs
        /// only if the previous one returned true, which can be false only on the instant path. If
        /// several Is...Selected flags are true, their blocks all run in turn.
        /// </summary>
        public void ReceiveDeviceIP(RWUnit pSelectedDevice, bool pLoadWebPage)
        {
            try
            {
                _SelectedDevice = pSelectedDevice;
                lIsStatusLoaded = false;
                lIsConfigurationLoaded = false;
                lIsPropertyLoaded = false;

                // Rebuilds the three tab collections from lSelectedTabDeviceProperties and turns
                // editing off before any section is fetched for the new device.
                FlushPropertyValues();

                if (IsPropertySelected == true)
                {
                    if (GetPropertiesOfSelectedDevice(DevicePropertySelected.CONFIGURATION, false, false))
                    {
                        if (GetPropertiesOfSelectedDevice(DevicePropertySelected.STATUS, false, false))
                        {
                            GetPropertiesOfSelectedDevice(DevicePropertySelected.PROPERTY, pLoadWebPage, true);
                        }
                    }
                }
                if (IsConfigurationSelected == true)
                {

                    if (GetPropertiesOfSelectedDevice(DevicePropertySelected.PROPERTY, false, false))
                    {

                        if (GetPropertiesOfSelectedDevice(DevicePropertySelected.STATUS, false, false))
                        {

                            GetPropertiesOfSelectedDevice(DevicePropertySelected.CONFIGURATION, pLoadWebPage, true);
                        }
                    }
                }
                if (IsStatusSelected == true)
                {
                    if (GetPropertiesOfSelectedDevice(DevicePropertySelected.CONFIGURATION, false, false))
                    {
                        if (GetPropertiesOfSelectedDevice(DevicePropertySelected.PROPERTY, false, false))
                        {
                            GetPropertiesOfSelectedDevice(DevicePropertySelected.STATUS, pLoadWebPage, true);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Splits lSelectedTabDeviceProperties into three new ObservableCollection instances by
        /// ViewType, then disables editing. An entry whose ViewType matches none of the three enum
        /// names appears in no tab.
        /// </summary>
        private void FlushPropertyValues()
        {
            try
            {
                // Convert.ToString on the enum yields the member name, "CONFIGURATION". Equals is
                // case-sensitive, and a null ViewType throws, which is caught below and leaves any
                // remaining collections unassigned.
                DeviceConfig = new ObservableCollection<DeviceProperty>(lSelectedTabDeviceProperties.Where(x => x.ViewType.Equals(Convert.ToString(DevicePropertySelected.CONFIGURATION))).ToList());
                DeviceProperty = new ObservableCollection<DeviceProperty>(lSelectedTabDeviceProperties.Where(x => x.ViewType.Equals(Convert.ToString(DevicePropertySelected.PROPERTY))).ToList());
                DeviceStatus = new ObservableCollection<DeviceProperty>(lSelectedTabDeviceProperties.Where(x => x.ViewType.Equals(Convert.ToString(DevicePropertySelected.STATUS))).ToList());
                IsEditingEnabled = false;

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Reads the visibility definition from DEVICE_PROPERTY_VISIBLITY_PATH under the
        /// application base directory and keeps only entries with IsVisibleProperty true. It
        /// replaces DisplayName and ToolTip with resource strings when they exist, then splits the
        /// result into the three tabs the same way FlushPropertyValues does.
        /// </summary>
        private void FillDefaultConfigurationValues()
        {
            try
            {
                DeviceProperties devicepropertiesVisiblityList = Helper.DeserializeObject<DeviceProperties>(AppDomain.CurrentDomain.BaseDirectory + (Convert.ToString(DEVICE_PROPERTY_VISIBLITY_PATH)));
                // Filtering only Visible To User
                devicepropertiesVisiblityList.lstDeviceProperty = devicepropertiesVisiblityList.lstDeviceProperty.Where(x => x.IsVisibleProperty == Convert.ToBoolean(1)).ToList();
                lSelectedTabDeviceProperties = new ObservableCollection<DeviceProperty>();
                foreach (var deviceprop in devicepropertiesVisiblityList.lstDeviceProperty)
                {
                    var newdeviceprop = deviceprop;
                    newdeviceprop.ToolTip = deviceprop.ToolTip;
                    // The property Name is the resource key. A missing or empty resource leaves
                    // DisplayName as it was read from the file.
                    if (!String.IsNullOrEmpty(Resources.ResourceManager.GetString(deviceprop.Name)))
                    {
                        newdeviceprop.DisplayName = Resources.ResourceManager.GetString(deviceprop.Name);
                    }
                    // The ToolTip text from the file serves as its own resource key, so an
                    // unlocalized tooltip keeps its file text.
                    if (!String.IsNullOrEmpty(Resources.ResourceManager.GetString(deviceprop.ToolTip)))
                    {
                        newdeviceprop.ToolTip = Resources.ResourceManager.GetString(deviceprop.ToolTip);
                    }
                    if (!String.IsNullOrEmpty(deviceprop.PropertyControlType))
                    {
                        newdeviceprop.PropertyControlType = deviceprop.PropertyControlType;
                    }
                    lSelectedTabDeviceProperties.Add(newdeviceprop);
                }
                // Same three-way split as FlushPropertyValues; the later call re-splits whatever
                // this list holds at that time.
                DeviceConfig = new ObservableCollection<DeviceProperty>(lSelectedTabDeviceProperties.Where(x => x.ViewType.Equals(Convert.ToString(DevicePropertySelected.CONFIGURATION))).ToList());
                DeviceProperty = new ObservableCollection<DeviceProperty>(lSelectedTabDeviceProperties.Where(x => x.ViewType.Equals(Convert.ToString(DevicePropertySelected.PROPERTY))).ToList());
                DeviceStatus = new ObservableCollection<DeviceProperty>(lSelectedTabDeviceProperties.Where(x => x.ViewType.Equals(Convert.ToString(DevicePropertySelected.STATUS))).ToList());
                IsEditingEnabled = false;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Get RoomWizard Current FW Patch From Device
        /// </summary>
        /// <param name="pUnit">RWUnit</param>
        public void GetFWPatchOfDevice(RWUnit pUnit)
        {
            // A null unit or an empty IP does nothing. Otherwise the device properties are fetched
            // and parsed as XML, and the fwpatchesinstalled value is published. Any fetch, parse
            // or lookup failure falls into the empty catch, so nothing is published and the caller
            // sees no exception.
            try
            {
                string lString = "";
                string lIP = pUnit != null ? pUnit.IP : "";
                if (!String.IsNullOrEmpty(lIP))
                {

                    lString = Fenvalor.Application.RWAdmin.Services.DeviceProperties.GetDeviceProperties(pUnit);
                    DeviceProperties devicepropertiesDeviceList = Helper.DeserializeXml<DeviceProperties>(lString);
                    // SingleOrDefault throws when more than one entry has this name, and reading
                    // .Value throws when none has it. Both cases end in the empty catch.
                    string lFWPatch = devicepropertiesDeviceList.lstDeviceProperty.SingleOrDefault(x => x.Name == "fwpatchesinstalled").Value;
                    if (!String.IsNullOrEmpty(lFWPatch))
                    {
                        Dictionary<String, String> lDictVal = new Dictionary<string, string>();
                        lDictVal.Add(Constants.IP, lIP);
                        // Subscribers read the IP from the Constants.IP key and the patch text
                        // from the Constants.PWD key.
                        lDictVal.Add(Constants.PWD, lFWPatch);
                        _eventAggregator.GetEvent<FWPatchUpdate>().Publish(lDictVal);

                    }



                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same flow as GetFWPatchOfDevice, but it looks up fwversionsinstalled and publishes
        /// FWVersionUpdate with the same two keys.
        /// </summary>
        public void GetFWVersionOfDevice(RWUnit pUnit)
        {
            try
            {
                string lString = "";
                string lIP = pUnit != null ? pUnit.IP : "";
                if (!String.IsNullOrEmpty(lIP))
                {

                    lString = Fenvalor.Application.RWAdmin.Services.DeviceProperties.GetDeviceProperties(pUnit);
                    DeviceProperties devicepropertiesDeviceList = Helper.DeserializeXml<DeviceProperties>(lString);
                    string lFWVersion = devicepropertiesDeviceList.lstDeviceProperty.SingleOrDefault(x => x.Name == "fwversionsinstalled").Value;
                    if (!String.IsNullOrEmpty(lFWVersion))
                    {
                        Dictionary<String, String> lDictVal = new Dictionary<string, string>();
                        lDictVal.Add(Constants.IP, lIP);
                        lDictVal.Add(Constants.PWD, lFWVersion);
                        _eventAggregator.GetEvent<FWVersionUpdate>().Publish(lDictVal);

                    }



                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Get RoomWizard Current Device Name From Device
        /// </summary>
        /// <param name="pUnit">RWUnit</param>
        public void GetNameOfDevice(RWUnit pUnit)
        {
            try
            {
                string lString = "";
                string lIP = pUnit != null ? pUnit.IP : "";
                if (!String.IsNullOrEmpty(lIP))
                {

                    // Uses GetDeviceConfiguration rather than GetDeviceProperties, then looks up
                    // the single roomname entry and publishes it as RoomNameUpdate.
                    lString = Fenvalor.Application.RWAdmin.Services.DeviceProperties.GetDeviceConfiguration(pUnit);
                    DeviceProperties devicepropertiesDeviceList = Helper.DeserializeXml<DeviceProperties>(lString);
                    string lRoomName = devicepropertiesDeviceList.lstDeviceProperty.SingleOrDefault(x => x.Name == "roomname").Value;
                    if (!String.IsNullOrEmpty(lRoomName))
                    {
                        Dictionary<String, String> lDictVal = new Dictionary<string, string>();
                        lDictVal.Add(Constants.IP, lIP);
                        lDictVal.Add(Constants.PWD, lRoomName);
                        _eventAggregator.GetEvent<RoomNameUpdate>().Publish(lDictVal);

                    }



                }
            }
            catch (Exception)
            {
            }
        }
       /// <summary>
        /// Get all Properties of Selected Device
        /// </summary>
        /// <param name="pSelectedSection">Which Section of properties</param>
        /// <param name="pWebPageRefresh">True if web page should be refreshed</param>
        /// <param name="pSetSelectedTab">True if need to make selected tab focused </param>
        public Boolean GetPropertiesOfSelectedDevice(DevicePropertySelected pSelectedSection, Boolean pWebPageRefresh, Boolean pSetSelectedTab)
        {
            // On the instant path the result reflects success or failure. The other path always
            // returns true, so the chains in ReceiveDeviceIP stop early only while searching or
            // updating.
            if (_IsUpdateOn || _IsSearchOn)
            {
                return GetPropertiesOfSpecificDeviceInstant(_SelectedDevice, pSelectedSection, pWebPageRefresh, pSetSelectedTab);
            }
            else
            {
                GetPropertiesOfSpecificDevice(_SelectedDevice, pSelectedSection, pWebPageRefresh, pSetSelectedTab);
                return true;
            }
        }

        /// <summary>
        /// searches for first attribute with string value contained in "" after given property value/name  
        /// - adds the incoming string before matched one
        /// - returns the incoming string if no match found
        /// </summary>
        public String AddPreString(String incoming, String adder, String property)
        {
            try
            {
                // First pattern: an attribute whose closing quote sits just before
                // name="property". The code walks back from that quote to the opening quote and
                // inserts adder after it. For incoming v="abc" name="x" and adder Z, the match
                // starts at 6, the walk stops at 2, 6-2 = 4 > 1, and the insert at 3 gives
                // v="Zabc". An empty value (difference 1) returns incoming unchanged.
                string match = "\" name=\"" + property + "\"";
                int index = incoming.IndexOf(match);
                if (index >= 0)
                {
                    int end = index;
                    index--;
                    // If no quote precedes the match, index goes negative. The resulting
                    // IndexOutOfRangeException is swallowed and incoming is returned unchanged.
                    while (incoming[index].CompareTo('"') != 0)
                    {
                        index--;
                    }
                    if (end - index > 1)
                    {
                        index++;
                        return incoming.Substring(0, index) + adder + incoming.Substring(index);
                    }
                }
                else
                {
                    // Tried only when the first pattern is absent. It inserts adder right after
                    // the opening quote of value, even when the value is empty: Property name="x"
                    // value="abc" becomes value="Zabc".
                    match = "Property name=\"" + property + "\" value=\"";
                    index = incoming.IndexOf(match);
                    if (index >= 0)
                    {
                        index += match.Length;
                        return incoming.Substring(0, index) + adder + incoming.Substring(index);
                    }
                }
            }
            catch
            {
            }
            return incoming;
        }

        /// <summary>
        /// searches for first attribute with shorter string value contained in "" after given property value/name  
        /// - removes delete string if preceeding string value in "" is longer
        /// - returns the incoming string if no match found
        /// </summary>
        public String RemovePreString(String incoming, String delete, String property)
        {
            try
            {
                // Locates the value with the same two patterns as AddPreString and strips delete
                // only when the value starts with it. v="Zabc" with delete Z gives v="abc",
                // undoing AddPreString with the same string. Any other case, including null input,
                // returns incoming unchanged.
                string match = "\" name=\"" + property + "\"";
                int index = incoming.IndexOf(match);
                if (index >= 0)
                {
                    int end = index;
                    index--;
                    while (incoming[index].CompareTo('"') != 0)
                    {
                        index--;
                    }
                    // An empty quoted value skips the strip and, unlike the second pattern, is
                    // never tested against delete.
                    if (end - index > 1)
                    {
                        index++;
                        if (incoming.Substring(index).StartsWith(delete))
                        {
                            return incoming.Substring(0, index) + incoming.Substring(index + delete.Length);
                        }
                    }
                }
                else
                {
                    match = "Property name=\"" + property + "\" value=\"";
                    index = incoming.IndexOf(match);
                    if (index >= 0)
                    {
                        index += match.Length;
                        if (incoming.Substring(index).StartsWith(delete))
                        {
                            return incoming.Substring(0, index) + incoming.Substring(index + delete.Length);
                        }
                    }
                }
            }
            catch
            {
            }
            return incoming;
        }

        /// <summary>
        /// targetUnit.IP is read outside the try, so a null targetUnit throws to the caller instead
        /// of returning false. Returns false only when the worker or a publish throws; the
        /// exception is then handled and logged.
        /// </summary>
        public Boolean GetPropertiesOfSpecificDeviceInstant(RWUnit targetUnit, DevicePropertySelected pSelectedSection, Boolean pWebPageRefresh, Boolean pSetSelectedTab)
        {
            String IP = targetUnit.IP;
            String lPatch = null;
            String lResult = "";

            try
            {
                // The worker fills lPatch and lResult through ref. lPatch starts as null, so
                // FWPatchUpdate is sent only when the worker set it, even to an empty string.
                GutsOfGetPropertiesWorker(pSelectedSection, targetUnit, IP, pWebPageRefresh, pSetSelectedTab, ref lResult, ref lPatch);

                // The status bar is switched off only after the worker returns. If the worker
                // throws, these calls are skipped and the catch below returns false.
                _statusBarService.ProcessingOff();
                _statusBarService.SetIndeterminent(false);
                if (lPatch != null)
                {
                    Dictionary<String, String> lDictVal = new Dictionary<string, string>();
                    lDictVal.Add(Constants.IP, IP);
                    lDictVal.Add(Constants.PWD, lPatch);
                    _eventAggregator.GetEvent<FWPatchUpdate>().Publish(lDictVal);
                }
                // The lResult value is published as StatusUpdate, not FWPatchUpdate, and only when
                // it is not empty.
                if (!String.IsNullOrEmpty(lResult))
                {
                    Dictionary<String, String> lDictVal = new Dictionary<string, string>();
                    lDictVal.Add(Constants.IP, IP);
                    lDictVal.Add(Constants.PWD, lResult);
                    _eventAggregator.GetEvent<StatusUpdate>().Publish(lDictVal);

                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }

            return true;
        }
        #endregion

    }
}

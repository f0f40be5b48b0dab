/*
 * Narrows a list of device IP addresses for a firmware upgrade and rebuilds
 * FirmwareUpgradationStatusOfDevices, the per-device status rows, to match. Each method looks up
 * every IP in SelectedDevices by its first IP match and reads the type, version, patch, name and
 * abandoned flag from there. Each returns a new IP list and does not modify the caller's list. The
 * type and version filters and ShowAllDevices each assign a fresh status collection, so whichever
 * ran last decides what it holds; FilterDevicesByVersionSaveDisplay only computes IPs. Any
 * exception, including an IP missing from SelectedDevices, is passed to RWExceptionHandler,
 * logged, and turned into a null return.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Logging;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Common.Services;
using System.ComponentModel;
using RW = Fenvalor.Application.RWAdmin.Common.Services;
using Enum = Fenvalor.Application.RWAdmin.Common.Enum;


namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Keeps only IPs whose device Type equals pDeviceType, in input order. Every input IP
        /// still gets a row: a ready-to-upgrade row when kept, or a failed row carrying the
        /// skipped-device message when rejected. The rows therefore cover all inputs, while the
        /// result holds only the matches.
        /// </summary>
        private List<string> FilterDevicesByType(List<string> pDeviceIP, Enum.UnitType pDeviceType)
        {
            try
            {
                // The parameter is reassigned to the output list below, so the input list is held
                // here and only read; a duplicate IP in it yields a duplicate entry and row.
                List<string> lDevicesIP = pDeviceIP;
                string lDeviceName;

                pDeviceIP = new List<string>();

                FirmwareUpgradationStatusOfDevices = new ObservableCollection<DeviceFirmwareUpgradationStatus>();

                foreach (string lDeviceIP in lDevicesIP)
                {
                    // FirstOrDefault gives null when no device has this IP; the member access then
                    // throws, and the whole call ends in the catch with a null result.
                    lDeviceName = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Name;
                    if (SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Type == pDeviceType)
                    {
                        pDeviceIP.Add(lDeviceIP);
                        FirmwareUpgradationStatusOfDevices.Add(new DeviceFirmwareUpgradationStatus(lDeviceIP, lDeviceName, Resources.DeviceStatusReadyToUpgrade, Alias(SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Version), string.Empty));
                    }
                    else
                    {

                        // The rejected device is reported to the logging service twice, as an
                        // action and as an error, with the same text formed from the IP followed
                        // by Helper.GetName.
                        _loogingService.LogAction(String.Format(Resources.errMsgSkippedUpgradationFileNotSupportingDevice, lDeviceIP + Helper.GetName(lDeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Name.ToString())));
                        _loogingService.LogError(String.Format(Resources.errMsgSkippedUpgradationFileNotSupportingDevice, lDeviceIP + Helper.GetName(lDeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Name.ToString())));


                        FirmwareUpgradationStatusOfDevices.Add(new DeviceFirmwareUpgradationStatus(lDeviceIP, lDeviceName, Resources.DeviceStatusFailed, Resources.msgSkippedUpgradationFileNotSupportingDevice, string.Empty));
                    }
                }
                return pDeviceIP;
            }
            catch (Exception ex)
            {
                // The caller gets null rather than a partial list, but
                // FirmwareUpgradationStatusOfDevices keeps whatever rows were added before the
                // throw.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return null;
            }
        }

        private string AssessedVersion(string pVersion, string pPatch)
        {
            try
            {
                int position = pPatch.IndexOf("#");
                if(position >= 0)
                {
                    string patchVersion = pPatch.Substring(0, position);
                    if (Helper.VersionAsNumber(pVersion) < Helper.VersionAsNumber(patchVersion))
                    {
                        return patchVersion;
                    }
                }
            }
            catch
            {
            }
            return pVersion;
        }

        /// <summary>
        /// Every input IP is kept in the result. Each device is classified against the target
        /// VString and given a row, and the rows are ordered by version.
        /// </summary>
        private List<string> FilterDevicesByVersion(List<string> pDeviceIP, string VString)
        {
            try
            {
                List<string> lDevicesIP = pDeviceIP;
                string lDeviceVersion;
                string lDevicePatch;
                string lDeviceName;
                int lComparison;
                int lPriority;
                string lStatus;
                Enum.UpgradeType lUpgradeType;

                pDeviceIP = new List<string>();

                FirmwareUpgradationStatusOfDevices = new ObservableCollection<DeviceFirmwareUpgradationStatus>();

                for (int i = 0; i < lDevicesIP.Count; i++)
                {
                    // The upgrade type is reset on each pass, so a null VString leaves Nochange;
                    // with downgrades disabled, that device is then marked not involved.
                    lUpgradeType = Enum.UpgradeType.Nochange;

                    var lDeviceIP = lDevicesIP[i];

                    lDeviceVersion = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Version;
                    lDevicePatch = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Patch;
                    lDeviceName = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Name;

                    pDeviceIP.Add(lDeviceIP);
                    if (VString != null)
                    {
                        lDeviceVersion = AssessedVersion(lDeviceVersion, lDevicePatch);
                        // A positive result means the target VString ranks above the device's
                        // assessed version, which is an Upgrade; a negative result means a
                        // Downgrade.
                        lComparison = Helper.CompareVersions(VString, lDeviceVersion);
                        if (lComparison == 0)
                        {
                            lUpgradeType = Enum.UpgradeType.Nochange;
                        }
                        else if (lComparison > 0)
                        {
                            lUpgradeType = Enum.UpgradeType.Upgrade;
                        }
                        else
                        {
                            lUpgradeType = Enum.UpgradeType.Downgrade;
                        }
                    }

                    lStatus = Resources.DeviceStatusReadyToUpgrade;

                    // With downgrades disabled, only an Upgrade stays ready. Downgrade and
                    // Nochange, which includes every device when VString is null, become not
                    // involved.
                    if (false == IsDowngradeEnabled && lUpgradeType != Enum.UpgradeType.Upgrade)
                    {
                        lStatus = Resources.DeviceStatusNotInvolved;
                        lUpgradeType = Enum.UpgradeType.Nochange;
                    }

                    // An empty or "Unknown Version" version overrides the earlier outcome, even an
                    // Upgrade. It is normalised to that literal so the row shows it.
                    if (lDeviceVersion == "Unknown Version" || lDeviceVersion == "")
                    {
                        lDeviceVersion = "Unknown Version";
                        lStatus = Resources.DeviceStatusNotInvolved;
                        lUpgradeType = Enum.UpgradeType.Nochange;
                    }
                    else
                    {
                        // When VString was non-null the version is already assessed here, so this
                        // repeat call returns the same value.
                        lDeviceVersion = AssessedVersion(lDeviceVersion, lDevicePatch);
                    }

                    // This is an insertion sort. A non-abandoned device stops at the first row
                    // whose Message CompareVersions ranks at or above its version, and it goes
                    // before that row. For example, with rows "1.0" and "3.0" and a device at
                    // "2.0", the first comparison is positive and the second is not, so lPriority
                    // is 1. Abandoned devices never break out of the loop.
                    for (lPriority = 0; lPriority < FirmwareUpgradationStatusOfDevices.Count; lPriority++)
                    {
                        if (SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).IsAbandoned == false && Helper.CompareVersions(lDeviceVersion, FirmwareUpgradationStatusOfDevices[lPriority].Message) <= 0)
                        {
                            break;
                        }
                    }

                    // The loop ran to the end, meaning the device is abandoned or ranks above
                    // every row, so it is appended.
                    if (lPriority == FirmwareUpgradationStatusOfDevices.Count)
                    {
                        FirmwareUpgradationStatusOfDevices.Add(new DeviceFirmwareUpgradationStatus(lDeviceIP, lDeviceName, lStatus, Alias(lDeviceVersion), "", lUpgradeType));
                    }
                    else
                    {
                        FirmwareUpgradationStatusOfDevices.Insert(lPriority, new DeviceFirmwareUpgradationStatus(lDeviceIP, lDeviceName, lStatus, Alias(lDeviceVersion), "", lUpgradeType));
                    }

                }
                return pDeviceIP;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return null;
            }
        }

        /// <summary>
        /// Works like FilterDevicesByVersion, but only devices of pDeviceType are returned. A
        /// device of another type is logged and marked Abandoned, its row message becomes the
        /// skipped-device text, and it is passed to AbandonDevice. Unlike FilterDevicesByVersion,
        /// an empty or unknown version gets no special handling here.
        /// </summary>
        private List<string> FilterDevicesByVersionAndType(List<string> pDeviceIP, string VString, Enum.UnitType pDeviceType)
        {
            try
            {
                List<string> lDevicesIP = pDeviceIP;
                string lDeviceVersion;
                string lDevicePatch;
                string lDeviceName;
                int lComparison;
                int lPriority;
                string lStatus;
                Enum.UpgradeType lUpgradeType;

                pDeviceIP = new List<string>();

                FirmwareUpgradationStatusOfDevices = new ObservableCollection<DeviceFirmwareUpgradationStatus>();

                for (int i = 0; i < lDevicesIP.Count; i++)
                {
                    lUpgradeType = Enum.UpgradeType.Nochange;

                    var lDeviceIP = lDevicesIP[i];

                    lDeviceVersion = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Version;
                    lDevicePatch = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Patch;
                    lDeviceName = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Name;
                    // The status defaults to ready, so a matching device with downgrades enabled
                    // stays ready even when its upgrade type is Nochange.
                    lStatus = Resources.DeviceStatusReadyToUpgrade;
                    
                    if (SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Type == pDeviceType)
                    {
                        
                        pDeviceIP.Add(lDeviceIP);
                        if (VString != null)
                        {
                            lDeviceVersion = AssessedVersion(lDeviceVersion, lDevicePatch);
                            lComparison = Helper.CompareVersions(VString, lDeviceVersion);
                            if (lComparison == 0)
                            {
                                lUpgradeType = Enum.UpgradeType.Nochange;
                            }
                            else if (lComparison > 0)
                            {
                                lUpgradeType = Enum.UpgradeType.Upgrade;
                            }
                            else
                            {
                                lUpgradeType = Enum.UpgradeType.Downgrade;
                            }
                        }     
                        if (false == IsDowngradeEnabled && lUpgradeType != Enum.UpgradeType.Upgrade)
                        {
                            lStatus = Resources.DeviceStatusNotInvolved;
                            lUpgradeType = Enum.UpgradeType.Nochange;
                        }
                    }
                    else
                    {
                        _loogingService.LogAction(String.Format(Resources.errMsgSkippedUpgradationFileNotSupportingDevice, lDeviceIP + Helper.GetName(lDeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Name.ToString())));
                        _loogingService.LogError(String.Format(Resources.errMsgSkippedUpgradationFileNotSupportingDevice, lDeviceIP + Helper.GetName(lDeviceIP, SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Name.ToString())));
                        lStatus = Resources.Abandoned;
                        lDeviceVersion = Resources.msgSkippedUpgradationFileNotSupportingDevice;
                        // AbandonDevice runs before the placement loop reads IsAbandoned, so
                        // whatever it changes on the device affects where the row is inserted.
                        AbandonDevice(lDeviceIP, true, false);
                    }

                    // This runs for both branches; for a rejected device, the skipped-device
                    // message is what gets passed in as the version.
                    lDeviceVersion = AssessedVersion(lDeviceVersion, lDevicePatch);

                    // Same ascending placement as FilterDevicesByVersion: a non-abandoned device
                    // goes before the first row ranked at or above its version, and an abandoned
                    // one goes last.
                    for (lPriority = 0; lPriority < FirmwareUpgradationStatusOfDevices.Count; lPriority++)
                    {
                        if (SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).IsAbandoned == false && Helper.CompareVersions(lDeviceVersion, FirmwareUpgradationStatusOfDevices[lPriority].Message) <= 0)
                        {
                            break;
                        }
                    }

                    if (lPriority == FirmwareUpgradationStatusOfDevices.Count)
                    {
                        FirmwareUpgradationStatusOfDevices.Add(new DeviceFirmwareUpgradationStatus(lDeviceIP, lDeviceName, lStatus, Alias(lDeviceVersion), "", lUpgradeType));
                    }
                    else
                    {
                        FirmwareUpgradationStatusOfDevices.Insert(lPriority, new DeviceFirmwareUpgradationStatus(lDeviceIP, lDeviceName, lStatus, Alias(lDeviceVersion), "", lUpgradeType));
                    }

                }
                return pDeviceIP;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return null;
            }
        }

        /// <summary>
        /// Computes only the IPs to send and leaves the status rows alone. It keeps non-abandoned
        /// devices whose assessed version the target exceeds, or every non-abandoned device when
        /// VString is "*.*.*.*". A null VString yields an empty list.
        /// </summary>
        private List<string> FilterDevicesByVersionSaveDisplay(List<string> pDeviceIP, string VString)
        {
            try
            {
                List<string> lDevicesIP = pDeviceIP;
                string lDeviceVersion;
                string lDevicePatch;
                bool lDeviceAbandoned;

                pDeviceIP = new List<string>();

                for (int i = 0; i < lDevicesIP.Count; i++)
                {
                    var lDeviceIP = lDevicesIP[i];

                    lDeviceVersion = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Version;
                    lDevicePatch = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Patch;
                    lDeviceAbandoned = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).IsAbandoned;

                    if (lDeviceAbandoned)
                    {
                        // An abandoned device is dropped here before any version check.
                        continue;
                    }
                    if (VString != null)
                    {
                        lDeviceVersion = AssessedVersion(lDeviceVersion, lDevicePatch);

                        // The wildcard string admits a device whatever its version, but it still
                        // goes through the downgrade check below.
                        if (Helper.CompareVersions(VString, lDeviceVersion) >0 || VString.CompareTo("*.*.*.*")==0)
                        {
                            // With downgrades disabled, a device at or above
                            // RequiredUpgradeVersion is skipped even under the wildcard. For
                            // example, with RequiredUpgradeVersion "3.0", a device at "3.1" is
                            // excluded.
                            if (false == IsDowngradeEnabled && Helper.CompareVersions(lDeviceVersion, RequiredUpgradeVersion) >= 0)
                                continue;

                            pDeviceIP.Add(lDeviceIP);
                        }
                    }   
                }
                return pDeviceIP;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return null;
            }
        }

        /// <summary>
        /// Keeps every IP in input order and rebuilds the rows with empty status and message,
        /// giving an unfiltered view.
        /// </summary>
        private List<string> ShowAllDevices(List<string> pDeviceIP)
        {
            try
            {
                List<string> lDevicesIP = pDeviceIP;
                string lDeviceName;

                pDeviceIP = new List<string>();

                FirmwareUpgradationStatusOfDevices = new ObservableCollection<DeviceFirmwareUpgradationStatus>();

                foreach (string lDeviceIP in lDevicesIP)
                {
                    // A missing IP throws here, just as in the filters, and the method returns
                    // null.
                    lDeviceName = SelectedDevices.FirstOrDefault(x => x.IP == lDeviceIP).Name;
                    pDeviceIP.Add(lDeviceIP);
                    FirmwareUpgradationStatusOfDevices.Add(new DeviceFirmwareUpgradationStatus(lDeviceIP, lDeviceName, string.Empty, string.Empty, string.Empty));
                }
                return pDeviceIP;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return null;
            }
        }
    }
}

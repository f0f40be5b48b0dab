/*
 * Event payload for a context-menu command: the chosen menu item, the target devices, and
 * parameter objects for the operation that was chosen. The full constructor fills the properties,
 * and the two helpers turn the device list into lists of IPs or names. The public fields with _P
 * names are separate storage from the properties of the same types.
 */
using System.Collections.Generic;
using System;
using System.Linq;
namespace Fenvalor.Application.RWAdmin.Common
{
    public class ContextMenuCommandEventsArgs : EventArgs
    {
        /// <summary>
        /// The constructor never writes these fields, so they stay null unless set directly; they
        /// do not mirror the properties below.
        /// </summary>
        public SNMPValues SNMP_P;
        public GeneralAuthValues GA_P;
        public LogViaFTPValues LVF_P;
        public WPA802dot1xValues WPA_P;
        public ConnectorValues SYNC_P;
        public AnalyticsValues ANA_P;

        public Enum.MenuItemSelection Command { get; set; }
        public List<RWUnit> SelectedDevices { get; set; }

        public CustomizeValues CustomizationParameters { get; set; }
        public GeneralAuthValues GeneralAuthParameters { get; set; }
        public LogViaFTPValues LogViaFTPParameters { get; set; }
        public SNMPValues SNMPParameters { get; set; }
        public WPA802dot1xValues WPA802dot1xParameters { get; set; }
        public ConnectorValues ConnectorParameters { get; set; }
        public AnalyticsValues AnalyticsParameters { get; set; }

        public ContextMenuCommandEventsArgs()
        {

        }

        /// <summary>
        /// Every argument after pSelectedDevices is optional. AnalyticsParameters has no
        /// constructor argument and stays null here.
        /// </summary>
        public ContextMenuCommandEventsArgs(Enum.MenuItemSelection pCommand, List<RWUnit> pSelectedDevices, CustomizeValues pCValues=null, GeneralAuthValues pGValues = null, LogViaFTPValues pLValues = null, SNMPValues pSValues = null, WPA802dot1xValues pWValues = null, ConnectorValues pSyncValues = null, bool pDirect=false)
        {
            Command = pCommand;
            SelectedDevices = pSelectedDevices;
            CustomizationParameters = pCValues;
            GeneralAuthParameters = pGValues;
            LogViaFTPParameters = pLValues;
            SNMPParameters = pSValues;
            WPA802dot1xParameters = pWValues;
            ConnectorParameters = pSyncValues;
            bDirect = pDirect;
        }
        //Indicates that the command should be executed directly; no need for authenticating password.
        public bool bDirect { get; set; }

        /// <summary>
        /// Returns null rather than an empty list when SelectedDevices is null or empty, so callers
        /// must test for null. For two devices it returns their two IPs in list order.
        /// </summary>
        public List<string> GetSelectedDeviceIPs()
        {
            if (SelectedDevices != null && SelectedDevices.Count > 0)
            {
                return (from x in SelectedDevices select x.IP).ToList();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Follows the same null-on-empty rule as GetSelectedDeviceIPs.
        /// </summary>
        public List<string> GetSelectedDeviceNames()
        {
            if (SelectedDevices != null && SelectedDevices.Count > 0)
            {
                return (from x in SelectedDevices select x.Name).ToList();
            }
            else
            {
                return null;
            }
        }
    }
}

/*
 * Declares the enumerations shared by the Common code: operation outcomes, cursor and dialog
 * states, context-menu selections, property editor kinds, device status colours, tree node kinds
 * and upgrade kinds. The namespace itself is named Enum, which is why DevicePropertyCommands
 * writes Enum.MenuItemSelection. Most members have explicit numbers, which keeps each value fixed
 * when members are inserted or reordered.
 */
using System;

namespace Fenvalor.Application.RWAdmin.Common.Enum
{
        /// <summary>
        /// Outcome codes run from 0 to 7. Success is 0, so a default-initialized Status reads as
        /// Success.
        /// </summary>
        public enum Status
        {
            Success = 0,
            Failure = 1,
            Error = 2,
            ConnectionFailed = 3,
            Information = 4,
            PartialSucess = 5,
            TimeOut = 6,
            Warning = 7
        }
        /// <summary>
        /// Arrow is 0 and therefore the default.
        /// </summary>
        public enum CusorState
        {
            Arrow = 0,
            Busy = 1,
        }
        public enum WebPageViewMode
        {
            ReservationPage = 0,
            AdministrativePage = 1,
            FrontPanel = 2
        }
        /// <summary>
        /// The values follow a digit pattern. Each heading has a single-digit value, and its items
        /// put that digit in front of an index, so Firmware is 2 and Upgrade_Firmware is 21. After
        /// 49, the LogFiles items continue as 410 to 415 and keep the leading 4.
        /// </summary>
        public enum MenuItemSelection
        {
            ListMaintenance = 1,
            Add_Group = 11,
            Add_SubGroup = 12,
            Delete = 13,
            Add_Unit = 14,
            Resolve_Duplicate = 15,


            Firmware = 2,
            Upgrade_Firmware = 21,
            Rebuilt_Units = 22,
            Reboot_Units = 23,
            DeviceVersion = 24,


            Acess = 3,
            Start_Putty = 31,
            Start_Browser = 32,
            Refresh_Status = 33,
            Sync_PC_Clock = 34,
            Sync_NTP_Clock = 35,
            Refresh_Property = 36,


            LogFiles = 4,
            Download_All_Logs = 41,
            View_Messages_Log = 42,
            View_Epiphany_Error_Log = 43,
            View_Jetty_Start_Log = 44,
            View_Concurrent_Log = 45,
            View_Upgrade_Log = 46,
            View_Admin_Log = 47,
            View_FrontPanel_Log = 48,
            View_EndUser_Log = 49,
            /// <summary>
            /// 410 to 415 are numerically larger than every other member, so sorting by value
            /// places these items after all other groups.
            /// </summary>
            View_Localhost_Log = 410,
            View_FirmwarePatches_Log = 411,
            View_Application_Log = 412,
            DownloadAdminLog = 413,
            DownloadDirectorLog = 414,
            DownloadWebSignLog = 415,

            Replicate = 5,
            Push_Configuration = 51,


            /// <summary>
            /// These items continue the 5x range that follows the Replicate heading and
            /// Push_Configuration.
            /// </summary>
            Update_PartialConfigurations = 52,
            Customize = 53,
            GenAuth = 54,
            LogViaFTP = 55,
            SNMP= 56,
            WPA =57,
            SYNC=58,
  
            Certificates = 6,
            Add_Certificate = 61,
  
            
            /// <summary>
            /// Master_Device, UpdateRoot_Password and Analytics are headings 7, 8 and 9. Only
            /// Analytics has items, numbered 91 to 93.
            /// </summary>
            Master_Device = 7,
            UpdateRoot_Password = 8,
            Analytics = 9,
            AnalyticsStandard = 91,
            AnalyticsCustom = 92,
            AnalyticsFromFile = 93
        }

        /// <summary>
        /// None is 0, which makes it the type's default value.
        /// </summary>
        public enum PropertyControlType
        {
            None = 0,
            SelectionYesNo=1,
            SelectionTrueFalse=2,
            SelectionTimezone=3,
            SelectionFileOrFalse = 4,
            SelectionYesNoAdjust=5,
            SelectionSyncClassicAdjust=6
        }

        /// <summary>
        /// Upper-case and mixed-case member names share one sequence from 0 to 4.
        /// </summary>
        public enum DevicePropertySelected
        {
            CONFIGURATION = 0,
            PROPERTY = 1,
            STATUS = 2,
            SECURITY = 3,
            ScheduledDisplay = 4
        }
        /// <summary>
        /// Colour codes run from 0 to 9, with ConnectionError at 10.
        /// </summary>
        public enum DeviceStatus
        {
            White = 0,
            Red = 1,
            Orange = 2,
            Blue = 3,
            Black = 4,
            Yellow = 5,
            LightYellow=6,
            LightRed = 7,
            Green =8,
            Grey=9,
            ConnectionError = 10
        }

        /// <summary>
        /// Numbering starts at 1, so the implicit values are WarningDialog 2, EmptyDialog 3 and
        /// MessageDialog 4. A default DialogMode of 0 matches no member.
        /// </summary>
        public enum DialogMode
        {
            ErrorDialog = 1,
            WarningDialog,
            EmptyDialog,
            MessageDialog
        }
        /// <summary>
        /// Implicit numbering from OK 0 gives Cancel 1, Close 2 and None 3.
        /// </summary>
        public enum DialogOperation
        {
            OK = 0,
            Cancel,
            Close,
            None
        }

        /// <summary>
        /// Names the same two models as the RW10 and RW20 tables in DevicePropertyCommands.
        /// RW47Plus has no member here.
        /// </summary>
        public enum UnitType
        {
            RW10 = 0,
            RW20 = 1
        }

        /// <summary>
        /// Numbering starts at 1, so a default TreeNodeType of 0 matches no member.
        /// </summary>
        public enum TreeNodeType
        {
            IsGroup = 1,
            IsSubGroup = 2,
            IsUnit = 3,
            Loading = 4
        }

        /// <summary>
        /// Levels of the tree nodes' menu entries, read by the menu converters.
        /// </summary>
        public enum TreeNodeLevels
        {
            IsUnitFW = 1,
            IsUnitLog = 2,
            IsUnitOcc = 3,
            IsUnitTemp = 4,
            Calendar = 5,
            UnitPending = 6,
            IsUnitGrossUsage = 7,
            IsUnitReset = 8,
            IsUnitVersionDetail = 9,
            RevisionSetting = 10,
            DRevisionDetails = 11,
            URevisionDetails = 12,
            UnitFirmwareList = 13,
            IsDefaultSettings = 14,
            IsIndividualSettings = 15,
            IsUnitStatistics = 16,
            IsUnitActivitySummary = 17,
            IsUnitActivityPending = 18,
            IsUnitParameters = 19,
            IsUnitUSge = 20,
            IsFTP = 21,
            IsEmployeeList = 22,
            IsUnitPending = 23,
            IsEmployeeRemovePending = 24,
            IsUnitEditAll = 25,
            IsUnitActivity = 26,
            IsUnitSettings = 27,
            IsUnitRemote = 28,
            IsUnitCopy = 29,
            IsUnitOCCCopyTo = 30,
            IsUnitActivateNow = 31,
            IsUnitDiscard = 32,
            IsUnitRestart = 33,
            IsUnitRestore = 34,
            IsUnitOCCRestoreFrom = 35,
            IsUnitSiteSettings = 36,
            IsUnitDisocverySettings = 37,
            IsLoginRequired = 38
        }

        /// <summary>
        /// HTTP is 0 and therefore the default.
        /// </summary>
        public enum UnitProtocol
        {
            HTTP = 0,
            HTTPS = 1
        }

        /// <summary>
        /// Implicit numbering from Default 0 gives Downgrade 1, Nochange 2, Upgrade 3, AutoUpgrade
        /// 4 and File 5.
        /// </summary>
        public enum UpgradeType
        {
            Default = 0,
            Downgrade,
            Nochange,
            Upgrade,
            // the firmware dialog's modes that wrote a status row (AUTO/FTP transfer, local FILE)
            AutoUpgrade,
            File
        }
}

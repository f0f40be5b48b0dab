/*
 * Abstract base holding the state tracked for one room device: identity and address text, status,
 * type and protocol values, health and reboot flags, and retry counters. Most values sit in
 * private fields behind plain get/set properties with no checks or change events. The per-request
 * retry counters, active flags and original password are public fields instead. The protected
 * constructor sets nothing, so defaults come from a derived class, as RWUnit's constructor shows.
 */
using System;
using System.Xml.Serialization;

namespace Fenvalor.Application.RWAdmin.Common
{
    public abstract class RoomWizardDeviceProperties
    {
        #region Public Data Members

        /// <summary>
        /// These are public fields read and written directly; RWUnit starts OriginalPW empty and
        /// each retry counter at 3.
        /// </summary>
        public string OriginalPW;
        public int Status_Retries;
        public int Config_Retries;
        public int Properties_Retries;

        /// <summary>
        /// There is one flag per request kind, matching the retry counters by name, and RWUnit
        /// starts them all false.
        /// </summary>
        public bool bStatus_Request_Active;
        public bool bConfig_Request_Active;
        public bool bProperties_Request_Active;

        #endregion
 
        #region Private Data Members

        private string ip;

        private string name;

        private string hostName;

        private Enum.DeviceStatus status;

        private Enum.UnitType type;

        private Enum.UnitProtocol protocol;

        private bool buddyExist;

        private string version;

        private string patch;

        private string macaddr;

        private string sn;

        private string connector;

        private bool isAbandoned;

        private bool isAlive;

        private bool isWaitingForReady;

        private bool isInError;

        private int numberOfRebootsRemaining;

        /// <summary>
        /// Unless a derived class assigns it, this holds DateTime's default value rather than the
        /// current time.
        /// </summary>
        private System.DateTime rebootStartTime;

        /// <summary>
        /// This counter is separate from the three per-request counters; RWUnit also sets it to 3.
        /// </summary>
        private int retries;

        private bool isUnlocked;
        #endregion        

        #region Public Properties
        /// <summary>
        /// Each property below only reads or writes its backing field, so any value, null included,
        /// is stored as given.
        /// </summary>
        public String IP
        {
            get { return ip; }
            set { ip = value; }
        }
        public String Name
        {
            get { return name; }
            set { name = value; }
        }
        public String HostName
        {
            get { return hostName; }
            set { hostName = value; }
        }
        public Enum.DeviceStatus Status
        {
            get { return status; }
            set { status = value; }
        }
        public Enum.UnitType Type
        {
            get { return type; }
            set { type = value; }
        }
        public Enum.UnitProtocol Protocol
        {
            get { return protocol; }
            set { protocol = value; }
        }
        public bool BuddyExist
        {
            get { return buddyExist; }
            set { buddyExist = value; }
        }
        public String Version
        {
            get { return version; }
            set { version = value; }
        }
        public String Patch
        {
            get { return patch; }
            set { patch = value; }
        }
        public String Macaddr
        {
            get { return macaddr; }
            set { macaddr = value; }
        }
        public String SN
        {
            get { return sn; }
            set { sn = value; }
        }
        public String Connector
        {
            get { return connector; }
            set { connector = value; }
        }
        public bool IsAbandoned
        {
            get { return isAbandoned; }
            set { isAbandoned = value; }
        }
        public bool IsAlive
        {
            get { return isAlive; }
            set { isAlive = value; }
        }
        public bool IsWaitingForReady
        {
            get { return isWaitingForReady; }
            set { isWaitingForReady = value; }
        }
        public bool IsInError
        {
            get { return isInError; }
            set { isInError = value; }
        }
        public int NumberOfRebootsRemaining
        {
            get { return numberOfRebootsRemaining; }
            set { numberOfRebootsRemaining = value; }
        }
        public DateTime RebootStartTime
        {
            get { return rebootStartTime; }
            set { rebootStartTime = value; }
        }
        public int Retries
        {
            get { return retries; }
            set { retries = value; }
        }
        public bool IsUnlocked
        {
            get { return isUnlocked; }
            set { isUnlocked = value; }
        }
        #endregion
        //ctor
        protected RoomWizardDeviceProperties()
		{

        }

        }
    }

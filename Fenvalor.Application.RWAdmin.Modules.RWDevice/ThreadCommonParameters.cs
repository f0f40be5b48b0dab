/*
 * Holds the per-device inputs and results that a worker thread reads and writes, passed to the
 * thread as one object. It has two constructors: the parameterless one leaves every member at its
 * default, and the full one fills the inputs in a single call. Each property only reads or writes
 * its backing field, with no checks and no locking. Callers that share one instance across threads
 * must do their own coordination. The response fields and the child thread count are not
 * constructor inputs, so they stay null or zero until something assigns them.
 */
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Services;
using System.Collections.Generic;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// Bundles the inputs and shared state a device worker thread needs, so one object can be
    /// passed as the thread argument.
    /// </summary>
    public class ThreadCommonParameters
    {

        #region Public Properties
        private string _Param1;
        private string _Param2;
        private string _DeviceType;
        private ShellAccess _ShellAccess;
        private string _DeviceIP;
        private string _MasterDeviceIP;
        private string _MasterDevicePWD;
        private string _MasterDeviceProtocol;
        private string _Rebootmessage;
        private string _Message;
        private List<RWUnit> _IPList;
        /// <summary>
        /// Neither constructor sets this, so it is null until the worker stores a command result
        /// here.
        /// </summary>
        private Response _SSHCommandResponse;
        /// <summary>
        /// Exposed as OperationType; being a bool, it can select only two modes, and it is false
        /// after the parameterless constructor.
        /// </summary>
        private bool _bOperationType;
        private string _Session;
	    private string _DeviceName;
	    /// <summary>
	    /// A ulong, so it cannot go negative; 0 is both the field default and the constructor's
	    /// default argument.
	    /// </summary>
	    private ulong _MasterDeviceVersion;
        private string _CommnResponse;
        /// <summary>
        /// Starts at 0 under both constructors and changes only when a caller assigns it.
        /// </summary>
        private int _ChildThreadCount;

        public string Param1
        {
            get { return _Param1; }
            set { _Param1 = value; }
        }

        public string Param2
        {
            get { return _Param2; }
            set { _Param2 = value; }
        }

        public string DeviceType
        {
            get { return _DeviceType; }
            set { _DeviceType = value; }
        }
        public ShellAccess ShellAccess
        {
            get { return _ShellAccess; }
            set { _ShellAccess = value; }
        }

        public string DeviceIP
        {
            get { return _DeviceIP; }
            set { _DeviceIP = value; }
        }
        public string MasterDeviceIP
        {
            get { return _MasterDeviceIP; }
            set { _MasterDeviceIP = value; }
        }
        public string MasterDevicePWD
        {
            get { return _MasterDevicePWD; }
            set { _MasterDevicePWD = value; }
        }
        public string MasterDeviceProtocol
        {
            get { return _MasterDeviceProtocol; }
            set { _MasterDeviceProtocol = value; }
        }
        public string RebootMessage
        {
            get { return _Rebootmessage; }
            set { _Rebootmessage = value; }
        }
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public List<RWUnit> IPList
        {
            get { return _IPList; }
            set { _IPList = value; }
        }

        public Response SSHCommandResponse
        {
            get { return _SSHCommandResponse; }
            set { _SSHCommandResponse = value; }
        }

        public bool OperationType
        {
            get { return _bOperationType; }
            set { _bOperationType = value; }
        }

        public string Session
        {
            get { return _Session; }
            set { _Session = value; }
        }


	    public string DeviceName
	    {
		    get { return _DeviceName;  }
		    set { _DeviceName = value; }
	    }

	    public ulong MasterDeviceVersion
	    {
		    get { return _MasterDeviceVersion; }
		    set { _MasterDeviceVersion = value; }
	    }

        public string CommnResponse
        {
            get { return _CommnResponse; }
            set { _CommnResponse = value; }
        }

        public int ChildThreadCount
        {
            get { return _ChildThreadCount; }
            set { _ChildThreadCount = value; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Leaves every string and the list null, the flag false and the numbers 0.
        /// MasterDeviceProtocol is null here, not "sftp", because that default belongs only to the
        /// other constructor's optional argument.
        /// </summary>
        public ThreadCommonParameters()
        {
        }

        /// <summary>
        /// Protocol defaults to "sftp" and master version to 0 when callers omit them; the list is
        /// stored as given, not copied, so the caller and the worker share it.
        /// </summary>
        public ThreadCommonParameters(string lParam1,string lParam2, string lDeviceType,ShellAccess lShellAccess,
            string lDeviceIP,string lMasterDeviceIP,string lMasterDevicePWD,string lRebootmsg,string lMessage,
            List<RWUnit> lIPList,bool lOperationType,string lSession, string lDeviceName, string lMasterDeviceProtocol="sftp", ulong lMasterDeviceVersion=0)

        {
            // The setters only store values, so the order of these assignments has no effect on
            // the result.
            Param1 = lParam1;
            Param2 = lParam2;

            DeviceIP = lDeviceIP;
            ShellAccess = lShellAccess;
            DeviceType = lDeviceType;
            MasterDeviceIP = lMasterDeviceIP;
            MasterDevicePWD = lMasterDevicePWD;
            // The "sftp" default applies only when the argument is omitted; a caller that passes
            // null explicitly stores null.
            MasterDeviceProtocol = lMasterDeviceProtocol;
            RebootMessage = lRebootmsg;
            Message = lMessage;
            IPList = lIPList;
            OperationType = lOperationType;
            Session = lSession;
	        DeviceName = lDeviceName;
	        MasterDeviceVersion = lMasterDeviceVersion;
        }
        #endregion
    }

}

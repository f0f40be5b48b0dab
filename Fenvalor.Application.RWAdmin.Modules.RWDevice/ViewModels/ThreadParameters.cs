/*
 * Bundles a command, a separate root-device command, a shell-access object, a device address and a
 * unit type, plus a slot for a response, into one object that can be passed as a single argument.
 * All properties are plain read/write wrappers over their fields, with no validation or change
 * notification.
 */
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Services;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public class ThreadParameters
    {
        #region Field Members

        private string command;
        private string rootDeviceCommand;
        private UnitType devicetype;
        private ShellAccess shellAccess;
        private string deviceIP;
        private Common.Response sshCommandResponse;

        #endregion

        #region Properties Members
        public string Command
        {
            get { return this.command; }
            set { this.command = value; }
        }

        public string RootDeviceCommand
        {
            get { return this.rootDeviceCommand; }
            set { this.rootDeviceCommand = value; }
        }

        public UnitType DeviceType
        {
            get { return this.devicetype; }
            set { this.devicetype = value; }
        }

        public ShellAccess ShellAccess
        {
            get { return this.shellAccess; }
            set { this.shellAccess = value; }
        }

        public string DeviceIP
        {
            get { return this.deviceIP; }
            set { this.deviceIP = value; }
        }

        /// <summary>
        /// The constructor never assigns this property, so it holds its default value until a
        /// caller sets it.
        /// </summary>
        public Common.Response SSHCommandResponse
        {
            get { return this.sshCommandResponse; }
            set { this.sshCommandResponse = value; }
        }

        #endregion

        /// <summary>
        /// Device type defaults to RW20 when the caller leaves it out, so callers for other
        /// unit types must pass it explicitly.
        /// </summary>
        public ThreadParameters(string lCommand, string lRootDeviceCommand, ShellAccess lShellAccess, string lDeviceIP, UnitType lDeviceType = UnitType.RW20)
        {
            Command = lCommand;
            RootDeviceCommand = lRootDeviceCommand;
            DeviceIP = lDeviceIP;
            ShellAccess = lShellAccess;
            DeviceIP = lDeviceIP;
            DeviceType = lDeviceType;
        }
    }
}

using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// Thread pool Parameter holder
    /// </summary>
    public class ThreadParam
    {
        /// <summary>
        /// Gets or sets the shell access.
        /// </summary>
        /// <value>
        /// The shell access.
        /// </value>
        public ShellAccess ShellAccess { get; set; }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public RWUnit Device { get; set; }

        /// <summary>
        /// Gets or sets the SSH command response.
        /// </summary>
        /// <value>
        /// The SSH command response.
        /// </value>
        public Response SSHCommandResponse { get; set; }

        /// <summary>
        /// Only the shell access and device are set here; SSHCommandResponse stays null until a
        /// caller assigns it.
        /// </summary>
        public ThreadParam(ShellAccess lShellAccess, RWUnit lDevice)
        { 
            this.Device = lDevice;
            this.ShellAccess = lShellAccess;
        }
    }
}

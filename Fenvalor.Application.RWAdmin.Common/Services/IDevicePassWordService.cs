using System.Collections.Generic;

namespace Fenvalor.Application.RWAdmin.Common.Services
{
    public interface IDevicePassWordService
    {
        /// <summary>
        /// Gets and Sets DevicePassword Dictionary.
        /// </summary>
        Dictionary<string, string> DevicePasswords
        {
            // Maps a device IP to its stored password.
            get;
            set;
        }

        /// <summary>
        /// Default password list.
        /// </summary>
        List<string> DefaultPasswords
        {
            // Passwords offered when a device has none stored.
            get;
            set;
        }

        /// <summary>
        /// Method to Relaod all device Passwords
        /// </summary>
        void ReloadPasswords();
        /// <summary>
        /// Add/update passwords for given IP.
        /// </summary>
        /// <param name="pIP">IP of Device</param>
        /// <param name="pPwd">Password Value</param>
        void AddDevicePasswords(string pIP, string pPwd);
        /// <summary>
        /// Add/update passwords for the list of IPs.
        /// </summary>
        /// <param name="pIP">List of IPs</param>
        /// <param name="pPwd">Passrowd Value</param>
        void AddMultipleDevicePasswords(List<string> pIP, string pPwd);
        /// <summary>
        /// Return device password for the give IP.
        /// If the password is not present then display a message and ask to set password
        /// </summary>
        /// <param name="pIP">device IP</param>
        /// <param name="pPassword">deivvce previous password or Empty string</param>
        /// <param name="pOperationName">Name of the oepration to be perfored on the device (eg- get date and time)</param>
        /// <param name="pAskUser">If the use should be asked for the password or not</param>
        /// <returns>true to continue and false to stop the operation</returns>
        bool GetDevicePasswords(string pIP, ref string pPassword, string pOperationName, bool pAskUser, string pName);
        /// <summary>
        /// Remove device password for the give IP.
        /// </summary>
        /// <param name="pIP">IP of Device ot be Removed</param>
        void RemoveDevicePassword(string pIP);
    }
}

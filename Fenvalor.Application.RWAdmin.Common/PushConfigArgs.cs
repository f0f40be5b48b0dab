/*
 * Event payload for one device in a configuration push, carrying its IP, type, name, version and
 * whether it is the master.
 */
using System;

namespace Fenvalor.Application.RWAdmin.Common
{
    public class PushConfigArgs : EventArgs
    {
        public bool IsMaster { get; set; }
        public string DeviceIp { get; set; }
        public string DeviceType { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// An unsigned type, so the version is never negative.
        /// </summary>
        public ulong Version { get; set; }

        public PushConfigArgs()
        {

        }

        public PushConfigArgs(bool pIsMaster, string pDeviceIp, string pDeviceType, string pName, ulong pVersion)
        {
            IsMaster = pIsMaster;
            DeviceIp = pDeviceIp;
            DeviceType = pDeviceType;
            Name = pName;
            Version = pVersion;
        }
    }
}

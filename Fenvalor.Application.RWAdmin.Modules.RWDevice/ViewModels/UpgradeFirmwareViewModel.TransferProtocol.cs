/*
 * Declares a private enum inside UpgradeFirmwareViewModel that names the file transfer protocols
 * FTP and SFTP, plus a NotSpecified member.
 */
namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    using System;
    using Fenvalor.Application.RWAdmin.Common;

    /// <summary>
    /// UpgradeFirmware View Model class
    /// </summary>
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        private enum FileTransferProtocol
        {
            FTP,
            SFTP,
            NotSpecified
        }
    }
}

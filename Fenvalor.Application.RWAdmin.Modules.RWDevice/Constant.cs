namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// FTP settings of the older AUTO upload (UpgradeFirmwareViewModel.UpgradeFirmwareViaSSHFTPUploadService):
    /// the login, the port and the device folder the firmware image is sent to.
    /// </summary>
    public static class Constant
    {
        public const string FTPName = "FTP_USERNAME_PLACEHOLDER";
        public const string FTPPassword = "FTP_PASSWORD_PLACEHOLDER";
        public const int FTPPort = 21;
        /// <summary>
        /// The device's upgrade folder, below the FTP user's home (where the UploadWorker upload sends the image).
        /// </summary>
        public const string RResponderFirmwareFilePath = "backup/upgrade";
    }
}

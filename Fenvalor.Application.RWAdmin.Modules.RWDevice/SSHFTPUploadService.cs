using System.IO;
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// Uploads a local firmware file (and its .md5 beside it, when there is one) to a device over FTP;
    /// used by the older AUTO upload.
    /// </summary>
    public class SSHFTPUploadService
    {
        private readonly string _url;
        private readonly string _userName;
        private readonly string _password;
        private readonly string _localFilePath;

        /// <summary>
        /// Keeps what the upload needs (the target is ftp://host:port/remotePath/remoteFileName).
        /// </summary>
        /// <param name="host">The device address</param>
        /// <param name="userName">The FTP login name</param>
        /// <param name="password">The FTP password</param>
        /// <param name="port">The FTP port</param>
        /// <param name="localFilePath">The local file to send</param>
        /// <param name="fileName">The local file's name</param>
        /// <param name="remotePath">The device folder, below the FTP home</param>
        /// <param name="operation">The transfer ("upload", the only one)</param>
        /// <param name="remoteFileName">The name the file gets on the device</param>
        public SSHFTPUploadService(string host, string userName, string password, int port, string localFilePath,
                                   string fileName, string remotePath, string operation, string remoteFileName)
        {
            _url = string.Format("ftp://{0}:{1}/{2}/{3}", host, port, remotePath, remoteFileName);
            _userName = userName;
            _password = password;
            _localFilePath = localFilePath;
        }

        /// <summary>
        /// Sends the .md5 file first (when it exists locally), then the file itself.
        /// </summary>
        /// <returns>true when every file sent went through</returns>
        public bool ExecuteFTP()
        {
            bool md5Uploaded = true;
            if (File.Exists(_localFilePath + ".md5"))
            {
                md5Uploaded = Helper.UploadFileToServer(_url + ".md5", _userName, _password, _localFilePath + ".md5", true);
            }
            return Helper.UploadFileToServer(_url, _userName, _password, _localFilePath, true) && md5Uploaded;
        }
    }
}

/*
 * Uploads the chosen firmware file, plus its ".md5" companion when one exists, to the first
 * address in DeviceIpToUpgrade and reports the outcome through the worker's e.Result.
 * upgradeFile_DoWork runs in two phases. First it fetches the device password, opens shell access
 * and builds the upload URL from the file extension and the device's transfer protocol. Then it
 * uploads over FTP or SFTP, unless the same device and file path were already uploaded
 * successfully. FileServerUrl, lPassword and ftpResponse carry data from the first phase to the
 * second, and _Prev_FTP_Master and _Prev_FilePath persist across runs as the record of the last
 * good upload.
 */
using System;
using System.IO;
using System.Windows;
using Unity;
using Microsoft.Win32;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Services;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Target URL for the current device: built in the first phase, then used for both uploads
        /// and every log line.
        /// </summary>
        private string FileServerUrl;
        /// <summary>
        /// Filled through the ref argument of GetDevicePasswords, then used both to open shell
        /// access and as the upload password.
        /// </summary>
        private string lPassword;
        /// <summary>
        /// Assigned only when a password was obtained; the second phase chooses SFTP when its
        /// Result equals "sftp", and uses FTP otherwise.
        /// </summary>
        private Response ftpResponse;
        /// <summary>
        /// The AUTO upload worker (UpgradeFirmwareViaAUTO): runs upgradeFile_DoWork to the first
        /// device and uploadFileWorker_RunWorkerCompleted, which restarts it for a retry or the next
        /// device.
        /// </summary>
        private BackgroundWorker uploadFileWorker;
        /// <summary>
        /// Reset to false before each fresh upload; no other assignment appears here.
        /// </summary>
        private bool _hasUploadingError;

        private void upgradeFile_DoWork(object o, DoWorkEventArgs e)
        {
            bool isFileUploadSucceed = false;
            bool isMD5FileUploadSucceed = false;

            try
            {
                ShellAccess setSSH = null;

                // Result gates every shell call below; without a password no ShellAccess is
                // created and ftpResponse keeps whatever value it already had.
                bool Result = _DevicePassWordService.GetDevicePasswords(DeviceIpToUpgrade[0], ref lPassword, "Upgrade firmware", true, Helper.GetName(DeviceIpToUpgrade[0], SelectedDevices.FirstOrDefault(p => (p.IP.Equals(DeviceIpToUpgrade[0]))).Name.ToString()));
                if (Result)
                {
                    setSSH = new ShellAccess(DeviceIpToUpgrade[0], lPassword, _dialogService);
                }
                if (SafeFileName.EndsWith("tar.gz"))
                {
                    FileServerUrl = string.Format("ftp://{0}/{1}", DeviceIpToUpgrade[0],
                    SafeFileName);

                    if (Result)
                    {
                        ftpResponse = new Response();
                        // On this branch ftpResponse holds the result of the folder-owner change,
                        // not a protocol query, so the later "sftp" test reads that response's
                        // Result.
                        ftpResponse = setSSH.ChangeRW10FolderOwner();
                    }
                }
                else
                {
                    FileServerUrl = string.Format("ftp://{0}/backup/upgrade/{1}", DeviceIpToUpgrade[0],
                                SafeFileName);

                    if (Result)
                    {
                        // Only non-tar.gz uploads query the device's transfer protocol.
                        ftpResponse = setSSH.GetFileTransferProtocol();
                        if (ftpResponse.Result.Equals("sftp"))
                        {
                            FileServerUrl = FileServerUrl.Replace("ftp://", "sftp://");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while preparing hides progress, logs with the password masked, marks
                // the run as failed and abandons the device. The return skips the upload phase
                // entirely.
                ProgressVisibility = Visibility.Hidden;
                RWExceptionHandler.HandleException(ex);
                string errMsg = string.Format(Resources.errMsgFileUploadFailed, DeviceIpToUpgrade[0]);
                string logMsg = string.Format("Could not upload file to device." +
                    "\\nError:{0} \\nIPAddress:{1} \\nFileServerURL:{2} \\nFTPUserName:{3} \\nFilePath:{4} \\nStalkTrace:{5} FTPPassword:{6} ",
                    ex.Message,
                    DeviceIpToUpgrade[0],
                    FileServerUrl,
                    FTPUSERNAME,
                    FilePath,
                    ex.StackTrace,
                    "********");

                _logger.Log(logMsg, Category.Exception, Priority.High);
                _loogingService.LogAction(Resources.errMsgUploadFileFailed);
                _loogingService.LogError("Could not upload file to device: " + DeviceIpToUpgrade[0] + Helper.GetName(DeviceIpToUpgrade[0], SelectedDevices.FirstOrDefault(p => (p.IP.Equals(DeviceIpToUpgrade[0]))).Name.ToString()));
                isFileUploadSucceed = false;
                e.Result = false;
                this.AbandonDevice(DeviceIpToUpgrade[0], true, false);
                return;
            }
            try
            {
                // The upload is skipped only when both the device address and the local path match
                // the last successful upload. If either one differs, the file is sent again.
                if (DeviceIpToUpgrade[0].CompareTo(_Prev_FTP_Master) != 0 || FilePath.CompareTo(_Prev_FilePath) != 0)
                {
                    // Starts as true so that a missing local ".md5" file does not count as a
                    // failure.
                    isMD5FileUploadSucceed = true;
                    // Uploads always log in as root, using the device password obtained above.
                    FTPUserName = "root";
                    FTPPassword = lPassword;
                    _hasUploadingError = false;
                    Progress = 0;
                    ProgressVisibility = Visibility.Visible;
                    // A missing local firmware file counts as a failed upload, which also clears
                    // the cached device and path below.
                    if (File.Exists(FilePath))
                    {
                        if (ftpResponse.Result.Equals("sftp"))
                        {
                            if (File.Exists(FilePath + ".md5"))
                            {
                                // The checksum file goes up before the firmware, to the same URL
                                // with ".md5" appended; only the firmware upload takes the event
                                // aggregator for progress reporting.
                                isMD5FileUploadSucceed = Helper.UploadFileToServerUsingSFTP(FileServerUrl + ".md5", FTPUserName, FTPPassword, FilePath + ".md5", true);
                            }
                            isFileUploadSucceed = Helper.UploadFileToServerUsingSFTPWithProgress(FileServerUrl, FTPUserName, FTPPassword, FilePath, true, _eventAggregator);
                        }
                        else
                        {
                            if (File.Exists(FilePath + ".md5"))
                            {
                                isMD5FileUploadSucceed = Helper.UploadFileToServer(FileServerUrl + ".md5", FTPUserName, FTPPassword, FilePath + ".md5", true);
                            }
                            isFileUploadSucceed = Helper.UploadFileToServer(FileServerUrl, FTPUserName, FTPPassword, FilePath, true, _eventAggregator);
                        }
                    }
                    else
                    {
                        isFileUploadSucceed = false;
                    }
                    // The cache is kept only when both uploads succeed. Clearing it to empty
                    // strings forces a full re-upload on the next run, even for the same device
                    // and file.
                    if (isFileUploadSucceed && isMD5FileUploadSucceed)
                    {
                        _Prev_FTP_Master = DeviceIpToUpgrade[0];
                        _Prev_FilePath = FilePath;
                    }
                    else
                    {
                        _Prev_FTP_Master = "";
                        _Prev_FilePath = "";
                    }
                }
                else
                {
                    // A skipped upload is reported as success for both files.
                    isFileUploadSucceed = true;
                    isMD5FileUploadSucceed = true;
                }
                ProgressVisibility = Visibility.Hidden;
                // The completed handler sees only the firmware result; a failed checksum upload
                // shows up only in the logs.
                e.Result = isFileUploadSucceed;
                // Checksum logging depends on the local ".md5" file existing, matching the
                // condition under which it was uploaded.
                if (File.Exists(FilePath + ".md5"))
                {
                    if (isMD5FileUploadSucceed)
                    {
                        _logger.Log(string.Format("Uploaded the firmware file to FTP server.FileServerURL:{0} FTPUserName:{1} FTPPassword:{2} FilePath:{3} ", FileServerUrl + ".md5"
                        , FTPUSERNAME,
                        "********",
                        FilePath + ".md5"), Category.Info, Priority.None);
                        _loogingService.LogAction("Uploaded the firmware file on device:" + FileServerUrl + ".md5");
                    }
                    else
                    {
                        _logger.Log(string.Format("ERROR Uploading the firmware file to FTP server.FileServerURL:{0} FTPUserName:{1} FTPPassword:{2} FilePath:{3} ", FileServerUrl + ".md5"
                        , FTPUSERNAME,
                        "********",
                        FilePath + ".md5"), Category.Info, Priority.None);
                        _loogingService.LogAction("ERROR Uploading the firmware file on device:" + FileServerUrl + ".md5");
                    }
                }
                // The same success or error messages go to both the Prism logger and the logging
                // service, with the password always masked.
                if (isFileUploadSucceed)
                {
                    _logger.Log(string.Format("Uploaded the firmware file to FTP server.FileServerURL:{0} FTPUserName:{1} FTPPassword:{2} FilePath:{3} ", FileServerUrl
                        , FTPUSERNAME,
                        "********",
                        FilePath), Category.Info, Priority.None);
                    _loogingService.LogAction("Uploaded the firmware file on device:" + FileServerUrl);
                }
                else
                {
                    _logger.Log(string.Format("ERROR Uploading the firmware file to FTP server.FileServerURL:{0} FTPUserName:{1} FTPPassword:{2} FilePath:{3} ", FileServerUrl
                        , FTPUSERNAME,
                        "********",
                        FilePath), Category.Info, Priority.None);
                    _loogingService.LogAction("ERROR Uploading the firmware file on device:" + FileServerUrl);
                }
            }
            catch (Exception ex)
            {
                // Unlike the first catch, this one neither abandons the device nor returns early.
                // It only logs and reports false to the completed handler.
                ProgressVisibility = Visibility.Hidden;
                RWExceptionHandler.HandleException(ex);
                string errMsg = string.Format(Resources.errMsgFileUploadFailed, DeviceIpToUpgrade[0]);
                string logMsg = string.Format("Could not upload file to device." +
                    "\\nError:{0} \\nIPAddress:{1} \\nFileServerURL:{2} \\nFTPUserName:{3} \\nFilePath:{4} \\nStalkTrace:{5} FTPPassword:{6} ",
                    ex.Message,
                    DeviceIpToUpgrade[0],
                    FileServerUrl,
                    FTPUSERNAME,
                    FilePath,
                    ex.StackTrace,
                    "********");

                _logger.Log(logMsg, Category.Exception, Priority.High);
                _loogingService.LogAction(Resources.errMsgUploadFileFailed);
                _loogingService.LogError("Could not upload file to device: " + DeviceIpToUpgrade[0] + Helper.GetName(DeviceIpToUpgrade[0], SelectedDevices.FirstOrDefault(p => (p.IP.Equals(DeviceIpToUpgrade[0]))).Name.ToString()));
                isFileUploadSucceed = false;
                e.Result = isFileUploadSucceed;
            }
        }
    }
}

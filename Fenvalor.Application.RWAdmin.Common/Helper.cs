using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Diagnostics;
using System.Xml.Serialization;
using Renci.SshNet;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.Prism.Events;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using System.Globalization;

namespace Fenvalor.Application.RWAdmin.Common
{
    /// <summary>
    /// This class defines all of the common helper functions.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// This function deserializes a xml file loaded as string to specific type object
        /// </summary>
        /// <typeparam name="T">Type of object to de-serialize</typeparam>
        /// <param name="pXml">Xml as a string that needds deserialization</param>
        /// <returns>Deserialized object</returns>
        public static T DeserializeObject<T>(string pXml)
        {
            // pXml is opened as a file path, not parsed as XML. Any failure, such as a missing
            // file or bad XML, yields default(T): null for reference types.
            XmlSerializer serializer = null;
            FileStream fileStream = null;
            try
            {
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                fileStream = new FileStream(pXml, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                return (T)serializer.Deserialize(fileStream);
            }
            catch (Exception)
            {
                return default(T);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
        }

        /// <summary>
        /// This function deserializes a xml loaded as string to specific type object
        /// </summary>
        /// <typeparam name="T">Type of object to de-serialize</typeparam>
        /// <param name="pXml">Xml as a string that needds deserialization</param>
        /// <returns>Deserialized object</returns>
        public static T DeserializeXml<T>(string pXml)
        {
            //Encode it as UTF8
            byte[] array = Encoding.UTF8.GetBytes(pXml);
            //New memory stream ...
            MemoryStream strm = new MemoryStream(array);
            // Unlike DeserializeObject, exceptions from malformed XML reach the caller.
            XmlSerializer x = new XmlSerializer(typeof(T));
            //Deserialize ...
            object o = x.Deserialize(strm);
            //Close ...
            strm.Close();
            return (T)o;
        }

        /// <summary>
        /// This function serializes a object to specific file path
        /// </summary>
        /// <typeparam name="T">Type of object to serialize</typeparam>
        /// <param name="pObject">Object that needs to be serialized</param>
        /// <param name="pFilePath">File path where serialized data will be written</param>
        public static void SerializeObjectToXML<T>(T pObject, string pFilePath)
        {
            XmlSerializer xmlSer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            // StreamWriter overwrites an existing file.
            using (StreamWriter writer = new StreamWriter(pFilePath))
            {
                xmlSer.Serialize(writer, pObject);
            }
        }
        
        /// <summary>
        /// This function converst RW Unit Version to number so can be compared for naigation
        /// </summary>
        /// <param name="pVersion">Verion string that needs to be converted</param>
        /// <returns>Converted version</returns>
        public static ulong VersionAsNumber(string pVersion)
        {            
            ulong ulVersion = 0;

            try
            {
                string[] array = pVersion.Split('.');

                // Five or more parts give 0.
                if ((array.Count() <= 0) || (array.Count() >= 5))
                    return 0;

                for (int i = 0; i < 4; i++)
                {
                    // A part above FFFF spills into the next higher slot.
                    ulVersion *= 0x10000;
                    if (i < array.Count())
                        ulVersion += ulong.Parse(array[i], NumberStyles.HexNumber);
                }                
            }
            catch (Exception ex)
            {
                // Null input or a part that is not hex ends up here. The value built so far is
                // returned. For example, "1.x" returns 0x10000, and "" returns 0.
                string msg = ex.Message;
            }
            return ulVersion;
        }

        /// <summary>
        /// This function converts a number read from a unit to Int64
        /// </summary>
        /// <param name="pValue">Number text</param>
        /// <returns>The number, or 0 when the text is not a number (as VersionAsNumber does)</returns>
        public static long ConvertToInt64(string pValue)
        {
            long lValue = 0;
            // TryParse leaves 0 on failure. Group separators are not accepted, so "12,345" gives
            // 0.
            long.TryParse(pValue, out lValue);
            return lValue;
        }

        /// <summary>
        /// This function compares two RWUnit version strinsgs
        /// </summary>
        /// <param name="pV1">Version 1</param>
        /// <param name="pV2">Version 2</param>
        /// <returns>1 - V1 is greater, -1 - V2 is greater, 0 - they are equal</returns>
        public static int CompareVersions(string pV1, string pV2)
        {
            // Both strings go through VersionAsNumber, so any two unreadable versions compare as
            // equal (both 0).
            ulong v1 = VersionAsNumber(pV1);
            ulong v2 = VersionAsNumber(pV2);

            if (v1 > v2)
                return 1;
            else if (v1 < v2)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// This function invokes putty to ssh on a unit
        /// </summary>
        /// <param name="pPuttyPath">Path of ssh client executeable i.e putty.exe</param>
        /// <param name="pIpaddr">Ip address of unit</param>
        /// <param name="pPwd">Password of unit</param>
        public static void StartPutySession(string pPuttyPath, string pIpaddr, string pPwd)
        {
            Process process = new Process();
            process.StartInfo.FileName = pPuttyPath;
            string strArgument = pIpaddr;
            strArgument += " -l ";
            strArgument += ConfigurationSettings.GetAppSetingValue("PuttyUser");
            // A blank or whitespace-only password adds no -pw option. A null password throws here.
            if (pPwd.Trim().Length > 0)
            {
                strArgument += " -pw \"";
                // This applies Windows command-line quoting. Backslashes before a quote are
                // doubled and the quote is escaped, so ab"c becomes ab\"c. Trailing backslashes
                // are doubled, so x\ becomes x\\ and does not escape the closing quote.
                strArgument += Regex.Replace(Regex.Replace(pPwd, @"(\\*)""", @"$1$1\"""), @"(\\+)$", @"$1$1");
                strArgument += "\"";
            }
            process.StartInfo.Arguments = strArgument;
            process.Start();
        }

        /// <summary>
        /// This function opens browser to a unit ip
        /// </summary>
        /// <param name="pIpaddr">IP address of the unit that needs to be opened in browser</param>
        public static void StartBrowser(string pIpaddr)
        {
            string strArgument = pIpaddr;
            Process process = new Process
            {
                StartInfo = { FileName = strArgument }
            };
            process.Start();
        }

        /// <summary>
        /// This function downloads a file from remove unit
        /// </summary>
        /// <param name="pUrl">Url of the file</param>
        /// <param name="pUserName">User name for unit (root)</param>
        /// <param name="pPassword">Password for unit</param>
        /// <param name="pFiller">FIle filter i.e. *.swi</param>
        /// <param name="pFileName">File Name</param>
        /// <param name="pTitle">Title to be used in Save As Dialog Box</param>
        /// <param name="pRequireAuthentication">Indicated whether authentication is required to access a file URL.</param>
        /// <returns>True - If successfully downloaded, Flase, if user cancels "SAVE AS" dialog box.</returns>
        public static bool DownloadFileFromServer(string pUrl, string pUserName, string pPassword, string pFiller, string pFileName, string pTitle, bool pRequireAuthentication, bool bDialog = true)
        {
            Stream fStream;
            // This test is case-sensitive, so only upper-case "HTTP…" URLs, HTTPS included, take
            // this branch. Lower-case ones go to FTP.
            if(pUrl.StartsWith("HTTP"))
            {
                try
                {                    
                    // The HTTP branch always sends credentials, never shows the dialog and always
                    // writes to pFileName.
                    WebClient clientHttp = new WebClient();
                    clientHttp.Credentials = new NetworkCredential(pUserName, pPassword);
                    fStream = clientHttp.OpenRead(pUrl);
                    using (FileStream fileStream = File.Create(pFileName))
                    {
                        fStream.CopyTo(fileStream);
                    }

                    if (fStream != null)
                    {
                        fStream.Close();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                try
                {
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(pUrl);

                    request.Method = WebRequestMethods.Ftp.DownloadFile;
                    // The FTP request gives up after 10 seconds.
                    request.Timeout = 10000;
                    if (pRequireAuthentication)
                    {
                        request.Credentials = new NetworkCredential(pUserName, pPassword);
                    }

                    FtpWebResponse ftpWebResponse = (FtpWebResponse)request.GetResponse();

                    using (Stream ftpStream = ftpWebResponse.GetResponseStream())
                    {
                        string fileName = pFileName;

                        if (bDialog == true)
                        {
                            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                            saveFileDialog.Filter = pFiller;
                            saveFileDialog.FileName = pFileName;
                            saveFileDialog.Title = pTitle;

                            if (saveFileDialog.ShowDialog() == true)
                            {
                                fileName = saveFileDialog.FileName;
                            }
                            else
                            {
                                // When the dialog is cancelled, the response is closed and false
                                // is returned. Nothing is written.
                                ftpWebResponse.Close();
                                return false;
                            }
                        }

                        using (FileStream fileStream = File.Create(fileName))
                        {
                            ftpStream.CopyTo(fileStream);
                        }

                        ftpWebResponse.Close();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        public static bool DownloadFileFromServerWithProgressWithHTTP(string pUrl, string pUserName, string pPassword, string pFileName, bool pRequireAuthentication, long pFileSize, IEventAggregator eventAggregator = null)
        {
            try
            {
                WebClient clientHttp = new WebClient();
                if (pRequireAuthentication)
                {
                    clientHttp.Credentials = new NetworkCredential(pUserName, pPassword);
                }
                Stream stream = clientHttp.OpenRead(pUrl);
                string fileName = pFileName;
                using (FileStream fileStream = File.Create(fileName))
                {
                    Byte[] buffer = new Byte[8192];
                    // The first block is read before the loop. The final read returns 0, writes
                    // nothing and ends the loop.
                    int bytesRead = stream.Read(buffer, 0, 8192);
                    long totalBytesRead = bytesRead;
                    int iPercentageProgress = 0;
                    int iPercentageProgressLast = 0;
                    do
                    {
                        fileStream.Write(buffer, 0, bytesRead);
                        bytesRead = stream.Read(buffer, 0, 8192);
                        totalBytesRead += bytesRead;
                        // pFileSize must be above zero, or this throws. For example, 4096 bytes of
                        // an 8192-byte file gives 50. An understated size can push this above 100.
                        // An event is published only when the percentage changes, so there are at
                        // most about 101 events.
                        iPercentageProgress = (int)((totalBytesRead * 100) / pFileSize);
                        if (iPercentageProgress != iPercentageProgressLast)
                        {
                            if (!(eventAggregator == null))
                            {
                                eventAggregator.GetEvent<Fenvalor.Application.RWAdmin.Common.Events.UpdateProgress>().Publish(iPercentageProgress);
                            }
                            iPercentageProgressLast = iPercentageProgress;
                        }
                    }
                    while (bytesRead != 0);
                }
                if (clientHttp != null)
                {
                    clientHttp.Dispose();
                }
                if (stream != null)
                {
                    stream.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static bool DownloadFileFromServerWithProgressWithFTP(string pUrl, string pUserName, string pPassword, string pFileName, bool pRequireAuthentication, long pFileSize, IEventAggregator eventAggregator = null)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(pUrl);

                request.Method = WebRequestMethods.Ftp.DownloadFile;

                if (pRequireAuthentication)
                {
                    request.Credentials = new NetworkCredential(pUserName, pPassword);
                }

                FtpWebResponse ftpWebResponse = (FtpWebResponse)request.GetResponse();

                Stream ftpStream = ftpWebResponse.GetResponseStream();

                string fileName = pFileName;

                using (FileStream fileStream = File.Create(fileName))
                {
                    byte[] buffer = new byte[8192];
                    int bytesRead = ftpStream.Read(buffer, 0, 8192);
                    long totalBytesRead = bytesRead;
                    int iPercentageProgress = 0;
                    int iPercentageProgressLast = 0;
                    do
                    {
                        fileStream.Write(buffer, 0, bytesRead);
                        bytesRead = ftpStream.Read(buffer, 0, 8192);
                        totalBytesRead += bytesRead;

                        // The same rules apply as in the HTTP variant: pFileSize must be positive,
                        // and an event is published only when the value changes.
                        iPercentageProgress = (int)((totalBytesRead * 100) / pFileSize);

                        if (iPercentageProgress != iPercentageProgressLast)
                        {
                            if (eventAggregator != null)
                            {
                                eventAggregator.GetEvent<Fenvalor.Application.RWAdmin.Common.Events.UpdateProgress>().Publish(iPercentageProgress);
                                
                            }

                            iPercentageProgressLast = iPercentageProgress;
                        }
                    }
                    while (bytesRead != 0);
                }

                if (ftpStream != null)
                {
                    ftpStream.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This function downloads remote file in memory stream, code shoudl use Usign statement for desdpsnsg this strera meory ...
        /// </summary>
        /// <param name="pUrl">Url of the file</param>
        /// <param name="pUserName">User name for unit (root)</param>
        /// <param name="pPassword">Password for unit</param>
        /// <param name="pRequireAuthentication">Indicated whether authentication is required to access a file URL.</param>
        /// <returns></returns>
        public static Stream DownloadFileStreamFromServer(string pUrl, string pUserName, string pPassword, bool pRequireAuthentication)
        {
            try
            {
                if (pUrl.StartsWith("HTTP"))
                {
                    WebClient clientHttp = new WebClient();
                    clientHttp.Credentials = new NetworkCredential(pUserName, pPassword);
                    // The caller owns this stream and must dispose it. Credentials are sent
                    // whatever pRequireAuthentication says.
                    return clientHttp.OpenRead(pUrl);
                }
                else
                {
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(pUrl);
                    request.Method = WebRequestMethods.Ftp.DownloadFile;
                    if (pRequireAuthentication)
                    {
                        request.Credentials = new NetworkCredential(pUserName, pPassword);
                    }

                    FtpWebResponse ftpWebResponse = (FtpWebResponse)request.GetResponse();

                    // The FTP response stays open until the caller closes this stream.
                    return ftpWebResponse.GetResponseStream();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This function uploads a file to the unit
        /// </summary>
        /// <param name="pUrl">Url of the FTP server</param>
        /// <param name="pUserName">Username for FTP server</param>
        /// <param name="pPassword">Password for FTP server</param>
        /// <param name="pFilePath">File that needs to be uploaded</param>
        /// <param name="pRequireAuthentication">Indicated whether authentication is required to access a file URL.</param>
        /// <returns>true / flase  - Not used</returns>
        public static bool UploadFileToServer(string pUrl, string pUserName, string pPassword, string pFilePath, bool pRequireAuthentication, IEventAggregator eventAggregator = null)
        {            
            try
            {
                var request = (FtpWebRequest)WebRequest.Create(pUrl);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                // KeepAlive false closes the control connection after this transfer. UseBinary
                // sends the bytes without line-ending translation.
                request.KeepAlive = false;
                request.UseBinary = true;
                if (pRequireAuthentication)
                {
                    request.Credentials = new NetworkCredential(pUserName, pPassword);
                }

                Stream requestStream = request.GetRequestStream();

                FileStream fileStream = File.OpenRead(pFilePath);

                long totalBytesRead = 0;

                int iPercentageProgress = 0;
                int iPercentageProgressLast = 0;

                FileInfo fileInfo = new FileInfo(pFilePath);

                long totalFileSize = fileInfo.Length;

                int chunkSize = 1024;

                byte[] buffer = new byte[chunkSize];

                int bytesRead = 0;

                do
                {
                    bytesRead = fileStream.Read(buffer, 0, chunkSize);

                    requestStream.Write(buffer, 0, bytesRead);

                    totalBytesRead += bytesRead;

                    // Progress Bar UI update code
                    iPercentageProgress = (int)((totalBytesRead * 100) / totalFileSize);

                    if (iPercentageProgress != iPercentageProgressLast)
                    {
                        if (eventAggregator != null)
                        {
                            eventAggregator.GetEvent<Fenvalor.Application.RWAdmin.Common.Events.UpdateProgress>().Publish(iPercentageProgress);
                        }

                        iPercentageProgressLast = iPercentageProgress;
                    }
                }
                while (bytesRead != 0);

                fileStream.Close();
                requestStream.Close();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }            
        }

        /// <summary>
        /// this function dowonload file from SSH and converts as stream memory
        /// This will be used to download file stream from unit site.
        /// </summary>
        /// <param name="pUrl">Url of the file</param>
        /// <param name="pUserName">User name for unit (root)</param>
        /// <param name="pPassword">Password for unit</param>
        /// <param name="pRequireAuthentication">Indicated whether authentication is required to access a file URL.</param>
        /// <returns></returns>
        public static Stream DownloadFileStreamFromServerUsingSFTP(string pUrl, string pUserName, string pPassword, bool pRequireAuthentication)
        {            
            try
            {
                SftpClient sftpClient;
                Stream stream = null;
                Uri uri = new Uri(pUrl);
                if (!pRequireAuthentication)
                {
                    // Only when authentication is not required are the user name and password
                    // taken from the URL, and they replace the arguments.
                    ExtractUserNamePassword(uri.UserInfo, ref pUserName, ref pPassword);
                }

                // Port is -1 when the URL names no port and its scheme has no known default. The
                // client then uses its own default SSH port.
                if (uri.Port != -1)
                {
                    sftpClient = new SftpClient(uri.Host, uri.Port, pUserName, pPassword);
                }
                else
                {
                    sftpClient = new SftpClient(uri.Host, pUserName, pPassword);
                }
                sftpClient.Connect();

                stream = new MemoryStream();

                // The leading slash is removed so the path is taken relative to the login
                // directory. The whole file is buffered in memory.
                System.IAsyncResult result = sftpClient.BeginDownloadFile(uri.AbsolutePath.Remove(0,1), stream);
                while (!result.IsCompleted)
                {
                    Thread.Sleep(100);
                }
                // The position is rewound so callers read from the start. The caller owns the
                // returned stream and must dispose it.
                stream.Position = 0;
                sftpClient.EndDownloadFile(result);

                sftpClient.Disconnect();
                return stream;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This function uploads a file to the unit
        /// </summary>
        /// <param name="pUrl">Url of the FTP server</param>
        /// <param name="pUserName">Username for FTP server</param>
        /// <param name="pPassword">Password for FTP server</param>
        /// <param name="pFilePath">File that needs to be uploaded</param>
        /// <param name="pRequireAuthentication">Indicated whether authentication is required to access a file URL.</param>
        /// <returns>true / flase  - Not used</returns>
        public static bool UploadFileToServerUsingSFTP(string pUrl, string pUserName, string pPassword, string pFilePath, bool pRequireAuthentication, IEventAggregator eventAggregator = null)
        {
            // Only upper-case "HTTPS" URLs go through WebClient.UploadFile. Credentials are then
            // always sent, and pRequireAuthentication is ignored.
            if (pUrl.StartsWith("HTTPS"))
            {
                try
                {
                    WebClient clientHttp = new WebClient();
                    clientHttp.Credentials = new NetworkCredential(pUserName, pPassword);

                    clientHttp.UploadFile(pUrl, pFilePath);

                    return true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                try
                {
                    SftpClient sftpClient;

                    Uri uri = new Uri(pUrl);

                    if (!pRequireAuthentication)
                    {
                        ExtractUserNamePassword(uri.UserInfo, ref pUserName, ref pPassword);
                    }

                    if (uri.Port != -1)
                    {
                        sftpClient = new SftpClient(uri.Host, uri.Port, pUserName, pPassword);
                    }
                    else
                    {
                        sftpClient = new SftpClient(uri.Host, pUserName, pPassword);
                    }
                    sftpClient.Connect();

                    FileStream fileStream = File.OpenRead(pFilePath);

                    // The leading slash is removed so the remote path is relative to the login
                    // directory. The loop polls every 100 ms until the upload completes.
                    System.IAsyncResult result = sftpClient.BeginUploadFile(fileStream, uri.AbsolutePath.Remove(0, 1));
                    while (!result.IsCompleted)
                    {
                        Thread.Sleep(100);
                    }
                    sftpClient.EndUploadFile(result);

                    sftpClient.Disconnect();

                    fileStream.Close();

                    return true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// This function uploads a file to the unit with Progress bar Thingie
        /// </summary>
        /// <param name="pUrl">Url of the FTP server</param>
        /// <param name="pUserName">Username for FTP server</param>
        /// <param name="pPassword">Password for FTP server</param>
        /// <param name="pFilePath">File that needs to be uploaded</param>
        /// <param name="pRequireAuthentication">Indicated whether authentication is required to access a file URL.</param>
        /// <returns>true / flase  - Not used</returns>
        public static bool UploadFileToServerUsingSFTPWithProgress(string pUrl, string pUserName, string pPassword, string pFilePath, bool pRequireAuthentication, IEventAggregator eventAggregator = null)
        {
            try
            {
                SftpClient sftpClient;

                Uri uri = new Uri(pUrl);

                if (!pRequireAuthentication)
                {
                    ExtractUserNamePassword(uri.UserInfo, ref pUserName, ref pPassword);
                }

                if (uri.Port != -1)
                {
                    sftpClient = new SftpClient(uri.Host, uri.Port, pUserName, pPassword);
                }
                else
                {
                    sftpClient = new SftpClient(uri.Host, pUserName, pPassword);
                }
                sftpClient.Connect();

                FileStream fileStream = File.OpenRead(pFilePath);

                // The upload starts before the progress polling. Polls run once a second until it
                // completes.
                System.IAsyncResult result = sftpClient.BeginUploadFile(fileStream, uri.AbsolutePath.Remove(0, 1));

                int iPercentageProgress = 0;
                int iPercentageProgressLast = 0;

                FileInfo fileInfo = new FileInfo(pFilePath);

                long totalFileSize = fileInfo.Length;

                string host = "";
                string file = "";

               // If the URL has no usable path, host and file stay empty, and every poll below
               // fails quietly.
               try {
                host = uri.Host;
                file = uri.AbsolutePath.Remove(0, 1);
               }catch{}

                    while (!result.IsCompleted)
                    {
                        Thread.Sleep(1000);
                            
                        try
                        {
                            // This opens a fresh SSH connection on every poll, always to port 22
                            // as root, whatever port the URL gives. It reuses pPassword, which may
                            // have been replaced from the URL user info above.
                            SshClient sshclient = new SshClient(host, 22, "root", pPassword);
                            sshclient.Connect();
                            // The remote path is wrapped in single quotes, and each embedded quote
                            // becomes '\'' so the shell reads it literally. For example, it's
                            // becomes 'it'\''s'. stat prints the size uploaded so far, followed by
                            // a newline. long.Parse accepts that newline as trailing white space.
                            SshCommand command = sshclient.RunCommand("stat -c %s '" + file.Replace("'", "'\\''") + "'");
                            sshclient.Disconnect();
                            sshclient.Dispose();
                            string Result = command.Result;
                            long totalBytesRead = long.Parse(Result);

                            // Progress Bar UI update code
                            iPercentageProgress = (int)((totalBytesRead * 100) / totalFileSize);

                            if (iPercentageProgress != iPercentageProgressLast)
                            {
                                if (eventAggregator != null)
                                {
                                    eventAggregator.GetEvent<Fenvalor.Application.RWAdmin.Common.Events.UpdateProgress>().Publish(iPercentageProgress);
                                }

                                iPercentageProgressLast = iPercentageProgress;
                            }
                        }
                        catch { }
                    }
                    sftpClient.EndUploadFile(result);

                sftpClient.Disconnect();

                fileStream.Close();

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Thois function send mail
        /// </summary>
        /// <param name="pSubject">Subject of the mail</param>
        /// <param name="pBody">Body of the mail</param>
        /// <returns></returns>
        public static bool SendMail(string pSubject, string pBody)
        {
            try
            {
                MailMessage mail = new MailMessage();

                mail.To.Add(ConfigurationSettings.GetAppSetingValue("MailAddress"));

                mail.Subject = pSubject;

                // The same configured address is both the sender and the recipient.
                mail.From = new MailAddress(ConfigurationSettings.GetAppSetingValue("MailAddress"));

                mail.Body = pBody;

                SmtpClient smtpClient = new SmtpClient(ConfigurationSettings.GetAppSetingValue("SMTPServer"));

                // Credentials are set only when both user and password are non-blank. Otherwise
                // the client's defaults apply.
                if ((ConfigurationSettings.GetAppSetingValue("SMTPUser").ToString().Trim().Length > 0) && (ConfigurationSettings.GetAppSetingValue("SMTPPwd").ToString().Trim().Length > 0))
                {
                    smtpClient.Credentials = new NetworkCredential(ConfigurationSettings.GetAppSetingValue("SMTPUser"), ConfigurationSettings.GetAppSetingValue("SMTPPwd"));
                }

                // make a seet time out of 20 sec such that application does not wait for 1 min.
                smtpClient.Timeout = 20000;

                smtpClient.Send(mail);

                return true;
            }
            catch (Exception ex)
            {
                // All failures are handled here and reported as false.
                RWExceptionHandler.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// This function sends tets mail
        /// </summary>
        /// <param name="pSubject">subject of the email</param>
        /// <param name="pBody">body of the email</param>
        /// <param name="pSMTPServer">SMTP Server</param>
        /// <param name="pEmail">Email</param>
        /// <param name="pSMTPUSer">SMTP User (optional)</param>
        /// <param name="pSMTPPwd">SMTP Password (optional)</param>
        /// <returns></returns>
        public static bool SendTestMail(string pSubject, string pBody, string pSMTPServer, string pEmail, string pSMTPUSer, string pSMTPPwd)
        {
            try
            {
                MailMessage mail = new MailMessage();

                mail.To.Add(pEmail);

                mail.Subject = pSubject;

                mail.From = new MailAddress(pEmail);

                mail.Body = pBody;

                SmtpClient smtpClient = new SmtpClient(pSMTPServer);

                // A null user or password throws, and the exception is handled below as false.
                if ((pSMTPUSer.ToString().Trim().Length > 0) && (pSMTPPwd.ToString().Trim().Length > 0))
                {
                    smtpClient.Credentials = new NetworkCredential(pSMTPUSer, pSMTPPwd);
                }

                // make a seet time out of 20 sec such that application does not wait for 1 min.
                smtpClient.Timeout = 20000;

                smtpClient.Send(mail);

                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// This function gets the time zone for local pc
        /// </summary>
        /// <returns></returns>
        public static TimeZoneInfo GetLocalPCTimeZone()
        {
            try
            {
                TimeZoneInfo localTimeZone;
                System.TimeZone localZone = System.TimeZone.CurrentTimeZone;
                // This looks for a zone whose Id equals the current standard name. If none
                // matches, it falls back to TimeZoneInfo.Local. The method returns null only after
                // an exception has been handled.
                localTimeZone = TimeZoneInfo.GetSystemTimeZones().Where(t => (t.Id == localZone.StandardName.ToString())).FirstOrDefault() ?? TimeZoneInfo.Local;
                return localTimeZone;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                return null;
            }
        }

        /// <summary>
        /// This function runs a cmd command
        /// </summary>
        /// <param name="Command">Ex - (yLogTail.exe -l LogFile.log) </param>
        /// <returns></returns>
        public static string ExecuteCmdCommand(string Command)
        {
            int EC = 0;
            Process proc = new Process();
            string Result = string.Empty;

            // The text is interpreted by cmd.exe, so its operators and quoting apply.
            ProcessStartInfo ps = new ProcessStartInfo("cmd.exe", "/C " + Command);
            ps.CreateNoWindow = true;
            ps.UseShellExecute = false;
            ps.RedirectStandardOutput = true;
            proc.StartInfo = ps;
            proc = Process.Start(ps);

            // Output is read to the end before waiting. If the wait came first, a process that
            // fills the pipe buffer would never exit. ExitCode throws if the process has not
            // exited within 10 seconds.
            StreamReader StOutput = proc.StandardOutput;
            Result = StOutput.ReadToEnd();
            proc.WaitForExit(10000);
            EC = proc.ExitCode;

            proc.Close();
            return Result;
        }

        /// <summary>
        /// This extention function gets the unit protocol from device string
        /// </summary>
        /// <param name="pProtocol">Device Protocol "HTTP"/"HTTPS"</param>
        /// <returns>UnitProtocol enumeration</returns>
        public static UnitProtocol GetDeviceProtocol(this string pProtocol)
        {
            // Blank means HTTP. Only "http" in any case also means HTTP. Everything else,
            // including padded or unknown text, becomes HTTPS.
            if (string.IsNullOrWhiteSpace(pProtocol))
            {
                return UnitProtocol.HTTP;
            }
            else if (pProtocol.Equals("http", StringComparison.InvariantCultureIgnoreCase))
            {
                return UnitProtocol.HTTP;
            }
            else
            {
                return UnitProtocol.HTTPS;
            }
        }

        /// <summary>
        /// This extention function gets the unit type from device string
        /// </summary>
        /// <param name="pType">Device Type "RW20"/"RW10"</param>
        /// <returns>UnitType enumeration</returns>
        public static UnitType GetDeviceType(this string pType)
        {
            // The value is trimmed here, unlike the protocol. Blank means RW20, and any value
            // other than RW20 becomes RW10.
            if (string.IsNullOrWhiteSpace(pType))
            {
                return UnitType.RW20;
            }
            else if (pType.Trim().Equals("RW20", StringComparison.InvariantCultureIgnoreCase))
            {
                return UnitType.RW20;
            }
            else
            {
                return UnitType.RW10;
            }
        }

        /// <summary>
        /// This function anilmates cursor
        /// </summary>
        /// <param name="cursor">Busy/ None</param>
        public static void CursorAnimation(CusorState cursor)
        {
            // OverrideCursor applies to the whole application until it is reset to null, and must
            // be set on the UI thread.
            if (cursor == CusorState.Busy)
                Mouse.OverrideCursor = Cursors.Wait;
            else
                Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// This function gets the unit display name. Addes IP address in () after name
        /// </summary>
        /// <param name="pIp">IP address</param>
        /// <param name="pName">RW Unit name</param>
        /// <returns>String with Name and ip address</returns>
        public static string GetName(string pIp, string pName)
        {
            try
            {
                string Result = (pName.Trim().ToString() == pIp.Trim().ToString() ? string.Empty : " (" + pName + ")");
                return Result;
            }
            catch (Exception Ex)
            {
                RWExceptionHandler.HandleException(Ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// This function encrypts given string AES Encription Algorithm i.e. RawPw  
        /// </summary>
        /// <param name="pData"></param>
        /// <returns></returns>
        public static string AesEncryptData(string Message)
        {
            //Create CSP object and AES key from key phrase encoded in UTF8.
            UTF8Encoding encoding = new UTF8Encoding();
            AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
            MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
            // An AES key must be 16, 24 or 32 bytes, or setting Key throws. Encrypt and decrypt
            // must use the same phrase, mode and padding, or stored values cannot be read back.
            byte[] hashedKey = encoding.GetBytes("PLACEHOLDER_KEY_");

            //Generate AES (not AesManaged) CSP using key with electronic codebook for speed and PKCS7 padding (default).
            aes.Key = hashedKey;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;

            byte[] msBytes = encoding.GetBytes(Message);
            byte[] encryptedBytes;       
            try
            {            
                //Apply the crypto to the data.
                ICryptoTransform encTransform = aes.CreateEncryptor();
                encryptedBytes = encTransform.TransformFinalBlock(msBytes, 0, msBytes.Length);
                //Return the encrypted data as a base64-encoded string.
            }
            finally
            {
                aes.Clear();
                hasher.Clear();
            }
            return Convert.ToBase64String(encryptedBytes);
        }

        /// <summary>
        /// This function decripts given string AES Encription Algorithm i.e. RawPw  
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public static string AESDecryptData(string Message)
        {
            //Create CSP object and AES key from key phrase encoded in UTF8.
            UTF8Encoding encoding = new UTF8Encoding();
            AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
            MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
            // The key, mode and padding must match AesEncryptData exactly.
            byte[] hashedKey = encoding.GetBytes("PLACEHOLDER_KEY_");

            //Generate AES (not AesManaged) CSP using key with electronic codebook for speed and PKCS7 padding (default).
            aes.Key = hashedKey;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;

            // Text that is not Base64 throws FormatException here. A wrong key or damaged data
            // throws CryptographicException during the transform.
            byte[] encryptedBytes = Convert.FromBase64String(Message);
            byte[] decryptedData;
            try
            {
                //Apply the crypto to the data.
                ICryptoTransform decTransform = aes.CreateDecryptor();
                decryptedData = decTransform.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
                //Return the decrypted data as string.
            }
            finally
            {
                aes.Clear();
                hasher.Clear();
            }
            return encoding.GetString(decryptedData);
        }

        /// <summary>
        /// This function encrypts given string Tripple Des Encription Algorithm i.e. RawPw  
        /// </summary>
        /// <param name="pData"></param>
        /// <returns></returns>
        public static string EncryptData(string Message)
        {            
            //Create CSP object and hasher to generate TripleDES key from arbitrary key phrase encoded in UTF8.
            UTF8Encoding encoding = new UTF8Encoding();
            MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
            // MD5 yields 16 bytes, which is a valid TripleDES key size. DecryptData must hash the
            // same phrase.
            byte[] hashedKey = hasher.ComputeHash(encoding.GetBytes("PLACEHOLDER_PASSPHRASE"));

            //Generate TripleDES CSP using hashed key with electronic codebook for speed and PKCS7 padding (default).
            TripleDESCryptoServiceProvider TDes = new TripleDESCryptoServiceProvider();
            TDes.Key = hashedKey;
            TDes.Mode = CipherMode.ECB;
            TDes.Padding = PaddingMode.PKCS7;

            byte[] msBytes = encoding.GetBytes(Message);
            byte[] encryptedBytes;
            try
            {
                //Apply the crypto to the data.
                ICryptoTransform encTransform = TDes.CreateEncryptor();            
                encryptedBytes = encTransform.TransformFinalBlock(msBytes, 0, msBytes.Length);
                //Return the encrypted data as a base64-encoded string.
            }
            finally
            {
                TDes.Clear();
                hasher.Clear();
            }
            return Convert.ToBase64String(encryptedBytes);
        }

        /// <summary>
        /// This function decripts given string TDes Encription Algorithm i.e. RawPw  
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public static string DecryptData(string Message)
        {
            //Create CSP object and hasher to generate TripleDES key from arbitrary key phrase encoded in UTF8.
            UTF8Encoding encoding = new UTF8Encoding();
            MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
            // The key must match EncryptData. Bad Base64 or a wrong key throws rather than
            // returning.
            byte[] hashedKey = hasher.ComputeHash(encoding.GetBytes("PLACEHOLDER_PASSPHRASE"));

            //Generate TripleDES CSP using hashed key with electronic codebook for speed and PKCS7 padding (default).
            TripleDESCryptoServiceProvider TDes = new TripleDESCryptoServiceProvider();
            TDes.Key = hashedKey;
            TDes.Mode = CipherMode.ECB;
            TDes.Padding = PaddingMode.PKCS7;

            byte[] encryptedBytes = Convert.FromBase64String(Message);
            byte[] decryptedData;
            try
            {
                //Apply the crypto to the data.
                ICryptoTransform decTransform = TDes.CreateDecryptor();
                decryptedData = decTransform.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
                //Return the decrypted data as string.
            }
            finally
            {
                TDes.Clear();
                hasher.Clear();
            }
            return encoding.GetString(decryptedData);
        }

        // This function will extract Username and password from Uri user info
        //Uri::UserInfo documentation at http://msdn.microsoft.com/en-us/library/kk131chs.aspx
        private static void ExtractUserNamePassword(string pUriUserInfo, ref string pUserName, ref string pPassword)
        {
            // If the URL has no user info, this yields a single empty part, and pUserName becomes
            // empty, overriding the argument. Only the text between the first and second colon
            // becomes the password. Escapes kept by Uri.UserInfo are not decoded.
            string[] UserInfo = pUriUserInfo.Split(':');
            if (UserInfo.Length == 1)  // Only  uUserName
            {
                pUserName = UserInfo[0];
            }
            else if (UserInfo.Length >= 2) // Username and Password
            {
                pUserName = UserInfo[0];
                pPassword = UserInfo[1];
            }
        }
    }
}

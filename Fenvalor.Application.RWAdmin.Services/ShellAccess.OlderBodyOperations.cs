// The operations the older front-panel bodies call (FrontPanelViewModel.OlderBodies: DoGetVersion_Units,
// DoCustomization, DoSNMP, DoWPA, DoSync, DoLogViaFTP, DoGenAuth), each done with what the RW unit has.
using System;
using System.IO;
using System.Xml;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
namespace Fenvalor.Application.RWAdmin.Services
{
    public partial class ShellAccess
    {
        #region Methods

        /// <summary>
        /// Firmware version of the unit (/etc/firmware.version) in Result and ConfigVersion. The
        /// unit keeps no configuration checksums, so LocalCRC and CentralCRC stay empty.
        /// </summary>
        public Response GetBVersion()
        {
            Response rspnse = GetDeviceVersion();
            if (rspnse.OperationStatus == Status.Success)
            {
                rspnse.ConfigVersion = rspnse.Result.Trim();
                rspnse.LocalCRC = string.Empty;
                rspnse.CentralCRC = string.Empty;
            }
            return rspnse;
        }

        /// <summary>
        /// Puts the front panel back to its own look: no front-panel or web-page logo, no custom
        /// colour, then refreshes the panel. Stops at the first setting that fails.
        /// </summary>
        public Response ClearCustomization()
        {
            string[,] lDefaults = { { "display_fplogo", "false" }, { "display_wplogo", "false" }, { "custom_color_mode", "no" } };
            for (int i = 0; i < lDefaults.GetLength(0); i++)
            {
                Response rspnse = UpdateProperty(lDefaults[i, 0], lDefaults[i, 1]);
                if (rspnse.OperationStatus != Status.Success)
                {
                    return rspnse;
                }
            }
            return RefreshFrontpanel();
        }

        /// <summary>
        /// Clears the unit's logs and old files with its own cleanup scripts.
        /// </summary>
        public Response ClearAppData()
        {
            return ExecuteSimple("/opt/sbin/cleanup/rotatelogfiles.sh && /opt/sbin/cleanup/cleanupfiles.sh", false);
        }

        /// <summary>
        /// Model and serial number of the unit as "model-serial"; empty when they cannot be read.
        /// </summary>
        public string GetModelAndSerial()
        {
            Response rspnse = ExecuteSimple("cat /etc/firmware.model /etc/serialnumber", false);
            if (rspnse.OperationStatus != Status.Success)
            {
                return string.Empty;
            }
            return string.Join("-", rspnse.Result.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Model of the unit as the property/value pair "model=RW20"; empty when it cannot be read.
        /// </summary>
        public string GetDeviceModelPV()
        {
            Response rspnse = GetDeviceType();
            if (rspnse.OperationStatus != Status.Success)
            {
                return string.Empty;
            }
            return "model=" + rspnse.Result;
        }

        /// <summary>
        /// The unit packs its configuration (pushconfig.sh, pushconfig.tar.gz in the file-transfer
        /// home) and it is copied to the local file pFileName.
        /// </summary>
        public Response GetConfigFromFTP(string pFileName, string pUser)
        {
            Response rspnse = PushConfiguration();
            if (rspnse.OperationStatus != Status.Success)
            {
                return rspnse;
            }
            return DownloadToFile(string.Format("ftp://{0}/pushconfig.tar.gz", this.Host), pFileName, pUser);
        }

        /// <summary>
        /// The unit bundles its logs (DownloadAllLogs) and the bundle is copied to the local file
        /// pFileName; ConfigVersion holds where it was saved.
        /// </summary>
        public Response GetLogsFromFTP(string pFileName, string pUser)
        {
            Response rspnse = DownloadAllLogs();
            if (rspnse.OperationStatus != Status.Success)
            {
                return rspnse;
            }
            rspnse = DownloadToFile(rspnse.Result, pFileName, pUser);
            rspnse.ConfigVersion = rspnse.Result;
            return rspnse;
        }

        /// <summary>
        /// Name of the calendar connector the unit syncs with (property Sync_Connector_Name), in
        /// ConfigVersion.
        /// </summary>
        public Response GetConnectorInformation()
        {
            return GetPropertyValue("Sync_Connector_Name");
        }

        /// <summary>
        /// Whether connector sync is enabled on the unit (property Sync_Enable), in ConfigVersion.
        /// </summary>
        public Response GetConnectorStatus()
        {
            return GetPropertyValue("Sync_Enable");
        }

        /// <summary>
        /// General (LDAP) authentication setting of the unit (property ldapauthenable), in
        /// ConfigVersion.
        /// </summary>
        public Response GetGenerateAuthentication()
        {
            return GetPropertyValue("ldapauthenable");
        }

        /// <summary>
        /// Runs pRequest on the unit and returns its output as &lt;Command&gt;&lt;value&gt;output&lt;/value&gt;&lt;/Command&gt;
        /// (empty value when the command printed nothing or failed).
        /// </summary>
        public XmlNode SendRequestAndParseResponse(string pRequest)
        {
            Response rspnse = ExecuteSimple(pRequest, false);
            XmlDocument lDocument = new XmlDocument();
            XmlElement lCommand = lDocument.CreateElement("Command");
            XmlElement lValue = lDocument.CreateElement("value");
            lValue.InnerText = (rspnse.Result ?? string.Empty).Trim();
            lCommand.AppendChild(lValue);
            lDocument.AppendChild(lCommand);
            return lDocument;
        }

        /// <summary>
        /// Reads one device property (Constants.SSHCommandStrings.getProperty); the value goes to
        /// ConfigVersion.
        /// </summary>
        private Response GetPropertyValue(string pProperty)
        {
            Response rspnse = ExecuteSimple(Constants.SSHCommandStrings.getProperty + pProperty + "=", false);
            if (rspnse.OperationStatus == Status.Success)
            {
                rspnse.ConfigVersion = rspnse.Result.Trim();
            }
            return rspnse;
        }

        /// <summary>
        /// Copies a file of the unit (ftp:// URL; sftp when the unit uses sftp) to the local file
        /// pFileName as user pUser with the unit's password; Result holds the full local path.
        /// </summary>
        private Response DownloadToFile(string pUrl, string pFileName, string pUser)
        {
            Response rspnse = new Response();
            try
            {
                Stream lStream;
                if (GetFileTransferProtocol().Result == "sftp")
                {
                    lStream = Helper.DownloadFileStreamFromServerUsingSFTP(pUrl.Replace("ftp://", "sftp://"), pUser, this.DeviceRootPassword, true);
                }
                else
                {
                    lStream = Helper.DownloadFileStreamFromServer(pUrl, pUser, this.DeviceRootPassword, true);
                }
                using (lStream)
                using (FileStream lFile = File.Create(pFileName))
                {
                    lStream.CopyTo(lFile);
                }
                rspnse.OperationStatus = Status.Success;
                rspnse.Result = Path.GetFullPath(pFileName);
                return rspnse;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                rspnse.OperationStatus = Status.Error;
                rspnse.ErrorMessage = ex.Message;
                rspnse.ErrorInfo = ex.Message;
                return rspnse;
            }
        }

        #endregion
    }
}

using System.IO;
using System.Net;
using System.Text;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;

namespace Fenvalor.Application.RWAdmin.Services
{
    /// <summary>
    /// Reads the three property documents a device serves over HTTP(S):
    /// <c>&lt;Properties&gt;&lt;Property name="..." value="..."/&gt;...&lt;/Properties&gt;</c>.
    /// Each call returns the document as text; a failed request throws to the caller.
    /// </summary>
    public static class DeviceProperties
    {
        #region Constants

        private const string DEVICE_CONFIGURATION_PAGE = "DeviceConfiguration.action";
        private const string DEVICE_PROPERTIES_PAGE = "DeviceProperties.action";
        private const string DEVICE_STATUS_PAGE = "DeviceStatus.action";

        #endregion

        #region Methods

        /// <summary>
        /// Configuration document of the unit (room name, time zone, NTP, passwords ...).
        /// </summary>
        public static string GetDeviceConfiguration(RWUnit pUnit)
        {
            return GetDocument(pUnit, DEVICE_CONFIGURATION_PAGE);
        }

        /// <summary>
        /// Properties document of the unit (firmware version and patches, MAC address, serial ...).
        /// </summary>
        public static string GetDeviceProperties(RWUnit pUnit)
        {
            return GetDocument(pUnit, DEVICE_PROPERTIES_PAGE);
        }

        /// <summary>
        /// Status document of the unit (uptime, caution and error codes ...).
        /// </summary>
        public static string GetDeviceStatus(RWUnit pUnit)
        {
            return GetDocument(pUnit, DEVICE_STATUS_PAGE);
        }

        /// <summary>
        /// GET {http|https}://{ip}/{page}, the scheme taken from the unit's protocol.
        /// </summary>
        private static string GetDocument(RWUnit pUnit, string pPage)
        {
            string lScheme = pUnit.Protocol == UnitProtocol.HTTPS ? "https" : "http";
            HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(lScheme + "://" + pUnit.IP + "/" + pPage);
            lRequest.Method = "GET";
            using (HttpWebResponse lResponse = (HttpWebResponse)lRequest.GetResponse())
            using (StreamReader lReader = new StreamReader(lResponse.GetResponseStream(), Encoding.UTF8))
            {
                return lReader.ReadToEnd();
            }
        }

        #endregion
    }
}

/*
 * Holds one device's row in an operation status list, with its IP, name, status text, message, a
 * status icon path and a text brush. Setters route changes through SetPropertyValue with name
 * constants, except ShowProcessingImage. The constructor writes the backing fields directly and
 * then picks the icon and brush by comparing the status text to four resource strings, ignoring
 * case. A status matching none of them keeps the warning icon and the black brush.
 */
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Microsoft.Practices.Prism.ViewModel;
using Fenvalor.Application.RWAdmin.Common;
using System;
using System.Windows.Media;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Model
{
    /// <summary>
    /// This model used for device operation logs
    /// </summary>
    public class OperationStatusModel : BaseViewModel
    {
        #region Constants
        /// <summary>
        /// Each constant equals the name of the property whose setter passes it to
        /// SetPropertyValue, so renaming a property means changing its constant as well.
        /// </summary>
        private const string DEVICEIP = "DeviceIP";
        private const string DEVICENAME = "DeviceName";
        private const string UPGRADESTATUS = "UpgradeStatus";
        private const string MESSAGE = "Message";
        private const string IMAGESOURCE = "ImageSource";
        private const string STATUSCOLOR = "StatusColor";

        #endregion

        /// <summary>
        /// This is logger instance, used to log any information like errors
        /// </summary>
        private EnterpriseLibLoggerAdapter _logger;

        #region Member Variable
        private string _DeviceIP = string.Empty;
        private string _DeviceName = string.Empty;
        /// <summary>
        /// This starting value is replaced by whatever status the constructor receives.
        /// </summary>
        private string _UpgradeStatus = Properties.Resources.DeviceStatusReadyToUpgrade;
        private string _Message = string.Empty;
        private bool _ShowProcessingImage;
        private string _ImageSource = string.Empty;
        /// <summary>
        /// Black stays the color for statuses that match none of the checks in the constructor.
        /// </summary>
        private Brush _StatusColor = System.Windows.Media.Brushes.Black;

        #endregion

        #region Properties

        /// <summary>
        /// Gets and Sets Device IP
        /// </summary>
        public string DeviceIP
        {
            get
            {
                return _DeviceIP;
            }
            set
            {
                SetPropertyValue(ref _DeviceIP, value, DEVICEIP);
            }
        }

        /// <summary>
        /// Gets and sets Device Name
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _DeviceName;
            }
            set
            {
                SetPropertyValue(ref _DeviceName, value, DEVICENAME);
            }
        }

        /// <summary>
        /// Gets and sets the upgrade status message
        /// </summary>
        public string UpgradeStatus
        {
            get
            {
                return _UpgradeStatus;
            }
            set
            {
                SetPropertyValue(ref _UpgradeStatus, value, UPGRADESTATUS);
            }
        }

        /// <summary>
        /// Gets and sets the Message details
        /// </summary>
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                SetPropertyValue(ref _Message, value, MESSAGE);
            }
        }

        /// <summary>
        /// Gets and sets ShowProcessingImage
        /// </summary>
        public bool ShowProcessingImage
        {
            get { return _ShowProcessingImage; }
            // Assigned directly rather than through SetPropertyValue, unlike the other properties.
            set { _ShowProcessingImage = value; }
        }

        /// <summary>
        /// Gets and sets ImageSource for Upgrade status
        /// </summary>
        public string ImageSource
        {
            get
            {
                return _ImageSource;
            }
            set
            {
                SetPropertyValue(ref _ImageSource, value, IMAGESOURCE);
            }
        }
        /// <summary>
        /// Gets and sets StatusColor for Upgrade status
        /// </summary>
        public Brush StatusColor
        {
            get
            {
                return _StatusColor;
            }
            set
            {
                SetPropertyValue(ref _StatusColor, value, STATUSCOLOR);
            }
        }
        #endregion

        /// <summary>
        /// This is default constructor
        /// </summary>
        /// <param name="pDeviceIP">Device IP</param>
        /// <param name="pDeviceName">Device Name</param>
        /// <param name="pUpgradeStatus">Upgrade Status</param>
        /// <param name="pMessage">Details</param>
        public OperationStatusModel(string pDeviceIP, string pDeviceName, string pUpgradeStatus, string pMessage)
        {
            try
            {
                // The logger is fetched before anything else that can throw, so the catch below
                // has it when, for example, a null status makes the first Equals call throw.
                _logger = EnterpriseLibLoggerAdapter.GetInstance();

                _DeviceIP = pDeviceIP;
                _DeviceName = pDeviceName;
                _UpgradeStatus = pUpgradeStatus;
                _Message = Convert.ToString(pMessage);
                // Warning.png is the fallback icon; the checks below replace it only for the four
                // known statuses.
                _ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/Warning.png";
                _ShowProcessingImage = false;

                // The checks run in order and the first match wins; comparison ignores case, so a
                // status of "FAILED" matches a resource "Failed".
                if (_UpgradeStatus.Equals(Properties.Resources.OperationFailed, StringComparison.InvariantCultureIgnoreCase))
                {
                    _ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/cancel.png";
                    // The brush goes through the StatusColor setter, while the image path is
                    // written straight to its field.
                    StatusColor = System.Windows.Media.Brushes.Red;
                }
                else if (UpgradeStatus.Equals(Properties.Resources.OperationInProgress, StringComparison.InvariantCultureIgnoreCase))
                {
                    // An in-progress status shows no icon and sets ShowProcessingImage instead.
                    _ImageSource = string.Empty;
                    ShowProcessingImage = true;
                    StatusColor = System.Windows.Media.Brushes.Black;
                }
                else if (UpgradeStatus.Equals(Properties.Resources.DeviceReady, StringComparison.InvariantCultureIgnoreCase))
                {
                    _ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ready.png";
                    StatusColor = System.Windows.Media.Brushes.Black;
                }
                else if (UpgradeStatus.Equals(Properties.Resources.OperationSucess, StringComparison.InvariantCultureIgnoreCase))
                {
                    _ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ok.png";
                    StatusColor = System.Windows.Media.Brushes.Green;
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                // The full exception text is logged, and the object keeps whatever fields were set
                // before the failure.
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        #region Methods
        /// <summary>
        /// Registers the property map
        /// </summary>
        protected override void RegisterPropertyMap()
        {

        }

        /// <summary>
        /// Raises the new commands
        /// </summary>
        protected override void RaiseCommands()
        {

        }

        /// <summary>
        /// Validates the model
        /// </summary>
        public override void Validate()
        {

        }
        #endregion
    }
}

/*
 * Holds one device's row in a firmware upgrade status list: its address, name, status text,
 * exit-code text and message, plus an icon path, a brush and a spinner flag derived from the
 * status. The derivation happens in the constructor, which compares the status string against
 * resource strings in a fixed order and takes the icon and colour of the first match. Later writes
 * go through the property setters, most of which call SetPropertyValue from BaseViewModel with a
 * constant name. Changing UpgradeStatus after construction does not recompute the icon or brush.
 */
namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    using System;
    using Fenvalor.Application.RWAdmin.Common;
    using Fenvalor.Application.RWAdmin.Common.Enum;
    using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
    /// <summary>
    /// Firmware upgradation status class
    /// </summary>
    public class DeviceFirmwareUpgradationStatus : BaseViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceFirmwareUpgradationStatus"/> class.
        /// </summary>
        /// <param name="pDeviceIP">Device IP.</param>
        /// <param name="pDeviceName">Device name.</param>
        /// <param name="pUpgradeStatus">Upgrade status.</param>
        /// <param name="pMessage">Upgrade message.</param>
        public DeviceFirmwareUpgradationStatus(string pDeviceIP, string pDeviceName, string pUpgradeStatus, string pMessage, string pExitCodeStatus = "", Common.Enum.UpgradeType lVersionStatus = default(Common.Enum.UpgradeType), bool IsComplete = true)
        {
            // Any exception in the mapping below goes to RWExceptionHandler instead of
            // propagating, so construction still completes. For example, a null pUpgradeStatus
            // fails at the first Equals call, which leaves ImageSource empty and StatusColor
            // Black.
            try
            {
                // These backing fields are set directly and bypass SetPropertyValue. Only
                // ShowProcessingImage, IsDeviceAlive and StatusColor are set through their
                // properties here.
                _DeviceIP = pDeviceIP;
                _DeviceName = pDeviceName;
                _UpgradeStatus = pUpgradeStatus;
                _Message = System.Convert.ToString(pMessage);
                // Both flags are reset first. IsDeviceAlive starts false whatever the status is,
                // and only the in-progress branch below turns ShowProcessingImage back on.
                ShowProcessingImage = false;
                IsDeviceAlive = false;
                _ExitCodeStatus = pExitCodeStatus;
                // Branches are tested top to bottom and the first match wins. Every branch except
                // the last uses case-insensitive, invariant-culture equality, so a status that
                // differs only in letter case still matches. A status that matches no branch keeps
                // ImageSource empty and StatusColor Black.
                if (_UpgradeStatus.Equals(Resources.DeviceStatusFailed, StringComparison.InvariantCultureIgnoreCase) ||
                    _UpgradeStatus.Equals(Resources.DeviceStatusSkipped, StringComparison.InvariantCultureIgnoreCase) ||
                    _UpgradeStatus.Equals(Resources.Abandoned, StringComparison.InvariantCultureIgnoreCase))
                {
                    _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/cancel.png";
                    StatusColor = System.Windows.Media.Brushes.Red;
                }
                else if (_UpgradeStatus.Equals(Resources.Retrying, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Retrying uses the upgrade icon in red, while Ignoring below uses the same
                    // icon in orange.
                    _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/Upgrade.png";
                    StatusColor = System.Windows.Media.Brushes.Red;
                }
                else if (_UpgradeStatus.Equals(Resources.Ignoring, StringComparison.InvariantCultureIgnoreCase))
                {
                    _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/Upgrade.png";
                    StatusColor = System.Windows.Media.Brushes.Orange;
                }
                else if (_UpgradeStatus.Equals(Resources.DeviceStatusInProgress, StringComparison.InvariantCultureIgnoreCase) ||
                    _UpgradeStatus.Equals(Resources.DeviceStatusLookingForLife, StringComparison.InvariantCultureIgnoreCase) ||
                    _UpgradeStatus.Equals(Resources.Rebooting, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The static icon is cleared and ShowProcessingImage is set instead. This is
                    // the only branch that sets that flag.
                    _ImageSource = string.Empty;
                    ShowProcessingImage = true;
                    StatusColor = System.Windows.Media.Brushes.Black;
                }
                else if (_UpgradeStatus.Equals(Resources.DeviceStatusReadyToUpgrade, StringComparison.InvariantCultureIgnoreCase) ||
                    _UpgradeStatus.Equals(Resources.DeviceIsUpgradeRoot, StringComparison.InvariantCultureIgnoreCase))
                {
                    // lVersionStatus affects the icon only in this branch and is ignored
                    // elsewhere. Any value other than Upgrade, Nochange or Downgrade falls to the
                    // ready icon. When the caller omits the argument, default(UpgradeType) is
                    // used, so the icon depends on which enum member has the value zero.
                    switch (lVersionStatus)
                    {
                        case UpgradeType.Upgrade:
                            _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/Upgrade.png";
                            break;
                        case UpgradeType.Nochange:
                            _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/Nochange.png";
                            break;
                        case UpgradeType.Downgrade:
                            _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/Downgrade.png";
                            break;
                        default:
                            _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ready.png";
                            break;
                    }
                    StatusColor = System.Windows.Media.Brushes.Black;
                }
                else if (_UpgradeStatus.Equals(Resources.DeviceStatusUpgradedSuccessfully, StringComparison.InvariantCultureIgnoreCase))
                {
                    _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/Upgrade.png";
                    StatusColor = System.Windows.Media.Brushes.Green;
                }
                else if (_UpgradeStatus.Equals(Resources.DeviceStatusFoundToBeAlive, StringComparison.InvariantCultureIgnoreCase))
                {
                    // IsComplete is read only here and defaults to true. A live device therefore
                    // gets the ok icon unless the caller passes false, in which case it gets the
                    // upgrade icon. The brush is green either way.
                    if (!IsComplete)
                    {
                        _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/Upgrade.png";
                    }
                    else
                    {
                        _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ok.png";
                    }
                    StatusColor = System.Windows.Media.Brushes.Green;
                }
                else if (_UpgradeStatus.Contains(Resources.DeviceStatusUpgradedTo))
                {
                    _ImageSource = @"/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/Upgrade.png";
                    StatusColor = System.Windows.Media.Brushes.Green;
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
            }
        }

        #endregion

        #region Properties Definition

        /// <summary>
        /// Gets or sets a value indicating whether this instance is device alive.
        /// </summary>
        public bool IsDeviceAlive { get; set; }

        /// <summary>
        /// Holds the number of retries after maximum 
        /// </summary>
        public int RebootsRemaining { get; set; }

        /// <summary>
        /// The setters below pass these names to SetPropertyValue. Each constant equals the name of
        /// the property it serves, so renaming a property means updating its constant too.
        /// </summary>
        private const string DEVICEIP = "DeviceIP";
        private const string DEVICENAME = "DeviceName";
        private const string UPGRADESTATUS = "UpgradeStatus";
        private const string EXITCODESTATUS = "ExitCodeStatus";
        private const string MESSAGE = "Message";
        private const string IMAGESOURCE = "ImageSource";
        private const string STATUSCOLOR = "StatusColor";

        private string _DeviceIP = string.Empty;
        public string DeviceIP
        {
            get { return _DeviceIP; }
            set { this.SetPropertyValue(ref _DeviceIP, value, DEVICEIP); }
        }

        private string _DeviceName = string.Empty;
        public string DeviceName
        {
            get { return _DeviceName; }
            set { this.SetPropertyValue(ref _DeviceName, value, DEVICENAME); }
        }

        /// <summary>
        /// This initial value never survives construction, because the constructor assigns
        /// _UpgradeStatus before anything that can throw.
        /// </summary>
        private string _UpgradeStatus = Resources.DeviceStatusReadyToUpgrade;
        public string UpgradeStatus
        {
            get { return _UpgradeStatus; }
            set { this.SetPropertyValue(ref _UpgradeStatus, value, UPGRADESTATUS); }
        }

        private string _ExitCodeStatus = string.Empty;
        public string ExitCodeStatus
        {
            get { return _ExitCodeStatus; }
            set { this.SetPropertyValue(ref _ExitCodeStatus, value, EXITCODESTATUS); }
        }

        private string _Message = string.Empty;
        public string Message
        {
            get { return _Message; }
            set { this.SetPropertyValue(ref _Message, value, MESSAGE); }
        }

        private bool _ShowProcessingImage;
        /// <summary>
        /// This setter stores the value directly, with no SetPropertyValue call, unlike the string
        /// and brush setters in this class.
        /// </summary>
        public bool ShowProcessingImage
        {
            get
            {
                return _ShowProcessingImage;
            }
            set
            {
                _ShowProcessingImage = value;
            }
        }

        private string _ImageSource = string.Empty;
        public string ImageSource
        {
            get { return _ImageSource; }
            set { this.SetPropertyValue(ref _ImageSource, value, IMAGESOURCE); }
        }

        /// <summary>
        /// Black is both the starting brush and the one that remains when no status branch matches
        /// or the constructor's mapping throws.
        /// </summary>
        private System.Windows.Media.Brush _StatusColor = System.Windows.Media.Brushes.Black;
        public System.Windows.Media.Brush StatusColor
        {
            get { return _StatusColor; }
            set { this.SetPropertyValue(ref _StatusColor, value, STATUSCOLOR); }
        }

        #endregion

        #region BaseViewModel virtual methods

        /// <summary>
        /// Called inside the constructor to Register Command Property Map
        /// </summary>
        protected override void RegisterPropertyMap()
        {

        }

        /// <summary>
        /// Raises the commands.
        /// </summary>
        protected override void RaiseCommands()
        {

        }

        /// <summary>
        /// Validates this instance.
        /// This method can also be used to query the object for Validation
        /// </summary>
        public override void Validate()
        {
        }

        #endregion
    }
}

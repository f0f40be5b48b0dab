/*
 * Holds the display state of one device in an update status view: IP, name, status text, exit code
 * status, message, status image and colour. The constructor stores the values it receives and then
 * maps the status text to an image path and a brush, comparing it case-insensitively against the
 * resource strings. Setting UpgradeStatus later does not recompute the image or the colour; only
 * the constructor derives them. Every property except ShowProcessingImage goes through
 * SetPropertyValue when assigned.
 */
using System;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using System.Windows.Media;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public class UpdateRootPasswordStatus : BaseViewModel
    {

        /// <summary>
        /// Names passed to SetPropertyValue; each one equals the name of the property it backs.
        /// </summary>
        private const string DEVICEIP = "DeviceIP";
        private const string DEVICENAME = "DeviceName";
        private const string UPGRADESTATUS = "UpgradeStatus";
        private const string EXITCODESTATUS = "ExitCodeStatus";
        private const string MESSAGE = "Message";
        private const string IMAGESOURCE = "ImageSource";
        private const string STATUSCOLOR = "StatusColor";

        private string _DeviceIP = string.Empty;
        private string _DeviceName = string.Empty;
        /// <summary>
        /// This initial value is replaced by the constructor with the caller's status.
        /// </summary>
        private string _UpgradeStatus = Resources.DeviceStatusReadyToUpdate;
        private string _ExitCodeStatus = string.Empty;
        private string _Message = string.Empty;
        private string _ImageSource = string.Empty;

        /// <summary>
        /// The constructor sets it to true only for the in-progress status, which also has no image
        /// path.
        /// </summary>
        bool _ShowProcessingImage = false;

        /// <summary>
        /// Stays black unless the constructor sees a failed, skipped or successful status.
        /// </summary>
        private Brush _StatusColor = Brushes.Black;

        #region Properties

        public string DeviceIP
        {
            get { return _DeviceIP; }
            set { SetPropertyValue(ref _DeviceIP, value, DEVICEIP); }
        }

        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, DEVICENAME); }
        }

        public string UpgradeStatus
        {
            get { return _UpgradeStatus; }
            set { SetPropertyValue(ref _UpgradeStatus, value, UPGRADESTATUS); }
        }

        public string ExitCodeStatus
        {
            get { return _ExitCodeStatus; }
            set { SetPropertyValue(ref _ExitCodeStatus, value, EXITCODESTATUS); }
        }

        public string Message
        {
            get { return _Message; }
            set { SetPropertyValue(ref _Message, value, MESSAGE); }
        }

        /// <summary>
        /// The setter stores the value directly, without SetPropertyValue, unlike the other
        /// properties here.
        /// </summary>
        public Boolean ShowProcessingImage
        {
            get { return _ShowProcessingImage; }
            set { _ShowProcessingImage = value; }
        }

        public string ImageSource
        {
            get { return _ImageSource; }
            set { SetPropertyValue(ref _ImageSource, value, IMAGESOURCE); }
        }
        
        /// <summary>
        /// Color in which the current status would be displayed
        /// </summary>
        public Brush StatusColor
        {
            get { return _StatusColor; }
            set { SetPropertyValue(ref _StatusColor, value, STATUSCOLOR); }
        }
        #endregion Properties
        #region constructors

        /// <summary>
        /// Constructor which initializes the parameters as necessary
        /// </summary>
        /// <param name="pDeviceIP">IP Address of the device</param>
        /// <param name="pUpgradeStatus">Status of the code upgrade process</param>
        public UpdateRootPasswordStatus(string pDeviceIP, string pUpgradeStatus, String pDeviceName, string pExitCodeStatus = "")
        {
            try
            {
                // Backing fields are written directly here, so SetPropertyValue is not called for
                // them; StatusColor and ShowProcessingImage are set through their properties
                // instead.
                this._DeviceIP = pDeviceIP;
                this._UpgradeStatus = pUpgradeStatus;
                this._DeviceName = Convert.ToString(pDeviceName);
                // ready.png is the default, kept for any status text that matches none of the
                // branches below, with StatusColor left black.
                this._ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ready.png";
                this.ShowProcessingImage = false;
                // All fields are stored before any comparison, so if pUpgradeStatus is null and
                // the first Equals throws, the catch leaves the IP, name, exit code status and
                // ready.png in place.
                this._ExitCodeStatus = pExitCodeStatus;
                //Set the results of the operation and the associated properties which determine 
                // the resultant action

                if (this._UpgradeStatus.Equals(Resources.DeviceStatusFailed, StringComparison.InvariantCultureIgnoreCase) || this._UpgradeStatus.Equals(Resources.DeviceStatusSkipped, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Failed and Skipped share the cancel image and red text.
                    this._ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/cancel.png";
                    this.StatusColor = Brushes.Red;
                }
                else if (this._UpgradeStatus.Equals(Resources.DeviceStatusInProgress, StringComparison.InvariantCultureIgnoreCase))
                {
                    // In progress clears the image path and turns the processing indicator on
                    // instead.
                    this._ImageSource = string.Empty;
                    this.ShowProcessingImage = true;
                    this.StatusColor = Brushes.Black;
                }
                else if (this._UpgradeStatus.Equals(Resources.DeviceStatusReadyToUpdate, StringComparison.InvariantCultureIgnoreCase))
                {
                    this._ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ready.png";
                    this.StatusColor = Brushes.Black;
                }
                else if (this._UpgradeStatus.Equals(Resources.DeviceStatusUpdatedSuccessfully, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Updated successfully shows ok.png in green; the success text in different
                    // letter case still matches, because the comparison ignores case under the
                    // invariant culture.
                    this._ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ok.png";
                    this.StatusColor = Brushes.Green;
                }
            }
            catch (Exception ex)
            {
                //Log the error in logfile
                RWExceptionHandler.HandleException(ex);
            }
        }
        #endregion constructors
        #region Other Methods

        ///<summary>
        ///Registers the needed Properties with the mapping dictionary.
        ///</summary>
        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// Binds Commands for this ViewModel
        /// </summary>
        protected override void RaiseCommands()
        {
        }

        /// <summary>
        /// Implements Validate() from BaseViewModel.
        /// </summary>
        public override void Validate()
        {
        }

        #endregion Other Methods
    }
}

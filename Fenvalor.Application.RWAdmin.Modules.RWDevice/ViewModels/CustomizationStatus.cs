/*
 * Holds the display state of one device row in a customization or upgrade list: IP, name, status
 * text, exit code text, message, icon path and status brush. Each property except
 * ShowProcessingImage passes its backing field and matching name constant to SetPropertyValue. The
 * constructor compares the status text, ignoring case, with the resource status strings and picks
 * the icon, processing flag and colour. Any exception in the constructor goes to
 * RWExceptionHandler and is not rethrown.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels {
    public class CustomizationStatus : BaseViewModel {
        // Properties
        private string _DeviceIP = string.Empty;
        private string _DeviceName = string.Empty;
        /// <summary>
        /// Starts as the ready-to-update resource text, but the constructor always overwrites it
        /// with pUpgradeStatus.
        /// </summary>
        private string _UpgradeStatus = RWDevice.Properties.Resources.DeviceStatusReadyToUpdate;
        private string _ExitCodeStatus = string.Empty;
        private string _Message = string.Empty;
        private string _ImageSource = string.Empty;
        private Brush _StatusColor = Brushes.Black;
        private bool _showprocessingImage = false;
        /// <summary>
        /// Each constant equals its property's name and is what SetPropertyValue receives for that
        /// property.
        /// </summary>
        private const string DEVICEIP = "DeviceIP";
        private const string DEVICENAME = "DeviceName";
        private const string UPGRADESTATUS = "UpgradeStatus";
        private const string EXITCODESTATUS = "ExitCodeStatus";
        private const string MESSAGE = "Message";
        private const string IMAGESOURCE = "ImageSource";
        private const string STATUSCOLOR = "StatusColor";
        //END
        public string DeviceIP {
            get { return _DeviceIP; }
            set { SetPropertyValue(ref _DeviceIP, value, DEVICEIP); }
        }

        public string DeviceName {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, DEVICENAME); }
        }

        public string UpgradeStatus {
            get { return _UpgradeStatus; }
            set { SetPropertyValue(ref _UpgradeStatus, value, UPGRADESTATUS); }
        }

        public string ExitCodeStatus {
            get { return _ExitCodeStatus; }
            set { SetPropertyValue(ref _ExitCodeStatus, value, EXITCODESTATUS); }
        }

        public string Message {
            get { return _Message; }
            set { SetPropertyValue(ref _Message, value, MESSAGE); }
        }

        /// <summary>
        /// The setter writes the field directly and does not go through SetPropertyValue as the
        /// other properties do.
        /// </summary>
        public bool ShowProcessingImage {
            get { return _showprocessingImage; }
            set { _showprocessingImage = value; }
        }

        public string ImageSource {
            get { return _ImageSource; }
            set { SetPropertyValue(ref _ImageSource, value, IMAGESOURCE); }
        }

        public Brush StatusColor {
            get { return _StatusColor; }
            set { SetPropertyValue(ref _StatusColor, value, STATUSCOLOR); }
        }

        /// <summary>
        /// pExitCodeStatus defaults to an empty string, so callers that have no exit code can leave
        /// it out.
        /// </summary>
        public CustomizationStatus(string pDeviceIP, string pUpgradeStatus, string pDeviceName, string pExitCodeStatus = "") {
            try {
                _DeviceIP = pDeviceIP;
                _UpgradeStatus = pUpgradeStatus;
                _DeviceName = Convert.ToString(pDeviceName);
                // The ready icon is the default, so a status that matches none of the four
                // branches below keeps this icon and the black brush from the field initializer.
                _ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ready.png";
                ShowProcessingImage = false;
                _ExitCodeStatus = pExitCodeStatus;
                // A null pUpgradeStatus throws here and the catch takes it, leaving the ready icon
                // and black colour already set. Failed and skipped share one look: the cancel icon
                // in red.
                if (_UpgradeStatus.Equals(RWDevice.Properties.Resources.DeviceStatusFailed, StringComparison.InvariantCultureIgnoreCase)
                    || _UpgradeStatus.Equals(RWDevice.Properties.Resources.DeviceStatusSkipped, StringComparison.InvariantCultureIgnoreCase)) {
                    _ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/cancel.png";
                    // The colour goes through the property setter, while the icon path is written
                    // straight to its field.
                    StatusColor = Brushes.Red;

                }
                else if (_UpgradeStatus.Equals(RWDevice.Properties.Resources.DeviceStatusInProgress, StringComparison.InvariantCultureIgnoreCase)) {
                    // In progress shows no icon file; the processing flag is set instead, and the
                    // text stays black.
                    _ImageSource = string.Empty;
                    ShowProcessingImage = true;
                    StatusColor = Brushes.Black;
                }
                else if (_UpgradeStatus.Equals(RWDevice.Properties.Resources.DeviceStatusReadyToUpdate, StringComparison.InvariantCultureIgnoreCase)) {
                    _ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ready.png";
                    StatusColor = Brushes.Black;

                }
                else if (_UpgradeStatus.Equals(RWDevice.Properties.Resources.DeviceStatusUpdatedSuccessfully, StringComparison.InvariantCultureIgnoreCase)) {
                    // A status that matches the success resource text, in any case, gets the ok
                    // icon in green.
                    _ImageSource = "/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/Images/ok.png";
                    StatusColor = Brushes.Green;

                }
            }
            catch (Exception ex) {
                RWExceptionHandler.HandleException(ex);
            }
        }
        /// <summary>
        /// No property map, commands or validation rules; these overrides are empty.
        /// </summary>
        protected override void RegisterPropertyMap() {
        }
        protected override void RaiseCommands() {
        }
        public override void Validate() {

        }
    }
}

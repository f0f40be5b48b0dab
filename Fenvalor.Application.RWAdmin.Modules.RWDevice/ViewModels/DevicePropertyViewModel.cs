/*
 * View-model state for one unit's settings, shown as three grids (configuration, property and
 * status) whose row collections and tab flags raise change notifications through SetPropertyValue
 * under the names kept as constants. The constructor resolves services from the Unity container,
 * builds the commands, fills default configuration values, subscribes to the device and
 * search/update events, loads the time zone list from XML and prepares a one-second dispatcher
 * timer. Each tick of that timer publishes the stored context-menu arguments and then the selected
 * unit to the shell. Focus on a grid row records that row and its value and makes it the selected
 * item.
 */
#region usings

using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism;
using System.Net.NetworkInformation;

using System;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Services;

using System.Windows.Forms;

using System.Windows.Threading;


#endregion

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class DevicePropertyViewModel : BaseViewModel
    {

        #region Constants

        private const string Success_Message = "msgSuccessMessage";
        private const string Loading_Data_Message = "msgLoadingData";

        private const string Error_Message = "msgError";

        private const string DEVICE_PROPERTY_VISIBLITY_PATH = "Data\\DevicePropertyVisiblity.xml";

        /// <summary>
        /// Property names passed to SetPropertyValue; each must match its public property's name
        /// exactly, or bindings to that property see no change.
        /// </summary>
        private const string DEVICE_CONFIG = "DeviceConfig";
        private const string DEVICE_PROPERTY = "DeviceProperty";
        private const string DEVICE_STATUS = "DeviceStatus";
        private const string SELECTED_ITEM = "SelectedItem";
        private const string ISCONFIGURATION_SELECTED = "IsConfigurationSelected";
        private const string ISPROPERTY_SELECTED = "IsPropertySelected";
        private const string ISSTATUS_SELECTED = "IsStatusSelected";
        private const string ISCONFIGURATION_ENABLED = "IsConfigurationEnabled";
        private const string ISPROPERTY_ENABLED = "IsPropertyEnabled";
        private const string ISSTATUS_ENABLED = "IsStatusEnabled";
        private const string ISEDITING_ENABLED = "IsEditingEnabled";
        private const string SHELLACCESS = "ShellAccess";
        private const string INVALIDCHARACTERSNOTE = "InvalidCharactersNote";

        /// <summary>
        /// Resolved against the application's base directory in the constructor, so the XML has to
        /// be deployed under a Data folder beside the executable.
        /// </summary>
        private const string TIMEZONESETTINGS_PATH = "Data\\TimeZoneSettings.xml";
        private const string SELECTEDTABINDEX = "SelectedTabIndex";

        /// <summary>
        /// Placeholders for the device's default root password, compared with the loaded and the
        /// edited value; they stay placeholders here.
        /// </summary>
        private const string DEFAULT_ROOT_PW_HASH = "<DEFAULT_ROOT_PW_HASH>";
        private const string DEFAULT_ROOT_PASSWORD = "<DEFAULT_ROOT_PASSWORD>";
        private const string DEFAULT_ROOT_PASSWORD_HASH = "DEFAULT_ROOT_PASSWORD_HASH_PLACEHOLDER";

        /// <summary>
        /// Texts of the licence form shown for a purchased copy.
        /// </summary>
        private const string Paypal_Lic_Left = "Licensed copy";
        private const string Paypal_Lic_Right = "Thank you for your purchase.";


        #endregion

        #region Private Members

        /// <summary>
        /// Assigned once in the constructor and used both to subscribe to device events and to
        /// publish from the timer tick.
        /// </summary>
        IEventAggregator _eventAggregator;
        IUnityContainer _container;
        IStatusBarService _statusBarService;
        ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;
        private IDialogService _DialogService;
        private IDevicePassWordService _DevicePassWordService;
        /// <summary>
        /// Passed unchanged as the payload of the Configure event when the delay timer fires.
        /// </summary>
        ContextMenuCommandEventsArgs _eventArgs;
        private DeviceProperty _currentProperty;

        /// <summary>
        /// Backing fields are created on first read by their getters, so the grids get an empty
        /// collection rather than null before any data arrives.
        /// </summary>
        private ObservableCollection<DeviceProperty> _DeviceConfig;
        private ObservableCollection<DeviceProperty> _DeviceProperty;
        private ObservableCollection<DeviceProperty> _DeviceStatus;
        private DeviceProperty _SelectedItem;
        private bool lIsPropertySelected;
        private bool lIsStatusSelected;

        private ShellAccess _ShellAccess;
        private ObservableCollection<DeviceProperty> lSelectedTabDeviceProperties;

        /// <summary>
        /// Dispatcher timer, so its Tick runs on the thread that created this view model, not on a
        /// pool thread.
        /// </summary>
        private DispatcherTimer _Delay_Timer;

        /// <summary>
        /// Validation parameter sets, given all-disabled defaults at the end of the constructor.
        /// </summary>
        private CustomizeValues CustomizationParameters;
        private GeneralAuthValues GenAuthParameters;
        private LogViaFTPValues LogViaFTPParameters;
        private SNMPValues SNMPParameters;
        private WPA802dot1xValues WPA802dot1xParameters;
        private ConnectorValues ConnectorParameters;

        #endregion

        #region Properties

        public ObservableCollection<DeviceProperty> DeviceConfig
        {
            get
            {
                // Lazy creation here does not raise a change notification; only replacing the
                // collection through the setter does.
                if (_DeviceConfig == null)
                    _DeviceConfig = new ObservableCollection<DeviceProperty>();
                return _DeviceConfig;
            }
            set
            {
                SetPropertyValue(ref _DeviceConfig, value, DEVICE_CONFIG);
            }
        }

        public ObservableCollection<DeviceProperty> DeviceProperty
        {
            get
            {
                if (_DeviceProperty == null)
                    _DeviceProperty = new ObservableCollection<DeviceProperty>();
                return _DeviceProperty;
            }
            set
            {
                SetPropertyValue(ref _DeviceProperty, value, DEVICE_PROPERTY);
            }
        }

        public ObservableCollection<DeviceProperty> DeviceStatus
        {
            get
            {
                if (_DeviceStatus == null)
                    _DeviceStatus = new ObservableCollection<DeviceProperty>();
                return _DeviceStatus;
            }
            set
            {
                SetPropertyValue(ref _DeviceStatus, value, DEVICE_STATUS);
            }
        }

        public DeviceProperty SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                // A null value is ignored, so the grid clearing its selection leaves the previous
                // row selected here.
                if (value != null)
                    SetPropertyValue(ref _SelectedItem, value, SELECTED_ITEM);
            }
        }

        public bool IsConfigurationSelected
        {
            // Configuration starts selected and the other two tabs unselected, matching
            // SelectedTabIndex starting at 0.
            set { SetPropertyValue(ref lIsConfigurationSelected, value, ISCONFIGURATION_SELECTED); }
            get { return lIsConfigurationSelected; }
        }

        public bool IsPropertySelected
        {
            set { SetPropertyValue(ref lIsPropertySelected, value, ISPROPERTY_SELECTED); }
            get { return lIsPropertySelected; }
        }

        public bool IsStatusSelected
        {
            set { SetPropertyValue(ref lIsStatusSelected, value, ISSTATUS_SELECTED); }
            get { return lIsStatusSelected; }
        }

        /// <summary>
        /// All three tabs and editing start enabled; they are changed only through these setters.
        /// </summary>
        public bool IsConfigurationEnabled
        {
            set { SetPropertyValue(ref _IsConfigurationEnabled, value, ISCONFIGURATION_ENABLED); }
            get { return _IsConfigurationEnabled; }
        }

        public bool IsPropertyEnabled
        {
            set { SetPropertyValue(ref _IsPropertyEnabled, value, ISPROPERTY_ENABLED); }
            get { return _IsPropertyEnabled; }
        }

        public bool IsStatusEnabled
        {
            set { SetPropertyValue(ref _IsStatusEnabled, value, ISSTATUS_ENABLED); }
            get { return _IsStatusEnabled; }
        }

        public bool IsEditingEnabled
        {
            set { SetPropertyValue(ref _IsEditingEnabled, value, ISEDITING_ENABLED); }
            get { return _IsEditingEnabled; }
        }

        public ShellAccess ShellAccess
        {
            // Plain field access with no change notification, so a binding picks up a new value
            // only when it reads again.
            get { return _ShellAccess; }
            set { _ShellAccess = value; }
        }

        /// <summary>
        /// Rows of the section being loaded, moved into the section's tab by NotifyResult. Kept
        /// per thread, so sections loading side by side on their workers keep their rows apart.
        /// </summary>
        public ObservableCollection<DeviceProperty> SelectedDeviceProperties
        {
            // The backing field is static, so every instance on the same thread shares one
            // collection; each new thread sees null until it assigns one.
            get { return tSelectedDeviceProperties; }
            set { tSelectedDeviceProperties = value; }
        }

        /// <summary>
        /// Rows loaded earlier in the background, added to the section once
        /// IsPropertyRemainingDataLoaded is set.
        /// </summary>
        public ObservableCollection<DeviceProperty> RemainingDeviceProperties
        {
            // Starts as an empty collection rather than null.
            get { return _RemainingDeviceProperties; }
            set { _RemainingDeviceProperties = value; }
        }

        /// <summary>
        /// Auto-property without change notification; readers must poll it.
        /// </summary>
        public bool IsPropertyRemainingDataLoaded { get; set; }

        /// <summary>
        /// The unit whose properties are shown.
        /// </summary>
        public RWUnit SelectedDevice
        {
            // Read-only here; the backing field starts as a new empty RWUnit, so this never
            // returns null unless the field is reassigned.
            get { return _SelectedDevice; }
        }

        /// <summary>
        /// Index of the tab shown: 0 configuration, 1 property, 2 status (the order of
        /// DevicePropertySelected).
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set { SetPropertyValue(ref _SelectedTabIndex, value, SELECTEDTABINDEX); }
        }

        public string InvalidCharactersNote
        {
            get
            {
                return _InvalidCharactersNote;
            }
            set
            {
                SetPropertyValue(ref _InvalidCharactersNote, value, INVALIDCHARACTERSNOTE);
            }
        }

        #endregion

        #region Command Properties

        public DelegateCommand<Object> TargetUpdatedCommand { get; set; }
        public DelegateCommand<Object> PropertyGotFocusCommand { get; set; }
        public DelegateCommand<Object> SelectionChangeCommand { get; set; }

        #endregion

        #region Timer Properties
        /// <summary>
        /// Stops first, so each Start of the timer leads to one tick and one pair of publications,
        /// about a second later.
        /// </summary>
        private void Delay_Timer_Tick(object sender, EventArgs ea)
        {
            _Delay_Timer.Stop();
            //Fire the event on Shell
            _eventAggregator.GetEvent<Common.Events.Configure>().Publish(_eventArgs);
            // Published after Configure, so subscribers to both see the configure request before
            // the selection.
            _eventAggregator.GetEvent<Common.Events.DeviceSelectionEvent>().Publish(_SelectedDevice);
        }
        #endregion

        #region Time Zone Settings Structure created and displayed
        /// <summary>
        /// Filled in the constructor from the time zone XML.
        /// </summary>
        public TimeZoneListProperties _TimeZoneSettings
        { get; set; }
        #endregion

        #region Variables

        /// <summary>
        /// Value of the row that had focus last, kept with the row itself in _currentProperty.
        /// </summary>
        private RWUnit _SelectedDevice = new RWUnit();
        private string _currentPropertyValue = string.Empty;
        private bool lIsConfigurationSelected = true;
        private bool lIsConfigurationLoaded = false;
        private bool lIsPropertyLoaded = false;
        private bool lIsStatusLoaded = false;
        private bool _IsConfigurationEnabled = true;
        private bool _IsPropertyEnabled = true;
        private bool _IsStatusEnabled = true;
        private bool _IsEditingEnabled = true;
        private string _InvalidCharactersNote = string.Empty;
        private List<string> invalidCharactersList = new List<string>();
        private StringBuilder invalidCharacters = new StringBuilder();
        private bool _IsSearchOn = false;
        private bool _IsUpdateOn = false;
        /// <summary>
        /// No initializer is used, because a ThreadStatic initializer would run on only one thread
        /// and leave the field null on all others.
        /// </summary>
        [ThreadStatic]
        private static ObservableCollection<DeviceProperty> tSelectedDeviceProperties;
        private ObservableCollection<DeviceProperty> _RemainingDeviceProperties = new ObservableCollection<DeviceProperty>();
        /// <summary>
        /// 0 selects the configuration tab at start.
        /// </summary>
        private int _SelectedTabIndex = 0;
        /// <summary>
        /// Purchase state of this copy: unpaid unless set; nothing in the program sets it.
        /// </summary>
        internal bool bPurchased = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialization of all events and listeners
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public DevicePropertyViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            // Any exception is handled and logged and the remaining steps are skipped, so fields
            // set later (timer, time zone list, validation defaults) keep their initial values.
            try
            {
                //Set properties
                _container = container;
                _eventAggregator = eventAggregator;

                _statusBarService = _container.Resolve<IStatusBarService>();
                _loogingService = _container.Resolve<ILoggingService>();

                _logger = EnterpriseLibLoggerAdapter.GetInstance();

                _DialogService = _container.Resolve<IDialogService>();

                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();

                //Command
                TargetUpdatedCommand = new DelegateCommand<Object>(UpdateValue, CanExecute);

                // Focus and selection change share one can-execute check, which always returns
                // true, so both commands are always enabled.
                PropertyGotFocusCommand = new DelegateCommand<object>(ExecutePropertyGotFocus, CanExecutePropertyGotFocus);

                SelectionChangeCommand = new DelegateCommand<object>(SelectionChange, CanExecutePropertyGotFocus);


                // Runs before the event subscriptions, so default values are in place before any
                // device event handler can run.
                FillDefaultConfigurationValues();

                //Event Subscription
                _eventAggregator.GetEvent<DeviceUpdateFWPatch>().Subscribe(UpdateDeviceFWPatch);
                _eventAggregator.GetEvent<DeviceUpdateFWVersion>().Subscribe(UpdateDeviceFWVersion);
                _eventAggregator.GetEvent<DeviceUpdateName>().Subscribe(UpdateDeviceName);
                _eventAggregator.GetEvent<DeviceGetStatus>().Subscribe(UpdateDeviceGetStatus);
                _eventAggregator.GetEvent<DeviceGetConfig>().Subscribe(UpdateDeviceGetConfig);
                _eventAggregator.GetEvent<IPGetConfigSilent>().Subscribe(UpdateIPGetConfigSilent);
                _eventAggregator.GetEvent<IPGetConfig>().Subscribe(UpdateIPGetConfig);
                _eventAggregator.GetEvent<SetIsSearchOnPropertiesPage>().Subscribe(DoSetIsSearchOn);
                _eventAggregator.GetEvent<SetIsUpdateOnPropertiesPage>().Subscribe(DoSetIsUpdateOn);
                

                //Created and Desrialised to be dispalyed 
                _TimeZoneSettings = Helper.DeserializeObject<TimeZoneListProperties>(AppDomain.CurrentDomain.BaseDirectory + TIMEZONESETTINGS_PATH);

                #region Timer Code

                _Delay_Timer = new DispatcherTimer();
                _Delay_Timer.Tick += new EventHandler(Delay_Timer_Tick);
                // One second: days, hours, minutes and seconds are 0, 0, 0, 1, with 0
                // milliseconds.
                _Delay_Timer.Interval = new TimeSpan(0, 0, 0, 1, 0);

                #endregion

                #region Invalid Characters List
                // Splitting on single spaces gives 13 entries: double quote, single quote, <, >,
                // &, (, ), {, }, [, ], backslash and slash.
                invalidCharactersList = "\" ' < > & ( ) { } [ ] \\ /".Split(' ').ToList();
                foreach (string s in invalidCharactersList)
                {
                    // Each entry is followed by a space, so the built text ends with a trailing
                    // space after the slash.
                    invalidCharacters.Append(s + " ");
                }
                // The note is a fixed literal naming the same characters; it is not built from the
                // list above, so both must be changed together.
                InvalidCharactersNote = "\" ' < > & ( ) { } [ ] \\ / characters are not allowed.";
                #endregion

                #region Validation Parameters initializatoins

                // Each parameter set starts with its leading flag false and its text fields empty;
                // the customization set also starts with black, #000000.
                CustomizationParameters = new CustomizeValues(false, true, "#000000", false, "", false, "");
                GenAuthParameters = new GeneralAuthValues(false, "", "", "", "", "", "");
                LogViaFTPParameters = new LogViaFTPValues(false, "", "", "");
                SNMPParameters = new SNMPValues(false, "", "", "", "", "", false, "", "", "", "", "");
                WPA802dot1xParameters = new WPA802dot1xValues(false, "", "", "", "", "", "", "", "", "", "", "", "");
                ConnectorParameters = new ConnectorValues(false, false, "", "", "", "", "", "", "", "", "", "");

                #endregion
            }
            catch (Exception e)
            {
                RWExceptionHandler.HandleException(e);
                _logger.Log("Exception occurred :" + e.ToString(), Category.Exception, Priority.High);
            }
        }

        #endregion

        #region Property Grid event Handlers

        public void ExecutePropertyGotFocus(object value)
        {
            try
            {
                DeviceProperty propertyitem = value as DeviceProperty;
                // Only the argument is checked for null, not the result of the cast.
                if (value != null)
                {
                    // Saves the value as it was when the row got focus, before any edit to it.
                    _currentPropertyValue = propertyitem.Value;
                    _currentProperty = propertyitem;
                    // Goes through the SelectedItem setter, so the change is announced to
                    // bindings; null never reaches it because of the check above.
                    SelectedItem = value as DeviceProperty;
                }

            }
            catch (Exception e)
            {
                RWExceptionHandler.HandleException(e);
                _logger.Log("Exception occurred :" + e.ToString(), Category.Exception, Priority.High);
            }
        }

        public bool CanExecutePropertyGotFocus(object pObject)
        {
            try
            {
                // No condition is checked: both commands that use this method can run at any time
                // and with any argument.
                return true;
            }
            catch (Exception e)
            {
                RWExceptionHandler.HandleException(e);
                _logger.Log("Exception occurred :" + e.ToString(), Category.Exception, Priority.High);
                return false;
            }

        }
        #endregion
    }
}

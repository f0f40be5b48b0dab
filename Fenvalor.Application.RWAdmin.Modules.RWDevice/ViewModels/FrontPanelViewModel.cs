/*
 * Runs the front panel: it builds the child view models and shared services, subscribes one
 * handler per application event, and drives bulk operations on the devices selected in
 * _pContextMenuCommandEventsArgs. A run begins on the first tick of _ProgressTimer, which calls
 * PerformOperationOnSelectedList. That method sets how many completions each device owes and runs
 * the per-device commands on a BackgroundWorker through GlobalDeviceHandlers.handler. Later ticks
 * drain up to ThrottlingLimit entries from DeferredOps under _DeferLock, replaying a command after
 * a password prompt where an entry carries the password error. Progress is total_RWs_processed
 * plus total_RWs_complete measured against total_RWs_to_process, and RegisterComplete puts the
 * status dialog into its finished state once they reach it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;
using Fenvalor.Application.RWAdmin.Services;
using System.Windows.Threading;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using System.Diagnostics;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using Microsoft.Practices.Prism.ViewModel;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;


namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// FrontPanelViewModel having the business logic of Front panel designed in XAML
    /// </summary>
    /// 
    public partial class FrontPanelViewModel : BaseViewModel
    {
        #region Private fields and properties
        //Object properties
        #region Object properties
        private const string DEVICE_PROPERTY = "DevicePropertyViewModel";
        /// <summary>
        /// Each constant is passed to SetPropertyValue by the setter of the public property with
        /// the same name.
        /// </summary>
        private const string WEB_BROWSER = "WebBrowserViewModel";
        private const string LOGGING_VIEWMODEL = "LoggingViewModel";
        private const string ERROR_VIEWMODEL = "ErrorViewModel";

        /// <summary>
        /// Backing fields for the four child view model properties, all created in the constructor
        /// with the same container and event aggregator.
        /// </summary>
        private DevicePropertyViewModel _DevicePropertyViewModel;
        private WebBrowserViewModel _WebBrowserViewModel;
        private LoggingViewModel _LoggingViewModel;
        private ErrorViewModel _ErrorViewModel;
       

        /// <summary>
        /// Set once in the constructor; the container is kept for later lookups such as
        /// IDialogOptions when the configuration dialog opens.
        /// </summary>
        private IUnityContainer _container;
        private IStatusBarService _statusBarService;
        private IEventAggregator _eventAggregator;
        private IDialogService _dialogService;
        /// <summary>
        /// Resolved again from the container each time OpenConfigurationDialog runs, so it holds
        /// the options of the last dialog opened.
        /// </summary>
        private IDialogOptions _dialogOptions;
        private ILoggingService _loogingService;
        private IDevicePassWordService _DevicePassWordService;
        /// <summary>
        /// Obtained from EnterpriseLibLoggerAdapter.GetInstance and used by the outer exception
        /// handlers of the constructor and the two dialog openers.
        /// </summary>
        private EnterpriseLibLoggerAdapter _logger;
        private DeviceLogsViewModel _DeviceLogsView;

        /// <summary>
        /// Describes the current bulk run: its Command, the selected devices and, for analytics,
        /// AnalyticsParameters. Both PerformOperationOnSelectedList and the tick read Command, so
        /// replacing it mid-run changes what the tick replays after a password prompt.
        /// </summary>
        public ContextMenuCommandEventsArgs _pContextMenuCommandEventsArgs;
        
        /// <summary>
        /// Drives a run. The first tick after 10 ms starts the work, and later ticks every second
        /// drain DeferredOps. The tick stops the timer on entry and restarts it only while work
        /// remains.
        /// </summary>
        private DispatcherTimer _ProgressTimer;
        
        /// <summary>
        /// Results waiting to be reported on the timer's thread. They are read from index 0 and
        /// removed only after being handled, and access is paired with _DeferLock.
        /// </summary>
        public List<OpStatus> DeferredOps;

        private CustomizeValues CustomizationParameters;
        private GeneralAuthValues GeneralAuthParameters;
        private LogViaFTPValues LogViaFTPParameters;
        private SNMPValues SNMPParameters;
        private WPA802dot1xValues WPA802dot1xParameters;
       
        private ConnectorValues ConnectorParameters;

        /// <summary>
        /// Status dialog model shared across runs. The tick reads its IsCancel, and
        /// RegisterComplete sets its progress and finishing flags.
        /// </summary>
        public OperationStatusView OperationStatusViewModel { get; set; }
        public ConfigurationViewModel ConfigurationViewModel { get; set; }
        private int GlobalSyncErrorCode;
        private int DeviceCount { get; set; }
        public string lDevicType = "RW20";
        
        // Completion over-ride tracking
        private long total_RWs_to_process=0;
        /// <summary>
        /// Together with total_RWs_to_process, which is set to devices × (1 +
        /// _NumOperationsToComplete), these counters measure a run. The formula reserves one
        /// processed count per device plus one complete count per owed step. The run is done when
        /// processed plus complete reaches the total.
        /// </summary>
        private long total_RWs_processed=0;
        private long total_RWs_complete=0;
        /// <summary>
        /// Cleared at the start of each run by PerformOperationOnSelectedList.
        /// </summary>
        private bool bCompletionTimeoutOccurred = false;

        /// <summary>
        /// Completions each device owes for the current command, set per command in
        /// PerformOperationOnSelectedList; it starts at 1. The tick and the absent-device paths
        /// call RegisterComplete this many times to close one device out.
        /// </summary>
        private int _NumOperationsToComplete = 1;

        // Support Add-on operations
        private TimeZoneListProperties _TimeZoneSettings;

        /// <summary>
        /// Relative to the application base directory; the constructor deserializes this file into
        /// _TimeZoneSettings.
        /// </summary>
        private const string TIMEZONESETTINGS_PATH = @"Data\TimeZoneSettings.xml";

        /// <summary>
        /// The most deferred entries one tick handles. It is 20 until
        /// PerformOperationOnSelectedList reloads it from the ThrottlingLimit setting. With 20, a
        /// queue of 45 entries is drained over three ticks: 20, 20, then 5.
        /// </summary>
        int ThrottlingLimit = 20; /////// set from configuration file

        // Support operations involving dependent services
        private bool _bOperationStarted = false;
        private string _IpAddress = string.Empty;
        private string _DeviceName = string.Empty;
        private string _HTTPChek = "http";
        private string _DeviceType = "RW10";
        private string _RMB_IpAddress = string.Empty;
        private string _RMB_DeviceName = string.Empty;
        private string _RMB_HTTPChek = "http";
        private string _RMB_DeviceType = "RW10";
        /// <summary>
        /// AppDomain BaseDirectory ends with a directory separator, so plain concatenation yields a
        /// path inside the application folder.
        /// </summary>
        string CERTIFICATE_COPY_PATH = AppDomain.CurrentDomain.BaseDirectory + @"Data\cacerts";
        private string _Session = string.Empty;
        private int DownloadAllLogsDeviceCount { get; set; }
        string DownloadAllLogsPath = string.Empty;

        #endregion

       

        #endregion

        #region Public Methods
         /// <summary>
         /// The setter hands the backing field and DEVICE_PROPERTY to SetPropertyValue; the three
         /// properties below follow the same pattern, each with its own constant.
         /// </summary>
         public DevicePropertyViewModel DevicePropertyViewModel
        {
            get
            {
                return _DevicePropertyViewModel;
            }
            set
            {

                SetPropertyValue(ref _DevicePropertyViewModel, value, DEVICE_PROPERTY);
            }
        }

        public WebBrowserViewModel WebBrowserViewModel
        {
            get
            {
                return _WebBrowserViewModel;
            }
            set
            {
                SetPropertyValue(ref _WebBrowserViewModel, value, WEB_BROWSER);
            }
        }

        public LoggingViewModel LoggingViewModel
        {
            get
            {
                return _LoggingViewModel;
            }
            set
            {
                SetPropertyValue(ref _LoggingViewModel, value, LOGGING_VIEWMODEL);
            }
        }

        public ErrorViewModel ErrorViewModel
        {
            get
            {
                return _ErrorViewModel;
            }
            set
            {
                SetPropertyValue(ref _ErrorViewModel, value, ERROR_VIEWMODEL);
            }
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public FrontPanelViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            // Everything below sits in one try block. An exception partway leaves the later
            // subscriptions, the timer and DeferredOps unset, while the outer handler reports and
            // logs it and construction still completes.
            try
            {
                _container = container;
                _eventAggregator = eventAggregator;
                _statusBarService = _container.Resolve<IStatusBarService>();
                _dialogService = _container.Resolve<IDialogService>();
                _loogingService = _container.Resolve<ILoggingService>();
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                // Publishes this instance as the static handler that the background run calls into
                // (DoWorkUsingProgBar, IsDevicePresent, GetCurrentConfiguration), so it has to be
                // set before any run starts.
                GlobalDeviceHandlers.handler = this;

                // Hands the same container, aggregator and resolved services to the object
                // returned by UnityHelper.GetObjet.
                UnityHelper objUnityHelper = UnityHelper.GetObjet();
                objUnityHelper.SetObjects(_container, _eventAggregator, _statusBarService, _dialogService, _loogingService, _DevicePassWordService);

                FontManager.Instance.LoadSystemFonts();
                FontManager.Instance.MyFont = new FontFamily(ConfigurationSettings.GetAppSetingValue("FontFamily"));
                FontManager.Instance.MyFontSize = Convert.ToDouble(ConfigurationSettings.GetAppSetingValue("FontSize"));
                // Child view models share this instance's container and aggregator, and they are
                // created before the browser address is set further down.
                this.LoggingViewModel = new LoggingViewModel(container, eventAggregator);
                this.ErrorViewModel = new ErrorViewModel(container, eventAggregator);
                this.DevicePropertyViewModel = new DevicePropertyViewModel(container, eventAggregator);
                this.WebBrowserViewModel = new WebBrowserViewModel(container, eventAggregator);
                //Initialize Configuration View Model
                this.ConfigurationViewModel = new ConfigurationViewModel(container, eventAggregator, _dialogService);
                
                // A single status view is created here and reused by every run.
                OperationStatusViewModel = new OperationStatusView(_dialogService);
                // Starts as an empty argument set, so the fields the tick and the run read exist
                // before the first command arrives.
                _pContextMenuCommandEventsArgs = new ContextMenuCommandEventsArgs();
                
                /// Internal and External events Subscription
               _eventAggregator.GetEvent<OpenConfigurationEvent>().Subscribe(OpenConfigurationDialog);//open Configuration dialog
               // Each event type is bound to one handler method on this instance; the handler
               // receives the event payload when the event is published.
               _eventAggregator.GetEvent<OpenUserGuideEvent>().Subscribe(OpenUserGuideDialog);//open User Guide
               _eventAggregator.GetEvent<DeviceSelectionEvent>().Subscribe(ReceiveDeviceIP); //device ip address
               _eventAggregator.GetEvent<DeviceRMBEvent>().Subscribe(ReceiveRMB_IP); //remote management board ip address
               _eventAggregator.GetEvent<WbPageSelectionEvent>().Subscribe(WbPageSelectionChange); //tracks browser tab changes
               _eventAggregator.GetEvent<StartPuttySession>().Subscribe(StartPutty);//start putty session
               
               _eventAggregator.GetEvent<StartBrowser>().Subscribe(StartBrowserProcess); //Start browser session

               _eventAggregator.GetEvent<DownLoadLog>().Subscribe(DownloadLog);// download log
               _eventAggregator.GetEvent<AddDevicePassword>().Subscribe(AddDevicePasswords);//Add password to device
               _eventAggregator.GetEvent<Rebuild>().Subscribe(RebuildDevices);//Rebuilding selected device
               _eventAggregator.GetEvent<Reboot>().Subscribe(RebootDevices);  //Rebooting selected device
              _eventAggregator.GetEvent<Customize>().Subscribe(CustomizeDevices);//Customizing selected device
              _eventAggregator.GetEvent<SyncPcClock>().Subscribe(SyncPcClock);   //Sync Pc Clock    

              _eventAggregator.GetEvent<Configure>().Subscribe(ConfigureDevices); //show the whole configuration
              _eventAggregator.GetEvent<UpdatePartialConfigurations>().Subscribe(PartialConfiguration); //show partial one  

              _eventAggregator.GetEvent<PushConfiguration>().Subscribe(PushConfiguration);//submit new configurations

              _eventAggregator.GetEvent<CertificateUpload>().Subscribe(UploadCertificate);//submit new certificate

              // Loaded in the middle of the subscriptions. If deserialization throws, the outer
              // catch skips the Firmware subscription and everything after it, including the timer
              // setup.
              _TimeZoneSettings = Helper.DeserializeObject<TimeZoneListProperties>(AppDomain.CurrentDomain.BaseDirectory + TIMEZONESETTINGS_PATH);
              _eventAggregator.GetEvent<Firmware>().Subscribe(FirmwareModification);//Accept new FIrmware for  Firmware upgrade  
              _eventAggregator.GetEvent<SyncNTPClock>().Subscribe(SyncNTPClock);//Syncing device clock with NTP server submitted by user

              _eventAggregator.GetEvent<PropertyLoaded>().Subscribe(LoadWebPage); //start device application with ipaddress.
              _eventAggregator.GetEvent<ViewApplicationLog>().Subscribe(ViewApplicationLogs); //view application log
              _eventAggregator.GetEvent<RefreshPropertyEvent>().Subscribe(RefreshProperty); //refreshing the configuration view. 
               _eventAggregator.GetEvent<UpdateRootPassword>().Subscribe(UpdateRootPasswordOfDevice);
                _eventAggregator.GetEvent<About>().Subscribe(AboutProduct);
                _eventAggregator.GetEvent<Analytics>().Subscribe(AnalyzeDevices);
               
             // Completion Operation Polling Timer
              _ProgressTimer = new DispatcherTimer();
              // The handler is attached here, but the timer is not started in the constructor.
              _ProgressTimer.Tick += new EventHandler(dispatcherTimer_Tick);
              // 10 ms so the first tick, which launches the run, follows Start almost at once; the
              // tick switches to one second afterwards.
              _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);

              // Background Asynchronous Operation Deferrment List
              _DeferLock.WaitOne();
              // Created while holding _DeferLock, the same lock the tick takes around each entry
              // it handles.
              DeferredOps = new List<OpStatus>();
              _DeferLock.Release();
              // Navigate based on registration status
               
                try
                {
                         // Only the exact, case-sensitive text false selects the registration
                         // page; any other value selects the main site. An exception while reading
                         // the setting or setting the address is caught by the inner handler.
                         if (ConfigurationSettings.GetAppSetingValue("Registered").Equals("false"))
                    {
                        WebBrowserViewModel.WebAddress = "https://info.vendor.example/technologyproductsregistry";
                    }
                    else
                    {
                        WebBrowserViewModel.WebAddress = "https://info.vendor.example";
                    }
                }
                catch
                {
                    // Only logged through the logging service, so the rest of construction goes
                    // on.
                    _loogingService.LogAction("Error navigating to registration or Fenvalor website.");
                }
            }
            catch (Exception ex)
            {
                // Handled by RWExceptionHandler and logged at high priority; the exception is not
                // rethrown.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion

        // Completion tracking methods
         private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps ticks from overlapping while this one runs. A return that does
            // not restart the timer ends polling for the run.
            _ProgressTimer.Stop();
            // ShowDebugStatus has an empty body, so this call has no effect.
            ShowDebugStatus("Enter Timer ---------------------------------------------------------------");

            // The first tick of a run launches the work instead of polling.
            // PerformOperationOnSelectedList starts the background worker, then the interval moves
            // to one second for the polling ticks that follow.
            if (_bOperationStarted == false)
            {
                // We need to start our operation from within BackgroundWorker control
                PerformOperationOnSelectedList();
                _bOperationStarted = true;
                _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
                _ProgressTimer.Start();
                return;
            }

            // Get the async responses from the deferred operations list
            int cnt = 0;
            // Drains from the head of the list. With ThrottlingLimit at 20, the counter breaks out
            // before a 21st entry and the rest waits for the next tick.
            while (DeferredOps.Count > 0)
            {
                if (++cnt > ThrottlingLimit)
                {
                    break;
                }

                // The head entry is read here and removed only at the end of a pass that completes
                // without an exception.
                OpStatus schedOp = DeferredOps.ElementAt(0);

                _DeferLock.WaitOne();

                try
                {
                    // Only entries whose message is the password error resource get a retry; other
                    // messages are reported as they are.
                    if (schedOp.Message.Equals(Properties.Resources.errMsgPassword))
                    {   // Only one device per operation below...
                        // If the status dialog has been cancelled, every password retry becomes a
                        // cancelled report instead.
                        if (OperationStatusViewModel.IsCancel == false)
                        {
                            string devicePassword = string.Empty;
                            // Prompts for this device's password. On success, the command the run
                            // started with is replayed over a ShellAccess session, using the same
                            // sub-section string the worker used. Commands with no case here, such
                            // as UpdateRoot_Password or the clock syncs, get no replay and
                            // register nothing on this path.
                            if (_DevicePassWordService.GetDevicePasswords(schedOp.IP, ref devicePassword, "Customize Device", true, schedOp.Name))
                            {
                                ShellAccess shell = new ShellAccess(schedOp.IP, devicePassword, _dialogService);
                                switch (_pContextMenuCommandEventsArgs.Command)
                                {
                                    case MenuItemSelection.Rebuilt_Units:
                                        RunDeviceOperation(CommandConstants.RebuildCommand, "", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    case MenuItemSelection.Reboot_Units:
                                        RunDeviceOperation(CommandConstants.RebootCommand, "", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    case MenuItemSelection.Customize:
                                        RunDeviceOperation(CommandConstants.CustomizationCommand, "", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    case MenuItemSelection.DeviceVersion:
                                        RunDeviceOperation(CommandConstants.DeviceVersion, "", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    case MenuItemSelection.GenAuth:
                                        RunDeviceOperation(CommandConstants.CustomizationCommand, "GENERAL_AUTH", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    case MenuItemSelection.LogViaFTP:
                                        RunDeviceOperation(CommandConstants.CustomizationCommand, "LOG_VIA_FTP", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    case MenuItemSelection.SNMP:
                                        RunDeviceOperation(CommandConstants.CustomizationCommand, "SNMP", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    case MenuItemSelection.WPA:
                                        RunDeviceOperation(CommandConstants.CustomizationCommand, "WPA", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    case MenuItemSelection.SYNC:
                                        RunDeviceOperation(CommandConstants.CustomizationCommand, "MISC", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    case MenuItemSelection.Upgrade_Firmware:
                                        RunDeviceOperation(CommandConstants.FIRMUPGRADECommand, "", schedOp.IP, schedOp.Name, shell);
                                        break;
                                    // Analytics is replayed through ReplayAnalytics, which, per
                                    // the comment in the worker below, counts the unit's steps.
                                    case MenuItemSelection.AnalyticsCustom:
                                    case MenuItemSelection.AnalyticsStandard:
                                        ReplayAnalytics(schedOp.IP, schedOp.Name);
                                        break;
                                }
                            }
                            else
                            {
                                // No password was given, so the device is closed out. The original
                                // error is reported and all of its owed completions are
                                // registered, which lets the run still reach its total.
                                HandleOperationStatus(schedOp.IP, schedOp.Name, schedOp.Operation, schedOp.Message, string.Empty);
                                for (int i = 0; i < this._NumOperationsToComplete; ++i)
                                {
                                    RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                                }
                                // Remove the current IP from the list of IPs...
                                int ti = _pContextMenuCommandEventsArgs.SelectedDevices.IndexOf(_pContextMenuCommandEventsArgs.SelectedDevices.FirstOrDefault(t => t.IP.Equals(schedOp.IP)));
                                if (ti > 0)
                                {
                                    _pContextMenuCommandEventsArgs.SelectedDevices.RemoveAt(ti);
                                }
                            }
                        }
                        else
                        {
                            // Cancelled: OperationCancelled is reported as both operation and
                            // message, and the device is closed out the same way.
                            HandleOperationStatus(schedOp.IP, schedOp.Name, Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.OperationCancelled.ToString(), Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.OperationCancelled.ToString(), string.Empty);
                            for (int i = 0; i < this._NumOperationsToComplete; ++i)
                            {
                                RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                            }
                        }
                    }
                    else
                    {
                        // Non-password results are only reported; no completion is registered on
                        // this path.
                        HandleOperationStatus(schedOp.IP, schedOp.Name, schedOp.Operation, schedOp.Message, string.Empty);
                    }

                    // Removal and lock release happen together at the end of a pass that completes
                    // without an exception.
                    DeferredOps.RemoveAt(0);
                    _DeferLock.Release();
                }
                catch (Exception)
                {
                    // The lock is released, but the entry is not removed, so the same head entry
                    // is tried again on the next pass of the loop.
                    _DeferLock.Release();
                }
            }

            // Polling continues while complete plus processed, minus entries still queued, is
            // below the total. Example: 3 devices rebooting give 3 × (1 + 2) = 9; with 3
            // processed, 5 complete and 1 queued, 5 + 3 − 1 = 7 < 9, so the timer restarts. With
            // nothing queued and 9 counted, the timer stays stopped.
            if ((total_RWs_complete + total_RWs_processed - DeferredOps.Count) < total_RWs_to_process)
            {
                _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
                _ProgressTimer.Start();
                return;
            }
        }

        /// <summary>
        /// Always returns true; pIP is not examined.
        /// </summary>
        public bool PrePing(string pIP)
        {
            return true;
        }

        //Method for triggering all the background worker based on operation being triggered from Context menus
        public void PerformOperationOnSelectedList()
        {
            // The two lists are read together by index t below, so position t in each must refer
            // to the same device.
            List<string> IPList = _pContextMenuCommandEventsArgs.GetSelectedDeviceIPs();
            List<string> NameList = _pContextMenuCommandEventsArgs.GetSelectedDeviceNames();

            // The counters restart for every run, and total_RWs_to_process is recomputed below
            // from the new command.
            total_RWs_processed = 0;
            total_RWs_complete = 0;
            // number of operations to complete on any given device
            switch (_pContextMenuCommandEventsArgs.Command)
            {
                // Each case sets the completions one device owes. View_Application_Log,
                // Refresh_Property and commands with no case leave _NumOperationsToComplete at the
                // previous run's value, which starts at 1.
                case MenuItemSelection.Rebuilt_Units:
                    this._NumOperationsToComplete = 2;
                    break;
                case MenuItemSelection.Reboot_Units:
                    this._NumOperationsToComplete = 2;
                    break;
                case MenuItemSelection.Customize:
                    this._NumOperationsToComplete = 10;
                    break;
                case MenuItemSelection.Upgrade_Firmware:
                case MenuItemSelection.DeviceVersion:
                    this._NumOperationsToComplete = 1;
                    break;
                case MenuItemSelection.UpdateRoot_Password:
                    this._NumOperationsToComplete = 3;
                    break;
                case MenuItemSelection.Sync_PC_Clock:
                    this._NumOperationsToComplete = 1;
                    break;
                case MenuItemSelection.Sync_NTP_Clock:
                    this._NumOperationsToComplete = 1;
                    break;
                case MenuItemSelection.SNMP:
                    this._NumOperationsToComplete = 3;
                    break;
                case MenuItemSelection.GenAuth:
                    this._NumOperationsToComplete = 3;
                    break;
                case MenuItemSelection.LogViaFTP:
                    this._NumOperationsToComplete = 3;
                    break;
                case MenuItemSelection.WPA:
                    this._NumOperationsToComplete = 6;
                    break;
                case MenuItemSelection.SYNC:
                    this._NumOperationsToComplete = 4;
                    break;
                case MenuItemSelection.AnalyticsCustom:
                case MenuItemSelection.AnalyticsStandard:
                    this._NumOperationsToComplete = 4; // will be incremented down below
                    // Analytics owes 4 plus 3 for each step beyond the first. Example: Total_Steps
                    // 3 gives 4 + (3 − 1) × 3 = 10, and Total_Steps 1 gives 4.
                    this._NumOperationsToComplete += (((AnalyticsStruct)(_pContextMenuCommandEventsArgs.AnalyticsParameters)).Total_Steps - 1) * 3; // based on number of logs and processing steps
                    break;
                case MenuItemSelection.View_Application_Log:
                    break;
                case MenuItemSelection.Refresh_Property:
                    break;
            }

            // One processed count per device plus its owed completions. Example: 5 devices under
            // Customize give 5 × (1 + 10) = 55.
            total_RWs_to_process = IPList.Count * (1 + _NumOperationsToComplete);

            // An empty selection gives 0, so the method returns before any worker starts and the
            // counters stay at zero.
            if (total_RWs_to_process <= 0)
            {
                return;
            }

            bCompletionTimeoutOccurred = false;

           // Backgroundworker to avoid the lock on UI while working on the operation boxes
            BackgroundWorker gatherRWDevicesWorker = new BackgroundWorker();
            // The worker wraps its loop in an Action and calls Dispatcher.CurrentDispatcher.Invoke
            // on the worker thread. CurrentDispatcher there is that thread's own dispatcher, so
            // the loop runs synchronously on the worker rather than on the UI thread.
            gatherRWDevicesWorker.DoWork += new DoWorkEventHandler(delegate(object s, DoWorkEventArgs args)
                                                {
                                                    Action act = new Action(() =>
                                                                                {
                                                                                    // Reloaded on every run. Convert.ToInt32 throws
                                                                                    // inside the worker if the setting is not an
                                                                                    // integer, and a value of 0 or less makes each tick
                                                                                    // handle no deferred entry.
                                                                                    ThrottlingLimit = Convert.ToInt32(ConfigurationSettings.GetAppSetingValue("ThrottlingLimit"));

                                                                                    // Devices are handled in selection order, and each
                                                                                    // case dispatches on the run's command.
                                                                                    for (int t = 0; t < IPList.Count; ++t)
                                                                                       {
                                                                                       switch (_pContextMenuCommandEventsArgs.Command)
                                                                                           {
                                                                                           case MenuItemSelection.Rebuilt_Units:
                                                                                               // Each command goes through the static handler set
                                                                                               // in the constructor. The sub-section string passed
                                                                                               // here is the one the tick reuses when it replays
                                                                                               // the command after a password prompt.
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.RebuildCommand, IPList[t], NameList[t], "");
                                                                                               break;
                                                                                           case MenuItemSelection.Reboot_Units:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.RebootCommand, IPList[t], NameList[t], "");
                                                                                               break;
                                                                                           case MenuItemSelection.Customize:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.CustomizationCommand, IPList[t], NameList[t], "");
                                                                                               break;
                                                                                           case MenuItemSelection.DeviceVersion:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.DeviceVersion, IPList[t], NameList[t], "");
                                                                                               break;
                                                                                           case MenuItemSelection.GenAuth:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.CustomizationCommand, IPList[t], NameList[t], "GENERAL_AUTH");
                                                                                               break;
                                                                                           case MenuItemSelection.LogViaFTP:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.CustomizationCommand, IPList[t], NameList[t], "LOG_VIA_FTP");
                                                                                               break;
                                                                                           case MenuItemSelection.SNMP:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.CustomizationCommand, IPList[t], NameList[t], "SNMP");
                                                                                               break;
                                                                                           case MenuItemSelection.WPA:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.CustomizationCommand, IPList[t], NameList[t], "WPA");
                                                                                               break;                                                           
                                                                                           case MenuItemSelection.SYNC:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.CustomizationCommand, IPList[t], NameList[t], "MISC");
                                                                                                break;
                                                                                           case MenuItemSelection.Refresh_Property:
                                                                                                // Refresh_Property only fetches the configuration by
                                                                                                // IP; no name or sub-section is passed.
                                                                                                GlobalDeviceHandlers.handler.GetCurrentConfiguration(IPList[t]);
                                                                                               break;
                                                                                           case MenuItemSelection.UpdateRoot_Password:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.UpdatePasswordCommand, IPList[t], NameList[t], ""); 
                                                                                               break;
                                                                                           case MenuItemSelection.Sync_PC_Clock:        
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.SYNCClockCommand, IPList[t], NameList[t],""); 
                                                                                               break;
                                                                                           case MenuItemSelection.Sync_NTP_Clock:
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.SYNCNTPClockCommand, IPList[t], NameList[t],""); 
                                                                                               break;
                                                                                           case MenuItemSelection.Upgrade_Firmware: 
                                                                                               // DotCount is read from NumdotCountFormatChkUpgrade
                                                                                               // before each firmware call; int.TryParse leaves it
                                                                                               // at 0 when the setting is missing or not a number.
                                                                                               int.TryParse(ConfigurationSettings.GetAppSetingValue("NumdotCountFormatChkUpgrade"), out DotCount);
                                                                                               GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.FIRMUPGRADECommand, IPList[t], NameList[t], "");
                                                                                                break;
                                                                                            case MenuItemSelection.AnalyticsStandard:
                                                                                                // IsDevicePresent can rewrite the name through ref,
                                                                                                // and the list entry is updated so later reports for
                                                                                                // this device use the returned name.
                                                                                                string analyzeName = NameList[t];
                                                                                                bool analyzePresent = GlobalDeviceHandlers.handler.IsDevicePresent(IPList[t], ref analyzeName);
                                                                                                NameList[t] = analyzeName;
                                                                                                // The unit counts once now and its steps once its log is parsed or it is found
                                                                                                // absent; a unit that waits for its password counts its steps when the prompt
                                                                                                // replays it (ReplayAnalytics).
                                                                                                _CompleteLock.WaitOne();
                                                                                                // Counted under _CompleteLock, the same lock
                                                                                                // RegisterComplete takes, because both the worker
                                                                                                // and the timer tick change these counters.
                                                                                                total_RWs_processed++;
                                                                                                _CompleteLock.Release();
                                                                                                if (analyzePresent)
                                                                                                {
                                                                                                    bool analyzeDownloaded = DownloadAnalytics(IPList[t], NameList[t], (AnalyticsStruct)_pContextMenuCommandEventsArgs.AnalyticsParameters);

                                                                                                    // When the building-location flag is set,
                                                                                                    // SYSTEM_BUSY_FLAG is raised and a second download
                                                                                                    // runs under the fixed name Location; otherwise the
                                                                                                    // flag is cleared.
                                                                                                    if (((AnalyticsStruct)(_pContextMenuCommandEventsArgs.AnalyticsParameters)).GET_BuildingLocationFlag == true)
                                                                                                    {
                                                                                                          _pContextMenuCommandEventsArgs.AnalyticsParameters.SYSTEM_BUSY_FLAG = true;
                                                                                                          string nameP = "Location"; // fake out
                                                                                                          GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.AnalyticsDownloadBuildingLocationCommand, IPList[t], nameP, "");
                                                                                                    } else
                                                                                                    _pContextMenuCommandEventsArgs.AnalyticsParameters.SYSTEM_BUSY_FLAG = false;
                                                                                                    // Standard analytics parses the log whether or not
                                                                                                    // the download returned true, but registers the
                                                                                                    // steps only when it did.
                                                                                                    ParseAnalytics(IPList[t], (AnalyticsStruct)_pContextMenuCommandEventsArgs.AnalyticsParameters);
                                                                                                    if (analyzeDownloaded)
                                                                                                    {
                                                                                                        RegisterAnalyticsSteps();
                                                                                                    }
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    // An absent unit is reported with the errMsgDevice
                                                                                                    // text for both operation and message, then closed
                                                                                                    // out with all its owed completions.
                                                                                                    HandleOperationStatus(IPList[t], NameList[t], Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgDevice.ToString(), Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgDevice.ToString(), string.Empty);
                                                                                                    for (int i = 0; i < this._NumOperationsToComplete; ++i)
                                                                                                    {
                                                                                                        // The context text does not affect the count, since
                                                                                                        // RegisterComplete does not read it.
                                                                                                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, "); Not on our network");
                                                                                                    }
                                                                                                    
                                                                                                }
                                                                                                break;
                                                                                            case MenuItemSelection.AnalyticsCustom:
                                                                                                // Same flow as AnalyticsStandard without
                                                                                                // ParseAnalytics. Absent units are closed out
                                                                                                // without a context text.
                                                                                                string downloadName = NameList[t];
                                                                                                bool downloadPresent = GlobalDeviceHandlers.handler.IsDevicePresent(IPList[t], ref downloadName);
                                                                                                NameList[t] = downloadName;
                                                                                                // The unit counts once now and its steps once its log is downloaded or it is found
                                                                                                // absent (as in the AnalyticsStandard case above, without the parse).
                                                                                                _CompleteLock.WaitOne();
                                                                                                total_RWs_processed++;
                                                                                                _CompleteLock.Release();
                                                                                                if (downloadPresent)
                                                                                                {
                                                                                                    bool downloadDone = DownloadAnalytics(IPList[t], NameList[t], (AnalyticsStruct)_pContextMenuCommandEventsArgs.AnalyticsParameters);

                                                                                                    if (((AnalyticsStruct)(_pContextMenuCommandEventsArgs.AnalyticsParameters)).GET_BuildingLocationFlag == true)
                                                                                                    {
                                                                                                        _pContextMenuCommandEventsArgs.AnalyticsParameters.SYSTEM_BUSY_FLAG = true;
                                                                                                        string nameP = "Location"; // fake out
                                                                                                        GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.AnalyticsDownloadBuildingLocationCommand, IPList[t], nameP, "");
                                                                                                    }
                                                                                                    else
                                                                                                        _pContextMenuCommandEventsArgs.AnalyticsParameters.SYSTEM_BUSY_FLAG = false;
                                                                                                    if (downloadDone)
                                                                                                    {
                                                                                                        RegisterAnalyticsSteps();
                                                                                                    }
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    HandleOperationStatus(IPList[t], NameList[t], Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgDevice.ToString(), Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgDevice.ToString(), string.Empty);
                                                                                                    for (int i = 0; i < this._NumOperationsToComplete; ++i)
                                                                                                    {
                                                                                                        RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                                                                                                    }
                                                                                                    
                                                                                                }
                                                                                                break;
                                                                                            case MenuItemSelection.View_Application_Log:
                                                                                                    // The application log is fetched per device with an
                                                                                                    // empty sub-section.
                                                                                                    GlobalDeviceHandlers.handler.DoWorkUsingProgBar(CommandConstants.ViewApplicationLogCommand, IPList[t], NameList[t],""); 
                                                                                                break;
                                                                                            // Commands with no case do nothing for a device.
                                                                                            default:
                                                                                            break;
                                                                                        }
                                                                                    }
                                                                                });
                                                                            Dispatcher.CurrentDispatcher.Invoke(act);
                                                                        });

            // Returns at once; the tick that called this method switches to one-second polling
            // right after.
            gatherRWDevicesWorker.RunWorkerAsync();
        }
                
        /// <summary>
        /// Empty body, so the calls to it in this file have no effect.
        /// </summary>
        private void ShowDebugStatus(String status)
        {
        }

        // Completion over-ride tracking methods
        private void RegisterComplete(MenuItemSelection Command, String Context = "")
        {
            // Only the increment is under _CompleteLock. Command and Context are not read by this
            // method.
            _CompleteLock.WaitOne();
            ++total_RWs_complete;
            _CompleteLock.Release();

            // The percentage uses integer division on longs. Example: a total of 9 with 4 complete
            // and 3 processed gives 700 / 9 = 77.
            if (total_RWs_to_process > 0)
            {
                long pcnt = (100 * (total_RWs_complete + total_RWs_processed)) / total_RWs_to_process;
                int ppcnt = (int)pcnt;
                OperationStatusViewModel.OperationalProgress = ppcnt;
            }

            // Below the total, only progress is shown. Once the sum reaches the total, the dialog
            // switches to its finished state: processing off, progress back to 0, OK enabled and
            // Cancel hidden.
            if ((total_RWs_complete + total_RWs_processed) < total_RWs_to_process)
            {
                return;
            }

           
             
                // We can complete now...
                OperationStatusViewModel.ShowProcessing = false;
                OperationStatusViewModel.OperationalProgress = 0;
                OperationStatusViewModel.EnableOK = true;
                OperationStatusViewModel.ShowCancel = false;
                return;
        }

        /// <summary>
        /// Method for opening the configuration dialog
        /// </summary>
        /// <param name="pParameter"></param>
        private void OpenConfigurationDialog(string pParameter)
        {
            try
            {
                // A fresh ConfigurationViewModel replaces the current one on every open, and the
                // using block disposes it once OpenEmptyDialog returns, while the property keeps
                // that disposed instance. pParameter is not used.
                ConfigurationViewModel = new ConfigurationViewModel(this._container, this._eventAggregator, this._dialogService);

                using (ConfigurationViewModel)
                {
                    // The options are resolved from the container on each open and titled Options,
                    // sized to fit both width and height of the content.
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = "Options";
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;

                    _dialogService.OpenEmptyDialog(ConfigurationViewModel, _dialogOptions);
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Method for opening the user guide
        /// </summary>
        /// <param name="pParameter"></param>
        private void OpenUserGuideDialog(string pParameter)
        {
            
            try
            {
                // A relative file name is resolved against the process working directory and
                // opened with the application the shell associates with .pdf. A missing file or a
                // missing association ends in the catch below; pParameter is not used.
                Process.Start("RW Admin Console User Guide.pdf"); 
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
    }
}

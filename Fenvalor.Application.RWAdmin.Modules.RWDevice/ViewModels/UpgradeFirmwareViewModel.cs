/*
 * Drives a dialog that upgrades firmware on a set of selected devices, holding both the full
 * selection and a working list narrowed by upgrade mode, firmware file type or target version. The
 * FILE, FTP and AUTO mode setters each restart from the full selection, refilter it and reset the
 * credential fields and labels. The constructor resolves services, wires the commands, subscribes
 * to UpdateProgress, starts a ten-second timer, loads the revision list and normalises each
 * device's flags before picking a target version. Each timer tick advances Progress from elapsed
 * time, pulled forward by the ratio of completed tasks, while the progress area is visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;

using Unity;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;

using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Common.Events;

using Fenvalor.Application.RWAdmin.Services;

using System.ComponentModel;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpgradeFirmwareViewModel : BaseViewModel, IDisposable
    {
        #region Constants

        /// <summary>
        /// Property names passed to SetPropertyValue for change notification; each must match its
        /// property's name exactly, or bound controls will not refresh.
        /// </summary>
        private const string PROGRESS = "Progress";
        private const string PROGRESSVISIBILITY = "ProgressVisibility";
        private const string STATUS = "Status";
        private const string STATUSVISIBILITY = "StatusVisibility";
        private const string FILEPATH = "FilePath";
        private const string UPGRADEFIRMWAREBYFILE = "UpgradeFirmwareByFILE";
        private const string UPGRADEFIRMWAREBYFTP = "UpgradeFirmwareByFTP";
        private const string UPGRADEFIRMWAREBYAUTO = "UpgradeFirmwareByAUTO";
        private const string ISDOWNGRADEENABLED = "IsDowngradeEnabled";
        private const string ISPRESERVERNETWORKSETTINGS = "IsPreserverNetworkSettings";
        private const string ISPRESERVEDATA = "IsPreserveData";
        private const string ISOKBUTTONENABLE = "IsOKButtonEnable";
        private const string CLOSEORCANCEL = "CloseOrCancel";
        private const string TARGETVERSION = "TargetVersion";
        private const string TARGETDESCRIPTION = "TargetDescription";
        private const string FTPSERVERADDRESS = "FTPServerAddress";
        private const string FTPUSERNAME = "FTPUserName";
        private const string LBLFTPUSERNAME = "lblFTPUserName";
        private const string LBLFTPPASSWORD = "lblFTPPassword";
        private const string FTPPASSWORD = "FTPPassword";

        private const string SHOWPROCESSING = "ShowProcessing";

        private const string FIRMWAREUPGRADATIONSTATUSOFDEVICES = "FirmwareUpgradationStatusOfDevices";

        #endregion

        #region Private Members

        private IDialogService _dialogService = null;

        /// <summary>
        /// Static, so every instance shares the aggregator last passed to a constructor, though
        /// each instance subscribes its own UpdateProgress handler.
        /// </summary>
        private static IEventAggregator _eventAggregator;

        private IUnityContainer _container;
        private ILoggingService _loogingService;

        private EnterpriseLibLoggerAdapter _logger;

        private IDevicePassWordService _DevicePassWordService = null;

        /// <summary>
        /// Runs from construction until CloseDialog stops it; each tick drives the time-based
        /// progress estimate.
        /// </summary>
        private DispatcherTimer _ProgressTimer;

        /// <summary>
        /// Serves both as the timer interval in seconds and as the amount added to
        /// TotalProgressDuration per tick, so both durations count seconds.
        /// </summary>
        private int PROGRESS_TICK = 10;
        /// <summary>
        /// Elapsed and expected seconds for the progress bar; while MaxProgressDuration stays 0 the
        /// timer leaves Progress untouched.
        /// </summary>
        private int MaxProgressDuration = 0;
        private int TotalProgressDuration = 0;

        /// <summary>
        /// Completed-versus-total task counts; the tick uses them to move the bar ahead when real
        /// work outpaces the time estimate.
        /// </summary>
        private int TotalTasks = 0;
        private int CompletedTasks = 0;
        /// <summary>
        /// When true, the expected duration grows once half has elapsed, so the bar keeps slowing
        /// down and does not reach 100 on time alone.
        /// </summary>
        private bool bUsePerpetualProgress = false;
        private int MAX_SPAWNS = 15;

        public ShellAccess _ShellAccess;
        private string MasterFTPRW = null;


        private int _Progress = 0;
        private Visibility _ProgressVisibility = Visibility.Collapsed;
        private string _Status = string.Empty;
        private Visibility _StatusVisibility = Visibility.Collapsed;
        private string _FilePath = null;
        private bool _UpgradeFirmwareByFILE = false;
        private bool _UpgradeFirmwareByFTP = false;
        private bool _UpgradeFirmwareByAUTO = true;
        private bool _IsDowngradeEnabled = false;
        private bool _IsPreserverNetworkSettings = true;
        private bool _IsPreserveData = true;
        private bool _IsOKButtonEnable = true;
        private string _CloseOrCancel = null;
        private string _TargetVersion = null;
        private string _TargetDescription = null;
        private string _FTPServerAddress = null;
        private string _FTPUserName = null;
        private string _lblFTPUserName  = string.Empty;
        private string _lblFTPPassword = string.Empty;
        private string _FTPPassword = null;


        private DelegateCommand _IOK;
        private DelegateCommand _ICancel;
        private DelegateCommand _IOpenFileDialog;

        ThreadParameters lRootDeviceThreadParameters = null;
        #endregion

        private string _SafeFileName;

        /// <summary>
        /// Holds the fixed name the firmware is sent under, chosen from the file type or target
        /// mode, never the name the user picked.
        /// </summary>
        private string SafeFileName
        {
            get { return _SafeFileName; }
            set { _SafeFileName = value; }

        }

        #region Public Properties

        public DelegateCommand IOK
        {
            get { return this._IOK; }
            set { this._IOK = value; }
        }

        public DelegateCommand ICancel
        {
            get { return this._ICancel; }
            set { this._ICancel = value; }
        }
        public DelegateCommand IOpenFileDialog
        {
            get { return this._IOpenFileDialog; }
            set { this._IOpenFileDialog = value; }
        }

        public int Progress
        {
            get { return this._Progress; }
            // Set both by the timer tick and by the UpdateProgress event, so either path moves the
            // bound progress bar.
            set { this.SetPropertyValue<int>(ref this._Progress, value, UpgradeFirmwareViewModel.PROGRESS); }
        }

        public Visibility ProgressVisibility
        {
            get { return this._ProgressVisibility; }
            set { this.SetPropertyValue<Visibility>(ref this._ProgressVisibility, value, UpgradeFirmwareViewModel.PROGRESSVISIBILITY); }
        }

        public string Status
        {
            get { return this._Status; }
            set { this.SetPropertyValue<string>(ref this._Status, value, UpgradeFirmwareViewModel.STATUS); }
        }

        public Visibility StatusVisibility
        {
            get { return this._StatusVisibility; }
            set { this.SetPropertyValue<Visibility>(ref this._StatusVisibility, value, UpgradeFirmwareViewModel.STATUSVISIBILITY); }
        }


        public string FilePath
        {
            get { return this._FilePath; }
            set { this.SetPropertyValue<string>(ref this._FilePath, value, UpgradeFirmwareViewModel.FILEPATH); }
        }

        public bool UpgradeFirmwareByFILE
        {
            get { return this._UpgradeFirmwareByFILE; }
            set
            {
                // Only setting true triggers the reset below; setting false changes just the flag.
                this.SetPropertyValue<bool>(ref this._UpgradeFirmwareByFILE, value, UpgradeFirmwareViewModel.UPGRADEFIRMWAREBYFILE);
                {
                    if (UpgradeFirmwareByFILE == true)
                    {
                        // Restarts from the full selection so earlier type or version filters do
                        // not compound.
                        DeviceIpToUpgrade = DeviceIPPassedToUpgrade;

                        //Clear StatusOfDevices if NemFileItem,FTP,Auto checked
                        FirmwareUpgradationStatusOfDevices = new ObservableCollection<DeviceFirmwareUpgradationStatus>();

                        // File mode is limited to RW20 units until a file of another type is
                        // chosen.
                        DeviceIpToUpgrade = FilterDevicesByType(DeviceIpToUpgrade, UnitType.RW20);

                        FilePath = string.Empty;
                        FTPServerAddress = string.Empty;

                        if (DeviceIpToUpgrade != null && DeviceIpToUpgrade.Count > 0)
                        {
                            // The label names the first remaining device's IP; if filtering leaves
                            // no devices, the previous labels stay.
                            lblFTPUserName = Properties.Resources.lblRWFTPUserName + " ( " +DeviceIpToUpgrade[0] + " )";
                            lblFTPPassword = Properties.Resources.lblRWFTPPassword;
                        }
                        // File mode fills in the device's own account name and leaves the password
                        // for the user.
                        FTPUserName = "root";
                        FTPPassword = string.Empty;
                    }
                }
                
            }
        }

        public bool UpgradeFirmwareByFTP
        {
            get { return this._UpgradeFirmwareByFTP; }
            set
            {
                this.SetPropertyValue<bool>(ref this._UpgradeFirmwareByFTP, value, UpgradeFirmwareViewModel.UPGRADEFIRMWAREBYFTP);
                // Same reset as file mode, but the credentials belong to the external FTP site, so
                // the user name is cleared.
                if (UpgradeFirmwareByFTP == true)
                {
                    DeviceIpToUpgrade = DeviceIPPassedToUpgrade;

                    //Clear StatusOfDevices if NemFileItem,FTP,Auto checked
                    FirmwareUpgradationStatusOfDevices = new ObservableCollection<DeviceFirmwareUpgradationStatus>();  

                    DeviceIpToUpgrade = FilterDevicesByType(DeviceIpToUpgrade, UnitType.RW20);

                    FilePath = string.Empty;
                    FTPServerAddress = string.Empty;

                    if (DeviceIpToUpgrade != null && DeviceIpToUpgrade.Count > 0)
                    {
                        lblFTPUserName = Properties.Resources.lblFTPUserName;
                        lblFTPPassword = Properties.Resources.lblFTPSitePassword;
                    }
                    FTPUserName = string.Empty;
                    FTPPassword = string.Empty;
                }
            }
        }

        public bool UpgradeFirmwareByAUTO
        {
            get { return this._UpgradeFirmwareByAUTO; }
            set
            {
                this.SetPropertyValue<bool>(ref this._UpgradeFirmwareByAUTO, value, UpgradeFirmwareViewModel.UPGRADEFIRMWAREBYAUTO);
                // Unlike the other modes, this keeps the status list, file path and server address
                // and only refilters by the current TargetVersion.
                if (UpgradeFirmwareByAUTO == true)
                {
                    DeviceIpToUpgrade = DeviceIPPassedToUpgrade;
                    DeviceIpToUpgrade = FilterDevicesByVersion(DeviceIpToUpgrade, TargetVersion);
                    FTPUserName = "root";
                }
            }
        }

        /// <summary>
        /// These three setters skip SetPropertyValue, so changes made in code raise no notification
        /// and the view will not refresh.
        /// </summary>
        public bool IsDowngradeEnabled
        {
            get { return this._IsDowngradeEnabled; }
            set {  this._IsDowngradeEnabled = value; }
        }

        public bool IsPreserverNetworkSettings
        {
            get { return this._IsPreserverNetworkSettings; }
            set { this._IsPreserverNetworkSettings = value; }
        }

        public bool IsPreserveData
        {
            get { return this._IsPreserveData; }
            set { this._IsPreserveData = value; }
        }

        public bool IsOKButtonEnable
        {
            get { return this._IsOKButtonEnable; }
            set { this.SetPropertyValue<bool>(ref this._IsOKButtonEnable, value, UpgradeFirmwareViewModel.ISOKBUTTONENABLE); }
        }

        public string CloseOrCancel
        {
            get { return this._CloseOrCancel; }
            set { this.SetPropertyValue<string>(ref this._CloseOrCancel, value, UpgradeFirmwareViewModel.CLOSEORCANCEL); }
        }

        public string TargetVersion
        {
            get { return this._TargetVersion; }
            set{
                this.SetPropertyValue<string>(ref this._TargetVersion, value, UpgradeFirmwareViewModel.TARGETVERSION);               
                // Every assignment refilters the full selection by version regardless of the
                // active mode, replacing any type-based filtering already applied.
                DeviceIpToUpgrade=DeviceIPPassedToUpgrade;                
                DeviceIpToUpgrade= FilterDevicesByVersion(DeviceIpToUpgrade, TargetVersion);
                // Version-based upgrades always use the RW20 file name.
                SafeFileName = "upgrade.cpio.gz";
            }
        }

        public string TargetDescription
        {
            get { return this._TargetDescription; }
            set { 
                this.SetPropertyValue<string>(ref this._TargetDescription, value, UpgradeFirmwareViewModel.TARGETDESCRIPTION);
                SafeFileName = "upgrade.cpio.gz";
            }
        }

        public string FTPServerAddress
        {
            get { return this._FTPServerAddress; }
            set { this.SetPropertyValue<string>(ref this._FTPServerAddress, value, UpgradeFirmwareViewModel.FTPSERVERADDRESS); }
        }

        public string FTPUserName
        {
            get { return this._FTPUserName; }
            set { this.SetPropertyValue<string>(ref this._FTPUserName, value, UpgradeFirmwareViewModel.FTPUSERNAME); }

        }
        public string lblFTPUserName
        {
            get { return this._lblFTPUserName; }
            set { this.SetPropertyValue<string>(ref this._lblFTPUserName, value, UpgradeFirmwareViewModel.LBLFTPUSERNAME); }
        }

        public string lblFTPPassword
        {
            get { return this._lblFTPPassword; }
            set { this.SetPropertyValue<string>(ref this._lblFTPPassword, value, UpgradeFirmwareViewModel.LBLFTPPASSWORD); }
        }

        public string FTPPassword
        {
            get { return this._FTPPassword; }
            set { this.SetPropertyValue<string>(ref this._FTPPassword, value, UpgradeFirmwareViewModel.FTPPASSWORD); }
        }

        public MenuItemSelection LogName
        {
            get;
            set;
        }

        /// <summary>
        /// Working list of device IPs for the current mode; filters replace it, always starting
        /// from DeviceIPPassedToUpgrade.
        /// </summary>
        public List<String> DeviceIpToUpgrade
        {
            get;
            set;
        }
        /// <summary>
        /// Full original selection, kept as a separate list so every mode switch and file choice
        /// can refilter from scratch.
        /// </summary>
        public List<String> DeviceIPPassedToUpgrade
        {
            get;
            set;
        }
        public string _Prev_FTP_Master
        {
            get;
            set;
        }
        public string _Prev_FilePath
        {
            get;
            set;
        }
        public string ActiveUpgradeVersion
        {
            get;
            set;
        }
        public string RequiredUpgradeVersion
        {
            get;
            set;
        }
        public List<RWRevision> MasterRevisionList { get; set; }
        public List<RWUnit> SelectedDevices { get; set; }

        private int DeviceCountToUpgrade
        {
            get;
            set;
        }
        private int DeviceCountToComplete
        {
            get;
            set;
        }

        private bool _ShowProcessing;

        public bool ShowProcessing
        {
            get { return this._ShowProcessing; }
            set { this.SetPropertyValue<bool>(ref this._ShowProcessing, value, UpgradeFirmwareViewModel.SHOWPROCESSING); }
        }

        private ObservableCollection<DeviceFirmwareUpgradationStatus> _FirmwareUpgradationStatusOfDevices = new ObservableCollection<DeviceFirmwareUpgradationStatus>();

        public ObservableCollection<DeviceFirmwareUpgradationStatus> FirmwareUpgradationStatusOfDevices
        {
            get { return this._FirmwareUpgradationStatusOfDevices; }
            set { this.SetPropertyValue<ObservableCollection<DeviceFirmwareUpgradationStatus>>(ref this._FirmwareUpgradationStatusOfDevices, value, UpgradeFirmwareViewModel.FIRMWAREUPGRADATIONSTATUSOFDEVICES); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Any failure here, including a device that is not RoomWizardDeviceProperties or a null
        /// device list, is passed to the exception handler and logged, leaving the dialog partly
        /// initialised.
        /// </summary>
        public UpgradeFirmwareViewModel(IUnityContainer container, IEventAggregator eventAggregator, IDialogService dialogService, List<RWUnit> pSelectedDevices)
        {
            try
            {
                _container = container;

                _loogingService = _container.Resolve<ILoggingService>();

                _logger = EnterpriseLibLoggerAdapter.GetInstance();

                // Assign local objects
                this._dialogService = dialogService;

                //Initilaize for the password
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();


                // Cancel and the file dialog share the CanExecuteCancel predicate; OK runs the
                // upgrade under its own CanExecute.
                this.ICancel = new DelegateCommand(CloseDialog, CanExecuteCancel);
                this.IOK = new DelegateCommand(UpgradeFirmWare, CanExecute);
                this.IOpenFileDialog = new DelegateCommand(OpenFirmwareFileDialog, CanExecuteCancel);

                //Subscribe for the UpdateProgress
                if (eventAggregator != null)
                {
                    _eventAggregator = eventAggregator;
                    // With no aggregator, externally published progress is never received and only
                    // the timer moves the bar.
                    _eventAggregator.GetEvent<UpdateProgress>().Subscribe(UpdateProgress);
                }

                _ProgressTimer = new DispatcherTimer();
                _ProgressTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                // TimeSpan(0, 0, 10) is ten seconds; the timer starts before any progress is
                // visible, and ticks do nothing until ProgressVisibility is Visible.
                _ProgressTimer.Interval = new TimeSpan(0, 0, PROGRESS_TICK);
                _ProgressTimer.Start();

                this.FilePath = string.Empty;
                this.FTPUserName = string.Empty;
                this.FTPPassword = string.Empty;
                // Two separate ToList calls give two independent lists, so narrowing the working
                // list leaves the full selection intact.
                this.DeviceIpToUpgrade = pSelectedDevices.Select(x => ((RoomWizardDeviceProperties)x).IP).ToList();
                this.DeviceIPPassedToUpgrade = pSelectedDevices.Select(x => ((RoomWizardDeviceProperties)x).IP).ToList();
                this.SelectedDevices = pSelectedDevices;

                this.lblFTPUserName = Properties.Resources.lblFTPUserName;
                this.lblFTPPassword = Properties.Resources.lblFTPPassword;
                this.CloseOrCancel = Properties.Resources.lblCancel;

                // Must be set before GetMasterVersionList, whose failure path calls Clear on this
                // list.
                this.MasterRevisionList = new List<RWRevision>();

                GetMasterVersionList();
               
                // Resets per-device flags each time the dialog opens; runs before TargetVersion is
                // assigned, so the devices already carry these values when the setter's version
                // filter runs.
                foreach (RWUnit d in SelectedDevices)
                {
                    // An empty version or one that converts to 0 marks the device as abandoned and
                    // relabels its version.
                    if ((((RoomWizardDeviceProperties)d).Version == "") || (Helper.VersionAsNumber(((RoomWizardDeviceProperties)d).Version) == 0))
                    {
                        ((RoomWizardDeviceProperties)d).Version = "Unknown Version";
                        ((RoomWizardDeviceProperties)d).IsAbandoned = true;
                        _loogingService.LogAction("Abandoned due to: " + ((RoomWizardDeviceProperties)d).Version);
                    }
                    else
                    {
                        ((RoomWizardDeviceProperties)d).IsAbandoned = false;
                    }
                    ((RoomWizardDeviceProperties)d).IsAlive = true;
                    ((RoomWizardDeviceProperties)d).IsInError = false;
                    ((RoomWizardDeviceProperties)d).IsWaitingForReady = false;
                }
                // The field starts true, so version selection runs here, and the TargetVersion
                // setter refilters the device list as it is assigned.
                if (UpgradeFirmwareByAUTO)
                {
                    try
                    {
                        // The first revision is the fallback; an empty list throws here and falls
                        // into the catch below.
                        TargetVersion = MasterRevisionList[0].Version;
                        TargetDescription = MasterRevisionList[0].Description;

                        // Only the first revision flagged IsRecommended is taken; e.g. if entries
                        // 1 and 2 are both flagged, entry 1 wins.
                        for (int i = 0; i < MasterRevisionList.Count; i++)
                        {
                            if (MasterRevisionList[i].IsRecommended)
                            {
                                TargetVersion = MasterRevisionList[i].Version;
                                TargetDescription = MasterRevisionList[i].Description;
                                break;
                            }
                        }
                    }
                    catch
                    {
                        // With no usable revision list, the devices are filtered against a null
                        // version.
                        DeviceIpToUpgrade = FilterDevicesByVersion(DeviceIpToUpgrade, null);
                    }
                }
                else
                {
                    DeviceIpToUpgrade = ShowAllDevices(DeviceIpToUpgrade);
                }

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion

        #region Public Delegate Methods
        /// <summary>
        /// Estimates progress from elapsed time while the progress area is visible, and swallows
        /// every exception so a failed tick never reaches the dispatcher.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (ProgressVisibility == Visibility.Visible)
                {
                    if (MaxProgressDuration != 0)
                    {
                        // Example: MaxProgressDuration 300 and TotalProgressDuration 140 become
                        // 150 seconds here, which gives 50 percent.
                        TotalProgressDuration += PROGRESS_TICK;
                        if (MaxProgressDuration > TotalProgressDuration)
                        {
                            // Example: with Max 100 and Total 60, Max grows to 110, giving
                            // (100*60)/110 = 54 in integer math instead of 60.
                            if ((bUsePerpetualProgress == true) && (TotalProgressDuration * 2 > MaxProgressDuration))
                            {
                                MaxProgressDuration += PROGRESS_TICK;
                            }
                            int Value = (100 * TotalProgressDuration) / MaxProgressDuration;
                            // Catch-up example: with 3 of 5 tasks done, the proposal is 60 against
                            // a time value of 50, so Total becomes 60*300/100 = 180 and the bar
                            // shows 60.
                            if ((CompletedTasks > 0) && (TotalTasks != 0) && (MaxProgressDuration > 0) && (ProgressVisibility == Visibility.Visible))
                            {
                                int proposedValue = (100 * CompletedTasks) / TotalTasks;
                                int proposedValue2 = (100 * TotalProgressDuration) / MaxProgressDuration;
                                if (proposedValue > proposedValue2)
                                {
                                    TotalProgressDuration = (proposedValue * MaxProgressDuration) / 100;  
                                }
                            }
                            // Once Total reaches Max without the perpetual mode, this line is
                            // skipped and the bar stays at its last value.
                            UpdateProgress((100 * TotalProgressDuration) / MaxProgressDuration);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Also the handler for the UpdateProgress event, so publishers can set a percentage
        /// directly.
        /// </summary>
        private void UpdateProgress(int value)
        {
            this.Progress = value;
        }

        #endregion

        #region Private Methods

        private void GetMasterVersionList()
        {
            try
            {
                // Reads the RW20 revision list from a relative path; any failure leaves an empty
                // list.
                this.MasterRevisionList = Helper.DeserializeObject<List<RWRevision>>("SC_FW\\RW20\\Revisions.xml");
            }
            catch
            {
                // Clears the list the constructor created, so callers can test for an empty list
                // rather than null.
                this.MasterRevisionList.Clear();
            }
        }

        private void CloseDialog()
        {
            try
            {
                // Stopped first so no tick updates progress on a dialog that is closing.
                _ProgressTimer.Stop();
                this._dialogService.CloseEmptyDialog();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void OpenFirmwareFileDialog()
        {
            try
            {
                using (System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog())
                {
                    ofd.Filter = Properties.Resources.msgFileFilter;
                    ofd.Title = Properties.Resources.msgUploadFirmwareFile;
                    System.Windows.Forms.DialogResult result = ofd.ShowDialog();
                    // Cancelling or choosing no file clears both the path and the send name and
                    // keeps the device list as it was.
                    if (result == System.Windows.Forms.DialogResult.OK && ofd != null && !string.IsNullOrEmpty(ofd.FileName))
                    {
                        this.FilePath = ofd.FileName;
                        SafeFileName = ofd.SafeFileName;
                    }
                    else
                    {
                        this.FilePath = string.Empty;
                        SafeFileName = string.Empty;
                        return;
                    }
                }

                UnitType type = UnitType.RW20; //Default value
                // Maps the chosen file to a unit type by suffix, case-sensitively: "fw.tar.gz"
                // selects RW10, while "fw.cpio.gz" or "FW.TAR.GZ" select RW20.
                if (SafeFileName.EndsWith("tar.gz"))
                {                    
                    SafeFileName = "roomwizardfirmware.tar.gz";
                    type = UnitType.RW10;
                }
                else
                {                    
                    SafeFileName = "upgrade.cpio.gz";
                }

                // Filters the original selection, so picking a second file of another type
                // is not narrowed by what earlier filters already left.
                DeviceIpToUpgrade=FilterDevicesByType(DeviceIPPassedToUpgrade, type);
                // If no selected device fits the file's unit type, the error is shown and the
                // button becomes Close, leaving the working list empty or null.
                if (DeviceIpToUpgrade == null || DeviceIpToUpgrade.Count == 0)
                {
                    this._dialogService.OpenErrorDialog(Properties.Resources.msgSelectDevicesSupportingFirmwareFile);
                    this.CloseOrCancel = Properties.Resources.lblClose;
                    return;
                }

                //if RW connect and Firmware file Changed ,Populate RW FTP UserName
                if (UpgradeFirmwareByFILE)
                {
                    // In file mode the label is recomputed because the first remaining device may
                    // differ after refiltering by type.
                    this.lblFTPUserName = Properties.Resources.lblRWFTPUserName + "( " + DeviceIpToUpgrade[0]  +" )";
                }
               
            }
            catch (Exception ex)
            {
                // Any failure, including one from the file dialog itself, is reported and logged,
                // not rethrown.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion
    }
}

/*
 * Sets a new root password on a list of devices and reports a status row for each. The constructor
 * builds the rows and starts a 100 ms DispatcherTimer. Once OK is confirmed, counters and bReady
 * are armed and each tick moves one device from ActiveDevices into Start_Each_Process. That method
 * either marks the device skipped or hands it to a BackgroundWorker, whose completion handler
 * rewrites the row and counters. Whichever path brings DeviceCountToUpgrade to zero calls
 * FinalizeStatus and saves the password for the devices that succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Threading;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System.Collections.ObjectModel;
using System.Timers;
using System.Net.NetworkInformation;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpdateRootPasswordViewModel : BaseViewModel, IDisposable
    {
        #region Constants
        /// <summary>
        /// Each constant is the name passed to change notification for the matching property, so
        /// renaming a property means renaming its constant too, or the bindings stop updating.
        /// </summary>
        private const string BSHOWPW = "bShowPW";
        private const string PEEKTXT = "PeekTxt";
        private const string PROGRESS = "Progress";
        private const string PROGRESSVISIBILITY = "ProgressVisibility";
        private const string STATUS = "Status";
        private const string STATUSVISIBILITY = "StatusVisibility";
        private const string CREDENTIAL_FILE_PATH = @"Data\Credentials.xml";
        private const string ISOKBUTTONENABLE = "IsOKButtonEnable";
        private const string CLOSEORCANCEL = "CloseOrCancel";
        private const string ROOTPASSWORD = "RootPassword";
        private const string ROOTPASSWORD2 = "RootPassword2";
        private const string COMPLEXITY = "Complexity";
        private const string CAPITAL = "Capital";
        private const string LOWER = "Lower";
        private const string SPECIAL = "Special";
        private const string NUMBER = "Number";
        private const string LENGTH = "Length";
        private const string STATUSCOLOR = "StatusColor";
        private const string STATUSFONT = "StatusFont";
        private const string SHOWPROCESSING = "ShowProcessing";
        private const string INVALIDCHARACTERSNOTE = "InvalidCharactersNote";
        private const string UPDATEROOTPASSWORDSTATUSOFDEVICES = "UpdateRootPasswordStatusOfDevices";
        #endregion

        /// <summary>
        /// These commands are created in the constructor. OK runs UpdatePasswordOfDevices while
        /// IsValid holds, Cancel always runs CloseDialog, and the peek command runs ToggleShowPW
        /// while bEnablePeek is true.
        /// </summary>
        public DelegateCommand IOK { get; set; } 
        public DelegateCommand ICancel { get; set; }
        public DelegateCommand IShowPW { get; set; }

        /// <summary>
        /// This starts true, but the constructor sets it false through the property, so the dialog
        /// opens with the password hidden and a notification raised.
        /// </summary>
        private bool _bShowPW = true;
        public bool bShowPW
        {
            get
            {
                return _bShowPW;
            }
            set
            {
                SetPropertyValue(ref _bShowPW, value, BSHOWPW);
            }
        }
        /// <summary>
        /// Only CanExecutePeek reads this; the constructor sets it true.
        /// </summary>
        public bool bEnablePeek { get; set; }

        private string _PeekTxt = "";
        public string PeekTxt
        {
            get
            {
                return _PeekTxt;
            }
            set
            {
                SetPropertyValue(ref _PeekTxt, value, PEEKTXT);
            }
        }

        /// <summary>
        /// Percent shown by the progress bar, normally CompletedTasks * 100 / TotalTasks as
        /// computed in Start_Each_Process.
        /// </summary>
        private int _Progress = 0;
        public int Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                SetPropertyValue(ref _Progress, value, PROGRESS);
            }
        }
        /// <summary>
        /// This stays Collapsed until OK is confirmed. The tick handler starts devices only while
        /// it is Visible, and FinalizeStatus sets it Hidden, which ends both device starts and
        /// timed progress.
        /// </summary>
        private Visibility _ProgressVisibility = Visibility.Collapsed;
        public Visibility ProgressVisibility
        {
            get
            {
                return _ProgressVisibility;
            }
            set
            {
                SetPropertyValue(ref _ProgressVisibility, value, PROGRESSVISIBILITY);
            }
        }

        private string _Status = string.Empty;
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                SetPropertyValue(ref _Status, value, STATUS);
            }
        }
        private Visibility _StatusVisibility = Visibility.Collapsed;
        public Visibility StatusVisibility
        {
            get
            {
                return _StatusVisibility;
            }
            set
            {
                SetPropertyValue(ref _StatusVisibility, value, STATUSVISIBILITY);
            }
        }

        /// <summary>
        /// This is cleared when an update is confirmed and again in FinalizeStatus; nothing in this
        /// class sets it back to true.
        /// </summary>
        private bool _IsOKButtonEnable = true;
        public bool IsOKButtonEnable
        {
            get
            {
                return _IsOKButtonEnable;
            }
            set
            {
                SetPropertyValue(ref _IsOKButtonEnable, value, ISOKBUTTONENABLE);
            }
        }
        /// <summary>
        /// Caption for the close button: Cancel at first, Close after FinalizeStatus. CloseDialog
        /// runs behind it either way.
        /// </summary>
        private string _CloseOrCancel = null;
        public string CloseOrCancel
        {
            get
            {
                return _CloseOrCancel;
            }
            set
            {
                SetPropertyValue(ref _CloseOrCancel, value, CLOSEORCANCEL);
            }
        }

        /// <summary>
        /// Workers read this property when they run, and the final save reads it again; it is not
        /// copied when OK is pressed.
        /// </summary>
        private string _RootPassword = string.Empty;
        public string RootPassword
        {
            get
            {
                return _RootPassword;
            }
            set
            {
                SetPropertyValue(ref _RootPassword, value, ROOTPASSWORD);
            }
        }
        private string _RootPassword2 = string.Empty;
        public string RootPassword2
        {
            get
            {
                return _RootPassword2;
            }
            set
            {
                SetPropertyValue(ref _RootPassword2, value, ROOTPASSWORD2);
            }
        }
        /// <summary>
        /// The six indicator strings hold the colour names "Red" or "Green", written by Validate.
        /// Unlike the properties above, their setters raise notification on every assignment,
        /// whether or not the value changed.
        /// </summary>
        private string _Complexity = "Red";
        public string Complexity
        {
            get
            {
                return _Complexity;
            }
            set
            {
                _Complexity = value;
                RaisePropertyChanged(COMPLEXITY);
            }
        }
        private string _Capital = "Red";
        public string Capital
        {
            get
            {
                return _Capital;
            }
            set
            {
                _Capital = value;
                RaisePropertyChanged(CAPITAL);
            }
        }
        private string _Lower = "Red";
        public string Lower
        {
            get
            {
                return _Lower;
            }
            set
            {
                _Lower = value;
                RaisePropertyChanged(LOWER);
            }
        }
        private string _Special = "Red";
        public string Special
        {
            get
            {
                return _Special;
            }
            set
            {
                _Special = value;
                RaisePropertyChanged(SPECIAL);
            }
        }
        private string _Number = "Red";
        public string Number
        {
            get
            {
                return _Number;
            }
            set
            {
                _Number = value;
                RaisePropertyChanged(NUMBER);
            }
        }
        private string _Length = "Red";
        public string Length
        {
            get
            {
                return _Length;
            }
            set
            {
                _Length = value;
                RaisePropertyChanged(LENGTH);
            }
        }
        /// <summary>
        /// Colour name for the status text. It is "Black" at first, then "Red" or "Green" from
        /// FinalizeStatus, briefly swapped with "White" while flashing.
        /// </summary>
        private string _StatusColor = "Black";
        public string StatusColor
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
        /// <summary>
        /// Font size kept as a string; FinalizeStatus raises it from "12" to "20".
        /// </summary>
        private string _StatusFont = "12";
        public string StatusFont
        {
            get
            {
                return _StatusFont;
            }
            set
            {
                SetPropertyValue(ref _StatusFont, value, STATUSFONT);
            }
        }
        /// <summary>
        /// This list is recreated when OK is confirmed and filled by the completion handler; its
        /// IPs are passed to AddMultipleDevicePasswords when the run ends.
        /// </summary>
        public List<RWUnit> DeviceIpToUpgrade { get; set; }
        public List<RWUnit> SelectedDevices { get; set; } //Selected 
        /// <summary>
        /// Counts devices not yet resolved. It drops by one for a skipped device, a finished
        /// worker, or a start that throws, and whichever path takes it to zero finalizes. E.g. with
        /// 3 devices, one skipped and two finished, it goes 3, 2, 1, 0.
        /// </summary>
        private int DeviceCountToUpgrade { get; set; }
        private int DeviceFailureCount { get; set; }
        /// <summary>
        /// Queue of devices not yet started. The tick handler takes from the front, so devices
        /// start in the order they were selected.
        /// </summary>
        public List<RWUnit> ActiveDevices { get; set; }
        private int PROGRESS_TICK = 100;
        private int MaxProgressDuration = 0;
        private int TotalProgressDuration = 0;
        /// <summary>
        /// TotalTasks is the selected count. CompletedTasks rises once per Start_Each_Process call,
        /// not per finished worker, so the bar can show 100 while workers are still running.
        /// </summary>
        private int TotalTasks = 0;
        private int CompletedTasks = 0;
        private bool bUsePerpetualProgress = false;
        /// <summary>
        /// Countdowns in timer ticks for the password peek and the status flash; zero means
        /// inactive.
        /// </summary>
        private int PW_Ticks = 0;
        private int FLASH_Ticks = 0;
        /// <summary>
        /// bReady is set when OK is confirmed. bStarted is set once the queue is found empty, after
        /// which the tick handler starts no more devices.
        /// </summary>
        private bool bReady { get; set; }
        private bool bStarted { get; set; }
        /// <summary>
        /// Holds the real status colour while the flash shows white.
        /// </summary>
        private string SavedColor = "";
        /// <summary>
        /// True from a confirmed OK until FinalizeStatus.
        /// </summary>
        private bool _ShowProcessing = false;
        public bool ShowProcessing
        {
            get
            {
                return _ShowProcessing;
            }
            set
            {
                SetPropertyValue(ref _ShowProcessing, value, SHOWPROCESSING);
            }
        }

        private string _InvalidCharactersNote = string.Empty;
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

        /// <summary>
        /// Both are filled by the constructor. Validate rejects a password containing any list
        /// entry, and the builder holds the same entries joined by spaces for the error message and
        /// the note.
        /// </summary>
        private List<string> invalidCharactersList = new List<string>();
        private StringBuilder invalidCharacters = new StringBuilder();

        /// <summary>
        /// One row per selected device, in selection order. Rows are found by DeviceIP and replaced
        /// in place as the device moves from ready to in progress to a final state.
        /// </summary>
        private ObservableCollection<UpdateRootPasswordStatus> _UpdateRootPasswordStatusStatusOfDevices =
                                                            new ObservableCollection<UpdateRootPasswordStatus>();
        public ObservableCollection<UpdateRootPasswordStatus> UpdateRootPasswordStatusStatusOfDevices
        {
            get
            {
                return _UpdateRootPasswordStatusStatusOfDevices;
            }
            set
            {
                SetPropertyValue(ref _UpdateRootPasswordStatusStatusOfDevices, value, UPDATEROOTPASSWORDSTATUSOFDEVICES);
            }
        }

        /// <summary>
        /// Every selected device gets a "ready" row and a place in ActiveDevices; the timer starts
        /// here but does nothing with devices until OK sets bReady.
        /// </summary>
        public UpdateRootPasswordViewModel(IUnityContainer container, IEventAggregator eventAggregator, IDialogService dialogService, List<RWUnit> pSelectedDevices)
        {
            try
            {
                _container = container;
                // The password service resolved here is used both to read each device's stored
                // password and to save or remove passwords after the update.
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _dialogService = dialogService;
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();
                ICancel = new DelegateCommand(CloseDialog, CanExecuteCancel);
                IOK = new DelegateCommand(UpdatePasswordOfDevices, CanExecute);
                IShowPW = new DelegateCommand(ToggleShowPW, CanExecutePeek);
                if (eventAggregator != null)
                {
                    _eventAggregator = eventAggregator;
                }
                // The timer runs for the dialog's whole life, not only during an update, because
                // it also ends the password peek.
                _ProgressTimer = new DispatcherTimer();
                _ProgressTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                // PROGRESS_TICK is in milliseconds, so the timer fires every 100 ms; all tick
                // counts below are derived from it.
                _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, PROGRESS_TICK);
                _ProgressTimer.Start();
                PeekTxt = "Peek @ PW";
                bShowPW = false;
                bEnablePeek = true;
                DeviceCountToUpgrade = 0;
                DeviceFailureCount = 0;
                ActiveDevices = new List<RWUnit>();
                bReady = false;
                bStarted = false;
                SelectedDevices = pSelectedDevices;
                // A null device list makes this loop throw; the catch logs it, and the dialog is
                // left with no rows and without the caption and forbidden-entry list set below.
                foreach (RWUnit lDevice in SelectedDevices)
                {
                    UpdateRootPasswordStatusStatusOfDevices.Add(new UpdateRootPasswordStatus(lDevice.IP, Resources.DeviceStatusReadyToUpdate , lDevice.Name, ""));
                    ActiveDevices.Add(lDevice);
                } 
                CloseOrCancel = Resources.lblCancel;
                // The space-separated list is split into single-character tokens that Validate
                // rejects; the backslash is escaped once, so the token is one backslash.
                invalidCharactersList = "\" ' < > & ( ) { } [ ] \\ /".Split(' ').ToList();
                foreach (string str in invalidCharactersList)
                {
                    invalidCharacters.Append(str + ' ');
                }
                // The note is the token list with a trailing space after each token, followed by
                // the sentence, so the last token and "characters" stay separated.
                InvalidCharactersNote = Convert.ToString(invalidCharacters) + "characters are not allowed.";
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #region Private 
        /// <summary>
        /// Runs on the UI thread, so status rows and counters it touches need no locking against
        /// the worker completion handler, which also returns on this thread.
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Each tick swaps StatusColor between white and the saved colour; 10 ticks give
                // about one second of flashing after FinalizeStatus.
                if (FLASH_Ticks > 0)
                {
                    FLASH_Ticks--;
                    // The first flash tick saves the current colour and shows white, the next
                    // restores it, and so on. E.g. 10 ticks after a red result give five white
                    // blinks, and the restore on the last tick keeps the text from ending white.
                    if (StatusColor.Equals("White"))
                        StatusColor = SavedColor;
                    else
                    {
                        SavedColor = StatusColor;
                        StatusColor = "White";
                    }
                    if (!(FLASH_Ticks > 0))
                        StatusColor = SavedColor;
                }
                // PW_Ticks counts down the peek window; reaching zero calls ToggleShowPW to hide
                // the password again.
                if (PW_Ticks > 0)
                {
                    // The countdown runs only after a peek starts, so reaching zero always finds
                    // bShowPW true, and the toggle hides the password.
                    PW_Ticks--;
                    if (!(PW_Ticks > 0))
                        ToggleShowPW();
                }
                // Device starts and timed progress happen only after OK has made the bar visible;
                // the flash and peek above run regardless.
                if (ProgressVisibility == Visibility.Visible)
                {
                    // Only one device is started per tick, which spreads connection attempts 100
                    // ms apart; once ActiveDevices is empty, bStarted stops further starts.
                    if (bReady && !bStarted)
                    {
                        if (ActiveDevices.Count > 0)
                        {
                            RWUnit lDevice = ActiveDevices.ElementAt(0);
                            ActiveDevices.RemoveAt(0);
                            // This snapshot lets the catch tell whether Start_Each_Process already
                            // decremented the count before throwing. E.g. if the ShellAccess
                            // constructor throws with 3 remaining, the count is still 3 and drops
                            // to 2 here; a throw after the skip branch leaves it alone.
                            int lRemaining = DeviceCountToUpgrade;
                            try
                            {
                                Start_Each_Process(lDevice);
                            }
                            catch (Exception ex)
                            {
                                RWExceptionHandler.HandleException(ex);
                                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                                if (DeviceCountToUpgrade == lRemaining)
                                {
                                    DeviceCountToUpgrade--;
                                    if (DeviceCountToUpgrade == 0)
                                    {
                                        FinalizeStatus();
                                        _DevicePassWordService.AddMultipleDevicePasswords(DeviceIpToUpgrade.Select(x => x.IP).ToList(), RootPassword);
                                    }
                                }
                            }
                        }
                        else
                            bStarted = true;
                    }
                    // MaxProgressDuration is never set above zero in this class, so the time-based
                    // branch below does not run; progress comes from Start_Each_Process.
                    if (MaxProgressDuration !=0)
                    {
                        TotalProgressDuration += PROGRESS_TICK;
                        if (MaxProgressDuration > TotalProgressDuration)
                        {
                            // With perpetual mode on, once more than half has elapsed the maximum
                            // grows by one tick each tick, so the bar keeps creeping instead of
                            // reaching 100.
                            if(bUsePerpetualProgress)
                                if (TotalProgressDuration * 2 > MaxProgressDuration)
                                    MaxProgressDuration = MaxProgressDuration + PROGRESS_TICK;

                            // With 2000 ms of 4000 ms elapsed this gives 50.
                            int Value1 = 100 * TotalProgressDuration / MaxProgressDuration;
                            if (CompletedTasks > 0 &&
                                TotalTasks != 0 &&
                                MaxProgressDuration > 0 &&
                                ProgressVisibility == Visibility.Visible)
                            {
                                // If more tasks are done than time suggests, elapsed time jumps
                                // forward, e.g. 3 of 4 tasks with max 4000 sets it to 3000.
                                int Value2 = 100 * CompletedTasks / TotalTasks;
                                int Value3 = 100 * TotalProgressDuration / MaxProgressDuration;
                                if (Value2 > Value3)
                                    TotalProgressDuration = Value2 * MaxProgressDuration / 100;
                            }
                            UpdateProgress(100 * TotalProgressDuration / MaxProgressDuration);
                        }
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Called once DeviceCountToUpgrade reaches zero, either from a skipped device or a
        /// finished worker.
        /// </summary>
        private void FinalizeStatus()
        {
            // The success text set here is replaced outright when any device failed, and extended
            // when all succeeded.
            Status = Resources.msgRootPasswordUpgradationSucceed;
            StatusFont = "20";
            if (DeviceFailureCount != 0)
            {
                // DeviceFailureCount starts at the device count and only drops on success, so
                // skipped, failed and errored devices all count here.
                Status = DeviceFailureCount.ToString() + " Device(s) failed to update PW.\nScroll table to see results!";
                StatusColor = "Red";
            }
            else
            {
                Status += "\nSuccessful on all Device(s).";
                StatusColor = "Green";
            }
            // Hiding the bar stops the tick handler from starting devices; clearing OK and
            // switching the caption leave closing as the only action.
            ProgressVisibility = Visibility.Hidden;
            ShowProcessing = false;
            IsOKButtonEnable = false;
            CloseOrCancel = Resources.lblClose;
            // 1000 / 100 gives 10 flash ticks.
            FLASH_Ticks = 1000 / PROGRESS_TICK;
        }
        private void UpdateProgress(int value)
        {
            Progress = value;
        }
        void CloseDialog()
        {
            try
            {
                // The timer is stopped before the dialog closes, so no further ticks touch this
                // view model.
                _ProgressTimer.Stop();
                _dialogService.CloseEmptyDialog();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Showing the password starts a 5000 / 100 = 50 tick window, so it hides itself after
        /// about five seconds; hiding clears the window.
        /// </summary>
        private void ToggleShowPW()
        {
            try
            {
                if (bShowPW)
                {
                    PeekTxt = "Peek @ PW";
                    // Clearing the countdown on a manual hide stops the timer from toggling again
                    // later, which would show the password.
                    PW_Ticks = 0;
                }
                else
                {
                    PeekTxt = "Hide PW";
                    PW_Ticks = 5000/PROGRESS_TICK;
                }
                bShowPW = !bShowPW;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Only sets up state; the timer tick starts the devices once bReady is true and the
        /// progress bar is visible.
        /// </summary>
        void UpdatePasswordOfDevices()
        {
            try
            {
                bool? dialogResult = _dialogService.OpenWarningDialog(Resources.msgConfirmUpdatingRootPassword);
                // Anything but an explicit true, a dialog closed without an answer included,
                // cancels the update.
                if (dialogResult != true)
                {
                    // The cancellation is written to the trace log and to both the action and
                    // error logs, and is shown as the status.
                    _logger.Log(Resources.msgUserCancelUpdatingrootPassword, Category.Info, Priority.Low);
                    _loogingService.LogAction(Resources.msgUserCancelUpdatingrootPassword);
                    _loogingService.LogError(Resources.msgUserCancelUpdatingrootPassword);
                    Status = Resources.msgUserCancelUpdatingrootPassword;
                    return;
                }
                // These run before the device check, so even with no devices the dialog shows
                // processing and OK is cleared.
                ShowProcessing = true;
                Status = Resources.mspProcessing;
                StatusVisibility = Visibility.Visible;
                Progress = 0;
                IsOKButtonEnable = false;
                if (SelectedDevices != null &&
                    SelectedDevices.Count > 0)
                {
                    DeviceCountToUpgrade = SelectedDevices.Count;
                    // Every device is counted as failed up front; each success subtracts one.
                    DeviceFailureCount = DeviceCountToUpgrade;
                    // Start_Each_Process only runs after bReady is set here, and in this branch
                    // TotalTasks is at least 1, so its progress division never divides by zero.
                    CompletedTasks = 0;
                    TotalTasks = DeviceCountToUpgrade;
                    DeviceIpToUpgrade = new List<RWUnit>();
                    Status = Resources.msgUpdatingRootPasswordOfDevices;
                    bReady = true;
                    bStarted = false;
                    // The tick handler checks this visibility before starting devices, so it must
                    // be set after bReady.
                    ProgressVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void Start_Processes()
        {
            if (SelectedDevices != null &&
                   SelectedDevices.Count > 0)
            {
                DeviceCountToUpgrade = SelectedDevices.Count;
                DeviceFailureCount = DeviceCountToUpgrade;
                CompletedTasks = 0;
                TotalTasks = DeviceCountToUpgrade;
                DeviceIpToUpgrade = new List<RWUnit>();
                Status = Resources.msgUpdatingRootPasswordOfDevices;
                foreach (RWUnit lDevice in SelectedDevices)
                {
                    Start_Each_Process(lDevice);
                }
            }
        }

        /// <summary>
        /// A device with no stored password is marked skipped without any connection, but still
        /// counts as a completed task and a remaining failure.
        /// </summary>
        private void Start_Each_Process(RWUnit lDevice)
        {
            // pwd receives the device's stored password through the ref argument. That stored
            // password opens the ShellAccess session, while the new password comes from
            // RootPassword.
            string pwd = string.Empty;
            bool bPassWordFound = false;
            try
            {
                // Any exception while looking up the password is handled the same as no password
                // found.
                bPassWordFound = _DevicePassWordService.GetDevicePasswords(lDevice.IP, ref pwd, "Set Root Password", true, lDevice.Name);
            }
            catch
            {
                bPassWordFound = false;
            }
            if (bPassWordFound)
            {
                // The session is created here on the UI thread; the worker uses only the instance
                // passed in ThreadParam.
                ShellAccess lShellAccess = new ShellAccess(lDevice.IP, pwd, _dialogService);
                // Rows are matched by IP with SingleOrDefault, so two selected devices with the
                // same IP throw here; replacing the row rather than editing it makes the bound
                // collection notify the view.
                int index = UpdateRootPasswordStatusStatusOfDevices.IndexOf(UpdateRootPasswordStatusStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lDevice.IP));
                UpdateRootPasswordStatusStatusOfDevices.RemoveAt(index);
                UpdateRootPasswordStatusStatusOfDevices.Insert(index, new UpdateRootPasswordStatus(lDevice.IP,Resources.DeviceStatusInProgress,lDevice.Name, ""));
                // ThreadParam carries the session and device to the worker and comes back through
                // e.Result with the response attached. This gives the completion handler
                // everything it needs for the row and the logs.
                ThreadParam lThreadParameters = new ThreadParam(lShellAccess, lDevice);
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(UpdateDevices);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                worker.RunWorkerAsync(lThreadParameters);
            }
            else
            {
                // If this device is the last one outstanding, finalizing happens here, before the
                // row is marked skipped and before progress moves.
                DeviceCountToUpgrade--;
                if (DeviceCountToUpgrade == 0)
                {
                    FinalizeStatus();
                    _DevicePassWordService.AddMultipleDevicePasswords(DeviceIpToUpgrade.Select(x => x.IP).ToList(), RootPassword);
                }
                _loogingService.LogAction(String.Format(Resources.errMsgPasswordOrNetworkDownSetPwd, lDevice.IP + Helper.GetName(lDevice.IP, lDevice.Name)));
                _loogingService.LogError(String.Format(Resources.errMsgPasswordOrNetworkDownSetPwd, lDevice.IP + Helper.GetName(lDevice.IP, lDevice.Name)));
                _logger.Log(String.Format(Resources.errMsgPasswordOrNetworkDownSetPwd, lDevice.IP + Helper.GetName(lDevice.IP, lDevice.Name)), Category.Exception, Priority.High);
                // This is the same replace-by-index step as the in-progress branch, now with the
                // skipped status and the password-or-network note.
                int index = UpdateRootPasswordStatusStatusOfDevices.IndexOf(UpdateRootPasswordStatusStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lDevice.IP));
                UpdateRootPasswordStatusStatusOfDevices.RemoveAt(index);
                UpdateRootPasswordStatusStatusOfDevices.Insert(index, new UpdateRootPasswordStatus(lDevice.IP, Resources.DeviceStatusSkipped, lDevice.Name, Resources.msgPasswordOrNetworkDown));
            }
            CompletedTasks++;
            // TotalTasks is the selected count, so with 4 devices each start adds 25 percent.
            UpdateProgress(CompletedTasks * 100 / TotalTasks);
        }
        /// <summary>
        /// Runs on a worker thread and reads RootPassword from it; any exception becomes an
        /// Error response so the completion handler always has a result.
        /// </summary>
        void UpdateDevices(object sender, DoWorkEventArgs e)
        {
            ThreadParam lThreadParameters = null;
            Response lResponse = new Response();
            try
            {
                lThreadParameters = e.Argument as ThreadParam;
                ShellAccess lShellAccess = lThreadParameters.ShellAccess;
                // The session opened with the stored password sets the "rootloginpw" property to
                // the new one. The returned Response's OperationStatus picks the branch in the
                // completion handler.
                lResponse = lShellAccess.UpdateProperty("rootloginpw", RootPassword);
                lThreadParameters.SSHCommandResponse = lResponse;
                e.Result = lThreadParameters;
            }
            catch (Exception ex)
            {
                lResponse.OperationStatus = Fenvalor.Application.RWAdmin.Common.Enum.Status.Error;
                // If UpdateProperty threw, lResponse is still the Response created above, so the
                // exception text is appended to whatever ErrorMessage it starts with.
                lResponse.ErrorMessage = lResponse.ErrorMessage + ex.Message;
                lThreadParameters.SSHCommandResponse = lResponse;
                e.Result = lThreadParameters;
                RWExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Each finished worker decrements the remaining count; the last one finalizes and stores
        /// the new password.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The count is decremented before the switch, so the zero check after it sees this
                // device as resolved whatever its status.
                DeviceCountToUpgrade--;
                ThreadParam lThreadParameters = e.Result as ThreadParam;
                Response lResponse = lThreadParameters.SSHCommandResponse;
                int index = 0;
                // A status outside these four cases still counts the device as resolved, but
                // leaves its row in progress and the device counted as failed.
                switch (lResponse.OperationStatus)
                {
                    case Fenvalor.Application.RWAdmin.Common.Enum.Status.ConnectionFailed:                        
                        _loogingService.LogAction(String.Format(Resources.errMsgSetPwdColuldNotConnectToClient, lThreadParameters.Device.IP + Helper.GetName(lThreadParameters.Device.IP, lThreadParameters.Device.Name)));
                        _loogingService.LogError(String.Format(Resources.errMsgSetPwdColuldNotConnectToClient, lThreadParameters.Device.IP + Helper.GetName(lThreadParameters.Device.IP, lThreadParameters.Device.Name)));
                        _logger.Log(String.Format(Resources.errMsgDetailUpdateRootPasswordFailedCouldNotConnectClient, lThreadParameters.Device.IP + Helper.GetName(lThreadParameters.Device.IP, lThreadParameters.Device.Name), lThreadParameters.SSHCommandResponse.ErrorInfo, lThreadParameters.SSHCommandResponse.ErrorMessage, Convert.ToString(lThreadParameters.SSHCommandResponse.ExitStatus)), Category.Exception, Priority.High);
                        index = UpdateRootPasswordStatusStatusOfDevices.IndexOf(UpdateRootPasswordStatusStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.Device.IP));
                        UpdateRootPasswordStatusStatusOfDevices.RemoveAt(index);
                        UpdateRootPasswordStatusStatusOfDevices.Insert(index, new UpdateRootPasswordStatus(lThreadParameters.Device.IP, Resources.DeviceStatusFailed, lThreadParameters.Device.Name, Resources.errMsgCouldNotAuthenticate));
                        // After a connection failure the stored password for that device is
                        // removed.
                        _DevicePassWordService.RemoveDevicePassword(lThreadParameters.Device.IP);
                        break;
                    case Fenvalor.Application.RWAdmin.Common.Enum.Status.Success:
                        // This is the only place the failure count drops, so DeviceFailureCount
                        // ends as the number of devices minus the successes.
                        DeviceFailureCount--;                        
                        _loogingService.LogAction(String.Format(Resources.msgUpdatedRootPasswordOfDevice, lThreadParameters.Device.IP + Helper.GetName(lThreadParameters.Device.IP, lThreadParameters.Device.Name)));
                        _logger.Log(String.Format(Resources.msgUpdatedDeviceRootPassword, lThreadParameters.Device.IP + Helper.GetName(lThreadParameters.Device.IP, lThreadParameters.Device.Name), lThreadParameters.SSHCommandResponse.ErrorInfo, lThreadParameters.SSHCommandResponse.ErrorMessage, Convert.ToString(lThreadParameters.SSHCommandResponse.ExitStatus)), Category.Info, Priority.None);
                        index = UpdateRootPasswordStatusStatusOfDevices.IndexOf(UpdateRootPasswordStatusStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.Device.IP));
                        UpdateRootPasswordStatusStatusOfDevices.RemoveAt(index);
                        UpdateRootPasswordStatusStatusOfDevices.Insert(index, new UpdateRootPasswordStatus(lThreadParameters.Device.IP, Resources.DeviceStatusUpdatedSuccessfully, lThreadParameters.Device.Name, "Successfully updated root password."));
                        // Only successful devices are collected, so only they get the new password
                        // saved at the end.
                        DeviceIpToUpgrade.Add(lThreadParameters.Device);
                        // The published value is "IP:HTTP" or "IP:HTTPS" by the device protocol.
                        _eventAggregator.GetEvent<IPGetConfig>().Publish(lThreadParameters.Device.IP + ":" + ((lThreadParameters.Device.Protocol == UnitProtocol.HTTP) ? "HTTP" : "HTTPS"));
                        break;
                    // Here the command reached the device but reported failure. Unlike a
                    // connection failure, the stored password is kept, and the device is not added
                    // to the save list.
                    case Fenvalor.Application.RWAdmin.Common.Enum.Status.Failure:
                        _loogingService.LogAction(String.Format(Resources.errMsgSetPwdCommandError, lThreadParameters.Device.IP + Helper.GetName(lThreadParameters.Device.IP, lThreadParameters.Device.Name)));
                        _loogingService.LogError(String.Format(Resources.errMsgSetPwdCommandError, lThreadParameters.Device.IP + Helper.GetName(lThreadParameters.Device.IP, lThreadParameters.Device.Name)));
                        _logger.Log(String.Format(Resources.errMsgUpdateDeviceRootPasswordFailedCommandError, lThreadParameters.Device.IP, lThreadParameters.SSHCommandResponse.ErrorInfo, lThreadParameters.SSHCommandResponse.ErrorMessage, Convert.ToString(lThreadParameters.SSHCommandResponse.ExitStatus)), Category.Exception, Priority.High);
                        index = UpdateRootPasswordStatusStatusOfDevices.IndexOf(UpdateRootPasswordStatusStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.Device.IP));
                        UpdateRootPasswordStatusStatusOfDevices.RemoveAt(index);
                        UpdateRootPasswordStatusStatusOfDevices.Insert(index, new UpdateRootPasswordStatus(lThreadParameters.Device.IP, Resources.DeviceStatusFailed, lThreadParameters.Device.Name,"Executing command on device failed.For details check logs."));
                        break;
                    // This case receives the exceptions that UpdateDevices turned into Error
                    // responses.
                    case Fenvalor.Application.RWAdmin.Common.Enum.Status.Error:
                        _loogingService.LogAction(String.Format(Resources.errMsgSetPwdFailedApplicationError, lThreadParameters.Device.IP + Helper.GetName(lThreadParameters.Device.IP, lThreadParameters.Device.Name)));
                        _loogingService.LogError(String.Format(Resources.errMsgSetPwdFailedApplicationError, lThreadParameters.Device.IP + Helper.GetName(lThreadParameters.Device.IP, lThreadParameters.Device.Name)));
                        _logger.Log(String.Format(Resources.errMsgUpdateRootDevicePasswordFailedApplication, lThreadParameters.Device.IP, lThreadParameters.SSHCommandResponse.ErrorInfo, lThreadParameters.SSHCommandResponse.ErrorMessage, Convert.ToString(lThreadParameters.SSHCommandResponse.ExitStatus)), Category.Exception, Priority.High);
                        index = UpdateRootPasswordStatusStatusOfDevices.IndexOf(UpdateRootPasswordStatusStatusOfDevices.SingleOrDefault(x => x.DeviceIP == lThreadParameters.Device.IP));
                        UpdateRootPasswordStatusStatusOfDevices.RemoveAt(index);
                        UpdateRootPasswordStatusStatusOfDevices.Insert(index, new UpdateRootPasswordStatus(lThreadParameters.Device.IP, Resources.DeviceStatusFailed, lThreadParameters.Device.Name,"Application error occurred.For detail check logs."));
                        break;
                }
                // Finalizing and saving happen once, on the completion that brings the count to
                // zero; earlier completions only update their own row.
                if (DeviceCountToUpgrade == 0)
                {
                    FinalizeStatus();
                    _DevicePassWordService.AddMultipleDevicePasswords(DeviceIpToUpgrade.Select(x => x.IP).ToList(), RootPassword);
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        void Refresh()
        {
        }
        /// <summary>
        /// OK is enabled only while the base class reports no validation errors.
        /// </summary>
        bool CanExecute()
        {
            try
            {
                return IsValid;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }
        bool CanExecutePeek()
        {
            try
            {
                return bEnablePeek;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }
        /// <summary>
        /// Always true, so Cancel or Close stays available even while workers run.
        /// </summary>
        bool CanExecuteCancel()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }
        #endregion
    }
}

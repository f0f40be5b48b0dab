/*
 * Backs a WPF password dialog that runs in one of two modes, chosen by the operation name. In
 * "ReType" mode it only collects a retyped new password. Otherwise it tests the entered root
 * password against a device through ShellAccess. The OK command runs Save, which either accepts
 * the value, reports a wrong password and keeps the dialog open, or gives up after the third
 * failure, while Cancel closes it as cancelled; both record the result in _DialogOperation for the
 * caller to read once the dialog service has closed the dialog. A one-second DispatcherTimer,
 * started in the constructor, counts down the peek window so a revealed password hides itself
 * again.
 */
using System;
using System.Windows.Threading;
using Fenvalor.Application.RWAdmin.Common.Services;
using Unity;
using Microsoft.Practices.Prism.Commands;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Services;
using System.Windows;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    class RootLoginPasswordViewModel : BaseViewModel, IDisposable
    {
        #region Constants
        /// <summary>
        /// Property names handed to SetPropertyValue, so each must match the public property it
        /// raises change notification for.
        /// </summary>
        private const string BSHOWPW = "bShowPW";
        private const string PEEKTXT = "PeekTxt";
        private const string DEVICEPASSWORD = "DevicePassword";
        private const string TITLE = "Title";
        private const string ISELEMENTFOCUSED = "IsElementFocused";
        #endregion

        #region Private variables

        /// <summary>
        /// Timer interval in seconds, read once in the constructor; with 1, each tick is one
        /// second.
        /// </summary>
        private int PROGRESS_TICK = 1;
        /// <summary>
        /// Countdown of ticks left before a revealed password is hidden again; 0 means no countdown
        /// is running.
        /// </summary>
        private int PW_Ticks = 0;

        private IStatusBarService _statusBarService;
        private IDialogService _dialogService;
        private IUnityContainer _container;
        
        // An instance through which logging can take place in this class
        private static EnterpriseLibLoggerAdapter _logger;
        /// <summary>
        /// Runs for the life of the dialog and is stopped only in Save and Cancel; its ticks matter
        /// only while PW_Ticks is above zero.
        /// </summary>
        private DispatcherTimer _ProgressTimer;

        private string _DeviceIP, _DeviceName, _OperationName;
        /// <summary>
        /// Failed device logins so far in this dialog; Save reads and increments it.
        /// </summary>
        private int _PwdTryCount;

        /// <summary>
        /// Starts true, but the constructor sets it to false, so the password is hidden when the
        /// dialog opens.
        /// </summary>
        private bool _bShowPW = true;
        private string _PeekTxt = "";
        private string _DevicePassword = null;


        private string _Title = string.Empty;

        #endregion

        /// <summary>
        /// Attached property owned by this view model type; when an element's value becomes true,
        /// OnIsFocusedPropertyChanged moves keyboard focus to that element.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
DependencyProperty.RegisterAttached(
"IsFocused", typeof(bool),
typeof(RootLoginPasswordViewModel),
new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));


        /// <summary>
        /// Save sets this to false and then back to true around the wrong-password error dialog, so
        /// that a value change reaches the focus callback again.
        /// </summary>
        private bool _IsElementFocused = true;

        #region Commands

        /// <summary>
        /// Gets or sets the ok.
        /// </summary>
        /// <value>The OK Command.</value>
        public DelegateCommand IOK { get; set; }

        /// <summary>
        /// Gets or sets the cancel.
        /// </summary>
        /// <value>The Cancel Command.</value>
        public DelegateCommand ICancel { get; set; }

        /// <summary>
        /// Toggles the password between shown and hidden; bShowPW and PeekTxt carry the state and
        /// the button caption to the view.
        /// </summary>
        public DelegateCommand IShowPW { get; set; }
               
        #endregion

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
        /// Caption for the peek button, either "Peek @ PW" or "Hide PW", set by the constructor and
        /// by ToggleShowPW.
        /// </summary>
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
        /// Set to an empty string by the constructor; an empty or null value makes Validate add an
        /// error.
        /// </summary>
        public string DevicePassword
        {
            get
            {
                return _DevicePassword;
            }
            set
            {
                SetPropertyValue(ref _DevicePassword, value, DEVICEPASSWORD);
            }
        }

        /// <summary>
        /// Shown as the dialog prompt; set once in the constructor according to the operation mode.
        /// </summary>
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, TITLE);
            }
        }

        public bool IsElementFocused
        {
            get
            {
                return _IsElementFocused;
            }
            set
            {
                SetPropertyValue(ref _IsElementFocused, value, ISELEMENTFOCUSED);
            }
        }

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }
        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }
        /// <summary>
        /// The callback fires only when the value changes, so setting true twice in a row focuses
        /// once, and a false value does nothing. The cast assumes the property sits on a UIElement.
        /// </summary>
        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement uie = (UIElement)d;
            if ((bool)e.NewValue)
            {
                uie.Focus();
            }
        }

        #region Constructor
        /// <summary>
        /// Result read by the caller after the dialog closes: OK on an accepted password, Cancel on
        /// Cancel or after the third failed login.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;

        public RootLoginPasswordViewModel(IUnityContainer container, IDialogService dialogService, string pDeviceIP, string pOperationName, string pDeviceName)
        {
            try
            {
                _container = container;
                _statusBarService = _container.Resolve<IStatusBarService>();
                _dialogService = dialogService;

                _logger = EnterpriseLibLoggerAdapter.GetInstance();


                // OK's availability follows CanExecute; Cancel and Peek are always available.
                IOK = new DelegateCommand(Save, CanExecute);
                ICancel = new DelegateCommand(Cancel, CanExecuteCancel);
                IShowPW = new DelegateCommand(ToggleShowPW, CanExecutePeek);


                // Started before any peek, so ToggleShowPW only has to set PW_Ticks for a
                // countdown to run.
                _ProgressTimer = new DispatcherTimer();
                _ProgressTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                _ProgressTimer.Interval = new TimeSpan(0, 0, PROGRESS_TICK);

                _ProgressTimer.Start();
                PeekTxt = "Peek @ PW";
                bShowPW = false;

                // The ReType title is a fixed prompt; otherwise the resource format gets the
                // address and name joined as "ip(name)", so "A" and "B" give "A(B)".
                if(pOperationName.Equals("ReType"))
                   Title  = "Please exactly re-type the proposed new PW:" + "\n\n" + "(Also, Please make a note of the PW and keep it safe!)";
                else
                    Title = string.Format(RWAdmin.Modules.RWDevice.Properties.Resources.lblPasswordForDevice, pDeviceIP + "(" + pDeviceName + ")");
         
                _DeviceIP = pDeviceIP;
                _DeviceName = pDeviceName;
                _OperationName = pOperationName;
                // Starts empty rather than null; Validate treats both as missing.
                DevicePassword = string.Empty;
                _PwdTryCount = 0;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        #endregion
        
        #region Event Handlers

        #region Private Methods
        /// <summary>
        /// Decrements PW_Ticks only while a countdown is running, and hides the password when it
        /// reaches zero. A peek sets 5, ticks take it to 4, 3, 2, 1 and 0, and the fifth tick calls
        /// ToggleShowPW, so the password shows for about five seconds. Exceptions are swallowed so
        /// a tick never surfaces an error.
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (PW_Ticks > 0)
                {
                    PW_Ticks--;

                    if (PW_Ticks <= 0)
                    {
                        ToggleShowPW();
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Shows or hides the password.
        /// </summary>
        private void ToggleShowPW()
        {
            try
            {
                // Hiding clears PW_Ticks so a pending countdown can't toggle the password back on;
                // showing arms a five-tick countdown.
                if (bShowPW == true)
                {
                    PeekTxt = "Peek @ PW";
                    PW_Ticks = 0;
                }
                else
                {
                    PeekTxt = "Hide PW";
                    PW_Ticks = 5;
                }
                // The flag flips after the caption and countdown are set, so the caption always
                // names the next action.
                bShowPW = !bShowPW;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Save functionality.
        /// </summary>
        private void Save()
        {
            bool bLogined = false;
            try
            {

                // In ReType mode nothing is checked against the device. The retyped value is
                // accepted as it stands and the dialog closes as OK.
                if (_OperationName.Equals("ReType"))
                {
                    // ReType closes without touching the cursor, because this mode never sets it
                    // to busy.
                    _ProgressTimer.Stop();
                    _dialogService.CloseEmptyDialog();
                    _DialogOperation = DialogOperation.OK;
                    return;
                }

                // The busy cursor is shown only on the device-check path; both the failure and
                // success branches set it back to the arrow.
                Helper.CursorAnimation(CusorState.Busy);
                ShellAccess shellAccess = new ShellAccess(_DeviceIP, DevicePassword, _dialogService);

                // CheckConnection returning false counts as a wrong password; a true result falls
                // through to close the dialog as OK.
                if (shellAccess != null && (!shellAccess.CheckConnection(ref bLogined)))
                {
                    Helper.CursorAnimation(CusorState.Arrow);

                    // _PwdTryCount counts failed tries. On the 1st failure the message says 2
                    // tries are left and on the 2nd it says 1. The 3rd failure reaches the else
                    // branch, which closes the dialog as Cancel, so three tries are allowed in
                    // all.
                    if (_PwdTryCount < 2)
                    {
                        // Dropping to false before the error dialog and back to true after it
                        // makes IsElementFocused change, so a view bound to it can refocus the
                        // password box.
                        IsElementFocused = false;
                        _PwdTryCount++;
                        _dialogService.OpenErrorDialog(string.Format(RWAdmin.Modules.RWDevice.Properties.Resources.msgIncorrectPwd.ToString(), (3 - _PwdTryCount).ToString()));
                        IsElementFocused = true;
                    }
                    else
                    {
                        // The final message names the operation and the device; the dialog then
                        // closes as Cancel with no further try.
                        _dialogService.OpenErrorDialog(string.Format(RWAdmin.Modules.RWDevice.Properties.Resources.msgRootPwdLoginFail, _OperationName, _DeviceIP));
                        _dialogService.CloseEmptyDialog();
                        _DialogOperation = DialogOperation.Cancel;
                    }
                    return;
                }

                Helper.CursorAnimation(CusorState.Arrow);
                // Stops the peek countdown along with closing the dialog on a successful login.
                _ProgressTimer.Stop();
                _dialogService.CloseEmptyDialog();
                // Callers read _DialogOperation after the dialog closes. It stays None unless Save
                // or Cancel sets it.
                _DialogOperation = DialogOperation.OK;
             }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Cancel functionality.
        /// </summary>
        private void Cancel()
        {
            try
            {
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.Cancel;
                // The busy cursor is only ever set outside ReType, so only that mode needs the
                // arrow restored here.
                if (_OperationName.Equals("ReType") == false)
                    Helper.CursorAnimation(CusorState.Arrow);
                // Stopping the timer ends any peek countdown; the dialog is already closed.
                _ProgressTimer.Stop();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        /// <summary>
        /// Checks whether the OK button is to be enabled for the screen
        /// </summary>
        private bool CanExecute()
        {
            try
            {
                // Enables OK from the base class's validity state, and Validate is the override
                // that reports an empty password. An exception here leaves OK disabled.
                return base.IsValid;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }
        /// <summary>
        /// Determines whether cancel can be executed or not
        /// </summary>
        private bool CanExecuteCancel()
        {
            try
            {
                // Cancel is always available, whatever the password holds.
                return true;

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }

        private bool CanExecutePeek()
        {
            try
            {
                // Peeking is allowed at any time, even with no password typed.
                return true;

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }
        #endregion


        #endregion

        #region Overridden methods
        public override void Validate()
        {
            try
            {
                // Only emptiness is checked, and the message differs by mode: it asks for the
                // password, or for an exact re-entry of the proposed one.
                if (string.IsNullOrEmpty(DevicePassword))
                {
                    if (_OperationName.Equals("ReType") == false)
                        ErrorMessages.Add(DEVICEPASSWORD, "Please enter password");
                    else
                        ErrorMessages.Add(DEVICEPASSWORD, "Please exactly re-enter proposed new password");
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Registers the property map.
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }
        #endregion

        #region Commands Raising
        /// <summary>
        /// Raises the commands.
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                // Only OK is re-queried, because Cancel and Peek never change their availability.
                IOK.RaiseCanExecuteChanged();

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        #endregion

        /// <summary>
        /// Releases nothing; the timer is stopped only by Save and Cancel.
        /// </summary>
        public void Dispose()
        {

        }
    }
}

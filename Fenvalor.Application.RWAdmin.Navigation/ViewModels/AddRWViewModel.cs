using System;
using System.Collections.Generic;
using System.ComponentModel;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Navigation.Properties;
using Fenvalor.Application.RWAdmin.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace Fenvalor.Application.RWAdmin.Navigation.ViewModels
{
    /// <summary>
    /// This class is used to handles the data of AddRW view.
    /// </summary>
    public class AddRWViewModel : BaseViewModel
    {
        /// <summary>
        /// Constants IPViewModel
        /// </summary>
        private const string IP_VIEWMODEL = "IPViewModel";
        /// <summary>
        /// These strings are passed as property names to change notifications and as keys in
        /// ErrorMessages, so each must match the public property name the view binds to.
        /// </summary>
        private const string DEVICE_NAME = "DeviceName";
        /// <summary>
        /// Keep this spelling in step with the ShellUSer property name; a mismatch breaks both
        /// notification and error lookup for that field.
        /// </summary>
        private const string SHELL_USER = "ShellUSer";
        private const string SHELL_PWD = "ShellPwd";
        private const string ISIP_VALID = "IsIPValid";
        private const string IS_RW20 = "IsRW20";
        private const string ISHTTP = "IsHttp";

        #region Global Variables

        /// <summary>
        /// IP address IPViewModel
        /// </summary>
        private IPAddressViewModel _IPViewModel;
        /// <summary>
        /// DeviceName for the RW Device
        /// </summary>
        private string _DeviceName = string.Empty;

        /// <summary>
        /// The shell user name.
        /// </summary>
        private string _ShellUSer = string.Empty;

        /// <summary>
        /// The shell password.
        /// </summary>
        private string _ShellPwd = string.Empty;

        /// <summary>
        /// DialogType for dialog interaction service.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;

        /// <summary>
        /// IDialogService for dialog interaction service.
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// The is ip valid.
        /// </summary>
        private bool _IsIPValid = false;

        /// <summary>
        /// The IS RW20.
        /// </summary>
        private bool _IsRW20 = true;

        /// <summary>
        /// The IS HTTP.
        /// </summary>
        private bool _IsHttp = true;

        /// <summary>
        /// Global variables for the framework Enterprise library logger
        /// </summary>
        private EnterpriseLibLoggerAdapter _logger;
        /// <summary>
        /// The change
        /// </summary>
        private static bool _Change = false;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the IP view model.
        /// </summary>
        /// <value>The IP view model.</value>
        public IPAddressViewModel IPViewModel
        {
            // Bound as a whole child view model; IsIPValid and MouseDown re-raise change on this
            // name so bound validation for the IP field is refreshed.
            get
            {
                return _IPViewModel;
            }
            set
            {
                SetPropertyValue(ref _IPViewModel, value, IP_VIEWMODEL);
            }
        }

        /// <summary>
        ///  Gets or sets the device name.
        /// </summary>
        /// <value>The device name.</value>
        public string DeviceName
        {
            set
            {
                SetPropertyValue(ref _DeviceName, value, DEVICE_NAME);
            }
            get { return _DeviceName; }
        }

        /// <summary>
        /// Gets or sets the shell user.
        /// </summary>
        /// <value>The shell user.</value>
        public string ShellUSer
        {
            set
            {
                SetPropertyValue(ref _ShellUSer, value, SHELL_USER);
            }

            get { return _ShellUSer; }
        }

        /// <summary>
        /// Gets or sets the shell PWD.
        /// </summary>
        /// <value>The shell PWD.</value>
        public string ShellPwd
        {
            set
            {
                SetPropertyValue(ref _ShellPwd, value, SHELL_PWD);
            }

            get { return _ShellPwd; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is ip valid.
        /// </summary>
        /// <value><c>true</c> if this instance is ip valid; otherwise, <c>false</c>.</value>
        public bool IsIPValid
        {
            // Raising change on the IP view model as well makes the view re-query the error for
            // the IP field, whose key is IP_VIEWMODEL rather than IsIPValid.
            set
            {
                SetPropertyValue(ref _IsIPValid, value, ISIP_VALID);
                RaisePropertyChanged(IP_VIEWMODEL);
            }

            get { return _IsIPValid; }
        }

        /// <summary>
        /// Sets a value indicating whether this <see cref="AddRWViewModel"/> is change.
        /// </summary>
        /// <value><c>true</c> if change; otherwise, <c>false</c>.</value>
        public bool Change
        {
            // Write-only; the value is never stored, so _Change stays false and any true
            // assignment raises a refresh of the IP field.
            set
            {
                if (_Change != value)
                {
                    RaisePropertyChanged(IP_VIEWMODEL);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IS RW20.
        /// </summary>
        /// <value><c>true</c> if IS RW20; otherwise, <c>false</c>.</value>
        public bool IsRW20
        {
            get { return _IsRW20; }
            set { SetPropertyValue(ref _IsRW20, value, IS_RW20); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is HTTP.
        /// </summary>
        /// <value><c>true</c> if is HTTP; otherwise, <c>false</c>.</value>
        public bool IsHttp
        {
            get { return _IsHttp; }
            set { SetPropertyValue(ref _IsHttp, value, ISHTTP); }
        }

        public DelegateCommand<object> MouseDownCommand { get; set; }
        public DelegateCommand IOK { get; set; }
        public DelegateCommand ICancel { get; set; }
        #endregion

        #region Implements Constructors

        /// <summary>
        /// Intialises the new instance of the AddRWViewModel class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param> 
        public AddRWViewModel(IDialogService dialogService)
        {
            try
            {
                _dialogService = dialogService;
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                IOK = new DelegateCommand(this.Save, this.CanExecute);
                ICancel = new DelegateCommand(this.Cancel, this.CanExecuteCancel);
                MouseDownCommand = new DelegateCommand<object>(this.MouseDown, this.CanExecute);
                // The handler is attached after the instance is created, so IsIPValid starts false
                // until an octet changes.
                IPViewModel = new IPAddressViewModel();
                IPViewModel.PropertyChanged += new PropertyChangedEventHandler(IPViewModel_PropertyChanged);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// IPs the view model_ property changed. ISet the IP value based on checkbox checking(this method called when IP is set). 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void IPViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (sender is IPAddressViewModel)
                {
                    if (Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet1) ? "0" : IPViewModel.Octet1)
                   + Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet2) ? "0" : IPViewModel.Octet2)
                   + Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet3) ? "0" : IPViewModel.Octet3)
                   + Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet4) ? "0" : IPViewModel.Octet4) <= 0)
                    {
                        // A non-numeric octet makes Convert.ToInt32 throw, which is caught below
                        // and leaves IsIPValid at its previous value.
                        IsIPValid = false;
                    }
                    else
                    {
                        IsIPValid = true;
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Registers the property map.
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// Raises the commands.
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                // Re-evaluates whether OK is enabled; only IOK depends on validation, so Cancel
                // needs no refresh.
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            try
            {
                // Trim means whitespace-only names are rejected; _DeviceName is never null here
                // because it starts empty and is only set by binding or reset to empty.
                if (string.IsNullOrEmpty(_DeviceName.Trim()))
                {
                    ErrorMessages.Add(DEVICE_NAME, Resources.msgEnterRoomName);
                }

                // ErrorMessages.Add uses these keys, so each key can appear at most once per
                // validation pass; adding a duplicate key would throw if the collection is a
                // dictionary.
                if (!IsIPValid)
                {
                    ErrorMessages.Add(IP_VIEWMODEL, Resources.msgIpValidation);
                }

                if (string.IsNullOrEmpty(_ShellUSer.Trim()))
                {
                    ErrorMessages.Add(SHELL_USER, Resources.msgShellUser);
                }

                // The password is also checked after trimming, so a password of spaces alone is
                // treated as missing.
                if (string.IsNullOrEmpty(_ShellPwd.Trim()))
                {
                    ErrorMessages.Add(SHELL_PWD, Resources.msgShellPwd);
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Mouses the down.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        public void MouseDown(object pValue)
        {
            try
            {
                    // Only forces the IP field's bindings to re-read; it changes no state.
                    RaisePropertyChanged(IP_VIEWMODEL);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        #endregion

        #region Action call methods

        /// <summary>
        /// This method is called when user clicks OK button. It checks the shell connection and, when it is accepted,
        /// sets Dialog operation to dialog ok and closes the add RW UI.
        /// </summary>
        private void Save()
        {
            // Passed by reference to the connection check; its value is not used afterwards in
            // this method.
            bool resetFlag = false;
            try
            {
                //This is to check the connection to the shell using the entered password.
                ShellAccess shellAccess;
                // Starts true so that a successful connection closes the dialog without asking the
                // user.
                bool? result = true;

                Helper.CursorAnimation(CusorState.Busy);

                shellAccess = new ShellAccess((IPViewModel.ToString()), ShellPwd, _dialogService);
                // The null check can never fail right after construction; the real branch is a
                // failed connection check.
                if (null != shellAccess && !shellAccess.CheckConnection(ref resetFlag))
                {
                    // The cursor is stopped before the warning so the busy animation does not run
                    // while the dialog waits for input.
                    Helper.CursorAnimation(CusorState.Arrow);

                    // The user's answer decides the outcome: true accepts the device despite the
                    // failed check, false or null keeps the add dialog open.
                    result = _dialogService.OpenWarningDialog(Resources.msgShellAcess.ToString());
                }

                // Stopping twice on the failure path is expected; the cursor must also be stopped
                // on the success path.
                Helper.CursorAnimation(CusorState.Arrow);

                // Null and false both leave the dialog open and _DialogOperation unchanged.
                if (result.GetValueOrDefault() && result.HasValue)
                {
                    // Callers read _DialogOperation after the dialog closes to decide whether to
                    // add the device, so it must be set before closing.
                    _DialogOperation = DialogOperation.OK;
                    _dialogService.CloseEmptyDialog();
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        /// <summary>
        /// Cancels this instance.
        /// </summary>
        private void Cancel()
        {
            try
            {
                _DialogOperation = DialogOperation.Cancel;
                // Cleared directly on the field, so no change notification is raised for the name.
                _DeviceName = string.Empty;
                _dialogService.CloseEmptyDialog();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        /// <summary>
        /// INVokes when the OK button is clicked
        /// </summary>
        /// <returns>Boolean for the Action </returns>
        private bool CanExecute()
        {
            try
            {
                // IsValid is supplied by the base class; OK stays disabled until all four checks
                // in Validate pass.
                return IsValid;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <param name="pobject">The pobject.</param>
        /// <returns>System.Boolean.</returns>
        public bool CanExecute(object pobject)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }
        /// <summary>
        /// To handle cancel execution.
        /// </summary>
        private bool CanExecuteCancel()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }
        #endregion

    }
}

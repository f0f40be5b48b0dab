/*
 * View model for a dialog that edits LDAP authentication settings: an enable flag, search domain,
 * server, user name, password, search attribute and a pair of opposite search-based-on-CN strings.
 * The constructor resolves the logging and device-password services from the Unity container,
 * builds the OK and Cancel commands and resets every setting through its property. Both commands
 * close the dialog with CloseEmptyDialog and then record the result in the public _DialogOperation
 * field. OK is enabled only while IsValid holds, and Validate adds errors only when LDAP
 * authentication is enabled. Exceptions in each member go to RWExceptionHandler and the logger
 * instead of propagating.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public class GenAuthViewModel : BaseViewModel, IDisposable
    {
        #region Private members

        private IDialogService _dialogService;
        private IUnityContainer _container;
        private ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;
        private IDevicePassWordService _DevicePassWordService;
        private static IEventAggregator _eventAggregator;

        #endregion

        #region Public Property

        /// <summary>
        /// Each constant equals its property's name; it is passed to SetPropertyValue and used as
        /// the key in ErrorMessages.
        /// </summary>
        private const string BLDAPAUTHENABLE = "bldapauthenable";
        private const string STRLDAPSEARCHDOMAIN = "strldapsearchdomain";
        private const string STRLDAPUSERNAME = "strldapusername";
        private const string STRLDAPPASSWORD = "strldappassword";
        private const string STRLDAPSEARCHBASEDONCN = "strldapsearchbasedoncn";
        private const string STRLDAPSEARCHBASEDONCNNOT = "strldapsearchbasedoncnNOT";
        private const string STRLDAPSEARCHATTRIBUTE = "strldapsearchattribute";
        private const string STRLDAPSERVER = "strldapserver";

        /// <summary>
        /// IOK runs Save and is enabled by CanExecute; ICancel runs CloseDialog and
        /// CanExecuteCancel always allows it.
        /// </summary>
        public DelegateCommand IOK { get; set; }
        public DelegateCommand ICancel { get; set; }

        private bool _bldapauthenable = false;
        public bool bldapauthenable
        {
            get { return _bldapauthenable; }
            set { SetPropertyValue(ref _bldapauthenable, value, BLDAPAUTHENABLE); }
        }

        private string _strldapsearchdomain = "";
        public string strldapsearchdomain
        {
            get { return _strldapsearchdomain; }
            set { SetPropertyValue(ref _strldapsearchdomain, value, STRLDAPSEARCHDOMAIN); }
        }

        private string _strldapusername = "";
        public string strldapusername
        {
            get { return _strldapusername; }
            set { SetPropertyValue(ref _strldapusername, value, STRLDAPUSERNAME); }
        }

        private string _strldappassword = "";
        public string strldappassword
        {
            get { return _strldappassword; }
            set { SetPropertyValue(ref _strldappassword, value, STRLDAPPASSWORD); }
        }
        private string _strldapsearchbasedoncn = "true";
        public string strldapsearchbasedoncn
        {
            get { return _strldapsearchbasedoncn; }
            // The setter keeps strldapsearchbasedoncnNOT as the opposite value, ignoring case:
            // "TRUE" or "true" gives "False", and any other text, such as "no" or "", gives
            // "True". A null value throws at ToLower after the field is already set.
            set
            {
                SetPropertyValue(ref _strldapsearchbasedoncn, value, STRLDAPSEARCHBASEDONCN);
                if (value.ToLower().Equals("true"))
                {
                    strldapsearchbasedoncnNOT = "False";
                }
                else
                {
                    strldapsearchbasedoncnNOT = "True";
                }
            }
        }
        /// <summary>
        /// The initial "true" does not last: the constructor assigns strldapsearchbasedoncn =
        /// "true", whose setter changes this to "False".
        /// </summary>
        private string _strldapsearchbasedoncnNOT = "true";
        public string strldapsearchbasedoncnNOT
        {
            get { return _strldapsearchbasedoncnNOT; }
            set { SetPropertyValue(ref _strldapsearchbasedoncnNOT, value, STRLDAPSEARCHBASEDONCNNOT); }
        }

        private string _strldapsearchattribute = "";
        public string strldapsearchattribute
        {
            get { return _strldapsearchattribute; }
            set { SetPropertyValue(ref _strldapsearchattribute, value, STRLDAPSEARCHATTRIBUTE); }
        }

        private string _strldapserver = "";
        public string strldapserver
        {
            get { return _strldapserver; }
            set { SetPropertyValue(ref _strldapserver, value, STRLDAPSERVER); }
        }

        /// <summary>
        /// Starts as None; Save sets OK and CloseDialog sets Cancel, each only after
        /// CloseEmptyDialog returns. If that call throws, the value stays as it was.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;

        #endregion

        public GenAuthViewModel(IUnityContainer container, IDialogService dialogService)
        {

            try
            {
                _container = container;

                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();

                _dialogService = dialogService;
                
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();

                ICancel = new DelegateCommand(CloseDialog, CanExecuteCancel);

                IOK = new DelegateCommand(Save, CanExecute);

                // The settings are assigned through the properties and not the fields, so
                // SetPropertyValue runs for each one and the CN setter brings the NOT field into
                // line.
                bldapauthenable = false;
                strldapsearchdomain = "";
                strldapusername = "";
                strldappassword = "";
                strldapsearchbasedoncn = "true";               
                strldapsearchattribute = "";
                strldapserver = "";
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void Save()
        {
            try
            {
                // The dialog is closed before the result is recorded, so _DialogOperation changes
                // only if closing succeeds.
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.OK;
            }

            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void CloseDialog()
        {
            try
            {
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.Cancel;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private bool CanExecute()
        {
            try
            {
                // IsValid comes from the base class. If reading it throws, the catch returns
                // false, which disables OK.
                return IsValid;
            }

            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// Cancel is always available, even when the form has validation errors.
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
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// The checks run only when LDAP authentication is enabled; with it off, no errors are
        /// added. Each null or empty field adds an "Entry cannot be empty" error under its
        /// constant. For example, if it is enabled and only the server is blank, one entry is added
        /// under "strldapserver". The search-based-on-CN pair is never checked.
        /// </summary>
        public override void Validate()
        {
            try
            {
                if (bldapauthenable)
                {
                    if (string.IsNullOrEmpty(strldapsearchdomain))
                    {
                        ErrorMessages.Add(STRLDAPSEARCHDOMAIN, "Entry cannot be empty");
                    }

                    if (string.IsNullOrEmpty(strldapserver))
                    {
                        ErrorMessages.Add(STRLDAPSERVER, "Entry cannot be empty");
                    }

                    if (string.IsNullOrEmpty(strldapusername))
                    {
                        ErrorMessages.Add(STRLDAPUSERNAME, "Entry cannot be empty");
                    }

                    if (string.IsNullOrEmpty(strldappassword))
                    {
                        ErrorMessages.Add(STRLDAPPASSWORD, "Entry cannot be empty");
                    }

                    if (string.IsNullOrEmpty(strldapsearchattribute))
                    {
                        ErrorMessages.Add(STRLDAPSEARCHATTRIBUTE, "Entry cannot be empty");
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// Only IOK's CanExecute is requeried, because ICancel's answer never changes.
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// No resources are released; the method has an empty body.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

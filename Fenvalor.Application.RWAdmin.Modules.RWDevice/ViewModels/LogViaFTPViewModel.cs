/*
 * Holds the settings for uploading device logs (an enable flag, location, user name and password)
 * and the dialog's outcome. The constructor resolves services and builds two commands. IOK is
 * gated by the base class's validity state through CanExecute, and ICancel is always enabled. Both
 * commands close the dialog through the dialog service and then record OK or Cancel in
 * _DialogOperation. Validate adds the three text fields as errors only while upload is enabled,
 * and RaiseCommands tells the view to re-query the OK command.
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
    /// <summary>
    /// Backs the dialog that collects log-upload settings; the caller reads _DialogOperation and
    /// the fields after closing.
    /// </summary>
    public class LogViaFTPViewModel : BaseViewModel, IDisposable
    {
        #region Private members

        private IDialogService _dialogService;
        /// <summary>
        /// Used only in the constructor, to resolve the logging and device password services.
        /// </summary>
        private IUnityContainer _container;
        private ILoggingService _loogingService;
        /// <summary>
        /// Taken from GetInstance and used by every catch block in this class to write the
        /// exception at high priority.
        /// </summary>
        private EnterpriseLibLoggerAdapter _logger;
        private IDevicePassWordService _DevicePassWordService;
        private static IEventAggregator _eventAggregator;

        #endregion

        #region Public Property

        /// <summary>
        /// Keys must equal the property names for notification and error lookup.
        /// </summary>
        private const string BISUPLOADLOGENABLED_LOGUPLOAD = "bisuploadLogEnabled_logUpload";
        private const string STRFTPLOCATION_LOGUPLOAD = "strftpLocation_logUpload";
        private const string STRFTPUSERNAME_LOGUPLOAD = "strftpUserName_logUpload";
        private const string STRFTPPASSWORD_LOGUPLOAD = "strftpPassword_logUpload";

        /// <summary>
        /// Bound to Save and enabled through CanExecute; ICancel is bound to CloseDialog and
        /// enabled through CanExecuteCancel.
        /// </summary>
        public DelegateCommand IOK { get; set; }
        public DelegateCommand ICancel { get; set; }

        /// <summary>
        /// Starting false means Validate adds no errors at first, so OK is not blocked by these
        /// fields until upload is turned on.
        /// </summary>
        private bool _bisuploadLogEnabled_logUpload = false;
        public bool bisuploadLogEnabled_logUpload
        {
            get { return _bisuploadLogEnabled_logUpload; }
            set { SetPropertyValue(ref _bisuploadLogEnabled_logUpload, value, BISUPLOADLOGENABLED_LOGUPLOAD); }
        }

        private string _strftpLocation_logUpload = "";
        public string strftpLocation_logUpload
        {
            get { return _strftpLocation_logUpload; }
            set { SetPropertyValue(ref _strftpLocation_logUpload, value, STRFTPLOCATION_LOGUPLOAD); }
        }

        private string _strftpUserName_logUpload = "";
        public string strftpUserName_logUpload
        {
            get { return _strftpUserName_logUpload; }
            set { SetPropertyValue(ref _strftpUserName_logUpload, value, STRFTPUSERNAME_LOGUPLOAD); }
        }

        private string _strftpPassword_logUpload = "";
        public string strftpPassword_logUpload
        {
            get { return _strftpPassword_logUpload; }
            set { SetPropertyValue(ref _strftpPassword_logUpload, value, STRFTPPASSWORD_LOGUPLOAD); }
        }
        /// <summary>
        /// A plain public field, so setting it raises no change notification. It stays None unless
        /// Save or CloseDialog finishes its close call. If CloseEmptyDialog throws, the assignment
        /// after it is skipped and the earlier value remains.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;

        #endregion

        public LogViaFTPViewModel(IUnityContainer container, IDialogService dialogService)
        {

            try
            {
                _container = container;

                // If either Resolve call throws, control jumps to the catch block, so the commands
                // and the default values below are never set.
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();

                _dialogService = dialogService;
                
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();

                ICancel = new DelegateCommand(CloseDialog, CanExecuteCancel);

                // DelegateCommand calls CanExecute whenever the view queries it, which happens
                // again after RaiseCommands.
                IOK = new DelegateCommand(Save, CanExecute);

                // Set through the setters so views are notified of the defaults.
                bisuploadLogEnabled_logUpload = false;
                strftpLocation_logUpload = "";
                strftpUserName_logUpload = "";
                strftpPassword_logUpload = "";
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Does not validate again; it relies on IOK being disabled while the fields are invalid.
        /// The entered values stay in the properties for the caller to read.
        /// </summary>
        private void Save()
        {
            try
            {
                // Closes the dialog first, then marks the result as OK.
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
                // Closes the dialog first, then marks the result as Cancel.
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.Cancel;

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// OK follows IsValid, so it stays off while any required field has an error.
        /// </summary>
        private bool CanExecute()
        {
            try
            {
                // IsValid comes from the base class and reflects the errors that Validate
                // recorded.
                return IsValid;
            }

            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                // Returning false on an exception keeps OK disabled instead of letting an
                // unchecked save run.
                return false;
            }
        }

        private bool CanExecuteCancel()
        {
            try
            {
                // Cancel stays available even when required fields are empty, so the user can
                // always leave the dialog.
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
        /// Location, user name and password are required only when log upload is enabled. The error
        /// text is the key name itself, and duplicate keys throw if ErrorMessages is not cleared
        /// between runs.
        /// </summary>
        public override void Validate()
        {
            try
            {
                // For example, with upload enabled, location "srv" and empty user name and
                // password, two entries are added, keyed by the user name and password property
                // names. With upload disabled, nothing is added, whatever the fields hold.
                if (bisuploadLogEnabled_logUpload)
                {
                    // IsNullOrEmpty lets a whitespace-only value such as " " through as filled.
                    if (string.IsNullOrEmpty(strftpLocation_logUpload))
                    {
                        ErrorMessages.Add(STRFTPLOCATION_LOGUPLOAD, "STRFTPLOCATION_LOGUPLOAD");
                    }

                    if (string.IsNullOrEmpty(strftpUserName_logUpload))
                    {
                        ErrorMessages.Add(STRFTPUSERNAME_LOGUPLOAD, "STRFTPUSERNAME_LOGUPLOAD");
                    }

                    if (string.IsNullOrEmpty(strftpPassword_logUpload))
                    {
                        ErrorMessages.Add(STRFTPPASSWORD_LOGUPLOAD, "STRFTPPASSWORD_LOGUPLOAD");
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High); 
            }
        }
        /// <summary>
        /// Left empty, so no property mapping is registered for this dialog.
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }

        protected override void RaiseCommands()
        {
            try
            {
                // Re-checks whether OK can run after a change.
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High); 
            }
        }
        /// <summary>
        /// Does no work, so disposing this object leaves the resolved services and the commands
        /// untouched.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

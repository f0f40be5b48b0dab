/*
 * Backs a modal dialog for configuring a sync connector. Bindable properties hold the connector
 * URL, authentication mode, credentials, poll interval, room settings, prompt mode and a CSV file
 * path. Several setters also push derived flags: changing the enabled flag, authentication mode,
 * prompt text or skip flag recomputes the disabled, CSV-enable, non-anonymous, notice and warning
 * flags, so those flags follow their sources whenever these setters are used. Validate records
 * missing or nonexistent entries in ErrorMessages, and CanSave keeps OK disabled while the base
 * reports invalid or while a required CSV file is missing. Save and CloseDialog both close the
 * dialog through the dialog service and then record in _DialogOperation which of the two ran.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Services;
using Unity;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// BISConnector viewmodel
    /// </summary>
    public class SyncConnectorViewModel : BaseViewModel, IDisposable
    {
        #region Constants

        /// <summary>
        /// Constant for Bis Connector Properties
        /// </summary>
        private const string BISCONNECTORENABLED_SYNC = "bisConnectorEnabled_Sync";
        private const string BISCONNECTORDISABLED_SYNC = "bisConnectorDisabled_Sync";
        private const string BISCONNECTORSKIP_SYNC = "bisConnectorSkip_Sync";
        private const string BISCONNECTORNOTICE_SYNC = "bisConnectorNotice_Sync";
        private const string BISCONNECTORWARNING_SYNC = "bisConnectorWarning_Sync";
        private const string BISCONNECTORNOTANONYMOUS_SYNC = "bisConnectorNotAnonymous_Sync";
        /// <summary>
        /// Each constant equals the name of the property that passes it to SetPropertyValue, and
        /// Validate also uses the URL, username, password and CSV constants as keys in
        /// ErrorMessages.
        /// </summary>
        private const string STRCONNECTORURL_SYNC = "strConnectorURL_Sync";
        private const string STRCONNECTORAUTHMODE_SYNC = "strConnectorAuthMode_Sync";
        private const string STRCONNECTORUSERNAME_SYNC = "strConnectorUsername_Sync";
        private const string STRCONNECTORPASSWORD_SYNC = "strConnectorPassword_Sync";
        private const string STRCONNECTORPOLLINTERVAL_SYNC = "strConnectorPollInterval_Sync";
        private const string STRCONNECTORTIMEFROMSERVER_SYNC = "strConnectorTimeFromServer_Sync";
        private const string STRCONNECTORROOMID_SYNC = "strConnectorRoomID_Sync";
        private const string STRCONNECTORROOMPW_SYNC = "strConnectorRoomPW_Sync";
        private const string STRCONNECTORPROMPT_SYNC = "strConnectorPrompt_Sync";
        private const string STRCONNECTORCSVFILE_SYNC = "strConnectorCSVFile_Sync";
        /// <summary>
        /// Like the others, this matches its property name, here bCSVFileEnable, even though it
        /// lacks the _Sync suffix.
        /// </summary>
        private const string BCSVFILEENABLE = "bCSVFileEnable";

        #endregion

        #region private variables

        /// <summary>
        /// Used only to close the dialog, in Save and CloseDialog.
        /// </summary>
        private readonly IDialogService _dialogService;
        private IUnityContainer _container;
        private ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;
        private IDevicePassWordService _DevicePassWordService;
        private static IEventAggregator _eventAggregator;
        bool bProceedReady = false;
        bool bAllowSkip = true;
        
        #endregion

        #region public Commands

        /// <summary>
        /// OK runs Save and is enabled by CanSave; RaiseCommands asks the view to query CanSave
        /// again.
        /// </summary>
        public DelegateCommand IOK { get; set; }
        public DelegateCommand ICancel { get; set; }
        public DelegateCommand IOpenFile { get; set; }

        #endregion

        #region private Boolean

        /// <summary>
        /// Disabled, Notice, Warning and NotAnonymous are written by other setters rather than
        /// computed in their getters, so each holds whatever value was last pushed into it.
        /// </summary>
        bool _bisConnectorEnabled_Sync = false;
        bool _bisConnectorDisabled_Sync = false;
        bool _bisConnectorSkip_Sync = false;
        bool _bisConnectorNotice_Sync = false;
        bool _bisConnectorWarning_Sync = false;
        bool _bisConnectorNotAnonymous_Sync = false;

        #endregion

        #region private string

        string _strConnectorURL_Sync = "";
        string _strConnectorAuthMode_Sync = "";
        string _strConnectorUsername_Sync = "";
        string _strConnectorPassword_Sync = "";
        string _strConnectorPollInterval_Sync = "";
        /// <summary>
        /// Time-from-server is kept as text, starting as the string "false", the same as the
        /// constructor default.
        /// </summary>
        string _strConnectorTimeFromServer_Sync = "false";
        string _strConnectorRoomID_Sync = "";
        string _strConnectorRoomPW_Sync = "";
        string _strConnectorPrompt_Sync = "";
        string _strConnectorCSVFile_Sync = "";
        /// <summary>
        /// Written by the enabled and prompt setters; CanSave and Validate read it to decide
        /// whether a CSV path is required.
        /// </summary>
        bool _bCSVFileEnable = false;

        #endregion

        #region Public Property

        public bool bisConnectorEnabled_Sync
        {
            get { return _bisConnectorEnabled_Sync; }
            set 
            {
                // Example: enabling with prompt "Prompt", auth mode "Basic" and skip false gives
                // Disabled false, CSV enable false, NotAnonymous true, Notice true and Warning
                // false.
                bisConnectorDisabled_Sync = !value;
                // Contains is a case-sensitive substring test, so any prompt text containing
                // "Prompt" turns CSV off. The string fields start as "", so this does not throw on
                // the first call from the constructor.
                bCSVFileEnable = (value  && !strConnectorPrompt_Sync.Contains("Prompt"));
                //Added below code to diable the remote login after enabling sync connector.
                bisConnectorNotAnonymous_Sync = (value && !strConnectorAuthMode_Sync.Contains("Anonymous"));
                // When enabling, notice and warning are opposite and follow the current skip flag;
                // when disabling, both are cleared.
                if (value)
                {
                    bisConnectorNotice_Sync = !_bisConnectorSkip_Sync;
                    bisConnectorWarning_Sync = _bisConnectorSkip_Sync;
                }
                else
                {
                    bisConnectorNotice_Sync = false;
                    bisConnectorWarning_Sync = false;
                }
                // The backing field is stored last. The derived flags above read the prompt, the
                // auth mode and the skip field, not this field, so the order does not change their
                // values.
                SetPropertyValue(ref _bisConnectorEnabled_Sync, value, BISCONNECTORENABLED_SYNC);
            }
        }

        public bool bisConnectorDisabled_Sync
        {
            get { return _bisConnectorDisabled_Sync; }
            set
            {                
                SetPropertyValue(ref _bisConnectorDisabled_Sync, value, BISCONNECTORDISABLED_SYNC);
            }
        }

        public bool bisConnectorSkip_Sync
        {
            get { return _bisConnectorSkip_Sync; }
            set
            {
                // Notice and warning are set from the skip value alone, without checking the
                // enabled flag. Turning skip on while the connector is disabled therefore still
                // sets Warning true, until the enabled setter next runs and recomputes both.
                bisConnectorNotice_Sync = !value;
                bisConnectorWarning_Sync = value;
                SetPropertyValue(ref _bisConnectorSkip_Sync, value, BISCONNECTORSKIP_SYNC);
            }
        }

        public bool bisConnectorNotice_Sync
        {
            get { return _bisConnectorNotice_Sync; }
            set
            {                
                SetPropertyValue(ref _bisConnectorNotice_Sync, value, BISCONNECTORNOTICE_SYNC);
            }
        }

        public bool bisConnectorWarning_Sync
        {
            get { return _bisConnectorWarning_Sync; }
            set
            {
                SetPropertyValue(ref _bisConnectorWarning_Sync, value, BISCONNECTORWARNING_SYNC);
            }
        }

        public bool bisConnectorNotAnonymous_Sync
        {
            get { return _bisConnectorNotAnonymous_Sync; }
            set
            {
                SetPropertyValue(ref _bisConnectorNotAnonymous_Sync, value, BISCONNECTORNOTANONYMOUS_SYNC);
            }
        }

        public string strConnectorURL_Sync
        {
            get { return _strConnectorURL_Sync; }
            set
            {
                SetPropertyValue(ref _strConnectorURL_Sync, value, STRCONNECTORURL_SYNC);
            }
        }

        public string strConnectorAuthMode_Sync
        {
            get { return _strConnectorAuthMode_Sync; }
            set
            {
                //Added below code to diable the remote login after enabling sync connector.
                bisConnectorNotAnonymous_Sync = (bisConnectorEnabled_Sync && !value.Contains("Anonymous"));
                SetPropertyValue(ref _strConnectorAuthMode_Sync, value, STRCONNECTORAUTHMODE_SYNC);
            }
        }

        public string strConnectorUsername_Sync
        {
            get { return _strConnectorUsername_Sync; }
            set
            {
                SetPropertyValue(ref _strConnectorUsername_Sync, value, STRCONNECTORUSERNAME_SYNC);
            }
        }

        public string strConnectorPassword_Sync
        {
            get { return _strConnectorPassword_Sync; }
            set
            {
                SetPropertyValue(ref _strConnectorPassword_Sync, value, STRCONNECTORPASSWORD_SYNC);
            }
        }

        public string strConnectorPollInterval_Sync
        {
            get { return _strConnectorPollInterval_Sync; }
            set
            {
                SetPropertyValue(ref _strConnectorPollInterval_Sync, value, STRCONNECTORPOLLINTERVAL_SYNC);
            }
        }

        public string strConnectorTimeFromServer_Sync
        {
            get { return _strConnectorTimeFromServer_Sync; }
            set
            {
                SetPropertyValue(ref _strConnectorTimeFromServer_Sync, value, STRCONNECTORTIMEFROMSERVER_SYNC);
            }
        }

        public string strConnectorRoomID_Sync
        {
            get { return _strConnectorRoomID_Sync; }
            set
            {
                SetPropertyValue(ref _strConnectorRoomID_Sync, value, STRCONNECTORROOMID_SYNC);
            }
        }

        public string strConnectorRoomPW_Sync
        {
            get { return _strConnectorRoomPW_Sync; }
            set
            {
                SetPropertyValue(ref _strConnectorRoomPW_Sync, value, STRCONNECTORROOMPW_SYNC);
            }
        }

        public string strConnectorPrompt_Sync
        {
            get { return _strConnectorPrompt_Sync; }
            set
            {
                // Unlike the enabled setter, this ignores the enabled flag. With the connector
                // disabled, a prompt text without "Prompt" still sets CSV enable to true. CanSave
                // still returns true early for a disabled connector, and Validate checks nothing
                // then. A null value throws before it is stored.
                bCSVFileEnable = (!value.Contains("Prompt"));
                SetPropertyValue(ref _strConnectorPrompt_Sync, value, STRCONNECTORPROMPT_SYNC);
            }
        }

        public string strConnectorCSVFile_Sync
        {
            get { return _strConnectorCSVFile_Sync; }
            set
            {
                SetPropertyValue(ref _strConnectorCSVFile_Sync, value, STRCONNECTORCSVFILE_SYNC);
            }
        }

        public bool bCSVFileEnable
        {
            get { return _bCSVFileEnable; }
            set
            {
                SetPropertyValue(ref _bCSVFileEnable, value, BCSVFILEENABLE);
            }
        }

        #endregion

        #region public Variable

        /// <summary>
        /// Public result of the dialog. Within this class only Save (OK) and CloseDialog (Cancel)
        /// assign it, so it stays None if neither command runs.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;

        #endregion

        #region Constructor

        public SyncConnectorViewModel(Unity.IUnityContainer container, IDialogService dialogService)
        {
            try
            {
                _container = container;
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _dialogService = dialogService;
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();
                // Cancel and open-file share CanExecuteCancel, which returns true, so neither
                // needs to be re-queried in RaiseCommands.
                ICancel = new DelegateCommand(CloseDialog, CanExecuteCancel);
                IOK = new DelegateCommand(Save, CanSave);
                IOpenFile = new DelegateCommand(OpenFileDialog, CanExecuteCancel);
                #region Default Data
                //Load the default settings of the Advanced Connector Configuration
                bisConnectorEnabled_Sync = false;                
                strConnectorURL_Sync = "";
                // "Anonymous" keeps NotAnonymous false, and the later "Prompt" default keeps CSV
                // enable false. The dialog therefore opens with the connector disabled, no
                // credentials required and no CSV path required.
                strConnectorAuthMode_Sync = "Anonymous";
                strConnectorUsername_Sync = "";
                strConnectorPassword_Sync = "";
                // The poll interval is stored as display text such as "1 Minute", not as a number.
                strConnectorPollInterval_Sync = "1 Minute";
                strConnectorTimeFromServer_Sync = "false";
                strConnectorRoomID_Sync = "";
                strConnectorRoomPW_Sync = "";
                strConnectorPrompt_Sync = "Prompt";
                strConnectorCSVFile_Sync = "";
                #endregion

            }
            catch (Exception ex)
            {
                // Exceptions during construction are handled and logged, not rethrown. The object
                // is still created, but any default after the failing step stays at its field
                // initializer.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Method for save the Updated data in Advanced Connector Configuration
        /// </summary>
        private void Save()
        {
            try
            {
                // The dialog is closed before the result is recorded, so if closing throws,
                // _DialogOperation keeps its previous value.
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.OK;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Method for close the Advanced BISConnector Configuration page
        /// </summary>
        private void CloseDialog()
        {
            try
            {
                _dialogService.CloseEmptyDialog();
                // Records Cancel only after the close call succeeds, the same as Save does for OK.
                _DialogOperation = DialogOperation.Cancel;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Method to handle the button event of Save button in Advanced BISConnector Configuration window
        /// </summary>
        /// <returns>True or false depending on CSV data </returns>
        private bool CanSave()
        {
            try
            { 
                // Base validation comes first. For example, an empty URL with the connector
                // enabled makes Validate add an error, and OK stays disabled even if skip is set.
                if (base.IsValid == false)
                    return false;
                // A skipped or disabled connector needs no CSV file, so OK is allowed once base
                // validation passes.
                if (bisConnectorSkip_Sync || !bisConnectorEnabled_Sync)
                    return true;
                else if (bCSVFileEnable)
                {
                    // With CSV enabled, the path must be nonempty and point to an existing file.
                    // For example, an empty path or a deleted file returns false and keeps OK
                    // disabled.
                    if (!string.IsNullOrEmpty(strConnectorCSVFile_Sync))
                    {
                        if (File.Exists(strConnectorCSVFile_Sync))
                            return true;
                        else
                            return false;
                    }
                    return false;
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                // Any error while checking disables OK rather than allowing a save.
                return false;
            }
        }

        /// <summary>
        /// Method to handle the button event of Cancel button to cancel teh Advanced BISConnector Configuration window
        /// </summary>
        /// <returns>true</returns>
        private bool CanExecuteCancel()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }

        /// <summary>
        /// To open the File dialog while clicking the open button
        /// </summary>
        private void OpenFileDialog()
        {
            try
            {               
                // The using block disposes the Windows Forms dialog once the chosen path has been
                // read.
                using (OpenFileDialog OpenFileDialogBox = new OpenFileDialog())
                {
                    // Restricts the listed files to the .csv extension; the title text comes from
                    // the module resources.
                    OpenFileDialogBox.Filter = "csv files|*.csv";
                    OpenFileDialogBox.Title = Resources.msgpathtoCSVFile.ToString();

                    // Show open file dialog box 
                    DialogResult? result = OpenFileDialogBox.ShowDialog();

                    // Process open file dialog box results 
                    if (result == DialogResult.OK && OpenFileDialogBox != null && !string.IsNullOrEmpty(OpenFileDialogBox.FileName))
                    {
                        // Only an OK result with a nonempty file name replaces the path;
                        // cancelling the dialog keeps the previous path unchanged.
                        strConnectorCSVFile_Sync = OpenFileDialogBox.FileName;
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }            
        }

        #endregion

        #region Overridden methods
        /// <summary>
        /// For validating all the controls present in the form
        /// </summary>
        public override void Validate()
        {
            try
            {
                // Nothing is checked while the connector is disabled, so a disabled connector
                // passes validation whatever the other fields hold.
                if (bisConnectorEnabled_Sync == true)
                {
                    if (string.IsNullOrEmpty(strConnectorURL_Sync))
                        ErrorMessages.Add(STRCONNECTORURL_SYNC, "URL cannot be blank.");
                    // Credentials are required for any mode whose text lacks "Anonymous";
                    // "Anonymous", or any mode that contains it, needs neither username nor
                    // password.
                    if (!strConnectorAuthMode_Sync.Contains("Anonymous"))
                    {
                        if (string.IsNullOrEmpty(strConnectorUsername_Sync))
                            ErrorMessages.Add(STRCONNECTORUSERNAME_SYNC, "Username cannot be blank.");
                        if (string.IsNullOrEmpty(strConnectorPassword_Sync))
                            ErrorMessages.Add(STRCONNECTORPASSWORD_SYNC, "Password cannot be blank.");
                    }
                    // Applies the same CSV rule as CanSave: skipping sync waives the file;
                    // otherwise the path must be nonempty and File.Exists must find it.
                    if (bCSVFileEnable && !bisConnectorSkip_Sync)
                    {
                        if (string.IsNullOrEmpty(strConnectorCSVFile_Sync) || !File.Exists(strConnectorCSVFile_Sync))
                        {
                            ErrorMessages.Add(STRCONNECTORCSVFILE_SYNC, "File cannot be blank and file must exist.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            } 
        }

        /// <summary>
        /// For register property map
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// For raise commands in Advanced BISConnector window
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                // Only OK is re-queried, because it is the only command whose CanExecute depends
                // on the form state.
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        #endregion

        public void Dispose()
        {
        }
    }
}

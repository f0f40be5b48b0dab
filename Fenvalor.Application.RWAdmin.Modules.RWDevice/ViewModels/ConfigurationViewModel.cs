/*
 * Loads the application's option settings through ConfigurationSettings, exposes them as bound
 * properties for an options dialog, checks them and writes them back. The constructor resolves the
 * status bar, device password and logging services from the Unity container, creates the commands,
 * then reads each setting into a property, decrypting the two default passwords. The OK command is
 * enabled only while the base class's IsValid is true, and Validate records each problem in
 * ErrorMessages under the name of the property it belongs to. Save writes the values back,
 * encrypting passwords, updates the shared FontManager and closes the dialog with _DialogOperation
 * set to OK, while Cancel closes it with Cancel and writes nothing. A static attached property
 * strips non-digits from text boxes as they change, and Test mail sends a message with the SMTP
 * values currently in the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Unity;

using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// ViewModel for Configurationstab of Options screen.
    /// </summary>
    public class ConfigurationViewModel : BaseViewModel, IDisposable
    {
        #region Fields Definition
        /// <summary>
        /// Path to the terminal client executable
        /// </summary>
        private const string FILEPATH = "FilePath";

        /// <summary>
        /// SMTP Server name
        /// </summary>
        private const string SMTP_SERVER = "SMTPServer";

        /// <summary>
        /// SMTP Server User
        /// </summary>
        private const string SMTP_USER = "SMTPUser";

        /// <summary>
        /// SMTP Server Password
        /// </summary>
        private const string SMTP_PWD = "SMTPPwd";

        /// <summary>
        /// Master FTP Serve
        /// </summary>
        private const string MASTERFTP_SERVER = "MasterFTPServer";

        /// <summary>
        /// Master FTP Server User
        /// </summary>
        private const string MASTERFTP_USER = "MasterFTPUser";

        /// <summary>
        /// Master FTP Server Password
        /// </summary>
        private const string MASTERFTP_PWD = "MasterFTPPwd";

        /// <summary>
        /// Admin's mail Id
        /// </summary>
        private const string MAIL_ADDRESS = "MailAddress";

        /// <summary>
        /// Range the application will search inside the network  
        /// </summary>
        private const string SEARCH_TIME = "SearchTime";

        /// <summary>
        /// Timeout to refresh all devices
        /// </summary>
        private const string REFRESH_TIME = "RefreshTime";

        /// <summary>
        /// SSH commands timeout
        /// </summary>
        private const string SSHCOMMAND_TIMEOUT = "SSHCommandTimeOut";

        /// <summary>
        /// Font Family
        /// </summary>
        private const string FONT_SELECTED_FAMILY = "FontSelectedFamily";

        /// <summary>
        /// Font Size
        /// </summary>
        private const string FONT_SELECTED_SIZE = "FontSelectedSize";

        /// <summary>
        /// defining the current item
        /// </summary>
        private const string CURRENT_ITEM = "CurrentItem";
     
        /// <summary>
        /// To store variable participate setting - PhoneHomeParticipate  
        /// </summary>
        private const string PHONEHOMEPARTICIPATE = "PhoneHomeParticipate";

        /// <summary>
        /// To store variable company -PH company
        /// </summary>
        private const string COMPANY = "Company";

        /// <summary>
        /// To store variable contact information - PH contact information
        /// </summary>
        private const string CONTACTINFO = "ContactInfo";

        /// <summary>
        /// Binds the exe file to browsing operation
        /// </summary>
        private const string FILE_FiLLER = "exe files|*.exe";

        /// <summary>
        /// To store variable path to p3 - PuttyExe
        /// </summary>
        private const string PATH_TO_PUTTYEXE = "msgPathToPuttyExe";

        /// <summary>
        /// To store 'Default Password (I)'
        /// </summary>
        private const string DEFAULTPASSWORDONE = "DefaultPasswordOne";
        
        /// <summary>
        /// To store 'Default Password (II)'
        /// </summary>
        private const string DEFAULTPASSWORDTWO = "DefaultPasswordTwo";

        /// <summary>
        /// To store 'Current Application Password'
        /// </summary>
        private const string CURRENTAPPPASSWORD = "CurrentAppPassword";
       
        /// <summary>
        /// To store 'New Application Password'
        /// </summary>
        private const string NEWAPPPASSWORD = "NewAppPassword";

        /// <summary>
        /// To store display attribute values of password setting section
        /// </summary>
        private const string SHOWPASSWORDSETTINGS = "ShowPasswordSettings";

        /// <summary>
        /// Note regarding invalid characters in password
        /// </summary>
        private const string INVALIDCHARACTERSNOTE = "InvalidCharactersNote";

        #region Variable Definition

        #region Private variables


        /// <summary>
        /// IUnityContainer type variable.
        /// </summary>
        private IUnityContainer _container;

        /// <summary>
        /// IStatusBarService type variable.
        /// </summary>
        private IStatusBarService _statusBarService;

        /// <summary>
        /// IEventAggregator type variable
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// IDialogService type variable
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// _logger
        /// </summary>
        private static EnterpriseLibLoggerAdapter _logger;

        /// <summary>
        /// IDevicePassWord type variable
        /// </summary>
        private IDevicePassWordService _DevicePassWordService;

        /// <summary>
        /// ILoggingService type variable
        /// </summary>
        private ILoggingService _loogingService;
        #endregion

        #region Protected variables

       
        /// <summary>
        /// Holds file path in the application for  putty.exe file ,which is used to  connect telnet command of devices.
        /// </summary>
        private string _FilePath = string.Empty;

        /// <summary>
        ///  SMTP Server address which will be used to send store "Weekly Setting Reports" in email.
        /// </summary>
        private string _SMTPServer = string.Empty;

        /// <summary>
        /// SMTP Server user name.
        /// </summary>
        private string _SMTPUser = string.Empty;

        /// <summary>
        /// SMTP Server password.
        /// </summary>
        private string _SMTPPwd = string.Empty;

        /// <summary>
        /// Master FTP Server address.
        /// </summary>
        private string _MasterFTPServer = string.Empty;

        /// <summary>
        /// Master FTP Server user name.
        /// </summary>
        private string _MasterFTPUser = string.Empty;

        /// <summary>
        /// Master FTP Server password.
        /// </summary>
        private string _MasterFTPPwd = string.Empty;

        /// <summary>
        /// Email address to send logs on.
        /// </summary>
        private string _MailAddress = string.Empty;

        /// <summary>
        /// Duration for searching devices in network.
        /// </summary>
        private string _SearchTime = "10000";

        /// <summary>
        /// Holds string value for refresh time out
        /// </summary>
        private string _RefreshTime = "15";

        /// <summary>
        /// Holds SSH command timeout 
        /// </summary>
        private string _SSHCommandTimeOut = "15";
        #endregion

        /// <summary>
        /// FontSelectedFamily
        /// </summary>
        private string _FontSelectedFamily;

        /// <summary>
        /// FontSelectedSize
        /// </summary>
        private double _FontSelectedSize;

        /// <summary>
        /// _currentItem
        /// </summary>
        private FontFamily _currentItem;

        #region PhoneHome Fields Definition

        /// <summary>
        /// Pattern used to validate the email address
        /// </summary>
        private string pattern = @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$";

        /// <summary>
        /// To store variable participate setting - PhoneHomeParticipate
        /// </summary>
        private bool _PhoneHomeParticipate;

        /// <summary>
        /// To store variable company -PH company
        /// </summary>
        private string _Company;

        /// <summary>
        ///  To store variable contact information - PH contact information
        /// </summary>
        private string _ContactInfo;

        #endregion

        #region Password Setting Fields Definition

        /// <summary>
        /// To store 'Default Password (I)'
        /// </summary>
        private string _DefaultPasswordOne = string.Empty;

        /// <summary>
        /// To store 'Default Password (II)'
        /// </summary>
        private string _DefaultPasswordTwo = string.Empty;

        /// <summary>
        /// To store 'Current Application Password'
        /// </summary>
        private string _CurrentAppPassword = string.Empty;

        /// <summary>
        /// To store 'New Application Password'
        /// </summary>
        private string _NewAppPassword = string.Empty;

        /// <summary>
        /// To store visibility of the password settings section
        /// </summary>
        private Visibility _ShowPasswordSettings = Visibility.Collapsed;

        /// <summary>
        /// Holds characters that are not allowed in device password configuration.
        /// </summary>
        private string _InvalidCharactersNote = string.Empty;

        #endregion

        /// <summary>
        /// invalid Characters List
        /// </summary>
        private List<string> invalidCharactersList = new List<string>();

        /// <summary>
        /// invalidCharacters
        /// </summary>
        private StringBuilder invalidCharacters = new StringBuilder();

        /// <summary>
        /// bPHSelectionChange
        /// </summary>
        private bool bPHSelectionChange = false;


        /// <summary>
        /// To check the dialoge box operation while storing the output as a text file.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;
        #endregion
        #endregion

        #region Constructor and Methods
        /// <summary>
        /// Creates a ConfigurationViewModel instance, assigns field values and registers commands.
        /// </summary>
        /// <param name="container">Unity Container.</param>
        /// <param name="eventAggregator">Used to publish events</param>
        /// <param name="dialogService">Used to open and close dialogs</param>
        public ConfigurationViewModel(IUnityContainer container, IEventAggregator eventAggregator, IDialogService dialogService)
        {
            // Every step below shares one try block, so an exception at any point, for example an
            // SSH timeout setting that short.Parse cannot read, skips all later loads and leaves
            // those properties at their field initialisers. Services are resolved and commands
            // created before any setting is read.
            try
            {
                // Save constructor arguments
                _container = container;
                _eventAggregator = eventAggregator;
                // Resolved from the container rather than passed in; a failed resolution throws
                // here and goes straight to the catch block below.
                _statusBarService = _container.Resolve<IStatusBarService>();
                _dialogService = dialogService;
                // _logger is static, so each new instance assigns the adapter that the static
                // text-box handlers further down also log through.
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();
                // The catch block below writes through _loogingService, so its calls depend on
                // this line having run.
                _loogingService = _container.Resolve<ILoggingService>();

                //Open file Commands
                this.IOpenFileDialog = new DelegateCommand(this.OpenFileDialoge, this.CanExecute);

                //Save button in the UI 
                this.IOK = new DelegateCommand<object>(this.Save, this.CanExecuteOk);

                //Cancel button in the UI
                this.ICancel = new DelegateCommand(this.Cancel, this.CanExecute);

                //Test mail button in the UI 
                this.ITestMail = new DelegateCommand<object>(this.TestMail, this.CanExecuteEmail);

                //Phone Home selection change
                this.IPHSelectionChange = new DelegateCommand(this.PHSelectionChange, this.CanExecute);

                //To save path of p3 exe
                FilePath = ConfigurationSettings.GetAppSetingValue("PuttyPath");
                // Each value goes through its property setter, so SetPropertyValue runs with the
                // field's name, unlike the SSH timeout below, which is written to its field
                // directly.
                SMTPServer = ConfigurationSettings.GetAppSetingValue(SMTP_SERVER);
                SMTPUser = ConfigurationSettings.GetAppSetingValue(SMTP_USER);
                SMTPPwd = ConfigurationSettings.GetAppSetingValue(SMTP_PWD);
                // SearchTime, RefreshTime and SSHCommandTimeOut are kept as strings; Validate
                // parses them and Save writes them back as text.
                SearchTime = ConfigurationSettings.GetAppSetingValue(SEARCH_TIME);
                MailAddress = ConfigurationSettings.GetAppSetingValue(MAIL_ADDRESS);
                RefreshTime = ConfigurationSettings.GetAppSetingValue(REFRESH_TIME);
                MasterFTPServer = ConfigurationSettings.GetAppSetingValue(MASTERFTP_SERVER);
                MasterFTPUser = ConfigurationSettings.GetAppSetingValue(MASTERFTP_USER);
                MasterFTPPwd = ConfigurationSettings.GetAppSetingValue(MASTERFTP_PWD);


                // The family name is kept as a string for saving, while CurrentItem holds a
                // FontFamily built from that same name.
                FontSelectedFamily = ConfigurationSettings.GetAppSetingValue("FontFamily");
                FontSelectedSize = Convert.ToDouble(ConfigurationSettings.GetAppSetingValue("FontSize"));
                CurrentItem = new FontFamily(FontSelectedFamily);

                // Assigned to the field, not the property, so SetPropertyValue is not called for
                // this value during loading.
                _SSHCommandTimeOut = ConfigurationSettings.GetAppSetingValue("SSHCommandDefaultTimeOut");
                // short.Parse accepts only values that fit in a short and throws on non-numeric
                // text; the result is then widened to int for the comparison.
                int value = short.Parse(_SSHCommandTimeOut);
                // Stored timeouts below the floor of 45 are raised to it, e.g. a stored "30"
                // becomes "45" while "60" is kept; Validate rejects values under 45 and Save
                // writes 45 when the field is empty, so all three keep the same minimum.
                if (value < 45)
                {
                    _SSHCommandTimeOut = "45";
                }

                //Password Settings
                DefaultPasswordOne = Helper.DecryptData(ConfigurationSettings.GetAppSetingValue(DEFAULTPASSWORDONE));
                // Both default passwords are stored encrypted and decrypted here for editing; Save
                // encrypts them again only when they differ from the device password service's
                // in-memory list.
                DefaultPasswordTwo = Helper.DecryptData(ConfigurationSettings.GetAppSetingValue(DEFAULTPASSWORDTWO));
                //Setting the visiblity of password settings section
                if (ConfigurationSettings.GetAppSetingValue(SHOWPASSWORDSETTINGS) == "Collapsed")
                {
                    // Only the exact text "Collapsed" hides the password section; any other value,
                    // including an empty one, shows it.
                    ShowPasswordSettings = Visibility.Collapsed;
                }
                else
                {
                    ShowPasswordSettings = Visibility.Visible;
                }
                //Adding list of special characters which are not allowed in device passwords
                if (!string.IsNullOrWhiteSpace(ConfigurationSettings.GetAppSetingValue("invalidPasswordCharacters")))
                {
                    // The setting is a space-separated list; each token becomes one forbidden
                    // substring that Validate checks against both default passwords and the new
                    // application password.
                    invalidCharactersList = ConfigurationSettings.GetAppSetingValue("invalidPasswordCharacters").Split(' ').ToList();
                    foreach (string s in invalidCharactersList)
                    {
                        // Each token is followed by a space, so a setting of "# &" builds "# & ",
                        // and Validate's error messages reuse this text as it is.
                        invalidCharacters.Append(s + ' ');
                    }
                    // Continuing the example, the note reads "# & characters are not allowed."
                    // When the setting is blank this block is skipped, the note stays empty and
                    // the list stays empty, so no token is forbidden.
                    InvalidCharactersNote = Convert.ToString(invalidCharacters) + "characters are not allowed.";
                }

                //PhoneHome
                PhoneHomeParticipate = ConfigurationSettings.GetAppSetingValue(PHONEHOMEPARTICIPATE).ToUpper().Equals("TRUE");
                // ToUpper().Equals("TRUE") makes the match case-insensitive, so "true" and "True"
                // give true and any other text gives false. The prompt flag is kept only in a
                // field; Save uses it to decide whether to clear PhoneHomePrompt.
                bPHSelectionChange = ConfigurationSettings.GetAppSetingValue("PhoneHomePrompt").ToUpper().Equals("TRUE");
                // Company and contact text are loaded as stored and written back as they are by
                // Save.
                Company = ConfigurationSettings.GetAppSetingValue(COMPANY);
                ContactInfo = ConfigurationSettings.GetAppSetingValue(CONTACTINFO);               
                              
            }
            catch (Exception ex)
            {
                // The exception is passed to the shared handler and logged to both loggers; the
                // constructor then returns normally with the properties loaded so far.
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _loogingService.LogAction("Exception occurred when tried to open options page.");
                _loogingService.LogError("Exception occurred when tried to open options page.");
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// For browsing the file by selection pf proper extension(exe/f3)
        /// </summary>
        private void OpenFileDialoge()
        {
            try
            {
                // A Windows Forms file dialog is used from this WPF view model; the using block
                // disposes it once the user has chosen or cancelled.
                using (System.Windows.Forms.OpenFileDialog ofDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    ofDialog.Filter = FILE_FiLLER;
                    // The title comes from the module resources under the key held in
                    // PATH_TO_PUTTYEXE.
                    ofDialog.Title = Resources.ResourceManager.GetString(PATH_TO_PUTTYEXE);

                    // FilePath changes only when the user confirms with OK and a file name is
                    // present, so cancelling keeps the previous path; Validate later checks the
                    // extension and that the file exists.
                    if (ofDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && ofDialog != null && !string.IsNullOrEmpty(ofDialog.FileName))
                    {
                        //Setting putty path in the text box
                        this.FilePath = ofDialog.FileName;
                    }
                }
            }

            catch (Exception ex)
            {
                // On failure FilePath keeps its previous value and the exception is handled and
                // logged.
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Method to Test the mail configuration provided by user from a file.
        /// </summary>
        /// <param name="sender">Command parameter.</param>
        private void TestMail(object sender)
        {
            try
            {
                // Sends with the values currently in the form, not the saved settings, so a server
                // can be tried before OK is pressed.
                Helper.CursorAnimation(CusorState.Busy);
                // Helper.SendTestMail reports the result as a bool: false opens an error dialog
                // and true opens a message dialog.
                if (!Helper.SendTestMail(Resources.msgSubjectTest.ToString(), Resources.msgBodyTest, SMTPServer, MailAddress, SMTPUser, SMTPPwd))
                {
                    // The cursor is set back to the arrow before either dialog opens, so it is not
                    // left busy while the dialog is shown.
                    Helper.CursorAnimation(CusorState.Arrow);
                    _dialogService.OpenErrorDialog(Resources.msgErrorTestMail.ToString());
                }
                else
                {
                    Helper.CursorAnimation(CusorState.Arrow);
                    _dialogService.OpenMessageDialog(Resources.msgTestMail.ToString());
                }
            }

            catch(Exception ex)
            {
                // The exception path resets the cursor too, so every path through this method ends
                // with the arrow cursor.
                Helper.CursorAnimation(CusorState.Arrow);
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _loogingService.LogAction("Exception occurred when tried to send the test email.");
                _loogingService.LogError("Exception occurred when tried to send the test email.");
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void PHSelectionChange()
        {
            try
            {
            }
            catch (Exception)
            {                
            }     
        }

        /// <summary>
        /// Method to set values for options from UI.
        /// </summary>
        /// <param name="sender">Command parameter.</param>
        private void Save(object sender)
        {
            // Each setting is written by its own call, so an exception partway leaves the earlier
            // ones saved and the later ones unchanged, and the dialog stays open because
            // CloseEmptyDialog is not reached.
            try
            {
                //To save Path to Putty
                ConfigurationSettings.UpdateAppSettingValue("PuttyPath", FilePath.TrimStart().TrimStart());
                // The putty path is logged in full; the password writes below are logged without
                // their values.
                _logger.Log("Updated the Putty Path : '" + FilePath.TrimStart().TrimStart() + "'", Category.Info, Priority.Low);
                // The SMTP server, FTP server and mail address are written only when non-empty, so
                // clearing one of these fields keeps the stored value; the user and password
                // fields next to them are always written, even when empty.
                if (!string.IsNullOrEmpty(_SMTPServer))
                {
                    ConfigurationSettings.UpdateAppSettingValue(SMTP_SERVER, _SMTPServer);
                    //Log Writer
                    _loogingService.LogAction("Updated the SMTP Server address.");
                }
                ConfigurationSettings.UpdateAppSettingValue(SMTP_USER, _SMTPUser);
                _logger.Log("Updated the SMTP Server user : '" + _SMTPUser.ToString() + "'", Category.Info, Priority.Low);
                ConfigurationSettings.UpdateAppSettingValue(SMTP_PWD, _SMTPPwd);
                _logger.Log("Updated the SMTP Server password.", Category.Info, Priority.Low);
                if (!string.IsNullOrEmpty(_MasterFTPServer))
                {
                    ConfigurationSettings.UpdateAppSettingValue(MASTERFTP_SERVER, _MasterFTPServer);
                    //Log Writer
                    _loogingService.LogAction("Updated the FTP Server address.");
                }
                ConfigurationSettings.UpdateAppSettingValue(MASTERFTP_USER, _MasterFTPUser);
                _logger.Log("Updated the FTP Server user : '" + _MasterFTPUser.ToString() + "'", Category.Info, Priority.Low);
                ConfigurationSettings.UpdateAppSettingValue(MASTERFTP_PWD, _MasterFTPPwd);
                _logger.Log("Updated the FTP Server password.", Category.Info, Priority.Low);
                if (!string.IsNullOrEmpty(_MailAddress))
                {
                    ConfigurationSettings.UpdateAppSettingValue(MAIL_ADDRESS, _MailAddress);
                    //Log Writer
                    _loogingService.LogAction("Updated the admin email address.");
                }
                if (!string.IsNullOrEmpty(_FontSelectedFamily))
                {
                    ConfigurationSettings.UpdateAppSettingValue("FontFamily", _FontSelectedFamily);
                    //Log Writer
                    _loogingService.LogAction("Updated the application's font.");
                }
                // Convert.ToString of a double never returns an empty string, so this branch
                // always runs and the size is always written, e.g. 12 is written as "12".
                if (!string.IsNullOrEmpty(Convert.ToString(_FontSelectedSize)))
                {
                    ConfigurationSettings.UpdateAppSettingValue("FontSize", Convert.ToString(_FontSelectedSize));
                    //Log Writer
                    _loogingService.LogAction("Updated the application's font size.");
                }
                // An empty timeout falls back to 45, the same floor the constructor applies; a
                // non-empty value is written as typed, since the range check lives only in
                // Validate.
                if (!string.IsNullOrEmpty(_SSHCommandTimeOut))
                {
                    ConfigurationSettings.UpdateAppSettingValue("SSHCommandDefaultTimeOut", _SSHCommandTimeOut);
                    //Log Writer
                    _loogingService.LogAction("Updated the default time out for SSH commands.");
                }
                else
                {
                    //set constant(45) here
                    ConfigurationSettings.UpdateAppSettingValue("SSHCommandDefaultTimeOut", Convert.ToString(45));
                    //Log Writer
                    _loogingService.LogAction("Updated the default time out for SSH commands.");
                }
                // An empty search time is written as "1" and an empty refresh time as "25";
                // non-empty values are written as typed.
                if(!string.IsNullOrEmpty(_SearchTime))
                {
                    ConfigurationSettings.UpdateAppSettingValue(SEARCH_TIME, _SearchTime);
                    //Log Writer
                    _loogingService.LogAction("Updated the default time block for searching devices in network in background.");
                }
                else
                {
                    //set constant here
                    ConfigurationSettings.UpdateAppSettingValue(SEARCH_TIME, Convert.ToString(1));
                }
                if(!string.IsNullOrEmpty(_RefreshTime))
                {
                    ConfigurationSettings.UpdateAppSettingValue(REFRESH_TIME, _RefreshTime);
                }
                else
                {
                    //set constant here
                    ConfigurationSettings.UpdateAppSettingValue(REFRESH_TIME, "25");
                }
                // Default Password (I)
                if (_DevicePassWordService.DefaultPasswords.Count < 1 || _DevicePassWordService.DefaultPasswords[0] != DefaultPasswordOne)
                {
                    // Reached when the service's DefaultPasswords list has no first entry or its
                    // first entry differs from the form. The setting is written encrypted, and the
                    // in-memory entry is replaced only if it exists, so an empty list stays empty.
                    ConfigurationSettings.UpdateAppSettingValue(DEFAULTPASSWORDONE, Helper.EncryptData(DefaultPasswordOne));
                    if (_DevicePassWordService.DefaultPasswords.Count > 0)
                    {
                        _DevicePassWordService.DefaultPasswords[0] = DefaultPasswordOne;
                    }
                    //Log Writer
                    _loogingService.LogAction("Updated the default password (I) of application.");
                }
                // Default Password (II)
                if (_DevicePassWordService.DefaultPasswords.Count < 2 || _DevicePassWordService.DefaultPasswords[1] != DefaultPasswordTwo)
                {
                    // Same rule for the second entry; with a one-entry list the second password is
                    // written on every save and never added to the list.
                    ConfigurationSettings.UpdateAppSettingValue(DEFAULTPASSWORDTWO, Helper.EncryptData(DefaultPasswordTwo));
                    if (_DevicePassWordService.DefaultPasswords.Count > 1)
                    {
                        _DevicePassWordService.DefaultPasswords[1] = DefaultPasswordTwo;
                    }
                    //Log Writer
                    _loogingService.LogAction("Updated the default password (II) of application.");
                }
                // New Application Password
                if (!string.IsNullOrWhiteSpace(NewAppPassword))
                {
                    // Only a non-blank new password is saved, encrypted, under
                    // ApplicationPassword; CurrentAppPassword is never written and serves only as
                    // Validate's check against this stored value.
                    ConfigurationSettings.UpdateAppSettingValue("ApplicationPassword", Helper.EncryptData(NewAppPassword));
                    //Log Writer
                    _loogingService.LogAction("Updated the application password.");
                }

                //PhoneHome
                ConfigurationSettings.UpdateAppSettingValue(PHONEHOMEPARTICIPATE, _PhoneHomeParticipate.ToString());
                //Log Writer
                _loogingService.LogAction("Updated the Phone Home Participate config setting.");
                // Company and contact information are written on every save, even when empty.
                ConfigurationSettings.UpdateAppSettingValue(COMPANY, _Company);
                //Log Writer
                _loogingService.LogAction("Updated the Phone Home Company config setting.");
                ConfigurationSettings.UpdateAppSettingValue(CONTACTINFO, _ContactInfo);
                //Log Writer
                _loogingService.LogAction("Updated the Phone Home ContactInfo config setting.");

                // PhoneHomePrompt is cleared when it was true at load time or when participation
                // is now on, and otherwise left as stored. E.g. prompt "true" with participation
                // off writes "false"; prompt "false" with participation off writes nothing.
                if (bPHSelectionChange || _PhoneHomeParticipate)
                {
                    ConfigurationSettings.UpdateAppSettingValue("PhoneHomePrompt", "false");
                }

                //adding the selected font using Font Manager
                FontManager.Instance.MyFont = new FontFamily(_FontSelectedFamily);
                // Together with the family set above, the font reaches the shared FontManager only
                // after every setting has been written, so it changes only when the whole save
                // succeeds.
                FontManager.Instance.MyFontSize = _FontSelectedSize;

                // Set before the dialog closes, so the value already reads OK once the dialog is
                // gone.
                _DialogOperation = DialogOperation.OK;
                _dialogService.CloseEmptyDialog();
            }
            catch (Exception ex)
            {
                // On failure the dialog stays open, _DialogOperation keeps its earlier value, and
                // settings written before the failing step remain saved.
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _loogingService.LogAction("Exception occurred when tried to save the options.");
                _loogingService.LogError("Exception occurred when tried to save the options.");
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// To close the options window on click of cancel button
        /// </summary>
        private void Cancel()
        {
            try
            {
                // Cancel writes no setting; the values edited in this instance are simply dropped
                // when the dialog closes.
                _DialogOperation = DialogOperation.Cancel;
                _dialogService.CloseEmptyDialog();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// For the Cancel button availability
        /// </summary>
        /// <returns>True/False</returns>
        private bool CanExecute()
        {
            try
            {
                // Shared by the browse, cancel and phone-home commands, which are therefore always
                // enabled; RaiseCommands does not re-query them.
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// For the availability of Test mail button
        /// </summary>
        /// <returns>True/False</returns>
        private bool CanExecuteEmail(object sender)
        {
            try
            {
                if (!string.IsNullOrEmpty(MailAddress))
                {
                    Match match = Regex.Match(MailAddress.Trim(), pattern, RegexOptions.IgnoreCase);
                    if (!match.Success)
                    {
                        return false;
                    }
                }

                if (!string.IsNullOrEmpty(SMTPServer))
                {
                    // The only server check is that it contains a dot, so "mail.local" passes and
                    // "localhost" fails.
                    if (!(_SMTPServer.IndexOf(".") > -1))
                    {
                        return false;
                    }
                }

                // Checked last because the checks above skip empty values; this makes an empty or
                // blank field disable the command.
                if (string.IsNullOrWhiteSpace(SMTPServer) || string.IsNullOrWhiteSpace(MailAddress))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// For the Ok button availability.
        /// </summary>
        /// <returns>True/False</returns>
        private bool CanExecuteOk(object sender)
        {
            try
            {
                // IsValid comes from the base view model; RaiseCommands makes the OK button query
                // it again.
                return this.IsValid;
            }

            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// allows user to enter only numbers in case of timeout fields
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        public static void ShouldHandleNavigatedPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            try
            {

                // Runs when the attached property's value changes; elements other than TextBox are
                // ignored.
                TextBox txtBox = o as TextBox;
                if (txtBox != null)
                {
                    // True subscribes the digit filter and false unsubscribes it; WPF calls this
                    // only on an actual change, so one box never gets the handler twice.
                    if ((bool)e.NewValue)
                    {
                        txtBox.TextChanged += lTextBox_TextChanged;
                    }
                    else
                    {
                        txtBox.TextChanged -= lTextBox_TextChanged;
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// numeric textbox text change event to allow only numeric values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void lTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The filtered digits are written back to Text and pushed to the bound source at
                // once, so the view model holds the digits-only value straight away. Writing Text
                // raises TextChanged again, and that pass finds nothing left to remove.
                string tempStrVal = string.Empty;
                // Splitting on an empty pattern cuts the text between every character, giving one
                // piece per character plus empty pieces at both ends; e.g. "1a2" yields "", "1",
                // "a", "2", "".
                string[] vals = Regex.Split(((TextBox)sender).Text, "");
               
                // Pieces with no character outside 0-9 are kept, the empty ones included, so "1a2"
                // becomes "12"; pasted text is filtered the same way as typed text.
                foreach (string val in vals)
                {
                    //Checking each character of pasted text to be numeral.
                    if (!Regex.IsMatch(val, "[^0-9]")) tempStrVal += val;
                }
                //to store only numerals in input field
                ((TextBox)sender).Text = tempStrVal;
                ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            catch (Exception ex)
            {
                // This handler is static, so it logs through the static _logger that the view
                // model instances assign.
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Validates the option values entered by the user.
        /// </summary>
        public override void Validate()
        {
            // Each failing rule adds a message to ErrorMessages under the same name its property
            // passes to SetPropertyValue, which ties the message to that field.
            try
            {
                // The putty path is optional: a blank path passes, a non-blank one must have the
                // extension ".exe" exactly as written, and only then is it checked to exist on
                // disk; the else keeps this to one message per path.
                if (!string.IsNullOrEmpty(_FilePath.Trim()) && Path.GetExtension(FilePath) != ".exe")
                {
                    this.ErrorMessages.Add(FILEPATH, string.Format(Resources.msgFileFormate.ToString(), ".exe"));
                }
                else if (!string.IsNullOrEmpty(_FilePath.Trim()) && !File.Exists(FilePath))
                {
                    this.ErrorMessages.Add(FILEPATH, Resources.msg_PuttyNotFound.ToString());
                }

                // These two mail checks and the two required-field checks after them give false in
                // CanExecuteEmail too, so an error here also disables Test mail.
                if (!string.IsNullOrEmpty(SMTPServer))
                {
                    if (!(_SMTPServer.IndexOf(".") > -1))
                    {
                        this.ErrorMessages.Add(SMTP_SERVER, Resources.msgSMTPValidation.ToString());
                    }
                }

                if (!string.IsNullOrEmpty(MailAddress))
                {
                    Match match = Regex.Match(MailAddress.Trim(), pattern, RegexOptions.IgnoreCase);
                    if (!match.Success)
                    {
                        this.ErrorMessages.Add(MAIL_ADDRESS, Resources.msgEmailValidation);
                    }
                }

                // The SMTP server and mail address are required for the whole form, not only for
                // sending the test mail.
                if (string.IsNullOrWhiteSpace(SMTPServer))
                {
                    this.ErrorMessages.Add(SMTP_SERVER, Resources.msgSMTPValidation);
                }

                if (string.IsNullOrWhiteSpace(MailAddress))
                {
                    this.ErrorMessages.Add(MAIL_ADDRESS, Resources.msgEmailValidation);
                }

                // The conditions are checked left to right and stop at the first true one, so
                // Convert.ToInt32 only sees text that IsNumber accepted. The minimum is 45: "44"
                // fails and "45" passes.
                if (string.IsNullOrEmpty(SSHCommandTimeOut) || !IsNumber(SSHCommandTimeOut) || Convert.ToInt32(SSHCommandTimeOut) < 45)
                {
                    this.ErrorMessages.Add(SSHCOMMAND_TIMEOUT, Resources.sshCommandValidation);
                }

                // Refresh time must be a whole number of at least 5, e.g. "4" fails and "5"
                // passes.
                if (string.IsNullOrEmpty(RefreshTime) || !IsNumber(RefreshTime) || Convert.ToInt32(RefreshTime) < 5)
                {
                    this.ErrorMessages.Add(REFRESH_TIME, Resources.refreshTimeoutValidation);
                }

                // Search time must be a whole number of at least 1, so "0" fails; the "10000"
                // initial value passes.
                if (string.IsNullOrEmpty(SearchTime) || !IsNumber(SearchTime) || Convert.ToInt32(SearchTime) < 1)
                {
                    this.ErrorMessages.Add(SEARCH_TIME, Resources.searchTimeValidation);
                }

                #region Password Validation
                //Level-1 Validation
                if (string.IsNullOrWhiteSpace(DefaultPasswordOne))
                {
                    // Each default password gets at most one message, checked in this order:
                    // blank, equal to the other password, containing a forbidden token. Equality
                    // is case-sensitive, so "Pass1" and "pass1" count as different.
                    this.ErrorMessages.Add(DEFAULTPASSWORDONE, "Please provide first default password");
                }
                else if (DefaultPasswordOne.Equals(DefaultPasswordTwo))
                {
                    // When both passwords match, each field gets its own message, one under each
                    // name.
                    this.ErrorMessages.Add(DEFAULTPASSWORDONE, "Please provide unique password, default password (I) can not be same as default password (II)");
                }
                else if (invalidCharactersList.Any(s => DefaultPasswordOne.Contains(s)))
                {
                    // Any configured token found as a substring fails; the message lists the
                    // tokens from invalidCharacters, space separated.
                    this.ErrorMessages.Add(DEFAULTPASSWORDONE, "Root Password can not have the following special characters " + Convert.ToString(invalidCharacters));
                }
                //Level-2 Validation
                if (string.IsNullOrWhiteSpace(DefaultPasswordTwo))
                {
                    this.ErrorMessages.Add(DEFAULTPASSWORDTWO, "Please provide second default password");
                }
                else if (DefaultPasswordTwo.Equals(DefaultPasswordOne))
                {
                    this.ErrorMessages.Add(DEFAULTPASSWORDTWO, "Please provide unique password, default password (II) can not be same as default password (I)");
                }
                else if (invalidCharactersList.Any(s => DefaultPasswordTwo.Contains(s)))
                {
                    this.ErrorMessages.Add(DEFAULTPASSWORDTWO, "Root Password can not have the following special characters " + Convert.ToString(invalidCharacters));
                }
                //New Application Password
                if (!string.IsNullOrWhiteSpace(NewAppPassword))
                {
                    // These rules apply only when a new password is typed: a current password is
                    // required first, then forbidden tokens, reuse of the current password and
                    // finally complexity are checked, stopping at the first that fails.
                    if(string.IsNullOrWhiteSpace(CurrentAppPassword))
                    {
                        this.ErrorMessages.Add(CURRENTAPPPASSWORD, "Please provide Current Application Password.");
                    }
                    else if (invalidCharactersList.Any(s => NewAppPassword.Contains(s)))
                    {
                        this.ErrorMessages.Add(NEWAPPPASSWORD, "These special characters " + Convert.ToString(invalidCharacters) + " are not allowed.");
                    }
                    else if (NewAppPassword.Equals(CurrentAppPassword))
                    {
                        this.ErrorMessages.Add(NEWAPPPASSWORD, "Please provide unique password, Current Application Password and New Application Password can not be same.");
                    }
                    else
                    {
                        // All five conditions must hold: an upper-case A-Z letter, a lower-case
                        // a-z letter, a digit, one of the listed symbols, and a length from 8 to
                        // 64. E.g. "Abcdefg1!" (9 characters) passes, "abcdefg1!" fails for lack
                        // of a capital and "Ab1!" for length; symbols not in the list, such as
                        // '&', do not count.
                        if (!(NewAppPassword.Any(s => "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Contains(s)) && NewAppPassword.Any(s => "abcdefghijklmnopqrstuvwxyz".Contains(s))
                                && NewAppPassword.Any(s => "0123456789".Contains(s)) 
                                && NewAppPassword.Any(s => "~!@#$%^*_+:;|?-=".Contains(s)) 
                                && (NewAppPassword.Length >= 8 
                                    && NewAppPassword.Length <= 64)))
                            {
                                this.ErrorMessages.Add(NEWAPPPASSWORD, "Please provide a password between 8 and 64 characters long with at least one Capital Letter, one Lowercase Letter, one Number, one Special Character.");
                            }
                    }
                }
                // The current password is compared with the decrypted stored ApplicationPassword
                // whenever it is non-blank, even if no new password was typed.
                if(!string.IsNullOrWhiteSpace(CurrentAppPassword))
                {
                    // The comparison is case-sensitive, and the stored value is read and decrypted
                    // again on every validation pass.
                    if (!CurrentAppPassword.Equals(Helper.DecryptData(ConfigurationSettings.GetAppSetingValue("ApplicationPassword"))))
                    {
                        this.ErrorMessages.Add(CURRENTAPPPASSWORD, "Please provide correct existing Application Password.");
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An exception stops validation at that point; messages added before it remain in
                // ErrorMessages.
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// to check whether entered value is numerical only
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsNumber(string value)
        {
            try
            {
                int var;
                // TryParse with default settings accepts an optional sign and surrounding white
                // space, so " 50" and "-5" count as numbers and Validate's range checks then
                // decide; values outside the int range return false.
                return Int32.TryParse(value, out var);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// Register the properties.
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// Used to raise all of the commands
        /// </summary>
        protected override void RaiseCommands()
        {
            // Only the two commands whose availability depends on the form's values are
            // re-queried: Test mail on the mail and SMTP fields, OK on IsValid.
            try
            {
                //Refresh all Commands
                this.ITestMail.RaiseCanExecuteChanged();
                this.IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                //Log Writer
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Disposes the view model.
        /// </summary>
        public void Dispose()
        {
        }

        #region DependencyProperty
        /// <summary>
        /// Get the property value from UI.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetShouldHandleTextChanged(DependencyObject obj)
        {
            // Getter of the attached-property pair that lets XAML set ShouldHandleTextChanged on a
            // TextBox through this class; the default is false.
            return (bool)obj.GetValue(ShouldHandleTextChangedProperty);
        }

        /// <summary>
        /// Set the property value to UI.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetShouldHandleTextChanged(DependencyObject obj, bool value)
        {
            // Setting it to true runs ShouldHandleNavigatedPropertyChanged, which attaches the
            // digit filter to the text box.
            obj.SetValue(ShouldHandleTextChangedProperty, value);
        }

        /// <summary>
        /// Attached property that restricts a text box to numeric input.
        /// </summary>
        public static readonly DependencyProperty ShouldHandleTextChangedProperty =
            DependencyProperty.RegisterAttached("ShouldHandleTextChanged", typeof(bool), typeof(ConfigurationViewModel), new UIPropertyMetadata(false, ShouldHandleNavigatedPropertyChanged));
        #endregion

        #region Public variables
        /// <summary>
        /// Each property below stores into its backing field through SetPropertyValue, with a name
        /// constant whose text equals the property name. Renaming a property needs its constant
        /// changed too, or Validate's messages will be filed under the old name.
        /// </summary>
        public string FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                this.SetPropertyValue(ref this._FilePath, value, FILEPATH);
            }
        }

        /// <summary>
        /// Changes here affect both Test mail and OK once RaiseCommands re-queries them.
        /// </summary>
        public string SMTPServer
        {
            get
            {
                return _SMTPServer;
            }
            set
            {
                this.SetPropertyValue(ref this._SMTPServer, value, SMTP_SERVER);
            }
        }

        public string SMTPUser
        {
            get
            {
                return _SMTPUser;
            }
            set
            {
                this.SetPropertyValue(ref this._SMTPUser, value, SMTP_USER);
            }
        }

        public string SMTPPwd
        {
            get
            {
                return _SMTPPwd;
            }
            set
            {
                this.SetPropertyValue(ref this._SMTPPwd, value, SMTP_PWD);
            }
        }

        public string MasterFTPServer
        {
            get
            {
                return _MasterFTPServer;
            }
            set
            {
                this.SetPropertyValue(ref this._MasterFTPServer, value, MASTERFTP_SERVER);
            }
        }

        public string MasterFTPUser
        {
            get
            {
                return _MasterFTPUser;
            }
            set
            {
                this.SetPropertyValue(ref this._MasterFTPUser, value, MASTERFTP_USER);
            }
        }

        public string MasterFTPPwd
        {
            get
            {
                return _MasterFTPPwd;
            }
            set
            {
                this.SetPropertyValue(ref this._MasterFTPPwd, value, MASTERFTP_PWD);
            }
        }

        /// <summary>
        /// Trimmed only for matching; Save writes the value with any surrounding spaces it has.
        /// </summary>
        public string MailAddress
        {
            get
            {
                return _MailAddress;
            }
            set
            {
                this.SetPropertyValue(ref this._MailAddress, value, MAIL_ADDRESS);
            }
        }

        /// <summary>
        /// Starts as "10000" until loading replaces it; Save writes "1" when it is empty.
        /// </summary>
        public string SearchTime
        {
            get
            {
                return _SearchTime;
            }
            set
            {
                this.SetPropertyValue(ref this._SearchTime, value, SEARCH_TIME);
            }
        }

        /// <summary>
        /// Starts as "15" until loading replaces it; Save writes "25" when it is empty.
        /// </summary>
        public string RefreshTime
        {
            get
            {
                return _RefreshTime;
            }
            set
            {
                this.SetPropertyValue(ref this._RefreshTime, value, REFRESH_TIME);
            }
        }

        /// <summary>
        /// The setter accepts any text; the minimum of 45 is checked in Validate, not here.
        /// </summary>
        public string SSHCommandTimeOut
        {
            get
            {
                return _SSHCommandTimeOut;
            }
            set
            {
                this.SetPropertyValue(ref this._SSHCommandTimeOut, value, SSHCOMMAND_TIMEOUT);
            }
        }

        /// <summary>
        /// Save reads this string, not CurrentItem, when it writes the setting and builds the
        /// FontManager font.
        /// </summary>
        public string FontSelectedFamily
        {
            get { return _FontSelectedFamily; }
            set
            {   this.SetPropertyValue(ref this._FontSelectedFamily, value, FONT_SELECTED_FAMILY); }
        }

        public double FontSelectedSize
        {
            get { return _FontSelectedSize; }
            set
            { this.SetPropertyValue(ref this._FontSelectedSize, value, FONT_SELECTED_SIZE); }
        }

        /// <summary>
        /// Built from FontSelectedFamily in the constructor; nothing in this class copies a later
        /// CurrentItem back into FontSelectedFamily.
        /// </summary>
        public FontFamily CurrentItem
        {
            get { return _currentItem; }
            set
            { this.SetPropertyValue(ref _currentItem, value, CURRENT_ITEM); }
        }

        #region Phone Home Properties 
        /// <summary>
        /// Loaded from the PhoneHomeParticipate setting; when true, Save also clears
        /// PhoneHomePrompt.
        /// </summary>
        public bool PhoneHomeParticipate
        {
            get { return _PhoneHomeParticipate; }
            set
            { this.SetPropertyValue(ref _PhoneHomeParticipate, value, PHONEHOMEPARTICIPATE); }
        }

        public string Company
        {
            get { return _Company; }
            set
            { this.SetPropertyValue(ref _Company, value, COMPANY); }
        }

        public string ContactInfo
        {
            get { return _ContactInfo; }
            set
            { this.SetPropertyValue(ref _ContactInfo, value, CONTACTINFO); }
        }

        #endregion

        #region Password Setting Properties

        /// <summary>
        /// Decrypted copy of the stored value; Save encrypts it again when it differs from the
        /// first entry of the service's DefaultPasswords.
        /// </summary>
        public string DefaultPasswordOne
        {
            get
            {
                return _DefaultPasswordOne;
            }
            set
            {
                this.SetPropertyValue(ref this._DefaultPasswordOne, value, DEFAULTPASSWORDONE);
            }
        }

        /// <summary>
        /// Decrypted copy compared by Save with the second entry of DefaultPasswords.
        /// </summary>
        public string DefaultPasswordTwo
        {
            get
            {
                return _DefaultPasswordTwo;
            }
            set
            {
                this.SetPropertyValue(ref this._DefaultPasswordTwo, value, DEFAULTPASSWORDTWO);
            }
        }

        /// <summary>
        /// Never saved; used only by Validate, which requires it when a new password is typed and
        /// compares it with the stored application password.
        /// </summary>
        public string CurrentAppPassword
        {
            get { return _CurrentAppPassword; }
            set { this.SetPropertyValue(ref this._CurrentAppPassword, value, CURRENTAPPPASSWORD); }
        }
        public string NewAppPassword
        {
            get { return _NewAppPassword; }
            set {
                    this.SetPropertyValue(ref this._NewAppPassword, value, NEWAPPPASSWORD);
                    // A change is raised for CurrentAppPassword as well, because whether a current
                    // password is required depends on this value, so anything bound to that field
                    // re-reads its state.
                    this.RaisePropertyChanged(CURRENTAPPPASSWORD);
                }
        }

        /// <summary>
        /// Set once from the ShowPasswordSettings setting in the constructor; Save does not write
        /// it back.
        /// </summary>
        public Visibility ShowPasswordSettings
        {
            get
            {
                return _ShowPasswordSettings;
            }
            set
            {
                this.SetPropertyValue(ref this._ShowPasswordSettings, value, SHOWPASSWORDSETTINGS);
            }
        }

        /// <summary>
        /// Stays empty when no invalid password characters are configured.
        /// </summary>
        public string InvalidCharactersNote
        {
            get
            {
                return _InvalidCharactersNote;
            }
            set
            {
                this.SetPropertyValue(ref this._InvalidCharactersNote, value, INVALIDCHARACTERSNOTE);
            }
        }
        #endregion

        #endregion
        #endregion

        #region Command

        /// <summary>
        /// Commad for open file on button's click
        /// </summary>
        public ICommand IOpenFileDialog { get; set; }

        /// <summary>
        /// Save command
        /// </summary>
        public DelegateCommand<object> IOK { get; set; }

        /// <summary>
        /// Cancel command
        /// </summary>
        public ICommand ICancel { get; set; }

        /// <summary>
        /// Test email command
        /// </summary>
        public DelegateCommand<object> ITestMail { get; set; }

        #region Phone Home Commands

        /// <summary>
        /// Bound in the constructor to PHSelectionChange and always enabled through CanExecute.
        /// </summary>
        public ICommand IPHSelectionChange { get; set; }

        #endregion

        #endregion

       

    }
}

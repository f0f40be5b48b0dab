/*
 * Collects optional settings for a partial device configuration: a time server address, root and
 * page passwords, and a certificate alias paired with a .cer file. Setters go through the base
 * class's SetPropertyValue with name constants. Validate adds entries to ErrorMessages, and the OK
 * command is enabled through CanExecute, which returns IsValid. OpenFileDialoge lets the user pick
 * a certificate and clears the path if the file cannot be loaded as one. Save and Cancel both
 * close the dialog through IDialogService and record the choice in _DialogOperation.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// Backs the partial-configuration dialog; _DialogOperation tells the caller after closing
    /// whether OK or Cancel was chosen.
    /// </summary>
    public class PartialConfigurationViewModel : BaseViewModel,IDisposable
    {
        #region Fields
        /// <summary>
        /// These constants serve as the property names for change notification and as the
        /// ErrorMessages keys, so each must match its property's name exactly.
        /// </summary>
        private const string NTPSERVERADDRESS = "NTPServerAddress";
        private const string ADMINROOTPASSWORD = "AdminRootPassword";
        private const string ADMINPAGEPASSWORD = "AdminPagePassword";
        private const string ADMINPAGEPASSWORDRETYPE = "AdminPagePasswordReType";
        private const string FILEPATH = "FilePath";
        private const string ALIAS = "Alias";
        /// <summary>
        /// This name is used only for notification, never as an error key.
        /// </summary>
        private const string INVALIDCHARACTERSNOTE = "InvalidCharactersNote";
        
        private IStatusBarService _statusBarService;
        private IDialogService _dialogService;
        private IUnityContainer _container;
        private EnterpriseLibLoggerAdapter _logger;
        private DelegateCommand _OK;
        /// <summary>
        /// Assigned once in the constructor and bound to the dialog's OK button.
        /// </summary>
        public DelegateCommand IOK
        {
            get
            {
                return _OK;
            }
            set
            {
                _OK = value;
            }
        }
        private DelegateCommand _Cancel;
        public DelegateCommand ICancel
        {
            get
            {
                return _Cancel;
            }
            set
            {
                _Cancel = value;
            }
        }
        private DelegateCommand _OpenFile;
        /// <summary>
        /// Shares CanExecuteCancel with ICancel, so picking a file is always enabled.
        /// </summary>
        public DelegateCommand IOpenFile
        {
            get
            {
                return _OpenFile;
            }
            set
            {
                _OpenFile = value;
            }
        }
        /// <summary>
        /// Starts null but is set to empty in the constructor, so Validate can call Trim without a
        /// null check.
        /// </summary>
        private string _NTPServerAddress = null;
        /// <summary>
        /// Validate tests this with IsNullOrWhiteSpace instead of trimming it, so a null value
        /// would not fail there either way.
        /// </summary>
        private string _AdminRootPassword = null;
        private string _AdminPagePassword = string.Empty;
        private string _AdminPagePasswordReType = string.Empty;
        /// <summary>
        /// FilePath and Alias start empty and are never set to null in the code shown, which
        /// Validate relies on when it calls Trim on them.
        /// </summary>
        private string _FilePath = string.Empty;
        private string _Alias = string.Empty;
        /// <summary>
        /// A public field, not a property, so no change notification fires; it stays None until
        /// Save or Cancel completes.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;

        private string _InvalidCharactersNote = string.Empty;
        #endregion

        /// <summary>
        /// Filled once in the constructor; Validate uses the list for Contains checks and the
        /// builder's text in its error messages.
        /// </summary>
        List<string> invalidCharactersList = new List<string>();
        StringBuilder invalidCharacters = new StringBuilder();
        #region Public Properties

        public string NTPServerAddress
        {
            get
            {
                return _NTPServerAddress;
            }
            set
            {
                SetPropertyValue(ref _NTPServerAddress, value, NTPSERVERADDRESS);
            }
        }

        public string AdminRootPassword
        {
            get
            {
                return _AdminRootPassword;
            }
            set
            {
                SetPropertyValue(ref _AdminRootPassword, value, ADMINROOTPASSWORD);
            }
        }

        public string AdminPagePassword
        {
            get
            {
                return _AdminPagePassword;
            }
            set
            {
                SetPropertyValue(ref _AdminPagePassword, value, ADMINPAGEPASSWORD);
            }
        }

        public string AdminPagePasswordReType
        {
            get
            {
                return _AdminPagePasswordReType;
            }
            set
            {
                SetPropertyValue(ref _AdminPagePasswordReType, value, ADMINPAGEPASSWORDRETYPE);
            }
        }

        public string FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                SetPropertyValue(ref _FilePath, value, FILEPATH);
                // Alias and FilePath validate each other, so a change to one re-raises the other
                // to refresh its error display.
                RaisePropertyChanged(ALIAS);
            }
        }

        public string Alias
        {
            get
            {
                return _Alias;
            }
            set
            {
                SetPropertyValue(ref _Alias, value, ALIAS);
                RaisePropertyChanged(FILEPATH);
            }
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

        #region Constructors

        public PartialConfigurationViewModel(IUnityContainer container, IDialogService dialogService)
        {
            try
            {
                _container = container;
                _statusBarService = _container.Resolve<IStatusBarService>();
                _dialogService = dialogService;
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                // OK is enabled only while IsValid holds; RaiseCommands re-evaluates it after
                // property changes.
                IOK = new DelegateCommand(Save, CanExecute);
                // CanExecuteCancel returns true, so Cancel never needs re-evaluation and
                // RaiseCommands leaves it alone.
                ICancel = new DelegateCommand(Cancel, CanExecuteCancel);
                IOpenFile = new DelegateCommand(OpenFileDialoge, CanExecuteCancel);
                NTPServerAddress = string.Empty;
                AdminPagePassword = string.Empty;
                AdminRootPassword = string.Empty;
                // Splitting on spaces yields the eleven single characters " ' < > & ( ) { } [ ] \
                // /; the note reads them back with a space after each.
                invalidCharactersList = "\" ' < > & ( ) { } [ ] \\ /".Split(' ').ToList<string>();
                foreach(string invalidChar in invalidCharactersList)
                {
                    invalidCharacters.Append(invalidChar + " ");
                }
                // The note becomes the eleven characters, each followed by a space, then
                // "characters are not allowed.", which leaves exactly one space before
                // "characters".
                InvalidCharactersNote = Convert.ToString(invalidCharacters) + "characters are not allowed.";
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Records only the OK result; the entered values remain in the properties for whoever
        /// reads them after the dialog closes.
        /// </summary>
        private void Save()
        {
            try
            {
                // The dialog is closed before the result is recorded; if closing throws,
                // _DialogOperation stays as before.
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.OK;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// The entered values are left as they are, so only _DialogOperation tells Cancel apart
        /// from OK.
        /// </summary>
        private void Cancel()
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

        /// <summary>
        /// If reading IsValid throws, this returns false, which keeps OK disabled instead of
        /// letting the exception reach the command.
        /// </summary>
        private bool CanExecute()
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
        //clear invalid certificate
        private void OpenFileDialoge()
        {
            // Used only to test that the chosen file loads as a certificate; the object goes no
            // further than this method.
            X509Certificate2 cert;
            try
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    // The filter limits what the dialog lists, and Validate checks the extension
                    // independently.
                    openFileDialog.Filter = "cer files|*.cer";
                    openFileDialog.Title = Resources.msgpathtoCertificate.ToString();
                    // Only a confirmed choice with a file name sets FilePath; cancelling keeps the
                    // previous path.
                    if (openFileDialog.ShowDialog() == DialogResult.OK && openFileDialog != null && !String.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        // The path is stored before the load test, so change notifications for
                        // FilePath and Alias fire even when the file is rejected below.
                        FilePath = openFileDialog.FileName;
                        try
                        {
                            // The X509Certificate2 constructor throws on a file it cannot read as
                            // a certificate; the catch then shows an error and sets FilePath back
                            // to empty, which raises notifications again.
                            cert = new X509Certificate2(FilePath);
                        }
                        catch (Exception)
                        {
                            _dialogService.OpenErrorDialog(Resources.msgValidCerti.ToString());
                            FilePath = string.Empty;
                        }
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
        /// Every rule that fails adds its own entry, so one call can report several problems under
        /// different keys.
        /// </summary>
        public override void Validate()
        {
            try
            {
                // At least one of page password, time server or alias must be filled; the root
                // password alone doesn't satisfy this.
                if ((string.IsNullOrEmpty(AdminPagePassword.Trim())) && (string.IsNullOrEmpty(NTPServerAddress.Trim())) && string.IsNullOrEmpty(Alias.Trim()))
                {
                    // Keyed by an empty string, so this error belongs to the form as a whole, not
                    // to one field.
                    ErrorMessages.Add(string.Empty, "Please enter any parameter value");
                }
                // A whitespace-only root password skips this check, just as trimming at the first
                // rule treats a blank page password as empty.
                if(!string.IsNullOrWhiteSpace(AdminRootPassword))
                {
                    // Root password is checked only against the forbidden characters, with no
                    // length or mix rule.
                    if (invalidCharactersList.Any(s => AdminRootPassword.Contains(s)))
                    {
                        ErrorMessages.Add(ADMINROOTPASSWORD, "Root Password can not have such special characters " + Convert.ToString(invalidCharacters));
                    }
                }
                if (!string.IsNullOrWhiteSpace(AdminPagePassword))
                {
                    // Forbidden characters are checked first, and the length and character-mix
                    // rule runs only when none are found. For example, "Abcdef1&" fails here on
                    // '&', while "Abcdef1!" has an upper, a lower, a digit and '!', is 8 long, and
                    // passes both.
                    if (invalidCharactersList.Any(s => AdminPagePassword.Contains(s)))
                    {
                        ErrorMessages.Add(ADMINPAGEPASSWORD, "Password can not have such special characters " + Convert.ToString(invalidCharacters));
                    }
                    else if (!(("ABCDEFGHIJKLMNOPQRSTUVWXYZ").Any(s => AdminPagePassword.Contains(s)) && ("abcdefghijklmnopqrstuvwxyz").Any(s => AdminPagePassword.Contains(s)) && ("0123456789").Any(s => AdminPagePassword.Contains(s)) && ("~!@#$%^*_+:;|?-=").Any(s => AdminPagePassword.Contains(s)) && AdminPagePassword.Length >= 8 && AdminPagePassword.Length <= 64))
                    {
                        ErrorMessages.Add(ADMINPAGEPASSWORD, "Please provide a password between 8 and 64 characters long with at least one Capital Letter, one Lowercase Letter, one Number, one Special Character.");
                    }
                    // Retype is compared only when a page password is given, and the match is
                    // exact and case-sensitive.
                    if (!AdminPagePassword.Equals(AdminPagePasswordReType))
                    {
                        // For example, "Abcdef1!" retyped as "abcdef1!" fails here, because Equals
                        // compares with case.
                        ErrorMessages.Add(ADMINPAGEPASSWORDRETYPE, "Re-typed Password does not match original");
                    }
                }
                // With an alias set, the path is checked in this order: empty, then an extension
                // other than ".cer", then a missing file, and only the first failure is reported.
                // The extension test is an exact string comparison, so "cert.CER" is reported as a
                // wrong format.
                if (!string.IsNullOrEmpty(Alias.Trim()))
                {
                    if (string.IsNullOrEmpty(FilePath.Trim()))
                    {
                        ErrorMessages.Add(FILEPATH, Resources.msgCertificatePath.ToString());
                    }
                    else if(Path.GetExtension(FilePath) != ".cer")
                    {
                        ErrorMessages.Add(FILEPATH, string.Format(Resources.msgFileFormate.ToString(), ".cer"));
                    }
                    else if (!File.Exists(FilePath))
                    {
                        ErrorMessages.Add(FILEPATH, Resources.msgCertiNotFound.ToString());
                    }
                }
                // A path without an alias is an error too: the two must be given together.
                if (!string.IsNullOrEmpty(FilePath.Trim()))
                {
                    // Without an alias, a path gets only the alias error and the extension test;
                    // File.Exists is checked only in the alias branch above.
                    if (string.IsNullOrEmpty(Alias.Trim()))
                    {
                        ErrorMessages.Add(ALIAS, Resources.msgAliasName.ToString());
                    }
                    // When an alias is also set, a wrong extension is added a second time for the
                    // same key.
                    if (Path.GetExtension(FilePath) != ".cer")
                    {
                        ErrorMessages.Add(FILEPATH, string.Format(Resources.msgFileFormate.ToString(), ".cer"));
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
        /// Only OK depends on validation; Cancel and OpenFile always return true, so they need no
        /// refresh.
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
        /// Releases nothing, because the view model holds no disposable members; the file dialog is
        /// already disposed by its using block in OpenFileDialoge.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}

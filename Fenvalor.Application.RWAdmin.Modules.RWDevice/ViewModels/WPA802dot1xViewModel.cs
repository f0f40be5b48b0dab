/*
 * Backs a dialog for editing the 802.1X settings of a WPA connection: its bound properties hold
 * the EAP method, identities, passwords and certificate file paths. Setting the method flips three
 * visibility flags so only the matching option group shows, and it restores the inner
 * authentication type remembered for that method through oldPEAP_IAT and oldTTLS_IAT, which the
 * inner-type setter writes back. OK is enabled through CanExecute, which returns IsValid, while
 * Validate fills ErrorMessages keyed by property name and RaiseCommands re-evaluates OK. OK and
 * Cancel both close the dialog and record the choice in _DialogOperation for the caller to read
 * afterwards.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Unity;
using mshtml;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Linq.Expressions;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using Fenvalor.Application.RWAdmin.Modules.RWDevice;
using System.Windows.Controls;


namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// Business logic for WPA 802.1x Control
    /// </summary>
    public class WPA802dot1xViewModel : BaseViewModel, IDisposable
    {
     
        #region Declarations

        /// <summary>
        /// Each string equals the name of its property and is passed to SetPropertyValue; Validate
        /// also uses the same strings as ErrorMessages keys. Renaming a property without its
        /// constant breaks that match.
        /// </summary>
        private const string BIS_WPA_ENABLE = "bis_wpa_enable";
        private const string STRWPA_AUTH_TYPE = "strwpa_auth_type";
        private const string STRWPA_TLS_VERSION = "strwpa_tls_version";
        private const string STRWPA_IDENTITY = "strwpa_identity";
        private const string STRWPA_ANONYMOUSIDENTITY = "strwpa_anonymousidentity";
        private const string STRWPA_PEAP_VERSION = "strwpa_peap_version";
        private const string STRWPA_INNER_AUTH_TYPE = "strwpa_inner_auth_type";
        private const string STRWPA_USERNAME = "strwpa_username";
        private const string STRWPA_PASSWORD = "strwpa_password";
        private const string STRWPA_PRIVATEKEY_PASSWORD = "strwpa_privatekey_password";
        private const string BSHOWPEAPOPTIONS = "bShowPEAPOptions";
        private const string BSHOWTLSOPTIONS = "bShowTLSOptions";
        private const string BSHOWTTLSOPTIONS = "bShowTTLSOptions";
        private const string CACERT = "CACert";
        private const string USERCERT = "UserCert";
        private const string PRIVATEKEY = "PrivateKey";
        private IDialogService _dialogService;
        private IUnityContainer _container;
        private ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;
        private IDevicePassWordService _DevicePassWordService;
        private static IEventAggregator _eventAggregator;
        /// <summary>
        /// These remember the last inner authentication type picked under PEAP and under TTLS, so
        /// switching back to a method brings back its earlier choice.
        /// </summary>
        public string oldTTLS_IAT = "MSCHAPV2";
        public string oldPEAP_IAT = "MSCHAPV2";
        /// <summary>
        /// The defaults describe a PEAP setup with MSCHAPV2, TLS 1.2 and PEAP Ver 0. A fresh
        /// instance therefore passes the three checks that Validate applies to every method, and
        /// only the PEAP fields are left to fill.
        /// </summary>
        private bool _bis_wpa_enable = false;
        /// <summary>
        /// The field is set directly rather than through the setter, so the three show flags below
        /// are set by hand to agree with it: PEAP shown, TLS and TTLS hidden.
        /// </summary>
        private string _strwpa_auth_type = "Protected EAP (PEAP)";
        private string _strwpa_tls_version = "1.2";
        private string _strwpa_identity = "";
        private string _strwpa_anonymousidentity = "";
        private string _strwpa_peap_version = "Ver 0";
        private string _strwpa_inner_auth_type = "MSCHAPV2";
        private string _strwpa_username = "";
        private string _strwpa_password = "";
        private string _strwpa_privatekey_password = "";
        private bool _bShowPEAPOptions = true;
        private bool _bShowTLSOptions = false;
        private bool _bShowTTLSOptions = false;
        private string _CACert = "";
        private string _UserCert = "";
        private string _PrivateKey = "";
        /// <summary>
        /// All five commands are created in the constructor. Only OK has an enabled state that
        /// depends on the input.
        /// </summary>
        public DelegateCommand IOK { get; set; }
        public DelegateCommand ICancel { get; set; }
        public DelegateCommand IOpenCACertFileDialog { get; set; }
        public DelegateCommand IOpenUserCertFileDialog { get; set; }
        public DelegateCommand IOpenPrivateKeyFileDialog { get; set; }
        /// <summary>
        /// Stays None unless Save or CloseDialog runs. Those two set OK or Cancel only after the
        /// dialog close call returns without throwing.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;
        #endregion


        #region Properties

        public bool bis_wpa_enable
        {
            get
            {
                return _bis_wpa_enable;
            }
            set
            {
                SetPropertyValue(ref _bis_wpa_enable, value, BIS_WPA_ENABLE);
            }
        }

        public string strwpa_auth_type
        {
            get
            {
                return _strwpa_auth_type;
            }
            // The branch below runs on every assignment, even when the same value is set again, so
            // the flags and the stored inner type are reapplied each time.
            set
            {
                
                SetPropertyValue(ref _strwpa_auth_type, value, STRWPA_AUTH_TYPE);
                // The order matters: the field is set before the inner type is restored, so the
                // strwpa_inner_auth_type setter reads the new method and stores the value under
                // the right slot. A null value throws here.
                if (value.Contains("PEAP"))
                {
                    bShowPEAPOptions = true;
                    bShowTLSOptions = false;
                    bShowTTLSOptions = false;
                    // Example: with MSCHAPV2 stored for PEAP, choose "TTLS" and set the inner type
                    // to "PAP", so oldTTLS_IAT becomes PAP. Choosing PEAP again restores MSCHAPV2,
                    // and choosing "TTLS" once more restores PAP.
                    if (!string.IsNullOrEmpty(oldPEAP_IAT))
                    {
                        strwpa_inner_auth_type = oldPEAP_IAT;
                    }
                } else if (value.Equals("TLS"))
                {
                    // Only the exact, case-sensitive string "TLS" reaches this branch; "EAP-TLS",
                    // for example, falls through to the TTLS branch. The inner type is left as it
                    // was.
                    bShowPEAPOptions = false;
                    bShowTLSOptions = true;
                    bShowTTLSOptions = false;
                }
                else
                {
                    bShowPEAPOptions = false;
                    bShowTLSOptions = false;
                    // Any value that contains neither "PEAP" nor exactly "TLS" is treated as
                    // tunnelled TLS.
                    bShowTTLSOptions = true; //not TLS and not PEAP, it's Tunneled-TTLS
                    if (!string.IsNullOrEmpty(oldTTLS_IAT))
                    {
                        strwpa_inner_auth_type = oldTTLS_IAT;
                    }
                }
            }
        }

        /// <summary>
        /// Validate only checks that this is not empty, for every method; any non-empty text is
        /// accepted.
        /// </summary>
        public string strwpa_tls_version
        {
            get
            {
                return _strwpa_tls_version;
            }
            set
            {
                SetPropertyValue(ref _strwpa_tls_version, value, STRWPA_TLS_VERSION);
            }
        }

        /// <summary>
        /// Validate requires this only in its TLS branch.
        /// </summary>
        public string strwpa_identity
        {
            get
            {
                return _strwpa_identity;
            }
            set
            {
                SetPropertyValue(ref _strwpa_identity, value, STRWPA_IDENTITY);
            }
        }

        /// <summary>
        /// Validate requires this for PEAP and for methods containing "Tunneling", but not in its
        /// TLS branch.
        /// </summary>
        public string strwpa_anonymousidentity
        {
            get
            {
                return _strwpa_anonymousidentity;
            }
            set
            {
                SetPropertyValue(ref _strwpa_anonymousidentity, value, STRWPA_ANONYMOUSIDENTITY);
            }
        }

        /// <summary>
        /// Validate only checks that this is not empty, even when PEAP is not the selected method.
        /// </summary>
        public string strwpa_peap_version
        {
            get
            {
                return _strwpa_peap_version;
            }
            set
            {
                SetPropertyValue(ref _strwpa_peap_version, value, STRWPA_PEAP_VERSION);
            }
        }


        public string strwpa_inner_auth_type
        {
            get
            {
                return _strwpa_inner_auth_type;
            }
            set
            {
                
                SetPropertyValue(ref _strwpa_inner_auth_type, value, STRWPA_INNER_AUTH_TYPE);
                // Only "Tunneling TLS" or "TTLS" are remembered under TTLS. Under TLS or any other
                // method, the value is not saved.
                if (strwpa_auth_type.Contains("PEAP"))
                {
                    // Example: with the method "Protected EAP (PEAP)", setting "PAP" stores PAP
                    // here, so leaving PEAP and coming back brings PAP back.
                    oldPEAP_IAT = value;
                }
                else if (strwpa_auth_type.Equals("Tunneling TLS") || strwpa_auth_type.Equals("TTLS"))
                {
                    oldTTLS_IAT = value;
                }
            }
        }

        public string strwpa_username
        {
            get
            {
                return _strwpa_username;
            }
            set
            {
                SetPropertyValue(ref _strwpa_username, value, STRWPA_USERNAME);
            }
        }

        /// <summary>
        /// Outside the TLS branch of Validate this must be non-empty and must not start with "-".
        /// An empty value gets only the empty-entry error.
        /// </summary>
        public string strwpa_password
        {
            get
            {
                return _strwpa_password;
            }
            set
            {
                SetPropertyValue(ref _strwpa_password, value, STRWPA_PASSWORD);
            }
        }

        /// <summary>
        /// Required only in the TLS branch of Validate, with the same leading "-" rule as the
        /// password. It is required even when the private key is a .p12 or .pfx file.
        /// </summary>
        public string strwpa_privatekey_password
        {
            get
            {
                return _strwpa_privatekey_password;
            }
            set
            {
                SetPropertyValue(ref _strwpa_privatekey_password, value, STRWPA_PRIVATEKEY_PASSWORD);
            }
        }

        /// <summary>
        /// The strwpa_auth_type setter sets exactly one of these three flags to true on each
        /// assignment.
        /// </summary>
        public bool bShowPEAPOptions
        {
            get
            {
                return _bShowPEAPOptions;
            }
            set
            {
                SetPropertyValue(ref _bShowPEAPOptions, value, BSHOWPEAPOPTIONS);
            }
        }
        public bool bShowTLSOptions
        {
            get
            {
                return _bShowTLSOptions;
            }
            set
            {
                SetPropertyValue(ref _bShowTLSOptions, value, BSHOWTLSOPTIONS);
            }
        }
        public bool bShowTTLSOptions
        {
            get
            {
                return _bShowTTLSOptions;
            }
            set
            {
                SetPropertyValue(ref _bShowTTLSOptions, value, BSHOWTTLSOPTIONS);
            }
        }

        /// <summary>
        /// Validate never requires this path, unlike PrivateKey and, in some cases, UserCert.
        /// </summary>
        public string CACert
        {
            get
            {
                return _CACert;
            }
            set
            {
                SetPropertyValue(ref _CACert, value, CACERT);
            }
        }

        public string UserCert
        {
            get
            {
                return _UserCert;
            }
            set
            {
                SetPropertyValue(ref _UserCert, value, USERCERT);
            }
        }

        public string PrivateKey
        {
            get
            {
                return _PrivateKey;
            }
            set
            {
                SetPropertyValue(ref _PrivateKey, value, PRIVATEKEY);
            }
        }
        
        #endregion


        #region Constructor


        /// <summary>
        /// Any command left unassigned because of an earlier exception would be null afterwards,
        /// and RaiseCommands would then throw.
        /// </summary>
        public WPA802dot1xViewModel(IUnityContainer container, IDialogService dialogService)
        {

            try
            {
                _container = container;                
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _dialogService = dialogService;
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();
                // Cancel and the three file pickers share CanExecuteCancel, which returns true, so
                // they stay enabled. Only OK is tied to CanExecute and so to validation.
                ICancel = new DelegateCommand(CloseDialog, CanExecuteCancel);
                IOK = new DelegateCommand(Save, CanExecute);
                IOpenCACertFileDialog = new DelegateCommand(OpenCACertFileDialog, CanExecuteCancel);
                IOpenUserCertFileDialog = new DelegateCommand(OpenUserCertFileDialog, CanExecuteCancel);
                IOpenPrivateKeyFileDialog = new DelegateCommand(OpenPrivateKeyFileDialog, CanExecuteCancel);


            }
            catch (Exception ex)
            {
                //Error In Initialize Control
                RWExceptionHandler.HandleException(ex);
                _logger.Log(@"Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);

            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The dialog closes before the result is recorded. Callers read _DialogOperation once the
        /// modal dialog returns.
        /// </summary>
        private void Save()
        {
            try
            {
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.OK;

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(@"Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);

            }
        }

        /// <summary>
        /// Mirrors Save but records Cancel. The values entered in the dialog are not reverted, so a
        /// caller has to check _DialogOperation before using them.
        /// </summary>
        private void CloseDialog()
        {
            try
            {
                //dialog close
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.Cancel;

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(@"Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);

            }
        }


        /// <summary>
        /// Cancelling the file dialog returns the passed-in value, so the path already chosen is kept.
        /// </summary>
        private void OpenCACertFileDialog()
        {
            CACert = OpenCertFileDialog(
                                        CACert,
                                        Resources.msgCACertFileFilter,
                                        Resources.msgSelectCertFile
                                        );


        }

        /// <summary>
        /// Same pattern as the CA certificate picker, with its own filter and title. Cancelling
        /// keeps the current UserCert.
        /// </summary>
        private void OpenUserCertFileDialog()
        {
            UserCert = OpenCertFileDialog(
                                        UserCert,
                                        Resources.msgUserCertFileFilter,
                                        Resources.msgSelectUserCertFile
                                        );
        }

        /// <summary>
        /// A chosen .p12 or .pfx file here makes Validate stop requiring UserCert.
        /// </summary>
        private void OpenPrivateKeyFileDialog()
        {
            PrivateKey = OpenCertFileDialog(
                                        PrivateKey,
                                        Resources.msgPrivateKeyFileFilter,
                                        Resources.msgSelectPrivateKeyFile
                                        );
        }

        /// <summary>
        /// Open a file explorer to select a certificate file for Cert store
        /// </summary>
        /// <returns>string: path of the chosen cert file</returns>
        private string OpenCertFileDialog(string pType,
            string pFilter,
            string pTitle)
        {
            // Starting from the current value means that a cancelled dialog, an empty file name or
            // an exception all return the path unchanged.
            string lSelectedFile = pType;
                string lType = pType;

                try
                {
              
                    // The using block disposes the Windows Forms dialog even if ShowDialog throws.
                    using (OpenFileDialog lOpenFileDialog = new OpenFileDialog())
                    {
                         lOpenFileDialog.Filter = pFilter;
                        lOpenFileDialog.Title = pTitle;

                        if (lOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && lOpenFileDialog != null &&
                            !string.IsNullOrEmpty(lOpenFileDialog.FileName))
                        {
                            // A path that does not exist is still returned after the message box,
                            // so the property takes it anyway.
                            lSelectedFile = lOpenFileDialog.FileName;

                            // Check if file exists
                            if (!System.IO.File.Exists(lSelectedFile))
                            {
                                System.Windows.MessageBox.Show("This file does not exist on the system");
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception is handled but not logged, unlike the other catch blocks here,
                    // and lSelectedFile keeps its last value.
                    RWExceptionHandler.HandleException(e);
                }

                return lSelectedFile;
        }

        private bool CanExecute()
        {

            try
            {
                // Ok if all Errormessage are cleared.
                return IsValid;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(@"Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                // Returning false after an exception keeps OK disabled.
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
                _logger.Log(@"Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;

            }
        }


        /// <summary>
        /// The checks run only when 802.1X is enabled. A leading "-" is rejected in passwords.
        /// Errors are keyed by property name so the binding can show them next to the right field.
        /// </summary>
        public override void Validate()
        {
            if (bis_wpa_enable)
            {

                // An empty method adds only this error and skips the method-specific checks, but
                // the three common checks below still run.
                if (string.IsNullOrEmpty(strwpa_auth_type))
                {
                    ErrorMessages.Add(STRWPA_AUTH_TYPE, "Entry cannot be empty");
                }
                else
                {
                    // The branch order matches the setter: PEAP first, then any value containing
                    // "Tunneling", and everything else is checked as TLS.
                    if (strwpa_auth_type.Contains("PEAP"))
                    {

                        // The PEAP branch requires the anonymous identity, user name and password;
                        // it does not require the plain identity or any certificate.
                        if (string.IsNullOrEmpty(strwpa_anonymousidentity))
                        {
                            ErrorMessages.Add(STRWPA_ANONYMOUSIDENTITY, "Entry cannot be empty");
                        }

                        if (string.IsNullOrEmpty(strwpa_username))
                        {
                            ErrorMessages.Add(STRWPA_USERNAME, "Entry cannot be empty");
                        }

                        if (string.IsNullOrEmpty(strwpa_password))
                        {
                            ErrorMessages.Add(STRWPA_PASSWORD, "Entry cannot be empty");
                        }
                        else if (strwpa_password.StartsWith("-"))
                        {
                            // Example: "-secret" fails here while "se-cret" passes. The else means
                            // an empty password never gets both errors.
                            ErrorMessages.Add(STRWPA_PASSWORD, "This value cannot start with \"-\"");
                        }
                    }
                    else if (strwpa_auth_type.Contains("Tunneling"))
                    {
                        // This branch applies the same required fields and the same password rule
                        // as PEAP.
                        if (string.IsNullOrEmpty(strwpa_anonymousidentity))
                        {
                            ErrorMessages.Add(STRWPA_ANONYMOUSIDENTITY, "Entry cannot be empty");
                        }

                        if (string.IsNullOrEmpty(strwpa_username))
                        {
                            ErrorMessages.Add(STRWPA_USERNAME, "Entry cannot be empty");
                        }

                        if (string.IsNullOrEmpty(strwpa_password))
                        {
                            ErrorMessages.Add(STRWPA_PASSWORD, "Entry cannot be empty");
                        }
                        else if (strwpa_password.StartsWith("-"))
                        {
                            ErrorMessages.Add(STRWPA_PASSWORD, "This value cannot start with \"-\"");
                        }
                    }
                    else
                    {
                        // We are using TLS as the authentication method

                        if (string.IsNullOrEmpty(strwpa_identity))
                        {
                            ErrorMessages.Add(STRWPA_IDENTITY, "Entry cannot be empty");
                        }

                        // The TLS branch requires the identity, the private key and the private
                        // key password. It does not check the anonymous identity, the user name or
                        // the password.
                        if (string.IsNullOrEmpty(PrivateKey))
                        {
                            ErrorMessages.Add(PRIVATEKEY, "Entry cannot be empty");
                        }
                        else
                        {
                            // Only require the UserCert when the key is not a PKCS#12 file
                            if (!PrivateKey.EndsWith(".p12", true, null) &&
                                !PrivateKey.EndsWith(".pfx", true, null))
                            {

                                // Example: "client.PFX" passes without a UserCert, because
                                // EndsWith here ignores case using the current culture, whereas
                                // "client.key" needs one.
                                if (string.IsNullOrEmpty(UserCert))
                                {
                                    ErrorMessages.Add(USERCERT, "Entry cannot be empty");
                                }
                            }
                        }

                        if (string.IsNullOrEmpty(strwpa_privatekey_password))
                        {
                            ErrorMessages.Add(STRWPA_PRIVATEKEY_PASSWORD, "Entry cannot be empty");
                        }
                        else if (strwpa_privatekey_password.StartsWith("-"))
                        {
                            ErrorMessages.Add(STRWPA_PRIVATEKEY_PASSWORD, "This value cannot start with \"-\"");
                        }
                    }
                }


                // These three are checked for every method, including ones that do not show the
                // field. Each one keeps its default unless it is cleared.
                if (string.IsNullOrEmpty(strwpa_inner_auth_type))
                {
                    ErrorMessages.Add(STRWPA_INNER_AUTH_TYPE, "Entry cannot be empty");
                }

                if (string.IsNullOrEmpty(strwpa_peap_version))
                {
                    ErrorMessages.Add(STRWPA_PEAP_VERSION, "Entry cannot be empty");
                }

                if (string.IsNullOrEmpty(strwpa_tls_version))
                {
                    ErrorMessages.Add(STRWPA_TLS_VERSION, "Entry cannot be empty");
                }
            }

        }
        /// <summary>
        /// Register Property value change
        /// </summary>
        protected override void RegisterPropertyMap()
        {

        }

        /// <summary>
        /// Re-evaluates the OK button after changes so it reflects the current IsValid.
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                // Only OK is raised, since the other commands are always enabled.
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {

                RWExceptionHandler.HandleException(ex);
                _logger.Log(@"Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);

            }
        }

        public void Dispose()
        {
        }

        #endregion
    }
}

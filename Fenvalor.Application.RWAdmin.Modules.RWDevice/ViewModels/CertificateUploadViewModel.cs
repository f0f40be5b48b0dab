/*
 * Backs a dialog in which the user picks a .cer certificate file and gives it an alias. The
 * constructor resolves its services, builds the OK, Cancel and open-file commands, and sets both
 * text properties to empty. IOpenFile shows a file picker and tries to load the chosen file as an
 * X509 certificate, clearing the path if that fails. Validate records errors for a missing alias
 * and for a missing, wrongly typed or absent file, and the OK command is enabled from IsValid.
 * Save and Cancel both close the dialog and record which of them ran in _DialogOperation, which
 * the caller reads once the dialog is gone.
 */
#region

using System;
using System.Windows;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Unity;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Commands;
#endregion
namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// Class CertificateUploadViewModel.
    /// </summary>
    public class CertificateUploadViewModel : BaseViewModel, IDisposable
    {
        private IStatusBarService _statusBarService;
        private IDialogService _dialogService;
        private IUnityContainer _container;
        private EnterpriseLibLoggerAdapter _logger;
        /// <summary>
        /// Each of these strings serves as the property name in SetPropertyValue and as the
        /// ErrorMessages key in Validate, so a validation error is filed under the property it
        /// belongs to; renaming the property without the constant breaks that link.
        /// </summary>
        private const string CERTIFILEPATH = "CertiFilePath";
        private const string CERTIALIAS = "CertiAlias";      

        /// <summary>
        /// Stays None unless Save sets it to OK or Cancel sets it to Cancel, so a dialog closed
        /// another way reads as None.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;
        private string _CertiFilePath = null;
        private string _CertiAlias = null;

        #region PublicProperties

        /// <summary>
        /// Gets or sets the iok.
        /// </summary>
        /// <value>The iok.</value>
        public DelegateCommand IOK { get; set; }

        /// <summary>
        /// Gets or sets the i cancel.
        /// </summary>
        /// <value>The i cancel.</value>
        public DelegateCommand ICancel { get; set; }

        /// <summary>
        /// Gets or sets the i open file.
        /// </summary>
        /// <value>The i open file.</value>
        public DelegateCommand IOpenFile { get; set; }         

        /// <summary>
        /// Gets or sets the certi file path.
        /// </summary>
        /// <value>The certi file path.</value>
        public string CertiFilePath
        {
            get
            {
                return _CertiFilePath;
            }
            set
            {
                SetPropertyValue(ref _CertiFilePath, value, CERTIFILEPATH);
            }
        }

        /// <summary>
        /// Gets or sets the certi alias.
        /// </summary>
        /// <value>The certi alias.</value>
        public string CertiAlias
        {
            get
            {
                return _CertiAlias;
            }
            set
            {
                SetPropertyValue(ref _CertiAlias, value, CERTIALIAS);
            }
        }

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateUploadViewModel" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="dialogService">The dialog service.</param>
        public CertificateUploadViewModel(IUnityContainer container, IDialogService dialogService)
        {
            try
            {
                _container = container;
                _statusBarService = _container.Resolve<IStatusBarService>();
                _dialogService = dialogService;
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                // OK is enabled through CanExecute, which follows IsValid, while Cancel and
                // open-file share CanExecuteCancel, which always returns true.
                this.IOK = new DelegateCommand(this.Save, this.CanExecute);
                this.ICancel = new DelegateCommand(this.Cancel, this.CanExecuteCancel);
                this.IOpenFile = new DelegateCommand(this.OpenFileDialoge, this.CanExecuteCancel);
                // Both values go through the property setters rather than the fields, so the
                // change passes through SetPropertyValue under the same names Validate uses.
                CertiAlias = string.Empty;
                CertiFilePath = string.Empty;
                            
            }
            catch (Exception ec)
            {
                RWExceptionHandler.HandleException(ec);
                _logger.Log("Exception occurred :" + ec.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        private void Save()
        {
            try
            {
                // The dialog is closed before the result is recorded; if CloseEmptyDialog throws,
                // _DialogOperation keeps its earlier value.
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
        /// Cancels this instance.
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

        #region PublicMethods

        /// <summary>
        /// Determines whether  this instance can execute.
        /// </summary>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        private bool CanExecute()
        {
            try
            {
                // Save can run only while the base class reports the view model as valid, which
                // depends on the errors Validate records.
                return this.IsValid;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// Determines whether [is valid for save and cancel].
        /// </summary>
        /// <returns><c>true</c> if [is valid for save and cancel]; otherwise, <c>false</c>.</returns>
        private bool CanExecuteCancel()
        {
            try
            {
                // Cancel and file browsing stay available whatever the state of the inputs.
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
        /// Opens the file dialoge.
        /// </summary>
        private void OpenFileDialoge()
        {
            try
            {
                using (System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog())
                {
                    // The picker offers only .cer files, but Validate checks the extension again,
                    // since CertiFilePath is a public property that can also be set without the
                    // picker.
                    dlg.Filter = "cer files|*.cer";
                    dlg.Title = Properties.Resources.msgpathtoCertificate.ToString();
                    // Only an OK result with a non-empty file name changes the path; cancelling
                    // the picker leaves any earlier path in place.
                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && dlg != null && !string.IsNullOrEmpty(dlg.FileName))
                    {
                        X509Certificate2 Cert;
                        CertiFilePath = dlg.FileName;
                        try
                        {
                            // Loading the file is the only check on its content; the certificate
                            // object is not kept, only the path is stored.
                            Cert = new X509Certificate2(CertiFilePath);

                        }
                        catch (Exception)
                        {

                            // On a failed load the user sees an error and the path goes back to
                            // empty, so Validate then reports a missing path rather than a bad
                            // file.
                            _dialogService.OpenErrorDialog(Properties.Resources.msgValidCerti.ToString());
                            CertiFilePath = string.Empty;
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
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            try
            {

                // The alias and the path are checked separately, so both errors can be present at
                // the same time.
                if (string.IsNullOrEmpty(CertiAlias))
                {
                    ErrorMessages.Add(CERTIALIAS, Properties.Resources.msgAliasName.ToString());
                }

                // The path checks form one chain, so at most one path error is recorded; for
                // example, a path ending in .pem gets the format error and its existence is never
                // tested.
                if (string.IsNullOrEmpty(CertiFilePath))
                {
                    ErrorMessages.Add(CERTIFILEPATH, Properties.Resources.msgCertificatePath.ToString());
                }
                else if (Path.GetExtension(CertiFilePath) != ".cer")
                {
                    // The resource message is a format string whose placeholder is filled with the
                    // required extension.
                    ErrorMessages.Add(CERTIFILEPATH, string.Format(Properties.Resources.msgFileFormate.ToString(), ".cer"));
                }
                else if (!File.Exists(CertiFilePath))
                {
                    ErrorMessages.Add(CERTIFILEPATH, Properties.Resources.msgCertiNotFound.ToString());
                }
               
            }
            catch (Exception ex)
            {
                // An exception here is logged, but unlike a failed check it adds no entry to
                // ErrorMessages.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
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
                // Only OK is re-queried, because the other two commands are always enabled.
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }

        
        #endregion
    }
}

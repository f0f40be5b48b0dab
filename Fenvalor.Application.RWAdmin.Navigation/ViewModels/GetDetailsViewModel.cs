using System;
using System.ComponentModel;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Navigation.Properties;
using Microsoft.Practices.Prism.Commands;

namespace Fenvalor.Application.RWAdmin.Navigation.ViewModels
{
    /// <summary>
    /// Class GetDetailsViewModel.
    /// </summary>
    public class GetDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// The DETAIL_NAME
        /// </summary>
        private const string DETAIL_NAME = "DetailName";
        /// <summary>
        /// Plain property with no notification, so it must be set in the constructor before the
        /// view binds to it.
        /// </summary>
        private string _LabelContent;

        /// <summary>
        /// Gets the label content.
        /// </summary>
        /// <value>The label content.</value>
        public string LabelContent
        {
            get { return _LabelContent; }
            set { _LabelContent = value; }
        }
        /// <summary>
        /// The detail name
        /// </summary>
        private string _DetailName = null;
        /// <summary>
        /// The dialog service
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>The logger.</value>
        private EnterpriseLibLoggerAdapter _logger;

        /// <summary>
        /// Gets or sets the detail name.
        /// </summary>
        /// <value>The detail name.</value>
        public string DetailName
        {
            set
            {
                SetPropertyValue(ref _DetailName, value, DETAIL_NAME);
            }
            get { return _DetailName; }
        }

        /// <summary>
        /// Gets or sets the i ok.
        /// </summary>
        /// <value>The i ok.</value>
        public DelegateCommand IOK { get; set; }
        /// <summary>
        /// Gets or sets the i cancel.
        /// </summary>
        /// <value>The i cancel.</value>
        public DelegateCommand ICancel { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetDetailsViewModel"/> class.
        /// </summary>
        /// <param name="pViewDetail">The p view detail.</param>
        /// <param name="dialogService">The dialog service.</param>
        public GetDetailsViewModel(MenuItemSelection pViewDetail, IDialogService dialogService)
        {
            try
            {
                _dialogService = dialogService;
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                // Any selection other than AddGroup is shown as a subgroup prompt.
                if (pViewDetail == MenuItemSelection.Add_Group)
                    LabelContent = Resources.lblGroupName.ToString();
                else
                    LabelContent = Resources.lblSubGroupName.ToString();

                IOK = new DelegateCommand(this.Save, this.CanExecute);
                ICancel = new DelegateCommand(this.Cancel, this.CanExecuteCancel);
                // Set through the property so the field is never null; Validate calls Trim on it
                // and would throw on null.
                DetailName = string.Empty;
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
        /// Performs Raises the commands.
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
                if (string.IsNullOrEmpty(_DetailName.Trim()))
                {
                    // The error message is chosen by comparing the label text, so the two label
                    // resources must stay distinct or subgroup input would get the group message.
                    if (LabelContent == Resources.lblGroupName.ToString())
                        ErrorMessages.Add(DETAIL_NAME, Resources.msgEnterGroup);
                    else
                        ErrorMessages.Add(DETAIL_NAME, Resources.msgEnterSubGroup);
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
        /// Performs Save the Particular Entry
        /// </summary>
        private void Save()
        {
            try
            {
                // The entered name stays in DetailName for the caller; no operation flag is set,
                // so callers must tell OK from Cancel by whether DetailName is empty.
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
        ///Performs Cancel  this instance.
        /// </summary>
        private void Cancel()
        {
            try
            {
                // Clearing the field signals cancel to the caller; it bypasses the setter, so no
                // change notification is raised.
                _DetailName = string.Empty;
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
        /// Determines whether this instance can execute.
        /// </summary>
        /// <returns>The Result for the Run</returns>
        private bool CanExecute()
        {
            try
            {
                // OK is enabled only while the trimmed name is non-empty, as decided by Validate
                // through the base class IsValid.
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
        /// Determines whether this instance can execute cancel.
        /// </summary>
        /// <returns>The Result for the Run</returns>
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
    }
}

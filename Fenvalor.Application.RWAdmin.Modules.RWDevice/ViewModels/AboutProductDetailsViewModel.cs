/*
 * Backs an About screen that shows the firmware version and offers two commands. One opens an
 * "Acknowledgement" dialog around an OpenSourceSWViewModel; the other starts a browser at a URL
 * taken from the module's resources. The constructor takes its services from the Unity container
 * and builds both commands. Each action catches its own exceptions, hands them to
 * RWExceptionHandler and logs them at high priority, so none propagate to the caller.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;


namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public class AboutProductDetailsViewModel : BaseViewModel, IDisposable
    {

        #region Properties

        public DelegateCommand IViewCompleteList { get; set; }
        public DelegateCommand IFenvaLorSite { get; set; }

        #region String Constants


        /// <summary>
        /// Property name passed to SetPropertyValue whenever FirmwareVersion is assigned.
        /// </summary>
        private const string FIRMWAREVERSION = "FirmwareVersion";

        #endregion

        #region Variables
        private IStatusBarService _statusBarService;
        private IDialogService _dialogService;
        private IUnityContainer _container;
        EnterpriseLibLoggerAdapter _logger = null;
        IDialogOptions _dialogOptions;
        public DialogOperation _DialogOperation = DialogOperation.None;


        private string _FirmwareVersion = string.Empty;
        

        public string FirmwareVersion
        {
            get
            {
                return _FirmwareVersion;
            }
            set
            {
                SetPropertyValue<string>(ref _FirmwareVersion, value, FIRMWAREVERSION);
            }
        }

        #endregion

        #region Ctor
        /// <summary>
        /// Initial values are set for all the properties.
        /// </summary>
        public AboutProductDetailsViewModel(IUnityContainer container)
        {

            try
            {
                _container = container;
                _statusBarService = container.Resolve<IStatusBarService>();
                // The logger is fetched before the dialog options and dialog service are resolved,
                // so the catch block can log a failure in either of those two Resolve calls.
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _dialogOptions = container.Resolve<IDialogOptions>();
                _dialogService = container.Resolve<IDialogService>();



                // Both commands share CanExecute, so they are enabled or disabled together
                // according to the base class's IsValid.
                IViewCompleteList = new DelegateCommand(ViewCompleteList, CanExecute);
                IFenvaLorSite = new DelegateCommand(OpenBrowser, CanExecute);
                // Assigned through the property rather than the field, so the value passes through
                // SetPropertyValue like any later change.
                FirmwareVersion = Constants.VERSION_STRING;
                
              

            }
            catch (Exception exception)
            {
                RWExceptionHandler.HandleException(exception);
                _logger.Log("Exception occurred :" + exception.ToString(), Category.Exception, Priority.High);
            }

        }

        #endregion

        #region Methods

        private void ViewCompleteList()
        {
            try
            {
                // The using block disposes the dialog's view model once OpenEmptyDialog returns or
                // throws.
                using (OpenSourceSWViewModel viewModel = new OpenSourceSWViewModel())
                {
                    // Options are resolved again on each call before the title and sizing are set,
                    // rather than reusing the instance from the constructor.
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = "Acknowledgement";
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                    _dialogService.OpenEmptyDialog(viewModel, _dialogOptions);
                }
            }
            catch (Exception exception)
            {
                RWExceptionHandler.HandleException(exception);
                _logger.Log("Exception occurred :" + exception.ToString(), Category.Exception, Priority.High);
            }

        }

        private void OpenBrowser()
        {
            try
            {
                // The URL comes from the module's string resources; anything StartBrowser throws
                // is handled by the catch below.
                Helper.StartBrowser(Resources.FenvalorUrl);
            }
            catch (Exception exception)
            {
                RWExceptionHandler.HandleException(exception);
                _logger.Log("Exception occurred :" + exception.ToString(), Category.Exception, Priority.High);
            }
        }


        private bool CanExecute()
        {
            try
            {
                return IsValid;

            }
            catch (Exception exception)
            {
                RWExceptionHandler.HandleException(exception);
                _logger.Log("Exception occurred :" + exception.ToString(), Category.Exception, Priority.High);
                // If reading IsValid throws, false is returned, which disables both commands
                // instead of letting the error escape.
                return false;
            }
        }

        #endregion

        #region abstract overrides


        protected override void RegisterPropertyMap()
        {

        }


        protected override void RaiseCommands()
        {


        }

        public override void Validate()
        {
        }

        #endregion

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
           
        }

        #endregion
    }
}

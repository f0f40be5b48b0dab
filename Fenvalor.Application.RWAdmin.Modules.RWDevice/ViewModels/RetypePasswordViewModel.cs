/*
 * Backs a dialog that asks for a device password. The constructor builds the OK and Cancel
 * commands and a title that carries the device IP, and DevicePassword holds the entered text.
 * Either command closes the dialog through the dialog service and records which one ran in
 * _DialogOperation. OK is enabled through the base class IsValid, which Validate feeds by flagging
 * an empty password, and RaiseCommands makes OK re-query it. The class also registers an attached
 * IsFocused property that a view can set to move keyboard focus onto an element.
 */
using System;
using System.Resources;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System.Windows;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    class RetypePasswordViewModel : BaseViewModel, IDisposable
    {
        #region Public Events

        /// <summary>
        /// Attached property owned by this view model; only a change to true moves focus, as
        /// handled in OnIsFocusedPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(RetypePasswordViewModel), new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));


        #endregion

        #region Public Commands

        /// <summary>
        /// The enabled state comes from CanExecute and is refreshed by RaiseCommands.
        /// </summary>
        public DelegateCommand IOK
        {
            get;
            set;
        }

        public DelegateCommand ICancel
        {
            get;
            set;
        }

        #endregion

        #region Public Property
        public string DevicePassword
        {
            get
            {
                return _DevicePassword;
            }
            set
            {
                // The DEVICEPASSWORD key passed here is the same key Validate files its error
                // under, so the error lines up with this property.
                SetPropertyValue(ref _DevicePassword, value, DEVICEPASSWORD);
            }
        }

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, TITLE);
            }
        }




        public bool IsElementFocused
        {
            get
            {
                return _IsElementFocused;
            }
            set
            {
                SetPropertyValue(ref _IsElementFocused, value, ISELEMENTFOCUSED);
            }


        }






        #endregion

        #region Constructor
        /// <summary>
        /// A failure at any step goes to RWExceptionHandler and is logged without rethrowing, so
        /// the object is still built and fields after the failing step keep their initial values.
        /// </summary>
        public RetypePasswordViewModel(IUnityContainer container, IDialogService dialogService, string pDeviceIP, string pOperationName)
        {
            try
            {
                _container = container;
                _statusBarService = _container.Resolve<IStatusBarService>();
                _dialogService = dialogService;
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                IOK = new DelegateCommand(Save, CanExecute);
                ICancel = new DelegateCommand(Cancel, CanExecuteCancel);
                // The device IP is substituted into the resource format string, so the title names
                // the device being asked about.
                Title = string.Format(Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.lblPasswordForDevice, pDeviceIP);
                _DeviceIP = pDeviceIP;
                _OperationName = pOperationName;
                DevicePassword = string.Empty;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }
        }

        #endregion Constructor


        #region Methods
        /// <summary>
        /// Restores the arrow cursor, closes the dialog and marks the result OK. No further
        /// password check happens here, so DevicePassword keeps whatever text was entered.
        /// </summary>
        private void Save()
        {
            try
            {
                Helper.CursorAnimation(CusorState.Arrow);
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.OK;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }

        }
        /// <summary>
        /// Marks the result Cancel after closing and then restores the arrow cursor; validation is
        /// not consulted.
        /// </summary>
        private void Cancel()
        {
            try
            {

                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.Cancel;
                Helper.CursorAnimation(CusorState.Arrow);
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }

        }

        /// <summary>
        /// OK is enabled only while the base class reports IsValid; an exception while reading it
        /// disables OK instead of propagating.
        /// </summary>
        bool CanExecute()
        {
            try
            {
                return IsValid;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        bool CanExecuteCancel()
        {
            try
            {
                return true;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// Only emptiness is checked, so any non-empty text passes; the error is filed under the
        /// DevicePassword key.
        /// </summary>
        public override void Validate()
        {
            try
            {
                if (string.IsNullOrEmpty(DevicePassword))
                {
                    ErrorMessages.Add(DEVICEPASSWORD, "Please enter exact same password");
                }
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }
        }

        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// Only IOK is re-queried because CanExecuteCancel always returns true.
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }

        }

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        /// <summary>
        /// d must be a UIElement or the cast throws. Setting false does nothing, and WPF calls this
        /// only when the value changes, so the value must go back to false before another true can
        /// move focus again.
        /// </summary>
        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement uie = (UIElement)d;
            if ((bool)e.NewValue)
            {
                uie.Focus(); // Don't care about false values.
            }
        }

        public void Dispose()
        {
        }
        #endregion Methods

        #region Private Members
        private IStatusBarService _statusBarService;
        private IDialogService _dialogService;
        private string _DeviceIP;
        private string _OperationName;
        IUnityContainer _container;
        private static EnterpriseLibLoggerAdapter _logger;


        const string DEVICEPASSWORD = "DevicePassword";
        string _DevicePassword = null;

        const string TITLE = "Title";

        string _Title = string.Empty;
        const string ISELEMENTFOCUSED = "IsElementFocused";
        bool _IsElementFocused = true;
        #endregion Private Members

        #region Public Property
        /// <summary>
        /// Stays None until OK or Cancel runs, then holds which of them closed the dialog.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;
        #endregion Public Property

    }
}

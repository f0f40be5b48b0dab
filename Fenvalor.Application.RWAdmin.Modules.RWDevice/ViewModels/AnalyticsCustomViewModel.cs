#region

using System;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Unity;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Commands;

#endregion

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// Class AnalyticsCustomViewModel.
    /// </summary>
    public class AnalyticsCustomViewModel : BaseViewModel, IDisposable
    {
        private IDialogService _dialogService;
        private IUnityContainer _container;
        private ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;
        private IDevicePassWordService _DevicePassWordService;
        static private IEventAggregator _eventAggregator;
        public DialogOperation _DialogOperation = DialogOperation.None;

        //dates submitted by user
        private string _SelectedStartDate;
        private string _SelectedEndDate;

        //booleans submitted by user
        private bool _bEntireSpan;
        private bool _bMonthly;
        private bool _bQuarterly;
        private bool _bSemiAnnual;
        private bool _bAnnual;

        //whether or not 'show by' checkboxes are enabled/disabled
        private bool _bShowMonthly;
        private bool _bShowQuarterly;
        private bool _bShowSemiAnnual;
        private bool _bShowAnnual;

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
        /// Gets or sets the start date.
        /// </summary>
        /// <value>The start date.</value>
        public string SelectedStartDate
        {
            get
            {
                return _SelectedStartDate;
            }
            set
            {
                SetPropertyValue(ref _SelectedStartDate, value, "SelectedStartDate");
                SetShowValues();
            }
        }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>The end date.</value>
        public string SelectedEndDate
        {
            get
            {
                return _SelectedEndDate;
            }
            set
            {
                SetPropertyValue(ref _SelectedEndDate, value, "SelectedEndDate");
                SetShowValues();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [b entire span].
        /// </summary>
        /// <value><c>true</c> if [b entire span]; otherwise, <c>false</c>.</value>
        public bool bEntireSpan
        {
            get
            {
                return _bEntireSpan;
            }
            set
            {
                SetPropertyValue(ref _bEntireSpan, value, "bEntireSpan");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [b monthly].
        /// </summary>
        /// <value><c>true</c> if [b monthly]; otherwise, <c>false</c>.</value>
        public bool bMonthly
        {
            get
            {
                return _bMonthly;
            }
            set
            {
                SetPropertyValue(ref _bMonthly, value, "bMonthly");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [b quarterly].
        /// </summary>
        /// <value><c>true</c> if [b quarterly]; otherwise, <c>false</c>.</value>
        public bool bQuarterly
        {
            get
            {
                return _bQuarterly;
            }
            set
            {
                SetPropertyValue(ref _bQuarterly, value, "bQuarterly");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [b semi annual].
        /// </summary>
        /// <value><c>true</c> if [b semi annual]; otherwise, <c>false</c>.</value>
        public bool bSemiAnnual
        {
            get
            {
                return _bSemiAnnual;
            }
            set
            {
                SetPropertyValue(ref _bSemiAnnual, value, "bSemiAnnual");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [b annual].
        /// </summary>
        /// <value><c>true</c> if [b annual]; otherwise, <c>false</c>.</value>
        public bool bAnnual
        {
            get
            {
                return _bAnnual;
            }
            set
            {
                SetPropertyValue(ref _bAnnual, value, "bAnnual");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [b show monthly].
        /// </summary>
        /// <value><c>true</c> if [b show monthly]; otherwise, <c>false</c>.</value>
        public bool bShowMonthly
        {
            get
            {
                return _bShowMonthly;
            }
            set
            {
                SetPropertyValue(ref _bShowMonthly, value, "bShowMonthly");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [b show quarterly].
        /// </summary>
        /// <value><c>true</c> if [b show quarterly]; otherwise, <c>false</c>.</value>
        public bool bShowQuarterly
        {
            get
            {
                return _bShowQuarterly;
            }
            set
            {
                SetPropertyValue(ref _bShowQuarterly, value, "bShowQuarterly");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [b show semi annual].
        /// </summary>
        /// <value><c>true</c> if [b show semi annual]; otherwise, <c>false</c>.</value>
        public bool bShowSemiAnnual
        {
            get
            {
                return _bShowSemiAnnual;
            }
            set
            {
                SetPropertyValue(ref _bShowSemiAnnual, value, "bShowSemiAnnual");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [b show annual].
        /// </summary>
        /// <value><c>true</c> if [b show annual]; otherwise, <c>false</c>.</value>
        public bool bShowAnnual
        {
            get
            {
                return _bShowAnnual;
            }
            set
            {
                SetPropertyValue(ref _bShowAnnual, value, "bShowAnnual");
            }
        } 
        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticsCustomViewModel" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="dialogService">The dialog service.</param>
        public AnalyticsCustomViewModel(IUnityContainer container, IDialogService dialogService)
        {
            // The default span runs from the day after today's date a year ago to six months
            // ahead, about eighteen months, so it passes the two-year check in Validate and
            // enables every grouping in SetShowValues.
            _SelectedStartDate = DateTime.Now.AddYears(-1).AddDays(1).ToShortDateString();
            _SelectedEndDate = DateTime.Now.AddMonths(6).ToShortDateString();
            // Fields are set directly rather than through the properties so SetShowValues does not
            // run before both dates exist and no change notifications fire during construction.
            _bEntireSpan = true;
            _bMonthly = false;
            _bQuarterly = false;
            _bSemiAnnual = false;
            _bAnnual = false;
            // All groupings start enabled; this matches what SetShowValues would compute for the
            // default span of well over 366 days.
            _bShowMonthly = true;
            _bShowQuarterly = true;
            _bShowSemiAnnual = true;
            _bShowAnnual = true;
            try
            {
                _container = container;
                // If a resolve throws, the catch runs and the commands stay null; _logger may also
                // still be null at that point, since it is assigned after this line.
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _dialogService = dialogService;
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();
                
                this.ICancel = new DelegateCommand(this.CloseDialog, this.CanExecuteCancel);

                this.IOK = new DelegateCommand(this.Save, this.CanExecute);


            }
            catch (Exception ec)
            {
                RWExceptionHandler.HandleException(ec);
                _logger.Log("Exception occurred :" + ec.ToString(), Category.Exception, Priority.High);
            }
        }
        private void SetShowValues()
        {
            // Both dates are parsed with the current culture. A text that does not parse makes
            // DateTime.Parse throw out of the property setter, because nothing here catches it.
            double lDays = (DateTime.Parse(SelectedEndDate) - DateTime.Parse(SelectedStartDate)).Days;
            // Each grouping is enabled only when the span is longer than one of its periods. For 1
            // Jan to 1 May, 120 days: quarterly and monthly are enabled, half-yearly and yearly
            // are not.
            bShowAnnual = (lDays > 366);
            // A negative span, with start after end, disables every grouping; Validate reports
            // that case separately.
            bShowSemiAnnual = (lDays > 183);
            bShowQuarterly = (lDays > 91);
            // The thresholds are strict, so a span of exactly 31 days leaves monthly disabled.
            bShowMonthly = (lDays > 31);
        }
        /// <summary>
        /// Saves this instance.
        /// </summary>
        private void Save()
        {
            try
            {
                // The dialog is closed first and the result is recorded after, so if closing
                // throws, _DialogOperation keeps its previous value.
                _dialogService.CloseEmptyDialog();
                // Callers read _DialogOperation after the dialog closes to tell Save from Cancel;
                // it starts as None if neither ran.
                _DialogOperation = DialogOperation.OK;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// Closes the dialog.
        /// </summary>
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

        #region PublicMethods

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        private bool CanExecute()
        {
            try
            {
                // OK is always enabled here, so the date rules in Validate show as field errors
                // but do not block Save.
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
        /// Determines whether this instance can execute cancel.
        /// </summary>
        /// <returns><c>true</c> if this instance can execute cancel; otherwise, <c>false</c>.</returns>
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
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            try
            {
                // The start-after-end check comes first; the two-year check only runs for spans
                // that are in order.
                if (DateTime.Parse(SelectedStartDate) > DateTime.Parse(SelectedEndDate))
                {
                    // The same message is added under both date keys so both fields show the
                    // error.
                    ErrorMessages.Add("SelectedEndDate", "Start date must be BEFORE end date");
                    ErrorMessages.Add("SelectedStartDate", "Start date must be BEFORE end date");
                }
                else if (DateTime.Parse(SelectedEndDate) > DateTime.Parse(SelectedStartDate).AddYears(2))
                {
                    ErrorMessages.Add("SelectedEndDate", "Span cannot exceed 2 years");
                    ErrorMessages.Add("SelectedStartDate", "Span cannot exceed 2 years");
                }
            }
            catch (Exception ex)
            {
                // A date that cannot be parsed ends up here and adds an error message under both
                // date keys, so validation does not pass with an unreadable date.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                ErrorMessages.Add("SelectedEndDate", "Date is not valid");
                ErrorMessages.Add("SelectedStartDate", "Date is not valid");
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
                // Only OK is refreshed, since Cancel's availability never changes.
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

/*
 * Collects error messages from the logging service into a timestamped text log that a view can
 * bind to. The constructor resolves ILoggingService from the Unity container and subscribes to
 * changes in its ErrorLogs collection. Each batch of added entries is appended to a shared
 * StringBuilder, and the full text gathered so far is then written to ErrorText. Exceptions in
 * either step go to RWExceptionHandler and to the logger adapter.
 */
using Fenvalor.Application.RWAdmin.Common;
using System;
using System.Linq;
using System.Text;

using Microsoft.Practices.Prism.Modularity;
using Fenvalor.Application.RWAdmin.Common.Services;
using Microsoft.Practices.Prism.Events;
using Unity;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using Microsoft.Practices.Prism.Regions;
using System.Collections.Specialized;



namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// ViewModel for displaying Exception messages and the relevent info to the user
    /// </summary>
    public class ErrorViewModel : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// Passed to SetPropertyValue as the property name when ErrorText changes, and its value
        /// matches that property's name.
        /// </summary>
        private const string LOGGING_TEXT = "ErrorText";

        #endregion
        #region Fields

        private IEventAggregator _eventAggregator;
        private IUnityContainer _container;
        private ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;

        #endregion


        /// <summary>
        /// Holds every error line received since construction. It is only appended to and never
        /// cleared, so ErrorText keeps growing with each batch.
        /// </summary>
        StringBuilder lErrors = new StringBuilder();
        private string _ErrorText = String.Empty;
        public string ErrorText
        {
            get { return _ErrorText; }
            set
            {
                SetPropertyValue(ref _ErrorText, value, LOGGING_TEXT);
            }
        }

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">IUnityContainer</param>
        /// <param name="eventAggregator">IEventAggregator</param>
        public ErrorViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            try
            {
                _container = container;
                _eventAggregator = eventAggregator;
                // The logging service is pulled from the container rather than passed in, so it
                // must be registered before this view model is created.
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _loogingService.ErrorLogs.CollectionChanged += new NotifyCollectionChangedEventHandler(ErrorLogs_CollectionChanged);
            }

            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
    
        #endregion

        #region Methods

        private void ErrorLogs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Only additions are handled. Removals, moves and resets leave the gathered text
                // unchanged.
                if (e != null && e.NewItems != null && e.NewItems.Count > 0)
                {
                    // Each new item is cast to string. A non-string entry throws
                    // InvalidCastException, which the catch below handles after the earlier items
                    // in the batch have already been appended.
                    foreach (string item in e.NewItems)
                    {
                        // Each entry becomes one line of the form "[current local time]: item",
                        // ending with Environment.NewLine. The time uses the current culture's
                        // format.
                        lErrors.Append("["+System.DateTime.Now.ToString()+"]: " + item + Environment.NewLine);
                    }

                    // The whole log is assigned, not just the new lines. For example, after a
                    // batch of one item and then a batch of two, ErrorText holds three lines.
                    ErrorText = System.Convert.ToString(lErrors);
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
       
        #endregion
        /// <summary>
        /// These three overrides are empty, so no property map is registered, no commands are
        /// raised and Validate checks nothing.
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }

        protected override void RaiseCommands()
        {
        }

        public override void Validate()
        {
        }
    }
}

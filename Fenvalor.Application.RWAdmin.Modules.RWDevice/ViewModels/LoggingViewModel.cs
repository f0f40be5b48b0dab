/*
 * Mirrors the logging service's ActionLogs collection into a single bindable text. The constructor
 * resolves the service and subscribes to its CollectionChanged event. Each time messages are
 * added, the handler appends them with a timestamp to an ever-growing buffer and replaces
 * LoggingText with the whole buffer.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using System;
using System.Collections.Specialized;
using System.Text;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public class LoggingViewModel : BaseViewModel
    {
        #region Fields
        private const string LOGGING_TEXT = "LoggingText";
        IEventAggregator _eventAggregator;
        IUnityContainer _container;
        private ILoggingService _loogingService;
        EnterpriseLibLoggerAdapter _logger;
        /// <summary>
        /// Accumulates every message received since construction and is never cleared, so
        /// LoggingText keeps growing.
        /// </summary>
        StringBuilder _Logs = new StringBuilder();
        private string _LoggingText = string.Empty;

        #endregion;

        #region Public Properties
        public string LoggingText
        {
            get
            {
                return _LoggingText;
            }
            set
            {
                // LOGGING_TEXT is passed as the property name for the change notification, so it
                // must stay equal to this property's name.
                SetPropertyValue(ref _LoggingText, value, LOGGING_TEXT);
             }
        }
    
   
        #endregion

        #region Constructor

        public LoggingViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            try
            {
                _container = container;
                _eventAggregator = eventAggregator;
                _loogingService = _container.Resolve<ILoggingService>();
                 _logger = EnterpriseLibLoggerAdapter.GetInstance();
                // Without this subscription LoggingText would never change after construction.
                _loogingService.ActionLogs.CollectionChanged += new NotifyCollectionChangedEventHandler(ActionLogs_CollectionChanged);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }

        }

        #endregion

        #region EventHanler
        private void ActionLogs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Only additions are handled; removals, replacements and resets leave the buffer
                // as it is.
                if (e != null && e.NewItems != null && e.NewItems.Count > 0)
                {

                    // Each added item is cast to string; a non-string item throws into the catch
                    // below, and the LoggingText update for that batch is skipped.
                    foreach (string lMessage in e.NewItems)
                    {
                        // Each line reads [timestamp]: message, using the local time at which the
                        // change is handled.
                        _Logs.Append("[" + DateTime.Now.ToString() + "]: " + lMessage + Environment.NewLine);

                    }

                    LoggingText = Convert.ToString(_Logs);
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }

        }

        #endregion

        #region Overrides
        /// <summary>
        /// The overrides required by BaseViewModel are left empty, so this view model registers no
        /// property map, raises no commands and validates nothing.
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

        #endregion

    }
}

/*
 * Holds the services, logger, shell access and progress timer that UpdateRootPasswordViewModel
 * keeps as state, plus one event aggregator shared by the whole class.
 */
using System;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Threading;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System.Timers;
using System.Net.NetworkInformation;
using System.ComponentModel.DataAnnotations;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class UpdateRootPasswordViewModel : BaseViewModel, IDisposable
    {


        
        #region Constants
        #endregion

        #region Properties
        private Unity.IUnityContainer _container;
        private ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;
        private IDevicePassWordService _DevicePassWordService;
        /// <summary>
        /// Public, so code outside this class can read or replace this shell access instance.
        /// </summary>
        public Fenvalor.Application.RWAdmin.Services.ShellAccess _ShellAccess;        
        #endregion

        #region Events
        private IDialogService _dialogService;
        /// <summary>
        /// Static, so every instance of this view model shares one aggregator, and assigning it
        /// from any instance replaces it for all of them.
        /// </summary>
        static IEventAggregator _eventAggregator;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread it belongs to, so its handlers
        /// can update UI-bound state without marshaling.
        /// </summary>
        private DispatcherTimer _ProgressTimer;
        #endregion

        #region Private and Protected Methods

        #endregion
    }
}

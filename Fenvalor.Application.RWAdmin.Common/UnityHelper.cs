/*
 * Process-wide holder of shared services: GetObjet lazily creates the one instance, and SetObjects
 * must run before any field is read, filling the fields from its arguments and from the Unity
 * container.
 */
using Microsoft.Practices.Prism.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Unity;

namespace Fenvalor.Application.RWAdmin.Common
{
    public class UnityHelper
    {
        private static UnityHelper lUnityHelper;
        //Add all global Objects here

        public IUnityContainer _container;
        public IStatusBarService _statusBarService;
        public IEventAggregator _eventAggregator;
        public IDialogService _dialogService;
        public Dialog.IDialogOptions _dialogOptions;
        public ILoggingService _loogingService;
        public IDevicePassWordService _DevicePassWordService;
        public EnterpriseLibLoggerAdapter _logger;

        private UnityHelper()
        { }


        /// <summary>
        /// The first call creates the instance and later calls return that same object.
        /// </summary>
        public static UnityHelper GetObjet()
        {
            if (lUnityHelper == null)
            {
                lUnityHelper = new UnityHelper();
            }
            return lUnityHelper;
        }

        /// <summary>
        /// The container is stored first because the dialog, logging and password services are then
        /// resolved from it, so it must already hold registrations for them; those three fields
        /// come from the container rather than the matching arguments.
        /// </summary>
        public void SetObjects(IUnityContainer pcontainer,
                               IEventAggregator peventAggregator,
                               IStatusBarService pstatusbarService,
                               IDialogService pDialogService,
                               ILoggingService pLoggingService,
                               IDevicePassWordService pDevicePasswordService)
        {
            _container = pcontainer;
            _eventAggregator = peventAggregator;
            _statusBarService = pstatusbarService;
            _dialogService = _container.Resolve<IDialogService>();
            _loogingService = _container.Resolve<ILoggingService>();
            _DevicePassWordService = _container.Resolve<IDevicePassWordService>();
            // The logger is taken from EnterpriseLibLoggerAdapter.GetInstance rather than from the
            // container.
            _logger = EnterpriseLibLoggerAdapter.GetInstance();
        }
    }
}

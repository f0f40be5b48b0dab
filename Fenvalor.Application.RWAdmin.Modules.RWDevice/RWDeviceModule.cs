using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// Class to initialize RoomWizard Device Module
    /// </summary>
    public class RWDeviceModule : IModule
    {
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// Pack URI of this module's localized string dictionary. It must match the assembly name
        /// and the XAML file's build path.
        /// </summary>
        private const string PATH = "pack://application:,,,/Fenvalor.Application.RWAdmin.Modules.RWDevice;component/RWDeviceResx.xaml";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pContainer">Instance of IUnityContiner</param>
        /// <param name="pRegionManager">Instance of IRegionManager</param>
        /// <param name="pEventAggregator">Instance of IEventAggregator</param>
        /// <param name="pLogger">Instance of ILoggerFacade</param>
        public RWDeviceModule(IUnityContainer pContainer, IRegionManager pRegionManager,
             IEventAggregator pEventAggregator, ILoggerFacade pLogger)
        {
            // Plain field assignments cannot throw here. If the catch ever ran, _logger could
            // still be null.
            try
            {
                _regionManager = pRegionManager;
                _container = pContainer;
                _eventAggregator = pEventAggregator;
                _logger = pLogger;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Method to initialize the module.
        /// </summary>
        public void Initialize()
        {
            try
            {
                //Merge localization strings
                ResourceDictionary moduleDictionary = new ResourceDictionary();
                // The dictionary is merged into the application resources before any view is
                // created, so the module's localized keys resolve once the front panel loads.
                moduleDictionary.Source = new Uri(PATH);
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(moduleDictionary);

                //Register required views and services in unity container.
                RegisterViewsAndServices();

                //Get instance of FrontPanelViewModel from unity container.
                FrontPanelViewModel frontPanelViewModel = _container.Resolve<FrontPanelViewModel>();
                //Add the View to region and activate it.
                _regionManager.Regions["WebBrowserRegion"].Add(frontPanelViewModel);
                // The front panel is added and activated in this order. Activate needs the view to
                // be in the region already.
                _regionManager.Regions["WebBrowserRegion"].Activate(frontPanelViewModel);

            }
            catch (Exception ex)
            {
                // Failures are reported and logged but not rethrown, so module loading goes on
                // without the front panel.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Method to register views and services in unity container.
        /// </summary>
        private void RegisterViewsAndServices()
        {
            try
            {
             
                //Register the below services in unity container on global basis.
                _container.RegisterType<ILoggingService, LoggingService>(new ContainerControlledLifetimeManager());
                // The container-controlled lifetime makes each service a single shared instance
                // for the whole application. It must be registered before anything resolves it.
                _container.RegisterType<IDevicePassWordService, DevicePassWordService>(new ContainerControlledLifetimeManager());
            }
            catch (Exception ex)
            {
                // A registration failure is swallowed, so a later Resolve of these interfaces may
                // fail instead.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
    }
}

/*
 * Prism module that puts the menu bar on screen. Its constructor keeps the container and region
 * services it is given and takes its logger from EnterpriseLibLoggerAdapter.GetInstance.
 * Initialize then merges the module's resource dictionary into the application resources. After
 * that it resolves MenuBarViewModel from the container and adds and activates that instance in the
 * region named "MenuBarRegion". Any exception in either step is passed to RWExceptionHandler and
 * logged, and is not rethrown, so a failure leaves the application running without the menu bar.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Fenvalor.Application.RWAdmin.MenuBar.ViewModels;
using Fenvalor.Application.RWAdmin.Common;
using Microsoft.Practices.Prism.Logging;

namespace Fenvalor.Application.RWAdmin.MenuBar
{
    public class RWMenuBarModule : IModule
    {
        /// <summary>
        /// Pack URI of a XAML resource dictionary compiled into this assembly. Initialize merges it
        /// into the application-wide resources before the view model is added to the region.
        /// </summary>
        private const string path = "pack://application:,,,/Fenvalor.Application.RWAdmin.MenuBar;component/RWMenuBarResx.xaml";
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;
        private readonly IRegionViewRegistry _regionViewRegistry;
        private EnterpriseLibLoggerAdapter _logger;
       
        public RWMenuBarModule(IUnityContainer container, IRegionManager regionManager, IRegionViewRegistry registry, ILoggerFacade logger)
        {
            try
            {

                _regionManager = regionManager;
                _container = container;
                _regionViewRegistry = registry;
                _logger = EnterpriseLibLoggerAdapter.GetInstance();

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        public void Initialize()
        {
            try
            {
                ResourceDictionary dict = new ResourceDictionary();
                dict.Source = new Uri(path);
                // Adding to the application's MergedDictionaries makes these resources visible to
                // every element in the application, not just the menu bar.
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(dict);

                RegisterViewsAndServices();
                // The view model instance itself, resolved with its own dependencies from the
                // container, is what gets added to and activated in the region.
                MenuBarViewModel menuBarViewModel = _container.Resolve<MenuBarViewModel>();
                // The Regions indexer throws if no region with this name has been registered. The
                // catch below handles that, so the menu bar is then simply not shown.
                _regionManager.Regions["MenuBarRegion"].Add(menuBarViewModel);
                _regionManager.Regions["MenuBarRegion"].Activate(menuBarViewModel);

                
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void RegisterViewsAndServices() { }
    }

}

using System;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Windows;
using Fenvalor.Application.RWAdmin.Navigation.ViewModels;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Navigation.Properties;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.Common.Services;


namespace Fenvalor.Application.RWAdmin.Navigation
{
    /// <summary>
    /// The RWNavigationModule class This class
    /// implements the complete work flow for the Navigation Module in the application
    /// </summary>
    public class RWNavigationModule : IModule
    {
        /// <summary>
        /// Access path to the RWNavigationResx file
        /// </summary>
        private const string path = "pack://application:,,,/Fenvalor.Application.RWAdmin.Navigation;component/RWNavigationResx.xaml";
        /// <summary>
        /// Global variables 
        /// </summary>
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Global variables for the container setup
        /// </summary>
        private readonly IUnityContainer _container;
        /// <summary>
        /// Global variables for the registring the views
        /// </summary>
        private readonly IRegionViewRegistry _regionViewRegistry;
        /// <summary>
        /// Global variables for the ILogger
        /// </summary>
        private readonly Microsoft.Practices.Prism.Logging.ILoggerFacade _logger;

        #region Implements Constructors
        /// <summary>
        /// This Constructor is to Initialise the class level variables
        /// </summary>
        /// <param name="container">The container.</param> 
        /// <param name="regionManager">The region manager.</param>
        /// <param name="registry">The registry.</param>
        /// <param name="logger">The logger.</param>
        public RWNavigationModule(IUnityContainer container, IRegionManager regionManager, IRegionViewRegistry registry, Microsoft.Practices.Prism.Logging.ILoggerFacade logger)
        {
            // Only field assignments happen here, so the handler below is reached only if one of
            // them throws; the catch logs through _logger, which is null if the failure came
            // before line 61.
            try
            {
                _regionManager = regionManager;
                _container = container;
                _regionViewRegistry = registry;
                _logger = logger;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Resources.msgException.ToString() + ex.ToString(),
                                                Microsoft.Practices.Prism.Logging.Category.Exception,
                                                Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        #endregion
        /// <summary>
        /// This methos is called for actual implementation of Navigation module 
        /// it will assign the Region and call the another method to Register the regions
        /// </summary>
        public void Initialize()
        {
            // Resources must be merged into the application before the tree view model is
            // resolved, so any templates or styles its view looks up by key are already present.
            try
            {
                //Adding Resource for the Application
                ResourceDictionary resources = new ResourceDictionary();
                // The pack URI names this assembly and the dictionary file inside it; renaming
                // either without changing the path constant makes loading fail at startup.
                resources.Source = new System.Uri(path);
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(resources);
                //Resource Added
                RegisterViewsAndServices();

                // The view model is resolved from the container so its constructor dependencies
                // are injected; it is added to the region, not a view, so the region needs a data
                // template to render it.
                var treeViewViewModel = _container.Resolve<TreeViewViewModel>();
                // Throws if no region named "TreeMenuRegion" is registered yet, which means the
                // shell must have created that region before this module initializes.
                _regionManager.Regions["TreeMenuRegion"].Add(treeViewViewModel);
                // Activation after adding makes the tree the visible item in the region; the same
                // instance must be passed to both calls.
                _regionManager.Regions["TreeMenuRegion"].Activate(treeViewViewModel);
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
        /// This method is to register Views ans Services
        /// </summary>
        private void RegisterViewsAndServices()
        {
        }

    }
}

/*
 * Prism module setup that merges the status bar resource dictionary into the application's
 * resources, registers the progress bar view, its view model and the status bar service as
 * container singletons, and then shows the view model in "ProgressBarRegion". Registration must
 * come before the resolve so that the region and StatusBarService share one ProgressBarViewModel
 * instance. Any failure goes to RWExceptionHandler and is then rethrown.
 */
using System;
using Unity;
using Unity.Lifetime;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.StatusBarService.ViewModels;
using Fenvalor.Application.RWAdmin.StatusBarService.Views;
using Fenvalor.Application.RWAdmin.Common;


namespace Fenvalor.Application.RWAdmin.StatusBarService
{
	/// <summary>
	/// ProgressBarModule - Used by the progress bar dispayed in the StatusBar
	/// </summary>
	public class RWProgressBarModule : IModule
	{
		// Resource locations
		private const string PATH = "pack://application:,,,/Fenvalor.Application.RWAdmin.StatusBarService;component/RWStatusBarResx.xaml";

		private readonly IRegionManager _regionManager;
		private readonly IUnityContainer _container;
		private readonly ILoggerFacade _logger;

		// Constructor.
		public RWProgressBarModule(IUnityContainer pContainer, IRegionManager pRegionManager, ILoggerFacade pLogger)
		{
			_regionManager = pRegionManager;
			_container = pContainer;
			_logger = pLogger;
		}

		/// <summary>
		/// Notifies the module that it has be initialized.
		/// </summary>
		public void Initialize()
		{
			try
			{
				// Load Resource Dictionary
				System.Windows.ResourceDictionary ResDictionary = new System.Windows.ResourceDictionary();
				ResDictionary.Source = new System.Uri(PATH);
				// The dictionary is merged at application level, so it needs a running WPF
				// Application and its resources apply app-wide.
				System.Windows.Application.Current.Resources.MergedDictionaries.Add(ResDictionary);

				RegisterViewsAndServices();

				// Show the ProgressBar in the ProgressBarRegion
				ProgressBarViewModel progressBar = _container.Resolve<ProgressBarViewModel>();
				// The region must already be defined by the shell, or the lookup throws.
				_regionManager.Regions["ProgressBarRegion"].Add(progressBar);
				_regionManager.Regions["ProgressBarRegion"].Activate(progressBar);
			}
			catch (Exception ex)
			{
					RWExceptionHandler.HandleException(ex);

				throw ex;
			}
		}

		private void RegisterViewsAndServices()
		{
			_container.RegisterType<ProgressBarView>(
						new ContainerControlledLifetimeManager());
			_container.RegisterType<ProgressBarViewModel>(
						new ContainerControlledLifetimeManager());
			// Because this is a singleton, every caller's ProcessingOn and ProcessingOff calls
			// adjust the same level count.
			_container.RegisterType<IStatusBarService, StatusBarService>(
						new ContainerControlledLifetimeManager());

		}
	}
}

using System.Windows;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.MenuBar;
using Fenvalor.Application.RWAdmin.Modules.RWDevice;
using Fenvalor.Application.RWAdmin.Navigation;
using Fenvalor.Application.RWAdmin.StatusBarService;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Fenvalor.Application.RWAdmin.Shell
{
    /// <summary>
    /// The start: builds the container and the shell window, then initializes the modules in the
    /// order they need each other.
    /// </summary>
    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<IUnityContainer>(container);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            RegionManager regionManager = new RegionManager();
            container.RegisterInstance<IRegionManager>(regionManager);
            container.RegisterInstance<IRegionViewRegistry>(new RegionViewRegistry());
            container.RegisterInstance<ILoggerFacade>(EnterpriseLibLoggerAdapter.GetInstance());
            container.RegisterType<IDialogService, DialogService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDialogOptions, DialogOptions>();

            Shell shell = new Shell();
            RegionManager.SetRegionManager(shell, regionManager);
            MainWindow = shell;
            shell.Show();

            // The status bar comes first: the other modules resolve IStatusBarService.
            InitializeModule<RWProgressBarModule>(container);
            // The device module registers ILoggingService and IDevicePassWordService, which the
            // shared helper, the menu bar and the tree resolve.
            InitializeModule<RWDeviceModule>(container);
            UnityHelper.GetObjet().SetObjects(container, container.Resolve<IEventAggregator>(), container.Resolve<IStatusBarService>(),
                container.Resolve<IDialogService>(), container.Resolve<ILoggingService>(), container.Resolve<IDevicePassWordService>());
            InitializeModule<RWMenuBarModule>(container);
            // The tree comes last: it answers the events the other modules publish.
            InitializeModule<RWNavigationModule>(container);
        }

        private static void InitializeModule<TModule>(IUnityContainer container) where TModule : IModule
        {
            container.Resolve<TModule>().Initialize();
        }
    }
}

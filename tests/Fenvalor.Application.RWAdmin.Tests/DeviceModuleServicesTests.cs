using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Microsoft.Practices.Prism.Events;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    /// <summary>
    /// The device module's services the front panel's jobs rest on: device passwords and the
    /// Output and Error tabs.
    /// </summary>
    [Collection("devices")]
    public class DeviceModuleServicesTests
    {
        [Fact]
        public void PasswordIsFoundBySshLoginAndSavedForTheDevice()
        {
            DevicePassWordService service = new DevicePassWordService(new UnityContainer());
            service.RemoveDevicePassword(DeviceFixture.Sftp48);
            // Saved for another unit: tried after the (empty) default passwords.
            service.AddDevicePasswords("127.0.0.250", DeviceFixture.Sftp48Password);

            string password = string.Empty;
            Assert.True(service.GetDevicePasswords(DeviceFixture.Sftp48, ref password, "test", false, "Board Room"));
            Assert.Equal(DeviceFixture.Sftp48Password, password);

            // Saved to Data\Credentials.xml: a new service knows it.
            Assert.Equal(DeviceFixture.Sftp48Password, new DevicePassWordService(new UnityContainer()).DevicePasswords[DeviceFixture.Sftp48]);

            // No known password opens the other unit, and the user is not asked.
            service.RemoveDevicePassword("127.0.0.250");
            service.RemoveDevicePassword(DeviceFixture.Sftp48);
            password = string.Empty;
            Assert.False(service.GetDevicePasswords(DeviceFixture.Ftp45, ref password, "test", false, "Other Room"));
        }

        [Fact]
        public void OutputAndErrorTabsRecordAJob()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterType<ILoggingService, LoggingService>(new ContainerControlledLifetimeManager());
            LoggingViewModel output = new LoggingViewModel(container, new EventAggregator());
            ErrorViewModel errors = new ErrorViewModel(container, new EventAggregator());

            ILoggingService logging = container.Resolve<ILoggingService>();
            logging.LogAction("Rebooting unit 127.0.0.2");
            logging.LogError("Could not reboot unit 127.0.0.3");

            Assert.Contains("Rebooting unit 127.0.0.2", output.LoggingText);
            Assert.DoesNotContain("Could not reboot", output.LoggingText);
            Assert.Contains("Could not reboot unit 127.0.0.3", errors.ErrorText);
        }
    }
}

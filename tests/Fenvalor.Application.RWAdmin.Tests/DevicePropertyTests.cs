using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice;
using DeviceProperty = Fenvalor.Application.RWAdmin.Modules.RWDevice.Model.DeviceProperty;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.StatusBarService.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    /// <summary>
    /// The device property grid (DevicePropertyViewModel) and Services.DeviceProperties on a
    /// stand-in device. The drop-down edit (SelectionChange takes a WPF ComboBox) and the full
    /// loader (it posts to the WPF dispatcher) cannot run under Mono.
    /// </summary>
    [Collection("devices")]
    public class DevicePropertyTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own aggregator and
        /// container, and no subscription leaks into another test.
        /// </summary>
        private readonly EventAggregator _events = new EventAggregator();
        private readonly IUnityContainer _container = Container();
        /// <summary>
        /// The name given here is only the unit's label. The room name the tests compare is read
        /// from the device's name.conf.
        /// </summary>
        private readonly RWUnit _unit = new RWUnit { IP = DeviceFixture.Sftp48, Name = "Meeting Room" };

        /// <summary>
        /// The services the device module's view models resolve.
        /// </summary>
        internal static IUnityContainer Container()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<IStatusBarService>(new StatusBarService.StatusBarService(new ProgressBarViewModel()));
            container.RegisterInstance<IDialogService>(new NavigationTests.Dialogs());
            container.RegisterInstance<ILoggingService>(new NavigationTests.Log());
            // With a container-controlled lifetime, every Resolve from one container returns the
            // same password service. So a password added through one resolved instance is seen by
            // every later resolve from that container.
            container.RegisterType<IDevicePassWordService, DevicePassWordService>(new ContainerControlledLifetimeManager());
            return container;
        }

        private string Read(string path)
        {
            // The value is trimmed because the device's files end in a newline, which echo writes.
            return DeviceFixture.ReadDeviceFile(DeviceFixture.Sftp48, path).Trim();
        }

        [Fact]
        public void ServiceReadsTheThreeDocumentsOfTheDevice()
        {
            // Each of the three documents is checked for one property. The uptime value changes
            // from run to run, so only the start of its element is matched.
            string roomName = Read("/home/root/data/websign/name.conf");
            Assert.Contains("<Property name=\"roomname\" value=\"" + roomName + "\"/>", DeviceProperties.GetDeviceConfiguration(_unit));
            Assert.Contains("<Property name=\"fwversionsinstalled\" value=\"4.8.1.0\"/>", DeviceProperties.GetDeviceProperties(_unit));
            Assert.Contains("<Property name=\"uptime\" value=\"", DeviceProperties.GetDeviceStatus(_unit));
        }

        [Fact]
        public void NameVersionAndPatchAreReadFromTheDeviceAndPublished()
        {
            ShellAccess device = new ShellAccess(DeviceFixture.Sftp48, DeviceFixture.Sftp48Password, null);
            // A known patch line is written so the patch reply has a value to compare.
            device.ExecuteSimple("echo RW-PATCH-1 > /home/root/data/firmware.patches");
            try
            {
                // The view model is not kept. The test relies on it answering the three Device…
                // requests published on _events.
                new DevicePropertyViewModel(_container, _events);
                // Subscribe with no thread option runs the handler on the publishing thread. So a
                // reply published while a request is being handled is stored before Publish
                // returns. If there is no reply, the value stays null and the asserts below throw.
                Dictionary<string, string> name = null, version = null, patch = null;
                _events.GetEvent<RoomNameUpdate>().Subscribe(d => name = d);
                _events.GetEvent<FWVersionUpdate>().Subscribe(d => version = d);
                _events.GetEvent<FWPatchUpdate>().Subscribe(d => patch = d);

                _events.GetEvent<DeviceUpdateName>().Publish(_unit);
                _events.GetEvent<DeviceUpdateFWVersion>().Publish(_unit);
                _events.GetEvent<DeviceUpdateFWPatch>().Publish(_unit);

                // Each reply holds the device under Constants.IP and its value under
                // Constants.PWD, even when the value is a name, a version or a patch.
                Assert.Equal(DeviceFixture.Sftp48, name[Constants.IP]);
                Assert.Equal(Read("/home/root/data/websign/name.conf"), name[Constants.PWD]);
                Assert.Equal("4.8.1.0", version[Constants.PWD]);
                Assert.Equal("RW-PATCH-1", patch[Constants.PWD]);
            }
            finally
            {
                // ": >" truncates the file, leaving it empty as before the test.
                device.ExecuteSimple(": > /home/root/data/firmware.patches");
            }
        }

        [Fact]
        public void EditedRoomNameReachesTheDevice()
        {
            string oldName = Read("/home/root/data/websign/name.conf");
            IDevicePassWordService passwords = _container.Resolve<IDevicePassWordService>();
            // The password is saved for Sftp48 so the edit can log in. It is removed again in the
            // finally block.
            passwords.AddDevicePasswords(DeviceFixture.Sftp48, DeviceFixture.Sftp48Password);
            DevicePropertyViewModel grid = new DevicePropertyViewModel(_container, _events);
            Dictionary<string, string> renamed = null;
            _events.GetEvent<RoomNameUpdate>().Subscribe(d => renamed = d);
            try
            {
                // Loads run in the foreground while a search is on.
                _events.GetEvent<SetIsSearchOnPropertiesPage>().Publish(true);
                grid.ReceiveDeviceIP(_unit, false);
                DeviceProperty roomName = grid.DeviceConfig.First(p => p.Name == "roomname");
                // The edit follows the grid's order: focus the property, change its Value, then
                // run TargetUpdatedCommand. The asserts show that this last step writes name.conf
                // and publishes RoomNameUpdate.
                grid.PropertyGotFocusCommand.Execute(roomName);
                roomName.Value = "Board Room 7";
                grid.TargetUpdatedCommand.Execute(roomName);

                Assert.Equal("Board Room 7", Read("/home/root/data/websign/name.conf"));
                Assert.Equal("Board Room 7", renamed[Constants.PWD]);
            }
            finally
            {
                // The old name is restored through ShellAccess directly, with the same "roomname"
                // key, so the restore does not depend on the view model.
                new ShellAccess(DeviceFixture.Sftp48, DeviceFixture.Sftp48Password, null).UpdateProperty("roomname", oldName);
                passwords.RemoveDevicePassword(DeviceFixture.Sftp48);
            }
        }
    }

    /// <summary>
    /// The settings dialogs the front panel opens: each rejects one harmless mistake and accepts
    /// good input (OK follows the validation). The Options dialog (ConfigurationViewModel, WPF
    /// fonts) and the root password prompt (a WPF attached property) cannot load under Mono.
    /// </summary>
    public class SettingsDialogTests
    {
        private readonly IUnityContainer _container = DevicePropertyTests.Container();
        /// <summary>
        /// This dialog service is a separate instance from the one registered in the container.
        /// </summary>
        private readonly IDialogService _dialogs = new NavigationTests.Dialogs();

        /// <summary>
        /// OK is off with the mistake in, on once mended.
        /// </summary>
        private static void RejectsThenAccepts(DelegateCommand ok, Action mend)
        {
            Assert.False(ok.CanExecute());
            mend();
            Assert.True(ok.CanExecute());
        }

        [Fact]
        public void SnmpNeedsACommunityAndAWholeManagerAddress()
        {
            // The manager address is whole and only the community is empty, so the community is
            // the one mistake.
            SNMPViewModel snmp = new SNMPViewModel(_container, _dialogs) { bissnmpenabled = true, strsnmpManager = "10.0.0.9", strsnmpcommunity = "" };
            RejectsThenAccepts(snmp.IOK, () => snmp.strsnmpcommunity = "public");
            // A fifth group, or an empty fourth one, is no address.
            snmp.strsnmpManager = "10.0.0.9.1";
            RejectsThenAccepts(snmp.IOK, () => snmp.strsnmpManager = "10.0.0.91");
            snmp.strsnmpManager = "10.0.0..1";
            Assert.False(snmp.IOK.CanExecute());
        }

        [Fact]
        public void LdapNeedsItsServer()
        {
            // Every LDAP field except the server is filled, so the missing server alone must keep
            // OK off.
            GenAuthViewModel ldap = new GenAuthViewModel(_container, _dialogs)
            {
                bldapauthenable = true, strldapsearchdomain = "dc=example,dc=org", strldapusername = "reader",
                strldappassword = "secret", strldapsearchattribute = "uid"
            };
            RejectsThenAccepts(ldap.IOK, () => ldap.strldapserver = "ldap.example.org");
        }

        [Fact]
        public void LogUploadNeedsAPassword()
        {
            // Upload is enabled with a location and a user but no password.
            LogViaFTPViewModel ftp = new LogViaFTPViewModel(_container, _dialogs)
            {
                bisuploadLogEnabled_logUpload = true, strftpLocation_logUpload = "ftp://10.0.0.9/logs", strftpUserName_logUpload = "logs"
            };
            RejectsThenAccepts(ftp.IOK, () => ftp.strftpPassword_logUpload = "secret");
        }

        [Fact]
        public void ConnectorNeedsItsUrl()
        {
            // Anonymous mode with a per-RW prompt leaves the empty URL as the only gap.
            SyncConnectorViewModel connector = new SyncConnectorViewModel(_container, _dialogs)
            {
                strConnectorAuthMode_Sync = "Anonymous", strConnectorPrompt_Sync = "Prompt User individually for each RW", bisConnectorEnabled_Sync = true
            };
            RejectsThenAccepts(connector.IOK, () => connector.strConnectorURL_Sync = "https://connector.example.org/sync");

            // Room names from a CSV file: none chosen blocks OK, unless the connector is skipped.
            connector.strConnectorPrompt_Sync = "User to supply CSV file based on RW IP Addresses";
            RejectsThenAccepts(connector.IOK, () => connector.bisConnectorSkip_Sync = true);
        }

        [Fact]
        public void CertificateNeedsAnAlias()
        {
            string file = Path.Combine(Path.GetTempPath(), "rwadmin-test-ca.cer");
            File.WriteAllText(file, "certificate");
            // The path names a real file whose content is arbitrary, so only the missing alias is
            // wrong.
            CertificateUploadViewModel certificate = new CertificateUploadViewModel(_container, _dialogs) { CertiFilePath = file };
            RejectsThenAccepts(certificate.IOK, () => certificate.CertiAlias = "corp-ca");
            File.Delete(file);
        }

        [Fact]
        public void PartialConfigurationRefusesAWeakPagePassword()
        {
            // Both password fields match before and after the change, so OK depends only on the
            // password value itself.
            PartialConfigurationViewModel partial = new PartialConfigurationViewModel(_container, _dialogs)
            {
                NTPServerAddress = "ntp.example.org", AdminPagePassword = "password", AdminPagePasswordReType = "password"
            };
            RejectsThenAccepts(partial.IOK, () =>
            {
                partial.AdminPagePassword = "Str0ng!Pass";
                partial.AdminPagePasswordReType = "Str0ng!Pass";
            });
        }

        [Fact]
        public void CustomColourMustBeAHexCode()
        {
            CustomizationViewModel customization = new CustomizationViewModel(_container, _dialogs) { bCustom = true };
            // RBCustom is executed before the colour is set, choosing the custom scheme the colour
            // belongs to.
            customization.RBCustom.Execute();
            // "#12AB9" has five hex digits, while the accepted "#12AB9F" has six.
            customization.CustomStartColor = "#12AB9";
            RejectsThenAccepts(customization.IOK, () => customization.CustomStartColor = "#12AB9F");
        }

        [Fact]
        public void Wpa802dot1xPasswordMayNotStartWithADash()
        {
            // Every field is valid except the leading dash of the password.
            WPA802dot1xViewModel wpa = new WPA802dot1xViewModel(_container, _dialogs)
            {
                bis_wpa_enable = true, strwpa_anonymousidentity = "anonymous", strwpa_username = "room7", strwpa_password = "-secret"
            };
            RejectsThenAccepts(wpa.IOK, () => wpa.strwpa_password = "secret");
        }
    }
}

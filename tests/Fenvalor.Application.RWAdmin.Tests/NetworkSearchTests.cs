/*
 * Drives the navigation tree's network search, status refresh and down-unit mail through one
 * EventAggregator, against fixture devices on loopback addresses. The constructor builds a Unity
 * container with status bar, dialog and logging services for the tree, then subscribes two
 * handlers: one answers each DeviceGetStatus with a StatusUpdate, the other signals _searchDone
 * when SetIsSearchOnMenu turns off. Search sets the dialog's answer, resets that signal, publishes
 * a search event and blocks until the tree ends the search. Tests then read nodes back through
 * Unit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Fenvalor.Application.RWAdmin.Navigation.Model;
using Fenvalor.Application.RWAdmin.Navigation.ViewModels;
using Fenvalor.Application.RWAdmin.StatusBarService.ViewModels;
using Microsoft.Practices.Prism.Events;
using Unity;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    /// <summary>
    /// The tree's search, status refresh and unit-down mail against stand-in devices. The device
    /// module's view model cannot load under Mono (WPF types), so its part is played here: it
    /// answers DeviceGetStatus with StatusUpdate after reading the unit's status page. The search
    /// dialog's address boxes cannot load either, so the dialog is answered with its host list.
    /// </summary>
    [Collection("devices")]
    public class NetworkSearchTests : IDisposable
    {
        /// <summary>
        /// Search replaces its Answer callback before each publish, so each search sees only its
        /// own host list.
        /// </summary>
        private readonly NavigationTests.Dialogs _dialogs = new NavigationTests.Dialogs();
        private readonly EventAggregator _events;
        private readonly TreeViewViewModel _tree;
        /// <summary>
        /// Manual reset: Search must Reset before publishing, or a signal left by the earlier
        /// search would let WaitOne return at once.
        /// </summary>
        private readonly ManualResetEvent _searchDone = new ManualResetEvent(false);
        /// <summary>
        /// One and two past the fixture's last octet: _laterUnit is started only inside some tests,
        /// and no device is ever started on _emptyAddress.
        /// </summary>
        private readonly string _laterUnit = NextAddress(1);
        private readonly string _emptyAddress = NextAddress(2);

        public NetworkSearchTests()
        {
            // No UI thread: the scan thread changes the nodes itself.
            SynchronizationContext.SetSynchronizationContext(null);
            _events = new EventAggregator();
            UnityContainer container = new UnityContainer();
            container.RegisterInstance<IStatusBarService>(new StatusBarService.StatusBarService(new ProgressBarViewModel()));
            container.RegisterInstance<IDialogService>(_dialogs);
            container.RegisterInstance<ILoggingService>(new NavigationTests.Log());
            _tree = new TreeViewViewModel(container, _events);

            // Only a WebException from GetDeviceStatus maps to "Fail"; any normal return is
            // "Success". The result goes under the PWD key, paired with the unit's IP so the tree
            // can find the node.
            _events.GetEvent<DeviceGetStatus>().Subscribe(unit =>
            {
                string result = "Success";
                try { Services.DeviceProperties.GetDeviceStatus(unit); }
                catch (WebException) { result = "Fail"; }
                _events.GetEvent<StatusUpdate>().Publish(new Dictionary<string, string> { { Constants.IP, unit.IP }, { Constants.PWD, result } });
            });
            // The tree publishes false when a search finishes; only that value releases the
            // waiting Search.
            _events.GetEvent<SetIsSearchOnMenu>().Subscribe(on => { if (!(bool)on) _searchDone.Set(); });
        }

        /// <summary>
        /// The loopback address after the fixture's second device.
        /// </summary>
        private static string NextAddress(int step)
        {
            string[] octets = DeviceFixture.Ftp45.Split('.');
            return "127.0.0." + (int.Parse(octets[3]) + step);
        }

        private void Search<TEvent>(params string[] hosts) where TEvent : CompositePresentationEvent<object>, new()
        {
            // The address boxes cannot load, so the host list is written straight into the view
            // model and the dialog is accepted with OK.
            _dialogs.Answer = view =>
            {
                SearchParameterViewModel search = (SearchParameterViewModel)view;
                search.HostsInNetwork = hosts.ToList();
                search._DialogOperation = DialogOperation.OK;
            };
            _searchDone.Reset();
            _events.GetEvent<TEvent>().Publish(null);
            // A search that never re-enables the menu fails after 30 seconds instead of hanging
            // the run.
            Assert.True(_searchDone.WaitOne(30000));
        }

        private TreeStruct Unit(string ip)
        {
            // Single throws when the address has no unit node or more than one.
            return _tree.Units.Single(n => n.IP == ip);
        }

        [Fact]
        public void AllUnitsFindsTheUnitsInTheRange()
        {
            // The device module's grid answers the tree's IPGetConfig: the units leave Loading.
            new DevicePropertyViewModel(DevicePropertyTests.Container(), _events);
            Search<SearchNetwork>(DeviceFixture.Sftp48, DeviceFixture.Ftp45, _emptyAddress);
            // Configuration answers arrive asynchronously, so this waits up to 10 seconds for
            // every unit to leave Loading.
            Assert.True(SpinWait.SpinUntil(() => _tree.Units.All(n => n.Identity == TreeNodeType.IsUnit), 10000));

            // _emptyAddress was searched too but produced no node.
            Assert.Equal(new[] { DeviceFixture.Sftp48, DeviceFixture.Ftp45 }, _tree.Units.Select(n => n.IP).OrderBy(ip => ip));
            Assert.Equal(2, _tree.Nodes.Single(n => n.Identity == TreeNodeType.IsGroup).Children.Count);
            foreach (TreeStruct unit in _tree.Units)
            {
                Assert.Equal(DeviceFixture.ReadDeviceFile(unit.IP, "home/root/data/websign/name.conf").Trim(), unit.Name);
                Assert.Equal("RW20", unit.DeviceType);
                // The status the device module was asked for.
                Assert.Equal(DeviceStatus.Green, unit.Status);
            }
            Assert.Equal("4.8.1.0", Unit(DeviceFixture.Sftp48).Version);
            Assert.Equal("4.5.0.1", Unit(DeviceFixture.Ftp45).Version);
        }

        [Fact]
        public void NewUnitsAddsOnlyAUnitStartedAfterTheSearch()
        {
            Search<SearchNetwork>(DeviceFixture.Sftp48, DeviceFixture.Ftp45, _laterUnit);
            // Changed locally so the later check shows SearchNewDevice leaves existing nodes
            // untouched.
            Unit(DeviceFixture.Sftp48).Name = "Renamed here";
            DeviceFixture.Start(_laterUnit, "RW10", "4.4.0.2", "later-pw", "ftp");
            try
            {
                Search<SearchNewDevice>(DeviceFixture.Sftp48, DeviceFixture.Ftp45, _laterUnit, _emptyAddress);
            }
            finally
            {
                // Stopped in finally so a failed search cannot leave the unit running for other
                // tests in the collection.
                DeviceFixture.Stop(_laterUnit);
            }

            Assert.Equal(3, _tree.Units.Count);
            Assert.Equal("Renamed here", Unit(DeviceFixture.Sftp48).Name);
            Assert.Equal("RW10", Unit(_laterUnit).DeviceType);
            Assert.Equal("4.4.0.2", Unit(_laterUnit).Version);
        }

        [Fact]
        public void StoppedUnitIsDownAtTheNextRefreshAndMailedOnce()
        {
            using (Process smtpd = StartSmtpd())
            {
                DeviceFixture.Start(_laterUnit, "RW20", "4.8.1.0", "later-pw", "sftp");
                try
                {
                    // Added at the root without a search; its name shows up in the mail as
                    // "address (Room X)".
                    _tree.Nodes.Add(new TreeStruct { Name = "Room X", IP = _laterUnit, Identity = TreeNodeType.IsUnit });
                    _tree.RefreshStatus();
                    Assert.Equal(DeviceStatus.Green, Unit(_laterUnit).Status);
                }
                finally
                {
                    DeviceFixture.Stop(_laterUnit);
                }

                // The first refresh after the stop turns the unit Red.
                _tree.RefreshStatus();
                Assert.Equal(DeviceStatus.Red, Unit(_laterUnit).Status);
                // A second refresh while the unit is still down; the check below expects it to
                // send no further mail.
                _tree.RefreshStatus();

                // The debugging server never exits on its own; waiting for exit lets ReadToEnd
                // return all of its output.
                smtpd.Kill();
                smtpd.WaitForExit();
                // DebuggingServer prints this marker before each message body, so each piece holds
                // at most one mail.
                string[] mails = smtpd.StandardOutput.ReadToEnd().Split(new[] { "MESSAGE FOLLOWS" }, StringSplitOptions.None);
                Assert.Equal(1, mails.Count(m => m.Contains(_laterUnit + " (Room X)")));
            }
        }

        /// <summary>
        /// Python's debugging SMTP server on the port the settings give SmtpClient; it prints each
        /// mail it gets.
        /// </summary>
        private static Process StartSmtpd()
        {
            // -u keeps output unbuffered so nothing is lost at Kill; -n skips setuid.
            ProcessStartInfo info = new ProcessStartInfo("/usr/bin/python3", "-u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:2525")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            Process smtpd = Process.Start(info);
            // Polls up to 100 times at 100 ms, about 10 seconds; a successful connect means the
            // server is listening, and the probe is closed at once.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 2525))
                        return smtpd;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            // Killed on timeout so the process does not outlive the failed test.
            smtpd.Kill();
            throw new InvalidOperationException("smtpd did not start");
        }

        public void Dispose()
        {
            _searchDone.Dispose();
        }
    }
}

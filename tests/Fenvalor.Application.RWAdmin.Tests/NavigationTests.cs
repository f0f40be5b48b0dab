using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Navigation.Model;
using Fenvalor.Application.RWAdmin.Navigation.ViewModels;
using Fenvalor.Application.RWAdmin.StatusBarService.ViewModels;
using Microsoft.Practices.Prism.Events;
using Unity;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    /// <summary>
    /// The device tree's view model, with dialogs answered by the stand-in below. The Add Unit
    /// dialog and the views cannot load under Mono (WPF types), so they are not used here.
    /// </summary>
    public class NavigationTests
    {
        /// <summary>
        /// Also used by DevicePropertyTests and SettingsDialogTests.
        /// </summary>
        internal class Dialogs : IDialogService
        {
            public List<string> Errors = new List<string>();
            /// <summary>
            /// OpenEmptyDialog passes the view straight to Answer, so a test can set its fields and
            /// run its OK command before the call returns. By default Answer does nothing.
            /// </summary>
            public Action<object> Answer = view => { };
            public void OpenErrorDialog(string error) { Errors.Add(error); }
            public void OpenErrorDialog(List<string> errors) { Errors.AddRange(errors); }
            /// <summary>
            /// Warnings and messages all return true, as if the user accepted them.
            /// </summary>
            public bool? OpenWarningDialog(string warning) { return true; }
            public bool? OpenWarningDialog(List<string> warnings) { return true; }
            public bool? OpenMessageDialog(string message) { return true; }
            public bool? OpenMessageDialog(List<string> messages) { return true; }
            public void OpenEmptyDialog(object view) { Answer(view); }
            public void OpenEmptyDialog(object view, IDialogOptions dialogOptions) { Answer(view); }
            public void CloseEmptyDialog() { }
        }

        internal class Log : ILoggingService
        {
            /// <summary>
            /// The log keeps messages in memory, so a test could read them back.
            /// </summary>
            public ObservableCollection<string> ActionLogs { get; set; } = new ObservableCollection<string>();
            public ObservableCollection<string> ErrorLogs { get; set; } = new ObservableCollection<string>();
            public void LogAction(string pMessage) { ActionLogs.Add(pMessage); }
            public List<string> GetActionLogs() { return ActionLogs.ToList(); }
            public void LogError(string pMessage) { ErrorLogs.Add(pMessage); }
            public List<string> GetErrorLogs() { return ErrorLogs.ToList(); }
        }

        private readonly Dialogs _dialogs = new Dialogs();
        private readonly EventAggregator _events = new EventAggregator();
        private readonly TreeViewViewModel _tree;

        /// <summary>
        /// Floor 1 holds Room A (10.0.0.2) and Room B (10.0.0.3); Floor 2 holds Room C (10.0.0.4).
        /// </summary>
        public NavigationTests()
        {
            UnityContainer container = new UnityContainer();
            container.RegisterInstance<IStatusBarService>(new StatusBarService.StatusBarService(new ProgressBarViewModel()));
            container.RegisterInstance<IDialogService>(_dialogs);
            container.RegisterInstance<ILoggingService>(new Log());
            // The tree gets _events, so the tests can publish status and name updates to it and
            // catch the events it publishes.
            _tree = new TreeViewViewModel(container, _events);

            TreeStruct floor1 = Node("Floor 1", null), floor2 = Node("Floor 2", null);
            floor1.Children.Add(Node("Room A", "10.0.0.2"));
            floor1.Children.Add(Node("Room B", "10.0.0.3"));
            floor2.Children.Add(Node("Room C", "10.0.0.4"));
            _tree.Nodes.Add(floor1);
            _tree.Nodes.Add(floor2);
        }

        private static TreeStruct Node(string name, string ip)
        {
            // Groups have a null IP, and that is what makes a node a group here. Every node gets
            // ShellPassWord "secret" so the save test can search the file for it.
            return new TreeStruct { Name = name, IP = ip, Identity = ip == null ? TreeNodeType.IsGroup : TreeNodeType.IsUnit, ShellPassWord = "secret" };
        }

        [Fact]
        public void SavedTreeLoadsBackWithoutPasswords()
        {
            string file = Path.GetTempFileName();
            _tree.SaveTree(file);
            // The saved file must not contain the password anywhere.
            Assert.DoesNotContain("secret", File.ReadAllText(file));

            _tree.Nodes.Clear();
            _tree.LoadTree(file);
            File.Delete(file);

            Assert.Equal(new[] { "Floor 1", "Floor 2" }, _tree.Nodes.Select(n => n.Name));
            TreeStruct roomB = _tree.Nodes[0].Children[1];
            Assert.Equal("10.0.0.3", roomB.IP);
            Assert.Equal(TreeNodeType.IsUnit, roomB.Identity);
            // After loading, the password is null rather than "secret".
            Assert.Null(roomB.ShellPassWord);
            Assert.Equal("Room C", _tree.Nodes[1].Children[0].Name);
            Assert.Empty(_dialogs.Errors);
        }

        [Fact]
        public void StatusAndRoomNameUpdatesReachTheNodeWithThatIP()
        {
            _events.GetEvent<StatusUpdate>().Publish(new Dictionary<string, string> { { Constants.IP, "10.0.0.3" }, { Constants.PWD, "Success" } });
            _events.GetEvent<RoomNameUpdate>().Publish(new Dictionary<string, string> { { Constants.IP, "10.0.0.4" }, { Constants.PWD, "Board Room" } });

            Assert.Equal(DeviceStatus.Green, _tree.Nodes[0].Children[1].Status);
            Assert.Equal(DeviceStatus.ConnectionError, _tree.Nodes[0].Children[0].Status);
            Assert.Equal("Board Room", _tree.Nodes[1].Children[0].Name);
        }

        [Fact]
        public void ContextMenuCommandPublishesItsEventWithTheSelectedUnits()
        {
            ContextMenuCommandEventsArgs published = null;
            _events.GetEvent<Reboot>().Subscribe(args => published = args);

            // A multi-selected group stands for its units.
            _tree.IMultiSelect.Execute(_tree.Nodes[0].Children[0]);
            _tree.IMultiSelect.Execute(_tree.Nodes[1]);
            _tree.IContextMenu.Execute(MenuItemSelection.Reboot_Units);

            Assert.Equal(MenuItemSelection.Reboot_Units, published.Command);
            Assert.Equal(new[] { "10.0.0.2", "10.0.0.4" }, published.GetSelectedDeviceIPs());
        }

        [Fact]
        public void RedUnitTakesTheAddressOfTheAnsweringUnitWithItsMac()
        {
            TreeStruct roomA = _tree.Nodes[0].Children[0], roomC = _tree.Nodes[1].Children[0];
            roomA.Status = DeviceStatus.Red;
            // Room A is red and shares its MAC with Room C, which holds a version.
            roomA.Macaddr = roomC.Macaddr = "02:52:57:00:00:09";
            roomC.Version = "4.8.1.0";

            // Room C does not answer yet: nothing to resolve.
            _tree.IContextMenu.Execute(MenuItemSelection.Resolve_Duplicate);
            Assert.Equal(3, _tree.Units.Count);

            roomC.Status = DeviceStatus.Green;
            // Once Room C answers green, its node leaves Floor 2. Room A keeps its node and name
            // but takes Room C's IP, status and version.
            _tree.IContextMenu.Execute(MenuItemSelection.Resolve_Duplicate);
            Assert.Empty(_tree.Nodes[1].Children);
            Assert.Same(roomA, _tree.Nodes[0].Children[0]);
            Assert.Equal("Room A", roomA.Name);
            Assert.Equal("10.0.0.4", roomA.IP);
            Assert.Equal(DeviceStatus.Green, roomA.Status);
            Assert.Equal("4.8.1.0", roomA.Version);
        }

        [Fact]
        public void AddGroupRejectsANameAlreadyUsed()
        {
            string name = "floor 1";
            // Answer types the current value of name into the details dialog and presses OK.
            _dialogs.Answer = view => { ((GetDetailsViewModel)view).DetailName = name; ((GetDetailsViewModel)view).IOK.Execute(); };

            // "floor 1" is rejected against the existing "Floor 1", so the name check ignores
            // case. The error quotes the name as typed.
            _tree.IContextMenu.Execute(MenuItemSelection.Add_Group);
            Assert.Equal(2, _tree.Nodes.Count);
            Assert.Equal(new[] { "A group named floor 1 already exists." }, _dialogs.Errors);

            name = "Floor 3";
            _tree.IContextMenu.Execute(MenuItemSelection.Add_Group);
            // The new group is appended after the two floors, at index 2.
            Assert.Equal("Floor 3", _tree.Nodes[2].Name);
            Assert.Equal(TreeNodeType.IsGroup, _tree.Nodes[2].Identity);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Navigation.Model;
using Fenvalor.Application.RWAdmin.Navigation.Properties;

namespace Fenvalor.Application.RWAdmin.Navigation.ViewModels
{
    /// <summary>
    /// The tree's context menu: list maintenance here, everything else published to the device
    /// module with the selected units.
    /// </summary>
    public partial class TreeViewViewModel
    {
        #region Context menu

        /// <summary>
        /// Runs the item whose MenuItemSelection is the command parameter. Submenu headers carry
        /// no parameter and do nothing.
        /// </summary>
        private void ContextMenuSelected(object pCommand)
        {
            try
            {
                if (!(pCommand is MenuItemSelection))
                    return;

                MenuItemSelection lCommand = (MenuItemSelection)pCommand;
                switch (lCommand)
                {
                    case MenuItemSelection.Add_Group:
                    case MenuItemSelection.Add_SubGroup:
                        AddGroup(lCommand);
                        break;
                    case MenuItemSelection.Delete:
                        DeleteNodes();
                        break;
                    case MenuItemSelection.Add_Unit:
                        DoAddUnit(null);
                        break;
                    case MenuItemSelection.Resolve_Duplicate:
                        _eventAggregator.GetEvent<ResolveDuplicateDevice>().Publish(null);
                        break;
                    case MenuItemSelection.Start_Putty:
                        StartPutty();
                        break;
                    case MenuItemSelection.Start_Browser:
                        if (PublishRMB())
                            _eventAggregator.GetEvent<StartBrowser>().Publish(null);
                        break;
                    case MenuItemSelection.View_Application_Log:
                        _eventAggregator.GetEvent<ViewApplicationLog>().Publish(string.Empty);
                        break;
                    case MenuItemSelection.Push_Configuration:
                        PushConfigurationToUnits();
                        break;
                    case MenuItemSelection.Master_Device:
                        SetMasterDevice();
                        break;
                    default:
                        PublishForUnits(lCommand);
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Publishes what the device module subscribes to for a command on the selected units.
        /// With no unit selected it says so and publishes nothing.
        /// </summary>
        private void PublishForUnits(MenuItemSelection pCommand)
        {
            List<RWUnit> lUnits = GetSelectedUnits();
            if (lUnits.Count == 0)
            {
                _dialogService.OpenErrorDialog(Resources.msgSelectUnit);
                return;
            }

            ContextMenuCommandEventsArgs lArgs = new ContextMenuCommandEventsArgs(pCommand, lUnits);
            switch (pCommand)
            {
                case MenuItemSelection.Upgrade_Firmware:
                    _eventAggregator.GetEvent<Firmware>().Publish(lArgs);
                    break;
                case MenuItemSelection.Rebuilt_Units:
                    _eventAggregator.GetEvent<Rebuild>().Publish(lArgs);
                    break;
                case MenuItemSelection.Reboot_Units:
                    _eventAggregator.GetEvent<Reboot>().Publish(lArgs);
                    break;
                case MenuItemSelection.Refresh_Status:
                    foreach (RWUnit lUnit in lUnits)
                    {
                        _eventAggregator.GetEvent<DeviceGetStatus>().Publish(lUnit);
                    }
                    break;
                case MenuItemSelection.Sync_PC_Clock:
                    _eventAggregator.GetEvent<SyncPcClock>().Publish(lArgs);
                    break;
                case MenuItemSelection.Sync_NTP_Clock:
                    _eventAggregator.GetEvent<SyncNTPClock>().Publish(lArgs);
                    break;
                case MenuItemSelection.Refresh_Property:
                    _eventAggregator.GetEvent<RefreshPropertyEvent>().Publish(lUnits[0]);
                    break;
                case MenuItemSelection.Download_All_Logs:
                case MenuItemSelection.View_Messages_Log:
                case MenuItemSelection.View_Epiphany_Error_Log:
                case MenuItemSelection.View_Jetty_Start_Log:
                case MenuItemSelection.View_Concurrent_Log:
                case MenuItemSelection.View_Upgrade_Log:
                case MenuItemSelection.View_Admin_Log:
                case MenuItemSelection.View_FrontPanel_Log:
                case MenuItemSelection.View_EndUser_Log:
                case MenuItemSelection.View_Localhost_Log:
                case MenuItemSelection.View_FirmwarePatches_Log:
                    _eventAggregator.GetEvent<DownLoadLog>().Publish(lArgs);
                    break;
                case MenuItemSelection.Update_PartialConfigurations:
                    _eventAggregator.GetEvent<UpdatePartialConfigurations>().Publish(lArgs);
                    break;
                case MenuItemSelection.Customize:
                    _eventAggregator.GetEvent<Customize>().Publish(lArgs);
                    break;
                case MenuItemSelection.GenAuth:
                case MenuItemSelection.LogViaFTP:
                case MenuItemSelection.SNMP:
                case MenuItemSelection.WPA:
                case MenuItemSelection.SYNC:
                    // The device module switches on the command to open the matching dialog.
                    _eventAggregator.GetEvent<Configure>().Publish(lArgs);
                    break;
                case MenuItemSelection.Add_Certificate:
                    _eventAggregator.GetEvent<CertificateUpload>().Publish(lArgs);
                    break;
                case MenuItemSelection.UpdateRoot_Password:
                    _eventAggregator.GetEvent<UpdateRootPassword>().Publish(lUnits);
                    break;
                case MenuItemSelection.AnalyticsStandard:
                case MenuItemSelection.AnalyticsCustom:
                case MenuItemSelection.AnalyticsFromFile:
                    _eventAggregator.GetEvent<Analytics>().Publish(lArgs);
                    break;
            }
        }

        /// <summary>
        /// Adds a group, or a subgroup to the group of the node the menu was opened on. An empty
        /// name (the dialog cancelled) or a name already used at that level adds nothing.
        /// </summary>
        private void AddGroup(MenuItemSelection pCommand)
        {
            bool lIsGroup = pCommand == MenuItemSelection.Add_Group;
            TreeStruct lParent = null;
            if (!lIsGroup)
            {
                lParent = _RMBNode ?? SelectedNode;
                while (lParent != null && lParent.Identity != TreeNodeType.IsGroup)
                {
                    lParent = FindParent(lParent);
                }
                if (lParent == null)
                    return;
            }

            GetDetailsViewModel lDetails = new GetDetailsViewModel(pCommand, _dialogService);
            _dialogService.OpenEmptyDialog(lDetails);
            string lName = lDetails.DetailName.Trim();
            TreeNodeType lIdentity = lIsGroup ? TreeNodeType.IsGroup : TreeNodeType.IsSubGroup;
            ObservableCollection<TreeStruct> lSiblings = ChildrenOf(lParent);

            if (lName.Length == 0)
            {
                _statusBarService.DisplayMessage(lIsGroup ? Resources.msgEmptyGrp : Resources.msgEmptySubGrp);
                return;
            }
            if (lSiblings.Any(n => n.Identity == lIdentity && string.Equals(n.Name, lName, StringComparison.OrdinalIgnoreCase)))
            {
                _dialogService.OpenErrorDialog(string.Format(lIsGroup ? Resources.msgGrpExist : Resources.msgSubGrpExist, lName));
                return;
            }

            TreeStruct lNode = new TreeStruct();
            lNode.Name = lName;
            lNode.Identity = lIdentity;
            lNode.Parentname = lIsGroup ? string.Empty : lParent.Name;
            lSiblings.Add(lNode);
        }

        /// <summary>
        /// Deletes the target nodes (a group with everything in it) once the user confirms.
        /// </summary>
        private void DeleteNodes()
        {
            List<TreeStruct> lNodes = GetTargetNodes();
            if (lNodes.Count == 0 || _dialogService.OpenWarningDialog(string.Format(Resources.msgDelete, string.Join(", ", lNodes.Select(n => n.Name)))) != true)
                return;

            foreach (TreeStruct lNode in lNodes)
            {
                if (ChildrenOf(FindParent(lNode)).Remove(lNode))
                {
                    string lAction = lNode.Identity == TreeNodeType.IsGroup ? Resources.Delete_Group :
                                     lNode.Identity == TreeNodeType.IsSubGroup ? Resources.Delete_SubGroup : Resources.Delete_Unit;
                    _loogingService.LogAction(string.Format(lAction, lNode.Name));
                }
                else
                {
                    // Already gone with a group deleted before it.
                    _loogingService.LogAction(string.Format(Resources.Delete_Fail, lNode.Name));
                }
            }
            SelectedNode = null;
            _RMBNode = null;
        }

        /// <summary>
        /// Resolve Duplicate (context menu) and Add Red Unit to List (menu bar): a unit that is down
        /// and has the MAC address of a unit of the tree that answers is that device at a new
        /// address. The red unit takes the other unit's IP, status, version and MAC, keeping its
        /// place, group and name; the other node is removed.
        /// </summary>
        private void DoResolveDuplicate(object pValue)
        {
            try
            {
                bool lResolved = false;
                foreach (TreeStruct lRed in Units.Where(n => n.Status == DeviceStatus.Red && !string.IsNullOrEmpty(n.Macaddr)))
                {
                    TreeStruct lFound = Units.FirstOrDefault(n => n.Status != DeviceStatus.Red && n.Status != DeviceStatus.ConnectionError
                                                                  && string.Equals(n.Macaddr, lRed.Macaddr, StringComparison.OrdinalIgnoreCase));
                    if (lFound == null)
                        continue;

                    ChildrenOf(FindParent(lFound)).Remove(lFound);
                    _loogingService.LogAction(string.Format(Resources.Delete_Unit, lFound.IP + Helper.GetName(lFound.IP, lFound.Name)));
                    _loogingService.LogAction(string.Format(Resources.DragDrop_Node, lRed.IP + Helper.GetName(lRed.IP, lRed.Name), lFound.IP));
                    lRed.IP = lFound.IP;
                    lRed.Status = lFound.Status;
                    lRed.Version = lFound.Version;
                    lRed.Macaddr = lFound.Macaddr;
                    lResolved = true;
                }
                if (!lResolved)
                {
                    _statusBarService.DisplayMessage(Resources.msgNothingToResolve);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The Add Unit dialog, from the context menu or the menu bar (whose payload is not used).
        /// </summary>
        private void DoAddUnit(object pValue)
        {
            try
            {
                AddRWViewModel lAddRW = new AddRWViewModel(_dialogService);
                _dialogService.OpenEmptyDialog(lAddRW);
                if (lAddRW._DialogOperation == DialogOperation.OK)
                {
                    AddUnitNode(lAddRW.IPViewModel.ToString(), lAddRW.DeviceName.Trim(),
                                lAddRW.IsRW20 ? Constants.RW20 : Constants.RW10,
                                (lAddRW.IsHttp ? UnitProtocol.HTTP : UnitProtocol.HTTPS).ToString(),
                                lAddRW.ShellUSer, lAddRW.ShellPwd);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Adds a unit to the group or subgroup of the node the menu was opened on (or the
        /// selected node), at the root when there is none, and hands its password to the device
        /// module. An IP already in the tree adds nothing.
        /// </summary>
        private void AddUnitNode(string pIP, string pName, string pDeviceType, string pProtocol, string pUser, string pPassword)
        {
            if (Nodes.Traverse(n => IsUnitNode(n) && n.IP == pIP).Any())
            {
                _dialogService.OpenErrorDialog(string.Format(Resources.msgIPExist, pIP));
                return;
            }

            TreeStruct lParent = _RMBNode ?? SelectedNode;
            if (lParent != null && IsUnitNode(lParent))
            {
                lParent = FindParent(lParent);
            }

            TreeStruct lUnit = new TreeStruct();
            lUnit.Name = pName;
            lUnit.IP = pIP;
            lUnit.Identity = TreeNodeType.IsUnit;
            lUnit.DeviceType = pDeviceType;
            lUnit.HTTPTag = pProtocol;
            lUnit.ShellUserName = pUser;
            lUnit.ShellPassWord = pPassword;
            lUnit.Parentname = lParent == null ? string.Empty : lParent.Name;
            ChildrenOf(lParent).Add(lUnit);

            _eventAggregator.GetEvent<AddDevicePassword>().Publish(new Dictionary<string, string>() { { Constants.IP, pIP }, { Constants.PWD, pPassword } });
            _loogingService.LogAction(string.Format(Resources.msgAddUnit, pIP + Helper.GetName(pIP, pName)));
        }

        /// <summary>
        /// Tells the device module which unit a remote session is for: the first target unit.
        /// False, after saying so, when there is none.
        /// </summary>
        private bool PublishRMB()
        {
            List<RWUnit> lUnits = GetSelectedUnits();
            if (lUnits.Count == 0)
            {
                _dialogService.OpenErrorDialog(Resources.msgSelectUnit);
                return false;
            }
            _eventAggregator.GetEvent<DeviceRMBEvent>().Publish(lUnits[0]);
            return true;
        }

        /// <summary>
        /// PuTTY runs from the path the settings name; the device module asks for the password.
        /// </summary>
        private void StartPutty()
        {
            string lPuttyPath = ConfigurationSettings.GetAppSetingValue(Constants.PUTTY_PATH);
            if (string.IsNullOrWhiteSpace(lPuttyPath))
            {
                _dialogService.OpenErrorDialog(Resources.msgSetPuttyPath);
                return;
            }
            if (!File.Exists(lPuttyPath))
            {
                _dialogService.OpenErrorDialog(string.Format(Resources.msg_PuttyNotFound, lPuttyPath));
                return;
            }
            if (PublishRMB())
            {
                _eventAggregator.GetEvent<StartPuttySession>().Publish(lPuttyPath);
            }
        }

        /// <summary>
        /// Pushes the master unit's configuration to the target units; the master comes first in
        /// the list, as the device module looks for it there.
        /// </summary>
        private void PushConfigurationToUnits()
        {
            TreeStruct lMaster = Nodes.Traverse(n => IsUnitNode(n) && n.IsMaster).FirstOrDefault();
            if (lMaster == null)
            {
                _dialogService.OpenErrorDialog(Resources.msgSelectMaster);
                return;
            }

            List<TreeStruct> lUnits = GetTargetUnits().Where(n => n != lMaster).ToList();
            if (lUnits.Count == 0)
            {
                _dialogService.OpenErrorDialog(Resources.msgSelectUnit);
                return;
            }
            lUnits.Insert(0, lMaster);
            _eventAggregator.GetEvent<PushConfiguration>().Publish(
                lUnits.Select(n => new PushConfigArgs(n.IsMaster, n.IP, n.DeviceType, n.Name, n.NumericVersion)).ToList());
        }

        /// <summary>
        /// Makes the unit the menu was opened on the master. The master flag is not saved with the
        /// tree, so its IP is kept in the settings; if they cannot take it, nothing changes.
        /// </summary>
        private void SetMasterDevice()
        {
            TreeStruct lNode = _RMBNode ?? SelectedNode;
            bool lSaved = false;
            try
            {
                lSaved = lNode != null && IsUnitNode(lNode) && ConfigurationSettings.UpdateAppSettingValue(Constants.MASTER_ITEM, lNode.IP);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            if (!lSaved)
            {
                _dialogService.OpenErrorDialog(Resources.msgMasterSetFail);
                return;
            }

            foreach (TreeStruct lMaster in Nodes.Traverse(n => n.IsMaster))
            {
                lMaster.IsMaster = false;
            }
            lNode.IsMaster = true;
        }

        #endregion
    }
}

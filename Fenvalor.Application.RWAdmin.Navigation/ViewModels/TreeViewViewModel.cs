using System.Collections.Generic;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;
using Fenvalor.Application.RWAdmin.Common;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Navigation.Model;
using Fenvalor.Application.RWAdmin.Navigation.Properties;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Unity;

namespace Fenvalor.Application.RWAdmin.Navigation.ViewModels
{
    /// <summary>
    /// The tree view view model.
    /// </summary>
    /// <createDate>03/15/2013</createDate>
    public partial class TreeViewViewModel : BaseViewModel, IDropTarget
    {
        #region Private Members

        /// <summary>
        /// Property-change name; it must match the public property name.
        /// </summary>
        private const string UNITS = "Units";

        private IUnityContainer _container;
        private IEventAggregator _eventAggregator;
        private IStatusBarService _statusBarService;
        private IDialogService _dialogService;
        private ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;

        /// <summary>
        /// The node the context menu was last opened on. The menu commands act on it unless nodes
        /// are multi-selected; a plain selection clears it.
        /// </summary>
        private TreeStruct _RMBNode;

        /// <summary>
        /// Discovery: the datagram goes to DISCOVERY_PORT of each host; a unit answers to
        /// REPLY_PORT of the sender.
        /// </summary>
        private const int DISCOVERY_PORT = 5000;
        private const int REPLY_PORT = 5001;

        /// <summary>
        /// The listener looks at the cancel flag at least this often (ms).
        /// </summary>
        private const int CANCEL_POLL = 250;

        /// <summary>
        /// The shortest status refresh period, in minutes.
        /// </summary>
        private const int MIN_REFRESH_TIME = 5;

        /// <summary>
        /// The units mailed as down, in the application folder.
        /// </summary>
        private const string MAIL_IP_LIST = "MailIPList.xml";

        /// <summary>
        /// The thread that built the tree (the UI thread in the shell); the scan thread changes
        /// nodes only through it.
        /// </summary>
        private SynchronizationContext _uiContext;

        /// <summary>
        /// One scan at a time: a search, or a status refresh.
        /// </summary>
        private readonly object _scanLock = new object();
        private volatile bool _IsSearchOn;
        private volatile bool _IsSearchCancel;
        private Timer _refreshTimer;

        /// <summary>
        /// The unit of each status request of the refresh, by IP, with its retry and in-flight
        /// fields.
        /// </summary>
        private readonly Dictionary<string, RWUnit> _statusUnits = new Dictionary<string, RWUnit>();

        /// <summary>
        /// The units mailed as down and not back since.
        /// </summary>
        private MailIpList _mailIpList;

        #endregion

        #region Public Properties

        /// <summary>
        /// The root nodes: groups, and units added outside any group. The collection is never
        /// replaced, so the view keeps its binding.
        /// </summary>
        public ObservableCollection<TreeStruct> Nodes { get; private set; }

        /// <summary>
        /// The node selected in the view (IsNodeSelected), or null.
        /// </summary>
        public TreeStruct SelectedNode { get; private set; }

        /// <summary>
        /// Every unit of the tree, for the listing tabs. Read again whenever the tree changes shape.
        /// </summary>
        public List<TreeStruct> Units
        {
            get { return Nodes.Traverse(IsUnitNode).ToList(); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Context-menu items; the parameter is the item's MenuItemSelection.
        /// </summary>
        public DelegateCommand<object> IContextMenu { get; set; }

        /// <summary>
        /// Ctrl+click on a node: adds it to the multi-selection or takes it out.
        /// </summary>
        public DelegateCommand<object> IMultiSelect { get; set; }

        /// <summary>
        /// Right click on a node: the node the context menu opens on.
        /// </summary>
        public DelegateCommand<object> IRightClick { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Services are resolved from the container here, so they must be registered before this
        /// view model is resolved.
        /// </summary>
        public TreeViewViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            try
            {
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _container = container;
                _eventAggregator = eventAggregator;
                _statusBarService = _container.Resolve<IStatusBarService>();
                _dialogService = _container.Resolve<IDialogService>();
                _uiContext = SynchronizationContext.Current;

                Nodes = new ObservableCollection<TreeStruct>();
                Nodes.CollectionChanged += Nodes_CollectionChanged;

                IContextMenu = new DelegateCommand<object>(ContextMenuSelected, CanExecute);
                IMultiSelect = new DelegateCommand<object>(MultiSelect, CanExecute);
                IRightClick = new DelegateCommand<object>(RightClick, CanExecute);

                SubscribeUpdate<StatusUpdate>((n, v) => n.Status = GetDeviceStatus(v));
                // The device's configuration has been read: a unit still loading becomes a unit.
                SubscribeUpdate<SignalComplete>((n, v) => { if (n.Identity == TreeNodeType.Loading) n.Identity = TreeNodeType.IsUnit; });
                SubscribeUpdate<RoomNameUpdate>((n, v) => n.Name = v);
                // "HTTP" or "HTTPS".
                SubscribeUpdate<ProtocolUpdate>((n, v) => n.HTTPTag = v);
                SubscribeUpdate<FWVersionUpdate>((n, v) => n.Version = v);
                SubscribeUpdate<FWPatchUpdate>((n, v) => n.Patch = v);
                SubscribeUpdate<MacAddressUpdate>((n, v) => n.Macaddr = v);
                SubscribeUpdate<SerialNumberUpdate>((n, v) => n.SN = v);
                SubscribeUpdate<ConnectorUpdate>((n, v) => n.Connector = v);
                // The flags come as "true" or "false"; each setter picks the node's icon.
                SubscribeUpdate<PWSecureUpdate>((n, v) => n.PW_Secure = Convert.ToBoolean(v));
                SubscribeUpdate<RWInitializationUpdate>((n, v) => n.RW_Initialized = Convert.ToBoolean(v));
                SubscribeUpdate<RWCustomizationUpdate>((n, v) => n.RW_Customized = Convert.ToBoolean(v));
                _eventAggregator.GetEvent<ChangeTreeView>().Subscribe(DoChangeTreeView, ThreadOption.UIThread);
                _eventAggregator.GetEvent<SaveTreeView>().Subscribe(DoSaveTreeView);
                _eventAggregator.GetEvent<LoadTreeView>().Subscribe(DoLoadTreeView);
                _eventAggregator.GetEvent<AddUnit>().Subscribe(DoAddUnit);
                _eventAggregator.GetEvent<ResolveDuplicateDevice>().Subscribe(DoResolveDuplicate);
                _eventAggregator.GetEvent<SearchNetwork>().Subscribe(DoSearchNetwork);
                _eventAggregator.GetEvent<SearchNewDevice>().Subscribe(DoSearchNewDevice);
                _eventAggregator.GetEvent<SearchCancel>().Subscribe(DoSearchCancel);
                // The refresh waits for the answer on the thread that asked.
                _eventAggregator.GetEvent<StatusUpdate>().Subscribe(DoStatusAnswer, ThreadOption.PublisherThread, true, null);

                _mailIpList = Helper.DeserializeObject<MailIpList>(GetMailIpListFileName()) ?? new MailIpList();
                _refreshTimer = new Timer(RefreshTimer_Tick, null, GetRefreshPeriod(), Timeout.Infinite);

                // Registered by the device module, so it is resolved last: without that module
                // the tree still answers the events above.
                _loogingService = _container.Resolve<ILoggingService>();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region Selection

        /// <summary>
        /// Hooks nodes added anywhere in the tree, so a selection made in the view reaches this
        /// view model; the units listing is read again.
        /// </summary>
        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (e.NewItems != null)
                {
                    // Hooking a node twice is harmless: each handler is taken off first.
                    foreach (TreeStruct lNode in e.NewItems.Cast<TreeStruct>().Traverse(n => true))
                    {
                        lNode.PropertyChanged -= Node_PropertyChanged;
                        lNode.PropertyChanged += Node_PropertyChanged;
                        lNode.Children.CollectionChanged -= Nodes_CollectionChanged;
                        lNode.Children.CollectionChanged += Nodes_CollectionChanged;
                    }
                }
                RaisePropertyChanged(UNITS);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// A node selected in the view becomes the selected node and ends the multi-selection;
        /// a unit is announced to the device module.
        /// </summary>
        private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                TreeStruct lNode = (TreeStruct)sender;
                if (e.PropertyName == "IsNodeSelected" && lNode.IsNodeSelected)
                {
                    SelectedNode = lNode;
                    _RMBNode = null;
                    foreach (TreeStruct lSelected in Nodes.Traverse(n => n.IsMultiSelected))
                    {
                        lSelected.IsMultiSelected = false;
                    }
                    if (IsUnitNode(lNode))
                    {
                        _eventAggregator.GetEvent<DeviceSelectionEvent>().Publish(GetRWUnit(lNode));
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void MultiSelect(object pNode)
        {
            try
            {
                TreeStruct lNode = pNode as TreeStruct;
                if (lNode != null)
                {
                    lNode.IsMultiSelected = !lNode.IsMultiSelected;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The right-clicked node is what the context menu acts on; a unit is announced to the
        /// device module, which keeps it apart from the unit shown in the web page.
        /// </summary>
        private void RightClick(object pNode)
        {
            try
            {
                _RMBNode = pNode as TreeStruct;
                if (_RMBNode != null && IsUnitNode(_RMBNode))
                {
                    _eventAggregator.GetEvent<DeviceRMBEvent>().Publish(GetRWUnit(_RMBNode));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The nodes a context-menu command acts on: the multi-selected nodes, else the node the
        /// menu was opened on, else the selected node.
        /// </summary>
        private List<TreeStruct> GetTargetNodes()
        {
            List<TreeStruct> lNodes = Nodes.Traverse(n => n.IsMultiSelected).ToList();
            TreeStruct lNode = _RMBNode ?? SelectedNode;
            if (lNodes.Count == 0 && lNode != null)
            {
                lNodes.Add(lNode);
            }
            return lNodes;
        }

        /// <summary>
        /// The units among the target nodes and below them (a group stands for all its units),
        /// each IP once, in tree order.
        /// </summary>
        private List<TreeStruct> GetTargetUnits()
        {
            return DistinctByIP(GetTargetNodes().Traverse(IsUnitNode));
        }

        /// <summary>
        /// The target units as the device module takes them.
        /// </summary>
        private List<RWUnit> GetSelectedUnits()
        {
            return GetTargetUnits().Select(GetRWUnit).ToList();
        }

        /// <summary>
        /// A unit is a device node, also while its details are still loading.
        /// </summary>
        private static bool IsUnitNode(TreeStruct pNode)
        {
            return pNode.Identity == TreeNodeType.IsUnit || pNode.Identity == TreeNodeType.Loading;
        }

        /// <summary>
        /// The device as the device module takes it, built from the node.
        /// </summary>
        private static RWUnit GetRWUnit(TreeStruct pNode)
        {
            RWUnit lUnit = new RWUnit();
            lUnit.IP = pNode.IP;
            lUnit.Name = pNode.Name;
            lUnit.HostName = pNode.Hostname ?? string.Empty;
            lUnit.Status = pNode.Status;
            lUnit.Type = pNode.DeviceType.GetDeviceType();
            lUnit.Protocol = pNode.HTTPTag.GetDeviceProtocol();
            return lUnit;
        }

        /// <summary>
        /// The group or subgroup holding the node, or null for a root node.
        /// </summary>
        private TreeStruct FindParent(TreeStruct pNode)
        {
            return Nodes.Traverse(n => n.Children.Contains(pNode)).FirstOrDefault();
        }

        /// <summary>
        /// The children of a node, or the root nodes for null.
        /// </summary>
        private ObservableCollection<TreeStruct> ChildrenOf(TreeStruct pParent)
        {
            return pParent == null ? Nodes : pParent.Children;
        }

        #endregion

        #region Device module updates

        /// <summary>
        /// Subscribes to one of the device module's updates. The device module publishes them from
        /// its workers, so the nodes change on the UI thread; the handler is a closure that
        /// nothing else holds, so the subscription keeps it alive.
        /// </summary>
        private void SubscribeUpdate<TEvent>(Action<TreeStruct, string> pUpdate) where TEvent : CompositePresentationEvent<Dictionary<string, string>>, new()
        {
            _eventAggregator.GetEvent<TEvent>().Subscribe(pValues => UpdateNodes(pValues, pUpdate), ThreadOption.UIThread, true, null);
        }

        /// <summary>
        /// Writes the value of an update ({Constants.IP, Constants.PWD = value}) into the unit
        /// nodes with that IP. A payload without both keys changes nothing.
        /// </summary>
        private void UpdateNodes(Dictionary<string, string> pValues, Action<TreeStruct, string> pUpdate)
        {
            try
            {
                string lIP;
                string lValue;
                if (pValues != null && pValues.TryGetValue(Constants.IP, out lIP) && pValues.TryGetValue(Constants.PWD, out lValue))
                {
                    foreach (TreeStruct lNode in Nodes.Traverse(n => IsUnitNode(n) && n.IP == lIP))
                    {
                        pUpdate(lNode, lValue);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The device module reports "Success" (the device answered), "Error" (it answered with a
        /// caution error code) or "Fail" (it did not answer); a DeviceStatus name is taken as it is.
        /// </summary>
        private static DeviceStatus GetDeviceStatus(string pValue)
        {
            DeviceStatus lStatus;
            if (System.Enum.TryParse(pValue, true, out lStatus) && System.Enum.IsDefined(typeof(DeviceStatus), lStatus))
                return lStatus;
            if (pValue == "Success")
                return DeviceStatus.Green;
            if (pValue == "Error")
                return DeviceStatus.Orange;
            return DeviceStatus.ConnectionError;
        }

        /// <summary>
        /// Published by the device module after a firmware upgrade: the units listing is read
        /// again.
        /// </summary>
        private void DoChangeTreeView(string pValue)
        {
            try
            {
                RaisePropertyChanged(UNITS);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region Save and load

        /// <summary>
        /// The tree file the settings name; a relative name is taken from the application folder.
        /// </summary>
        private static string GetTreeFileName()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationSettings.GetAppSetingValue(Constants.FILENAME));
        }

        private void DoSaveTreeView(object pValue)
        {
            try
            {
                SaveTree(GetTreeFileName());
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void DoLoadTreeView(object pValue)
        {
            try
            {
                LoadTree(GetTreeFileName());
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Writes the tree as XML. The credentials, selection and master flag of TreeStruct are not
        /// serialized, so no password reaches the file.
        /// </summary>
        public void SaveTree(string pFileName)
        {
            try
            {
                Helper.SerializeObjectToXML(Nodes, pFileName);
                _statusBarService.DisplayMessage(string.Format(Resources.msgSaveView, pFileName));
            }
            catch (Exception ex)
            {
                HandleException(ex);
                _dialogService.OpenErrorDialog(Resources.msgException + ex.Message);
            }
        }

        /// <summary>
        /// Replaces the tree with the one in the file; a missing or unreadable file leaves the
        /// tree as it is. The master unit is the one the settings name.
        /// </summary>
        public void LoadTree(string pFileName)
        {
            try
            {
                ObservableCollection<TreeStruct> lNodes = Helper.DeserializeObject<ObservableCollection<TreeStruct>>(pFileName);
                if (lNodes == null)
                {
                    _dialogService.OpenErrorDialog(string.Format(Resources.msgLoadCurrupt, pFileName));
                    return;
                }

                SelectedNode = null;
                _RMBNode = null;
                Nodes.Clear();
                foreach (TreeStruct lNode in lNodes)
                {
                    Nodes.Add(lNode);
                }

                string lMasterIP = ConfigurationSettings.GetAppSetingValue(Constants.MASTER_ITEM);
                foreach (TreeStruct lMaster in Nodes.Traverse(n => IsUnitNode(n) && !string.IsNullOrEmpty(lMasterIP) && n.IP == lMasterIP))
                {
                    lMaster.IsMaster = true;
                }
                _statusBarService.DisplayMessage(string.Format(Resources.msgLoadView, pFileName));
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region Drag and drop

        /// <summary>
        /// Only a unit may be dropped, and only on a group or subgroup that does not hold it yet.
        /// </summary>
        private static bool CanDrop(TreeStruct pNode, TreeStruct pTarget)
        {
            return pNode != null && pTarget != null && IsUnitNode(pNode) && !IsUnitNode(pTarget) && !pTarget.Children.Contains(pNode);
        }

        public void DragOver(IDropInfo dropInfo)
        {
            try
            {
                dropInfo.Effects = CanDrop(dropInfo.Data as TreeStruct, dropInfo.TargetItem as TreeStruct) ? DragDropEffects.Move : DragDropEffects.None;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            MoveNode(dropInfo.Data as TreeStruct, dropInfo.TargetItem as TreeStruct);
        }

        /// <summary>
        /// Moves a unit into another group or subgroup.
        /// </summary>
        private void MoveNode(TreeStruct pNode, TreeStruct pTarget)
        {
            try
            {
                if (!CanDrop(pNode, pTarget))
                {
                    _dialogService.OpenErrorDialog(Resources.DragDrop_Fail);
                    return;
                }
                ChildrenOf(FindParent(pNode)).Remove(pNode);
                pNode.Parentname = pTarget.Name;
                pTarget.Children.Add(pNode);
                _loogingService.LogAction(string.Format(Resources.DragDrop_Node, pNode.Name, pTarget.Name));
            }
            catch (Exception ex)
            {
                HandleException(ex);
                _dialogService.OpenErrorDialog(Resources.DragDrop_Fail);
            }
        }

        #endregion

        #region BaseViewModel Members

        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// The commands are always enabled, so there is nothing to raise.
        /// </summary>
        protected override void RaiseCommands()
        {
        }

        /// <summary>
        /// Nothing is typed into the tree, so there is nothing to validate.
        /// </summary>
        public override void Validate()
        {
        }

        private bool CanExecute(object pValue)
        {
            return true;
        }

        private void HandleException(Exception ex)
        {
            RWExceptionHandler.HandleException(ex);
            _logger.Log(Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
        }

        #endregion

        #region Scan thread

        /// <summary>
        /// Runs an action on the thread that built the tree: the nodes are bound to the view, so
        /// they change only there. Without a synchronization context it runs at once.
        /// </summary>
        private void OnUIThread(Action pAction)
        {
            if (_uiContext == null || _uiContext == SynchronizationContext.Current)
                pAction();
            else
                _uiContext.Send(o => pAction(), null);
        }

        /// <summary>
        /// Each IP once, in tree order.
        /// </summary>
        private static List<TreeStruct> DistinctByIP(IEnumerable<TreeStruct> pUnits)
        {
            return pUnits.GroupBy(n => n.IP).Select(g => g.First()).ToList();
        }

        private void DoSearchNetwork(object pValue)
        {
            Search(false);
        }

        private void DoSearchNewDevice(object pValue)
        {
            Search(true);
        }

        /// <summary>
        /// Stops the listening of a running search early; the units found so far are kept.
        /// </summary>
        private void DoSearchCancel(object pValue)
        {
            try
            {
                if (_IsSearchOn)
                {
                    _IsSearchCancel = true;
                    _eventAggregator.GetEvent<SetIsSearchCancel>().Publish(true);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Asks for the range to search (All Units or New Units only); on OK the scan thread
        /// searches it while the menu and the property page know a search is on.
        /// </summary>
        private void Search(bool pNewOnly)
        {
            try
            {
                if (_IsSearchOn)
                    return;

                SearchParameterViewModel lSearch = new SearchParameterViewModel(_container, _eventAggregator, _dialogService);
                _dialogService.OpenEmptyDialog(lSearch);
                if (lSearch._DialogOperation != DialogOperation.OK || lSearch.HostsInNetwork == null)
                    return;

                _IsSearchOn = true;
                _IsSearchCancel = false;
                _eventAggregator.GetEvent<SetIsSearchOnMenu>().Publish(true);
                _eventAggregator.GetEvent<SetIsSearchOnPropertiesPage>().Publish(true);

                List<string> lHosts = lSearch.HostsInNetwork;
                Thread lScan = new Thread(() => ScanNetwork(lHosts, pNewOnly));
                lScan.IsBackground = true;
                lScan.Start();
            }
            catch (Exception ex)
            {
                _IsSearchOn = false;
                HandleException(ex);
            }
        }

        /// <summary>
        /// The scan thread of a search: the replies become nodes, the device module is asked for
        /// the details of each unit found, then the search is over.
        /// </summary>
        private void ScanNetwork(List<string> pHosts, bool pNewOnly)
        {
            try
            {
                lock (_scanLock)
                {
                    _statusBarService.ProcessingOn(pNewOnly ? Resources.msg_FindNew : Resources.lblSearchHeader);
                    List<ListnerResponseData> lReplies = Discover(pHosts);
                    List<RWUnit> lUnits = null;
                    OnUIThread(() => lUnits = AddFoundUnits(lReplies, pNewOnly));
                    _statusBarService.ProcessingOff();
                    RequestDetails(lUnits);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                _statusBarService.ProcessingOff();
                OnUIThread(() => _dialogService.OpenErrorDialog(Resources.msgException + ex.Message));
            }
            finally
            {
                OnUIThread(EndSearch);
            }
        }

        private void EndSearch()
        {
            try
            {
                _IsSearchOn = false;
                _eventAggregator.GetEvent<SetIsSearchOnMenu>().Publish(false);
                _eventAggregator.GetEvent<SetIsSearchOnPropertiesPage>().Publish(false);
                // The menu offers a search again once the cancel is over.
                if (_IsSearchCancel)
                {
                    _IsSearchCancel = false;
                    _eventAggregator.GetEvent<SetIsSearchCancel>().Publish(false);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Sends the BroadCast_Message datagram to the discovery port of each host, then gathers
        /// the replies that come to the reply port for SearchTime ms, or until the search is
        /// cancelled. Both sockets bind to the address the settings give. The last reply of each
        /// IP counts; a reply that is not the device's XML is logged and skipped.
        /// </summary>
        private List<ListnerResponseData> Discover(List<string> pHosts)
        {
            Dictionary<string, ListnerResponseData> lReplies = new Dictionary<string, ListnerResponseData>();
            IPAddress lBindAddress;
            if (!IPAddress.TryParse(ConfigurationSettings.GetAppSetingValue(Constants.SEARCH_BIND_ADDRESS), out lBindAddress))
                lBindAddress = IPAddress.Any;
            int lSearchTime = Convert.ToInt32(ConfigurationSettings.GetAppSetingValue(Constants.SEARCH_TIME));

            using (Socket lListener = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            using (Socket lSender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                // The listener is ready before the first datagram leaves.
                lListener.Bind(new IPEndPoint(lBindAddress, REPLY_PORT));
                lSender.Bind(new IPEndPoint(lBindAddress, 0));
                // The range may hold its network's broadcast address.
                lSender.EnableBroadcast = true;
                byte[] lMessage = Encoding.UTF8.GetBytes(Resources.BroadCast_Message);
                foreach (string lHost in pHosts)
                {
                    if (_IsSearchCancel)
                        break;
                    lSender.SendTo(lMessage, new IPEndPoint(IPAddress.Parse(lHost), DISCOVERY_PORT));
                }

                byte[] lBuffer = new byte[ushort.MaxValue];
                Stopwatch lWatch = Stopwatch.StartNew();
                while (!_IsSearchCancel && lWatch.ElapsedMilliseconds < lSearchTime)
                {
                    lListener.ReceiveTimeout = (int)Math.Max(1, Math.Min(CANCEL_POLL, lSearchTime - lWatch.ElapsedMilliseconds));
                    int lLength;
                    try
                    {
                        lLength = lListener.Receive(lBuffer);
                    }
                    catch (SocketException)
                    {
                        // Nothing came within the timeout.
                        continue;
                    }

                    try
                    {
                        ListnerResponseData lData = Helper.DeserializeXml<ListnerResponseData>(Encoding.UTF8.GetString(lBuffer, 0, lLength));
                        if (!string.IsNullOrEmpty(lData.IP))
                            lReplies[lData.IP] = lData;
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                    }
                }
            }
            return lReplies.Values.ToList();
        }

        /// <summary>
        /// Turns the replies into unit nodes. A unit already in the tree is updated where it is
        /// (All Units) or left as it is (New Units); a new unit goes into the search group, which
        /// is added at the root when missing. Returns the units to ask for their details.
        /// </summary>
        private List<RWUnit> AddFoundUnits(List<ListnerResponseData> pReplies, bool pNewOnly)
        {
            List<RWUnit> lUnits = new List<RWUnit>();
            foreach (ListnerResponseData lData in pReplies)
            {
                List<TreeStruct> lNodes = Nodes.Traverse(n => IsUnitNode(n) && n.IP == lData.IP).ToList();
                if (lNodes.Count > 0 && pNewOnly)
                    continue;

                foreach (TreeStruct lNode in lNodes)
                {
                    lNode.Populate(lData, lNode.Parentname);
                }
                if (lNodes.Count == 0)
                {
                    TreeStruct lGroup = GetSearchGroup();
                    TreeStruct lNode = new TreeStruct();
                    lNode.Populate(lData, lGroup.Name);
                    lGroup.Children.Add(lNode);
                    lNodes.Add(lNode);
                    _loogingService.LogAction(string.Format(Resources.msgAddUnit, lNode.IP + Helper.GetName(lNode.IP, lNode.Name)));
                }
                lUnits.Add(GetRWUnit(lNodes[0]));
            }
            return lUnits;
        }

        /// <summary>
        /// The root group that takes the units a search finds.
        /// </summary>
        private TreeStruct GetSearchGroup()
        {
            TreeStruct lGroup = Nodes.FirstOrDefault(n => n.Identity == TreeNodeType.IsGroup && string.Equals(n.Name, Resources.Device_Response_Data, StringComparison.OrdinalIgnoreCase));
            if (lGroup == null)
            {
                lGroup = new TreeStruct();
                lGroup.Name = Resources.Device_Response_Data;
                lGroup.Identity = TreeNodeType.IsGroup;
                lGroup.Parentname = string.Empty;
                Nodes.Add(lGroup);
            }
            return lGroup;
        }

        /// <summary>
        /// Asks the device module for the properties, configuration and status of each unit.
        /// </summary>
        private void RequestDetails(List<RWUnit> pUnits)
        {
            if (pUnits.Count == 0)
                return;

            _statusBarService.ProcessingOn(Resources.lblStatusAndConfigStarted);
            foreach (RWUnit lUnit in pUnits)
            {
                _eventAggregator.GetEvent<DeviceGetConfig>().Publish(lUnit);
                // The full loader's worker ends with SignalComplete: the unit leaves Loading.
                _eventAggregator.GetEvent<IPGetConfig>().Publish(lUnit.IP + ":" + lUnit.Protocol);
                _eventAggregator.GetEvent<DeviceGetStatus>().Publish(lUnit);
            }
            _statusBarService.ProcessingOff(Resources.lblStatusAndConfigComplete);
        }

        /// <summary>
        /// The refresh period the settings give (RefreshTime minutes, at least MIN_REFRESH_TIME),
        /// in ms.
        /// </summary>
        private static int GetRefreshPeriod()
        {
            int lMinutes;
            int.TryParse(ConfigurationSettings.GetAppSetingValue(Constants.REFRESH_TIME), out lMinutes);
            return Math.Max(lMinutes, MIN_REFRESH_TIME) * 60000;
        }

        /// <summary>
        /// The periodic refresh; the next one is timed when this one is over, so a RefreshTime
        /// changed in Options counts from then.
        /// </summary>
        private void RefreshTimer_Tick(object pState)
        {
            try
            {
                RefreshStatus();
            }
            finally
            {
                _refreshTimer.Change(GetRefreshPeriod(), Timeout.Infinite);
            }
        }

        /// <summary>
        /// Asks every unit of the tree for its status. Skipped while a search runs.
        /// </summary>
        public void RefreshStatus()
        {
            if (!Monitor.TryEnter(_scanLock))
                return;
            try
            {
                _loogingService.LogAction(Resources.msgPeriodicallyStart);
                _statusBarService.ProcessingOn(Resources.RefreshStatus);
                List<TreeStruct> lNodes = null;
                OnUIThread(() => lNodes = DistinctByIP(Units));
                foreach (TreeStruct lNode in lNodes)
                {
                    RefreshUnitStatus(GetRWUnit(lNode));
                }
                _statusBarService.ProcessingOff(Resources.msgRefreshDone);
                _loogingService.LogAction(Resources.msgPeriodicallyEnd);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                _statusBarService.ProcessingOff();
            }
            finally
            {
                Monitor.Exit(_scanLock);
            }
        }

        /// <summary>
        /// Asks the device module for the unit's status up to Status_Retries times, each time
        /// waiting up to SearchTime ms for its answer (DoStatusAnswer). A unit that answers none
        /// is down.
        /// </summary>
        private void RefreshUnitStatus(RWUnit pUnit)
        {
            int lWait = Convert.ToInt32(ConfigurationSettings.GetAppSetingValue(Constants.SEARCH_TIME));
            lock (_statusUnits)
            {
                _statusUnits[pUnit.IP] = pUnit;
                pUnit.IsAlive = false;
            }
            while (!pUnit.IsAlive && pUnit.Status_Retries > 0)
            {
                lock (_statusUnits)
                {
                    pUnit.Status_Retries--;
                    pUnit.bStatus_Request_Active = true;
                }
                _eventAggregator.GetEvent<DeviceGetStatus>().Publish(pUnit);
                SpinWait.SpinUntil(() => { lock (_statusUnits) return !pUnit.bStatus_Request_Active; }, lWait);
            }
            lock (_statusUnits)
            {
                pUnit.bStatus_Request_Active = false;
                _statusUnits.Remove(pUnit.IP);
            }
            if (!pUnit.IsAlive)
            {
                UnitDown(pUnit);
            }
        }

        /// <summary>
        /// The device module's answer ({Constants.IP, Constants.PWD = "Success", "Error" or
        /// "Fail"}) ends the refresh's request for that unit. A unit that answers is back: it is
        /// mailed again when it next goes down.
        /// </summary>
        private void DoStatusAnswer(Dictionary<string, string> pValues)
        {
            try
            {
                string lIP;
                string lValue;
                if (pValues == null || !pValues.TryGetValue(Constants.IP, out lIP) || !pValues.TryGetValue(Constants.PWD, out lValue))
                    return;

                bool lAnswered = GetDeviceStatus(lValue) != DeviceStatus.ConnectionError;
                RWUnit lUnit;
                lock (_statusUnits)
                {
                    if (_statusUnits.TryGetValue(lIP, out lUnit) && lUnit.bStatus_Request_Active)
                    {
                        lUnit.IsAlive = lAnswered;
                        lUnit.bStatus_Request_Active = false;
                    }
                }
                if (lAnswered)
                {
                    lock (_mailIpList)
                    {
                        if (_mailIpList.lstIpList.RemoveAll(m => m.IP == lIP) > 0)
                            Helper.SerializeObjectToXML(_mailIpList, GetMailIpListFileName());
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The file that keeps the units mailed as down across runs.
        /// </summary>
        private static string GetMailIpListFileName()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MAIL_IP_LIST);
        }

        /// <summary>
        /// A unit that stopped answering shows as down, and one mail tells the configured address,
        /// unless the unit was mailed before and has not come back since. A mail that fails is
        /// tried again at the next refresh.
        /// </summary>
        private void UnitDown(RWUnit pUnit)
        {
            OnUIThread(() =>
            {
                foreach (TreeStruct lNode in Nodes.Traverse(n => IsUnitNode(n) && n.IP == pUnit.IP))
                {
                    lNode.Status = DeviceStatus.Red;
                }
            });
            string lUnitName = pUnit.IP + Helper.GetName(pUnit.IP, pUnit.Name);
            _loogingService.LogError(Resources.msgUnitDown + ": " + lUnitName);

            lock (_mailIpList)
            {
                if (_mailIpList.lstIpList.Any(m => m.IP == pUnit.IP))
                    return;
            }
            if (string.IsNullOrWhiteSpace(ConfigurationSettings.GetAppSetingValue(Constants.MAIL_ADDRESS)))
                return;

            if (Helper.SendMail(Resources.msgSubject, Resources.msgBody + Environment.NewLine + lUnitName + Environment.NewLine + DateTime.Now))
            {
                lock (_mailIpList)
                {
                    _mailIpList.lstIpList.Add(new MailIps() { IP = pUnit.IP, TimeStamp = DateTime.Now.ToString("s") });
                    Helper.SerializeObjectToXML(_mailIpList, GetMailIpListFileName());
                }
            }
            else
            {
                _statusBarService.DisplayMessage(Resources.msgMailSendFailure);
                _loogingService.LogError(Resources.msgMailSendFailure + " " + lUnitName);
            }
        }

        /// <summary>
        /// Get an enumerator to iterate through the whole tree
        /// </summary>
        /// <param name="tree">An ItemsControl that at least has its virtual rendering disabled recursively</param>
        /// <returns>An enumerator of all the TreeViewItems of the tree</returns>
        public static IEnumerable<TreeViewItem> GetExpandedTreeViewItems(ItemsControl tree)
        {
            for (int index = 0; index < tree.Items.Count; ++index)
            {
                // ContainerFromIndex returns null for an item whose container has not been
                // generated, such as a virtualized one. A container that is not a TreeViewItem
                // makes this cast throw.
                TreeViewItem currentTree = (TreeViewItem)tree.ItemContainerGenerator.ContainerFromIndex(index);

                // Items without a container are skipped along with their whole subtree.
                if (currentTree != null)
                {
                    // Each parent is yielded before its children, so the order is depth-first
                    // pre-order.
                    yield return currentTree;

                    // Only expanded nodes are descended into, because collapsed children may have
                    // no containers.
                    if (currentTree.IsExpanded == true)
                    {
                        foreach (TreeViewItem subTree in GetExpandedTreeViewItems(currentTree))
                        {
                            yield return subTree;
                        }
                    }
                }
            }
        }

        #endregion Scan thread
    }
}

/*
 * Backs a dialog where the user enters an IPv4 address and subnet mask, pre-filled from the local
 * machine, and turns an accepted pair into the list of addresses it covers. The constructor seeds
 * two IPAddressViewModel octet editors from DNS and the adapter table, then rewrites the IP editor
 * with the network address. PropertyChanged handlers on both editors keep IsIPValid and
 * IsSubIPValid current; Validate turns a false flag into an error message, and CanExecute reports
 * the base IsValid for IOK. Save and Cancel close the dialog through the dialog service and leave
 * IPAddress, Subnet, HostsInNetwork, HostsCount and _DialogOperation for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Common;
using System.Windows;
using Fenvalor.Application.RWAdmin.Common.Enum;
using System.Net;
using System.Net.NetworkInformation;

namespace Fenvalor.Application.RWAdmin.Navigation.ViewModels
{
    public class SearchParameterViewModel : BaseViewModel, IDisposable
    {

        #region Private Variables
        /// <summary>
        /// Property names passed to SetPropertyValue and RaisePropertyChanged; the two view-model
        /// names are also the ErrorMessages keys in Validate, so each must match its property name
        /// for change notifications to reach bindings.
        /// </summary>
        private const string IP_VIEWMODEL = "IPViewModel";
        private const string SUBNET_VIEWMODEL = "SubnetViewModel";
        private const string IP_ADDRESS = "IPAddress";
        private const string SUB_NET = "Subnet";
        private const string ISIP_VALID = "IsIPValid";
        private const string ISSUBIP_VALID = "IsSubIPValid";
        
        private IStatusBarService _statusBarService;        
        private IDialogService _dialogService;
        private IUnityContainer _container;
        private IEventAggregator _eventAggregator;
        private EnterpriseLibLoggerAdapter _logger;
        /// <summary>
        /// Octet editors for the address and the mask; the constructor subscribes to their
        /// PropertyChanged events to recompute the validity flags.
        /// </summary>
        private IPAddressViewModel _IPViewModel;
        private IPAddressViewModel _SubnetViewModel;
        private DelegateCommand m_IOK = null;
        private DelegateCommand m_ICancel = null;

        /// <summary>
        /// Set only by Save, as dotted text or as empty when every octet is blank or zero, and
        /// cleared by Cancel; the caller reads them after the dialog closes.
        /// </summary>
        private String _IPAddress = String.Empty;
        private String _Subnet = String.Empty;
        /// <summary>
        /// Start true, and the editor handlers are attached only after the constructor pre-fills
        /// the octets, so no validation error is flagged before the user edits.
        /// </summary>
        private bool _IsIPValid = true;
        private bool _IsSubIPValid = true;
        /// <summary>
        /// Prefix length that Save gets from IPHelper.ConvertNetmaskToPrefixLength and uses both
        /// for the CIDR text and for HostsCount.
        /// </summary>
        private int prefixLength = 0;

       

        #endregion

        #region Public Properties

        public IPAddressViewModel IPViewModel
        {
            get
            {
                return _IPViewModel;
            }
            set
            {
                this.SetPropertyValue<IPAddressViewModel>(ref _IPViewModel, value, IP_VIEWMODEL);
            }
        }

        public IPAddressViewModel SubnetViewModel
        {
            get
            {
                return _SubnetViewModel;
            }
            set
            {
                this.SetPropertyValue<IPAddressViewModel>(ref _SubnetViewModel, value, SUBNET_VIEWMODEL);
            }
        }

        public String IPAddress
        {
            set
            {
                this.SetPropertyValue<String>(ref _IPAddress, value, IP_ADDRESS);
            }
            get
            {
                return _IPAddress;
            }

        }

        public String Subnet
        {
            set
            {
                this.SetPropertyValue<String>(ref _Subnet, value, SUB_NET);
            }
            get
            {
                return _Subnet;
            }

        }

        public bool IsIPValid
        {
            set
            {
                this.SetPropertyValue<bool>(ref _IsIPValid, value, ISIP_VALID);
                // Also raises a change for IPViewModel so controls bound to that editor re-read
                // their validation state when the flag flips.
                RaisePropertyChanged(IP_VIEWMODEL);
            }
            get
            {
                return _IsIPValid;
            }
        }

        public bool IsSubIPValid
        {
            set
            {
                this.SetPropertyValue<bool>(ref _IsSubIPValid, value, ISSUBIP_VALID);
                RaisePropertyChanged(SUBNET_VIEWMODEL);
            }
            get
            {
                return _IsSubIPValid;
            }
        }

        public DelegateCommand IOK
        {
            get { return m_IOK; }
            set { m_IOK = value; }
        }
        public DelegateCommand ICancel
        {
            get { return m_ICancel; }
            set { m_ICancel = value; }
        }


        #endregion        
        public SearchParameterViewModel(IUnityContainer container, IEventAggregator eventAggregator,
            IDialogService dialogService, string SuggestedIPAddr = null)
        {
            try
            {
                _container = container;
                _statusBarService = _container.Resolve<IStatusBarService>();
                _dialogService = dialogService;
                _eventAggregator = eventAggregator;
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                // IOK is enabled through CanExecute, which RaiseCommands re-queries; ICancel's
                // check always returns true.
                IOK = new DelegateCommand(Save, CanExecute);
                ICancel = new DelegateCommand(Cancel, CanExecuteCancel);
                IPViewModel = new IPAddressViewModel();
                SubnetViewModel = new IPAddressViewModel();                        
                
               
                
                // Order matters: the local machine's address is loaded first so its adapter mask
                // can be looked up, then an optional suggested address overwrites the IP octets
                // while the mask found for the local address is kept.
                GetIPAddress();
                GetSubnetMask(System.Net.IPAddress.Parse(IPViewModel.ToString()));                                
                if (SuggestedIPAddr != null)
                {
                    GetIPAddress(SuggestedIPAddr);
                }
                GetNetworkAddress(System.Net.IPAddress.Parse(IPViewModel.ToString()),
                    System.Net.IPAddress.Parse(SubnetViewModel.ToString()));
                                
               

                // Subscribed after pre-filling, so the octet writes above do not run the validity
                // handlers.
                IPViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(IPViewModel_PropertyChanged);
                SubnetViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SubnetViewModel_PropertyChanged);

                
            }
            catch (Exception ex)
            {
                // If either Parse call throws, control lands here and the remaining steps,
                // including the handler subscriptions, are skipped.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
                
            }
        }

        /// <summary>
        /// Results of a successful Save for the caller: every address enumerated from the CIDR
        /// range, and the usable host count derived from the prefix length.
        /// </summary>
        public List<string> HostsInNetwork = null;
        public int HostsCount = 0;

        /// <summary>
        /// Stays None until Save succeeds (OK) or Cancel runs (Cancel), which lets the caller tell
        /// an accepted dialog from any other close.
        /// </summary>
        public RWAdmin.Common.Enum.DialogOperation _DialogOperation = Common.Enum.DialogOperation.None;

        /// <summary>
        /// OK button event implementation. Binded with command property in UI.
        /// Checks first whether IP and Mask are not empty, if not displays an error message else stores the IP and Mask in local variable so that these can 
        /// be used by caller.
        /// </summary>
        private void Save()
        {
            try
            {
                if ((Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet1) ? "0" : IPViewModel.Octet1) +
                Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet2) ? "0" : IPViewModel.Octet2) + Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet3) ? "0" : IPViewModel.Octet3) +
                Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet4) ? "0" : IPViewModel.Octet4)) > 0)
                {     IPAddress = IPViewModel.ToString();    }else { IPAddress= string.Empty; }

                if ((Convert.ToInt32(string.IsNullOrEmpty(SubnetViewModel.Octet1) ? "0" : SubnetViewModel.Octet1) +
                Convert.ToInt32(string.IsNullOrEmpty(SubnetViewModel.Octet2) ? "0" : SubnetViewModel.Octet2) + Convert.ToInt32(string.IsNullOrEmpty(SubnetViewModel.Octet3) ? "0" : SubnetViewModel.Octet3) +
                Convert.ToInt32(string.IsNullOrEmpty(SubnetViewModel.Octet4) ? "0" : SubnetViewModel.Octet4)) > 0)
                {     Subnet = SubnetViewModel.ToString();    }                else {    Subnet = string.Empty;  }
                 
                // Only the case where both fields are empty is rejected here; a single empty field
                // is passed on to the IPHelper checks.
                if (IPAddress == string.Empty && Subnet == string.Empty)
                {
                    _dialogService.OpenErrorDialog(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgEnterParam.ToString());
                    return;
                }

                if (IPHelper.isIPSyntaxValid(IPAddress))
                {
                    if (IPHelper.isIPNetmaskValid(Subnet))
                    {
                        prefixLength = IPHelper.ConvertNetmaskToPrefixLength(Subnet);
                        string CIDRNotation = IPAddress;
                        if (CIDRNotation != string.Empty)
                        {
                            CIDRNotation=(CIDRNotation +"/"+ prefixLength.ToString());
                        }
                        
                            // Counts usable hosts from the prefix: 32 gives 1, 31 gives 2, and
                            // otherwise network and broadcast are left out, so 24 gives 2^8 − 2 =
                            // 254.
                            HostsCount = 0;
                            if (prefixLength == 32)
                            {
                                HostsCount = 1;
                            }
                            else if (prefixLength == 31)
                            {
                                HostsCount = 2;
                            }
                            else
                            {
                                HostsCount = (Int32)Math.Pow(2, (32 - prefixLength)) - 2;
                            }
                        
                        // The loops below read IPHelper.beginIP and endIP only after
                        // TryParseCIDRNotation returns true.
                        if (IPHelper.TryParseCIDRNotation(CIDRNotation))
                        {
                            int totalHosts = 1;
                            for (int i = 0; i < 4; i++)
                                totalHosts *= (IPHelper.endIP[i] - IPHelper.beginIP[i] + 1);
                        
                            HostsInNetwork = new List<string>(totalHosts);
                            // Walks every octet combination between the begin and end values,
                            // lowest first, and stores each as dotted text; the byte casts rely on
                            // each octet staying within 0–255.
                            for (int oct1 = IPHelper.beginIP[0]; oct1 <= IPHelper.endIP[0]; oct1++)
                            {
                                for (int oct2 = IPHelper.beginIP[1]; oct2 <= IPHelper.endIP[1]; oct2++)
                                {
                                    for (int oct3 = IPHelper.beginIP[2]; oct3 <= IPHelper.endIP[2]; oct3++)
                                    {
                                        for (int oct4 = IPHelper.beginIP[3]; oct4 <= IPHelper.endIP[3]; oct4++)
                                        {
                                            IPAddress ipAddress = new IPAddress(new Byte[] {  
                                    (Byte)oct1,
                                    (Byte)oct2,
                                    (Byte)oct3,
                                    (Byte)oct4
                                });
                                            HostsInNetwork.Add(ipAddress.ToString());
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                           // The address and mask each passed their own check, but IPHelper could
                           // not turn the pair into a range, so the dialog stays open.
                           _dialogService.OpenErrorDialog("Please enter valid combination of Network and Subnet.");
                        return;

                        }
                    }
                    else
                    {                                              
                       _dialogService.OpenErrorDialog("Please enter valid subnet");
                        return;
                    }
                }
                else
                {
                   
                       _dialogService.OpenErrorDialog("Please enter valid IPAddress");
                        return;

                }
                // Reached only when every check passed and the host list was built; any early
                // return leaves _DialogOperation unchanged.
                _DialogOperation = DialogOperation.OK; 
                _dialogService.CloseEmptyDialog();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);

            }
        }

        /// <summary>
        /// Cancel button event implementation. Binded with command property in UI.
        /// It clears the values for IP and Mask and closes the dialog.
        /// </summary>
        private void Cancel()
        {
            try
            {
                // Clears the entered values so the caller sees no parameters; HostsInNetwork and
                // HostsCount are left as they were.
                IPAddress = String.Empty;
                Subnet = String.Empty;
                _DialogOperation = DialogOperation.Cancel;
                _dialogService.CloseEmptyDialog();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);

            }

        }

        /// <summary>
        /// Checks whether the OK button is enabled or disabled.
        /// Returns true when the model is valid.
        /// </summary>
        /// <returns></returns>
        private bool CanExecute()
        {
            try
            {
                // Reports the base view-model's validity, which Validate feeds through
                // ErrorMessages.
                return this.IsValid;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// Checks whether the Cancel button is enabled or disabled.
        /// Returns true 
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteCancel()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }

        }

        /// <summary>
        /// Looks up the network adapter that holds the given IPv4 address and fills the subnet octets with its mask.
        /// </summary>
        /// <param name="address">Local IPv4 address</param>
        public void GetSubnetMask(IPAddress address)
        {
            try
            {

                string mask;
                // Scans every adapter's IPv4 unicast addresses for one equal to the given address
                // and copies that entry's mask into the subnet octets.
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (UnicastIPAddressInformation unicastIPAddressInformation in adapter.GetIPProperties().UnicastAddresses)
                    {
                        if (unicastIPAddressInformation.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            if (address.Equals(unicastIPAddressInformation.Address))
                            {
                                mask = unicastIPAddressInformation.IPv4Mask.ToString();
                                // Splits only dotted text; otherwise the subnet octets keep their
                                // previous values.
                                if (mask.IndexOf('.') > 0)
                                {
                                    string[] ipArray = mask.Split('.');
                                    SubnetViewModel.Octet1 = Convert.ToString(ipArray[0]);
                                    SubnetViewModel.Octet2 = Convert.ToString(ipArray[1]);
                                    SubnetViewModel.Octet3 = Convert.ToString(ipArray[2]);
                                    SubnetViewModel.Octet4 = Convert.ToString(ipArray[3]);
                                }
                                // Stops at the first matching address; when no adapter holds the
                                // address, the subnet octets are left unchanged.
                                return;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);

            }
        }



        /// <summary>
        /// Passes null so the overload below resolves the local machine's address.
        /// </summary>
        public void GetIPAddress()
        {
            string paramValue = null;
            GetIPAddress(paramValue);
        }

       
        /// <summary>
        /// Fills the IP octets from the given address. When no address is given, the host entry of the user's machine is fetched
        /// and the last IPv4 address in its list is used.
        /// </summary>
        /// <param name="lIp">IP address in string format, or null for the current machine's address</param>
        public void GetIPAddress(string lIp)
        {
            try
            {               
                if (lIp == null)
                {
                    // Resolves the local host name through DNS and keeps the last IPv4 entry of
                    // the returned list; with no IPv4 entry, Last throws and the catch below
                    // handles it.
                    string strHostName = System.Net.Dns.GetHostName();
                    System.Net.IPHostEntry iphostentry = System.Net.Dns.GetHostEntry(strHostName);

                    System.Net.IPAddress[] lAddArray = iphostentry.AddressList;
                    var ipv4Addresses = from a in lAddArray where a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork select a;
                    lIp = ipv4Addresses.Last().ToString();
                } if (lIp.Trim().Length > 0)
                {
                    
                    // An address with fewer than four dotted parts throws on the first missing
                    // index after the earlier octets are written, so the editor can be left partly
                    // updated.
                    string[] ipArray = lIp.ToString().Split('.');
                    IPViewModel.Octet1 = Convert.ToString(ipArray[0]);
                    IPViewModel.Octet2 = Convert.ToString(ipArray[1]);
                    IPViewModel.Octet3 = Convert.ToString(ipArray[2]);
                    IPViewModel.Octet4 = Convert.ToString(ipArray[3]);
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        public void GetNetworkAddress(IPAddress address, IPAddress subnetMask)
        {
            try
            {
                // Computes the network address by ANDing each address byte with the matching mask
                // byte and writes it back into the IP octets.
                byte[] ipAdressBytes = address.GetAddressBytes();
                byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

                // An IPv4 address paired with an IPv6 mask, or the reverse, has different byte
                // counts; the exception is caught below and the octets stay untouched.
                if (ipAdressBytes.Length != subnetMaskBytes.Length)
                    throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

                byte[] broadcastAddress = new byte[ipAdressBytes.Length];
                for (int i = 0; i < broadcastAddress.Length; i++)
                {   
                    broadcastAddress[i] = (byte)(ipAdressBytes[i] & (subnetMaskBytes[i]));
                }
                string broadcast=new IPAddress(broadcastAddress).ToString();
                
                // Only dotted text is split, so the octets are written only for an IPv4 result.
                if (broadcast.IndexOf('.') > 0)
                {
                    string[] ipArray = broadcast.Split('.');
                    IPViewModel.Octet1 = Convert.ToString(ipArray[0]);
                    IPViewModel.Octet2 = Convert.ToString(ipArray[1]);
                    IPViewModel.Octet3 = Convert.ToString(ipArray[2]);
                    IPViewModel.Octet4 = Convert.ToString(ipArray[3]);
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);

            }
        }

        void IPViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (sender is IPAddressViewModel)
                {
                    // Any change on the IP editor rechecks whether its octets sum to zero; a zero
                    // sum marks it invalid, and the IsIPValid setter raises the matching
                    // notifications.
                    if ((Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet1) ? "0" : IPViewModel.Octet1) +
                       Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet2) ? "0" : IPViewModel.Octet2) + Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet3) ? "0" : IPViewModel.Octet3) +
                       Convert.ToInt32(string.IsNullOrEmpty(IPViewModel.Octet4) ? "0" : IPViewModel.Octet4)) <= 0)
                    {
                        IsIPValid = false;                        
                    }
                    else
                    {
                        IsIPValid = true;
                        
                    }
                    
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }

        }

        void SubnetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (sender is IPAddressViewModel)
                {
                    if ((Convert.ToInt32(string.IsNullOrEmpty(SubnetViewModel.Octet1) ? "0" : SubnetViewModel.Octet1) +
                    Convert.ToInt32(string.IsNullOrEmpty(SubnetViewModel.Octet2) ? "0" : SubnetViewModel.Octet2) + Convert.ToInt32(string.IsNullOrEmpty(SubnetViewModel.Octet3) ? "0" : SubnetViewModel.Octet3) +
                    Convert.ToInt32(string.IsNullOrEmpty(SubnetViewModel.Octet4) ? "0" : SubnetViewModel.Octet4)) <= 0)
                    {
                        IsSubIPValid = false;

                    }
                    else
                    {
                        IsSubIPValid = true;
                    }
                   
                }

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        protected override void RegisterPropertyMap()
        {

        }

        /// <summary>
        /// Raises the property changed event in the command so that they can be called again.
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                // Makes the UI call CanExecute again so IOK's enabled state follows the current
                // validity.
                this.IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        public void Dispose()
        {            
            
             
        }
       

        public override void Validate()
        {
            try
            {
                // Each false flag adds the shared validation message under the name of the editor
                // it belongs to.
                if (!IsIPValid)
                {
                    ErrorMessages.Add(IP_VIEWMODEL, Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgIpValidation.ToString());
                }
                if (!IsSubIPValid)
                {
                    ErrorMessages.Add(SUBNET_VIEWMODEL, Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgIpValidation.ToString());
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Fenvalor.Application.RWAdmin.Navigation.Properties.Resources.msgException.ToString() + ex.ToString(), Category.Exception, Priority.High);
            }
        }

    }
}

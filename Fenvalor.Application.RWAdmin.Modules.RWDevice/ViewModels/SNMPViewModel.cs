/*
 * Edits a device's SNMP settings in a dialog: community, contact, location, optional SNMPv3
 * security fields, and manager addresses, namely one typed into strsnmpManager plus four fixed
 * slots in snmpIPList. LoadIPList spreads a comma-separated address string over the manager field
 * and the slots. AddIP and RemoveIP move addresses between them, keep filled slots packed from
 * index 0 and keep the bIPList0–3 flags in step. Save joins everything back into strsnmpIPList in
 * the same comma-separated form before closing. Validate checks fields only while SNMP is enabled
 * and also drives bEnableAdd, whose setter refuses true when no slot is free.
 */
using System;
using System.Linq;
using System.Resources;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using System.ComponentModel;
using Fenvalor.Application.RWAdmin.Common.Enum;
using System.Collections.ObjectModel;
using System.Windows;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public class SNMPViewModel : BaseViewModel , IDisposable
    {
        #region Public Commands
        public DelegateCommand IOK
        {
            get;
            set;
        }
        public DelegateCommand ICancel
        {
            get;
            set;
        }
        public DelegateCommand IAddIP
        {
            get;
            set;
        }
        /// <summary>
        /// IRemoveIP0 to IRemoveIP3 each remove one fixed slot, so there is one command per slot
        /// index.
        /// </summary>
        public DelegateCommand IRemoveIP0
        {
            get;
            set;
        }
        public DelegateCommand IRemoveIP1
        {
            get;
            set;
        }
        public DelegateCommand IRemoveIP2
        {
            get;
            set;
        }
        public DelegateCommand IRemoveIP3
        {
            get;
            set;
        }
        #endregion

        #region Public Property
        public bool bEnableAdd
        {
            get
            {
                return _bEnableAdd;
            }
            set
            {
                if (value)
                {
                    value = false;
                    for (int i = 0; i < snmpIPList.Count; i++ )
                    {
                        if(String.IsNullOrEmpty(snmpIPList[i]))
                        {
                            value = true;
                            break;
                        }
                    }
                }
                SetPropertyValue(ref _bEnableAdd, value, BENABLEADD);
            }
        }
        public bool bEnableRemove
        {
            get
            {
                return _bEnableRemove;
            }
            set
            {
                SetPropertyValue(ref _bEnableRemove, value, BENABLEREMOVE);
            }
        }
        public bool bissnmpenabled
        {
            get
            {
                return _bissnmpenabled;
            }
            set
            {
                SetPropertyValue(ref _bissnmpenabled, value, BISSNMPENABLED);
            }
        }
        public bool bsnmpV3SecurityLevel
        {
            get
            {
                return _bsnmpV3SecurityLevel;
            }
            set
            {
                SetPropertyValue(ref _bsnmpV3SecurityLevel, value, BSNMPV3SECURITYLEVEL);
            }
        }
        public string strsnmpcommunity
        {
            get
            {
                return _strsnmpcommunity;
            }
            set
            {
                SetPropertyValue(ref _strsnmpcommunity, value, STRSNMPCOMMUNITY);
            }
        }
        public string strsnmpManager
        {
            get
            {
                return _strsnmpManager;
            }
            set
            {
                SetPropertyValue(ref _strsnmpManager, value, STRSNMPMANAGER);
            }
        }
        public string strsnmpLocation
        {
            get
            {
                return _strsnmpLocation;
            }
            set
            {
                SetPropertyValue(ref _strsnmpLocation, value, STRSNMPLOCATION);
            }
        }
        public string strsnmpContact
        {
            get
            {
                return _strsnmpContact;
            }
            set
            {
                SetPropertyValue(ref _strsnmpContact, value, STRSNMPCONTACT);
            }
        }
        public string strsnmpIPList
        {
            get
            {
                return _strsnmpIPList;
            }
            set
            {
                SetPropertyValue(ref _strsnmpIPList, value, STRSNMPIPLIST);
            }
        }

        /// <summary>
        /// Slot replacements notify through the ObservableCollection itself, and this setter
        /// assigns the field without SetPropertyValue. Code here only replaces elements and never
        /// adds or removes any, so the count of four assumed by Set_bIPList and RemoveIP holds.
        /// </summary>
        public ObservableCollection<string> snmpIPList
        {
            get
            {
                return _snmpIPList;
            }
            set
            {
                _snmpIPList = value;
            }
        }
        /// <summary>
        /// bIPList0 to bIPList3 mirror whether the matching slot holds an address; in this class
        /// they are set only through Set_bIPList.
        /// </summary>
        public bool bIPList0
        {
            get
            {
                return _bIPList0;
            }
            set
            {
                SetPropertyValue(ref _bIPList0, value, "bIPList0");
            }
        }
        public bool bIPList1
        {
            get
            {
                return _bIPList1;
            }
            set
            {
                SetPropertyValue(ref _bIPList1, value, "bIPList1");
            }
        }
        public bool bIPList2
        {
            get
            {
                return _bIPList2;
            }
            set
            {
                SetPropertyValue(ref _bIPList2, value, "bIPList2");
            }
        }
        public bool bIPList3
        {
            get
            {
                return _bIPList3;
            }
            set
            {
                SetPropertyValue(ref _bIPList3, value, "bIPList3");
            }
        }
        public string strsnmpV3SecName
        {
            get
            {
                return _strsnmpV3SecName;
            }
            set
            {
                SetPropertyValue(ref _strsnmpV3SecName, value, STRSNMPV3SECNAME);
            }
        }
        public string strsnmpV3AuthKey
        {
            get
            {
                return _strsnmpV3AuthKey;
            }
            set
            {
                SetPropertyValue(ref _strsnmpV3AuthKey, value, STRSNMPV3AUTHKEY);
            }
        }
        public string strsnmpV3AuthProtocol
        {
            get
            {
                return _strsnmpV3AuthProtocol;
            }
            set
            {
                SetPropertyValue(ref _strsnmpV3AuthProtocol, value, STRSNMPV3AUTHPROTOCOL);
            }
        }
        public string strsnmpV3PrivacyProtocol
        {
            get
            {
                return _strsnmpV3PrivacyProtocol;
            }
            set
            {
                SetPropertyValue(ref _strsnmpV3PrivacyProtocol, value, STRSNMPV3PRIVACYPROTOCOL);
            }
        }
        public string strsnmpV3PrivacyKey
        {
            get
            {
                return _strsnmpV3PrivacyKey;
            }
            set
            {
                SetPropertyValue(ref _strsnmpV3PrivacyKey, value, STRSNMPV3PRIVACYKEY);
            }
        }
        #endregion Public Property

        #region Consturtor
        /// <summary>
        /// Resolves services from the container, wires all seven commands and then sets defaults
        /// through the property setters. Any failure goes to RWExceptionHandler and is logged
        /// without rethrowing.
        /// </summary>
        public SNMPViewModel(IUnityContainer container, IDialogService dialogService)
        {
            try
            {
                _container = container;
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _dialogService = dialogService;

                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();

                ICancel = new DelegateCommand(CloseDialog, CanExecuteCancel);
                IOK = new DelegateCommand(Save, CanExecute);
                IAddIP = new DelegateCommand(AddIP, CanExecuteAlways);
                IRemoveIP0 = new DelegateCommand(RemoveIP0, CanExecuteAlways);
                IRemoveIP1 = new DelegateCommand(RemoveIP1, CanExecuteAlways);
                IRemoveIP2 = new DelegateCommand(RemoveIP2, CanExecuteAlways);
                IRemoveIP3 = new DelegateCommand(RemoveIP3, CanExecuteAlways);

                bissnmpenabled = false;
                // Overrides the true initializer of _bsnmpV3SecurityLevel, so the v3 checks in
                // Validate stay off until this is set again.
                bsnmpV3SecurityLevel = false;
                strsnmpcommunity = "private";
                strsnmpManager = "";
                strsnmpLocation = "";
                strsnmpContact = "";
                strsnmpIPList = "";
                strsnmpV3SecName = "";
                strsnmpV3AuthKey = "";
                strsnmpV3AuthProtocol = "MD5";
                strsnmpV3PrivacyProtocol = "DES";
                strsnmpV3PrivacyKey = "";
                // Starts as Cancel, so unless Save completes, the result reads as Cancel.
                _DialogOperation = DialogOperation.Cancel;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion Constructor

        #region Public Methods
        public void LoadIPList(string IPList)
        {
            try
            {
                string result = ""; int indx = 0;
                while (true)
                {
                    int comma = IPList.IndexOf(",");
                    if (comma < 0)
                    {
                        result = IPList; IPList = "";
                    }
                    else
                    {
                        result = IPList.Substring(0, comma);
                        IPList = IPList.Substring(comma + 1);
                    }
                    // The loop ends at the first invalid entry, or at the empty string left after
                    // the last entry because IsValidIP rejects it. It also ends at a valid entry
                    // once four slots are used, so anything after that point is dropped.
                    if (IsValidIP(result) && indx < 4)
                    {
                        if(String.IsNullOrEmpty(strsnmpManager))
                        {
                            strsnmpManager = result;
                        }
                        else
                        {
                            if(!result.Equals(strsnmpManager))
                            {
                                snmpIPList[indx] = result;
                                Set_bIPList(indx, true);
                                indx++;
                            }
                        }

                    }
                    else
                    {
                        break;
                    }
                }

            }
            catch
            {
            }
        }
        #endregion Public Methods



        #region Private Methods
        private void Save()
        {
            try
            {
                if (!String.IsNullOrEmpty(strsnmpManager) && IsValidIP(strsnmpManager))
                {
                    strsnmpIPList = strsnmpManager;
                }
                else
                {
                    strsnmpIPList = "";
                }
                for (int i = 0; i < snmpIPList.Count(); i++ )
                {
                    if(!string.IsNullOrEmpty(snmpIPList[i]) && IsValidIP(snmpIPList[i]) && !snmpIPList[i].Equals(strsnmpManager))
                    {
                        // A separator is added only once the string already has content, so an
                        // empty or invalid manager leaves no leading comma.
                        if(!String.IsNullOrEmpty(strsnmpIPList))
                        {
                            strsnmpIPList += ",";
                        }
                        strsnmpIPList += snmpIPList[i];
                    }
                }
                // The result is recorded only after the string is built and the close call has
                // returned; an exception before this leaves _DialogOperation unchanged.
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.OK;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }

        }
        /// <summary>
        /// Moves the typed manager address into the first empty slot and clears the field. It does
        /// nothing when the address already sits in a slot or when no slot is empty. An empty
        /// manager equals an empty slot, so an empty field returns early whenever a slot is free
        /// and blanks are never added. Exceptions are swallowed.
        /// </summary>
        private void AddIP()
        {
            try
            {
                for (int i = 0; i < snmpIPList.Count; i++ )
                {
                    if(snmpIPList[i].Equals(strsnmpManager))
                    {
                        return;
                    }
                }
                for (int i = 0; i < snmpIPList.Count; i++ )
                {
                    if(String.IsNullOrEmpty(snmpIPList[i]))
                    {
                        snmpIPList[i] = strsnmpManager;
                        strsnmpManager = "";
                        Set_bIPList(i, true);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private void RemoveIP0()
        {
            RemoveIP(0);
        }
        private void RemoveIP1()
        {
            RemoveIP(1);
        }
        private void RemoveIP2()
        {
            RemoveIP(2);
        }
        private void RemoveIP3()
        {
            RemoveIP(3);
        }
        /// <summary>
        /// Shifts every slot after index down by one and blanks the last, keeping filled slots
        /// packed from 0. Example: {"A","B","C",""} with index 0 becomes {"B","C","",""}; slot 2
        /// turns empty inside the loop and its flag is cleared there, and slot 3 is cleared
        /// afterwards. Flags of slots that stay filled are left as they were.
        /// </summary>
        private void RemoveIP(int index)
        {
            try
            {
                for (int i = index; i < snmpIPList.Count - 1; i++ )
                {
                    snmpIPList[i] = snmpIPList[i + 1];
                    if(String.IsNullOrEmpty(snmpIPList[i]))
                    {
                        Set_bIPList(i, false);
                    }
                }
                snmpIPList[snmpIPList.Count - 1] = "";
                Set_bIPList(snmpIPList.Count - 1, false);

            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Indexes outside 0 to 3 match no case and are ignored.
        /// </summary>
        private void Set_bIPList(int index, bool value)
        {
            switch (index)
            {
                case 0:
                    bIPList0 = value;
                    break;
                case 1:
                    bIPList1 = value;
                    break;
                case 2:
                    bIPList2 = value;
                    break;
                case 3:
                    bIPList3 = value;
                    break;
            }
        }
        #endregion Private Methods

        #region Commands
        /// <summary>
        /// Closes without rebuilding strsnmpIPList or resetting edited fields; only
        /// _DialogOperation records that the dialog was cancelled.
        /// </summary>
        private void CloseDialog()
        {
            try
            {
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.Cancel;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }
        }
        /// <summary>
        /// OK follows the base class IsValid; a failure while reading it disables OK.
        /// </summary>
        bool CanExecute()
        {
            try
            {
                return IsValid;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }
        bool CanExecuteCancel()
        {
            try
            {

                return true;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }
        /// <summary>
        /// Backs the add and remove commands, so they never disable themselves through CanExecute;
        /// bEnableAdd and the bIPList flags are separate properties.
        /// </summary>
        bool CanExecuteAlways()
        {
            try
            {
                return true;
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }
        #endregion Commands

        #region Validation
        public bool IsValidIP(string IP)
        {
            int group = 0;
            int count = 0;
            for (int i = 0; i < IP.Length; i++)
            {
                char c = IP[i];
                bool isLast = (i == IP.Length - 1);
                if (!(('0' <= c && c <= '9') || c == '.'))
                {
                    return false;
                }
                count++;
                if (group < 3)
                {
                    if (count > 4 || (c == '.' && count == 1))
                    {
                        return false;
                    }
                    if (c == '.')
                    {
                        group++;
                        count = 0;
                    }
                }
                else
                {
                    // The last group allows up to three characters and must not contain a dot.
                    if (count > 3 || c == '.')
                    {
                        return false;
                    }
                    if (isLast)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds no errors and leaves bEnableAdd alone while SNMP is disabled.
        /// </summary>
        public override void Validate()
        {
            try
            {
                if (bissnmpenabled)
                {
                    if (String.IsNullOrEmpty(strsnmpcommunity))
                    {
                        ErrorMessages.Add(STRSNMPCOMMUNITY, "Should not be blank");
                    }
                    // Counts filled slots from index 0 and stops at the first empty one, relying
                    // on the packing kept by AddIP and RemoveIP; e.g. {"A","B","",""} gives 2.
                    int numValidIPList = 0, i;
                    for (i = 0; i < snmpIPList.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(snmpIPList[i]))
                        {
                            numValidIPList++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // With no typed manager, an error is raised only if the list is empty too,
                    // since one listed address is enough; Add is turned off because there is
                    // nothing to add.
                    if (String.IsNullOrEmpty(strsnmpManager))
                    {
                        if (numValidIPList == 0)
                        {
                            ErrorMessages.Add(STRSNMPMANAGER, "Must specify at least one valid Manager IP");
                        }
                        bEnableAdd = false;
                    }
                    else
                    {
                        if (!IsValidIP(strsnmpManager))
                        {
                            ErrorMessages.Add(STRSNMPMANAGER, "Invalid IP address");
                            bEnableAdd = false;
                        }
                        else
                        {
                            // A typed address already in the list is reported and turns Add off
                            // through validIP. Otherwise Add is requested on, and the bEnableAdd
                            // setter still stores false when every slot is full.
                            bool validIP = true;
                            for (i = 0; i < numValidIPList; i++)
                            {
                                if (snmpIPList[i].Equals(strsnmpManager))
                                {
                                    validIP = false;
                                    ErrorMessages.Add(STRSNMPMANAGER, "Cannot be a duplicate of IP already in list");
                                }
                                else if (!IsValidIP(snmpIPList[i]))
                                {
                                    ErrorMessages.Add(STRSNMPMANAGER, "Invalid IP address in list");
                                    bEnableAdd = false;
                                }
                            }
                            bEnableAdd = validIP;
                        }
                    }
                    // With the security level flag on, the security name must be non-empty and
                    // both keys need at least 8 characters. A blank key gets the blank message
                    // instead of the length message.
                    if (bsnmpV3SecurityLevel)
                    {
                        if (String.IsNullOrEmpty(strsnmpV3AuthKey))
                        {
                            ErrorMessages.Add(STRSNMPV3AUTHKEY, "Value cannot be blank");
                        }
                        else if (strsnmpV3AuthKey.Length < 8)
                        {
                            ErrorMessages.Add(STRSNMPV3AUTHKEY, "Must be at least 8 characters");
                        }
                        if (String.IsNullOrEmpty(strsnmpV3SecName))
                        {
                            ErrorMessages.Add(STRSNMPV3SECNAME, "Value cannot be blank");
                        }
                        if (String.IsNullOrEmpty(strsnmpV3PrivacyKey))
                        {
                            ErrorMessages.Add(STRSNMPV3PRIVACYKEY, "Value cannot be blank");
                        }
                        else if(strsnmpV3PrivacyKey.Length < 8)
                        {
                            ErrorMessages.Add(STRSNMPV3PRIVACYKEY, "Must be at least 8 characters");
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }
        }

        protected override void RegisterPropertyMap()
        {
           
        }


        /// <summary>
        /// Only IOK is re-queried; the other commands always return true.
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception exc)
            {
                RWExceptionHandler.HandleException(exc);
                _logger.Log("Exception occurred :" + exc.ToString(), Category.Exception, Priority.High);
            }

        }

        public void Dispose()
        {
        }
        #endregion Validation

        #region Private Members
        /// <summary>
        /// Each constant is the exact property name passed to SetPropertyValue for that property,
        /// and Validate uses the same names as error keys.
        /// </summary>
        const string BENABLEADD = "bEnableAdd";
        const string BENABLEREMOVE = "bEnableRemove";
        const string BISSNMPENABLED = "bissnmpenabled";
        const string BSNMPV3SECURITYLEVEL = "bsnmpV3SecurityLevel";
        const string STRSNMPCOMMUNITY = "strsnmpcommunity";
        const string STRSNMPMANAGER = "strsnmpManager";
        const string STRSNMPLOCATION = "strsnmpLocation";
        const string STRSNMPCONTACT = "strsnmpContact";
        const string STRSNMPIPLIST = "strsnmpIPList";
        const string STRSNMPV3SECNAME = "strsnmpV3SecName";
        const string STRSNMPV3AUTHKEY = "strsnmpV3AuthKey";
        const string STRSNMPV3AUTHPROTOCOL = "strsnmpV3AuthProtocol";
        const string STRSNMPV3PRIVACYPROTOCOL = "strsnmpV3PrivacyProtocol";
        const string STRSNMPV3PRIVACYKEY = "strsnmpV3PrivacyKey";
        private bool _bEnableAdd = false;
        private bool _bEnableRemove = false;
        private bool _bissnmpenabled = false;
        private bool _bsnmpV3SecurityLevel = true;
        private string _strsnmpcommunity = "";
        private string _strsnmpManager = "";
        private string _strsnmpLocation = "";
        private string _strsnmpContact = "";
        private string _strsnmpIPList = "";
        /// <summary>
        /// Exactly four slots, matching IRemoveIP0–3 and bIPList0–3; an empty string marks a free
        /// slot.
        /// </summary>
        private ObservableCollection<string> _snmpIPList = new ObservableCollection<string> { "", "", "", "" };
        private bool _bIPList0 = false;
        private bool _bIPList1 = false;
        private bool _bIPList2 = false;
        private bool _bIPList3 = false;
        private string _strsnmpV3SecName = "";
        private string _strsnmpV3AuthKey = "";
        private string _strsnmpV3AuthProtocol = "";
        private string _strsnmpV3PrivacyProtocol = "";
        private string _strsnmpV3PrivacyKey = "";

        private IDialogService _dialogService;
        IUnityContainer _container;
        private ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;
        private static IEventAggregator _eventAggregator;
        private IDevicePassWordService _DevicePassWordService;
        #endregion Private Members

        #region Public Property
        /// <summary>
        /// The constructor sets this to Cancel; Save sets OK and CloseDialog sets Cancel.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;
        #endregion Public Property

    }
}

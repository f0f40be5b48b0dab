/*
 * Models one node of a device navigation tree and the XML replies that fill it. Populate copies a
 * ListnerResponseData reply into the node's properties in a fixed order, and each setter stores
 * its value through SetPropertyValue under its property-name constant. Version, Patch and
 * NumericVersion are coupled: setting either string recomputes the number from whichever of the
 * two dotted versions is higher. Icon is set as a side effect of the Identity, DeviceType,
 * PW_Secure, RW_Customized and RW_Initialized setters, so the setter called last decides it.
 * MailIps and MailIpList map a separate XML list of IP entries with timestamps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows;
using System.Xml;
using System.Linq;
using System.Text;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Navigation.Model
{
    /// <summary>
    /// An XmlSerializer writes the public read/write properties that lack XmlIgnore, including
    /// Children, which nests child nodes recursively.
    /// </summary>
    public class TreeStruct : BaseDataModel
    {
        /// <summary>
        /// Property-name constants passed to SetPropertyValue; each must match the spelling of the
        /// property it belongs to, and Validate uses _propertyName as its error key.
        /// </summary>
        [NonSerialized]
        private const string _propertyName                        = "Name";
        [NonSerialized]
        private const string _propertyNumericVersion            = "NumericVersion"; 
        [NonSerialized]
        private const string _propertyVersion                    = "Version"; 
        [NonSerialized]
        private const string _propertyPW_Secure                    = "PW_Secure"; 
        [NonSerialized]
        private const string _propertyPatch                        = "Patch"; 
        [NonSerialized]
        private const string _propertyMacaddr                    = "Macaddr"; 
        [NonSerialized]
        private const string _propertyConnector                    = "Connector"; 
        [NonSerialized]
        private const string _propertySN                        = "SN"; 
        [NonSerialized]
        private const string IDENTITY                            = "Identity"; 
        [NonSerialized]
        private const string STATUS                                = "Status"; 
        [NonSerialized]
        private const string ISNODE_SELECTED                    = "IsNodeSelected"; 
        [NonSerialized]
        private const string ISNODE_MULTISELECTED                = "IsMultiSelected"; 
        [NonSerialized]
        private const string IS_MASTER                            = "IsMaster"; 
        [NonSerialized]
        private const string LASTUPDATE                            = "LastUpdate";
        [NonSerialized]
        private const string ICON                                = "Icon"; 
        [NonSerialized]
        private const string _RW_CUSTOMIZED                        = "RW_Customized"; 
        [NonSerialized]
        private const string _RW_INITIALIZED                    = "RW_Initialized";
        [NonSerialized]
        private const string DEVICETYPE                            = "DeviceType"; 
        [NonSerialized]
        private const string _RW_PHONEHOME_INITIALIZED            = "RW_PhoneHome_Initialized";

        [NonSerialized]
        private string _Name        = "";
        /// <summary>
        /// Starts at UInt32.MaxValue widened to UInt64, and keeps that value until a Version or
        /// Patch assignment replaces it with a computed one.
        /// </summary>
        [NonSerialized]
        private UInt64 _NumericVersion = UInt32.MaxValue;
        [NonSerialized]
        private string _Version        = "";
        [NonSerialized]
        private bool _PW_Secure        = true;
        [NonSerialized]
        private string _Patch        = "";
        [NonSerialized]
        private string _Macaddr        = "";
        [NonSerialized]
        private string _Connector    = "";
        [NonSerialized]
        private string _SN            = "";
        [NonSerialized]
        private TreeNodeType _Identity;
        [NonSerialized]
        private DeviceStatus _Status = DeviceStatus.ConnectionError;
        [NonSerialized]
        private bool _IsNodeSelected = false;
        [NonSerialized]
        private bool _IsMultiSelected = false;
        [NonSerialized]
        private bool _IsMaster = false;
        [NonSerialized]
        private DateTime _LastUpdate = DateTime.Now;
        /// <summary>
        /// Default icon until a flag or type setter picks another; every icon is a resource path
        /// into this assembly's Images folder.
        /// </summary>
        [NonSerialized]
        private string _Icon      = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/NoChange.png";
        [NonSerialized]
        private bool _RW_Customized        = false;
        [NonSerialized]
        private bool _RW_Initialized        = false;
        [NonSerialized]
        private string _DeviceType        = "";
        [NonSerialized]
        private bool _RW_PhoneHome_Initialized = false;

        public TreeStruct()
        {
            Children    = new ObservableCollection<TreeStruct>();
        }

        public string Name
        {
            get { return _Name; }
            set { 
                // Builds a three-character prefix by decoding these bytes with code page 437; a
                // name that starts with it loses those characters.
                Byte[] NotesCharset = new Byte[] {0xDB, 0xAF, 0xAF };
                string NCstring = "";

                Encoding enc = Encoding.GetEncoding(437);
                NCstring = enc.GetString(NotesCharset, 0, 3);

                if (value.StartsWith(NCstring))
                {
                    value = value.Substring(NCstring.Length);
                }

                // Checked after the first prefix, so a name carrying both in that order loses
                // both; e.g. "*--Lobby" becomes "Lobby". value must not be null, because
                // StartsWith is called on it.
                if (value.StartsWith("*--"))
                {
                    value = value.Substring(3);
                }

                SetPropertyValue<string>(ref _Name, value, _propertyName);
            }
        }

        public UInt64 NumericVersion
        {
            get { return _NumericVersion; }
            set { SetPropertyValue<UInt64>(ref _NumericVersion, value, _propertyNumericVersion); }
        }

        public string Version
        {
            get { return _Version; }
            set
            {
                // NumericVersion is computed from the new value and the stored _Patch; e.g.
                // Version "1.2" with Patch "1.3#x" yields the number for "1.3", since the patch
                // part before '#' is higher.
                NumericVersion = AssessNumericVersion(value, _Patch);
                SetPropertyValue<string>(ref _Version, value, _propertyVersion);
            }
        }

        public bool PW_Secure
        {
            get { return _PW_Secure; }
            set { 
                // The flag is stored first because the icon choice below reads _PW_Secure. Before
                // RW_Initialized is true the icon is left alone. After that, an uncustomized node
                // gets RWWarning or RWCheck and a customized one gets CustomWarning or
                // CustomCheck, with the warning icon whenever PW_Secure is false.
                SetPropertyValue<bool>(ref _PW_Secure, value, _propertyPW_Secure);
                if (_RW_Initialized)
                {
                    if (!_RW_Customized)
                    {
                        if (!_PW_Secure)
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/RWWarning.png";
                        }
                        else
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/RWCheck.png";
                        }
                    }
                    else
                    {
                        if (!_PW_Secure)
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/CustomWarning.png";
                        }
                        else
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/CustomCheck.png";
                        }
                    }
                }
            }
        }

        public string Patch
        {
            get { return _Patch; }
            set {
                // Version is reassessed against the new patch first. The Version setter recomputes
                // NumericVersion with the old _Patch, so the next line recomputes it with the new
                // value, and _Patch is stored last. E.g. Version "2.0" with new Patch "2.1#7"
                // leaves Version "2.1".
                Version = AssessedVersion(_Version, value);
                NumericVersion = AssessNumericVersion(_Version, value);
                SetPropertyValue<string>(ref _Patch, value, _propertyPatch); 
            }
        }

        public string Macaddr
        {
            get { return _Macaddr; }
            set { SetPropertyValue<string>(ref _Macaddr, value, _propertyMacaddr); }
        }

        public string Connector
        {
            get { return _Connector; }
            set { SetPropertyValue<string>(ref _Connector, value, _propertyConnector); }
        }

        public string SN
        {
            get { return _SN; }
            set { SetPropertyValue<string>(ref _SN, value, _propertySN); }
        }

        public string IP
        {
            get;
            set;
        }
        public TreeNodeType Identity
        {
            get { return _Identity; }
            set {
                // Touches the icon only while RW_Initialized is false: Loading shows the animated
                // loading image, and any other identity resets it to NoChange.
                SetPropertyValue<TreeNodeType>(ref _Identity, value, IDENTITY);
                if (!_RW_Initialized)
                {
                    if (_Identity == TreeNodeType.Loading)
                    {
                        this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/loading.gif";
                    }
                    else
                    {
                        this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/NoChange.png";
                    }
                }
            }
        }

        public int TreeIndex { get; set; }

        public string Parentname { get; set; }
        /// <summary>
        /// The constructor sets this to an empty collection; it must stay non-null for Traverse,
        /// which enumerates it.
        /// </summary>
        public ObservableCollection<TreeStruct> Children { get; set; }
        public string Hostname { get; set; }

        public DeviceStatus Status
        {
            get { return _Status; }
            set { 
                // Every assignment stamps LastUpdate with the local time, whether or not the
                // status changed.
                SetPropertyValue<DeviceStatus>(ref _Status, value, STATUS);
                LastUpdate = DateTime.Now;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the selection and master flags, LastUpdate, RW_Initialized and the
        /// credential properties out of XML serialization of the node.
        /// </summary>
        [XmlIgnore]
        public Boolean IsNodeSelected {
            get { return _IsNodeSelected; }
            set { SetPropertyValue<bool>(ref _IsNodeSelected, value, ISNODE_SELECTED);}
        }

        [XmlIgnore]
        public Boolean IsMultiSelected
        {
            get { return _IsMultiSelected; }
            set { SetPropertyValue<bool>(ref _IsMultiSelected, value, ISNODE_MULTISELECTED);}
        }

        [XmlIgnore]
        public Boolean IsMaster
        {
            get { return _IsMaster; }
            set { SetPropertyValue<bool>(ref _IsMaster, value, IS_MASTER);}
        }

        [XmlIgnore]
        public DateTime LastUpdate
        {
            get { return _LastUpdate; }
            set { SetPropertyValue<DateTime>(ref _LastUpdate, value, LASTUPDATE); }
        }

        public string Icon
        {
            get { return _Icon; }
            set { SetPropertyValue<string>(ref _Icon, value, ICON); }
        }
        public bool RW_Customized
        {
            get { return _RW_Customized; }
            set {
                // Same four-way icon choice as in PW_Secure, reading the customized flag that was
                // just stored, and again only once RW_Initialized is true.
                SetPropertyValue<bool>(ref _RW_Customized, value, _RW_CUSTOMIZED);
                if (_RW_Initialized)
                {
                    if (!_RW_Customized)
                    {
                        if (!_PW_Secure)
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/RWWarning.png";
                        }
                        else
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/RWCheck.png";
                        }
                    }
                    else
                    {
                        if (!_PW_Secure)
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/CustomWarning.png";
                        }
                        else
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/CustomCheck.png";
                        }
                    }
                }
            }
        }
        [XmlIgnore]
        public bool RW_Initialized
        {
            get { return _RW_Initialized; }
            set {
                // Setting it true applies the four-way icon choice from PW_Secure and
                // RW_Customized. Setting it false leaves the current icon, which later Identity or
                // DeviceType assignments may replace.
                SetPropertyValue<bool>(ref _RW_Initialized, value, _RW_INITIALIZED);
                if (_RW_Initialized)
                {
                    if (!_RW_Customized)
                    {
                        if (!_PW_Secure)
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/RWWarning.png";
                        }
                        else
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/RWCheck.png";
                        }
                    }
                    else
                    {
                        if (!_PW_Secure)
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/CustomWarning.png";
                        }
                        else
                        {
                            this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/CustomCheck.png";
                        }
                    }
                } 
            }
        }

        [XmlIgnore]
        public string WebPassWord { get; set; }
        [XmlIgnore]
        public string ShellUserName { get; set; }
        [XmlIgnore]
        public string ShellPassWord { get; set; }


        public string DeviceType
        {
            get { return _DeviceType; }
            set {
                SetPropertyValue<string>(ref _DeviceType, value, DEVICETYPE);
                // A type starting with "RW" shows the loading image until initialization. Once
                // initialized, the icon becomes RW or RWCustom according to the customized flag,
                // without regard to PW_Secure. A non-RW type before initialization leaves the icon
                // unchanged. The value must not be null.
                if (_DeviceType.StartsWith("RW") && !_RW_Initialized)
                {
                    this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/loading.gif";
                }
                else if (_RW_Initialized)
                {
                    if (!_RW_Customized)
                    {
                        this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/RW.png";
                    }
                    else
                    {
                        this.Icon = "/Fenvalor.Application.RWAdmin.Navigation;component/Images/RWCustom.png";
                    }
                }
            }
        }

        public string HTTPTag
        {
            get;
            set;
        }
        public bool RW_PhoneHome_Initialized
        {
            get { return _RW_PhoneHome_Initialized; }
            set { SetPropertyValue<bool>(ref _RW_PhoneHome_Initialized, value, _RW_PHONEHOME_INITIALIZED); }
        }

        public override void Validate()
        {
            // Adds an error keyed by the Name property when the stored name is null or empty; a
            // name emptied by the prefix stripping in the setter also fails here.
            if (string.IsNullOrEmpty(_Name))
                ErrorMessages.Add(_propertyName, Properties.Resources.msgEnterName.ToString());
        }

        //This method will decode the dotted version into a UInt64 version number.
        private UInt64 VersionAsNumber(string pVersion)
        {
            // Packs up to four dot-separated hexadecimal parts into 16-bit slots, first part
            // highest: "1.2.3" gives 1·2^48 + 2·2^32 + 3·2^16, and "A" gives 10·2^48. Missing or
            // empty parts count as zero.
            UInt64 lReturn = 0;

            // An empty string yields 0. A null string throws here, outside the try, and the
            // callers catch that exception.
            if (pVersion.Length > 0)
            {
                try
                {
                    String[] lStrSpilt = pVersion.Split(new char[] {'.'});
                    // Five or more parts make the whole value 0.
                    if (lStrSpilt.Count() <= 0 || lStrSpilt.Count() >= 5)
                        return 0;
                    // The shift runs for all four slots, including those past the last part, so
                    // shorter versions are padded with zero slots on the right.
                    for (int lIncrement = 0; lIncrement < 4; lIncrement++)
                    {
                        //multiply by 2^16 and add the part
                        lReturn *= 65536;
                        if ((lIncrement < lStrSpilt.Count()) && (lStrSpilt[lIncrement].Length > 0))
                        {
                            // Each part is read as hexadecimal. A part that fails to parse ends
                            // the loop, and the value accumulated so far is returned.
                            lReturn += UInt64.Parse(lStrSpilt[lIncrement], System.Globalization.NumberStyles.HexNumber);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string lErrorMessage = ex.Message;
                }
            }
            return lReturn;
        }
        //this method will return the numeric value of the greater of the pVersion and the pPatch
        private UInt64 AssessNumericVersion(string pVersion, string pPatch)
        {
            // Returns 0 when assessing or converting throws; e.g. a null version gives 0.
            UInt64 lVersion = 0;

            try
            {
                String lStrVersion = AssessedVersion(pVersion, pPatch);
                lVersion = VersionAsNumber(lStrVersion);
            }
            catch (Exception ex)
            {
                string lErrorMessage = ex.Message;
            }
            return lVersion;
        }

        //this method will return the greater of the pVersion and the pPatch
        private string AssessedVersion(string pVersion, string pPatch)
        {
            try
            {
                // Only the patch text before the first '#' is compared, and only when '#' appears
                // after index 0. A patch without '#', one starting with '#', or a null patch
                // (IndexOf throws and the exception is caught) returns pVersion unchanged, and so
                // does a tie.
                int lHashIndex = pPatch.IndexOf("#");
                if (lHashIndex > 0)
                {
                    string lStrPatch = pPatch.Substring(0, lHashIndex);
                    if (VersionAsNumber(pVersion) < VersionAsNumber(lStrPatch))
                        return lStrPatch;
                }
            }
            catch { }
            return pVersion;
        }

        //Populate the node details
        public void Populate(ListnerResponseData lDataCollection, string Parent)
        {
            // Each string property is reset to empty before copying, so a null element in the
            // reply leaves it empty instead of keeping an older value.
            this.IsNodeSelected = false;

            Parentname = Parent;
            Name = "";
            if (lDataCollection.DeviceName != null)
            {
                Name = lDataCollection.DeviceName.ToString();
            }

            Version = "";
            if (lDataCollection.FWVersion != null)
            {
                Version = lDataCollection.FWVersion.ToString();
            }

            // With no '#', this reset leaves the Version just set as it is.
            Patch = "";
            if (lDataCollection.FWPatch != null)
            {
                // Version is raised to the patch's part before '#' if that is higher, and the
                // Patch assignment that follows repeats the same assessment.
                Version = AssessedVersion(Version, lDataCollection.FWPatch);
                Patch = lDataCollection.FWPatch.ToString();
            }

            Macaddr = "";
            if (lDataCollection.MACAddr != null)
            {
                Macaddr = lDataCollection.MACAddr.ToString();
            }

            Connector = "";
            if (lDataCollection.Connector != null)
            {
                Connector = lDataCollection.Connector.ToString();
            }

            SN = "";
            if (lDataCollection.SN != null)
            {
                SN = lDataCollection.SN.ToString();
            }

            // Set before DeviceType: while RW_Initialized is false this shows the loading image,
            // and the DeviceType assignment below may then change it.
            Identity = TreeNodeType.Loading;
            
            IP = "";
            if (lDataCollection.IP != null)
            {
                IP = lDataCollection.IP.ToString();
            }

            // The two assignments stamp LastUpdate twice, and the status passes through
            // ConnectionError before it takes the reply's value.
            Status = DeviceStatus.ConnectionError;
            Status = lDataCollection.Status;

            // Assigned last among the properties that affect the icon, so its rule decides the
            // icon this call leaves behind.
            DeviceType ="";
            if (lDataCollection.DeviceType != null)
            {
                DeviceType = lDataCollection.DeviceType.ToString();
            }

            HTTPTag ="";
            if (lDataCollection.HTTPTag != null)
            {
                HTTPTag = lDataCollection.HTTPTag.ToString();
            }
        }
    }

    #region ListnerResponseData

    /// <summary>
    /// XmlRoot maps a Properties element, and each property binds to the lower-case child element
    /// named in its XmlElement.
    /// </summary>
    [Serializable]
    [XmlRoot("Properties", IsNullable = false)]
    public class ListnerResponseData
    {
        [XmlElement("ip")]
        public string IP { get; set; }
        [XmlElement("fwversion")]
        public string FWVersion { get; set; }
        [XmlElement("fwpatch")]
        public string FWPatch { get; set; }
        [XmlElement("macaddress")]
        public string MACAddr { get; set; }
        [XmlElement("serialnumber")]
        public string SN { get; set; }
        [XmlElement("devicename")]
        public string DeviceName { get; set; }
        [XmlElement("hostname")]
        public string HostName { get; set; }
        [XmlElement("buddyexist")]
        public Boolean BuddyExist { get; set; }
        [XmlElement("devicestatus")]
        public DeviceStatus Status { get; set; }
        [XmlElement("devicetype")]
        public string DeviceType { get; set; }
        [XmlElement("httptag")]
        public string HTTPTag { get; set; }
        [XmlElement("connector")]
        public string Connector { get; set; }

        /// <summary>
        /// XmlIgnore: these three properties are never read from or written to the reply XML.
        /// </summary>
        [XmlIgnore]
        public Boolean GotError { get; set; }
        [XmlIgnore]
        public string ErrorMessage { get; set; }

        [XmlIgnore]
        public Boolean PingResponse { get; set; }
    }

    #endregion
#region MailIps
    public class MailIps
    {
        [XmlElement("IP")]
        public string IP { get; set; }

        [XmlElement("TimeStamp")]
        public string TimeStamp { get; set; }
    }

    /// <summary>
    /// Serializes as a MailIPS root holding one IPMailList element per entry, each with IP and
    /// TimeStamp children. The constructor creates the list, so it is not null after construction.
    /// </summary>
    [Serializable]
    [XmlRoot("MailIPS", IsNullable = false)]
    public class MailIpList
    {
        public MailIpList()
        {
            lstIpList = new List<MailIps>();
        }
        [XmlElement("IPMailList")]
        public List<MailIps> lstIpList { get; set; }
    }

    #endregion
}

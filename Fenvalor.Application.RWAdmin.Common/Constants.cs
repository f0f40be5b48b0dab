/*
 * Holds the shared string keys and literals the admin application uses: names of UI regions and
 * application settings, property names as stored on the RW units, remote file paths, FTP and SFTP
 * URL format strings, shell command templates and marker values. Most members are const, so their
 * values are compiled into every caller and a change needs those callers rebuilt. VERSION_STRING,
 * IP, HOST, PWD, IPAddress, Subnet and DEVICETYPE are static fields instead, which code can
 * reassign while running. The format strings are filled with string.Format, so the {n}
 * placeholders set the order of the arguments.
 */
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Common
{
    public static class Constants
    {
        /// <summary>
        /// Region names; any code that registers a region and any code that places a view into it
        /// must use the same text, which is why both sides read them from here.
        /// </summary>
        public const string TREE_MENU_REGION = "TreeMenuRegion";
        public const string MAIN_CONTENT_REGION = "MainContentRegion";
        public const string STATUSBAR_REGION = "StatusBarRegion";
        public const string MENUBAR_REGION = "MenuBarRegion";
        public const string WEBBROWSER_REGION = "WebBrowserRegion";
        /// <summary>
        /// From here to CONTACTINFO the values are key names for local application settings, not
        /// the settings themselves.
        /// </summary>
        public const string PUTTY_PATH = "PuttyPath";
        public const string WEBPAGE_CURRENT_VIEW = "WebPageCurrentView";         
        public const string PUTTY_USER = "PuttyUser";
        public const string FTP_RW10_PWD = "ftpRW10Pwd";
        public const string SMTP_SERVER = "SMTPServer";
        public const string SMTP_USER = "SMTPUser";
        public const string SMTP_PWD = "SMTPPwd";
        public const string MAIL_ADDRESS = "MailAddress";
        public const string SEARCH_TIME = "SearchTime";
        public const string REFRESH_TIME = "RefreshTime";
        /// <summary>
        /// The local address the network search sends from and listens on; "any" (or anything
        /// that is not an IP address) means every local address.
        /// </summary>
        public const string SEARCH_BIND_ADDRESS = "SearchBindAddress";
        public const string FONT_FAMILY = "FontFamily";
        public const string FONT_SIZE = "FontSize";
        public const string MASTERFTP_SERVER = "MasterFTPServer";
        public const string MASTERFTP_USER = "MasterFTPUser";
        public const string MASTERFTP_PWD = "MasterFTPPwd";
        public const string PHONEHOMEPARTICIPATE = "PhoneHomeParticipate";
        public const string PHONEHOMEPROMPT = "PhoneHomePrompt";
        public const string COMPANY = "Company";
        public const string CONTACTINFO = "ContactInfo";

        //Customization Properties
        public const string HTTPS = "https://";

        //Protocol setting
        public const string HTTP = "http://";   
        /// <summary>
        /// Unlike its neighbours this is a setting value to compare against, not a key name.
        /// </summary>
        public const string HTTPENFORCED = "Yes";

        //Device type
        public const string RW20 = "RW20";   
        /// <summary>
        /// Device type names; JETTY6, JETTY8 and JETTY9 sit in the same group as RW20 and RW10.
        /// </summary>
        public const string RW10 = "RW10";
        public const string JETTY6 = "JETTY6";
        public const string JETTY8 = "JETTY8";
        public const string JETTY9 = "JETTY9";

        //Customization Properties
        public const string ROOTLOGINPW = "rootloginpw";
        /// <summary>
        /// The lowercase keys from here on are property names on the device rather than local
        /// settings. ROOTLOGINPW and ROOT_LOGIN_PASSWORD share the value "rootloginpw", and
        /// GETTIMEFROMSERVER and GET_TIME_FROMSERVER share "gettimefromserver", so either name of a
        /// pair reaches the same property.
        /// </summary>
        public const string ADMINPAGEPW = "adminpagepw";
        public const string HTTPS_ENFORCED = "httpsenforced";
        public const string DEBUG_LOGGING = "debuglogging";
        public const string TIME_ZONE = "timezone";
        public const string GETTIMEFROMSERVER = "gettimefromserver";
        public const string NTP = "ntp";
        public const string NTPSERVERADDRESS = "ntpserveraddress";
        //Root login password
        public const string ROOT_LOGIN_PASSWORD = "rootloginpw";
        /// <summary>
        /// Thirteen characters separated by single spaces: ", ', &lt;, &gt;, &amp;, (, ), {, }, [,
        /// ], \ and /. A check that tests each password character against the whole string also
        /// rejects a space, because the separators are part of it.
        /// </summary>
        public const string INVALID_PW_CHARACTERS = "\" ' < > & ( ) { } [ ] \\ /";

        // Protocol Setting
        public const string PROTOCOL = "protocol";

        // Startup Settings
        public const string START_BTN = "startbtn";
        public const string START_EARLY_BTN = "startearlybtn";

        // Reservation Settings
        public const string RESERVATION_LENGTH = "reservationLength";

        // Language Settings
        public const string DEVICE_LANGUAGE = "deviceLanguage";

        // Timeformat Settings
        public const string TIME_FORMAT = "timeFormat";

        // SNMP Setting properties
        public const string SNMP_ENABLE = "issnmpenabled";
        public const string SNMP_STRING = "snmpcommunity";

        // Hub properties
        public const string SNMP_MANAGER = "snmpManager";
        public const string SNMP_CONFIGURE = "snmpConfigure";
        public const string LOGVIAFTP_CONFIGURE = "logViaFTPConfigure";
        public const string GENAUTH_CONFIGURE = "GenAuthConfigure";

        // Logo Setting properties
        public const string CUSTOM_COLOR_MODE = "custom_color_mode";
        public const string CUSTOM_COLOR = "custom_color";
        public const string DISPLAY_FPLOGO = "display_fplogo";
        public const string DISPLAY_WPLOGO = "display_wplogo";
        public const string LOGOURL = "logourl";
        //Log Uploading
        public const string ISUPLOADLOGENABLED = "isuploadLogEnabled_logUpload";
        public const string FTPLOCATION = "ftpLocation_logUpload";
        public const string FTPUSERNAME = "ftpUserName_logUpload";
        public const string FTPPASSWORD = "ftpPassword_logUpload";
        // General Authentication tab
        public const string GA_ENABLE = "ldapauthenable";
        public const string GA_SERVER = "ldapserver";
        public const string GA_PASSWORD = "ldappassword";
        public const string GA_USERNAME = "ldapusername";
        public const string GA_SEARCH_DOMAIN = "ldapsearchdomain";
        public const string GA_SEARCH_BASED_ON_CN = "ldapsearchbasedoncn";
        public const string GA_SEARCH_ATTRIBUTE ="ldapsearchattribute";

        // 802.1x WPA properties
        public const string WPA_CONFIGURE = "wpaconfigure";

        // Analytics properties
        public const string SYNC_TEST = "synctest";
        public const string SYNC_CONFIGURE = "syncconfigure";
        public const string SYNC_RESOURCE = "syncresource";
        public const string DOWNLOAD_ALL_LOGS = "Download All Logs";
        public const string Rebuild_Device = "RebuildDevice";
        
 
        /// <summary>
        /// Keys for the four firmware upgrade modes: over FTP or from a file, for RW20 and for
        /// RW10.
        /// </summary>
        public const string FTP_RW20_FIRMWARE_UPGRADE = "FTPRW20FirmwareUpgrade";
        public const string FILE_RW20_FIRMWARE_UPGRADE =  "FILERW20FirmwareUpgrade";

        public const string FTP_RW10_FIRMWARE_UPGRADE = "FTPRW10FirmwareUpgrade";
        public const string FILE_RW10_FIRMWARE_UPGRADE = "FILERW10FirmwareUpgrade";

        /// <summary>
        /// gzip -t tests an archive for corruption without extracting it and exits non-zero if the
        /// archive is damaged. Formatting with "upgrade.cpio.gz" gives "gzip -t
        /// /home/root/backup/upgrade/upgrade.cpio.gz " with a trailing space. The RW20 and RW10
        /// templates are currently identical.
        /// </summary>
        public const string RW20_GZIP_INTEGRITY_TEST_COMMAND = "gzip -t /home/root/backup/upgrade/{0} ";
        public const string RW10_GZIP_INTEGRITY_TEST_COMMAND = "gzip -t /home/root/backup/upgrade/{0} ";

        public const string EXCEPTION_POLICY = "Default Policy";

        /// <summary>
        /// Static rather than const, so callers read the current value at run time and code can
        /// change it.
        /// </summary>
        public static string VERSION_STRING = "1.5.0.1";

        public const string FTP_RW20_DOWNLOAD_FILE_URL_FORMAT = "ftp://{1}/{2}";
        /// <summary>
        /// The login is part of the URL's user-info section, so only {0} for the host and {1} for
        /// the file name are filled in.
        /// </summary>
        public const string FTP_RW10_DOWNLOAD_FILE_URL_FORMAT = "ftp://backup:PASSWORD_PLACEHOLDER@{0}/{1}";
        /// <summary>
        /// Fixed names the firmware file is stored under on each device type, whatever the local
        /// file was called.
        /// </summary>
        public const string FTP_RW10_SAFEFILENAME = "roomwizardfirmware.tar.gz";
        public const string FTP_RW20_SAFEFILENAME = "upgrade.cpio.gz";
        
        /// <summary>
        /// {0} is the host and {1} the file name; RW20 puts the file under backup/upgrade, while
        /// RW10 puts it directly at the FTP root.
        /// </summary>
        public const string FTP_RW20_UPLOAD_FIRMWARE_FILE_URL_FORMAT = "ftp://{0}/backup/upgrade/{1}";
        public const string FTP_RW10_UPLOAD_FIRMWARE_FILE_URL_FORMAT = "ftp://{0}/{1}";


        /// <summary>
        /// These remote directories end in "/", so a file name can be appended directly without
        /// adding a separator.
        /// </summary>
        public const string LOGO_FILE_RW20_PATH = "/data/uploaded/"; 
        public const string WPA_FILE_RW20_PATH = "/data/wpa/"; 
        public const string CERTIFICATE_FILE = "Admin.cer";
        public const string CERTIFICATE_FILE_RW20_PATH = "/home/root/backup/upgrade/";        
        public const string CERTIFICATE_FILE_RW10_PATH = "/home/appliance/backup/websigns/";
        // this is for the deprecated ssh method keytool which gives errors in java 8.0
        public const string CACERTFILE_RW10_PATH = "/opt/jre/lib/security/cacerts"; 
        /// <summary>
        /// RW20 has two keystore paths, this one and CACERTFILE_RW20_45Plus_PATH, so the caller
        /// must choose one; RW10 has one.
        /// </summary>
        public const string CACERTFILE_RW20_PATH = "/opt/ejre1.6.0_10/lib/security/cacerts";
        public const string CACERTFILE_RW20_45Plus_PATH = "/opt/java/lib/security/cacerts";

        public const string HTTPCHECK = "http";
        public const string VERSION = "ApplicationVersion";
        public const string SSHCOMMANDDEFAULTTIMEOUT = "SSHCommandDefaultTimeOut";
        public const string TITLEBAR = "Titlebar";
        public const string FILENAME = "TreeFileName";
        public const string APPLICATION_LOG_FILE_NAME = "trace.log";
        public const string MASTER_ITEM = "MasterItem";
        public const string APPLICATION_PASSWORD = "ApplicationPassword";
        /// <summary>
        /// These are assignable static fields, not constants, so their values can differ from the
        /// ones shown here at run time.
        /// </summary>
        public static string IP = "IP";
        public static string HOST = "Host";
        public static string PWD = "Pwd";
        public static string IPAddress = "IPAddress";
        public static string Subnet = "Subnet";
        public static string DEVICETYPE = "DeviceType";

        /// <summary>
        /// Room_ values are device property names for the room details.
        /// </summary>
        public const string Room_Name = "roomname";
        public const string Room_Facility = "facilitiesintheroom";
        public const string Room_Location = "roomlocation";
        public const string Room_Capacity = "roomcapacity";
        public const string Room_Phone = "roomphone";

        public const string PASS_PHRASE = "PASS_PHRASE_PLACEHOLDER";

        public const string DEFAULTPASSWORDONE = "DefaultPasswordOne";
        public const string DEFAULTPASSWORDTWO = "DefaultPasswordTwo";
        public const string SHOW_PASSWORD_SETTINGS = "ShowPasswordSettings";
        public const string CHANGE_FOLDER_RIGHTS = "ChangeFolderRights";
        public const string GET_TIME_FROMSERVER = "gettimefromserver";

        /// <summary>
        /// Both values are negative, outside the 0 to 255 range of a POSIX exit status, so they
        /// cannot match a status a real command returned.
        /// </summary>
        public const int GENERAL_EXITSTATUS = -1234;
        public const int TIMEOUT_EXITSTATUS = -1235;

        /// <summary>
        /// Scheme names, with the matching URL prefixes below.
        /// </summary>
        public const string FTP = "ftp";
        public const string SFTP = "sftp";
        public const string FTP_URL_Base = "ftp://";
        public const string SFTP_URL_Base = "sftp://";
        public const string HTTPS_URL_Base = "HTTPS://updates.example/Roomwizard/RWAC_Updates/";

        //for HTTPS transfers
        public const string HTTPS_User = "Roomwizard";
        public const string HTTPS_Password = "HTTPS_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Marker strings mixing punctuation, digits and letters, which makes it unlikely that a
        /// value a user really entered will equal one of them.
        /// </summary>
        public const string NO_CHANGE_PW = "_._._.n0-cHANGE-PW._._._";
        public const string NOT_SET = "_._._.n0t-s3T._._._";

        /// <summary>
        /// SSH commands of the older front-panel operations (ShellAccess.SendRequestAndParseResponse).
        /// getProperty + "name=" prints the value of a device property, which the unit keeps in
        /// websign/name.conf.
        /// </summary>
        public static class SSHCommandStrings
        {
            public const string getProperty = "f() { cat /home/root/data/websign/${1%=}.conf; }; f ";
            /// <summary>
            /// Expands to "f() { cat /home/root/data/websign/${1%=}.conf; }; f PropObjKey=". ${1%=}
            /// strips the trailing "=", so the shell runs cat on
            /// /home/root/data/websign/PropObjKey.conf.
            /// </summary>
            public const string cmdPropertiesObjectKey = getProperty + "PropObjKey=";
        }

        /// <summary>
        /// Object key of properties.txt the log-via-FTP body compares the device's key with; no
        /// predefined value is known for the RW unit.
        /// </summary>
        public const long highvalueObjectkeyPropertiesTXT = 0;
    }
}

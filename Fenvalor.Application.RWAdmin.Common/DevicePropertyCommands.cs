/*
 * Holds the shell command templates for each device model, keyed either by a property name or by a
 * context-menu selection. Outside code gets the single instance through GetInstance, and the
 * private constructor fills all five tables once: property commands for RW47Plus, RW20 and RW10,
 * and menu commands for RW20 and RW10. Each table lives in a static field behind an instance
 * property. That means every reader shares the same tables, and a setter replaces a table for all
 * of them. Templates carry {0}-style composite-format placeholders that a caller fills, for
 * example with string.Format, before use.
 */
using System;
using System.Collections.Generic;
namespace Fenvalor.Application.RWAdmin.Common
{
    /// <summary>
    /// Because the constructor is private, GetInstance is the only way code outside this class can
    /// get an instance.
    /// </summary>
    public class DevicePropertyCommands
    {
        /// <summary>
        /// Static backing field, so the table it holds is shared by every instance rather than
        /// owned by one.
        /// </summary>
        private static Dictionary<string, string> lUpdateRW10PropertyCommands;
        public Dictionary<string, string> UpdateRW10PropertyCommands
        {
            // If the field is null, the getter creates an empty dictionary, so this property never
            // returns null. The constructor has already stored a filled table through the setter,
            // so this branch only runs after someone assigns null.
            get
            {
                if (lUpdateRW10PropertyCommands == null)
                {
                    lUpdateRW10PropertyCommands = new Dictionary<string, string>();
                }
                return lUpdateRW10PropertyCommands;
            }
            // Assigning here swaps the shared static table, so every later reader sees the new
            // one. Assigning null makes the next read return a fresh empty table.
            set { lUpdateRW10PropertyCommands = value; }
        }
        /// <summary>
        /// Backs the RW20 table. It is the largest table, adding read-back, file, certificate,
        /// SNMP, LDAP, customization and sync commands to the settings it shares with RW10.
        /// </summary>
        private static Dictionary<string, string> lUpdateRW20PropertyCommands;
        public Dictionary<string, string> UpdateRW20PropertyCommands
        {
            // Same lazy null handling as the RW10 getter.
            get
            {
                if (lUpdateRW20PropertyCommands == null)
                {
                    lUpdateRW20PropertyCommands = new Dictionary<string, string>();
                }
                return lUpdateRW20PropertyCommands;
            }
            set { lUpdateRW20PropertyCommands = value; }
        }
        /// <summary>
        /// Backs the RW47Plus table. It holds only protocol, time and room settings, and each one
        /// calls an /opt/sbin script instead of writing a .conf file with echo.
        /// </summary>
        private static Dictionary<string, string> lUpdateRW47PlusPropertyCommands;
        public Dictionary<string, string> UpdateRW47PlusPropertyCommands
        {
            get
            {
                if (lUpdateRW47PlusPropertyCommands == null)
                {
                    lUpdateRW47PlusPropertyCommands = new Dictionary<string, string>();
                }
                return lUpdateRW47PlusPropertyCommands;
            }
            set { lUpdateRW47PlusPropertyCommands = value; }
        }

        /// <summary>
        /// Keyed by MenuItemSelection. Inside this namespace, Enum.MenuItemSelection resolves to
        /// the namespace named Enum in Enum.cs rather than to System.Enum.
        /// </summary>
        private static Dictionary<Enum.MenuItemSelection, string> lRW20ContextMenuCommands;
        public Dictionary<Enum.MenuItemSelection, string> RW20ContextMenuLogCommands
        {
            get
            {
                if (lRW20ContextMenuCommands == null)
                {
                    lRW20ContextMenuCommands = new Dictionary<Enum.MenuItemSelection, string>();
                }
                return lRW20ContextMenuCommands;
            }
            set { lRW20ContextMenuCommands = value; }
        }
        /// <summary>
        /// The RW10 menu table has no Reboot_Units entry. An indexer lookup for that selection
        /// throws KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        private static Dictionary<Enum.MenuItemSelection, string> lRW10ContextMenuCommands;
        public Dictionary<Enum.MenuItemSelection, string> RW10ContextMenuLogCommands
        {
            get
            {
                if (lRW10ContextMenuCommands == null)
                {
                    lRW10ContextMenuCommands = new Dictionary<Enum.MenuItemSelection, string>();
                }
                return lRW10ContextMenuCommands;
            }
            set { lRW10ContextMenuCommands = value; }
        }
        /// <summary>
        /// Cached instance. It is null until the first GetInstance call completes.
        /// </summary>
        private static DevicePropertyCommands Commands = null;
        /// <summary>
        /// Builds the instance on the first call and returns the cached one after that, so the
        /// tables are filled only once.
        /// </summary>
        public static DevicePropertyCommands GetInstance()
        {
            // If the constructor throws, for example on a repeated key in an Add, Commands stays
            // null and the next call tries again.
            if (Commands == null)
            {
                Commands = new DevicePropertyCommands();
            }
            return Commands;
        }
        /// <summary>
        /// Fills the tables block by block. Each block first assigns a new dictionary through the
        /// setter, replacing whatever the static field held, and then adds entries. Dictionary.Add
        /// throws ArgumentException on a repeated key, so keys must be unique within each table.
        /// Keys compare case-sensitively, so a lookup must match the exact case, and timezone and
        /// SetTimeZone count as separate keys.
        /// </summary>
        private DevicePropertyCommands()
        {
            UpdateRW47PlusPropertyCommands = new Dictionary<string, string>();
            // The value goes in unquoted, so it must be a single shell word. Formatting with 1
            // gives /opt/sbin/set_http_https_mode.sh 1.
            UpdateRW47PlusPropertyCommands.Add("httpsenforced", "/opt/sbin/set_http_https_mode.sh {0}");
            UpdateRW47PlusPropertyCommands.Add("ntp", "/opt/sbin/set_ntp.sh {0}");
            UpdateRW47PlusPropertyCommands.Add("ntpserveraddress", "/opt/sbin/set_ntpserveraddress.sh '{0}'");
            UpdateRW47PlusPropertyCommands.Add("timezone", "/opt/sbin/set_timezone_rwac.sh '{0}'");
            // Values that may contain spaces are wrapped in single quotes so the shell passes them
            // as one argument. A room name of Main Hall becomes /opt/sbin/set_room_name.sh 'Main
            // Hall'.
            UpdateRW47PlusPropertyCommands.Add("roomname","/opt/sbin/set_room_name.sh '{0}'");
            UpdateRW47PlusPropertyCommands.Add("roomcapacity", "/opt/sbin/set_room_capacity.sh '{0}'");
            UpdateRW47PlusPropertyCommands.Add("facilitiesintheroom", "/opt/sbin/set_room_facilities.sh '{0}'");
            UpdateRW47PlusPropertyCommands.Add("roomlocation", "/opt/sbin/set_room_location.sh '{0}'");
            UpdateRW47PlusPropertyCommands.Add("roomphone", "/opt/sbin/set_room_phone.sh '{0}'");

            // Most shared RW20 settings write the value straight into a .conf file under
            // /home/root/data using echo and shell redirection. Newer options call /opt/sbin
            // scripts with the value as an argument instead.
            UpdateRW20PropertyCommands = new Dictionary<string, string>();
            UpdateRW20PropertyCommands.Add("rootloginpw", "/opt/sbin/set_root_password.sh -p '{0}'");
            UpdateRW20PropertyCommands.Add("adminpagepw", "/opt/sbin/updateadminpwd.sh '{0}'");
            UpdateRW20PropertyCommands.Add("debuglogging", "/opt/sbin/setloglevel.sh '{0}'");
            // The > redirection truncates the file first, so protocol.conf ends up holding only
            // the formatted value plus the newline that echo adds.
            UpdateRW20PropertyCommands.Add("httpsenforced", "echo '{0}' > /home/root/data/websign/protocol.conf");
            UpdateRW20PropertyCommands.Add("ntp", "echo '{0}' > /home/root/data/websign/ntp.conf");
            UpdateRW20PropertyCommands.Add("ntpserveraddress", "echo '{0}' > /home/root/data/websign/ntpserver.conf");
            UpdateRW20PropertyCommands.Add("timezone", "echo '{0}' > /home/root/data/websign/timezone.conf");
            UpdateRW20PropertyCommands.Add("roomname", "echo '{0}' > /home/root/data/websign/name.conf");
            UpdateRW20PropertyCommands.Add("roomcapacity", "echo '{0}' > /home/root/data/roombooker/capacity.conf");
            UpdateRW20PropertyCommands.Add("facilitiesintheroom", " echo '{0}' > /home/root/data/roombooker/description.conf");
            UpdateRW20PropertyCommands.Add("roomlocation", "echo '{0}' > /home/root/data/websign/location.conf");
            UpdateRW20PropertyCommands.Add("roomphone", "echo '{0}' > /home/root/data/roombooker/phone.conf");
            // This entry has no placeholder. It needs no arguments, and string.Format would return
            // it unchanged.
            UpdateRW20PropertyCommands.Add("RebuildDevice", "/opt/sbin/rebuild.sh");
            // Takes three arguments. {0} is a file name under /home/root/backup/upgrade, passed as
            // a file: URL, and {1} and {2} follow as extra script arguments. Filled with
            // string.Format, fewer than three arguments throws FormatException.
            UpdateRW20PropertyCommands.Add("FILERW20FirmwareUpgrade", "/opt/sbin/wsupgrade.sh -f file:/home/root/backup/upgrade/{0} {1} {2}");
            // Takes five arguments: {0} after -f, {1} after -u, {2} after -p, then {3} and {4}.
            // Only {0} and {2} are single-quoted.
            UpdateRW20PropertyCommands.Add("FTPRW20FirmwareUpgrade", "/opt/sbin/wsupgrade.sh -f '{0}' -u {1} -p '{2}' {3} {4}");
            UpdateRW20PropertyCommands.Add("protocol", "/opt/sbin/set_protocol.sh {0}");
            UpdateRW20PropertyCommands.Add("startbtn", "/opt/sbin/set_start_button.sh {0}");
            UpdateRW20PropertyCommands.Add("startearlybtn", "/opt/sbin/set_start_early_button.sh {0}");
            UpdateRW20PropertyCommands.Add("reservationLength", "/opt/sbin/set_reservation_length.sh {0}");
            UpdateRW20PropertyCommands.Add("deviceLanguage", "/opt/sbin/set_device_locale.sh {0}");
            UpdateRW20PropertyCommands.Add("timeFormat", "/opt/sbin/set_time_format.sh {0}");
            UpdateRW20PropertyCommands.Add("issnmpenabled", "/opt/sbin/set_snmp_enable.sh {0}");
            UpdateRW20PropertyCommands.Add("snmpcommunity", "/opt/sbin/set_snmp_string.sh '{0}'");
            UpdateRW20PropertyCommands.Add("snmpManager", "/opt/sbin/set_snmp_manager.sh {0}");
            UpdateRW20PropertyCommands.Add("snmpConfigure", "/opt/sbin/set_snmp_config.sh {0}");
            UpdateRW20PropertyCommands.Add("logViaFTPConfigure", "/opt/sbin/set_watchdog_log_config.sh {0}");
            UpdateRW20PropertyCommands.Add("GenAuthConfigure", "/opt/sbin/set_ldap_configuration.sh {0}");
            UpdateRW20PropertyCommands.Add("ldapauthenable", "/opt/sbin/set_ldap_auth_enable.sh {0}");
            UpdateRW20PropertyCommands.Add("ldapsearchdomain", "/opt/sbin/set_ldap_search_domain.sh '{0}'");
            UpdateRW20PropertyCommands.Add("ldappassword", "/opt/sbin/set_ldap_password.sh '{0}'");
            UpdateRW20PropertyCommands.Add("ldapusername", "/opt/sbin/set_ldap_username.sh {0}");
            UpdateRW20PropertyCommands.Add("ldapsearchbasedoncn", "/opt/sbin/set_ldap_search_based_onCN.sh '{0}'");
            UpdateRW20PropertyCommands.Add("ldapsearchattribute", "/opt/sbin/set_ldap_search_attribute.sh '{0}'");
            UpdateRW20PropertyCommands.Add("ldapserver", "/opt/sbin/set_ldap_server.sh {0}");
            UpdateRW20PropertyCommands.Add("custom_color_mode", "/opt/sbin/set_custom_color_mode.sh {0}");
            // The template supplies the leading # and the double quotes, so the caller passes only
            // the hex digits. FF8800 yields set_custom_color.sh "#FF8800".
            UpdateRW20PropertyCommands.Add("custom_color", "/opt/sbin/set_custom_color.sh \"#{0}\"");
            UpdateRW20PropertyCommands.Add("display_fplogo", "/opt/sbin/display_fplogo.sh {0}");
            UpdateRW20PropertyCommands.Add("display_wplogo", "/opt/sbin/display_wplogo.sh {0}");
            UpdateRW20PropertyCommands.Add("logourl", "/opt/sbin/set_logoURL.sh {0}");
            UpdateRW20PropertyCommands.Add("isuploadLogEnabled_logUpload", "/opt/sbin/set_ftplog_flag.sh {0}");
            // Unlike the LDAP and SNMP text entries above, these log-upload values are inserted
            // unquoted.
            UpdateRW20PropertyCommands.Add("ftpUserName_logUpload", "/opt/sbin/set_ftplog_credential.sh {0}");
            UpdateRW20PropertyCommands.Add("ftpLocation_logUpload", "/opt/sbin/set_ftplog_url.sh {0}");
            UpdateRW20PropertyCommands.Add("wpaconfigure", "/opt/sbin/set_wpa_supplicant_config.sh {0}");
            UpdateRW20PropertyCommands.Add("synctest", "/opt/sbin/test_sync_config.sh {0}");
            UpdateRW20PropertyCommands.Add("syncconfigure", "/opt/sbin/set_sync_config.sh {0}");
            UpdateRW20PropertyCommands.Add("syncresource", "/opt/sbin/set_sync_roominfo.sh {0}");

            //To fetch the curretn value of Protocol.conf
            UpdateRW20PropertyCommands.Add("ProtocolConf", "cat /home/root/data/websign/protocol.conf");
            //To fetch the curretn value of ntp.conf
            UpdateRW20PropertyCommands.Add("ntpConf", "cat /home/root/data/websign/ntp.conf");
            // The cat entries return a file's content as command output. ntpServerSettings and
            // Gettimezone read the same files that ntpserveraddress and timezone write.
            UpdateRW20PropertyCommands.Add("ExchangeServerSettings", "cat /home/root/data/websign/integrated.conf");
            UpdateRW20PropertyCommands.Add("gettimefromserver", "cat /home/root/data/websign/gettimefromserver.conf");
            // SetClock and SetTimeZone end in a space and have no placeholder, so formatting adds
            // nothing. Any argument would have to be appended to the text.
            UpdateRW20PropertyCommands.Add("SetClock", "/opt/sbin/clock/set_clock.sh ");
            UpdateRW20PropertyCommands.Add("SetTimeZone", "/opt/sbin/clock/set_timezone.sh ");
            UpdateRW20PropertyCommands.Add("pushconfig", "/opt/sbin/pushconfig.sh");
            UpdateRW20PropertyCommands.Add("pushconfig_writer", "/opt/sbin/pushconfig_writer.sh -f ftp://{0}/pushconfig.tar.gz -u {1} -p '{2}'");
            // Takes no argument, unlike the RW10 Sync_NTP template, which takes the server as {0}.
            UpdateRW20PropertyCommands.Add("Sync_NTP", "/opt/sbin/update_ntp.sh");
            UpdateRW20PropertyCommands.Add("ntpServerSettings", "cat /home/root/data/websign/ntpserver.conf");
            // Both certificate templates take the alias as {0} and the certificate file path as
            // {1}. They differ only in the Java runtime directory they point at.
            UpdateRW20PropertyCommands.Add("Certificate", "/opt/ejre1.6.0_10/bin/keytool -importcert -trustcacerts -alias {0} -file {1} -keystore /opt/ejre1.6.0_10/lib/security/cacerts -storepass changeit");
            UpdateRW20PropertyCommands.Add("Certificate45Plus", "/opt/java/bin/keytool -importcert -trustcacerts -alias {0} -file {1} -keystore /opt/java/lib/security/cacerts -storepass changeit");
            // The file helpers take the path as {0} unquoted, so a path containing spaces would
            // split into several arguments.
            UpdateRW20PropertyCommands.Add("FileExist", "find  {0}");
            UpdateRW20PropertyCommands.Add("FileCreate", "touch  {0}");
            UpdateRW20PropertyCommands.Add("FileRemove", "rm -f {0}");
            // Mode 744 gives the owner read, write and execute, and gives group and others read
            // only.
            UpdateRW20PropertyCommands.Add("AccessRights", "chmod 744 {0}");
            UpdateRW20PropertyCommands.Add("Gettimezone", "cat /home/root/data/websign/timezone.conf");
            

            // RW10 reuses the shared property keys but writes under /home/appliance instead of
            // /home/root, and it calls /usr/bin scripts for rebuild and upgrade. It has no SNMP,
            // LDAP, customization or sync keys, so looking those up in this table fails.
            UpdateRW10PropertyCommands = new Dictionary<string, string>();
            UpdateRW10PropertyCommands.Add("rootloginpw", "/opt/sbin/set_root_password.sh -p '{0}'");
            UpdateRW10PropertyCommands.Add("adminpagepw", "/opt/sbin/updateadminpwd.sh '{0}'");
            // The template is only the placeholder, so whatever is passed as {0} becomes the
            // entire command text.
            UpdateRW10PropertyCommands.Add("debuglogging", "{0}");
            UpdateRW10PropertyCommands.Add("httpsenforced", "echo '{0}' > /home/appliance/data/websign/protocol.conf");
            UpdateRW10PropertyCommands.Add("ntp", "echo '{0}' > /home/appliance/data/websign/ntp.conf");
            UpdateRW10PropertyCommands.Add("ntpserveraddress", "echo '{0}' > /home/appliance/data/websign/ntpserver.conf");
            UpdateRW10PropertyCommands.Add("timezone", "echo '{0}' > /home/appliance/data/websign/timezone.conf");
            UpdateRW10PropertyCommands.Add("roomname", "echo '{0}' > /home/appliance/data/websign/name.conf");  
            UpdateRW10PropertyCommands.Add("roomcapacity", "echo '{0}' > /home/appliance/data/roombooker/capacity.conf");
            UpdateRW10PropertyCommands.Add("facilitiesintheroom", " echo '{0}' > /home/appliance/data/roombooker/description.conf");
            UpdateRW10PropertyCommands.Add("roomlocation", "echo '{0}' > /home/appliance/data/websign/location.conf");
            UpdateRW10PropertyCommands.Add("roomphone", "echo '{0}' > /home/appliance/data/roombooker/phone.conf");
            UpdateRW10PropertyCommands.Add("RebuildDevice", "/usr/bin/wsrebuild.sh");
            // Same three-argument shape as the RW20 file upgrade, but the file is read from
            // /home/appliance/backup/websigns.
            UpdateRW10PropertyCommands.Add("FILERW10FirmwareUpgrade", "/usr/bin/wsupgrade.sh -f file:/home/appliance/backup/websigns/{0} {1} {2}");
            UpdateRW10PropertyCommands.Add("FTPRW10FirmwareUpgrade", "/usr/bin/wsupgrade.sh -f '{0}' -u {1} -p '{2}' {3} {4}");
            //To fetch the curretn value of Protocol.conf
            UpdateRW10PropertyCommands.Add("ProtocolConf", "cat /home/appliance/data/websign/protocol.conf");
            //To fetch the curretn value of ntp.conf
            UpdateRW10PropertyCommands.Add("ntpConf", "cat /home/appliance/data/websign/ntp.conf");
            UpdateRW10PropertyCommands.Add("ExchangeServerSettings", "cat /home/appliance/data/websign/integrated.conf");
            UpdateRW10PropertyCommands.Add("gettimefromserver", "cat /home/appliance/data/websign/gettimefromserver.conf");
            // {0} is the NTP server given to ntpdate.
            UpdateRW10PropertyCommands.Add("Sync_NTP", "ntpdate {0}");
            UpdateRW10PropertyCommands.Add("ntpServerSettings", "cat /home/appliance/data/websign/ntpserver.conf");
            // Takes the same alias {0} and file {1} as the RW20 certificate entries, with -file
            // placed after the keystore option.
            UpdateRW10PropertyCommands.Add("Certificate", "/opt/jre/bin/keytool -import -v -trustcacerts -alias {0} -keystore /opt/jre/lib/security/cacerts -file {1} -storepass changeit");
            UpdateRW10PropertyCommands.Add("Gettimezone", "cat /home/appliance/data/websign/timezone.conf");
            // Takes no arguments. It recursively gives ownership of the websigns upload folder to
            // the backup user and group.
            UpdateRW10PropertyCommands.Add("ChangeFolderRights", "chown -R backup:backup /home/appliance/backup/websigns/");

            // Each menu table maps a selected context-menu action to that model's command. Most
            // view entries use tail -n +2, which prints a file from its second line on and skips
            // the first.
            RW20ContextMenuLogCommands = new Dictionary<Enum.MenuItemSelection, string>();
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.Download_All_Logs, "/opt/sbin/getlogs.sh");
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Admin_Log, "tail -n +2 /opt/jetty-6.1.3/logs/admin.log");
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Concurrent_Log, "tail -n +2 /home/root/log/concurrent.log");
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_EndUser_Log, "tail -n +2 /opt/jetty-6.1.3/logs/enduser.log");
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Epiphany_Error_Log, "tail -n +2 /var/log/epiphany.err");
            // Plain tail, unlike the other entries, prints only the last ten lines of
            // firmware.patches.
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_FirmwarePatches_Log, "tail /home/root/data/firmware.patches");
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_FrontPanel_Log, "tail -n +2 /opt/jetty-6.1.3/logs/frontpanel.log");
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Jetty_Start_Log, "tail -n +2 /var/log/jettystart");
            // {0} is the log file name inside that log directory, so the caller picks which file
            // to show.
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Localhost_Log, "tail -n +2 /opt/jetty-6.1.3/logs/{0}");
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Messages_Log, "tail -n +2 /home/root/log/messages");
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Upgrade_Log, "tail -n +2 /home/root/log/upgrade.log");
            // Maintenance actions share this table with the log views. Rebuilt_Units runs the same
            // rebuild script as the RW20 RebuildDevice property entry.
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.Reboot_Units, "/sbin/reboot");
            RW20ContextMenuLogCommands.Add(Enum.MenuItemSelection.Rebuilt_Units, "/opt/sbin/rebuild.sh");

            // RW10 adds -n to the download script. Four view selections share one log directory
            // template and choose the file through {0}.
            RW10ContextMenuLogCommands = new Dictionary<Enum.MenuItemSelection, string>();
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.Download_All_Logs, "/opt/sbin/getlogs.sh -n");
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Admin_Log, "tail -n +2  /var/log/tomcat/{0}");
            // This entry and the other two empty ones keep their selections present as keys, so a
            // lookup finds the key but gets no command text.
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Concurrent_Log, "");
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_EndUser_Log, "tail -n +2  /var/log/tomcat/{0}");
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Epiphany_Error_Log, "");
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_FirmwarePatches_Log, "tail -n +2  /home/appliance/backup/log/patches");
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_FrontPanel_Log, "tail -n +2  /var/log/tomcat/{0}");
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Jetty_Start_Log, "");
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Localhost_Log, " tail -n +2  /var/log/tomcat/{0}");
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Messages_Log, "tail -n +2  /var/log/messages");
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.View_Upgrade_Log, " tail -n +2  /home/appliance/backup/logs/upgrade.log");
            // Runs the same /usr/bin/wsrebuild.sh as the RW10 RebuildDevice property entry.
            RW10ContextMenuLogCommands.Add(Enum.MenuItemSelection.Rebuilt_Units, "/usr/bin/wsrebuild.sh");
        }
    }
}

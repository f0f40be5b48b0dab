/*
 * Sends three kinds of settings to one device per call: 802.1x authentication, RWAC sync connector
 * and room resource, and log upload over FTP. Each call runs on its own BackgroundWorker and
 * returns at once. The worker first reads the device version through ShellAccess, and stops if the
 * device is unreachable or too old. Otherwise it builds an option string with shell-quoted values
 * and passes it to ShellAccess.UpdateProperty under a named property. Progress is reported through
 * RegisterComplete on the current context-menu command, with the same number of calls on every
 * path within a method. Each outcome becomes an OpStatus added to the shared DeferredOps list
 * under _DeferLock.
 */
namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels {
    using System;
    using System.Windows.Input;
    using Fenvalor.Application.RWAdmin.Common;
    using Fenvalor.Application.RWAdmin.Services;
    using Microsoft.Practices.Prism.Events;
    using Unity;
    using System.ComponentModel;
    using Fenvalor.Application.RWAdmin.Common.Events;
    using System.IO;
    using System.Windows.Forms;

    public partial class FrontPanelViewModel : BaseViewModel
    {
        #region Private set implementations
        /// <summary>
        /// Wraps a value for use inside single quotes by POSIX shell rules. Each quote becomes '\''
        /// (close the quoted run, add an escaped quote, reopen it), so 'it'\''s' is joined back by
        /// a shell into it's. Null is returned as null, and callers add the surrounding quotes
        /// themselves.
        /// </summary>
        static string EscapeForSingleQuotes(string value)
        {
            return value == null ? value : value.Replace("'", "'\\''");
        }

        /// <summary>
        /// Escapes the four characters that keep a special meaning inside double quotes in a POSIX
        /// shell. Backslash is replaced first, because doing it later would double the backslashes
        /// added for the other three. Example: pay$ "x" becomes pay\$ \"x\". Null is returned as
        /// null.
        /// </summary>
        static string EscapeForDoubleQuotes(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("$", "\\$").Replace("`", "\\`");
        }

        /// <summary>
        /// Pushes the 802.1x settings in WPA802dot1xParameters to one device on a background
        /// worker. The worker checks the version, uploads any new certificate or key files, runs
        /// the wpaconfigure property with the built options and records an OpStatus. The result
        /// appears only in DeferredOps.
        /// </summary>
        void DoSend802dot1xSetting(string ip, string name, ShellAccess lShellAccess)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate(object o, DoWorkEventArgs e)
            {
                ThreadCommonParameters arguments = null;
                Response response = new Response();
                arguments = e.Argument as ThreadCommonParameters;
                bool bGetVerSuccess = false;

                string strresult = Properties.Resources.OperationSucess;
                string strDevFail = "";
                string strOpFail = "";
                string strVersion = "";
                try
                {
                    // An exception here is swallowed and leaves strDevFail empty, so the send goes
                    // on as if the version had passed. A status other than Success fails the
                    // device: ConnectionFailed gives the connection message, and any other status
                    // adds a Checking Version detail.
                    response = lShellAccess.GetDeviceVersion();
                    if (response.OperationStatus != Common.Enum.Status.Success)
                    {
                        strresult = Properties.Resources.OperationFailed;
                        if (response.OperationStatus == Common.Enum.Status.ConnectionFailed)
                            strDevFail = Properties.Resources.errMsgConnect;
                        else
                            strDevFail = AddToDetails(strDevFail, "Checking Version");
                    }
                    else
                    {
                        strVersion = response.Result;
                        if (Helper.CompareVersions(strVersion, "4.7.0.0") < 0)
                        {
                            strDevFail += "\nVersion does not support 802.1x";
                        }
                    }
                }
                catch
                {}
                // Every path through this worker calls RegisterComplete five times. On success
                // that is this call, two in the auth-type branch, one after the CA certificate and
                // one at the end. On failure it is this call and the four in the failure branch.
                RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                if (strDevFail.Length == 0)
                {
                    string argsToSet = "";
                    string fname1 = "";
                    string fname2 = "";
                    string fname3 = "";
                    if (WPA802dot1xParameters.bis_wpa_enable)
                    {
                        argsToSet += " -e \"true\"";
                    }
                    else
                    {
                        argsToSet += " -e \"false\"";
                    }
                    // The TLS version is matched by substring, with 1.2 tested before 1.1. Any
                    // text containing neither, including an empty string, sends 1.0.
                    if (WPA802dot1xParameters.wpa_tls_version.Contains("1.2"))
                    {
                        argsToSet += " -t \"1.2\"";
                    }
                    else if (WPA802dot1xParameters.wpa_tls_version.Contains("1.1"))
                    {
                        argsToSet += " -t \"1.1\"";
                    }
                    else
                    {
                        argsToSet += " -t \"1.0\"";
                    }
                    // PEAP is tested first, so a text naming both PEAP and TTLS sends PEAP. Both
                    // tunnelled types send the inner auth type, anonymous identity and username.
                    // Any other auth type falls to the TLS branch, which uses certificate files
                    // instead.
                    if (WPA802dot1xParameters.wpa_auth_type.Contains("PEAP") || WPA802dot1xParameters.wpa_auth_type.Contains("Tunneling TLS") || WPA802dot1xParameters.wpa_auth_type.Contains("TTLS"))
                    {
                        if (WPA802dot1xParameters.wpa_auth_type.Contains("PEAP"))
                        {
                            argsToSet += " -a \"PEAP\"";
                            // Any 0 in the PEAP version text selects version 0, e.g. Version 0.
                            // Everything else, including an empty string, selects 1.
                            if (WPA802dot1xParameters.wpa_peap_version.Contains("0"))
                            {
                                argsToSet += " -v \"0\"";
                            }
                            else
                            {
                                argsToSet += " -v \"1\"";
                            }
                        }
                        else if (WPA802dot1xParameters.wpa_auth_type.Contains("Tunneling TLS") || WPA802dot1xParameters.wpa_auth_type.Contains("TTLS"))
                        {
                            argsToSet += " -a \"TTLS\"";
                        }
                        argsToSet += " -n \"" + EscapeForDoubleQuotes(WPA802dot1xParameters.wpa_inner_auth_type) + "\"";
                        argsToSet += " -i \"" + EscapeForDoubleQuotes(WPA802dot1xParameters.wpa_anonymousidentity) + "\"";
                        argsToSet += " -u \"" + EscapeForDoubleQuotes(WPA802dot1xParameters.wpa_username) + "\"";
                        // A password still equal to the marker string is left out, so no -p option
                        // is sent. Any other password goes in single quotes, which a POSIX shell
                        // reads literally.
                        if (!WPA802dot1xParameters.wpa_password.Equals("_._._.n0-cHANGE-PW._._._"))
                        {
                            argsToSet += " -p '" + EscapeForSingleQuotes(WPA802dot1xParameters.wpa_password) + "'";
                        }
                        // These two calls match the two RegisterComplete calls the TLS branch
                        // makes around its file uploads.
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                    }
                    else
                    {
                        // TLS sends wpa_identity as the -u value, rather than wpa_username.
                        argsToSet += " -a \"TLS\"";
                        argsToSet += " -u \"" + EscapeForDoubleQuotes(WPA802dot1xParameters.wpa_identity) + "\"";
                        // The file is uploaded only when a path is set and does not start with
                        // "<existing> "; otherwise no -k option is added. An upload that returns
                        // false or throws adds Private Key to strOpFail, and that stops
                        // wpaconfigure from running.
                        if (!string.IsNullOrEmpty(WPA802dot1xParameters.wpa_PrivateKey) && !WPA802dot1xParameters.wpa_PrivateKey.StartsWith("<existing> "))
                        {
                            try
                            {
                                // The remote name keeps only the local extension, so
                                // C:\keys\dev.pem becomes /data/wpa/private_key.pem. Substring(1)
                                // drops the leading slash, and the option then reads
                                // /home/root/data/wpa/private_key.pem.
                                fname2 = "/data/wpa/private_key" + Path.GetExtension(WPA802dot1xParameters.wpa_PrivateKey);
                                if(UploadLocalFile(ip, lShellAccess, WPA802dot1xParameters.wpa_PrivateKey, fname2))
                                { 
                                    argsToSet += " -k \"/home/root/" + fname2.Substring(1) + "\"";
                                }
                                else
                                {
                                    strOpFail = AddToDetails(strOpFail, "Private Key");
                                }
                            }
                            catch
                            {
                                strOpFail = AddToDetails(strOpFail, "Private Key");
                            }
                        }
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                        // Same upload rule as the private key: the file is stored as client_cert
                        // plus the local extension and passed with -s.
                        if (!string.IsNullOrEmpty(WPA802dot1xParameters.wpa_UserCert) && !WPA802dot1xParameters.wpa_UserCert.StartsWith("<existing> "))
                        {
                            try
                            {
                                fname1 = "/data/wpa/client_cert" + Path.GetExtension(WPA802dot1xParameters.wpa_UserCert);
                                if (UploadLocalFile(ip, lShellAccess, WPA802dot1xParameters.wpa_UserCert, fname1))
                                { 
                                    argsToSet += " -s \"/home/root/" + fname1.Substring(1) + "\"";
                                }
                                else
                                {
                                    strOpFail = AddToDetails(strOpFail, "User Certificate");
                                }
                            }
                            catch
                            {
                                strOpFail = AddToDetails(strOpFail, "User Certificate");
                            }
                        }
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                        // The private key password uses the same marker check as -p and is sent
                        // single-quoted with -r.
                        if (!WPA802dot1xParameters.wpa_privatekey_password.Equals("_._._.n0-cHANGE-PW._._._"))
                        {
                            argsToSet += " -r '" + EscapeForSingleQuotes(WPA802dot1xParameters.wpa_privatekey_password) + "'";
                        }
                    }
                    // The CA certificate is handled after the branch, so it applies to every auth
                    // type. It is stored as ca_cert plus the local extension and passed with -c.
                    if (!string.IsNullOrEmpty(WPA802dot1xParameters.wpa_CACert) && !WPA802dot1xParameters.wpa_CACert.StartsWith("<existing> "))
                    {
                        try
                        {
                            fname3 = "/data/wpa/ca_cert" + Path.GetExtension(WPA802dot1xParameters.wpa_CACert);
                            if (UploadLocalFile(ip, lShellAccess, WPA802dot1xParameters.wpa_CACert, fname3))
                            { 
                                argsToSet += " -c \"/home/root/" + fname3.Substring(1) + "\"";
                            }
                            else
                            {
                                strOpFail = AddToDetails(strOpFail, "CA Certificate");
                            }
                        }
                        catch
                        {
                            strOpFail = AddToDetails(strOpFail, "CA Certificate");
                        }
                    }
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                    // Any upload failure skips wpaconfigure entirely and marks the device failed.
                    if (strOpFail.Length == 0)
                    { 
                        // The option string starts with a space, e.g. ' -e "true" -t "1.2" -a
                        // "TLS" -u "..."'.
                        response = lShellAccess.UpdateProperty("wpaconfigure", argsToSet);
                        if (response.ExitStatus != 0)
                        {
                            // Exit codes 1 to 12 each add the name of the setting that was
                            // refused. Other non-zero codes add no detail but still mark the
                            // device failed.
                            switch (response.ExitStatus)
                            {
                                case 1:
                                    strOpFail = AddToDetails(strOpFail, "Invalid Argument");
                                    break;
                                case 2:
                                    strOpFail = AddToDetails(strOpFail, "Null Argument");
                                    break;
                                case 3:
                                    strOpFail = AddToDetails(strOpFail, "WPA Enable");
                                    break;
                                case 4:
                                    strOpFail = AddToDetails(strOpFail, "TLS Version");
                                    break;
                                case 5:
                                    strOpFail = AddToDetails(strOpFail, "Authentication Type");
                                    break;
                                case 6:
                                    strOpFail = AddToDetails(strOpFail, "CA Certificate");
                                    break;
                                case 7:
                                    strOpFail = AddToDetails(strOpFail, "Inner Auth Type");
                                    break;
                                case 8:
                                    strOpFail = AddToDetails(strOpFail, "User Certificate");
                                    break;
                                case 9:
                                    strOpFail = AddToDetails(strOpFail, "Private Key");
                                    break;
                                case 10:
                                    strOpFail = AddToDetails(strOpFail, "Internal Error");
                                    break;
                                case 11:
                                    strOpFail = AddToDetails(strOpFail, "PEAP Version");
                                    break;
                                case 12:
                                    strOpFail = AddToDetails(strOpFail, "Username/Password");
                                    break;
                                default:
                                    break;
                            }
                            strresult = Properties.Resources.OperationFailed;
                        }
                    }
                    else
                    {
                        strresult = Properties.Resources.OperationFailed;
                    }
                    // This is the last progress call on the success path. It matches the last of
                    // the four calls in the failure branch.
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                }
                else
                {
                    strresult = Properties.Resources.OperationFailed;
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                }
                // Version failures come first in the detail text, followed by upload and exit-code
                // failures.
                OpStatus lopstat = new OpStatus(ip, name, strresult, strDevFail + strOpFail);
                // Each call runs its own worker, so every addition to the shared DeferredOps list
                // is bracketed by _DeferLock.
                _DeferLock.WaitOne();
                DeferredOps.Add(lopstat);
                _DeferLock.Release();
            };
            worker.RunWorkerAsync(new ThreadCommonParameters());

        }

        /// <summary>
        /// Pushes the RWAC sync connector settings, plus a room resource name and password, to one
        /// device on a background worker. The whole device runs under _GlobalSyncProceedLock, so
        /// concurrent calls take turns. GlobalSyncErrorCode carries the first stored test or
        /// configure result on to the devices that follow.
        /// </summary>
        void DoSendSyncSetting(string ip, string name, ShellAccess lShellAccess)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate(object o, DoWorkEventArgs e)
            {
                ThreadCommonParameters arguments = null;
                Response response = new Response();
                arguments = e.Argument as ThreadCommonParameters;

                string strresult = Properties.Resources.OperationSucess;
                string strDevFail = "";
                string strVersion = "";
                bool bGetVerSuccess = false;
                try
                {
                    response = lShellAccess.GetDeviceVersion();
                    if (response.OperationStatus != Common.Enum.Status.Success)
                    {
                        strresult = Properties.Resources.OperationFailed;
                        if (response.OperationStatus == Common.Enum.Status.ConnectionFailed)
                            strDevFail = Properties.Resources.errMsgConnect;
                        else
                            strDevFail = AddToDetails(strDevFail, "Checking Version");
                    }
                    else
                    {
                        strVersion = response.Result;
                        if (Helper.CompareVersions(strVersion, "4.8.0.0") < 0)
                        {
                            strDevFail += "\nVersion does not support RWAC Sync Setting";
                        }
                        else
                            bGetVerSuccess = true;
                    }
                }
                catch
                { }
                // Progress labels are built from the ip: Version here, then Config and Room Config
                // on every path, and EOO when the worker completes.
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " Version");
                string argsToSet = "";
                string strRoomName = "";
                string strRoomPW = "_._._.n0-cHANGE-PW._._._";

                _GlobalSyncProceedLock.WaitOne();
                try
                {
                // A stored code of -1 or 0 lets the device go ahead. Any other code fails it
                // without contacting it, and HandleSyncResponseCode text is added only when its
                // version was accepted. Example: if an earlier device stored 3, every later device
                // fails here with the text for 3.
                if (GlobalSyncErrorCode != -1 && GlobalSyncErrorCode != 0)
                {
                    if (bGetVerSuccess)
                        strDevFail += HandleSyncResponseCode(GlobalSyncErrorCode);
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " Config");
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " Room Config");
                    strresult = Properties.Resources.OperationFailed;
                }
                else
                {
                    if (bGetVerSuccess)
                    {
                        // With connector_skip set, no connector options are built, and the device
                        // only gets its room resource through syncresource below.
                        if (!ConnectorParameters.connector_skip)
                        {
                            if (ConnectorParameters.connector_enable)
                            {
                                argsToSet += " -e \"true\"";
                                argsToSet += " -r \"" + EscapeForDoubleQuotes(ConnectorParameters.connector_url) + "\"";
                                argsToSet += " -m \"" + EscapeForDoubleQuotes(ConnectorParameters.connector_authentication_mode) + "\"";
                                argsToSet += " -u \"" + EscapeForDoubleQuotes(ConnectorParameters.connector_username) + "\"";
                                if (!ConnectorParameters.connector_password.Equals("_._._.n0-cHANGE-PW._._._"))
                                {
                                    argsToSet += " -p '" + EscapeForSingleQuotes(ConnectorParameters.connector_password) + "'";
                                }
                                try
                                {
                                    // The poll interval is cut at its first space, so "15 minutes"
                                    // sends 15. With no space, IndexOf gives -1 and Substring
                                    // throws, so the catch sends the whole text instead.
                                    argsToSet += " -i \"" + EscapeForDoubleQuotes(ConnectorParameters.connector_poll_interval.Substring(0, ConnectorParameters.connector_poll_interval.IndexOf(' '))) + "\"";
                                }
                                catch
                                {
                                    argsToSet += " -i \"" + EscapeForDoubleQuotes(ConnectorParameters.connector_poll_interval) + "\"";
                                }
                                // Text containing true or yes in any case sends -t true. Anything
                                // else, including an empty string, sends false.
                                if (ConnectorParameters.connector_time_from_server.ToUpper().Contains("TRUE") || ConnectorParameters.connector_time_from_server.ToUpper().Contains("YES"))
                                {
                                    argsToSet += " -t \"true\"";
                                }
                                else
                                {
                                    argsToSet += " -t \"false\"";
                                }
                            }
                            else
                            {
                                argsToSet += " -e \"false\"";
                            }

                        }

                        // _GlobalPromptLock lets only one worker at a time show the dialog or read
                        // the CSV file. Exceptions inside are caught within the block, so the
                        // release below is still reached.
                        _GlobalPromptLock.WaitOne();
                        if (ConnectorParameters.connector_enable)
                        {
                            try
                            {
                                // If connector_prompt contains Prompt, the user is asked per
                                // device. Otherwise the room name and password come from
                                // connector_CSVFile. Cancelling the dialog adds a detail, and that
                                // keeps the room options out of the commands below.
                                if (ConnectorParameters.connector_prompt.Contains("Prompt"))
                                {
                                    SyncInfoPrompt temppanel = new SyncInfoPrompt();
                                    temppanel.IPAddr.Text = ip;
                                    temppanel.RWName.Text = name;
                                    temppanel.ResourceName.Text = ConnectorParameters.connector_room_ID;
                                    // An empty room password is replaced by the marker in the
                                    // shared ConnectorParameters. Later devices therefore see the
                                    // marker too, and the dialog opens with it.
                                    if (ConnectorParameters.connector_room_PW.Length == 0)
                                        ConnectorParameters.connector_room_PW = "_._._.n0-cHANGE-PW._._._";
                                    temppanel.ResourcePW.Text = ConnectorParameters.connector_room_PW;
                                    temppanel.Warning.Visible = !ConnectorParameters.connector_prompt.Contains("Prompt");
                                    temppanel.StartPosition = FormStartPosition.CenterParent;
                                    temppanel.ShowDialog();

                                    if (temppanel.DialogResult == DialogResult.OK)
                                    {
                                        strRoomName = temppanel.ResourceName.Text;
                                        strRoomPW = temppanel.ResourcePW.Text;

                                    }
                                    else
                                    {
                                        strDevFail = AddToDetails(strDevFail, "User did not complete Room Resource Setup");
                                    }
                                }
                                else
                                {
                                    // Reading stops at the first line whose key matches, or at end
                                    // of file. Any exception, such as a missing file, is swallowed
                                    // and leaves the room name empty and the password at the
                                    // marker.
                                    StreamReader stream = new StreamReader(ConnectorParameters.connector_CSVFile);
                                    string tempLine;
                                    int id;
                                    while (stream.Peek() != -1 && strRoomName.Length == 0)
                                    {
                                        tempLine = stream.ReadLine();
                                        // The key is the ip when connector_prompt contains RW IP,
                                        // and the device name otherwise. In both cases it must be
                                        // followed directly by a comma.
                                        if (tempLine.StartsWith((ConnectorParameters.connector_prompt.Contains("RW IP") ? ip : name) + ","))
                                        {
                                            // Fields are split by hand. For "dev1,Room A,
                                            // secret,x" the room is "Room A", and after leading
                                            // spaces are dropped the password is "secret". A line
                                            // with no password field keeps the marker, so no -y or
                                            // -p option is sent.
                                            id = tempLine.IndexOf(',');
                                            tempLine = tempLine.Substring(id + 1);
                                            id = tempLine.IndexOf(',');
                                            if (id >= 0)
                                            {
                                                strRoomName = tempLine.Substring(0, id);
                                                tempLine = tempLine.Substring(id + 1);
                                            }
                                            else
                                            {
                                                strRoomName = tempLine;
                                                tempLine = "";
                                            }

                                            if (tempLine.Length > 0)
                                            {
                                                while (tempLine.Length > 0 && tempLine[0] == ' ')
                                                {
                                                    tempLine = tempLine.Substring(1);
                                                }

                                                id = tempLine.IndexOf(',');
                                                if (id >= 0)
                                                {
                                                    strRoomPW = tempLine.Substring(0, id);

                                                }
                                                else
                                                    strRoomPW = tempLine;
                                            }
                                        }
                                    }
                                    stream.Close();
                                }
                            }
                            catch
                            { }
                        }
                        _GlobalPromptLock.Release();
                        if (!ConnectorParameters.connector_skip)
                        {

                            // Room options join the connector options only when the connector is
                            // enabled and nothing has failed so far, such as a cancelled dialog.
                            if (strDevFail.Length == 0 && ConnectorParameters.connector_enable)
                            {
                                argsToSet += " -x \"" + EscapeForDoubleQuotes(strRoomName) + "\"";
                                if (!strRoomPW.Equals("_._._.n0-cHANGE-PW._._._"))
                                {
                                    argsToSet += " -y '" + EscapeForSingleQuotes(strRoomPW) + "'";
                                }
                            }
                            // synctest runs first with the full options. syncconfigure runs with
                            // the same options only when the test exits 0. Either failure adds
                            // text from HandleSyncResponseCode, prefixed with Test: or Config:.
                            response = lShellAccess.UpdateProperty("synctest", argsToSet);
                            if (response.ExitStatus != 0)
                            {
                                strDevFail += ("Test:" + HandleSyncResponseCode(response.ExitStatus));
                                strresult = Properties.Resources.OperationFailed;
                            }
                            else
                            {
                                response = lShellAccess.UpdateProperty("syncconfigure", argsToSet);
                                if (response.ExitStatus != 0)
                                {
                                    strDevFail += ("Config:" + HandleSyncResponseCode(response.ExitStatus));
                                    strresult = Properties.Resources.OperationFailed;
                                }
                            }
                            // The first device to reach here while the code is still -1 stores its
                            // last exit status. A stored 0 lets the following devices proceed, and
                            // any other value makes them fail at the check above. Status 16 is
                            // never stored, so the next device runs its own test.
                            if (GlobalSyncErrorCode == -1)
                            {
                                if (response.ExitStatus != 16)
                                    GlobalSyncErrorCode = response.ExitStatus;
                            }
                            RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " Config");
                            RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " Room Config");
                        }
                        else
                        {
                            // With the connector skipped, Config is reported at once and the room
                            // resource goes through syncresource. That command uses -i and -p
                            // rather than -x and -y, and GlobalSyncErrorCode is not touched on
                            // this path.
                            RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " Config");
                            if (strDevFail.Length == 0)
                            {
                                argsToSet += " -i \"" + EscapeForDoubleQuotes(strRoomName) + "\"";

                                if (!strRoomPW.Equals("_._._.n0-cHANGE-PW._._._"))
                                {
                                    argsToSet += " -p '" + EscapeForSingleQuotes(strRoomPW) + "'";
                                }

                                response = lShellAccess.UpdateProperty("syncresource", argsToSet);
                                if (response.ExitStatus != 0)
                                {
                                    // Only codes 1 and 2 have detail text. Any non-zero code marks
                                    // the device failed.
                                    switch (response.ExitStatus)
                                    {
                                        case 1:
                                            strDevFail = AddToDetails(strDevFail, "Unknown/Invalid Parameter (on Room Resource)");
                                            break;
                                        case 2:
                                            strDevFail = AddToDetails(strDevFail, "Configuration Write Failure (on Room Resource)");
                                            break;
                                        default:
                                            break;
                                    }
                                    strresult = Properties.Resources.OperationFailed;
                                }
                            }
                            RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " Room Config");
                        }
                    }
                    else
                    {
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " Room Config");
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " Config");
                        strresult = Properties.Resources.OperationFailed;
                    }
                }
                }
                finally
                {
                    _GlobalSyncProceedLock.Release();
                }
                OpStatus lopstat = new OpStatus(ip, name, strresult, strDevFail);
                _DeferLock.WaitOne();
                DeferredOps.Add(lopstat);
                _DeferLock.Release();
            };
            // RunWorkerCompleted fires after DoWork ends, even when DoWork throws, so the EOO
            // label is reported for every device.
            worker.RunWorkerCompleted += delegate(object o, RunWorkerCompletedEventArgs e)
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, ip + " EOO");
            };
            worker.RunWorkerAsync(new ThreadCommonParameters());

        }

        void DoSendLogViaFTP(string ip, string name, ShellAccess lShellAccess)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate(object o, DoWorkEventArgs e)
            {
                ThreadCommonParameters arguments = null;
                Response response = new Response();
                arguments = e.Argument as ThreadCommonParameters;

                string strresult = Properties.Resources.OperationSucess;
                string strDevFail = "";
                string strVersion = "";
                try
                {
                    response = lShellAccess.GetDeviceVersion();
                    if (response.OperationStatus != Common.Enum.Status.Success)
                    {
                        strresult = Properties.Resources.OperationFailed;
                        if (response.OperationStatus == Common.Enum.Status.ConnectionFailed)
                            strDevFail = Properties.Resources.errMsgConnect;
                        else
                            strDevFail = AddToDetails(strDevFail, "Checking Version");
                    }
                    else
                    {
                        strVersion = response.Result;
                        if (Helper.CompareVersions(strVersion, "4.7.0.0") < 0)
                        {
                            strDevFail += "\nVersion does not support Logging Via FTP";
                        }
                    }
                }
                catch
                { }
                RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                if (strDevFail.Length == 0)
                {
                    string argsToSet = "";
                    if (LogViaFTPParameters.bisuploadLogEnabled_logUpload)
                    {
                        // -e is the first option, so it is written without the leading space the
                        // other options carry.
                        argsToSet += "-e true";
                        argsToSet += " -s \"" + EscapeForDoubleQuotes(LogViaFTPParameters.ftpLocation_logUpload) + "\"";
                        argsToSet += " -u \"" + EscapeForDoubleQuotes(LogViaFTPParameters.ftpUserName_logUpload) + "\"";
                        if (!LogViaFTPParameters.ftpPassword_logUpload.Equals("_._._.n0-cHANGE-PW._._._"))
                        {
                            argsToSet += " -p '" + EscapeForSingleQuotes(LogViaFTPParameters.ftpPassword_logUpload) + "'";
                        }
                    }
                    else
                    {
                        argsToSet += "-e false";
                    }
                    response = lShellAccess.UpdateProperty("logViaFTPConfigure", argsToSet);
                    if (response.ExitStatus != 0)
                    {
                        // Codes 1 and 4 both read Invalid Argument. Codes outside 1 to 4 add no
                        // detail but still fail the device.
                        switch (response.ExitStatus)
                        {
                            case 1:
                                strDevFail = AddToDetails(strDevFail, "Invalid Argument");
                                break;
                            case 2:
                                strDevFail = AddToDetails(strDevFail, "Enable/Disable Setting");
                                break;
                            case 3:
                                strDevFail = AddToDetails(strDevFail, "Required Information Missing");
                                break;
                            case 4:
                                strDevFail = AddToDetails(strDevFail, "Invalid Argument");
                                break;
                            default:
                                break;
                        }
                        strresult = Properties.Resources.OperationFailed;
                    }
                    else
                    {
                        try
                        {
                            // After a successful change on the device whose ip equals _IpAddress,
                            // and only when the command is not marked bDirect, the device's
                            // protocol configuration is read. It is published on IPGetConfig as
                            // ip:result, or as the bare ip if the read fails. Exceptions here are
                            // ignored and do not change the result.
                            if (ip.Equals(_IpAddress) && !_pContextMenuCommandEventsArgs.bDirect)
                            {
                                Response confResponse = lShellAccess.GetProtocolConf();
                                if (confResponse.OperationStatus == Common.Enum.Status.Success)
                                    _eventAggregator.GetEvent<IPGetConfig>().Publish(ip + ":" + confResponse.Result);
                                else
                                    _eventAggregator.GetEvent<IPGetConfig>().Publish(ip);
                            }
                        }
                        catch
                        { }
                    }
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                }
                else
                {
                    strresult = Properties.Resources.OperationFailed;
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command);
                }
                OpStatus lopstat = new OpStatus(ip, name, strresult, strDevFail);
                _DeferLock.WaitOne();
                DeferredOps.Add(lopstat);
                _DeferLock.Release();
            };
            worker.RunWorkerAsync(new ThreadCommonParameters());
        }
    }
    #endregion
}

/*
 * Runs administrative shell commands on RW10 and RW20 devices over SSH, and copies files from them
 * over SCP. Each outcome is reported in a Response carrying a status, standard output, exit code
 * and error text. Every command goes through ExecuteSimple or ExecuteCertStream: each opens a
 * fresh connection with Host, DeviceRootPassword and the PuttyUser app setting, runs one command
 * and disconnects. Higher-level methods first probe /etc/firmware.model and often
 * /etc/firmware.version, then pick a command template from the DevicePropertyCommands tables by
 * model, firmware level and key, fill it with string.Format and run it. The public CommandResponse
 * field is replaced on each ExecuteSimple, ExecuteCertStream and SCPDownload call, so the object a
 * method returns is often the same one that later catch blocks write their error status into.
 */
using System;
using System.Collections.Generic;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Renci.SshNet;
using System.Text;
using System.IO;
using System.Web;
using System.ComponentModel.Design;
using System.Web.Services;
namespace Fenvalor.Application.RWAdmin.Services
{
    public partial class ShellAccess 
    {
        #region Fields
        /// <summary>
        /// Shared result object. ExecuteSimple, ExecuteCertStream and SCPDownload assign a new
        /// Response here on entry and return it, so a response a caller got from ExecuteSimple is
        /// this very instance until the next such call. Catch blocks throughout the class write
        /// their error status into whatever instance the field holds at that moment.
        /// CheckConnection writes into it without replacing it first.
        /// </summary>
        public Response CommandResponse = new Response();
        #region Private

        private IDialogService _dialogService;
        #endregion

        #endregion
        #region Properties
        /// <summary>
        /// Host and DeviceRootPassword are read at every connect, so changing them between calls
        /// points the next command at another device or credential without building a new instance.
        /// </summary>
        public string Host { get; set; }
        public string DeviceRootPassword { get; set; }
       
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the connection details and the dialog service; no connection is opened until
        /// a method runs a command.
        /// </summary>
        public ShellAccess(string pHost, string pDevicePassword, IDialogService dialogService)
        {

            this.Host = pHost;
            this.DeviceRootPassword = pDevicePassword;
            _dialogService = dialogService;
        }
        #endregion

        #region Methods

     

        /// <summary>
        /// Tests reachability and credentials by opening an SSH session and closing it again,
        /// returning true when both succeed. On any exception the ref flag is set when the message
        /// begins with "Permission denied", so a caller can tell a rejected password from an
        /// unreachable host. CommandResponse is marked ConnectionFailed with the message, written
        /// into the existing instance.
        /// </summary>
        public bool CheckConnection(ref bool bPermissionDenied)
        {
            // Cleared first so that a successful check never leaves a permission flag from an
            // earlier call set.
            bPermissionDenied = false;
            try
            {
                // Every connection in this class logs in as the user named by the PuttyUser app
                // setting, with DeviceRootPassword as the password.
                using (SshClient client = new SshClient(this.Host, ConfigurationSettings.GetAppSetingValue("PuttyUser"), this.DeviceRootPassword))
                {
            
                    client.Connect();
                    client.Disconnect();
                    return true;
                }
               
            }
            catch (Exception exception)
            {
                // Only the message prefix is inspected, so any failure whose text starts with
                // "Permission denied" sets the flag, whatever the exception type.
                bPermissionDenied = exception.Message.StartsWith("Permission denied");

                RWExceptionHandler.HandleException(exception);
                CommandResponse.OperationStatus = Status.ConnectionFailed;
                CommandResponse.ErrorInfo = exception.Message;
                CommandResponse.ErrorMessage = exception.Message;
                return false;

            }
        }
        /// <summary>
        /// Execute a SSH command
        /// </summary>
        /// <param name="pCommand">Command To Run</param>
        public Response ExecuteSimple(string pCommand, bool bIgnoreErrorMessage = false)
        {
            
            try
            {
                // A fresh Response replaces the shared field on every call, so results of earlier
                // calls stay in the objects their callers already hold.
                CommandResponse = new Response();
                using (SshClient client = new SshClient(this.Host, ConfigurationSettings.GetAppSetingValue("PuttyUser"), this.DeviceRootPassword))
                {

                    try
                    {
                        // A connect failure is reported as ConnectionFailed rather than Error.
                        // Callers such as DownloadLog and GetDeviceType test for that status so
                        // they can pass it straight up instead of covering it with their own
                        // messages.
                        client.Connect();
                    }
                    catch (Exception ex)
                    {
                        CommandResponse.OperationStatus = Status.ConnectionFailed;
                        CommandResponse.ErrorInfo = ex.Message;
                        if (client != null) client.Disconnect();
                        return CommandResponse;
                    }

                    SshCommand command = client.CreateCommand(pCommand);
                    // SSHCommandDefaultTimeOut is read as minutes: TimeSpan(0, n, 0) is hours,
                    // minutes, seconds, so a setting of 5 allows five minutes per command. A
                    // non-numeric setting throws here and ends in the outer catch as Error.
                    int commandTimeout = Convert.ToInt32(ConfigurationSettings.GetAppSetingValue("SSHCommandDefaultTimeOut"));
                    command.CommandTimeout = new TimeSpan(0, commandTimeout, 0);
                    // Execute returns standard output, which becomes Result; standard error is
                    // read separately from command.Error below.
                    CommandResponse.Result = command.Execute();
                    CommandResponse.ExitStatus = command.ExitStatus;


                    // The command fails when its exit status is non-zero, or when anything was
                    // written to standard error unless bIgnoreErrorMessage is true. Example: exit
                    // 0 with a warning on stderr gives Failure by default but Success with
                    // bIgnoreErrorMessage true; exit 1 gives Failure either way.
                    if ((!string.IsNullOrEmpty(command.Error) && bIgnoreErrorMessage == false) || CommandResponse.ExitStatus != 0)
                    {
                        CommandResponse.OperationStatus = Status.Failure;
                        CommandResponse.ErrorInfo = command.Error;
                    }
                    else
                    {
                        CommandResponse.OperationStatus = Status.Success;

                    }
                    
                    client.Disconnect();
                    
                }
                return CommandResponse;
            }
            catch (Exception ex)
            {
               
                    // Covers failures after connecting, such as a command exceeding its timeout;
                    // the status becomes Error and the message goes to ErrorMessage.
                    RWExceptionHandler.HandleException(ex);
                    CommandResponse.OperationStatus = Status.Error;
                    CommandResponse.ErrorMessage = ex.Message;
                    // A message containing "has timed out" also sets ExitStatus to
                    // Constants.TIMEOUT_EXITSTATUS, so callers can tell a timeout from other
                    // errors by exit code alone.
                    if (ex.Message.Contains("has timed out"))
                    {
                        CommandResponse.ExitStatus = Constants.TIMEOUT_EXITSTATUS;
                    }
                
                
               

                return CommandResponse;
            }



        }

        /// <summary>
        /// Rewrites the first "jetty-6.1.3" in a command to the Jetty directory name for the given
        /// type. JETTY9 gives jetty-9-4-8, JETTY6 leaves the string alone, and JETTY8 or any other
        /// value gives jetty-8-1-14. Example: "ls /opt/jetty-6.1.3/logs" with JETTY8 finds the
        /// token at index 8, keeps "ls /opt/", appends "jetty-8-1-14" and then the text after the
        /// token, giving "ls /opt/jetty-8-1-14/logs".
        /// </summary>
        public string NewJetty(string lString,string lJetty)
        {
            try
            {
                if(lJetty!="JETTY6")
                {
                    int lToken = lString.IndexOf("jetty-6.1.3");

                    String newVersion = "jetty-8-1-14";

                    if (lJetty == "JETTY9")
                        newVersion = "jetty-9-4-8";

                    if (lToken != 0)
                    {
                        // 11 is the length of "jetty-6.1.3". When the token is absent, IndexOf
                        // returns -1, Substring throws, and the empty catch returns lString as it
                        // came in, so commands without the token pass through unchanged.
                        lString = lString.Substring(0, lToken) + newVersion + lString.Substring(lToken + 11);

                    }
          
                }
            }
            catch { }
            

            return lString;

        }

        /// <summary>
        /// Reads a device log chosen by menu item and returns the command output in Result. It
        /// works in five steps: determine the model, map the firmware version to a Jetty
        /// generation, refuse logs RW10 lacks, resolve file names by listing a directory for the
        /// view logs, and otherwise look up a fixed command by model. Each step returns early with
        /// its own Response on failure.
        /// </summary>
        public Response DownloadLog(MenuItemSelection  pValue)
        {
            try
            {

                string sModel = string.Empty;
                // Any successful output that does not contain "RW10" counts as RW20, including
                // empty output.
                Response rspnse = ExecuteSimple("cat /etc/firmware.model",false);

                if(rspnse.OperationStatus == Status.Success)
                {
                    if(rspnse.Result.Contains("RW10"))
                    {
                        sModel = "RW10";
                    }
                    else
                    {
                        sModel = "RW20";
                    }
                }
                else
                {
                    // ConnectionFailed is returned unchanged so the caller sees the connection
                    // error rather than the device-type message.
                    if (rspnse.OperationStatus == Status.ConnectionFailed)
                        return rspnse;

                    rspnse.Result = "Could not determine the device type";
                    rspnse.OperationStatus = Status.Failure;
                    rspnse.ErrorInfo = "Could not determine the device type";
                    return rspnse;

                }

                string sJettyType = string.Empty;
                rspnse = ExecuteSimple("cat /etc/firmware.version", false);

                if (rspnse.OperationStatus == Status.Success)
                {
                    // Versions that Helper.CompareVersions ranks at or above 4.8 map to JETTY9,
                    // those at or above 4.5 to JETTY8, and the rest to JETTY6. NewJetty later uses
                    // the result to rewrite paths in commands.
                    if(Helper.CompareVersions(rspnse.Result,"4.8")>=0)
                    {
                        sJettyType = "JETTY9";
                    }
                    else
                    {
                        if (Helper.CompareVersions(rspnse.Result, "4.5") >= 0)
                        {
                            sJettyType = "JETTY8";
                        }
 

                        else
                        {
                            sJettyType = "JETTY6";
                        }
                        
                    }

                }
                else
                {
                    if (rspnse.OperationStatus == Status.ConnectionFailed)
                        return rspnse;

                    rspnse.Result = "Could not determine the version of unit";
                    rspnse.OperationStatus = Status.Failure;
                    rspnse.ErrorInfo = rspnse.Result;
                    return rspnse;

                }

                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;



                // Admin, Director and WebSign log downloads are refused on RW10 with a new Failure
                // response before any further command is sent.
                if (pValue == MenuItemSelection.DownloadAdminLog || pValue == MenuItemSelection.DownloadDirectorLog || pValue == MenuItemSelection.DownloadWebSignLog)
                {
                    if(sModel=="RW10")
                    {
                        rspnse = new Response();
                        rspnse.OperationStatus = Status.Failure;
                        rspnse.ErrorInfo = "RW 10 device does not have such Logs.";
                        return rspnse;
                    }
                }


                if (pValue == MenuItemSelection.View_Admin_Log || pValue == MenuItemSelection.View_EndUser_Log || pValue == MenuItemSelection.View_FrontPanel_Log || pValue == MenuItemSelection.View_Localhost_Log)
                {
                    if (sModel == "RW10")
                    {
                        // On RW10 the four view logs live under /var/log/tomcat, and their exact
                        // file names are found by listing that directory.
                        sCommand = "ls /var/log/tomcat";
                        rspnse = ExecuteSimple(sCommand, false);
                        sCommand = string.Empty;
                        // The listing must contain "_app_admin_log" for any of the four view logs,
                        // not only the admin one. Otherwise the result is "Log File Not Found", or
                        // the ConnectionFailed response is passed through.
                        if (rspnse.OperationStatus == Status.Success && rspnse.Result.Contains("_app_admin_log"))
                        {
                            // ls prints one bare file name per line, so splitting on newline gives
                            // the candidate names; a trailing empty entry matches no key.
                            string[] sPaths =  rspnse.Result.Split('\n');
                            string sLogFile = string.Empty;
                           

                            // Each menu item maps to a substring that identifies its file in the
                            // listing.
                            switch (pValue)
                            {
                                case MenuItemSelection.View_Admin_Log:
                                    sLogFile = "_app_admin_log";
                                    break;

                                case MenuItemSelection.View_EndUser_Log:
                                    sLogFile = "_app_roombooker_log";
                                    break;
                                case MenuItemSelection.View_FrontPanel_Log:
                                    sLogFile = "websign";
                                    break;
                                case MenuItemSelection.View_Localhost_Log:
                                    sLogFile = "_access_log";
                                    break;
                            }
                            
                            // The first listed name containing the key fills {0} of the RW10
                            // template for this menu item, and later matches are ignored. Example:
                            // with key "websign", the first line containing it becomes the path
                            // argument.
                            foreach (string path in sPaths)
                            {
                                if(path.Contains(sLogFile))
                                {
                                    string sCommandFormat = string.Empty;
                                    devicePropertyCommands.RW10ContextMenuLogCommands.TryGetValue(pValue, out sCommandFormat);
                                    sCommand = string.Format(sCommandFormat, path);
                                    break;
                                }
                            }

                            rspnse = ExecuteSimple(sCommand, false);
                            // ReturnInformation carries the key substring that was used to pick
                            // the file.
                            rspnse.ReturnInformation = sLogFile;
                            return rspnse;
                        }

                        else
                        {
                            if (rspnse.OperationStatus == Status.ConnectionFailed)
                                return rspnse;

                            rspnse.Result = "Log File Not Found";
                            rspnse.OperationStatus = Status.Failure;
                            rspnse.ErrorInfo = "Log File Not Found";
                            return rspnse;
                        }
                    }


                }


                // RW20 localhost access logs have varying names, so the Jetty log directory is
                // listed, with its path rewritten for the device's Jetty generation.
                if(sModel=="RW20" && pValue == MenuItemSelection.View_Localhost_Log)
                {
                    sCommand = "ls /opt/jetty-6.1.3/logs";
                    sCommand= NewJetty(sCommand, sJettyType);

                    rspnse = ExecuteSimple(sCommand, false);
                    sCommand = string.Empty;
                    if (rspnse.OperationStatus == Status.Success && rspnse.Result.Contains("localhost_access"))
                    {
                        string[] sPaths = rspnse.Result.Split('\n');
                        string sLogFile = "localhost_access";
                        // All entries containing "localhost_access" are collected, sorted with the
                        // default string comparer, and the last one is taken. Example:
                        // "localhost_access_a.log" and "localhost_access_b.log" yield
                        // "localhost_access_b.log". The Contains check above guarantees at least
                        // one matching line, so Count-1 is a valid index.
                        List<string> sLogsavaialable = new List<string>();



                        foreach (string path in sPaths)
                        {
                            if (path.Contains(sLogFile))
                            {
                                sLogsavaialable.Add(path);
                            }

                        }
                        sLogsavaialable.Sort();
                        sLogFile = sLogsavaialable[sLogsavaialable.Count-1];
                        string sCommandFormat = string.Empty;
                        // The chosen name fills {0} of the RW20 template, and NewJetty then
                        // adjusts the Jetty directory in that template's path.
                        devicePropertyCommands.RW20ContextMenuLogCommands.TryGetValue(pValue, out sCommandFormat);
                        sCommand = string.Format(sCommandFormat, sLogFile);
                        sCommand = NewJetty(sCommand, sJettyType);
                       
                        rspnse = ExecuteSimple(sCommand, false);
                        // ReturnInformation carries the chosen file name. ClearLog fills the same
                        // View_Localhost_Log template's placeholder with its pFileName argument.
                        rspnse.ReturnInformation = sLogFile;
                        return rspnse;
                    }

                    else
                    {
                        if (rspnse.OperationStatus == Status.ConnectionFailed)
                            return rspnse;

                        rspnse.Result = "Log File Not Found";
                        rspnse.OperationStatus = Status.Failure;
                        rspnse.ErrorInfo = "Log File Not Found";
                        return rspnse;
                    }
                }


                // All remaining items, including RW20 view logs other than localhost, use a fixed
                // command from the model's table, rewritten for the Jetty generation.
                if (sModel == "RW20")
                {
                    devicePropertyCommands.RW20ContextMenuLogCommands.TryGetValue(pValue, out sCommand);
                }
                else
                {
                    devicePropertyCommands.RW10ContextMenuLogCommands.TryGetValue(pValue, out sCommand);
                }
                sCommand= NewJetty(sCommand, sJettyType);

                return ExecuteSimple(sCommand, false);

            }
            catch (Exception ex)
            {
                // Errors are written into the shared CommandResponse, which at this point is the
                // response of the most recent command this method ran.
                RWExceptionHandler.HandleException(ex);
                CommandResponse.ErrorMessage = ex.Message; CommandResponse.OperationStatus = Status.Error;
                return CommandResponse;
            }

        }
        /// <summary>
        /// Empties a log by deleting it and recreating it as an empty file with touch. The file is
        /// located the same way DownloadLog locates it. Unlike DownloadLog, the model comes from
        /// GetDeviceType, and any failure there, Failure included, is returned as is; the RW10
        /// refusal for Admin, Director and WebSign logs is not applied.
        /// </summary>
        public Response ClearLog(MenuItemSelection pValue, string pFileName)
        {
            try
            {

                string sModel = string.Empty;
                Response rspnse = GetDeviceType();

                if (rspnse.OperationStatus == Status.Success)
                {
                    if (rspnse.Result.Contains("RW10"))
                    {
                        sModel = "RW10";
                    }
                    else
                    {
                        sModel = "RW20";
                    }
                }
                else
                {
                    return rspnse;

                }

                string sJettyType = string.Empty;
                // The Jetty generation is derived with the same 4.8 and 4.5 thresholds as in
                // DownloadLog, so both methods resolve the same paths.
                rspnse = ExecuteSimple("cat /etc/firmware.version", false);

                if (rspnse.OperationStatus == Status.Success)
                {
                  

                    if (Helper.CompareVersions(rspnse.Result, "4.8") >= 0)
                    {
                        sJettyType = "JETTY9";
                    }
                    else if (Helper.CompareVersions(rspnse.Result, "4.5") >= 0)
                    {
                        sJettyType = "JETTY8";
                    }



                    else
                    {
                        sJettyType = "JETTY6";
                    }

                 

                }
                else
                {
                    if (rspnse.OperationStatus == Status.ConnectionFailed)
                        return rspnse;

                    rspnse.Result = "Could not determine the version of unit";
                    rspnse.OperationStatus = Status.Failure;
                    rspnse.ErrorInfo = rspnse.Result;
                    return rspnse;

                }

                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;

                if (pValue == MenuItemSelection.View_Admin_Log || pValue == MenuItemSelection.View_EndUser_Log || pValue == MenuItemSelection.View_FrontPanel_Log || pValue == MenuItemSelection.View_Localhost_Log)
                {
                    if (sModel == "RW10")
                    {
                        sCommand = "ls /var/log/tomcat";
                        rspnse = ExecuteSimple(sCommand, false);
                        sCommand = string.Empty;
                        // Same rule as in DownloadLog: the listing must show "_app_admin_log"
                        // before any of the four view logs can be cleared.
                        if (rspnse.OperationStatus == Status.Success && rspnse.Result.Contains("_app_admin_log"))
                        {
                            string[] sPaths = rspnse.Result.Split('\n');
                            string sLogFile = string.Empty;


                            switch (pValue)
                            {
                                case MenuItemSelection.View_Admin_Log:
                                    sLogFile = "_app_admin_log";
                                    break;

                                case MenuItemSelection.View_EndUser_Log:
                                    sLogFile = "_app_roombooker_log";
                                    break;
                                case MenuItemSelection.View_FrontPanel_Log:
                                    sLogFile = "websign";
                                    break;
                                case MenuItemSelection.View_Localhost_Log:
                                    sLogFile = "_access_log";
                                    break;
                            }

                            foreach (string path in sPaths)
                            {
                                if (path.Contains(sLogFile))
                                {
                                    string sCommandFormat = string.Empty;
                                    devicePropertyCommands.RW10ContextMenuLogCommands.TryGetValue(pValue, out sCommandFormat);
                                    sCommand = string.Format(sCommandFormat, path);
                                    break;
                                }
                            }
                            // Everything from the first '/' to the end of the read command is
                            // taken as the path. Example: "cat /var/log/tomcat/x_app_admin_log"
                            // becomes "rm /var/log/tomcat/x_app_admin_log". A template therefore
                            // has to end with the path and contain no '/' before it.
                            sCommand = "rm " + sCommand.Substring(sCommand.IndexOf("/"), sCommand.Length - sCommand.IndexOf("/"));
                            rspnse = ExecuteSimple(sCommand, false);
                            if (rspnse.OperationStatus == Status.Success)
                            {
                                // touch only runs after rm succeeded. Its path is cut from the rm
                                // command the same way, so it names exactly the file just deleted,
                                // e.g. "touch /var/log/tomcat/x_app_admin_log".
                                sCommand = "touch " + sCommand.Substring(sCommand.IndexOf("/"), sCommand.Length - sCommand.IndexOf("/"));
                                return ExecuteSimple(sCommand, false);

                            }
                            return rspnse;
                            
                        }

                        else
                        {
                            if (rspnse.OperationStatus == Status.ConnectionFailed)
                                return rspnse;

                            rspnse.Result = "Log File Not Found";
                            rspnse.OperationStatus = Status.Failure;
                            rspnse.ErrorInfo = "Log File Not Found";
                            return rspnse;
                        }                        

                    }
                }


                // The generic path covers RW20 view logs and every other menu item. Its template
                // comes from the model's table without any directory listing.
                if (sModel == "RW20")
                {
                    devicePropertyCommands.RW20ContextMenuLogCommands.TryGetValue(pValue, out sCommand);
                }
                else
                {
                    devicePropertyCommands.RW10ContextMenuLogCommands.TryGetValue(pValue, out sCommand);
                }

                // "rm " is applied to the unformatted template, so a {0} placeholder survives into
                // the rm command and is filled on the next step, only for the localhost log.
                sCommand = "rm " + sCommand.Substring(sCommand.IndexOf("/"), sCommand.Length - sCommand.IndexOf("/"));

                if(pValue==MenuItemSelection.View_Localhost_Log)
                {
                    sCommand = string.Format(sCommand, pFileName);
                }

                // NewJetty searches the whole string, so running it after "rm " was prepended
                // still finds and rewrites the Jetty directory.
                sCommand = NewJetty(sCommand, sJettyType);

                rspnse = ExecuteSimple(sCommand, false);
                if (rspnse.OperationStatus == Status.Success)
                {
                    // The touch path is cut from the already formatted and rewritten rm command,
                    // so it matches the deleted file exactly.
                    sCommand = "touch " + sCommand.Substring(sCommand.IndexOf("/"), sCommand.Length - sCommand.IndexOf("/"));
                    return ExecuteSimple(sCommand, false);

                }
                return rspnse;

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.OperationStatus = Status.Error;
                return CommandResponse;
            }
        }


        /// <summary>
        /// Runs the model's Download_All_Logs command, which produces an archive on the device, and
        /// returns in Result an FTP URL from which that archive can be fetched. Model detection and
        /// its failure handling match DownloadLog.
        /// </summary>
        public Response DownloadAllLogs()
        {
            try
            {

                string sModel = string.Empty;
                Response rspnse = ExecuteSimple("cat /etc/firmware.model",false);

                if (rspnse.OperationStatus == Status.Success)
                {
                    if (rspnse.Result.Contains("RW10"))
                    {
                        sModel = "RW10";
                    }
                    else
                    {
                        sModel = "RW20";
                    }
                }
                else
                {
                    if (rspnse.OperationStatus == Status.ConnectionFailed)
                        return rspnse;

                    rspnse.Result = "Could not determine the device type";
                    rspnse.OperationStatus = Status.Failure;
                    rspnse.ErrorInfo = "Could not determine the device type";
                    return rspnse;

                }

                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;

                if (sModel == "RW20")
                {
                    devicePropertyCommands.RW20ContextMenuLogCommands.TryGetValue(MenuItemSelection.Download_All_Logs, out sCommand);
                }
                else
                {
                    devicePropertyCommands.RW10ContextMenuLogCommands.TryGetValue(MenuItemSelection.Download_All_Logs, out sCommand);
                }
                // The response goes into the shared field, so later status and Result changes in
                // this method act on the object ExecuteSimple returned.
                CommandResponse=ExecuteSimple(sCommand, false); ;
                // On RW10, exit status 0 counts as success even when output on stderr made
                // ExecuteSimple report Failure.
                if(sModel== "RW10" && CommandResponse.ExitStatus==0)
                {
                    CommandResponse.OperationStatus = Status.Success;
                }
                if (CommandResponse.OperationStatus == Status.Success)
                {
                    if (sModel == "RW20")
                    {
                        string[] sstrings = CommandResponse.Result.Split(' ');
                        string sFinalSting = "rw20_logs_";
       
                        foreach (string str in sstrings)
                        {
                            if (str.Contains(sFinalSting))
                            {

                                string srFileName = string.Format(@"ftp://{1}/{2}", this.DeviceRootPassword, this.Host, str);
                                CommandResponse.Result = srFileName;
                                return CommandResponse;
                            }

                        }

                       
                    }
                    else
                    {
                        // RW10 places the archive under the fixed name bigzip.tar.gz, so the URL
                        // is built from Host without reading the command output.
                        string srFileName = string.Format(@"ftp://backup:BACKUP_PASSWORD_PLACEHOLDER@{0}/{1}", this.Host, "bigzip.tar.gz");
                        CommandResponse.Result = srFileName;
                        return CommandResponse;
                    }
                    // Reached only on RW20 when no token contained "rw20_logs_"; the command
                    // succeeded but no archive name could be found.
                    CommandResponse.OperationStatus = Status.Failure;
                    CommandResponse.ErrorInfo = "Failed to generate all logs file.";
                    CommandResponse.ErrorMessage = "Failed to generate all logs file.";

                    return CommandResponse;
                }
                else
                {
                    return CommandResponse;
                }

                


            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.OperationStatus = Status.Error;
                return CommandResponse;
            }
        }

        /// <summary>
        /// Sets one device property. The template is chosen by property key from the table for the
        /// model and firmware level, the value is normalised, placed into the template's {0}, and
        /// the result is run. httpsenforced and debuglogging go through EnableHTTPS and
        /// UpdateDebugLoggingLevel; every other property runs directly.
        /// </summary>
        public Response UpdateProperty(string pProperty,string pValue)
        {

            string sCommand = string.Empty;
            Response rspnse = new Response();
            string sDeviceType = string.Empty;
            string sFirmwareVersion = "0.0.0.0";

            try
            {
                Response deviceVersion = GetDeviceVersion();                
                sFirmwareVersion = deviceVersion.Result; 
            }
            catch
            {
                

            }
            

            try
            {
                
                rspnse = GetDeviceType();

                // If the device type cannot be read, that response is returned unchanged and no
                // property command is sent.
                if (rspnse.OperationStatus == Status.Success)
                {
                    DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();

                    if (rspnse.Result.Contains("RW10"))
                    {
                        sDeviceType = "RW10";
                        devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue(pProperty, out sCommand);
                    }
                    else
                    {
                        sDeviceType = "RW20";
                        if (Helper.CompareVersions(sFirmwareVersion, "4.7.0.0") >= 0)
                        {
                            devicePropertyCommands.UpdateRW47PlusPropertyCommands.TryGetValue(pProperty, out sCommand);

                        }

                        if (string.IsNullOrEmpty(sCommand))
                        {
                            devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue(pProperty, out sCommand);
                        }
                    }





                    // For the four free-text properties, the value is encoded with
                    // Encoding.Default, converted to UTF-8 bytes and decoded again with
                    // Encoding.Default, so each UTF-8 byte becomes one character. Example with
                    // Windows-1252 as the default: "é" (byte E9) becomes bytes C3 A9 and then the
                    // string "Ã©". ASCII text comes out unchanged.
                    if (pProperty == "roomname" || pProperty == "roomlocation" || pProperty == "roomphone" || pProperty=="facilitiesintheroom")
                    {

                        Encoding sWin1252 = Encoding.Default;
                        Encoding sUnicode = Encoding.UTF8;

                        byte[] sWin1252Bytes = sWin1252.GetBytes(pValue);

                        // convert it to a byte array of the UTF8 encoding
                        byte[] sUnicodeBytes = Encoding.Convert(sWin1252, sUnicode, sWin1252Bytes);

                        pValue = sWin1252.GetString(sUnicodeBytes);
                    }


                    /*Encrpyt Admin password if new build is between 4.6.0.0 to 4.8.0.16*/
                    try
                    {
                    if (pProperty == "adminpagepw")
                        {
                            if (Helper.CompareVersions(sFirmwareVersion, "4.6.0.0") >= 0 && Helper.CompareVersions(sFirmwareVersion, "4.8.0.16") <= 0)
                            {
                                pValue = Helper.AesEncryptData(pValue);
                            }
                        }
                    }
                    catch { }


                    // The UI's yes/no maps to https/http for httpsenforced and to true/false for
                    // ntp. Any other value is passed on as given.
                    if (pProperty == "httpsenforced")
                    {    
                        if(pValue.Equals("yes"))
                        {
                            pValue = "https";
                        }
                        else if(pValue.Equals("no"))
                        {
                            pValue = "http";
                        }
                    }

                    else if (pProperty == "ntp")
                    {
                        if (pValue.Equals("yes"))
                        {
                            pValue = "true";
                        }
                        else if (pValue.Equals("no"))
                        {
                            pValue = "false";
                        }
                    }
                    // The normalised value fills the template's {0} here, before routing, so the
                    // helpers receive a finished command.
                    sCommand = string.Format(sCommand, pValue);

                    rspnse = new Response();
                    // httpsenforced needs the certificate check in EnableHTTPS, and debuglogging
                    // needs the model-specific handling in UpdateDebugLoggingLevel; every other
                    // property is a single command.
                    if(pProperty== "httpsenforced")
                    {
                        rspnse = EnableHTTPS(sCommand, sDeviceType);
                    }
                    else if(pProperty== "debuglogging")
                    {
                        rspnse = UpdateDebugLoggingLevel(sCommand, sDeviceType);

                    }
                    else
                    {
                        rspnse = ExecuteSimple(sCommand, false);
                    }


                }


                return rspnse;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                rspnse.OperationStatus = Status.Error;
                rspnse.ErrorMessage = ex.Message;
                rspnse.ErrorInfo = ex.Message;
                return rspnse;
            }
        }


        /// <summary>
        /// Reads /etc/firmware.model and reduces Result to exactly "RW10" or "RW20", so callers can
        /// compare with Contains against those names. Any successful output without "RW10",
        /// including empty output, becomes "RW20". The returned object is the shared
        /// CommandResponse instance.
        /// </summary>
        public Response GetDeviceType()
        {
            Response rspnse = new Response();
            try
            {
                 rspnse = ExecuteSimple("cat /etc/firmware.model",false);

                if (rspnse.OperationStatus == Status.Success)
                {
                    if (rspnse.Result.Contains("RW10"))
                    {
                        rspnse.Result = "RW10";                        
                    }
                    else
                    {
                        rspnse.Result = "RW20";                        
                    }

                  
                }
                else
                {
                    // ConnectionFailed passes through. Other failures become Failure with an
                    // explanatory Result. Callers that skip the status check, such as RebuildUnit
                    // and GetProtocolConf, then find no "RW10" in that text and continue as RW20.
                    if (rspnse.OperationStatus == Status.ConnectionFailed)
                        return rspnse;

                    rspnse.Result = "Could not determine the device type";
                    rspnse.OperationStatus = Status.Failure;
                    rspnse.ErrorInfo = "Could not determine the device type";
                    return rspnse;


                }

                return rspnse;

            }
            catch (Exception ex)
            {
                // Exceptions are reported in a local Response and not in the shared field, so the
                // message stays with this call's result.
                rspnse.Result = "Could not determine the device type";
                rspnse.OperationStatus = Status.Error;
                rspnse.ErrorInfo = ex.Message;
                rspnse.ErrorMessage = ex.Message;
                return rspnse;
            }


        }


        /// <summary>
        /// Returns the raw content of /etc/firmware.version in Result. Only ConnectionFailed is
        /// rewritten into a Failure; other failures, such as a missing file, pass through with
        /// their own error. Callers feed Result to Helper.CompareVersions, usually inside a try
        /// block that swallows errors.
        /// </summary>
        public Response GetDeviceVersion()
        {
            Response rspnse = new Response();
            try
            {
                rspnse = ExecuteSimple("cat /etc/firmware.version",false);

                if (rspnse.OperationStatus != Status.ConnectionFailed)
                {
                    return rspnse;
                }

                rspnse.Result = "Could not determine the device type";
                rspnse.OperationStatus = Status.Failure;
                rspnse.ErrorInfo = "Could not determine the device type";
                return rspnse;

            }
            catch (Exception ex)
            {
                rspnse.Result = "Could not determine the device type";
                rspnse.OperationStatus = Status.Error;
                rspnse.ErrorInfo = ex.Message;
                rspnse.ErrorMessage = ex.Message;
                return rspnse;
            }


        }

        /// Reads the device's firmware patch list.
        public Response GetDevicePatch()
        {
            // Reads the patch list from /home/root/data/firmware.patches with the same
            // pass-through rule as GetDeviceVersion: only a connection failure is rewritten into a
            // Failure.
            Response rspnse = new Response();
            try
            {
                rspnse = ExecuteSimple("cat /home/root/data/firmware.patches", false);

                if (rspnse.OperationStatus != Status.ConnectionFailed)
                {
                    return rspnse;
                }

                rspnse.Result = "Could not determine the device type";
                rspnse.OperationStatus = Status.Failure;
                rspnse.ErrorInfo = "Could not determine the device type";
                return rspnse;

            }
            catch (Exception ex)
            {
                rspnse.Result = "Could not determine the device type";
                rspnse.OperationStatus = Status.Error;
                rspnse.ErrorInfo = ex.Message;
                rspnse.ErrorMessage = ex.Message;
                return rspnse;
            }


        }





        /*To flip https setting based on existing certificate */
        private Response EnableHTTPS(string pCommand, string pDeviceType)
        {

            // Only commands containing 'https' in single quotes check first for the device's
            // certificate file; all others, such as a switch to http, run directly. The
            // certificate path depends on the model, under /home/root for RW20 and /home/appliance
            // otherwise.
            try
            {
                if (pCommand.Contains("'https'"))
                {
                    Response rspns = new Response();

                    if (pDeviceType.Equals("RW20", StringComparison.InvariantCultureIgnoreCase))
                    {
                        rspns = ExecuteSimple("find /home/root/data/websign/ssl/certificate.cer",false);
                    }
                    else
                    {
                        rspns = ExecuteSimple("find /home/appliance/data/websign/ssl/certificate.cer",false);
                    }
                    // A ConnectionFailed from the lookup is returned as is. A successful find runs
                    // the switch. Any other outcome, such as find exiting non-zero because the
                    // file is missing, refuses the switch.
                    if (rspns.OperationStatus == Status.ConnectionFailed)
                    {
                        return rspns;
                    }
                    else if (rspns.OperationStatus == Status.Success)
                    {
                        return ExecuteSimple(pCommand,false);
                    }
                    else
                    {
                        // CommandResponse is the find command's response object here, so the
                        // Failure returned still carries find's error text in ErrorInfo.
                        CommandResponse.OperationStatus = Status.Failure;
                        return CommandResponse;
                    }
                    


                }
                else
                {
                    return ExecuteSimple(pCommand,false);
                }
                
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.OperationStatus = Status.Error;
                return CommandResponse;
            }
         



        }


        /*To Chnage debug loggin level */

        private Response UpdateDebugLoggingLevel(string pCommand, string pDeviceType)
        {
            Response rspns = new Response();
            try
            {                

                // On RW20 the formatted template from UpdateProperty is run as it is. On any other
                // model the template is only checked for the word "debug", and a fixed sed command
                // is built instead.
                if (pDeviceType.Equals("RW20", StringComparison.InvariantCultureIgnoreCase))
                {
                    rspns= ExecuteSimple(pCommand,false);
                }

                else
                {
                    // sed edits logger.properties in place, changing every 2 to 4 to turn debug
                    // logging on, or every 4 to 2 to turn it off. Example: a debug request
                    // produces "sed -i 's/2/4/g' /opt/init.d/logger.properties", and the g flag
                    // changes every occurrence of the digit on each line.
                    string strCmd = "sed -i 's/{0}/{1}/g' /opt/init.d/logger.properties";

                    if (pCommand.Contains("debug"))
                    {
                        strCmd = string.Format(strCmd, 2, 4);
                    }
                    else
                    {
                        strCmd = string.Format(strCmd, 4, 2);
                    }

                  
                    rspns = ExecuteSimple(strCmd,false);
                }

                return rspns;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                rspns.ErrorMessage = ex.Message;
                rspns.ErrorInfo = ex.Message;
                rspns.OperationStatus = Status.Error;
                return rspns;
            }
        }






        public Response RebootUnit()
        {
            try
            {
                // The reboot command always comes from the RW20 table, whatever the device model.
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand=string.Empty;
                devicePropertyCommands.RW20ContextMenuLogCommands.TryGetValue(MenuItemSelection.Reboot_Units, out sCommand);
                return ExecuteSimple(sCommand,false);
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not be able to reboot unit";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message; 
                CommandResponse.OperationStatus = Status.Error;
                return CommandResponse;
               
            }
        }

        public Response RefreshFrontpanel()
        {
  

            try
            {
                // Runs a fixed script path on the device, with no model check or template lookup.
                return ExecuteSimple("/opt/sbin/refresh_frontpanel.sh",false);
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not be able to refresh unit";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                CommandResponse.OperationStatus = Status.Error;
                return CommandResponse;

            }
        }
        public Response RebuildUnit()
        {
            Response rspnse = new Response();
            try
            {
                // The probe's status is not checked. Any Result without "RW10", including
                // GetDeviceType's failure text, takes the RW20 table.
                rspnse = GetDeviceType();
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                if(rspnse.Result.Contains("RW10"))
                {
                    devicePropertyCommands.RW10ContextMenuLogCommands.TryGetValue(MenuItemSelection.Rebuilt_Units, out sCommand);
                    rspnse=ExecuteSimple(sCommand,false);
                    return rspnse;
                }
                devicePropertyCommands.RW20ContextMenuLogCommands.TryGetValue(MenuItemSelection.Rebuilt_Units, out sCommand);
                return ExecuteSimple(sCommand,false);
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Not able to rebuild unit";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                // This catch pattern recurs below. If the earlier probe response had already
                // failed, its status, such as ConnectionFailed, is copied onto CommandResponse.
                // Otherwise, when it succeeded or is null, the status becomes Error.
                if (rspnse == null || rspnse.OperationStatus== Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;

            }
        }

        public Response GetProtocolConf()
        {
            Response rspnse=new Response();
            try
            {
                // As in RebuildUnit, the type probe's status is not checked, and the
                // "ProtocolConf" key is looked up in the table the Result text selects.
                rspnse = GetDeviceType();
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                if (rspnse.Result.Contains("RW10"))
                {
                    sCommand = string.Empty;
                    devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("ProtocolConf", out sCommand);
                    return ExecuteSimple(sCommand,false);
                }
                sCommand = string.Empty;
                devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("ProtocolConf", out sCommand);
                return ExecuteSimple(sCommand,false);
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to get protocol confing for unit";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }

        public Response CheckNTPServerSettings()
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                rspnse = GetDeviceType();
                // The settings command runs only when the type was read. Otherwise the probe's
                // response, with its ConnectionFailed or Failure status, is returned.
                if(rspnse.OperationStatus== Status.Success)
                {
                    // GetDeviceType's Result is exactly "RW10" or "RW20" after success, so testing
                    // for "RW20" here selects the same branch as a test for "RW10" would with the
                    // sides swapped.
                    if (rspnse.Result.Contains("RW20"))
                    {
                        devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("ntpConf", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    else
                    {
                        devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("ntpConf", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    return rspnse;
                }
                return rspnse;
             
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to chek NTP Settings";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus== Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }
        public Response CheckExchangeServerSettings()
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                // Reads the Exchange server settings through the model's "ExchangeServerSettings"
                // template, after a successful type probe.
                rspnse = GetDeviceType();
                if (rspnse.OperationStatus == Status.Success)
                {
                    if (rspnse.Result.Contains("RW20"))
                    {
                        devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("ExchangeServerSettings", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    else
                    {
                        devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("ExchangeServerSettings", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    return rspnse;
                }
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to chek Exchange Server Settings";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                // This catch copies the probe response's status as it is, with no null or success
                // check, so a successful probe followed by an exception reports Success.
                CommandResponse.OperationStatus = rspnse.OperationStatus;
                return CommandResponse;
            }
        }
        public Response CheckTimeFromServerServerSettings()
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                // Reads the "gettimefromserver" setting through the model's template, with the
                // same probe rule as the other Check methods.
                rspnse = GetDeviceType();
                if (rspnse.OperationStatus == Status.Success)
                {
                    if (rspnse.Result.Contains("RW20"))
                    {
                        devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("gettimefromserver", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    else
                    {
                        devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("gettimefromserver", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    return rspnse;
                }
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to chek Time From Server Settings";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }

        public Response CheckLastCommandStatus()
        {
            Response rspnse = new Response();
            try
            {
                // "echo $?" runs as its own command over a new connection, as every ExecuteSimple
                // call does. Result holds the shell's printed text.
                rspnse = ExecuteSimple("echo $?",false);
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to get status";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }

    
        public Response SetClock(string pDateTime)
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("SetClock", out sCommand);
                // The RW20 "SetClock" template is followed directly by the value in double quotes,
                // escaped by EscapeDoubleQuoted. Example: a"b is sent as "a\"b".
                rspnse = ExecuteSimple(sCommand+"\""+EscapeDoubleQuoted(pDateTime.ToString())+"\"",false);

                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to set clock";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }

        public Response SetTimeZone(string pTimeZone)
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("SetTimeZone", out sCommand);
                 // The RW20 "SetTimeZone" template is followed directly by the time zone text,
                 // without added quotes, and is run on every model.
                 rspnse = ExecuteSimple(sCommand + pTimeZone.ToString(),false);
                 //// TimeZone option not available on RW20 Setting page
                 if (rspnse.OperationStatus == Status.Success)
                 {

                     // After that succeeds, RW10 devices also run their own "timezone" template
                     // with the value in {0}. On RW20 the returned response is GetDeviceType's,
                     // with Result "RW20", not the time zone command's output.
                     rspnse = GetDeviceType();
                     if (rspnse.OperationStatus == Status.Success)
                     {
                         if (rspnse.Result.Contains("RW10"))
                         {
                             devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("timezone", out sCommand);
                             return ExecuteSimple(string.Format(sCommand, pTimeZone.ToString()),false);

                         }
                         
                     }
                 }
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to set timezone";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }
     


        public Response PushConfiguration()
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                // The "pushconfig" command always comes from the RW20 table, regardless of model.
                devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("pushconfig", out sCommand);
                rspnse = ExecuteSimple(sCommand,false);
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Not able to push configuration";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }

        }
        public Response WritePushConfiguration(string pMasterDeviceType, string pMasterDeviceIP, string pMasterDevicePwd, string pMasterDeviceProtocol)
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("pushconfig_writer", out sCommand);
                // For an RW10 master the template receives {0} master IP, {1} the ftpRW10Pwd app
                // setting and {2} the master password.
                if (pMasterDeviceType == "RW10")
                    sCommand = String.Format(sCommand, pMasterDeviceIP, ConfigurationSettings.GetAppSetingValue("ftpRW10Pwd"), pMasterDevicePwd);
                else
                {
                    if (pMasterDeviceProtocol.Equals("sftp"))
                    {
                        int x = sCommand.IndexOf("ftp:");
                        if (x > 0)
                        {
                            sCommand = sCommand.Substring(0, x) + "s" + sCommand.Substring(x);
                        }
                    }
                    // Non-RW10 masters receive PuttyUser as {1} in place of the RW10 FTP setting;
                    // {0} and {2} are the same as for RW10.
                    sCommand = String.Format(sCommand, pMasterDeviceIP, ConfigurationSettings.GetAppSetingValue("PuttyUser"), pMasterDevicePwd);
                }
             
                rspnse = ExecuteSimple(sCommand,false);
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to write configuration";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }


        }
        public Response CheckNTPServerAddressSettings()
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                // Reads the NTP server address through the model's "ntpServerSettings" template
                // after a successful type probe.
                rspnse = GetDeviceType();
                if (rspnse.OperationStatus == Status.Success)
                {
                    if (rspnse.Result.Contains("RW20"))
                    {
                        devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("ntpServerSettings", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    else
                    {
                        devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("ntpServerSettings", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    return rspnse;
                }
                return rspnse;

            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to chek NTP address settings";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }


        public Response SycWithNTPClock(string pNTPAddress)
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                rspnse = GetDeviceType();
                if (rspnse.OperationStatus == Status.Success)
                {
                    if (rspnse.Result.Contains("RW20"))
                    {
                        // The RW20 "Sync_NTP" template is run without the address. Only the RW10
                        // template receives pNTPAddress in its {0}.
                        devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("Sync_NTP", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    else
                    {
                        devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("Sync_NTP", out sCommand);
                        sCommand = string.Format(sCommand, pNTPAddress);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    return rspnse;
                }
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to chek NTP address settings";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;

            }
        }
        public Response ImportRootCert(string pFileName, string pDeviceType, string pAliceName)
        {
            Response rspnse = new Response();

           
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                
                // RW10 uses its "Certificate" template. Other types start from the RW20
                // "Certificate" template.
                if(pDeviceType.ToString()== "RW10")
                {
                    devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("Certificate", out sCommand);
                }
                else
                {
                    devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("Certificate", out sCommand);

                    try
                    {
                        Response deviceVersion = GetDeviceVersion();
                        if (Helper.CompareVersions(deviceVersion.Result, "4.5.0.0") >= 0)
                        {
                            devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("Certificate45Plus", out sCommand);

                        }

                    }
                    catch
                    {
                    }
                }
                // {0} receives the alias and {1} the file name, each wrapped in double quotes and
                // escaped by EscapeDoubleQuoted. The command then runs through ExecuteCertStream,
                // which adds " -noprompt".
                rspnse = ExecuteCertStream(String.Format(sCommand, "\"" + EscapeDoubleQuoted(pAliceName) + "\"", "\"" + EscapeDoubleQuoted(pFileName) + "\""));
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to import certificate";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;

            }
        }

    

    
        /// <summary>
        /// Runs a certificate import the way ExecuteSimple runs a command, with three differences.
        /// " -noprompt" is appended to the command. Success is judged by exit status alone, so
        /// stderr output does not fail it. A timeout is not mapped to TIMEOUT_EXITSTATUS.
        /// </summary>
        public Response ExecuteCertStream(string pCommand)
        {
           

            try
            {
                CommandResponse = new Response();
                using (SshClient client = new SshClient(this.Host, ConfigurationSettings.GetAppSetingValue("PuttyUser"), this.DeviceRootPassword))
                {

                    try
                    {
                        client.Connect();
                    }
                    catch (Exception ex)
                    {
                        CommandResponse.OperationStatus = Status.ConnectionFailed;
                        CommandResponse.ErrorInfo = ex.Message;
                        if (client != null) client.Disconnect();
                        return CommandResponse;
                    }
                    SshCommand command = client.CreateCommand(pCommand+ @" -noprompt");
                    int commandTimeout = Convert.ToInt32(ConfigurationSettings.GetAppSetingValue("SSHCommandDefaultTimeOut"));
                    command.CommandTimeout = new TimeSpan(0, commandTimeout, 0);
                    CommandResponse.Result = command.Execute();

                    
                    CommandResponse.ExitStatus = command.ExitStatus;
                    // On a non-zero exit, ErrorInfo joins standard output and standard error with
                    // a space, and Result and ErrorMessage hold the standard output.
                    if (CommandResponse.ExitStatus != 0)
                    {

                        CommandResponse.OperationStatus = Status.Failure;
                        CommandResponse.ErrorInfo = command.Result + " "+command.Error.ToString();
                        CommandResponse.ErrorMessage = command.Result;
                        CommandResponse.Result = command.Result;
                    }
                    else
                    {
                        
                            // On exit 0 the command output is discarded, and the fixed message
                            // "Certificate was added to keystore" is placed in Result,
                            // ErrorMessage and ErrorInfo alike.
                            CommandResponse.ErrorMessage = "Certificate was added to keystore";
                        CommandResponse.Result = "Certificate was added to keystore";
                        CommandResponse.ErrorInfo = "Certificate was added to keystore";
                        CommandResponse.OperationStatus = Status.Success;
                        
                    }
               

                  
                    client.Disconnect();

                }
                return CommandResponse;
            }
            catch (Exception ex)
            {

                RWExceptionHandler.HandleException(ex);
                // A status already set before the exception, for example Failure after a non-zero
                // exit, is kept; only Success turns into Error.
                if (CommandResponse == null || CommandResponse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = CommandResponse.OperationStatus;
                }
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;

                return CommandResponse;
            }



        }
    


        public Response RemoveFile(string pFileName)
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("FileRemove", out sCommand);
                // The file name fills {0} of the RW20 "FileRemove" template as given, on every
                // model.
                rspnse = ExecuteSimple(string.Format(sCommand, pFileName),false);
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to remove file";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }

        public Response CheckFileExists(string pFileName)
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("FileExist", out sCommand);
                // The outcome comes from the "FileExist" template's exit status and output, as
                // judged by ExecuteSimple.
                rspnse = ExecuteSimple(string.Format(sCommand, pFileName),false);
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to find file";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }

        public Response CreateBlankFile(string pFileName)
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("FileCreate", out sCommand);
                // The RW20 "FileCreate" template receives the file name in {0}, whatever the
                // model.
                rspnse = ExecuteSimple(string.Format(sCommand, pFileName),false);
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to create file";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }

        /// <summary>
        /// Copies the remote file pFileName to the local path pLocalPath over SCP, with the same
        /// credentials as the SSH commands. Success is set only after Download returns. Any
        /// exception after connecting is reported as Error with its message in ErrorMessage.
        /// </summary>
        public Response SCPDownload(string pLocalPath, string pFileName)
        {
            try
            {
                CommandResponse = new Response();
                using (ScpClient client = new ScpClient(this.Host, ConfigurationSettings.GetAppSetingValue("PuttyUser"), this.DeviceRootPassword))
                {

                    try
                    {
                        client.Connect();
                    }
                    catch (Exception ex)
                    {
                        // As in ExecuteSimple, connect failures are reported as ConnectionFailed
                        // so callers can tell them from transfer errors.
                        CommandResponse.OperationStatus = Status.ConnectionFailed;
                        CommandResponse.ErrorInfo = ex.Message;
                        if (client != null) client.Disconnect();
                        return CommandResponse;
                    }
                    FileInfo d1 = new FileInfo(pLocalPath);

                    client.Download(pFileName, d1);

                 
                    CommandResponse.OperationStatus = Status.Success;

                 
                  
  

                    // Returning inside the using block still disposes the client, which closes the
                    // connection on the success path.
                    return CommandResponse;
                }

            }
            catch (Exception ex)
            {

                RWExceptionHandler.HandleException(ex);
                if (CommandResponse == null || CommandResponse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = CommandResponse.OperationStatus;
                }
                CommandResponse.ErrorMessage = ex.Message;

                return CommandResponse;
            }

        }


        public Response AccessRightSet(string pFileName )
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
              
                    devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("AccessRights", out sCommand);
              
               
                // The RW20 "AccessRights" template receives the file name in {0}; no model check
                // is made.
                rspnse = ExecuteSimple(string.Format(sCommand, pFileName),false);
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to grant rights";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }

        public Response GetTimeZone()
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;
                /// return DeviceType
                rspnse = GetDeviceType();
                // The time zone query runs only after a successful type probe, using the model's
                // "Gettimezone" template.
                if (rspnse.OperationStatus == Status.Success)
                {
                    if (rspnse.Result.Contains("RW20"))
                    {
                        devicePropertyCommands.UpdateRW20PropertyCommands.TryGetValue("Gettimezone", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    else
                    {
                        devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("Gettimezone", out sCommand);
                        rspnse = ExecuteSimple(sCommand,false);
                    }
                    return rspnse;
                }
                return rspnse;

            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to chek timezone Settings";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }

        public Response ChangeRW10FolderOwner()
        {
            Response rspnse = new Response();
            try
            {
                DevicePropertyCommands devicePropertyCommands = DevicePropertyCommands.GetInstance();
                string sCommand = string.Empty;

                // The RW10 "ChangeFolderRights" template is run without checking the device model.
                devicePropertyCommands.UpdateRW10PropertyCommands.TryGetValue("ChangeFolderRights", out sCommand);


                rspnse = ExecuteSimple(sCommand,false);
                return rspnse;
            }
            catch (Exception ex)
            {
                CommandResponse.Result = "Could not able to change folder owner";
                CommandResponse.ErrorMessage = ex.Message;
                CommandResponse.ErrorInfo = ex.Message;
                if (rspnse == null || rspnse.OperationStatus == Status.Success)
                {
                    CommandResponse.OperationStatus = Status.Error;
                }
                else
                {
                    CommandResponse.OperationStatus = rspnse.OperationStatus;
                }
                return CommandResponse;
            }
        }


        public Response GetFileTransferProtocol()
        {
            Response rspnse = new Response();
            try
            {
                // The transfer protocol is read from a configuration file under
                // /home/root/data/websign; the answer is reduced to "sftp" or "ftp".
                rspnse = ExecuteSimple("cat /home/root/data/websign/File_Transfer_Protocol.conf",false);
                if (rspnse.OperationStatus == Status.Success)
                {
                    if(rspnse.Result.Contains("sftp"))
                    {
                        rspnse.Result = "sftp";

                        try
                        {
                            Response deviceVersion = GetDeviceVersion();
                            if (Helper.CompareVersions(deviceVersion.Result, "4.6.0.5") >= 0)
                            {
                                return rspnse;
                            }

                        }
                        catch
                        {
                           
                        }

                        rspnse.Result = "ftp";

                    }
                    else if (rspnse.Result.Contains("ftp"))
                    {
                        rspnse.Result = "ftp";
                    }
                    else 
                    {
                        rspnse.Result = "ftp";
                    }
                
                    
                }
                else
                {
                    // On a connection failure Result is still set to "ftp" while the status stays
                    // ConnectionFailed, so callers reading only Result get the ftp default.
                    if (rspnse.OperationStatus == Status.ConnectionFailed)
                    {
                        rspnse.Result = "ftp";
                        return rspnse;
                    }

                    // Other failures, such as an unreadable file, become Failure with an
                    // explanatory message in Result and ErrorInfo.
                    rspnse.Result = "Could not determine the file transfer protocol";
                    rspnse.OperationStatus = Status.Failure;
                    rspnse.ErrorInfo = "Could not determine the file transfer protocol";
                    return rspnse;


                }
                return rspnse;

            }
            catch (Exception ex)
            {
                rspnse.Result = "Could not determine the file transfer protocol";
                rspnse.OperationStatus = Status.Error;
                rspnse.ErrorInfo = ex.Message;
                rspnse.ErrorMessage = ex.Message;
                return rspnse;
            }
        }

        /// <summary>
        /// Escapes backslash, double quote, dollar and backtick with a backslash so the value stays
        /// literal inside a double-quoted shell argument. Null is returned as null.
        /// </summary>
        private static string EscapeDoubleQuoted(string pValue)
        {
            if (pValue == null)
                return pValue;

            // Backslashes are replaced first so those added by the later replacements are not
            // doubled. Example: a"b becomes a\"b; replacing backslashes last would turn it into
            // a\\"b.
            return pValue.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("$", "\\$").Replace("`", "\\`");
        }


        #endregion
    }
}

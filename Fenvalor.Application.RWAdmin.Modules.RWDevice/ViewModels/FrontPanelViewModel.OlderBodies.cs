/*
 * Runs commands chosen from a context menu against devices, with each command running on its own
 * BackgroundWorker, and reports the per-device results in the shared operation status view.
 * PushConfigDevices resets that view, stores the event args in _pContextMenuCommandEventsArgs,
 * starts the progress timer and opens the status dialog. The Do* methods call one or more
 * ShellAccess operations off the UI thread, build a detail string, and pass it to
 * AddCompletedMessage. Each of their completion handlers calls RegisterComplete with the command
 * read from _pContextMenuCommandEventsArgs, so that field must hold the current args before any
 * worker finishes. uploadFileWorker_DoWork applies admin password, NTP, certificate and reboot
 * steps in turn and returns its messages through e.Result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Services;
using System.Windows;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using System.Net.NetworkInformation;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System.Xml;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;




namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class FrontPanelViewModel : BaseViewModel
    {
        /// <summary>
        /// Prepares the status dialog for a new batch of devices: it resets the status view model,
        /// tags the batch with a session string, queues "ready" messages for the selected devices,
        /// starts the progress timer and opens the dialog. It calls none of the Do* methods itself.
        /// If any step throws, the exception goes to RWExceptionHandler, is logged, and an error
        /// dialog is shown in place of the status dialog.
        /// </summary>
        private void PushConfigDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                
                
                // Stored so that every worker's RunWorkerCompleted handler can read its Command
                // when it finishes. Replacing it while workers are still running changes the
                // command those workers report.
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                
                // The old collection is emptied first, so anything still holding a reference to it
                // also sees it empty. A new collection then replaces it for this batch.
                OperationStatusViewModel.StatusOfDevices.Clear();
                OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();
                // Sets the dialog's start state: processing is shown, OK is disabled, Cancel is
                // offered and has not been requested yet.
                OperationStatusViewModel.ShowProcessing = true;
                OperationStatusViewModel.EnableOK = false;
                OperationStatusViewModel.ShowCancel = true;
                OperationStatusViewModel.IsCancel = false;
                DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;
                // The current local time, as text, serves as the session tag passed to
                // AddReadyMessage for this batch.
                _Session = DateTime.Now.ToString();
                string session = _Session;
                this.AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), session);
                _bOperationStarted = false;
                // The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, so
                // the progress timer ticks every 10 ms.
                _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                _ProgressTimer.Start();
                // A fresh IDialogOptions is resolved from the Unity container on every call, so
                // the title and sizing set here don't carry over between dialogs.
                _dialogOptions = _container.Resolve<IDialogOptions>();
                _dialogOptions.DialogTitle = Properties.Resources.lblPushConfigHeader.ToString();
                _dialogOptions.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);


                
            }
            catch (Exception ex)
            {
                // Errors are reported in three ways: through RWExceptionHandler, to the log at
                // high priority, and in an error dialog shown to the user.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(Properties.Resources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);
                _dialogService.OpenErrorDialog(Properties.Resources.msgPartialUpdateErr.ToString());

            }
            finally
            {

            }
        }

       



        /// <summary>
        /// Reads the version and CRC values of one device on a new BackgroundWorker. The Do*
        /// methods below share this pattern. DoWork runs the shell command and calls
        /// AddCompletedMessage from the worker thread. Exceptions are caught inside DoWork, so when
        /// one occurs only a log entry is written and no completion message is added.
        /// RunWorkerCompleted still fires in every case, so each call reaches RegisterComplete
        /// exactly once.
        /// </summary>
        private void DoGetVersion_Units(string ip, string name, ShellAccess lShellAccess)
        {

            BackgroundWorker bwGetVersion = new BackgroundWorker();

            bwGetVersion.DoWork += delegate
            {
                try
                {
                    // No handlers are registered per command; see ResetRegistertedEvents.
                    this.ResetRegistertedEvents();
                    // GetBVersion returns a Response whose ConfigVersion, LocalCRC and CentralCRC
                    // fields are joined below. For example, values 12, A1 and A1 give
                    // "config_version: 12 | local_crc: A1 | central_crc: A1".
                    Response lResponse = lShellAccess.GetBVersion();
                    string lDetailing = "";
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        lDetailing = "config_version: " + lResponse.ConfigVersion +
                           " | local_crc: " + lResponse.LocalCRC +
                           " | central_crc: " + lResponse.CentralCRC;
                    }
                    else
                    {
                        // On failure the text comes from lShellAccess.CommandResponse, not from
                        // lResponse, so it shows the error the shell object recorded.
                        lDetailing = "   " + lShellAccess.CommandResponse.ErrorMessage.ToString();
                    }
                                     
                    this.AddCompletedMessage(ip, name, Properties.Resources.sGetVersion.ToString(), lDetailing);
                   
                }
                catch (Exception e)
                {
                    // Only the exception message is logged. The device gets no completion line for
                    // this command.
                    _logger.Log(e.Message.ToString(), Category.Exception, Priority.High);
                }
            };
            bwGetVersion.RunWorkerCompleted += delegate
            {
               // This reads _pContextMenuCommandEventsArgs when the worker finishes, not when it
               // starts, so the command reported is whatever that field holds at that moment.
               RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            };
            bwGetVersion.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilds a device's indexes on a background worker. Besides adding the status message,
        /// it also writes the outcome to the action log through _loogingService.
        /// </summary>
        private void DoRebuild_Units(string ip, string name, ShellAccess lShellAccess)
        {
            BackgroundWorker bwRebuildIndexes = new BackgroundWorker();

            bwRebuildIndexes.DoWork += delegate
            {
                try
                {
                    this.ResetRegistertedEvents();
                    Response lResponse = lShellAccess.RebuildUnit();
                    string lDetailing = "";
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        lDetailing = "  Rebuild Indexes completed suuceeded";
                    }
                    else
                    {
                        lDetailing = "   " + lShellAccess.CommandResponse.ErrorMessage.ToString();
                    }
                    // The action log entry is the resource header, a line break, then the same
                    // detail text that is shown in the status view.
                    _loogingService.LogAction(Properties.Resources.lblRebuildIndexesHeader.ToString() + "  \n " + lDetailing);
                    this.AddCompletedMessage(ip, name, Properties.Resources.sRebuildIndexes.ToString(), lDetailing);
                }
                catch (Exception e)
                {
                    _logger.Log(e.Message.ToString(), Category.Exception, Priority.High);
                }
            };
            bwRebuildIndexes.RunWorkerCompleted += delegate
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            };
            bwRebuildIndexes.RunWorkerAsync();
        }

        /// <summary>
        /// Reboots one device on a background worker, then records the result both in the action
        /// log and in the status view.
        /// </summary>
        private void DoReboot_Units(string ip, string name, ShellAccess lShellAccess)
        {

            BackgroundWorker bwRebootDevice = new BackgroundWorker();

            bwRebootDevice.DoWork += delegate
            {
                try
                {
                    this.ResetRegistertedEvents();
                    Response lResponse = lShellAccess.RebootUnit();
                    string lDetailing = "";
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        lDetailing = "   Reboot succeeded";

                    }
                    else
                    {
                        lDetailing = "   " + lShellAccess.CommandResponse.ErrorMessage.ToString();
                    }

                    _loogingService.LogAction(Properties.Resources.lblReboot.ToString() + "  \n " + lDetailing);
                    this.AddCompletedMessage(ip, name, Properties.Resources.sReboot.ToString(), lDetailing);
                }
                catch (Exception e)
                {
                    _logger.Log(e.Message.ToString(), Category.Exception, Priority.High);
                }
            };
            bwRebootDevice.RunWorkerCompleted += delegate
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            };
            bwRebootDevice.RunWorkerAsync();
        }

        /// <summary>
        /// Runs two commands one after the other on a single worker: ClearCustomization, then
        /// ClearAppData. The second command runs whether or not the first one succeeded. Each
        /// command adds its own status line, but RegisterComplete is still called only once, when
        /// the worker finishes.
        /// </summary>
        private void DoCustomization(string ip, string name, ShellAccess lShellAccess)
        {

            BackgroundWorker bwCustom = new BackgroundWorker();

            bwCustom.DoWork += delegate
            {
                try
                {
                    this.ResetRegistertedEvents();
                    Response lResponse = lShellAccess.ClearCustomization();
                    string lDetailing = "";
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        lDetailing = "   Clear customization succeeded";
                    }
                    else
                    {
                        lDetailing = "   " + lShellAccess.CommandResponse.ErrorMessage.ToString();
                    }
                                        
                    this.AddCompletedMessage(ip, name, Properties.Resources.sCustomization.ToString(), lDetailing);

                    // The registered events are reset again before the second command, just as
                    // before the first.
                    this.ResetRegistertedEvents();
                    lResponse = lShellAccess.ClearAppData();
                    lDetailing = "";
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        lDetailing = "   Clear logs & visitor data succeeded";
                    }
                    else
                    {
                        lDetailing = "   " + lShellAccess.CommandResponse.ErrorMessage.ToString();
                    }

                    // Only the ClearAppData result reaches the action log. The ClearCustomization
                    // result appears only in the status view.
                    _loogingService.LogAction(Properties.Resources.lblCustomization.ToString() + "  \n " + lDetailing);
                    this.AddCompletedMessage(ip, name, Properties.Resources.sClearAppData.ToString(), lDetailing);

                   
                }
                catch (Exception e)
                {
                    _logger.Log(e.Message.ToString(), Category.Exception, Priority.High);
                }
            };
            bwCustom.RunWorkerCompleted += delegate
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            };
            bwCustom.RunWorkerAsync();
        }

        public bool IsValidIP(string IP)
        {
            bool dotFlag = true;
            bool done = false;
            bool passedFirst = false;
            bool passedSecond = false;
            int charAfterDot = 0;

            // The branches test the latest state first because the earlier flags stay true once
            // set. For example, done is still true while the third part is being read.
            for (int i = 0; i < IP.Length; i++)
            {
                // Fourth part: up to three characters, it must not contain a dot, and reaching
                // its last character is the only way to return true.
                if (passedSecond)
                {
                    // In the fourth part a dot is rejected, and more than three characters are
                    // too. For example, "1.2.3.4567" fails on its fourth digit.
                    if (((IP[i] >= '0' && IP[i] <= '9') || (IP[i] == '.')))
                    {
                        charAfterDot++;
                        if (charAfterDot > 3 || IP[i] == '.')
                        {
                            return false;
                        }
                        if (i == IP.Length - 1)
                        {
                            return true;
                        }
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }

                else if (passedFirst)
                {
                    if (((IP[i] >= '0' && IP[i] <= '9') || (IP[i] == '.')))
                    {
                        charAfterDot++;
                        // charAfterDot counts the dot as well. A limit of 4 therefore allows up to
                        // three digits before the dot, and a count of 1 on a dot means the part
                        // has no digits, as in "1..2.3".
                        if (charAfterDot > 4 || (IP[i] == '.' && charAfterDot == 1))
                        {
                            return false;
                        }
                        if (IP[i] == '.')
                        {
                            passedSecond = true;
                            charAfterDot = 0;
                            continue;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                else if (done)
                {
                    if (((IP[i] >= '0' && IP[i] <= '9') || (IP[i] == '.')))
                    {
                        charAfterDot++;
                        if (charAfterDot > 4 || (IP[i] == '.' && charAfterDot == 1))
                        {
                            return false;
                        }
                        if (IP[i] == '.')
                        {
                            passedFirst = true;
                            charAfterDot = 0;
                            continue;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (dotFlag)
                {
                    if (((IP[i] >= '0' && IP[i] <= '9') || (IP[i] == '.')))
                    {
                        charAfterDot++;
                        if (charAfterDot > 4 || (IP[i] == '.' && charAfterDot == 1))
                        {
                            return false;
                        }
                        if (IP[i] == '.')
                        {
                            done = true;
                            charAfterDot = 0;
                            continue;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Reached whenever the loop ends without deciding: an empty string, fewer than three
            // dots, or a string ending right after its third dot, such as "1.2.3.".
            return false;
        }

        /// <summary>
        /// Fetches a device's configuration over FTP into a file whose name is built from the
        /// device's model and serial data. The name string must contain a space, or lNames[1]
        /// throws. The GetModelAndSerial text must split into at least five '-' parts, and its
        /// fifth part must contain a '/'. If either condition fails, the exception is caught and
        /// only logged, with no status line for the device.
        /// </summary>
        private void DoSNMP(string ip, string name, ShellAccess lShellAccess)
        {

            BackgroundWorker bwSNMP = new BackgroundWorker();

            bwSNMP.DoWork += delegate
            {
                try
                {
                    this.ResetRegistertedEvents();

                    string[] lNames = name.Split(' ');
                    string lFriendlyName = lNames[0] + "_" + lNames[1] + "_Config.txt";
                    string filename = lShellAccess.GetModelAndSerial();
                    
                    // The parts are taken by position: the company from the text before the first
                    // '/' of part 0, the vendor type from the text after the first '/' of part 1,
                    // and the serial from part 4 up to its last '/'.
                    string[] filearray = filename.Split('-');


                    string[] checkcompany = filearray[0].Split('/');


                    string[] checkVendorType= filearray[1].Split('/');


                    int m_characters = filearray[4].LastIndexOf('/');
                    string serial = filearray[4].Substring(0, m_characters).ToString();

                    // This is the default name, used when the company or serial checks below don't
                    // apply. Its spaces become underscores on the next line.
                    lFriendlyName = checkVendorType[1].ToString() + "_" + serial + "_Config.txt";
                    lFriendlyName = lFriendlyName.Replace(" ", "_").ToString();

                    // The model-specific names apply only when the company part matches exactly
                    // and the trimmed serial is longer than six characters. The last six
                    // characters of the untrimmed serial are then used; for example, serial
                    // "RW0012345678" gives "345678".
                    if (checkcompany[0].ToString() == "Fenvalor")
                    {

                        if (serial.ToString().Trim().Length > 6)
                        {

                            string strSerial = serial.ToString().Substring(serial.Length - 6);

                            string GetDeviceModelPV = lShellAccess.GetDeviceModelPV();

                            // GetDeviceModelPV is split on '='. Element [1] is read only in the
                            // RoomWizard and Resource Panel branches, so a reply without '='
                            // throws only in those two branches.
                            string[] arryDeviceModelPV = GetDeviceModelPV.Split('=');

                            if (checkVendorType[1].ToString() == "Fenvalor RoomWizard")
                            {
                                // The RoomWizard name puts the model value right before the serial
                                // tail, with no underscore. If the model value is blank, the
                                // default name from above is kept.
                                if (arryDeviceModelPV[1].ToString().Trim().Length > 0)
                                {
                                    lFriendlyName = arryDeviceModelPV[1].ToString() + strSerial.ToString() + "_Config.txt";
                                    lFriendlyName = lFriendlyName.Replace(" ", "_").ToString();
                                }

                            }
                            else if (checkVendorType[1].ToString() == "Fenvalor Sidekick")
                            {
                                // Example: "Fenvalor Sidekick" with serial tail "234567" gives
                                // "Fenvalor Sidekick_234567_Config.txt", then the space replace
                                // and the prefix removal below give "Sidekick_234567_Config.txt".
                                lFriendlyName = checkVendorType[1].ToString() + "_" + strSerial + "_Config.txt";
                            }
                            else if (checkVendorType[1].ToString() == "Fenvalor Resource Panel")
                            {
                                // Unlike the RoomWizard branch, this one does not check the model
                                // value for blanks before using it.
                                lFriendlyName = arryDeviceModelPV[1].ToString() + "_" + strSerial + "_Config.txt";
                            }
                            else if (checkVendorType[1].ToString() == "Fenvalor Display Sync")
                            {
                                // This name has no "Fenvalor_" with an underscore, so the prefix
                                // removal below leaves it unchanged.
                                lFriendlyName = "FenvalorDisplaySync_" + strSerial + "_Config.txt";
                            }
                            lFriendlyName = lFriendlyName.Replace(" ", "_").ToString();
                        }
                        
                    }
                    // Every "Fenvalor_" is removed whatever the branch, including names that
                    // didn't go through the company check. For example,
                    // "Fenvalor_RoomWizard_345678_Config.txt" becomes
                    // "RoomWizard_345678_Config.txt".
                    lFriendlyName = lFriendlyName.Replace("Fenvalor_", "");
                    lFriendlyName = lFriendlyName.Replace(" ", "_").ToString();

                    
                        // The file name and the DevicePuttyuser setting are passed to
                        // GetConfigFromFTP. On failure, the text shown comes from this call's own
                        // Response, not from lShellAccess.CommandResponse as in the other
                        // commands.
                        Response lResponse = lShellAccess.GetConfigFromFTP(lFriendlyName, Properties.Settings.Default.DevicePuttyuser.ToString());

                        if (lResponse.OperationStatus == Status.Success)
                        {
                            this.AddCompletedMessage(ip, name, Properties.Resources.sSNMP.ToString(), Properties.Resources.msgProcessCommandForExist.ToString());
                        }
                        else
                        {
                            this.AddCompletedMessage(ip, name, Properties.Resources.sSNMP.ToString(), lResponse.ErrorMessage.ToString());
                        }
                }
                catch (Exception e)
                {
                    _logger.Log(e.Message.ToString(), Category.Exception, Priority.High);
                }
            };
            bwSNMP.RunWorkerCompleted += delegate
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            };
            bwSNMP.RunWorkerAsync();
        }
        /// <summary>
        /// Appends one issue on a new line, indented three spaces. An empty start value first gets
        /// the header "Issue(s) with:". Example: ("", "Invalid URL") gives "Issue(s) with:\n
        /// Invalid URL". A null pDetails throws on the Length check.
        /// </summary>
        private string AddToDetails(string pDetails, string pAddition)
        {
            string lRetVaule = pDetails;

            if (lRetVaule.Length == 0)
            {
                lRetVaule = "Issue(s) with:";
            }
            lRetVaule = lRetVaule + "\n   " + pAddition;

            return lRetVaule;
        }

        /// <summary>
        /// Fetches a device's log archive over FTP, using the same position-based parsing and the
        /// same exception cases as DoSNMP. The file name ends in "_RwLog", a timestamp and ".log".
        /// "hh" is a 12-hour hour with no AM/PM marker, so 03:00 and 15:00 both give "03".
        /// DateTime.Now is read again in each branch that builds a name.
        /// </summary>
        private void DoWPA(string ip, string name, ShellAccess lShellAccess)
        {

            BackgroundWorker bwWPA = new BackgroundWorker();

            bwWPA.DoWork += delegate
            {
                try
                {
                    this.ResetRegistertedEvents();

                    string[] lNames = name.Split(' ');
                    string lFriendlyName = lNames[0] + "_" + lNames[1] + "_RwLog" + DateTime.Now.ToString("yyyyMMddhhmmss").ToString() + ".log";
                    string filename = lShellAccess.GetModelAndSerial();
                  
                    string[] filearray = filename.Split('-');
                    string[] checkcompany = filearray[0].Split('/');
                    string[] checkVendorType = filearray[1].Split('/');
                    int m_characters = filearray[4].LastIndexOf('/');
                    string serial = filearray[4].Substring(0, m_characters).ToString();

                  
                    // Unlike DoSNMP, no "Fenvalor_" removal follows. The Sidekick branch therefore
                    // yields names such as "Fenvalor_Sidekick_345678_RwLog20240101030000.log", and
                    // non-matching devices keep the name built from the first two words of the
                    // device name.
                    if (checkcompany[0].ToString() == "Fenvalor")
                    {

                        if (serial.ToString().Trim().Length > 6)
                        {

                            string strSerial = serial.ToString().Substring(serial.Length - 6);

                            string GetDeviceModelPV = lShellAccess.GetDeviceModelPV();

                            string[] arryDeviceModelPV = GetDeviceModelPV.Split('=');

                            if (checkVendorType[1].ToString() == "Fenvalor RoomWizard")
                            {
                                if (arryDeviceModelPV[1].ToString().Trim().Length > 0)
                                {
                                    lFriendlyName = arryDeviceModelPV[1].ToString() + strSerial.ToString() + "_RwLog" + DateTime.Now.ToString("yyyyMMddhhmmss").ToString() + ".log";
                                    lFriendlyName = lFriendlyName.Replace(" ", "_").ToString();
                                }
                                
                            }
                            else if (checkVendorType[1].ToString() == "Fenvalor Sidekick")
                            {
                                lFriendlyName = checkVendorType[1].ToString() + "_" + strSerial + "_RwLog" + DateTime.Now.ToString("yyyyMMddhhmmss").ToString() + ".log";
                            }
                            else if (checkVendorType[1].ToString() == "Fenvalor Resource Panel")
                            {
                                lFriendlyName = arryDeviceModelPV[1].ToString() + "_" + strSerial + "_RwLog" + DateTime.Now.ToString("yyyyMMddhhmmss").ToString() + ".log";
                            }
                            else if (checkVendorType[1].ToString() == "Fenvalor Display Sync")
                            {
                                lFriendlyName = "FenvalorDisplaySync_" + strSerial + "_RwLog" + DateTime.Now.ToString("yyyyMMddhhmmss").ToString() + ".log";
                            }
                            lFriendlyName = lFriendlyName.Replace(" ", "_").ToString();
                        }
                    }
                    
                        // On success, the text shown is a resource message followed by the
                        // Response's ConfigVersion text. On failure, it is the Response's own
                        // ErrorMessage.
                        Response lResponse = lShellAccess.GetLogsFromFTP(lFriendlyName, Properties.Settings.Default.DevicePuttyuser.ToString());
                        if (lResponse.OperationStatus == Status.Success)
                        {
                            this.AddCompletedMessage(ip, name, Properties.Resources.sWPA.ToString(), Properties.Resources.msgProcessLogsForExist.ToString() + " " + lResponse.ConfigVersion.ToString());
                        }
                        else
                        {
                            this.AddCompletedMessage(ip, name, Properties.Resources.sWPA.ToString(), lResponse.ErrorMessage.ToString());
                        }
                   
                }
                catch (Exception e)
                {
                    _logger.Log(e.Message.ToString(), Category.Exception, Priority.High);
                }
            };
            bwWPA.RunWorkerCompleted += delegate
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            };
            bwWPA.RunWorkerAsync();
        }

        /// <summary>
        /// Reports a device's synchronization state. GetConnectorInformation must succeed first;
        /// then the "syncconfigured" property is read. A value of exactly "0" gives one "not
        /// synchronized" line. Any other value gives the connector information line plus a second
        /// line from GetConnectorStatus. If the property reply has no /Command/value node, the
        /// exception is caught and only logged.
        /// </summary>
        private void DoSync(string ip, string name, ShellAccess lShellAccess)
        {

            BackgroundWorker bwSync = new BackgroundWorker();

            bwSync.DoWork += delegate
            {
                try
                {
                    this.ResetRegistertedEvents();
                    Response lResponse = lShellAccess.GetConnectorInformation();
                    string lDetailing = "";
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        // The property name is appended to the getProperty command string, and the
                        // reply is parsed as XML so that /Command/value can be read.
                        XmlNode lNode = lShellAccess.SendRequestAndParseResponse(Constants.SSHCommandStrings.getProperty + "syncconfigured=");
                        if (lNode.SelectSingleNode("/Command/value").InnerText == "0")
                        {
                            lDetailing = "   Device is not synchronized ";
                            this.AddCompletedMessage(ip, name, Properties.Resources.RoomSyncLbl.ToString(), lDetailing);
                        }
                        else
                        {
                            lDetailing = "   Device synchronization:" + (lResponse.ConfigVersion);
                            this.AddCompletedMessage(ip, name, Properties.Resources.RoomSyncLbl.ToString(), lDetailing);
                            lResponse = lShellAccess.GetConnectorStatus();
                            if (lResponse.OperationStatus == Status.Success)
                            {
                                lDetailing = "   " + lResponse.ConfigVersion;
                                this.AddCompletedMessage(ip, name, Properties.Resources.RoomSyncLbl.ToString(), lDetailing);
                            }
                            else
                            {
                                lDetailing = "   " + lShellAccess.CommandResponse.ErrorMessage.ToString();
                                this.AddCompletedMessage(ip, name, Properties.Resources.RoomSyncLbl.ToString(), lDetailing);
                            }
                        }
                    }
                    else
                    {
                        lDetailing = "   " + lShellAccess.CommandResponse.ErrorMessage.ToString();
                        this.AddCompletedMessage(ip, name, Properties.Resources.RoomSyncLbl.ToString(), lDetailing);
                    }

                    // Only the last detail text built above reaches the action log, even when two
                    // status lines were added.
                    _loogingService.LogAction(Properties.Resources.lblConnectorStatus.ToString() + "  \n " + lDetailing);
                    

                }
                catch (Exception e)
                {
                    _logger.Log(e.Message.ToString(), Category.Exception, Priority.High);
                }
            };
            bwSync.RunWorkerCompleted += delegate(object o, RunWorkerCompletedEventArgs e)
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            };
            bwSync.RunWorkerAsync();
        }

        /// <summary>
        /// Turns a numeric sync response code from 1 to 16 into a message. Each message is built
        /// with AddToDetails from an empty string, so each one starts with the "Issue(s) with:"
        /// header. For example, 2 gives "Issue(s) with:\n   Invalid URL". Any other code, including
        /// 0, gives an empty string.
        /// </summary>
        private string HandleSyncResponseCode(int resp)
        {
            string strResponse = "";
            switch (resp)
            {
                case 1:
                    strResponse = this.AddToDetails(strResponse, "Invalid Enable Argument");
                    break;
                case 2:
                    strResponse = this.AddToDetails(strResponse, "Invalid URL");
                    break;
                case 3:
                    strResponse = this.AddToDetails(strResponse, "Invalid Authentication Mode");
                    break;
                case 4:
                    strResponse = this.AddToDetails(strResponse, "Username/Password");
                    break;
                case 5:
                    strResponse = this.AddToDetails(strResponse, "Invalid Poll Interval");
                    break;
                case 6:
                    strResponse = this.AddToDetails(strResponse, "Invalid Get Time from Server Argument");
                    break;
                case 7:
                    strResponse = this.AddToDetails(strResponse, "Configuration Write Failure");
                    break;
                case 8:
                    strResponse = this.AddToDetails(strResponse, "Unknown/Invalid Parameter");
                    break;
                case 9:
                    strResponse = this.AddToDetails(strResponse, "Server url should start with http/https.");
                    break;
                case 10:
                    strResponse = this.AddToDetails(strResponse, "SSO mode is only valid for Lotus server.");
                    break;
                case 11:
                    strResponse = this.AddToDetails(strResponse, "Server connection failed due to invalid authentication parameter.");
                    break;
                case 12:
                    strResponse = this.AddToDetails(strResponse, "Server not reachable or Invalid connector url.");
                    break;
                case 13:
                    strResponse = this.AddToDetails(strResponse, "Connector detected invalid authentication mode.");
                    break;
                case 14:
                    strResponse = this.AddToDetails(strResponse, "Connector not able to connect with remote server.");
                    break;
                case 15:
                    strResponse = this.AddToDetails(strResponse, "Unknown error code received.");
                    break;
                case 16:
                    strResponse = this.AddToDetails(strResponse, "Invalid certificate received from connector.");
                    break;
            }

            return strResponse;
        }


        /// <summary>
        /// Moves a device's log archives to FTP on a background worker. First it reads the object
        /// key property to choose the opening detail text, asking the user for confirmation in one
        /// case. It then runs DownloadAllLogs and appends that result on a new line. The combined
        /// text goes to both the action log and the status view.
        /// </summary>
        private void DoLogViaFTP(string ip, string name, ShellAccess lShellAccess)
        {

            BackgroundWorker bwLogViaFTP = new BackgroundWorker();

            bwLogViaFTP.DoWork += delegate
            {
                try
                {
                    this.ResetRegistertedEvents();
                    string lDetailing = "";
                    XmlNode lObjectKeyNode = lShellAccess.SendRequestAndParseResponse(Fenvalor.Application.RWAdmin.Common.Constants.SSHCommandStrings.cmdPropertiesObjectKey);
                    if (lObjectKeyNode.SelectSingleNode("/Command/value") != null)
                    {
                        if(lObjectKeyNode.SelectSingleNode("/Command/value").InnerText == null)
                        {
                            lDetailing = "   RW Log Archives Moved Successfully to FTP Location";
                        }
                        else
                        {
                            // The value is split on '='. Element [1] is read only when element [0]
                            // equals "PropObjKey", because the || stops before reaching it
                            // otherwise. The dialog appears only when the key is "PropObjKey" and
                            // its number differs from Constants.highvalueObjectkeyPropertiesTXT.
                            string[] lObjectKeyStrArray = lObjectKeyNode.SelectSingleNode("/Command/value").InnerText.Split('=');
                            if (lObjectKeyStrArray[0] != "PropObjKey" || Helper.ConvertToInt64(lObjectKeyStrArray[1]) == Constants.highvalueObjectkeyPropertiesTXT)
                            {
                                lDetailing = "   RW Log Archives Moved Successfully to FTP Location";
                            }
                            else
                            {

                                // MessageBox.Show is called here on the BackgroundWorker thread,
                                // and the worker waits at this line until the user answers.
                                MessageBoxResult msgResult = MessageBox.Show("Device object for property.txt is greater than predefined value in ftp server. Still continue to move log archive to FTP Location?", "", MessageBoxButton.YesNo);
                                if (msgResult == MessageBoxResult.Yes)
                                {
                                    lDetailing = "   RW Log Archives Moved Successfully to FTP Location";
                                }
                                else
                                {
                                    lDetailing = "   RW Log Archives  not Moved to FTP Location";

                                }
                            }
                        }


                    }
                    else
                    {
                        lDetailing = "  RW Log Archives Moved Successfully to FTP Location";
                    }
                    Response lResponse = lShellAccess.DownloadAllLogs();
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        if (lResponse.ErrorMessage != null)
                        {
                            string[] lValidateResponse = new string[3];
                            // The message is cut at each "Operation Complete..." marker. With
                            // exactly two markers there are three pieces, and only the middle one
                            // is kept. For example, "a Operation Complete... b Operation
                            // Complete... c" keeps " b ". Any other count appends the whole
                            // message.
                            lValidateResponse = lResponse.ErrorMessage.Split(new string[] { "Operation Complete..." }, StringSplitOptions.None);

                            if (lValidateResponse.Length == 3)
                            {
                                lDetailing = lDetailing.ToString() + "\n" + "   " + lValidateResponse[1];
                            }
                            else
                            {
                                lDetailing = lDetailing.ToString() + "\n" + "   " + lResponse.ErrorMessage.ToString();
                            }

                        }

                    }
                    else
                    {
                        lDetailing = lDetailing.ToString() + "\n" + "   " + lShellAccess.CommandResponse.ErrorMessage.ToString();
                    }
                    _loogingService.LogAction(Properties.Resources.lblLogViaFTP.ToString() + "  \n " + lDetailing );
                    this.AddCompletedMessage(ip, name, Properties.Resources.sLogViaFTP.ToString(), lDetailing);

                    
                }
                catch (Exception e)
                {
                    _logger.Log(e.Message.ToString(), Category.Exception, Priority.High);
                }
            };
            bwLogViaFTP.RunWorkerCompleted += delegate
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            };
            bwLogViaFTP.RunWorkerAsync();
        }

        /// <summary>
        /// Asks one device to generate authentication on a background worker, then reports success
        /// or the shell's recorded error in the status view. Unlike the rebuild and reboot
        /// commands, it writes nothing to the action log.
        /// </summary>
        private void DoGenAuth(string ip, string name, ShellAccess lShellAccess)
        {

            BackgroundWorker bwGenAuth = new BackgroundWorker();

            bwGenAuth.DoWork += delegate
            {
                try
                {
                    this.ResetRegistertedEvents();
                    Response lResponse = lShellAccess.GetGenerateAuthentication();

                    string lDetailing = "";
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        lDetailing = "   Generate Authentication succeeded";
                    }
                    else
                    {
                        lDetailing = "   " + lShellAccess.CommandResponse.ErrorMessage.ToString();
                    }
                                        
                    this.AddCompletedMessage(ip, name, Properties.Resources.sGenAuthentication.ToString(), lDetailing);
                }
                catch (Exception e)
                {
                    _logger.Log(e.Message.ToString(), Category.Exception, Priority.High);
                }
            };
            bwGenAuth.RunWorkerCompleted += delegate
            {
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            };
            bwGenAuth.RunWorkerAsync();
        }

        private void DoAnalytics(string ip, string name, ShellAccess lShellAccess)
        { 
          
        }

        private bool UploadLocalFile(string lDeviceIpAddress, ShellAccess lShellAccess, string localfilename, string RWfilename)
        {
            try
            {
                string sDestinationPath = string.Empty;
                string puttyUser = string.Empty;
                Response lResponse = null;
                sDestinationPath = "ftp://" + lDeviceIpAddress + RWfilename;
                // The user name comes from the PuttyUser application setting, and the password
                // from the ShellAccess's DeviceRootPassword.
                puttyUser= ConfigurationSettings.GetAppSetingValue("PuttyUser").ToString();
                lResponse = lShellAccess.GetFileTransferProtocol();
                if (lResponse.Result.Equals("sftp"))
                {
                    sDestinationPath = sDestinationPath.Replace("ftp://", "sftp://");
                }
                bool bRes = false;
                try
                {
                    {
                        
                       if (lResponse != null && lResponse.Result.Equals("sftp"))
                       {
                           // The same protocol result picks the helper, so the scheme in
                           // sDestinationPath and the helper used always agree.
                           bRes = Helper.UploadFileToServerUsingSFTP(sDestinationPath, puttyUser, lShellAccess.DeviceRootPassword.ToString(), localfilename, true,null);
                       }
                       else
                       {
                            bRes = Helper.UploadFileToServer(sDestinationPath, puttyUser, lShellAccess.DeviceRootPassword.ToString(), localfilename, true, null);
                        }

                        if (bRes)
                        {
                            return true;
                        }
                       
                    }

                }
                catch (Exception exam)
                {
                    RWExceptionHandler.HandleException(exam);
                    return false;
                }
            }
            catch (Exception e)
            {
                RWExceptionHandler.HandleException(e);
                _logger.Log(Properties.Resources.msgUpCertiFileEx.ToString(), Category.Exception, Priority.High);
                return false;
            }

            return false;
        }

        /// <summary>
        /// DoWork handler that applies, in order: the admin page password, the NTP server address,
        /// then either a certificate upload or a reboot. Each step runs only when its input is
        /// non-blank, and each appends a line to lThreadObject.Message. The value in MasterDeviceIP
        /// is what gets written to adminpagepw, and MasterDevicePWD to ntpserveraddress.
        /// RegisterComplete is called three times, on this worker thread rather than in a
        /// completion handler.
        /// </summary>
        private void uploadFileWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ThreadCommonParameters lThreadObject = null;
            Response lResponse = new Response();
            try
            {
                lThreadObject = e.Argument as ThreadCommonParameters;
                
                string certificatePath = lThreadObject.Param1;
                string certificatePwd = lThreadObject.Param2;

                string lDevice_IpAddress = lThreadObject.DeviceIP;
                string lDevice_Name = lThreadObject.DeviceName;

                string _message = string.Empty;

                string deviceIP = lThreadObject.MasterDeviceIP;
                string RootPassword = lThreadObject.MasterDevicePWD;
                string deviceType = lThreadObject.DeviceType;
                ShellAccess lShellAccess = lThreadObject.ShellAccess;
                // Step 1 runs only for a non-blank value. Its message distinguishes a Failure
                // status, explained as a wrong password or no connection, from any other
                // non-success status.
                if (deviceIP.ToString().Trim().Length > 0)
                {
                    lResponse = lShellAccess.UpdateProperty("adminpagepw", (deviceIP));
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        lThreadObject.Message = "Admin password value update done";
                    }
                    else if (lResponse.OperationStatus == Status.Failure)
                    {
                        lThreadObject.Message = "Admin password value update fail. Either password is incorrect or could not connect to device.";
                    }
                    else
                    {
                        lThreadObject.Message = "Admin password update fail";
                    }
                }
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                // Step 2 writes an action log entry before changing the NTP address. Each NTP
                // message is added after a line break when Message already holds text, or becomes
                // the whole message otherwise.
                if (RootPassword.ToString().Trim().Length > 0)
                {
                    _loogingService.LogAction(string.Format(Resources.NtpAddress.ToString(), (lDevice_IpAddress.ToString() + Helper.GetName(lDevice_IpAddress, lDevice_Name))));
                    lResponse = lShellAccess.UpdateProperty("ntpserveraddress", (RootPassword));
                    if (lResponse.OperationStatus == Status.Success)
                    {
                        if (lThreadObject.Message.Length > 0)
                            lThreadObject.Message = lThreadObject.Message + Environment.NewLine + "NTP server address update done";
                        else
                            lThreadObject.Message = "NTP server address update done";
                    }
                    else if (lResponse.OperationStatus == Status.Failure)
                    {
                        if (lThreadObject.Message.Length > 0)
                            lThreadObject.Message = lThreadObject.Message + Environment.NewLine + "NTP server setting update fail. Either password is incorrect or could not connect to device.";
                        else
                            lThreadObject.Message = "NTP server setting update fail. Either password is incorrect or could not connect to device.";
                    }
                    else
                    {
                        if (lThreadObject.Message.Length > 0)
                            lThreadObject.Message = lThreadObject.Message + Environment.NewLine + "NTP server setting update fail";
                        else
                            lThreadObject.Message = "NTP server setting update fail";
                    }
                   
                }
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                if (certificatePath.Trim().Length > 0)
                {
                    // UploadCertificateProcess receives lResponse by ref and can replace it. On
                    // failure, the resulting status picks between two resource texts, and both
                    // follow that response's ErrorMessage.
                    if (!UploadCertificateProcess(lDevice_IpAddress, certificatePath, certificatePwd, lShellAccess, ref lResponse, ref _message, lDevice_Name))
                    {
                        if (lThreadObject.Message.Length > 0)
                            lThreadObject.Message += Environment.NewLine;
                        if (lResponse.OperationStatus == Status.Failure)
                        {
                            lThreadObject.Message += lResponse.ErrorMessage + Environment.NewLine + Resources.errMsgUpCert.ToString();
                        }
                        else
                        {
                            lThreadObject.Message += lResponse.ErrorMessage + Environment.NewLine + Resources.msgUpCertiFail.ToString();
                        }
                    }
                    else
                    {
                        // On success the response is overwritten to Success, with the "done"
                        // resource formatted with an empty argument. RebootMessage is set here
                        // without calling RebootUnit in this method.
                        lResponse.OperationStatus = Status.Success;
                        lResponse.ErrorMessage = string.Format(Resources.msgUpCertiDone.ToString(), string.Empty);
                        lResponse.ErrorInfo = string.Format(Resources.msgUpCertiDone.ToString(), string.Empty);
                        if (lThreadObject.Message.Length > 0)
                            lThreadObject.Message = lThreadObject.Message + Environment.NewLine + string.Format(Resources.msgUpCertiDone.ToString(), string.Empty);
                        else
                            lThreadObject.Message = string.Format(Resources.msgUpCertiDone.ToString(), string.Empty);
                        
                        lThreadObject.RebootMessage = Resources.msgRebootOpr.ToString();
                    }
                }
                else
                {
                    // Without a certificate, the device reboots only if at least one of the two
                    // property updates was attempted. When nothing was set, no reboot happens and
                    // RebootMessage stays untouched.
                    if (deviceIP.ToString().Trim().Length > 0 || RootPassword.ToString().Trim().Length > 0)
                    {
                        lResponse = lShellAccess.RebootUnit();
                        if (lResponse.OperationStatus == Status.Success)
                        {
                            lThreadObject.RebootMessage = Resources.msgRebootOpr.ToString();
                        }
                        else if (lResponse.OperationStatus == Status.Failure)
                        {
                            lThreadObject.RebootMessage = Resources.errMsgUpReboot.ToString();
                        }
                        else
                        {
                            lThreadObject.RebootMessage = Resources.msgRebootFail.ToString();
                        }
                    }
                }
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

                // The response returned is from whichever step ran last: certificate, reboot, NTP
                // or admin password. If no step ran, it is the empty Response created at the
                // start.
                lThreadObject.SSHCommandResponse = lResponse;
                e.Result = lThreadObject;
                
            }
            catch (Exception excp)
            {
                // When an exception occurs, e.Result is never set, so the completion handler
                // receives no ThreadCommonParameters.
                RWExceptionHandler.HandleException(excp);
                _logger.Log(Properties.Resources.msgUpCertiFileEx.ToString(), Category.Exception, Priority.High);
            }
        }
    }
}

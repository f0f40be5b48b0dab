/*
 * Loads one section of a device's settings (status, configuration or properties) in the
 * background, stores the rows in the matching tab, and reports the outcome of an SSH command that
 * changed a single property. GetPropertiesOfSpecificDevice hands the load to a PropertiesWorker on
 * a BackgroundWorker, with the status bar's busy indicator turned on inside DoWork and off on
 * completion. GetServiceResponse picks the DeviceProperties service call for a section, and
 * UpdateDeviceStatus puts rows into DeviceStatus, DeviceConfig or DeviceProperty while keeping one
 * loaded flag per section. NotifyStartingOperation and NotifyResult write "loading" and "loaded"
 * messages to the status bar and the action log. HandleCommandResponse shows dialogs and messages
 * for each command status, publishes events for some property names and can reboot the unit. Most
 * methods catch every exception, pass it to RWExceptionHandler and log it at High priority instead
 * of rethrowing.
 */
namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Logging;
    using Model;
    using Fenvalor.Application.RWAdmin.Common;
    using Fenvalor.Application.RWAdmin.Common.Enum;
    using Fenvalor.Application.RWAdmin.Common.Events;
    using Fenvalor.Application.RWAdmin.Common.Services;
    using Fenvalor.Application.RWAdmin.Services;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Properties;

    public partial class DevicePropertyViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts loading pSelectedSection of targetUnit and returns at once; the rows arrive
        /// later, when the worker completes. targetUnit must be a RoomWizardDeviceProperties: the
        /// cast and the IP read below run before the try, so a null unit or another type throws
        /// straight to the caller.
        /// </summary>
        public void GetPropertiesOfSpecificDevice(RWUnit targetUnit, DevicePropertySelected pSelectedSection, bool pWebPageRefresh, bool pSetSelectedTab)
        {
            string targetIP = (targetUnit as RoomWizardDeviceProperties).IP;
            // lPatch and Result only seed the worker's fields; the worker fills in the real values
            // while it runs.
            string lPatch=null;
            string Result="";

            try
            {
                // The load itself runs in PropertiesWorker: its DoWork calls the full loader and
                // hands "ip|result|patch" on in e.Result, its completion publishes FWPatchUpdate,
                // StatusUpdate and SignalComplete.
                var worker = new PropertiesWorker
                {
                    ViewModel = this,
                    targetIP = targetIP,
                    lPatch = lPatch,
                    Result = Result,
                    targetUnit = targetUnit,
                    pSelectedSection = pSelectedSection,
                    pWebPageRefresh = pWebPageRefresh,
                    pSetSelectedTab = pSetSelectedTab
                };
                // Each call builds its own BackgroundWorker, so the worker object, its handlers
                // and its captured state belong to this one load.
                var bw = new BackgroundWorker();

                bw.DoWork += delegate(object o, DoWorkEventArgs e)
                {
                    // Runs on the background thread, before the loader, so the busy indicator is
                    // on for the whole load.
                    ShowStatusBarProcess(targetUnit);
                    // An exception thrown here is not caught by the surrounding try;
                    // BackgroundWorker stores it in e.Error for the completion handler.
                    worker.UpdateDevicePropertyWorker_DoWork(o, e);
                };

                bw.RunWorkerCompleted += (o, e) =>
                        {
                            // The indicator is switched off before the worker's completion logic
                            // runs, so it clears even if that logic fails.
                            _statusBarService.ProcessingOff();
                            _statusBarService.SetIndeterminent(false);

                            worker.UpdateDevicePropertyWorker_RunWorkerCompleted(o, e);
                        };

                // Returns immediately; when it is called from the UI thread, RunWorkerCompleted is
                // raised back on that thread.
                bw.RunWorkerAsync();


            }
            catch (Exception ex)
            {
                // Reached only for failures while the worker is being set up, not for failures
                // inside DoWork or RunWorkerCompleted.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
            }
        }

        /// <summary>
        /// Fetches the raw service response for the section with no busy indicator, worker object
        /// or tab update. The cast and IP read run before the try, so a unit that is null or not a
        /// RoomWizardDeviceProperties throws to the caller.
        /// </summary>
        public void GetPropertiesOfSpecificDeviceSilent(RWUnit targetUnit, DevicePropertySelected pSelectedSection, bool pWebPageRefresh, bool pSetSelectedTab)
        {
            string targetIP = (targetUnit as RoomWizardDeviceProperties).IP;
            string lPatch = null;
            string Result = "";

            try
            {
                var bw = new BackgroundWorker();

                bw.DoWork += delegate
                {
                    // Assigns the captured local Result from the background thread;
                    // GetServiceResponse reports its own exceptions and then returns string.Empty.
                    Result = GetServiceResponse(targetUnit, pSelectedSection);
                };

                bw.RunWorkerCompleted += delegate
                {
                };

                bw.RunWorkerAsync();


            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
            }
        }

        /// <summary>
        /// Two independent steps: a non-null pDeviceProperty replaces the rows of the section's
        /// tab, and pUpdateStatus decides whether the section's loaded flag is set to pIsLoaded.
        /// After both steps, editing is switched on once the configuration section counts as
        /// loaded.
        /// </summary>
        private void UpdateDeviceStatus(ObservableCollection<DeviceProperty> pDeviceProperty, bool pIsLoaded, bool pIsSelected
            ,bool pUpdateStatus ,DevicePropertySelected pPropertySelected)
        {
            try
            {
                // A null collection leaves the tab's current rows untouched, but the loaded flag
                // below can still change.
                if (pDeviceProperty != null)
                {
                    switch (pPropertySelected)
                    {
                        case DevicePropertySelected.STATUS:
                            DeviceStatus = pDeviceProperty;
                            break;

                        case DevicePropertySelected.CONFIGURATION:
                            // The selected item is saved before DeviceConfig is replaced and
                            // written back after it, so the user's selection is kept across the
                            // swap of the configuration rows.
                            var tmpSelectedDevice = SelectedItem;
                            DeviceConfig = pDeviceProperty;
                            if (IsPropertySelected)
                                IsPropertySelected = true;
                            SelectedItem = tmpSelectedDevice;
                            break;

                        case DevicePropertySelected.PROPERTY:
                            DeviceProperty = pDeviceProperty;
                            break;
                    }
                }

                // With pUpdateStatus false the flags keep their values, so only the rows are
                // replaced.
                if (pUpdateStatus)
                {

                    switch (pPropertySelected)
                    {
                        case DevicePropertySelected.STATUS:
                            lIsStatusLoaded = pIsLoaded;
                            break;

                        case DevicePropertySelected.CONFIGURATION:
                            lIsConfigurationLoaded = pIsLoaded;
                            break;

                        case DevicePropertySelected.PROPERTY:
                            lIsPropertyLoaded = pIsLoaded;
                            break;
                    }
                }

                // IsEditingEnabled is only ever set to true here; this method does not clear it
                // when lIsConfigurationLoaded is false.
                if (lIsConfigurationLoaded)
                {
                    IsEditingEnabled = true;
                }

                if (lIsStatusLoaded && lIsConfigurationLoaded && lIsPropertyLoaded)
                {
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
            }
        }

        /// <summary>
        /// Maps the section to one DeviceProperties service call and returns its string. A section
        /// value outside the three cases returns string.Empty, and so does a call that throws,
        /// after the exception is reported and logged, so callers receive the same empty string for
        /// both.
        /// </summary>
        private string GetServiceResponse(RWUnit pSelectedDevice, DevicePropertySelected pSelectedSection)
        {
            try
            {
                string lResult = string.Empty;

                switch (pSelectedSection)
                    {
                        case DevicePropertySelected.CONFIGURATION:
                            lResult = Fenvalor.Application.RWAdmin.Services.DeviceProperties.GetDeviceConfiguration(pSelectedDevice);
                            break;
                        case DevicePropertySelected.PROPERTY:
                            lResult = Fenvalor.Application.RWAdmin.Services.DeviceProperties.GetDeviceProperties(pSelectedDevice);
                            break;
                        case DevicePropertySelected.STATUS:
                            lResult = Fenvalor.Application.RWAdmin.Services.DeviceProperties.GetDeviceStatus(pSelectedDevice);
                            break;
                    }
                return lResult;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
                return string.Empty;
            }
        }

        /// <summary>
        /// Moves the rows just loaded (SelectedDeviceProperties) into the tab of the section and
        /// marks that section loaded.
        /// </summary>
        private void NotifyResult(DevicePropertySelected pSelectedSection)
        {
            try
            {
                // Passes true for loaded, selected and update status, so the section's flag
                // becomes true and editing turns on when the section is CONFIGURATION.
                UpdateDeviceStatus(SelectedDeviceProperties, true, true, true, pSelectedSection);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
            }
        }

        /// <summary>
        /// Reports that a section finished loading. Each case formats the section's resource string
        /// with a single argument, the unit's IP followed directly by Helper.GetName(IP, Name), and
        /// sends the same text to the status bar and to the action log. A section value outside the
        /// three cases produces no message.
        /// </summary>
        private void NotifyResult(DevicePropertySelected pSelectedSection, RWUnit targetUnit)
        {
            // A unit that is null or not a RoomWizardDeviceProperties fails on the IP read; the
            // catch below reports it and no message is shown.
            try
            {
                switch (pSelectedSection)
                {
                    case DevicePropertySelected.CONFIGURATION:
                        _statusBarService.DisplayMessage(string.Format(Properties.Resources.msgLoadedConfiguration,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                   ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        // Builds the same text again rather than reusing the status bar string, so
                        // both places get identical wording.
                        _loogingService.LogAction(string.Format(Properties.Resources.msgLoadedConfiguration,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                    ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        break;
                    case DevicePropertySelected.PROPERTY:
                        _statusBarService.DisplayMessage(string.Format(Properties.Resources.msgLoadedProperties,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                   ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        _loogingService.LogAction(string.Format(Properties.Resources.msgLoadedProperties,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                    ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        break;
                    case DevicePropertySelected.STATUS:
                        _statusBarService.DisplayMessage(string.Format(Properties.Resources.msgLoadedStatus,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                   ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        _loogingService.LogAction(string.Format(Properties.Resources.msgLoadedStatus,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                    ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        break;
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
            }
        }

        /// <summary>
        /// Counterpart of NotifyResult for the start of a load: it formats the "loading" resource
        /// for the section with the IP plus Helper.GetName(IP, Name) and shows it on the status bar
        /// and in the action log.
        /// </summary>
        private void NotifyStartingOperation(DevicePropertySelected pSelectedSection, RWUnit targetUnit)
        {
            try
            {
                switch (pSelectedSection)
                {
                    // Each case differs only in the resource string it formats; the IP and name
                    // argument is built the same way in all three.
                    case DevicePropertySelected.CONFIGURATION:
                        _statusBarService.DisplayMessage(string.Format(Properties.Resources.msgLoadingConfiguration,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                   ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        _loogingService.LogAction(string.Format(Properties.Resources.msgLoadingConfiguration,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                    ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        break;
                    case DevicePropertySelected.PROPERTY:
                        _statusBarService.DisplayMessage(string.Format(Properties.Resources.msgLoadingProperties,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                   ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        _loogingService.LogAction(string.Format(Properties.Resources.msgLoadingProperties,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                    ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        break;
                    case DevicePropertySelected.STATUS:
                        _statusBarService.DisplayMessage(string.Format(Properties.Resources.msgLoadingStatus,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                   ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        _loogingService.LogAction(string.Format(Properties.Resources.msgLoadingStatus,
                                                                       ((targetUnit as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((targetUnit as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                    ((targetUnit as RoomWizardDeviceProperties).Name).ToString()))));
                        break;
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
            }
        }

        /// <summary>
        /// Starts the busy indicator of the status bar while a section of targetUnit loads in the
        /// background; the worker's completion turns it off.
        /// </summary>
        private void ShowStatusBarProcess(RWUnit targetUnit)
        {
            try
            {
                // ProcessingOn comes first, then the indeterminate mode, which is the reverse of
                // the order used in the completion handler.
                _statusBarService.ProcessingOn();
                _statusBarService.SetIndeterminent(true);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
            }
        }

        /// <summary>
        /// Turns the configuration, property and status sections on or off together; no section can
        /// be set apart from the others here.
        /// </summary>
        public void EnableProperties(bool pEnable)
        {
            try
            {
                IsConfigurationEnabled = pEnable;
                IsPropertyEnabled = pEnable;
                IsStatusEnabled = pEnable;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
            }
        }

        /// <summary>
        /// Reports the result of the SSH command that changed pUpdatedItem on the device at
        /// lDeviceIP. lDeviceIP and lDeviceName only feed messages and logs; the event payloads
        /// built on success take the IP from _SelectedDevice and the new value from _SelectedItem
        /// instead.
        /// </summary>
        private void HandleCommandResponse(Response SSHCommandResponse, string lDeviceIP, DeviceProperty pUpdatedItem,string lDeviceName)
        {
            try
            {
                // A status other than the four handled cases produces no dialog, message or log
                // entry.
                switch (SSHCommandResponse.OperationStatus)
                {
                    case Status.ConnectionFailed:

                        // The user sees an error dialog, while the action log, the error log, the
                        // status bar and the Prism logger each get their own wording of the same
                        // failure.
                        _DialogService.OpenErrorDialog("Could not update the property value.\nCould not connect to client");
                        _loogingService.LogAction("Could not update the property (" + pUpdatedItem.DisplayName + ").Could not connect to device: " + lDeviceIP +Helper.GetName(lDeviceIP,lDeviceName));
                        _loogingService.LogError("Could not update the property (" + pUpdatedItem.DisplayName + ").Could not connect to device: " + lDeviceIP + Helper.GetName(lDeviceIP, lDeviceName));
                        _statusBarService.DisplayMessage("Could not update the property (" + pUpdatedItem.DisplayName + ")");
                        _logger.Log("Could not connect to client while executing SSH command for updating property :"
                                                        + pUpdatedItem.DisplayName
                                                        + "\nError info : " + SSHCommandResponse.ErrorInfo
                                                        + "\nError Message : " + SSHCommandResponse.ErrorMessage
                                                        + "\nExit status : " + Convert.ToString(SSHCommandResponse.ExitStatus)
                                                        + "\nHost:" + lDeviceIP+Helper.GetName(lDeviceIP, lDeviceName), Category.Exception, Priority.High);

                        // The password held for this IP by _DevicePassWordService is removed once
                        // the connection fails.
                        _DevicePassWordService.RemoveDevicePassword(lDeviceIP);

                        break;
                    case Status.Success:

                        _loogingService.LogAction("Updated the property (" + pUpdatedItem.DisplayName + ") of device: " + lDeviceIP + Helper.GetName(lDeviceIP, lDeviceName));
                        _statusBarService.DisplayMessage("Updated the property (" + pUpdatedItem.DisplayName + ")");
                        _logger.Log("Executed command successfully.\\n for updating property:" + pUpdatedItem.DisplayName + "\nHost:" + lDeviceIP + Helper.GetName(lDeviceIP, lDeviceName), Category.Info, Priority.None);

                        // For roomname, RoomNameUpdate carries the device IP under Constants.IP
                        // and the new value of _SelectedItem under Constants.PWD, and a
                        // configuration "loaded" entry is written to the action log.
                        if (pUpdatedItem.Name == "roomname")
                        {
                            Dictionary<string, string> dname = new Dictionary<string, string>();
                            dname.Add(Constants.IP, (_SelectedDevice as RoomWizardDeviceProperties).IP);
                            dname.Add(Constants.PWD, _SelectedItem.Value.ToString());
                            _eventAggregator.GetEvent<RoomNameUpdate>().Publish(dname);
                            _loogingService.LogAction(string.Format(Properties.Resources.msgLoadedConfiguration,
                                                                       ((_SelectedDevice as RoomWizardDeviceProperties).IP +
                                                                       Helper.GetName(((_SelectedDevice as RoomWizardDeviceProperties).IP).ToString(),
                                                                                                   ((_SelectedDevice as RoomWizardDeviceProperties).Name).ToString()))));
                        }
                        else if (pUpdatedItem.Name == "httpsenforced")
                        {
                            Dictionary<string, string> dname = new Dictionary<string, string>();
                            dname.Add(Constants.IP, (_SelectedDevice as RoomWizardDeviceProperties).IP);
                            // The value is upper-cased and compared to "YES": for example "yes" or
                            // "Yes" sends "HTTPS", while "no" or any other text sends "HTTP".
                            dname.Add(Constants.PWD, _SelectedItem.Value.ToUpper().ToString() == "YES" ? "HTTPS" : "HTTP");
                            _eventAggregator.GetEvent<ProtocolUpdate>().Publish(dname);
                        }

                        if (pUpdatedItem.Name == "rootloginpw")
                        {
                            Dictionary<string, string> dname = new Dictionary<string, string>();
                            dname.Add(Constants.IP, (_SelectedDevice as RoomWizardDeviceProperties).IP);
                            // string.Equals compares ordinally and case-sensitively, so the value
                            // must match DEFAULT_ROOT_PASSWORD exactly to publish "false"; any
                            // other value publishes "true".
                            if (_SelectedItem.Value.ToString().Equals(DEFAULT_ROOT_PASSWORD))
                            {
                                dname.Add(Constants.PWD, "false");
                            }
                            else
                            {
                                dname.Add(Constants.PWD, "true");
                            }
                            _eventAggregator.GetEvent<PWSecureUpdate>().Publish(dname);
                        }

                        // Names in this list need a reboot to take effect, so the user is asked
                        // whether to reboot now. httpsenforced appears both here and above, so it
                        // publishes ProtocolUpdate and also prompts.
                        if (pUpdatedItem.Name == "timezone" || pUpdatedItem.Name == "adminpagepw"
                            || pUpdatedItem.Name == "ntp" || pUpdatedItem.Name == "httpsenforced"
                            || pUpdatedItem.Name == "debuglogging" || pUpdatedItem.Name == "protocol"
                            || pUpdatedItem.Name == "startbtn" || pUpdatedItem.Name == "startearlybtn"
                            || pUpdatedItem.Name == "deviceLanguage" || pUpdatedItem.Name == "reservationLength"
                            || pUpdatedItem.Name == "timeFormat")
                        {
                            // The dialog returns bool?, so closing it or choosing Cancel (null or
                            // false) skips the reboot; only true goes on to reboot.
                            bool? lResult = false;
                            if (pUpdatedItem.Name == "timezone" || pUpdatedItem.Name == "ntp")
                            {
                                lResult = _DialogService.OpenWarningDialog(string.Format(Properties.Resources.msgRebootRequire, pUpdatedItem.DisplayName) + "\n\nClick OK to reboot now or Cancel to reboot later.");
                            }
                            else
                            {
                                lResult = _DialogService.OpenWarningDialog(string.Format(Properties.Resources.msgRebootRequire, pUpdatedItem.DisplayName) + "\n\nClick OK to reboot now or Cancel to reboot later.");
                            }
                            if (lResult == true)
                            {
                                try
                                {
                                    // Any exception from RebootUnit is discarded without a message
                                    // or log entry, so the success messages already shown stay as
                                    // they are.
                                    ShellAccess.RebootUnit();
                                }
                                catch { }
                            }
                        }
                        break;
                    // Failure and Error are reported the same way except for the logger priority:
                    // Medium for Failure, High for Error.
                    case Status.Failure:

                        // The same text goes to the action log and the error log; the logger entry
                        // adds the command's error message, error info and exit status.
                        _DialogService.OpenErrorDialog("Could not update the property (" + pUpdatedItem.DisplayName + ")\nPlease check error logs for details.");
                        _loogingService.LogAction("Could not update the property (" + pUpdatedItem.DisplayName + ") of device: " + lDeviceIP + Helper.GetName(lDeviceIP, lDeviceName));
                        _loogingService.LogError("Could not update the property (" + pUpdatedItem.DisplayName + ") of device: " + lDeviceIP + Helper.GetName(lDeviceIP, lDeviceName));
                        _statusBarService.DisplayMessage("Could not update the property (" + pUpdatedItem.DisplayName + ")");
                        _logger.Log("Executing command failed.\\n For updating property :" + pUpdatedItem.DisplayName + "\nHost:" + lDeviceIP + Helper.GetName(lDeviceIP, lDeviceName)
                                                            + "\nError Message : " + SSHCommandResponse.ErrorMessage
                                                            + "\nError Info : " + SSHCommandResponse.ErrorInfo
                                                            + "\nExit status : " + Convert.ToString(SSHCommandResponse.ExitStatus), Category.Exception, Priority.Medium);

                        break;

                    // Uses the same steps as Failure; apart from the logger priority, only small
                    // spacing differences in the message text set it apart.
                    case Status.Error:

                        _DialogService.OpenErrorDialog("Could not update the property (" + pUpdatedItem.DisplayName + ")\nPlease check error logs for details.");
                        _loogingService.LogAction("Could not update the property (" + pUpdatedItem.DisplayName + ") of device :" + lDeviceIP + Helper.GetName(lDeviceIP, lDeviceName));
                        _loogingService.LogError("Could not update the property (" + pUpdatedItem.DisplayName + ") of device :" + lDeviceIP + Helper.GetName(lDeviceIP, lDeviceName));
                        _statusBarService.DisplayMessage("Could not update the property ( " + pUpdatedItem.DisplayName + ")");
                        _logger.Log("Executing command failed.\\n for updating property :" + pUpdatedItem.DisplayName + "\nHost:" + lDeviceIP + Helper.GetName(lDeviceIP, lDeviceName)
                                                           + "\nError Message : " + SSHCommandResponse.ErrorMessage
                                                           + "\nError Info : " + SSHCommandResponse.ErrorInfo
                                                            + "\nExit status : " + Convert.ToString(SSHCommandResponse.ExitStatus), Category.Exception, Priority.High);

                        break;
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(),
                                                Category.Exception,
                                                Priority.High);
            }
        }

        /// <summary>
        /// No property map is registered by this view model; the base class hook is overridden with
        /// an empty body.
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// Overridden with an empty body, so no command is raised from here.
        /// </summary>
        protected override void RaiseCommands()
        {
        }

        /// <summary>
        /// Overridden with an empty body, so this view model runs no validation of its own.
        /// </summary>
        public override void Validate()
        { }
    }
}

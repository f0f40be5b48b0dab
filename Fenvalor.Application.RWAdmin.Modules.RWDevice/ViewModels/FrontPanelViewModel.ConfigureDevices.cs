/*
 * Handles device-configuration commands from the front panel context menu: partial configuration
 * upload, certificate upload, customization and general authentication. Each handler first shows
 * an options dialog built on a child view model, and continues only when that dialog returns OK.
 * It then resets the shared OperationStatusViewModel, stamps a session string and adds a ready
 * entry for the selected devices. The two upload handlers get a device password and pass one
 * device, plus the SelectedDevices list, to a BackgroundWorker running uploadFileWorker_DoWork;
 * devices whose password can't be obtained are dropped and marked failed. The customize and
 * authentication handlers store their values in fields and start _ProgressTimer before showing the
 * status dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Dialog;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Views;
using Fenvalor.Application.RWAdmin.Services;
using RWDeviceResources = Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// This class will have the logic for the FrontPanelControlView .
    /// </summary> 
    public partial class FrontPanelViewModel : BaseViewModel
    {          
        /// <summary>
        /// This function handles the upload of the partial configuration to the selected devices
        /// </summary>
        /// <param name="pContextMenuCommandEventsArgs"></param>
        void PartialConfiguration(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {            
            // Any exception raised here is shown through RWExceptionHandler, logged and reported
            // in an error dialog. The finally block turns the status bar processing indicator off
            // on every exit, including when the user cancels the options dialog.
            try
            {
                // The options view model is disposed when the using block ends, but only after its
                // FilePath, Alias and passwords have been copied into the worker parameters below.
                using (PartialConfigurationViewModel oPartialConfigurationViewModel = new PartialConfigurationViewModel(_container, _dialogService))
                {
                    // A fresh IDialogOptions is resolved for each dialog, and its result is stored
                    // in the shared _dialogOptions field.
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = RWDeviceResources.lblpartialHeader.ToString();
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;

                    // The code reads _DialogOperation right after this call, so it relies on
                    // OpenEmptyDialog returning only once the dialog has closed.
                    this._dialogService.OpenEmptyDialog(oPartialConfigurationViewModel, _dialogOptions);
                    // On anything other than OK, nothing is changed and the method falls through
                    // to the finally block.
                    if (oPartialConfigurationViewModel._DialogOperation == DialogOperation.OK)
                    {
                        // Clear The Status
                        OperationStatusViewModel.StatusOfDevices.Clear();
                        // The collection is cleared and then also replaced, so the status dialog
                        // starts with an empty list for this session.
                        OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();
                        OperationStatusViewModel.ShowProcessing = true;
                        OperationStatusViewModel.OperationalProgress = 0;
                        _statusBarService.ProcessingOn();
                        _statusBarService.DisplayMessage(RWDeviceResources.msgPartialUpdateStatus.ToString());

                        // Ensures that at most one upload worker is started by this loop. The loop
                        // breaks right after starting it, so the flag is only read while it is
                        // still true.
                        bool bFirstOperation = true;
                        // DeviceCount starts at the number of selected devices and is lowered once
                        // for each device dropped for lack of a password.
                        DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;

                        total_RWs_complete = total_RWs_processed = 0;
                        // Each device counts as 5 progress units. For example, 4 devices give 20
                        // units.
                        total_RWs_to_process = DeviceCount * 5;

                        // The session string is the current local time. It is passed to
                        // AddReadyMessage, HandleOperationStatus and the worker parameters so
                        // their status entries share one session.
                        _Session = DateTime.Now.ToString();
                        string Sessiontime = _Session;

                        //Adds Ready Message For All The Selected devices.
                        this.AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), Sessiontime);

                        // The loop walks backwards so that RemoveAt(index) on a failed device does
                        // not shift the entries still to be visited. As a result, the last
                        // selected device is tried first.
                        for (int index = pContextMenuCommandEventsArgs.SelectedDevices.Count - 1; index >= 0; index--)
                        {
                            RWUnit Device = pContextMenuCommandEventsArgs.SelectedDevices[index];
                            string AdminPageSessionPassword = string.Empty,AlertMessage=string.Empty;

                            // The password is returned through the ref argument; a false result
                            // means no usable password was obtained for this device.
                            if (_DevicePassWordService.GetDevicePasswords(Device.IP, ref AdminPageSessionPassword, "Update partial configuration", true,Device.Name))
                            {
                                // The ShellAccess object is built from the device IP and the
                                // password just obtained, and is handed to the worker inside
                                // tdParams.
                                ShellAccess sa = new ShellAccess(Device.IP, AdminPageSessionPassword, _dialogService);
                                // Only the first device with a password is started here. The whole
                                // SelectedDevices list travels in tdParams, so any device not
                                // reached by this loop is still in it.
                                if (bFirstOperation == true)
                                {
                                    bFirstOperation = false;
                                    this.HandleOperationStatus(Device.IP,Device.Name, RWDeviceResources.OperationInProgress.ToString(), RWDeviceResources.msgUpPartialConf.ToString(), Sessiontime);
                                    _loogingService.LogAction(string.Format(RWDeviceResources.UpCertiFile.ToString(), Device.IP.ToString() + Helper.GetName(Device.IP.ToString(),Device.Name.ToString())));
                                    BackgroundWorker uploadFileWorker = new BackgroundWorker();
                                    // Carries the file path, alias, root and admin-page passwords
                                    // and NTP server address from the dialog, together with the
                                    // shell access, device list, session and device name. The
                                    // false flag and the trailing "sftp" and 0 distinguish this
                                    // call from the certificate upload, which passes true.
                                    ThreadCommonParameters tdParams = new ThreadCommonParameters(oPartialConfigurationViewModel.FilePath, oPartialConfigurationViewModel.Alias, oPartialConfigurationViewModel.AdminRootPassword, sa, Device.IP, oPartialConfigurationViewModel.AdminPagePassword, oPartialConfigurationViewModel.NTPServerAddress, string.Empty, string.Empty, pContextMenuCommandEventsArgs.SelectedDevices, false, Sessiontime, Device.Name,"sftp",0);
                                    uploadFileWorker.DoWork += new DoWorkEventHandler(uploadFileWorker_DoWork);
                                    uploadFileWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(uploadFileWorker_RunWorkerCompleted);
                                    uploadFileWorker.RunWorkerAsync(tdParams);
                                    // Leaving the loop here skips the total_RWs_processed
                                    // increment for the started device, and it also means devices
                                    // at lower indexes are not asked for a password in this loop.
                                    break;
                                }
                            }
                            else
                            {
                                // A device that fails the password step is counted as all 5 of its
                                // units complete, so the progress bar still advances.
                                total_RWs_complete = total_RWs_complete + 5;
                                if (total_RWs_to_process > 0)
                                {
                                    // Integer percentage of units done. For example, with 4
                                    // devices (20 units), one failed device gives 100*5/20 = 25.
                                    // The guard above avoids division by zero when no devices are
                                    // selected.
                                    long percentComplete = (100 * total_RWs_complete) / total_RWs_to_process;
                                    OperationStatusViewModel.OperationalProgress = percentComplete;
                                }

                                // The device is removed from both the count and the list so that
                                // it is not handed to the worker. Processing is hidden once no
                                // devices remain.
                                DeviceCount--;
                                pContextMenuCommandEventsArgs.SelectedDevices.RemoveAt(index);
                                if (DeviceCount == 0)
                                {
                                    OperationStatusViewModel.ShowProcessing = false;
                                }
                                // The same formatted password error, built from the IP and
                                // Helper.GetName, goes to the action log, the error log and the
                                // status bar.
                                _loogingService.LogAction(string.Format(RWDeviceResources.errMsgPasswordParCong, Device.IP.ToString() + Helper.GetName(Device.IP.ToString(), Device.Name.ToString())));
                                _loogingService.LogError(string.Format(RWDeviceResources.errMsgPasswordParCong, Device.IP.ToString() + Helper.GetName(Device.IP.ToString(), Device.Name.ToString())));
                                _statusBarService.DisplayMessage(string.Format(RWDeviceResources.errMsgPasswordParCong, Device.IP.ToString() + Helper.GetName(Device.IP.ToString(), Device.Name.ToString())));

                                // Replaces this device's ready entry for the session with a failed
                                // status and the partial configuration error text.
                                HandleOperationStatus(Device.IP,Device.Name, RWDeviceResources.OperationFailed.ToString(), RWDeviceResources.errMsgPartConf.ToString(), Sessiontime);

                                _logger.Log(string.Format(RWDeviceResources.errMsgPasswordParCong, Device.IP), Category.Exception, Priority.High);             
                                
                            }
                            // Counts every device the loop handled without starting a worker.
                            total_RWs_processed++;
                        }

                        // The OK button of the status dialog is enabled before it opens, so the
                        // user can close it.
                        this.OperationStatusViewModel.EnableOK = true;
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = RWDeviceResources.lblpartialHeader.ToString();
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        // The status dialog reuses the partial configuration title and shows the
                        // shared OperationStatusViewModel that the worker and the failure path
                        // update.
                        _dialogService.OpenEmptyDialog(this.OperationStatusViewModel, _dialogOptions);
                        _statusBarService.DisplayMessage(RWDeviceResources.msgPartialUpdateSucess.ToString());
                        // Processing is switched off here as well as in the finally block; calling
                        // it twice is part of the normal path.
                        _statusBarService.ProcessingOff();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the partial-update text, and the user sees a
                // generic error dialog rather than the exception itself.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWDeviceResources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);
                _dialogService.OpenErrorDialog(RWDeviceResources.msgPartialUpdateErr.ToString());
            }
            finally
            {
                // Runs on success, cancel and exception alike.
                _statusBarService.ProcessingOff();
            }
        }

        /// <summary>
        /// This function handles the Upload Certificate
        /// </summary>
        /// <param name="pContextMenuCommandEventsArgs"></param>
        void UploadCertificate(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            // Errors are handled in the same way as in PartialConfiguration, but with the
            // certificate resource texts.
            try
            {
                string strPassword = string.Empty;
                // Unlike PartialConfiguration, the status list is reset before the options dialog
                // opens, so it is emptied even if the user cancels.
                OperationStatusViewModel.StatusOfDevices.Clear();
                OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();
                // CertiFilePath and CertiAlias are read from this view model inside the using
                // block, before it is disposed.
                using (CertificateUploadViewModel oCertificateUploadViewModel = new CertificateUploadViewModel(_container, _dialogService))
                {
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = RWDeviceResources.msgUpCertiFile.ToString();
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                    // Blocks until the certificate options dialog closes; its result is checked
                    // immediately afterwards.
                    _dialogService.OpenEmptyDialog(oCertificateUploadViewModel, _dialogOptions);

                    //Wait for the Certificate Upload Options and resume on Ok
                    if (oCertificateUploadViewModel._DialogOperation == DialogOperation.OK)
                    {
                        // Start The Progress Bar.
                        OperationStatusViewModel.ShowProcessing = true;
                        _statusBarService.ProcessingOn();
                        _statusBarService.DisplayMessage(RWDeviceResources.msgUpCertiFileStatus.ToString());

                        string localpath = string.Empty;
                        // For all the devices in ContextMenuCommandEvents args, while BWorker starts with index0 remove it
                        int CountOfselectedDevices = pContextMenuCommandEventsArgs.GetSelectedDeviceIPs().Count;
                        // Both counts are taken from GetSelectedDeviceIPs. CountOfselectedDevices
                        // bounds the loop, while DeviceCount changes as devices are dropped.
                        DeviceCount = pContextMenuCommandEventsArgs.GetSelectedDeviceIPs().Count;
                        string remotehostname = string.Empty;
                        string devicePassword = string.Empty;


                        _Session = DateTime.Now.ToString();
                        string Sessiontime = _Session;

                        //Adds Ready Message For All The Selected devices.
                        this.AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), Sessiontime);

                        total_RWs_complete = total_RWs_processed = 0;
                        // Each device counts as 3 progress units here, compared with 5 in partial
                        // configuration.
                        total_RWs_to_process = DeviceCount * 3;

                        // The loop index is not used to pick a device. Each pass reads element 0,
                        // and a failed device is removed from the front, so the next pass sees the
                        // next device in selection order.
                        for (int i = 0; i < CountOfselectedDevices; i++)
                        {
                            // remotehostname and devicePassword are declared outside the loop, so
                            // each pass overwrites the values left by the previous one.
                            remotehostname = pContextMenuCommandEventsArgs.SelectedDevices.ElementAt(0).IP;
                            string devicename = pContextMenuCommandEventsArgs.SelectedDevices.ElementAt(0).Name;
                            // The certificate label is passed as the operation description for the
                            // password request.
                            if (_DevicePassWordService.GetDevicePasswords(remotehostname, ref devicePassword, RWDeviceResources.lblCertificate.ToString(), true, devicename))
                            {
                              

                                    ShellAccess sa = new ShellAccess(remotehostname, devicePassword, _dialogService);
                                    
                                    // The device name is passed as an empty string here, while the
                                    // log line below still uses devicename.
                                    this.HandleOperationStatus(remotehostname,"", RWDeviceResources.OperationInProgress.ToString(), RWDeviceResources.lblCertificate.ToString(), Sessiontime);              
                                    _loogingService.LogAction(string.Format(RWDeviceResources.UpCertiFile.ToString(), remotehostname.ToString() + Helper.GetName(remotehostname,devicename)));
                                    // Resets DeviceCount to the devices still in the list after
                                    // earlier failures were removed. For example, with 3 devices
                                    // where the first fails, DeviceCount becomes 2 here.
                                    DeviceCount = pContextMenuCommandEventsArgs.GetSelectedDeviceIPs().Count;
                                    
                                    // Pass the paramenters to upload certificate.
                                    BackgroundWorker uploadFileWorker = new BackgroundWorker();
                                    // Passes true in the flag position and leaves the root
                                    // password, admin password and NTP address empty. The device
                                    // name is read again from element 0, which is the same device
                                    // as devicename.
                                    ThreadCommonParameters tdParams = new ThreadCommonParameters(oCertificateUploadViewModel.CertiFilePath, oCertificateUploadViewModel.CertiAlias, string.Empty, sa, remotehostname, string.Empty, string.Empty, string.Empty, string.Empty, pContextMenuCommandEventsArgs.SelectedDevices, true, Sessiontime, pContextMenuCommandEventsArgs.SelectedDevices.ElementAt(0).Name,"sftp",0);
                                    uploadFileWorker.DoWork += new DoWorkEventHandler(uploadFileWorker_DoWork);
                                    uploadFileWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(uploadFileWorker_RunWorkerCompleted);
                                    uploadFileWorker.RunWorkerAsync(tdParams);
                                    // Only one worker is started; the remaining devices stay in
                                    // SelectedDevices, which is passed inside tdParams.
                                    break;
                               
                            }
                            else
                            {
                                // Removing the front entry is what moves the next pass on to the
                                // following device.
                                pContextMenuCommandEventsArgs.SelectedDevices.RemoveAt(0);
                                DeviceCount--;
                                if (DeviceCount == 0)
                                {
                                    OperationStatusViewModel.ShowProcessing = false;
                                }

                                // Adds the failed device's 3 units to the completed total. Unlike
                                // PartialConfiguration, no percentage is pushed to
                                // OperationalProgress here.
                                total_RWs_complete++;
                                total_RWs_complete++;
                                total_RWs_complete++;

                                _loogingService.LogAction(string.Format(RWDeviceResources.errMsgPasswordUpCert, remotehostname.ToString() + Helper.GetName(remotehostname,devicename)));
                                _loogingService.LogError(string.Format(RWDeviceResources.errMsgPasswordUpCert, remotehostname.ToString() + Helper.GetName(remotehostname, devicename)));
                                _statusBarService.DisplayMessage(string.Format(RWDeviceResources.errMsgPasswordUpCert, remotehostname.ToString() + Helper.GetName(remotehostname, devicename)));
                                // Marks the device failed for this session with the certificate
                                // upload error text.
                                HandleOperationStatus(remotehostname,"", RWDeviceResources.OperationFailed.ToString(), RWDeviceResources.errMsgUpCert.ToString(), Sessiontime);
                                _logger.Log(string.Format(RWDeviceResources.errMsgPasswordUpCert, remotehostname), Category.Exception, Priority.High);
                            }
                        }

                        // The status dialog opens after the loop, whether a worker was started or
                        // every device failed.
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = RWDeviceResources.msgUpCertiFile.ToString();
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        this.OperationStatusViewModel.EnableOK = true;
                        this._dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);
                        _statusBarService.DisplayMessage(RWDeviceResources.msgUpCertiFileSucess.ToString());
                        // Processing is also switched off again in the finally block.
                        _statusBarService.ProcessingOff();
                    }
                }
            }
            catch (Exception ex)
            {
                // The certificate-specific exception text is logged, and a certificate error
                // dialog is shown.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWDeviceResources.msgUpCertiFileEx.ToString(), Category.Exception, Priority.High);
                _dialogService.OpenErrorDialog(RWDeviceResources.msgUpCertiFileErr.ToString());
            }
            finally
            {
                // Ensures the processing indicator is cleared even when the options dialog was
                // cancelled or an exception occurred.
                _statusBarService.ProcessingOff();
            }
        }


        /// <summary>
        /// This function configure devices depending request from context menu
        /// </summary>
        /// <param name="pContextMenuCommandEventsArgs"></param>
        private void ConfigureDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            // Any exception that escapes a handler is caught below and dropped, with nothing
            // logged or shown.
            try
            {
                // Each menu choice maps to one handler. CustomizeDevices and GenAuthDevices are
                // defined here; the other handlers live in other parts of this class.
                switch (pContextMenuCommandEventsArgs.Command)
                {
                    case MenuItemSelection.Customize:
                        CustomizeDevices(pContextMenuCommandEventsArgs);
                        break;
                    case MenuItemSelection.GenAuth:
                        GenAuthDevices(pContextMenuCommandEventsArgs);
                        break;
                    case MenuItemSelection.LogViaFTP:
                        LogViaFTPDevices(pContextMenuCommandEventsArgs);
                        break;
                    case MenuItemSelection.SNMP:
                        SNMPDevices(pContextMenuCommandEventsArgs);
                        break;
                    case MenuItemSelection.WPA:
                        WPADevices(pContextMenuCommandEventsArgs);
                        break;
                    case MenuItemSelection.SYNC:
                        SyncDevices(pContextMenuCommandEventsArgs);
                        break;
                    // Commands not listed above are ignored.
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Customize All or some selected devices
        /// </summary>
        /// <param name="pContextMenuCommandEventsArgs"></param>
        void CustomizeDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                // The arguments are kept in a field so that code running after this method returns
                // can still reach the selected devices.
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                using (CustomizationViewModel oCustomizationViewModel = new CustomizationViewModel(_container, _dialogService))
                {
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = RWDeviceResources.lblCustomizeHeader.ToString();
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                    // The dialog is pre-filled from earlier customization values only when the
                    // arguments carry them. Any exception while copying them is ignored, and the
                    // dialog opens with its defaults.
                    if (pContextMenuCommandEventsArgs.CustomizationParameters != null)
                    {
                        try
                        {
                            oCustomizationViewModel.bCustom = pContextMenuCommandEventsArgs.CustomizationParameters.bCustom;
                            // When bCustom is false, both colors are set to the same fixed value.
                            // When it is true, the start color comes from the saved values and the
                            // end color is a different fixed value.
                            if (!oCustomizationViewModel.bCustom)
                            {
                                oCustomizationViewModel.CustomStartColor = "#0000FF";
                                oCustomizationViewModel.CustomEndColor = "#0000FF";
                            }
                            else
                            {
                                // Only the start color is taken from the saved parameters; the end
                                // color is always replaced.
                                oCustomizationViewModel.CustomStartColor = pContextMenuCommandEventsArgs.CustomizationParameters.CustomStartColor;
                                oCustomizationViewModel.CustomEndColor = "#000000";
                            }
                            oCustomizationViewModel.FPLogoFile = pContextMenuCommandEventsArgs.CustomizationParameters.FPLogoFile;
                            oCustomizationViewModel.WFPLogoURL = pContextMenuCommandEventsArgs.CustomizationParameters.WFPLogoURL;
                            oCustomizationViewModel.bColorNoChangeSelected = pContextMenuCommandEventsArgs.CustomizationParameters.bColorNoChange;
                            oCustomizationViewModel.bLogoNoChangeSelected = pContextMenuCommandEventsArgs.CustomizationParameters.bLogoNoChange;
                            oCustomizationViewModel.bURLNoChangeSelected = pContextMenuCommandEventsArgs.CustomizationParameters.bURLNoChange;
                          }
                        catch
                        {
                        }
                    }
                    // Sets Hidden to the fixed marker value before the dialog opens, as the
                    // trailing comment notes.
                    oCustomizationViewModel.Hidden = "x"; // Hiding the text box values
                    // Blocks until the customization dialog closes, then checks for OK.
                    _dialogService.OpenEmptyDialog(oCustomizationViewModel, _dialogOptions);

                    //Wait for the Customization Options and resume on Ok
                    if (oCustomizationViewModel._DialogOperation == DialogOperation.OK)
                    {
                        // Clear The Status
                        OperationStatusViewModel.StatusOfDevices.Clear();
                        // Besides clearing the list, this path disables OK and shows Cancel with
                        // IsCancel reset, so the status dialog opens with only Cancel available.
                        OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();
                        OperationStatusViewModel.ShowProcessing = true;
                        OperationStatusViewModel.EnableOK = false;
                        // Allow to close the download while device still not started
                        OperationStatusViewModel.ShowCancel = true;
                        // IsCancel is reset to false so that a previous cancel does not carry over
                        // into this session.
                        OperationStatusViewModel.IsCancel = false;

                        // DeviceCount covers every selected device here, because no password step
                        // runs in this method.
                        DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;
                        _Session = DateTime.Now.ToString();
                        string Sessiontime = _Session;
                        // Adds Ready Message For All The Selected devices.
                        this.AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), Sessiontime);

                        // Prepare the parameters and start the customization
                        CustomizationParameters = new CustomizeValues(oCustomizationViewModel.bColorNoChangeSelected, !oCustomizationViewModel.bDefault, oCustomizationViewModel.CustomStartColor, oCustomizationViewModel.bLogoNoChangeSelected, oCustomizationViewModel.FPLogoFile, oCustomizationViewModel.bURLNoChangeSelected, oCustomizationViewModel.WFPLogoURL);
                        // CustomizationParameters and _bOperationStarted are assigned before the
                        // timer starts. CustomizeValues takes the inverse of bDefault as its
                        // custom-color flag, and bCustom is not passed.
                        _bOperationStarted = false;
                        // The timer is set to a 10 ms interval and started before the status
                        // dialog opens.
                        _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        _ProgressTimer.Start();
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = RWDeviceResources.lblCustomizeHeader.ToString();
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        // The status dialog opens after the timer is running; this method returns
                        // only once the dialog has closed.
                        _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);
                    }
                }
            }
            catch (Exception ex)
            {      
                // This handler reports failures with the partial-update message texts.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWDeviceResources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);
                _dialogService.OpenErrorDialog(RWDeviceResources.msgPartialUpdateErr.ToString());
            }
            finally
            {
            }
        }

        /// <summary>
        /// Generarl Authentication for All or some selected devices
        /// </summary>
        /// <param name="pContextMenuCommandEventsArgs"></param>
        void GenAuthDevices(ContextMenuCommandEventsArgs pContextMenuCommandEventsArgs)
        {
            try
            {
                // As in CustomizeDevices, the arguments are stored in a field so they outlive this
                // call.
                _pContextMenuCommandEventsArgs = pContextMenuCommandEventsArgs;
                using (GenAuthViewModel oGenAuthViewModel = new GenAuthViewModel(_container, _dialogService))
                {
                    _dialogOptions = _container.Resolve<IDialogOptions>();
                    _dialogOptions.DialogTitle = RWDeviceResources.lblGeneralAuthHeader.ToString();
                    _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                    // The LDAP fields are pre-filled only when earlier values exist. An exception
                    // while copying them is caught, and the dialog opens with whatever was copied
                    // so far.
                    if (pContextMenuCommandEventsArgs.GeneralAuthParameters != null)
                    {
                        try
                        {
                            // The flag and the six LDAP strings are copied one to one from
                            // GeneralAuthParameters into the dialog view model.
                            oGenAuthViewModel.bldapauthenable = pContextMenuCommandEventsArgs.GeneralAuthParameters.bldapauthenable;
                            oGenAuthViewModel.strldappassword = pContextMenuCommandEventsArgs.GeneralAuthParameters.ldappassword;
                            oGenAuthViewModel.strldapsearchattribute = pContextMenuCommandEventsArgs.GeneralAuthParameters.ldapsearchattribute;
                            oGenAuthViewModel.strldapsearchbasedoncn = pContextMenuCommandEventsArgs.GeneralAuthParameters.ldapsearchbasedoncn;
                            oGenAuthViewModel.strldapsearchdomain = pContextMenuCommandEventsArgs.GeneralAuthParameters.ldapsearchdomain;
                            oGenAuthViewModel.strldapserver = pContextMenuCommandEventsArgs.GeneralAuthParameters.ldapserver;
                            oGenAuthViewModel.strldapusername = pContextMenuCommandEventsArgs.GeneralAuthParameters.ldapusername;
                        }
                        catch (Exception ex)
                        {
                            // The exception message is stored in a local variable and not used
                            // further.
                            string Errmessage = ex.Message ?? "";
                        }
                    }
                    // Blocks until the authentication dialog closes; only OK continues.
                    _dialogService.OpenEmptyDialog(oGenAuthViewModel, _dialogOptions);

                    //Wait for the Authentication Options and resume on Ok
                    if (oGenAuthViewModel._DialogOperation == DialogOperation.OK)
                    {
                        // Clear The Status
                        OperationStatusViewModel.StatusOfDevices.Clear();
                        // The status view model is reset exactly as in CustomizeDevices: empty
                        // list, processing shown, OK disabled, Cancel shown and IsCancel cleared.
                        OperationStatusViewModel.StatusOfDevices = new ObservableCollection<OperationStatusModel>();
                        OperationStatusViewModel.ShowProcessing = true;
                        OperationStatusViewModel.EnableOK = false;
                        // Allow to close the download while device still not started
                        OperationStatusViewModel.ShowCancel = true;
                        OperationStatusViewModel.IsCancel = false;

                        // Every selected device is counted, and the same session string is shared
                        // by all the ready entries.
                        DeviceCount = pContextMenuCommandEventsArgs.SelectedDevices.Count;
                        _Session = DateTime.Now.ToString();
                        string Sessiontime = _Session;
                        // Adds Ready Message For All The Selected devices.
                        this.AddReadyMessage(pContextMenuCommandEventsArgs.GetSelectedDeviceIPs(), pContextMenuCommandEventsArgs.GetSelectedDeviceNames(), Sessiontime);

                        // Prepare the parameters and start the Authentication settings customization
                        GeneralAuthParameters = new GeneralAuthValues(oGenAuthViewModel.bldapauthenable, oGenAuthViewModel.strldapsearchdomain, oGenAuthViewModel.strldapusername, oGenAuthViewModel.strldappassword, oGenAuthViewModel.strldapsearchbasedoncn, oGenAuthViewModel.strldapsearchattribute, oGenAuthViewModel.strldapserver);
                        // GeneralAuthValues receives the fields in the order enable flag, search
                        // domain, username, password, base CN, search attribute and server, which
                        // differs from the pre-fill order above; the constructor argument order
                        // must be kept as is. The values are stored before the timer starts.
                        _bOperationStarted = false;
                        // Same 10 ms timer start as in CustomizeDevices, done before the status
                        // dialog is shown.
                        _ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        _ProgressTimer.Start();
                        _dialogOptions = _container.Resolve<IDialogOptions>();
                        _dialogOptions.DialogTitle = RWDeviceResources.lblGeneralAuthHeader.ToString();
                        _dialogOptions.SizeToContent = SizeToContent.WidthAndHeight;
                        // Shows the status dialog with the authentication title; control returns
                        // here only when that dialog closes.
                        _dialogService.OpenEmptyDialog(OperationStatusViewModel, _dialogOptions);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown with the partial-update message texts, the same as
                // in CustomizeDevices.
                RWExceptionHandler.HandleException(ex);
                _logger.Log(RWDeviceResources.msgPartialUpdateEx.ToString(), Category.Exception, Priority.High);
                _dialogService.OpenErrorDialog(RWDeviceResources.msgPartialUpdateErr.ToString());
            }
            finally
            {
            }
        }
    }
}

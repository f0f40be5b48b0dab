/*
 * Runs per-device front-panel jobs from a background worker: rebooting a unit, pushing logo,
 * colour and logo-URL customization, and pushing SNMP settings, each through the ShellAccess
 * passed in for the device at ip. Each routine reports progress by calling RegisterComplete with
 * the current context-menu command once per planned step, so skipped or failed steps still tick on
 * normal paths: one tick for a reboot, nine for customization, two for SNMP. Settings come from
 * the shared CustomizationParameters and SNMPParameters, which the routines may rewrite in place.
 * Each routine ends by queuing an OpStatus with ip, name, title and message onto DeferredOps while
 * holding _DeferLock. When the device just configured is the one at _IpAddress and the command is
 * not direct, its protocol configuration is re-read and published through IPGetConfig.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Practices.Prism.Events;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Events;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using Fenvalor.Application.RWAdmin.Services;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class FrontPanelViewModel : BaseViewModel
    {
        /// <summary>
        /// Reboots one device and records the outcome. The progress tick is registered before
        /// RebootUnit is called, so the reboot step counts as done even when it fails. The title
        /// starts as success and switches to failure for any status other than Success.
        /// </summary>
        private void DoReboot(String ip, String name, ShellAccess lShellAccess, Object o, DoWorkEventArgs e)
        {
            ThreadCommonParameters @params = null;
            Response result = new Response();
            String msgTitle = Resources.OperationSucess;
            String msg = "";

            @params = e.Argument as ThreadCommonParameters;
            Response response = new Response();

            RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

            response = lShellAccess.RebootUnit();
            if (response.OperationStatus != Status.Success)
            {
                msgTitle = Resources.OperationFailed;

                // ConnectionFailed gets its own text from errMsgUpReboot, while every other
                // non-success status shares msgRebootFail.
                if (response.OperationStatus == Status.ConnectionFailed)
                    msg = Resources.errMsgUpReboot.ToString();
                else
                    msg = Resources.msgRebootFail.ToString();
            }
            else
            {
                msg = Resources.msgRebootDone.ToString();
            }

            OpStatus result1 = new OpStatus(ip, name, msgTitle, msg);
            // DeferredOps is only touched between WaitOne and Release on _DeferLock, so workers
            // that finish together add their results one at a time.
            _DeferLock.WaitOne();
            DeferredOps.Add(result1);
            _DeferLock.Release();
        }
        

        /// <summary>
        /// Applies the customization settings to one device in a fixed series of steps: version
        /// check, front-panel logo upload, second logo upload, their two display properties, colour
        /// mode, colour, logo URL and front-panel refresh. On normal paths the nine progress ticks
        /// line up with these steps, so branches that skip work still call RegisterComplete once
        /// for each step they pass over. bWasChanged records whether a write reached the device,
        /// and it alone decides whether the refresh runs. Device errors either replace msg with the
        /// connection message or pass a step name to AddToDetails.
        /// </summary>
        private void DoUploadLogo(String ip, String name, ShellAccess lShellAccess, Object o, DoWorkEventArgs e)
        {
            ThreadCommonParameters @params = null;
            Response result = new Response();

            @params = e.Argument as ThreadCommonParameters;
            String msgTitle = Resources.OperationSucess;
            String msg = "";

            Response response = new Response();
            bool bWasChanged = false;

            // look for key info
            try
            {
                response = lShellAccess.GetDeviceVersion();
                if (response.OperationStatus != Status.Success)
                {
                    msgTitle = Resources.OperationFailed;

                    if (response.OperationStatus == Status.ConnectionFailed)
                        msg = Resources.errMsgConnect;
                    else
                        msg = AddToDetails(msg, "Checking Version");
                }
                else if (Helper.CompareVersions(response.Result, "4.7.0.0") < 0)
                {
                    msg += "\nVersion does not support Customization";
                }
            }
            catch { }

            // Tick for the version-check step.
            RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

            // An empty msg is the go-ahead signal. Otherwise the else branch ticks all eight
            // remaining steps without contacting the device again.
            if (msg.Length == 0)
            {
                // Setting bLogoNoChange skips all four logo steps. When it is false, a non-empty
                // FPLogoFile uploads the logo and an empty one switches the custom logo off.
                if (!CustomizationParameters.bLogoNoChange)
                {
                    // had the logo changed
                    if (!String.IsNullOrEmpty(CustomizationParameters.FPLogoFile))
                    {
                        // ext is the extension without its dot and is used as the property value,
                        // while the upload paths keep the dot. Example: FPLogoFile
                        // "C:\art\brand.png" uploads to /data/uploaded/fplogo.png and
                        // /data/uploaded/logo.png and sets display_fplogo and display_wplogo to
                        // "png". A file with no extension gives ext "" and upload paths with no
                        // suffix.
                        String ext = System.IO.Path.GetExtension(CustomizationParameters.FPLogoFile);
                        if (ext.StartsWith("."))
                            ext = ext.Substring(1);
                        // Each nested level in this upload branch ticks one step as it unwinds,
                        // and failing levels tick the steps they did not reach. As a result, every
                        // normal path through the branch registers exactly four ticks.
                        try
                        {
                            // upload logo file
                            if (UploadLocalFile(ip, lShellAccess, CustomizationParameters.FPLogoFile, "/data/uploaded/fplogo" + System.IO.Path.GetExtension(CustomizationParameters.FPLogoFile)))
                            {
                                // bWasChanged is set as soon as the first file is on the device,
                                // so the front panel is refreshed even if the display property
                                // write that follows fails.
                                try
                                {
                                    // have restart frontpanel
                                    bWasChanged = true;

                                    // set custom logo indicator
                                    response = lShellAccess.UpdateProperty("display_fplogo", ext);
                                    // On failure the second upload and display_wplogo are skipped.
                                    // The two ticks here plus the two at the enclosing levels make
                                    // up the four logo steps.
                                    if (response.OperationStatus != Status.Success)
                                    {
                                        msgTitle = Resources.OperationFailed;

                                        if (response.OperationStatus == Status.ConnectionFailed)
                                            msg = Resources.errMsgConnect;
                                        else
                                            msg = AddToDetails(msg, "Display fplogo");
                                        //  skip to refresh
                                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                                    }
                                    else
                                    {
                                        // The same local file is uploaded a second time under the
                                        // name logo with the same extension. display_wplogo is
                                        // only written when that upload succeeds.
                                        try
                                        {
                                            // have restart frontpanel
                                            bWasChanged = true;

                                            // upload logo file
                                            if (!UploadLocalFile(ip, lShellAccess, CustomizationParameters.FPLogoFile, "/data/uploaded/logo" + System.IO.Path.GetExtension(CustomizationParameters.FPLogoFile)))
                                            {
                                                // A failed second upload ticks once here for the
                                                // skipped display_wplogo step, then once at each
                                                // enclosing level.
                                                msgTitle = Resources.OperationFailed;
                                                msg = AddToDetails(msg, "Uploading wplogo file");
                                                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // do not do display_wplogo
                                            }
                                            else
                                            {
                                                // set custom logo indicator
                                                try
                                                {
                                                    // have restart frontpanel
                                                    bWasChanged = true;

                                                    // A failure here is recorded but leaves bWasChanged
                                                    // true from the earlier steps, so the refresh still
                                                    // runs.
                                                    response = lShellAccess.UpdateProperty("display_wplogo", ext);
                                                    if (response.OperationStatus != Status.Success)
                                                    {
                                                        msgTitle = Resources.OperationFailed;

                                                        if (response.OperationStatus == Status.ConnectionFailed)
                                                            msg = Resources.errMsgConnect;
                                                        else
                                                            msg = AddToDetails(msg, "Display wplogo");
                                                    }
                                                }
                                                catch { }
                                                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                                            }
                                        }
                                        catch { }
                                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                                    }
                                }
                                catch { }
                                // Tick for the display_fplogo step. Together with the tick after
                                // the enclosing try, it closes the four logo steps of this branch.
                                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                            }
                            else
                            {
                                // The first upload failed, so the three later logo steps are
                                // ticked here without being attempted. The fourth tick comes after
                                // the enclosing try.
                                msgTitle = Resources.OperationFailed;
                                msg = AddToDetails(msg, "Uploading fplogo file");
                                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past display_fplogo
                                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past display_wplogo
                                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past uploadwplogo
                            }
                        }
                        catch { }
                        // Tick for the fplogo upload step, reached on every normal exit from the
                        // upload branch.
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                    }
                    else // not enabling custom logo, so disable
                    {
                        // With nothing to upload, the two upload steps are ticked first and only
                        // the two display properties are written.
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past uploadfplogo file
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past uploadwplogo

                        // FPLogoFile is null or empty on this branch, so both display properties
                        // are set to "false". display_wplogo is only cleared after display_fplogo
                        // was cleared successfully, and only that success sets bWasChanged.
                        try
                        {
                            // clear custom logo indicator
                            response = lShellAccess.UpdateProperty("display_fplogo", String.IsNullOrEmpty(CustomizationParameters.FPLogoFile) ? "false" : System.IO.Path.GetExtension(CustomizationParameters.FPLogoFile));
                            if (response.OperationStatus != Status.Success)
                            {
                                try
                                {
                                    msgTitle = Resources.OperationFailed;

                                    if (response.OperationStatus == Status.ConnectionFailed)
                                        msg = Resources.errMsgConnect;
                                    else
                                        msg = AddToDetails(msg, "Display fplogo");
                                }
                                catch { }
                                // display_fplogo failed, so the display_wplogo step is ticked as
                                // skipped. The tick after the outer try covers display_fplogo
                                // itself.
                                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past wplogo
                            }
                            else
                            {
                                try
                                {
                                    // have restart frontpanel
                                    bWasChanged = true;

                                    response = lShellAccess.UpdateProperty("display_wplogo", String.IsNullOrEmpty(CustomizationParameters.FPLogoFile) ? "false" : System.IO.Path.GetExtension(CustomizationParameters.FPLogoFile));
                                    if (response.OperationStatus != Status.Success)
                                    {
                                        msgTitle = Resources.OperationFailed;

                                        if (response.OperationStatus == Status.ConnectionFailed)
                                            msg = Resources.errMsgConnect;
                                        else
                                            msg = AddToDetails(msg, "Display wplogo");
                                    }
                                }
                                catch { }
                                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                            }
                        }
                        catch { }
                        // Tick for display_fplogo. With the two upload ticks and the
                        // display_wplogo tick, this branch also makes four.
                        RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                    }
                }
                else
                {
                    // The logo is left unchanged, so all four logo steps are ticked without
                    // touching the device.
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past uploadfplogo file
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past uploadwplogo
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past display_fplogo
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past display_wplogo
                }

                // Colour settings take two steps, mode then colour, and both are ticked whichever
                // way bColorNoChange is set.
                if (!CustomizationParameters.bColorNoChange)
                {
                    // Update custom mode
                    try
                    {
                        // On success the new mode is published through RWCustomizationUpdate for
                        // this ip. The custom flag travels as "true" or "false" under the
                        // Constants.PWD key.
                        response = lShellAccess.UpdateProperty("custom_color_mode", CustomizationParameters.bCustom ? "yes" : "no");
                        if (response.OperationStatus != Status.Success)
                        {
                            msgTitle = Resources.OperationFailed;

                            if (response.OperationStatus == Status.ConnectionFailed)
                                msg = Resources.errMsgConnect;
                            else
                                msg = AddToDetails(msg, "Setting Custom Mode");
                        }
                        else
                        {
                            bWasChanged = true;

                            // custom color says it was if on or Off
                            Dictionary<String, String> cParms = new Dictionary<String, String>();
                            cParms.Add(Constants.IP, ip);
                            if (CustomizationParameters.bCustom)
                                cParms.Add(Constants.PWD, "true");
                            else
                                cParms.Add(Constants.PWD, "false");

                            // persist these updates
                            _eventAggregator.GetEvent<RWCustomizationUpdate>().Publish(cParms);
                        }
                    }
                    catch { }
                    // Tick for the colour-mode step.
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

                    // Update custom color
                    try
                    {
                        // response still holds the result of the last device call made before this point,
                        // which may come from the logo section when colour mode failed. An
                        // InvalidPassword anywhere earlier therefore suppresses this write.
                        if (CustomizationParameters.bCustom && response.OperationStatus != Status.ConnectionFailed)
                        {
                            // The colour is sent without a leading '#'. Example: "#FF8800" becomes
                            // "FF8800", and the stripped value is written back into the shared
                            // CustomizationParameters, so later devices and the error text below
                            // see "FF8800".
                            String color = CustomizationParameters.CustomStartColor;
                            if (color.StartsWith("#"))
                            {
                                color = color.Substring(1);
                                CustomizationParameters.CustomStartColor = color;
                            }

                            // Only a Success response marks the device changed. Any other status
                            // sets the failure title.
                            response = lShellAccess.UpdateProperty("custom_color", color);
                            if (response.OperationStatus == Status.Success)
                            {
                                bWasChanged = true;
                            }
                            else
                            {
                                msgTitle = Resources.OperationFailed;

                                if (response.OperationStatus == Status.ConnectionFailed)
                                    msg = Resources.errMsgConnect;
                                else
                                    msg = AddToDetails(msg, "Setting Custom Color (" + CustomizationParameters.CustomStartColor + ")");
                            }
                        }
                    }
                    catch { }
                    // Tick for the colour step, taken even when the write was skipped because
                    // custom mode is off.
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                }
                else
                {
                    // The colour is unchanged, so both colour steps are ticked without being
                    // attempted.
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past custom mode
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past custom color
                }

                // Update Logo URL
                if (!CustomizationParameters.bURLNoChange)
                {
                    // The logo URL takes one step, ticked on both branches. An empty WFPLogoURL is
                    // still sent; it only changes the detail text, which then omits the
                    // parentheses.
                    try
                    {
                        // Like the colour step, this reads the last response from any earlier step. After
                        // an InvalidPassword result no further property writes are attempted on
                        // this device.
                        if (response.OperationStatus != Status.ConnectionFailed)
                        {
                            response = lShellAccess.UpdateProperty("logourl", CustomizationParameters.WFPLogoURL);
                            if (response.OperationStatus == Status.Success)
                            {
                                bWasChanged = true;
                            }
                            else
                            {
                                msgTitle = Resources.OperationFailed;

                                if (response.OperationStatus == Status.ConnectionFailed)
                                {
                                    msg = Resources.errMsgConnect;
                                    // A ConnectionFailed result on the URL write is also logged
                                    // through _loogingService, naming the device as ip-name and
                                    // including the URL.
                                    _loogingService.LogAction(String.Format(Resources.errMsgCustomizePlus + Resources.errMsgPassword, ip + "-" + name) + ", URL=" + CustomizationParameters.WFPLogoURL);
                                }
                                else
                                    msg = AddToDetails(msg, "Setting Logo URL" + (CustomizationParameters.WFPLogoURL.Length > 0 ? "(" + CustomizationParameters.WFPLogoURL + ")" : ""));
                            }
                        }
                    }
                    catch { }
                    // Tick for the logo-URL step.
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                }
                else
                {
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past logourl
                }

                // do refresh
                try
                {
                    // The refresh runs only when an earlier step set bWasChanged. Otherwise this
                    // step is ticked without a device call.
                    if (bWasChanged)
                    {
                        response = lShellAccess.RefreshFrontpanel();
                        if (response.OperationStatus != Status.Success)
                        {
                            msgTitle = Resources.OperationFailed;

                            if (response.OperationStatus == Status.ConnectionFailed)
                                msg = Resources.errMsgConnect;
                            else
                                msg = AddToDetails(msg, "Refreshing Frontpanel");
                        }
                        else
                        {
                            // When earlier steps left details in msg but the refresh succeeded,
                            // the success text is appended, so the user sees both the failed steps
                            // and the refresh. msgTitle keeps any failure set earlier.
                            if (msg.Length > 0)
                                msg += "\n" + Resources.msgCustomizeDevicesSucceed;
                        }

                        // did this one - update device status
                        if (ip.Equals(_IpAddress) && !_pContextMenuCommandEventsArgs.bDirect)
                        {
                            // do not allow direct from web page
                            Response configResponse = lShellAccess.GetProtocolConf();
                            // This runs only for the device at _IpAddress when bDirect is false.
                            // It publishes "ip:config" when the protocol configuration can be read
                            // and the bare ip when it cannot, so listeners hear about the device
                            // either way.
                            if (configResponse.OperationStatus == Status.Success)
                                _eventAggregator.GetEvent<IPGetConfig>().Publish(ip + ":" + configResponse.Result);
                            else
                                _eventAggregator.GetEvent<IPGetConfig>().Publish(ip);
                        }
                    }
                }
                catch { }
                // Tick for the refresh step, the ninth for this device.
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

                // An empty msg after all steps means nothing reported a problem, so the generic
                // success text is used.
                if (msg.Length == 0)
                    msg = Resources.msgCustomizeDevicesSucceed;
            }
            else
            {
                // The version check failed or the firmware is too old. The title becomes failure,
                // and the eight remaining steps are ticked so progress still reaches nine for this
                // device.
                msgTitle = Resources.OperationFailed;
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past uploadfplogo file
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past uploadwplogo
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past display_fplogo
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past display_wplogo
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past custom mode
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past custom color
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past logourl
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");  // advance past refresh
            }

            OpStatus result1 = new OpStatus(ip, name, msgTitle, msg);
            // The result is queued under _DeferLock as in DoReboot, whatever the outcome.
            _DeferLock.WaitOne();
            DeferredOps.Add(result1);
            _DeferLock.Release();
        }

        private void DoUploadSNMP(String ip, String name, ShellAccess lShellAccess, Object o, DoWorkEventArgs e)
        {
            ThreadCommonParameters @params = null;
            Response result = new Response();

            @params = e.Argument as ThreadCommonParameters;
            String msgTitle = Resources.OperationSucess;
            String msg = "";

            Response response = new Response();
            bool bWasChanged = false;

            // look for key info
            String version = "";
            try
            {
                // version keeps the reported string for the second comparison below. It stays ""
                // when the call fails or throws.
                response = lShellAccess.GetDeviceVersion();
                if (response.OperationStatus != Status.Success)
                {
                    msgTitle = Resources.OperationFailed;

                    if (response.OperationStatus == Status.ConnectionFailed)
                        msg = Resources.errMsgConnect;
                    else
                        msg = AddToDetails(msg, "Checking Version");
                }
                else
                {
                    version = response.Result;
                    if (Helper.CompareVersions(version, "4.6.0.0") < 0)
                    {
                        msg += "\nVersion does not support SNMP";
                    }
                }
            }
            catch { }

            // Tick for the version-check step.
            RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");

            if (msg.Length == 0)
            {
                if (Helper.CompareVersions(version, "4.7.0.0") < 0)
                {
                    // send old version APIs

                    // Enable/Disable SNMP
                    response = lShellAccess.UpdateProperty("issnmpenabled", SNMPParameters.bissnmpenabled ? "on" : "off");
                    // The remaining properties are only sent when SNMP is being enabled and this
                    // write succeeded. Disabling sends just this one property.
                    if (response.OperationStatus != Status.Success)
                    {
                        msg = AddToDetails(msg, "Enable/Disable Option");
                        msgTitle = Resources.OperationFailed;
                    }

                    // only if Enabled, update remaining properties
                    if (SNMPParameters.bissnmpenabled && response.OperationStatus == Status.Success)
                    {
                        // if security level 3 then old FW will not support, so skip it
                        if (SNMPParameters.bsnmpV3SecurityLevel)
                        {
                            // V3 security cannot be set on this firmware, so the community string
                            // is left untouched and the skip is reported. The V3 note further down
                            // is added as well.
                            msg = AddToDetails(msg, "Setting of Community String was not attempted");
                            msgTitle = Resources.OperationFailed;
                        }
                        else
                        {
                            // Community String
                            response = lShellAccess.UpdateProperty("snmpcommunity", SNMPParameters.snmpcommunity);
                            if (response.OperationStatus != Status.Success)
                            {
                                msg = AddToDetails(msg, "Community String");
                                msgTitle = Resources.OperationFailed;
                            }
                        }

                        if (String.IsNullOrEmpty(SNMPParameters.snmpManager))
                        {
                            // then we may need to process Contact+IPList
                            // pick apart entry first 
                            if (!String.IsNullOrEmpty(SNMPParameters.snmpIPList))
                            {
                                try
                                {
                                    // The index > 0 test means a list starting with a comma is
                                    // taken whole instead of as an empty first entry.
                                    int index = SNMPParameters.snmpIPList.IndexOf(",");
                                    if (index > 0)
                                        SNMPParameters.snmpManager = SNMPParameters.snmpIPList.Substring(0, index);
                                    else
                                        SNMPParameters.snmpManager = SNMPParameters.snmpIPList;

                                    if (!IsValidIP(SNMPParameters.snmpManager))
                                        SNMPParameters.snmpManager = "";  // puke it
                                }
                                catch { }
                            }
                        }

                        // Manager
                        response = lShellAccess.UpdateProperty("snmpManager", SNMPParameters.snmpManager);
                        // The manager is sent even when snmpManager ends up empty.
                        if (response.OperationStatus != Status.Success)
                        {
                            msg = AddToDetails(msg, "Manager");
                            msgTitle = Resources.OperationFailed;
                        }

						// all unsupported by FW

						// Location
						if (!String.IsNullOrEmpty(SNMPParameters.snmpLocation))
						{
							// Location, contact, extra addresses and V3 cannot be sent to this
							// firmware, so each one that is set only adds a detail and marks the
							// job failed.
							msg = AddToDetails(msg, "Location not supported by FW");
							msgTitle = Resources.OperationFailed;
						}
						// Contact
						if (!String.IsNullOrEmpty(SNMPParameters.snmpContact))
						{
							msg = AddToDetails(msg, "Contact not supported by FW");
							msgTitle = Resources.OperationFailed;
						}
						// Additional SNMP IP Addreses (IPs are sent as extra Managers in V1 and V2c)
						if (!String.IsNullOrEmpty(SNMPParameters.snmpIPList) && !SNMPParameters.snmpIPList.Equals(SNMPParameters.snmpManager))
						{
							msg = AddToDetails(msg, "IPList not supported by FW");
							msgTitle = Resources.OperationFailed;
						}
						// Security Level 2 (level 3)
						if (SNMPParameters.bsnmpV3SecurityLevel)
						{
							msg = AddToDetails(msg, "Level 3 Security not supported by FW");
							msgTitle = Resources.OperationFailed;
						}
					}

                    // One tick covers the whole per-property configuration.
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                }
                else
                {
                    // send url API that does it all

                    String strParms = "";
                    if (SNMPParameters.bissnmpenabled)
                    {
                        strParms += "-e on";

                        // Location
                        strParms += " -l " + QuoteArg(SNMPParameters.snmpLocation);

                        // Contact
                        strParms += " -c " + QuoteArg(SNMPParameters.snmpContact);

                        // Additional IP's
                        strParms += " -m " + QuoteArg(SNMPParameters.snmpIPList);

                        // For V3 the name and both protocol types are always sent. Each key is
                        // left out when it equals the fixed marker string, so -p and -k only
                        // appear for keys that differ from it.
                        if (SNMPParameters.bsnmpV3SecurityLevel)
                        {
                            strParms += " -v v3";

                            // Username
                            strParms += " -n " + QuoteArg(SNMPParameters.snmpV3SecName);
                            // Authentication Type
                            strParms += " -a " + QuoteArg(SNMPParameters.snmpV3AuthProto);
                            // Authentication Pwd
                            if (!SNMPParameters.snmpV3AuthKey.Equals("_._._.n0-cHANGE-PW._._._"))
                                strParms += " -p " + QuoteArg(SNMPParameters.snmpV3AuthKey); // quoted to allow passwords to contain spaces
                            // Encryption Type
                            strParms += " -r " + QuoteArg(SNMPParameters.snmpV3PrivProto);
                            // Encryption Pwd
                            if (!SNMPParameters.snmpV3PrivKey.Equals("_._._.n0-cHANGE-PW._._._"))
                                strParms += " -k " + QuoteArg(SNMPParameters.snmpV3PrivKey);  // quoted to allow passwords to contain spaces
                        }
                        else
                        {
                            // The community string follows the same rule: -s is omitted when it
                            // equals the marker.
                            strParms += " -v v2c";

                            // Community String
                            if (!SNMPParameters.snmpcommunity.Equals("_._._.n0-cHANGE-PW._._._"))
                                strParms += " -s " + QuoteArg(SNMPParameters.snmpcommunity);  // quoted to allow passwords to contain spaces
                        }
                    }
                    else
                    {
                        // Disabling sends only "-e off", and all other settings are left out.
                        strParms += "-e off";
                    }

                    response = lShellAccess.UpdateProperty("snmpConfigure", strParms); // we guarantee this is all in one call
                    // This path checks ExitStatus, not OperationStatus. Zero is success, codes 1
                    // to 10 each add a detail naming the setting that failed, and any other
                    // nonzero code sets the failure title with no detail.
                    if (response.ExitStatus != 0)
                    {
                        switch (response.ExitStatus)
                        {
                            case 1:
                                msg = AddToDetails(msg, "Invalid Argument");
                                break;

                            case 2:
                                msg = AddToDetails(msg, "Enable/Disable Setting");
                                break;

                            case 3:
                                msg = AddToDetails(msg, "Version Setting");
                                break;

                            case 4:
                                msg = AddToDetails(msg, "Manager Setting");
                                break;

                            case 5:
                                msg = AddToDetails(msg, "IP List Setting");
                                break;

                            case 6:
                                msg = AddToDetails(msg, "V3 Auth Type Setting");
                                break;

                            case 7:
                                msg = AddToDetails(msg, "V3 Privacy Type Setting");
                                break;

                            case 8:
                                msg = AddToDetails(msg, "V3 Username Setting");
                                break;

                            case 9:
                                msg = AddToDetails(msg, "File Creation on RW");
                                break;

                            case 10:
                                msg = AddToDetails(msg, "SNMP Process Startup");
                                break;
                        }
                        msgTitle = Resources.OperationFailed;
                    }
                    else
                    {
                        // did this one - update device status
                        try
                        {
                            // Only after a zero exit status is the configuration of the device at
                            // _IpAddress re-read and published, as in the customization refresh.
                            // Failures here are swallowed.
                            if (ip.Equals(_IpAddress) && !_pContextMenuCommandEventsArgs.bDirect)
                            {
                                // do not allow direct from web page
                                Response configResponse = lShellAccess.GetProtocolConf();
                                if (configResponse.OperationStatus == Status.Success)
                                    _eventAggregator.GetEvent<IPGetConfig>().Publish(ip + ":" + configResponse.Result);
                                else
                                    _eventAggregator.GetEvent<IPGetConfig>().Publish(ip);
                            }
                        }
                        catch { }
                    }
                    // One tick for the configuration step on either outcome.
                    RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
                }
            }
            else
            {
                msgTitle = Resources.OperationFailed;
                RegisterComplete(_pContextMenuCommandEventsArgs.Command, "");
            }

            // send off results
            OpStatus result1 = new OpStatus(ip, name, msgTitle, msg);
            // The result is queued for later display the same way as the other jobs.
            _DeferLock.WaitOne();
            DeferredOps.Add(result1);
            _DeferLock.Release();
        }

        // wraps a value in single quotes so the device shell takes it as one literal argument
        private static String QuoteArg(String value)
        {
            // Each embedded quote becomes '\'' (close, escaped quote, reopen), and null is treated
            // as "". Example: O'Brien becomes 'O'\''Brien', and a password containing spaces stays
            // one argument.
            return "'" + (value ?? "").Replace("'", "'\\''") + "'";
        }

    }
}

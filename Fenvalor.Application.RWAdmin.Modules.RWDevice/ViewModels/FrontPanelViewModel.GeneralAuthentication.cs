/*
 * Runs as a background DoWork handler that pushes a device's general (LDAP) authentication
 * settings through the shell access object. It first reads the device version. Only if that check
 * leaves details empty does it build an option string from frontPanel.GeneralAuthParameters, send
 * it as the GenAuthConfigure property and, on success, republish the device's protocol
 * configuration when applicable. It registers completion once after the version check and once
 * more on either branch, then queues an OpStatus on frontPanel.DeferredOps under _DeferLock.
 */
using System;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public partial class FrontPanelViewModel : BaseViewModel
    {
        private sealed partial class GeneralAuthUpdater
        {
            /// <summary>
            /// Status starts as success and details starts empty; each failing step overwrites
            /// status or appends to details, and an empty details string is what lets the update
            /// proceed.
            /// </summary>
            public void UpdateGeneralAuthentication(object sender, System.ComponentModel.DoWorkEventArgs e)
            {
                Fenvalor.Application.RWAdmin.Common.Response response = new Fenvalor.Application.RWAdmin.Common.Response();
                string status = Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.OperationSucess;
                string details = "";
                string version = "";
                try
                {
                   // A Failure status maps to the connection error message, and any other
                   // non-success status records a "Checking Version" detail; the update below runs
                   // only if details is still empty.
                   response = lShellAccess.GetDeviceVersion();
                    if(response.OperationStatus!=Fenvalor.Application.RWAdmin.Common.Enum.Status.Success)
                    {
                        status = Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.OperationFailed;
                        if (response.OperationStatus == Fenvalor.Application.RWAdmin.Common.Enum.Status.Failure)
                        {
                            details = Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.errMsgConnect;
                        }
                        else
                        {
                            details = frontPanel.AddToDetails(details, "Checking Version");
                        }
                    }
                    else
                    {
                        version = response.Result;
                        if(Helper.CompareVersions(version, "4.7.0.0") < 0)
                        {
                            details += "\nVersion does not support ID Lookup";
                        }
                    }
                }
                catch { }

                // This is the first of the two completion registrations for this command, made
                // whether or not the version check succeeded.
                frontPanel.RegisterComplete(frontPanel._pContextMenuCommandEventsArgs.Command, "");
                if (details.Length == 0)
                {
					string channelToSet = "";

					//Authentication parameters
					if (frontPanel.GeneralAuthParameters.bldapauthenable)
                    {
						// With LDAP enabled the string takes a form such as -e true -u "admin" -a
						// "uid" -c "true" -d "corp" -s "ldap1", with each value escaped for its
						// quoting style; with LDAP disabled only -e false is sent.
						channelToSet += "-e true";
						channelToSet += " -u \"" + EscapeForDoubleQuotes(frontPanel.GeneralAuthParameters.ldapusername) + "\"";
						// The password option is included only when the value differs from this
						// fixed sentinel; otherwise no -p argument is sent at all.
						if (!frontPanel.GeneralAuthParameters.ldappassword.Equals("_._._.n0-cHANGE-PW._._._"))
                        {
							// The password is wrapped in single quotes, where a quote is the only
							// character that needs escaping.
							channelToSet += " -p '" + EscapeForSingleQuotes(frontPanel.GeneralAuthParameters.ldappassword) + "'";
                        }
						channelToSet += " -a \"" + EscapeForDoubleQuotes(frontPanel.GeneralAuthParameters.ldapsearchattribute) + "\"";
						// This value is lowercased before quoting, so the receiving side always
						// sees it in lower case.
						channelToSet += " -c \"" + EscapeForDoubleQuotes(frontPanel.GeneralAuthParameters.ldapsearchbasedoncn.ToLower()) + "\"";
						channelToSet += " -d \"" + EscapeForDoubleQuotes(frontPanel.GeneralAuthParameters.ldapsearchdomain) + "\"";
						channelToSet += " -s \"" + EscapeForDoubleQuotes(frontPanel.GeneralAuthParameters.ldapserver) + "\"";
					}
					else
						channelToSet += "-e false";

					response = lShellAccess.UpdateProperty("GenAuthConfigure", channelToSet);

					// Exit codes 1 through 4 all report "Invalid Argument", and any other non-zero
					// code reports "General Error"; either one marks the run failed.
					if (response.ExitStatus != 0)
					{
						switch (response.ExitStatus)
						{
							case 1:
							case 2:
							case 3:
							case 4:
								details = frontPanel.AddToDetails(details, "Invalid Argument");
								break;

							default:
								details = frontPanel.AddToDetails(details, "General Error");
								break;
						}
						status = Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.OperationFailed;
					}
					else
					{
                        try
                        {
                            // The configuration is re-read and published only when the panel's
                            // current IP is this device and the command did not take the direct
                            // path. The payload is ip:config on success or the bare ip otherwise,
                            // and any exception here is ignored so it cannot change the success
                            // status.
                            if (ip.Equals(frontPanel._IpAddress) && !frontPanel._pContextMenuCommandEventsArgs.bDirect)
                            {
                                Response config = lShellAccess.GetProtocolConf();
                                if (config.OperationStatus == Fenvalor.Application.RWAdmin.Common.Enum.Status.Success)
                                {
                                    frontPanel._eventAggregator.GetEvent<Fenvalor.Application.RWAdmin.Common.Events.IPGetConfig>().Publish(ip + ":" + config.Result);
                                }
                                else
                                {
                                    frontPanel._eventAggregator.GetEvent<Fenvalor.Application.RWAdmin.Common.Events.IPGetConfig>().Publish(ip);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    frontPanel.RegisterComplete(frontPanel._pContextMenuCommandEventsArgs.Command, "");
                }
                else
                {
                    // With the update skipped, the one remaining completion step is registered
                    // here so the command's progress still reaches its end.
                    status = Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources.OperationFailed;
                    frontPanel.RegisterComplete(frontPanel._pContextMenuCommandEventsArgs.Command, "");
                }

                // The entry is built from the final status and details, so a skipped update, a
                // failed update and a success each produce exactly one entry.
                OpStatus opStatus = new OpStatus(ip, name, status, details);

                // The wait/release pair serializes this add to the shared DeferredOps list with
                // any other thread using the same lock.
                FrontPanelViewModel._DeferLock.WaitOne();
                frontPanel.DeferredOps.Add(opStatus);
                FrontPanelViewModel._DeferLock.Release();
            }

            /// <summary>
            /// Backslash is replaced first so the backslashes added for ", $ and ` are not doubled
            /// again; for example a"b$c becomes a\"b\$c. Null or empty input is returned unchanged.
            /// </summary>
            private static string EscapeForDoubleQuotes(string value)
            {
                if (string.IsNullOrEmpty(value))
                    return value;
                return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("$", "\\$").Replace("`", "\\`");
            }

            /// <summary>
            /// Each ' becomes '\'' which ends the quoted run, adds an escaped quote and reopens it;
            /// for example it's becomes it'\''s.
            /// </summary>
            private static string EscapeForSingleQuotes(string value)
            {
                if (string.IsNullOrEmpty(value))
                    return value;
                return value.Replace("'", "'\\''");
            }
        }

        /// <summary>
        /// Holds the IP to look for in pDeviceIP, so IsDevice can serve as a one-argument predicate
        /// over units.
        /// </summary>
        private sealed class DeviceIpMatch
        {
            public string pDeviceIP;

            public DeviceIpMatch()
            {

            }

            public bool IsDevice(RWUnit unit)
            {
                // The cast throws if the unit is not a RoomWizardDeviceProperties, and the IP
                // match is an exact, case-sensitive string comparison.
                return ((RoomWizardDeviceProperties)unit).IP == pDeviceIP;
            }

        }

        private sealed class OperationStatusIpMatch
        {
            public string pDeviceIp;

            public OperationStatusIpMatch()
            {

            }
            
            public bool IsDevice(OperationStatusModel status)
            {
                 // Unlike DeviceIpMatch, this comparison ignores case.
                 return status.DeviceIP.Equals(pDeviceIp.ToString(), System.StringComparison.InvariantCultureIgnoreCase);
            }
        }
    }
}

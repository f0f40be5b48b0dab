/*
 * Keeps a map from device IP to password in memory and mirrors it in an XML file under the
 * application base directory, shaped as a devices root holding device elements with ip and
 * password children, where passwords pass through Helper.EncryptData on write and
 * Helper.DecryptData on read. The constructor loads two configured default passwords and the file,
 * creating an empty file if none exists. AddDevicePasswords, AddMultipleDevicePasswords and
 * RemoveDevicePassword change the map and the file together, and ReloadPasswords rebuilds the map
 * from the file. GetDevicePasswords finds a working password by testing candidates through
 * ShellAccess and saves the one that works with AddDevicePasswords. Each method catches every
 * exception, passes it to RWExceptionHandler and logs it, so callers only see a false result or no
 * change.
 */
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// This service used to hold and manage device password
    /// </summary>
    public class DevicePassWordService:IDevicePassWordService
    {
        /// <summary>
        /// Relative path of the credential file
        /// </summary>
        private const string CREDENTIAL_FILE_PATH = "Data\\Credentials.xml";

        /// <summary>
        /// This is stores and manages the list of passwords
        /// </summary>
        public Dictionary<string, string> DevicePasswords { get; set; }

        /// <summary>
        /// This is default unity continer
        /// </summary>
        private IUnityContainer _container;

        /// <summary>
        /// Dialog service used by the shell access
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// This is logger instance, used to log any information like errors
        /// </summary>
        private EnterpriseLibLoggerAdapter _logger;

        /// <summary>
        /// This is temporary stores the default passwords
        /// </summary>
        public List<string> DefaultPasswords { get; set; }

        /// <summary>
        /// Create new instance for device password service class
        /// </summary>
        /// <param name="container">Unity container instance</param>
        public DevicePassWordService(IUnityContainer container)
        {
            // Any failure here, such as a missing setting, an unwritable Data folder or a device
            // element with no ip child, ends construction in the catch with whatever was loaded so
            // far.
            try
            {
                // The collections are created before any step that can throw, so later methods
                // find them even when loading fails.
                DevicePasswords = new Dictionary<string, string>();
                DefaultPasswords = new List<string>();

                //These are default passwords every lrmid should atleast have on of these passwords
                DefaultPasswords.Add(Helper.DecryptData(ConfigurationSettings.GetAppSetingValue("DefaultPasswordOne")));
                // The defaults are tried by GetDevicePasswords before any stored password of
                // another device, in the order they are added here.
                DefaultPasswords.Add(Helper.DecryptData(ConfigurationSettings.GetAppSetingValue("DefaultPasswordTwo")));

                //Loads the device passwords; a missing file starts empty
                string lCredentialFilePath = AppDomain.CurrentDomain.BaseDirectory + CREDENTIAL_FILE_PATH;
                // An empty devices root is written when the file is missing, so the Load below and
                // the Element("devices") lookups in the add methods find the root they expect.
                if (!System.IO.File.Exists(lCredentialFilePath))
                    new XDocument(new XElement("devices")).Save(lCredentialFilePath);
                XDocument lCredentialDocument = XDocument.Load(lCredentialFilePath);

                List<XElement> lDeiceElements = lCredentialDocument.Descendants("device").ToList();
                foreach (XElement lDeiceElement in lDeiceElements)
                {
                    // Devices whose ip is empty or whitespace are skipped; a second device with
                    // the same ip makes Add throw, which stops loading at that element.
                    if (!string.IsNullOrWhiteSpace(lDeiceElement.Element("ip").Value))
                    {
                        DevicePasswords.Add(lDeiceElement.Element("ip").Value, Helper.DecryptData(lDeiceElement.Element("password").Value));
                    }
                }

                // The container is stored last, so an exception during loading leaves it
                // unassigned.
                _container = container;

                _logger = EnterpriseLibLoggerAdapter.GetInstance();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                // The logger is assigned only at the end of the try, so an earlier exception would
                // reach here with it still null; the null check fetches it before logging.
                _logger = _logger ?? EnterpriseLibLoggerAdapter.GetInstance();
                _logger.Log("Exception occurred when tried to add device password", Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// This will reload the device passwords for second validation
        /// </summary>
        public void ReloadPasswords()
        {
            try
            {
                // Clearing first drops IPs that are no longer in the file; if loading then fails,
                // the map holds only the entries read before the failure.
                DevicePasswords.Clear();
                //Loads the device passwords if there are any existing
                string lCredentialFilePath = AppDomain.CurrentDomain.BaseDirectory + CREDENTIAL_FILE_PATH;
                // Unlike the constructor, a missing file is not created here; Load throws and the
                // map stays empty.
                XDocument lCredentialDocument = XDocument.Load(lCredentialFilePath);

                List<XElement> lDeiceElements = lCredentialDocument.Descendants("device").ToList();
                foreach (XElement lDeiceElement in lDeiceElements)
                {
                    if (!string.IsNullOrWhiteSpace(lDeiceElement.Element("ip").Value))
                    {
                        DevicePasswords.Add(lDeiceElement.Element("ip").Value, Helper.DecryptData(lDeiceElement.Element("password").Value));
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred when tried to reload PW file", Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// This will add the device password with key
        /// </summary>
        /// <param name="pIP">Device ip is a key</param>
        /// <param name="pPwd">Device password</param>
        public void AddDevicePasswords(string pIP, string pPwd)
        {
            // The file is loaded and saved within each call, so changes made to the file by other
            // code since the last load are kept.
            try
            {
                string lCredentialFilePath = AppDomain.CurrentDomain.BaseDirectory + CREDENTIAL_FILE_PATH;

                XDocument lCredentialDocument = XDocument.Load(lCredentialFilePath);

                // The in-memory map decides between append and update, so an IP in the map but not
                // in the file changes neither the map nor the file.
                if (!DevicePasswords.ContainsKey(pIP))
                {
                    DevicePasswords.Add(pIP, pPwd);
                    lCredentialDocument.Element("devices").Add(new XElement("device",
                                                new XElement("ip", pIP),
                                                new XElement("password", Helper.EncryptData(pPwd))));
                }
                else
                {
                    List<XElement> lDeiceElements = lCredentialDocument.Descendants("device").ToList<XElement>();
                    // FirstOrDefault gives null when no element has this ip, and IndexOf(null)
                    // then returns -1 because the list holds no nulls, which skips the update.
                    int lDeviceIndex = lDeiceElements.IndexOf(lDeiceElements.Where(x => x.Element("ip").Value == pIP).FirstOrDefault());
                    if (lDeviceIndex >= 0)
                    {
                        lDeiceElements[lDeviceIndex].SetElementValue("password", Helper.EncryptData(pPwd));
                        DevicePasswords[pIP] = pPwd;
                    }
                }
                // The document is saved in both branches, even when nothing in it changed.
                lCredentialDocument.Save(AppDomain.CurrentDomain.BaseDirectory + CREDENTIAL_FILE_PATH);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred when tried to add device password", Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// This will add multiple devices passwords 
        /// </summary>
        /// <param name="pDeviceIPS">List of device ip to update password </param>
        /// <param name="pPwd">Password</param>
        public void AddMultipleDevicePasswords(List<string> pDeviceIPS, string pPwd)
        {
            // The file is loaded once and saved once after the loop, so an exception partway
            // through saves nothing, although the map keeps the entries already added.
            try
            {
                string lCredentialFilePath = AppDomain.CurrentDomain.BaseDirectory + CREDENTIAL_FILE_PATH;

                XDocument lCredentialDocument = XDocument.Load(lCredentialFilePath);
                foreach (string lDeviceIP in pDeviceIPS)
                {
                    // A duplicate IP in the list is appended on its first pass and updated with
                    // the same password on its second, which leaves one element.
                    if (!DevicePasswords.ContainsKey(lDeviceIP))
                    {
                        DevicePasswords.Add(lDeviceIP, pPwd);
                        lCredentialDocument.Element("devices").Add(new XElement("device",
                                                    new XElement("ip", lDeviceIP),
                                                    new XElement("password", Helper.EncryptData(pPwd))));
                    }
                    else
                    {
                        List<XElement> lDeiceElements = lCredentialDocument.Descendants("device").ToList<XElement>();
                        // No matching element gives an index of -1, as in AddDevicePasswords,
                        // which leaves both the map and the file unchanged for that IP.
                        int lDeviceIndex = lDeiceElements.IndexOf(lDeiceElements.Where(x => x.Element("ip").Value == lDeviceIP).FirstOrDefault());
                        if (lDeviceIndex >= 0)
                        {
                            lDeiceElements[lDeviceIndex].SetElementValue("password", Helper.EncryptData(pPwd));
                            DevicePasswords[lDeviceIP] = pPwd;
                        }
                    }
                }
                lCredentialDocument.Save(AppDomain.CurrentDomain.BaseDirectory + CREDENTIAL_FILE_PATH);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred when tried to add device password", Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// This method used to get device password, and if device password is wrong it will ask user to enter correct password
        /// </summary>
        /// <param name="pIP">Device IP to validate the password</param>
        /// <param name="pPassword">Valid device password</param>
        /// <param name="pOperationName">Name of the operation that want to perform</param>
        /// <param name="pAskUser">True to ask for user for password if the user passwords are wrong, False to not to ask</param>
        /// <returns>True if got passwords, False to not to got passwords</returns>
        public bool GetDevicePasswords( string pIP, ref string pPassword, string pOperationName, bool pAskUser = true, string pName = "")
        {
            // CheckConnection sets this flag through ref; after a failed check, false stops the
            // whole search with a false result instead of trying the next candidate.
            bool lCanContinue = false;
            // Collects passwords that already failed, so a password shared by several devices is
            // tested once.
            List<string> lTestedPasswords = new List<string>();

            try
            {
                //Checks if the password have any password with IP passed to this method
                string lDevicePassword = "";

                // The password stored for this IP is tried first, and on success is returned
                // without rewriting the file.
                if (DevicePasswords.ContainsKey(pIP))
                {

                    DevicePasswords.TryGetValue(pIP, out lDevicePassword);
                    ShellAccess lShellAccess = new ShellAccess(pIP, lDevicePassword, _dialogService);
                    if (lShellAccess != null && lShellAccess.CheckConnection(ref lCanContinue))
                    {
                        pPassword = lDevicePassword;
                        return true;
                    }
                    else if (!lCanContinue)
                    {
                        return false;
                    }

                }

                // Next each default password is tried; one that works is saved for this IP through
                // AddDevicePasswords, which appends or updates its file entry.
                foreach (string lDefaultPassword in DefaultPasswords)
                {
                    ShellAccess lShellAccess = new ShellAccess(pIP, lDefaultPassword, _dialogService);
                    if (lShellAccess != null && lShellAccess.CheckConnection(ref lCanContinue))
                    {
                        AddDevicePasswords(pIP, lDefaultPassword);
                        pPassword = lDefaultPassword;
                        return true;
                    }
                    else if (!lCanContinue)
                    {
                        return false;
                    }
                    lTestedPasswords.Add(lDefaultPassword);
                }

                // Then the stored passwords of all devices are tried, skipping any already tested.
                // With defaults A and B and stored entries d1:A, d2:C, d3:C, only C is tested
                // here, once.
                for (int i = 0; i < DevicePasswords.Count; i++)
                {
                    // ElementAt walks the dictionary in its enumeration order; the loop returns
                    // right after AddDevicePasswords changes the map, so the changed map is not
                    // iterated further.
                    DevicePasswords.TryGetValue(DevicePasswords.ElementAt(i).Key, out lDevicePassword);
                    if (!lTestedPasswords.Contains(lDevicePassword))
                    {
                        ShellAccess lShellAccess = new ShellAccess(pIP, lDevicePassword, _dialogService);
                        if (lShellAccess != null && lShellAccess.CheckConnection(ref lCanContinue))
                        {
                            AddDevicePasswords(pIP, lDevicePassword);
                            pPassword = lDevicePassword;
                            return true;
                        }
                        else if (!lCanContinue)
                        {
                            return false;
                        }
                        lTestedPasswords.Add(lDevicePassword);
                    }
                }


                //If the ekam has passwords which didn't match with these dictionary passwords
                if (pAskUser)
                {
                    // Only when every known password fails and pAskUser is true is the user
                    // prompted.
                    AskUserForPWForm lpassWordForm = new AskUserForPWForm();

                    lpassWordForm.ip.Text = pIP;
                    lpassWordForm.RWName.Text = pName;
                    lpassWordForm.password.Text = "";

                    //Configuration of the window
                    lpassWordForm.StartPosition = FormStartPosition.CenterParent;
                    lpassWordForm.TopMost = true;

                    //Gives the user three tries
                    for (int i = 1; i < 4; i++)
                    {
                        lpassWordForm.tryof.Text = "Try " + i.ToString() + " of 3";
                        lpassWordForm.ShowDialog();
                        // Any result other than OK, such as closing the dialog, ends the search
                        // with false without using the remaining tries.
                        if (lpassWordForm.DialogResult == DialogResult.OK)
                        {
                            ShellAccess lShellAccess = new ShellAccess(pIP, lpassWordForm.password.Text, _dialogService);
                            if (lShellAccess != null && lShellAccess.CheckConnection(ref lCanContinue))
                            {
                                // A password the user typed that works is stored for this IP so
                                // later calls find it in the first step.
                                AddDevicePasswords(pIP, lpassWordForm.password.Text);
                                pPassword = lpassWordForm.password.Text;
                                return true;
                            }
                            else
                            {
                                // The label is set before the form is shown again, so the next try
                                // displays the failed attempt.
                                lpassWordForm.success.Text = "Invalid";
                                if (!lCanContinue)
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // Reached after three failed entries while CheckConnection still allowed
                    // continuing.
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from ShellAccess, the form or the add call all end here and give
                // false.
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred when tried to get device password", Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }

        /// <summary>
        /// This will remove deivce password from device password file
        /// </summary>
        /// <param name="pIP">Device ip to remove</param>
        public void RemoveDevicePassword(string pIP)
        {
            try
            {
                // Only IPs in the map are removed from the file; an IP present only in the file is
                // left there.
                if (DevicePasswords.ContainsKey(pIP))
                {
                    DevicePasswords.Remove(pIP);
                    XDocument lCredentialDocument = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory + CREDENTIAL_FILE_PATH);
                    List<XElement> lDeiceElements = lCredentialDocument.Descendants("device").ToList<XElement>();
                    int lDeviceIndex = lDeiceElements.IndexOf(lDeiceElements.Where(x => x.Element("ip").Value == pIP).FirstOrDefault());
                    // The file is saved only when a matching element was found and removed; the
                    // map entry is dropped either way.
                    if (lDeviceIndex >= 0)
                    {
                        lDeiceElements[lDeviceIndex].Remove();
                        lCredentialDocument.Save(AppDomain.CurrentDomain.BaseDirectory + CREDENTIAL_FILE_PATH);
                    }
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred when tried to remove device password", Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
    }
}

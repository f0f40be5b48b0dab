/*
 * Builds the firmware version list from a local Revisions.xml, deserialized into
 * LocalRevisionList. UpdatesList is filled in three passes: recommended versions, then custom
 * versions unlocked by passwords typed in PasswordList, then optional versions, with "---" header
 * rows between them. Selecting a version copies it to UpdateVersion and its description to
 * UpdateDescription, while selecting a header row moves the selection back. One button downloads a
 * fresh revision list and rebuilds only when it offers something newer; the other button, or Enter
 * in PasswordList, rebuilds and reports which custom versions were unlocked.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;

using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for UpgradeFirmwareView.xaml
    /// </summary>
    public partial class UpgradeFirmwareView : UserControl
    {
        /// <summary>
        /// Index of the last non-header selection, used to move the selection back off "---" rows.
        /// </summary>
        int previous_selection = 0;
        /// <summary>
        /// Revisions from the most recent build; SelectionChanged searches this list for the
        /// selected version's description.
        /// </summary>
        List<RWRevision> LocalRevisionList = new List<RWRevision>();

         public UpgradeFirmwareView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Entry point with the event signature; it rebuilds without the custom-release message
        /// box.
        /// </summary>
        private void UpdatesList_Initialized(object sender, EventArgs e)
       {
            UpdatesList_Initialized(sender, e, false);
        }
        /// <summary>
        /// bCheckedForCustom only decides whether the outcome of the custom pass is shown in a
        /// message box afterwards.
        /// </summary>
        private void UpdatesList_Initialized(object sender, EventArgs e, bool bCheckedForCustom=false)
        {
           // Comma-separated list of the custom versions added. Being non-empty also records that
           // the "--- Custom" header is already in the list.
           string allPasswordList = "";


            try
            {
                // Cleared first so repeated rebuilds from the buttons do not append duplicate
                // rows.
                UpdatesList.Items.Clear();
            }
            catch
            {
            }
           
            try
            {
               
                LocalRevisionList = Helper.DeserializeObject<List<RWRevision>>("SC_FW\\RW20\\Revisions.xml");
                int iRecCount = 0;

                // First pass adds visible, recommended revisions that have no password, in file
                // order and without a header. iRecCount counts them for the optional-header test.
                for (int i = 0; i < LocalRevisionList.Count; i++)
                {
                    if (LocalRevisionList[i].IsVisible == false)
                    {
                        continue;
                    }
                    if (LocalRevisionList[i].Password != null && LocalRevisionList[i].Password.Length != 0)
                    {
                        continue;
                    }
                    if (LocalRevisionList[i].IsRecommended)
                    {

                        UpdatesList.Items.Add(LocalRevisionList[i].Version);
                        iRecCount++;
                    }
                }


                // Second pass covers password-protected revisions whether visible or not. A
                // password beginning with "+" has that sign dropped and the rest decrypted before
                // comparison.
                for (int i = 0; i < LocalRevisionList.Count; i++)
                {
                    string product_password = LocalRevisionList[i].Password;
                    if (product_password != null && product_password.StartsWith("+"))
                    {
                        product_password = Helper.DecryptData(product_password.Substring(1));
                    }
                    if (product_password != null && product_password.Length != 0)
                    {
                        try
                        {
                            // Each password is searched as a substring of the PasswordList text,
                            // so several passwords can be entered in one box. The first match adds
                            // the "--- Custom" header before its version.
                            if (PasswordList != null && PasswordList.Text != null && PasswordList.Text.Length != 0 && PasswordList.Text.Contains(product_password))
                            {
                                if (allPasswordList.Length != 0)
                                {
                                    allPasswordList += ", ";
                                }
                                else
                                {
                                    UpdatesList.Items.Add("--- Custom");
                                }
                                allPasswordList += LocalRevisionList[i].Version;

                                UpdatesList.Items.Add(LocalRevisionList[i].Version);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                bool bFirstTime = true;
                // Third pass adds visible, non-recommended revisions without a password, with "---
                // Optional" before the first one only if an earlier pass added rows. Example:
                // recommended A, unlocked B and optional C give A, --- Custom, B, --- Optional, C;
                // with only C the list is just C.
                for (int i = 0; i < LocalRevisionList.Count; i++)
                {
                    if (LocalRevisionList[i].Password != null && LocalRevisionList[i].Password.Length != 0)
                    {
                        continue;
                    }
                    if (LocalRevisionList[i].IsVisible == false)
                    {
                        continue;
                    }
                    if (LocalRevisionList[i].IsRecommended)
                    {
                        continue;
                    }
                    if (bFirstTime)
                    {
                        if (allPasswordList.Length != 0 || iRecCount != 0)
                        {
                            UpdatesList.Items.Add("--- Optional");
                        }

                    }
                    UpdatesList.Items.Add(LocalRevisionList[i].Version);
                    bFirstTime = false;
                }
            }
            catch
            {
            }


            if (bCheckedForCustom)
            {
                if (allPasswordList.Length != 0)
                {
                    MessageBox.Show(allPasswordList, "Custom Releases added to list:", MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show("No Custom Releases added to list.", "", MessageBoxButton.OK);
                }
            }

           
            try
            {
            // Selects the first row. An empty list makes Items[0] throw, which turns the border
            // red.
            UpdatesList.SelectedIndex = 0;
            UpdatesList.SelectedValue = UpdatesList.Items[0].ToString();
             
            }
            catch
            {
                UpdatesList.BorderBrush = System.Windows.Media.Brushes.Red;
            }


        }
        private void UpdatesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            string yVersion = UpdatesList.SelectedValue.ToString();

            try
            {
                UpdatesList.BorderBrush = System.Windows.Media.Brushes.Black;
                if (yVersion != null)
                {
                    // A header row cannot stay selected: the index goes back to the last real
                    // selection, which raises SelectionChanged again for that row.
                    if (yVersion.StartsWith( "---"))
                    {
                        UpdatesList.SelectedIndex = previous_selection;
                    }
                }

                // Returns before the copy while UpdateVersion is not yet assigned, such as during
                // initialization, leaving previous_selection unchanged.
                if (UpdateVersion == null)
                {
                    return;
                }
                if (UpdateVersion.Text == null)
                {
                    return;
                }
                UpdateVersion.Text = UpdatesList.SelectedValue.ToString();
                previous_selection = UpdatesList.SelectedIndex;
                // Shows the description of the first revision whose Version equals the selected
                // text. No match leaves the previous description in place.
                for (int i = 0; i < LocalRevisionList.Count; i++)
                {
                  
                    if (LocalRevisionList[i].Version.Equals(UpdateVersion.Text))
                    {
                        UpdateDescription.Text = LocalRevisionList[i].Description;
                        break;
                    }


                }
            }
            catch
            {
            }
        }

        private void UpdateVersion_Initialized(object sender, EventArgs e)
        {
            try
            {

                // Copies the current selection. Before any selection SelectedValue is null, so the
                // exception is swallowed and the text stays as it was.
                UpdateVersion.Text = UpdatesList.SelectedValue.ToString();
            }
            catch
            {
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Fetches the revision list from the update server. A false result stops here with
                // a hint to check the settings.
                if (!Helper.DownloadFileFromServer("HTTPS://updates.example/RWAC_Updates/SC_FW/RW20/Revisions.xml", "<USERNAME>", "<PASSWORD>", "", 
                    "SC_FW/RW20/revisions.xml", "", true, false))
                {

                    MessageBox.Show("Please double check settings in menu/Options... tab",
                                    "Update FTP site not accessible", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                     }

                List<RWRevision> CurrentRevisionList = new List<RWRevision>();
    
                CurrentRevisionList = Helper.DeserializeObject<List<RWRevision>>("SC_FW\\RW20\\Revisions.xml");
             // Compares the downloaded file's first Version with the first list row using
             // culture-sensitive string CompareTo. If it sorts at or before that row, the list is
             // reported current and not rebuilt; otherwise the rebuild below reads the local
             // Revisions.xml again.
             if (UpdatesList.Items.Count != 0 && CurrentRevisionList[0].Version.CompareTo(UpdatesList.Items[0].ToString()) <= 0    )
                {
                    MessageBox.Show("Your Upgrade Options are Up to Date.",
                                    UpdatesList.Items[0].ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                UpdatesList_Initialized(sender, e);

            }
            catch 
            {
                // Any exception, including an empty downloaded list at CurrentRevisionList[0],
                // gets the same message as a failed download.
                MessageBox.Show("Please double check settings in menu/Options... tab",
                                "Update FTP site not accessible", MessageBoxButton.OK, MessageBoxImage.Exclamation);             
            }




        }
        private void Button_Click_PW(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rebuilds with bCheckedForCustom set, so a message box lists the unlocked custom
                // versions or says none were added.
                UpdatesList_Initialized(sender, e, true);
            }
            catch
            {
                MessageBox.Show("Please double check settings in menu/Options... tab",
                                "Update FTP site not accessible", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }




        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        private void UpdatesList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Enter in PasswordList acts like the password button, rebuilding the list against the
        /// typed text.
        /// </summary>
        private void PasswordList_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Button_Click_PW(sender, e);
            }
        
        }
    }
}

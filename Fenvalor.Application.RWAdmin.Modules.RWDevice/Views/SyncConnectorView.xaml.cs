/*
 * Keeps four combo boxes and a password box in step with the AuthMode, PollInterval, SyncTime,
 * Prompt and Password text boxes that hold the stored values. Each combo box works in three steps.
 * Its Initialized handler fills fixed choices and selects the first. The Loaded handler of its
 * text box maps the stored text back to an index. Its SelectionChanged handler writes the chosen
 * item's text into the text box. Initialized runs before Loaded, so the lists are already filled
 * when stored values are mapped onto them, and a failed mapping marks the combo box with a red
 * border.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for SyncConnectorView.xaml
    /// </summary>
    public partial class SyncConnectorView : UserControl
    {
        public SyncConnectorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the chosen item's text into AuthMode. The null check covers a selection raised
        /// before AuthMode is assigned, such as while the list is filled during initialization. The
        /// empty catch leaves the text unchanged when no item is selected and SelectedValue is
        /// null.
        /// </summary>
        private void AuthBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (AuthMode != null)
                {
                    AuthMode.Text = AuthList.SelectedValue.ToString();
                }
            }
            catch  
            {
            }
        }
        /// <summary>
        /// The order of these choices fixes the indexes AuthMode_Loaded maps to: Anonymous 0, Basic
        /// 1, SSO 2.
        /// </summary>
        private void AuthBox_Initialized(object sender, EventArgs e)
        {
            try
            {
                AuthList.Items.Add("Anonymous");
                AuthList.Items.Add("Basic");
                AuthList.Items.Add("SSO");
                AuthList.SelectedIndex = 0;
                AuthList.Text = AuthList.Items[0].ToString();
            }
            catch
            {
                AuthList.BorderBrush = System.Windows.Media.Brushes.Red;
            }
        }
        /// <summary>
        /// "Anonymous" is matched as a substring and the other two exactly. Any other text,
        /// including an empty one, falls back to index 0.
        /// </summary>
        private void AuthMode_Loaded(object sender, RoutedEventArgs e)
        {
            if (AuthMode != null)
            {
                try
                {
                    int i = 0;

                    if (AuthMode.Text.Contains("Anonymous"))
                    {
                        i = 0;
                    }
                    else if (AuthMode.Text.Equals("Basic"))
                    {
                        i = 1;
                    }
                    else if (AuthMode.Text.Equals("SSO"))
                    {
                        i = 2;
                    }
                    AuthList.SelectedIndex = i;
                    AuthList.Text = AuthList.Items[i].ToString();
                }
                catch
                {
                    // A red border shows the stored value could not be put on the list, for
                    // example when the list is unfilled and Items[i] throws.
                    AuthList.BorderBrush = System.Windows.Media.Brushes.Red;
                }

            }
        }

        private void PollBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (PollInterval != null)
                {
                    PollInterval.Text = PollList.SelectedValue.ToString();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Choices in this order give indexes 0 to 4, which PollInterval_Loaded relies on.
        /// </summary>
        private void PollBox_Initialized(object sender, EventArgs e)
        {
            try
            {
                PollList.Items.Add("1 minute");
                PollList.Items.Add("2 minutes");
                PollList.Items.Add("5 minutes");
                PollList.Items.Add("30 minutes");
                PollList.Items.Add("60 minutes");
                PollList.SelectedIndex = 0;
                PollList.Text = PollList.Items[0].ToString();
            }
            catch
            {
                PollList.BorderBrush = System.Windows.Media.Brushes.Red;
            }
        }
        /// <summary>
        /// Accepts either the item text or the bare number of minutes, so "30" and "30 minutes"
        /// both give index 3. Unknown text such as "10" falls back to index 0.
        /// </summary>
        private void PollInterval_Loaded(object sender, RoutedEventArgs e)
        {
            if (PollInterval != null)
            {
                try
                {
                    int i = 0;

                    // This first test is a substring match, so any text holding "1 minute" selects
                    // index 0.
                    if (PollInterval.Text.Contains("1 minute") || PollInterval.Text.Equals("1"))
                    {
                        i = 0;
                    }
                    else if (PollInterval.Text.Equals("2 minutes") || PollInterval.Text.Equals("2"))
                    {
                        i = 1;
                    }
                    else if (PollInterval.Text.Equals("5 minutes") || PollInterval.Text.Equals("5"))
                    {
                        i = 2;
                    }
                    else if (PollInterval.Text.Equals("30 minutes") || PollInterval.Text.Equals("30"))
                    {
                        i = 3;
                    }
                    else if (PollInterval.Text.Equals("60 minutes") || PollInterval.Text.Equals("60"))
                    {
                        i = 4;
                    }
                    PollList.SelectedIndex = i;
                    PollList.Text = PollList.Items[i].ToString();
                }
                catch
                {
                    PollList.BorderBrush = System.Windows.Media.Brushes.Red;
                }

            }
        }

        private void SyncTimeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (SyncTime != null)
                {
                    SyncTime.Text = SyncTimeList.SelectedValue.ToString();
                }
            }
            catch
            {
            }
        }
        private void SyncTimeBox_Initialized(object sender, EventArgs e)
        {
            try
            {
                // Index 0 is "No" and index 1 is "Yes", matching the two branches of
                // SyncTime_Loaded.
                SyncTimeList.Items.Add("No");
                SyncTimeList.Items.Add("Yes");
                SyncTimeList.SelectedIndex = 0;
                SyncTimeList.Text = SyncTimeList.Items[0].ToString();
            }
            catch
            {
                SyncTimeList.BorderBrush = System.Windows.Media.Brushes.Red;
            }
        }
        /// <summary>
        /// Maps "No" or "false" to index 0 and "Yes" or "true" to index 1. The "No" test is a
        /// substring match, and any other text gives index 0.
        /// </summary>
        private void SyncTime_Loaded(object sender, RoutedEventArgs e)
        {
            if (SyncTime != null)
            {
                try
                {
                    int i = 0;

                    if (SyncTime.Text.Contains("No") || SyncTime.Text.Equals("false"))
                    {
                        i = 0;
                    }
                    else if (SyncTime.Text.Equals("Yes") || SyncTime.Text.Equals("true"))
                    {
                        i = 1;
                    }
                    SyncTimeList.SelectedIndex = i;
                    SyncTimeList.Text = SyncTimeList.Items[i].ToString();
                }
                catch
                {
                    SyncTimeList.BorderBrush = System.Windows.Media.Brushes.Red;
                }

            }
        }


        private void SyncPrompt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (Prompt != null)
                {
                    Prompt.Text = SyncPrompt.SelectedValue.ToString();
                }
            }
            catch
            {
            }
        }
        private void SyncPrompt_Initialized(object sender, EventArgs e)
        {
            try
            {
                // The first item contains "Prompt" and the second "RW IP", which lets
                // SyncPrompt_Loaded map either item's text back to its own index.
                SyncPrompt.Items.Add("Prompt User individually for each RW");
                SyncPrompt.Items.Add("User to supply CSV file based on RW IP Addresses");
                SyncPrompt.SelectedIndex = 0;
               SyncPrompt.Text = SyncPrompt.Items[0].ToString();
            }
            catch
            {
                SyncPrompt.BorderBrush = System.Windows.Media.Brushes.Red;
            }
        }
        /// <summary>
        /// The "Prompt" test runs first, so text containing both words maps to index 0, and text
        /// containing neither also ends at index 0.
        /// </summary>
        private void SyncPrompt_Loaded(object sender, RoutedEventArgs e)
        {
            if (Prompt != null)
            {
                try
                {
                    int i = 0;

                    if (Prompt.Text.Contains("Prompt"))
                    {
                        i = 0;
                    }
                    else if (Prompt.Text.Contains("RW IP"))
                    {
                        i = 1;
                    }
                    SyncPrompt.SelectedIndex = i;
                    SyncPrompt.Text = SyncPrompt.Items[i].ToString();
                }
                catch
                {
                    SyncPrompt.BorderBrush = System.Windows.Media.Brushes.Red;
                }
            }
        }

        /// <summary>
        /// Mirrors every edit into the Password text box, which holds the value because
        /// PasswordBox.Password is not a dependency property and cannot be data bound.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
           Password.Text = PasswordBox.Password;
        }
        /// <summary>
        /// Loads the stored password into the box. If this throws, the exception is swallowed and
        /// the Loaded handler below repeats the same copy.
        /// </summary>
        private void PasswordBox_Initialized(object sender, EventArgs e)
        {
            try
            {
                PasswordBox.Password = Password.Text;
            }
            catch
            {
            }
        }
        private void PasswordBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PasswordBox.Password = Password.Text;
            }
            catch
            {
            }
        }
    }
}

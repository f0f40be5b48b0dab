/*
 * Code-behind for a WPA 802.1X settings view made of combo box and text field pairs:
 * AuthList/AuthVersion, TLSList/TLSVersion, PEAPList/PEAPVersion, plus two inner-authentication
 * lists that share InAuthVersion. Initialized handlers fill each list and select item 0.
 * SelectionChanged handlers copy the selected item into the paired field, and Loaded handlers read
 * the field's existing text back into an index. The item order in each Initialized handler must
 * therefore match the indexes hard-coded in its Loaded handler. Exceptions are swallowed, and most
 * Initialized and Loaded failures give the list a red border.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Microsoft.Practices.Prism.Regions;
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    public partial class WPA802dot1xView : UserControl
    {
        public WPA802dot1xView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The copy is skipped while AuthVersion is unassigned, for example when
        /// AuthBox_Initialized sets index 0. A null SelectedValue throws and is ignored.
        /// </summary>
        private void AuthBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.AuthVersion != null)
                {
                    this.AuthVersion.Text = this.AuthList.SelectedValue.ToString();
                }

            }
            catch
            { 
            
            }
        }

        /// <summary>
        /// This item order fixes the indexes that AuthVersion_Loaded uses: PEAP is 0, TLS is 1,
        /// Tunneling TLS is 2.
        /// </summary>
        private void AuthBox_Initialized(object sender, EventArgs e)
        {
            try
            {
                this.AuthList.Items.Add("Protected EAP (PEAP)");
                this.AuthList.Items.Add("TLS");
                this.AuthList.Items.Add("Tunneling TLS");
                this.AuthList.SelectedIndex = 0;
                this.AuthList.Text = this.AuthList.Items[0].ToString();
            }
            catch
            {
                this.AuthList.BorderBrush = Brushes.Red;
            }
        }

        private void AuthVersion_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.AuthVersion != null)
            {
                try
                {
                    int index = 0;

                    // Checks run in order. 'Protected EAP (PEAP)' or plain 'PEAP' match by
                    // Contains, 'TLS' matches only exactly, and both 'Tunneling TLS' and 'TTLS'
                    // give 2. Any other text keeps index 0, and a null Text throws into the catch.
                    if (this.AuthVersion.Text.Contains("PEAP"))
                    {
                        index = 0;
                    }
                    else if (this.AuthVersion.Text.Equals("TLS"))
                    {
                        index = 1;
                    }
                    else if (this.AuthVersion.Text.Equals("Tunneling TLS") ||
                        this.AuthVersion.Text.Equals("TTLS"))
                    {
                        index = 2;
                    }

                    // Moving the index raises AuthBox_SelectionChanged, which replaces
                    // AuthVersion's text with the item text. For example, a stored 'TTLS' moves
                    // the list to 2 and becomes 'Tunneling TLS'.
                    this.AuthList.SelectedIndex = index;
                    this.AuthList.Text = this.AuthList.Items[index].ToString();
                }
                catch
                {
                    this.AuthList.BorderBrush = Brushes.Red;
                }
            }
        }

        private void TLSBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.TLSVersion != null)
                {
                    this.TLSVersion.Text = this.TLSList.SelectedValue.ToString();

                    // The warning shows on any selection change to 1.1. That includes a change
                    // made by TLSVersion_Loaded restoring a stored '1.1', when that moves the
                    // index to 1.
                    if (this.TLSVersion.Text.Equals("1.1"))
                    {
                        MessageBox.Show("Warning : TLSv1.1 is not considered secure and provided for backward compatibility only", "Security Notice", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }

            }
            catch
            {

            }
        }

        private void TLSVersion_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.TLSVersion != null)
            {
                try
                {
                    int index = 0;

                    // Only exact '1.2' and '1.1' are recognised; any other text selects 1.2 at
                    // index 0.
                    if (this.TLSVersion.Text.Equals("1.2"))
                    {
                        index = 0;
                    }
                    else if (this.TLSVersion.Text.Equals("1.1"))
                    {
                        index = 1;
                    }

                    this.TLSList.SelectedIndex = index;
                    // Items[index] throws if TLSBox_Initialized did not fill the list, and the
                    // catch then marks the list red.
                    this.TLSList.Text = this.TLSList.Items[index].ToString();
                }
                catch
                {
                    this.TLSList.BorderBrush = Brushes.Red;
                }
            }
        }

        private void TLSBox_Initialized(object sender, EventArgs e)
        {
            try
            {
                // This order must match TLSVersion_Loaded: 1.2 at index 0, 1.1 at index 1.
                this.TLSList.Items.Add("1.2");
                this.TLSList.Items.Add("1.1");
                this.TLSList.SelectedIndex = 0;
                this.TLSList.Text = this.TLSList.Items[0].ToString();
            }
            catch
            {
                this.TLSList.BorderBrush = Brushes.Red;
            }
        }

        private void PEAPBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.PEAPVersion != null)
                {
                    this.PEAPVersion.Text = this.PEAPList.SelectedValue.ToString();
                }

            }
            catch
            {

            }
        }

        private void PEAPVersion_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.PEAPVersion != null)
            {
                try
                {
                    int index = 0;

                    // '0' is tested first, so text containing both digits resolves to Ver 0. Text
                    // containing neither digit also gives 0.
                    if (this.PEAPVersion.Text.Contains("0"))
                    {
                        index = 0;
                    }
                    else if (this.PEAPVersion.Text.Contains("1"))
                    {
                        index = 1;
                    }

                    this.PEAPList.SelectedIndex = index;
                    this.PEAPList.Text = this.PEAPList.Items[index].ToString();
                }
                catch
                {
                    this.PEAPList.BorderBrush = Brushes.Red;
                }
            }
        }

        private void PEAPBox_Initialized(object sender, EventArgs e)
        {
            try
            {
                this.PEAPList.Items.Add("Ver 0");
                this.PEAPList.Items.Add("Ver 1");
                this.PEAPList.SelectedIndex = 0;
                this.PEAPList.Text = this.PEAPList.Items[0].ToString();
            }
            catch
            {
                this.PEAPList.BorderBrush = Brushes.Red;
            }
        }

        /// <summary>
        /// This handler and InAuthTTLSBox_SelectionChanged both write InAuthVersion, so the list
        /// whose selection changed last decides its text.
        /// </summary>
        private void InAuthPEAPBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.InAuthVersion != null)
                {
                    this.InAuthVersion.Text = this.InAuthPEAPList.SelectedValue.ToString();
                }

            }
            catch
            {

            }
        }

        private void InAuthVersion_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.InAuthVersion != null)
            {
                try
                {
                    int peapIndex = 0;
                    int ttlsIndex = 0;
                    string stored = this.InAuthVersion.Text;

                    // MSCHAPV2 is in both lists, so it sets both indexes. Every other value sets
                    // one index and leaves the other list on item 0. For example, PAP gives PEAP
                    // index 0 (MSCHAPV2) and TTLS index 0 (PAP).
                    if (this.InAuthVersion.Text.Equals("MSCHAPV2"))
                    {
                        peapIndex = 0;
                        ttlsIndex = 2;
                    }
                    else if (this.InAuthVersion.Text.Equals("MD5"))
                    {
                        peapIndex = 1;
                    }
                    else if (this.InAuthVersion.Text.Equals("GTC"))
                    {
                        peapIndex = 2;
                    }
                    else if (this.InAuthVersion.Text.Equals("PAP"))
                    {
                        ttlsIndex = 0;
                    }
                    else if (this.InAuthVersion.Text.Equals("MSCHAP"))
                    {
                        ttlsIndex = 1;
                    }
                    else if (this.InAuthVersion.Text.Equals("CHAP"))
                    {
                        ttlsIndex = 3;
                    }

                    // Each changed index raises that list's SelectionChanged, which rewrites
                    // InAuthVersion with that list's item text. A mapped value is written back after
                    // both assignments, so it survives either of them.
                    this.InAuthPEAPList.SelectedIndex = peapIndex;
                    this.InAuthPEAPList.Text = this.InAuthPEAPList.Items[peapIndex].ToString();

                    this.InAuthTTLSList.SelectedIndex = ttlsIndex;
                    this.InAuthTTLSList.Text = this.InAuthTTLSList.Items[ttlsIndex].ToString();

                    // Text found in neither list is not restored. InAuthVersion then keeps
                    // whatever a fired SelectionChanged wrote last, or its first text if neither
                    // index moved.
                    if (this.InAuthPEAPList.Items.Contains(stored) || this.InAuthTTLSList.Items.Contains(stored))
                    {
                        this.InAuthVersion.Text = stored;
                    }
                }
                catch
                {
                    // Either list's indexing can throw, so both lists are marked.
                    this.InAuthPEAPList.BorderBrush = Brushes.Red;
                    this.InAuthTTLSList.BorderBrush = Brushes.Red;
                }
            }
        }

        private void InAuthPEAPBox_Initialized(object sender, EventArgs e)
        {
            try
            {
                // This order matches peapIndex in InAuthVersion_Loaded: MSCHAPV2 is 0, MD5 is 1,
                // GTC is 2.
                this.InAuthPEAPList.Items.Add("MSCHAPV2");
                this.InAuthPEAPList.Items.Add("MD5");
                this.InAuthPEAPList.Items.Add("GTC");
                this.InAuthPEAPList.SelectedIndex = 0;
                this.InAuthPEAPList.Text = this.InAuthPEAPList.Items[0].ToString();
            }
            catch
            {
                this.InAuthPEAPList.BorderBrush = Brushes.Red;
            }
        }

        private void InAuthTTLSBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.InAuthVersion != null)
                {
                    this.InAuthVersion.Text = this.InAuthTTLSList.SelectedValue.ToString();
                }

            }
            catch
            {

            }
        }

        private void InAuthTTLSBox_Initialized(object sender, EventArgs e)
        {
            try
            {
                // This order matches ttlsIndex in InAuthVersion_Loaded: PAP is 0, MSCHAP is 1,
                // MSCHAPV2 is 2, CHAP is 3.
                this.InAuthTTLSList.Items.Add("PAP");
                this.InAuthTTLSList.Items.Add("MSCHAP");
                this.InAuthTTLSList.Items.Add("MSCHAPV2");
                this.InAuthTTLSList.Items.Add("CHAP");
                this.InAuthTTLSList.SelectedIndex = 0;
                this.InAuthTTLSList.Text = this.InAuthTTLSList.Items[0].ToString();
            }
            catch
            {
                this.InAuthTTLSList.BorderBrush = Brushes.Red;
            }
        }
    }
}

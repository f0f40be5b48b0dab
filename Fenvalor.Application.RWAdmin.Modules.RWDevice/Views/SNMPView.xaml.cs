/*
 * Code-behind for an SNMP settings view that keeps two protocol combo boxes in step with two text
 * fields. The Initialized handlers fill AuthProto with MD5 and SHA, fill PrivProto with DES and
 * AES, and select the first item. The SelectionChanged handlers and V3_Checked copy the selected
 * item into AuthProtocol or PrivProtocol. The Loaded handlers go the other way, turning text
 * already in those fields into a list index, so they depend on the item order. Exceptions are
 * swallowed, and on failure the Loaded handlers give the combo box a red border.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Microsoft.Practices.Prism.Regions;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    public partial class SNMPView : UserControl
    {
        public SNMPView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each Add has its own try, so a failure adding MD5 still lets SHA be added. Selecting
        /// index 0 here raises SelectionChanged.
        /// </summary>
        private void AuthProto_Initialized(object sender, EventArgs e)
        {
            try
            {
                this.AuthProto.Items.Add("MD5"); // must keep md5 first
            }
            catch
            {

            }
            try
            {
                this.AuthProto.Items.Add("SHA");
                this.AuthProto.SelectedIndex = 0;
                this.AuthProto.Text = this.AuthProto.Items[0].ToString();
            }
            catch
            {

            }
        }

        private void AuthProto_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The copy is skipped if AuthProtocol is not assigned yet, as may happen while the
                // Initialized handler sets the first selection. A null SelectedValue throws, and
                // the catch ignores it.
                if (this.AuthProtocol != null)
                {
                    this.AuthProtocol.Text = this.AuthProto.SelectedValue.ToString();
                }

            }
            catch
            {

            }

        }

        private void PrivProto_Initialized(object sender, EventArgs e)
        {
            try
            {
                this.PrivProto.Items.Add("DES"); // must keep des first
            }
            catch
            {

            }
            try
            {
                this.PrivProto.Items.Add("AES");
                this.PrivProto.SelectedIndex = 0;
                this.PrivProto.Text = this.PrivProto.Items[0].ToString();
            }
            catch
            {

            }
        }

        private void PrivProto_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.PrivProtocol != null)
                {
                    this.PrivProtocol.Text = this.PrivProto.SelectedValue.ToString();
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// When V3 is checked, both text fields are filled again from the current selections, in
        /// case they were not copied before.
        /// </summary>
        private void V3_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.AuthProtocol != null)
                {
                    this.AuthProtocol.Text = this.AuthProto.SelectedValue.ToString();
                }

                if (this.PrivProtocol != null)
                {
                    this.PrivProtocol.Text = this.PrivProto.SelectedValue.ToString();
                }
            }
            catch
            { 
            
            }
        }

        private void PrivProtocol_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.PrivProtocol != null)
            {
                try
                {
                    int index = 0;

                    // Contains, not Equals, so any text holding DES, such as 3DES, maps to 0.
                    // Empty or unmatched text also falls to 0, while a null Text throws and turns
                    // the border red.
                    if (this.PrivProtocol.Text.Contains("DES"))
                    {
                        index = 0;
                    }
                    else if (this.PrivProtocol.Text.Equals("AES"))
                    {
                        index = 1;
                    }

                    // If the index actually changes, PrivProto_SelectionChanged fires and writes
                    // the item text back into PrivProtocol.
                    this.PrivProto.SelectedIndex = index;
                    this.PrivProto.Text = this.PrivProto.Items[index].ToString();
                }
                catch
                {
                    this.PrivProto.BorderBrush = Brushes.Red;
                }
            }
        }

        private void AuthProtocol_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.AuthProtocol != null)
            {
                try
                {
                    int index = 0;

                    // Same rule as PrivProtocol_Loaded: text containing MD5 gives 0, exactly SHA
                    // gives 1, and anything else gives 0.
                    if (this.AuthProtocol.Text.Contains("MD5"))
                    {
                        index = 0;
                    }
                    else if (this.AuthProtocol.Text.Equals("SHA"))
                    {
                        index = 1;
                    }

                    this.AuthProto.SelectedIndex = index;
                    this.AuthProto.Text = this.AuthProto.Items[index].ToString();
                }
                catch
                {
                    this.AuthProto.BorderBrush = Brushes.Red;
                }
            }
        }

    }
}

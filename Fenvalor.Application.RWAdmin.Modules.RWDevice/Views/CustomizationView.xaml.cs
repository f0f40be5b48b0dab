/*
 * Previews a logo from the address typed into FPLogo and clears the "no change" check boxes once
 * the user edits the logo or URL fields. An edit only counts after Hidden_Changed has fired and
 * set both flags. Changes raised before then leave LogoNoChange and URLNoChange untouched.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Unity;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for CustomizationView.xaml
    /// </summary>
    public partial class CustomizationView : UserControl
    {

        /// <summary>
        /// Set by Hidden_Changed and never cleared, so after that point every logo change unchecks
        /// LogoNoChange.
        /// </summary>
        private bool bFPLogo_Initialized = false;
        private bool bURL_Initialized = false;

        public CustomizationView()
        {
            InitializeComponent();
        }

        private void FPLogo_Changed(object sender,
                    EventArgs e)
        {
            try
            {
                if (bFPLogo_Initialized)
                {
                    LogoNoChange.IsChecked = false;
                }

                // The Uri constructor throws on empty or relative text, and the catch then blanks
                // the preview rather than leaving the previous image showing.
                Uri oFPUri = new Uri(FPLogo.Text);
                BitmapImage oFPImage = new BitmapImage(oFPUri);
                FPImage.Source = (ImageSource)oFPImage;
            }
            catch (Exception)
            {
                FPImage.Source = null;
            }
        }

        private void URL_Changed(object sender,
                    EventArgs e)
        {
            try
            {
                if (bURL_Initialized)
                {
                    URLNoChange.IsChecked = false;
                }
            }
            catch { }
        }

        private void Hidden_Changed(object sender,
                    EventArgs e)
        {
            try
            {
                bFPLogo_Initialized = true;
                bURL_Initialized = true;
            }
            catch { }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            FPImage.Source = null;
        }
    }
}

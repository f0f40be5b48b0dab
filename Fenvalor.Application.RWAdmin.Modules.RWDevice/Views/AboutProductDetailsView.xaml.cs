/*
 * Code-behind for a user control that only loads its XAML; the Hyperlink_Click handler has an
 * empty body.
 */
using System.Windows;
using System.Windows.Controls;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for AboutProductDetailsView.xaml
    /// </summary>
    public partial class AboutProductDetailsView : UserControl
    {
        public AboutProductDetailsView()
        {
            InitializeComponent();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}

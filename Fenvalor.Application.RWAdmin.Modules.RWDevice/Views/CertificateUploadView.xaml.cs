/*
 * Code-behind for the certificate upload control; the constructor only loads the XAML-defined
 * content, and the class has no other logic or event handling.
 */
using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Unity;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for CertificateUploadView.xaml
    /// </summary>
    public partial class CertificateUploadView : UserControl
    {
        public CertificateUploadView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF logging control that only loads its XAML through InitializeComponent.
 * System.Windows.Forms is imported next to the WPF namespaces, and both define these names, so the
 * MessageBox aliases pin them to the WPF types and the base class is written fully qualified.
 */
using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.Common;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Threading;
using System.Windows.Forms;

using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for LoggingView.xaml
    /// </summary>
    public partial class LoggingView : System.Windows.Controls.UserControl
    {
        public LoggingView()
        {
            InitializeComponent();
        }
    }
}

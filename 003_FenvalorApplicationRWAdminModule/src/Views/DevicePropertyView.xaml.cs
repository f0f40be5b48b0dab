using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Unity;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for DevicePropertyView.xaml
    /// </summary>
    public partial class DevicePropertyView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the configuration, property and status grids get their data through
        /// the XAML.
        /// </summary>
        public DevicePropertyView()
        {
            InitializeComponent();
        }
    }
}

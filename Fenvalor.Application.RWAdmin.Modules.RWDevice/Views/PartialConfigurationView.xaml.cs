/*
 * Code-behind for a WPF partial-configuration control. Its constructor only calls
 * InitializeComponent, so all of its layout and behavior come from the XAML markup it loads.
 */
using Microsoft.Practices.Prism.Events;
using Unity;
using System.Windows;
using System.Windows.Controls;

using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.Common;
using Microsoft.Practices.Prism.Commands;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for PartialConfigurationView.xaml
    /// </summary>
    public partial class PartialConfigurationView : UserControl
    {
        public PartialConfigurationView()
        {
            InitializeComponent();
        }
    }
}

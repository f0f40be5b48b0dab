/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML. The constructor's
 * only job is to call InitializeComponent, which builds that markup into the control.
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
    /// Interaction logic for OpenSourceSWView.xaml
    /// </summary>
    public partial class OpenSourceSWView : UserControl
    {
        public OpenSourceSWView()
        {
            InitializeComponent();
        }
    }
}

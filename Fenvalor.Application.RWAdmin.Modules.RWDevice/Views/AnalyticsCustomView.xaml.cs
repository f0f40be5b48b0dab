/*
 * Code-behind for a user control whose only work is loading its XAML-defined content through
 * InitializeComponent in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Unity;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for AnalyticsCustomView.xaml
    /// </summary>
    public partial class AnalyticsCustomView : UserControl
    {
        public AnalyticsCustomView()
        {
            InitializeComponent();
        }
    }
}

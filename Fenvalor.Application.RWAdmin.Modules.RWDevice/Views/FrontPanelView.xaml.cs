/*
 * Code-behind for a WPF user control whose whole layout is defined in its XAML. The constructor
 * only calls InitializeComponent to load that markup, and the class adds no state or event
 * handling.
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
    /// Interaction logic for FrontPanelView.xaml
    /// </summary>
    public partial class FrontPanelView : UserControl
    {
        public FrontPanelView()
        {
            InitializeComponent();
        }
    }
}

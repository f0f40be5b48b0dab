/*
 * Code-behind for a WPF control whose content is declared entirely in XAML. The constructor does
 * nothing beyond calling InitializeComponent to create that markup's elements.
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
    /// Interaction logic for RetypePasswordView.xaml
    /// </summary>
    public partial class RetypePasswordView : UserControl
    {
        public RetypePasswordView()
        {
            InitializeComponent();
        }
    }
}

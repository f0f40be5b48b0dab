/*
 * Code-behind for a WPF user control that holds no logic of its own. The constructor just calls
 * InitializeComponent so that the elements described in its XAML are built.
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
    /// Interaction logic for RootLoginPasswordView.xaml
    /// </summary>
    public partial class RootLoginPasswordView : UserControl
    {
        public RootLoginPasswordView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the configuration control; its constructor calls InitializeComponent to build
 * the XAML-defined content, and the class holds no fields or handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Unity;
using System.Windows.Controls;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for ConfigurationView.xaml
    /// </summary>
    public partial class ConfigurationView : UserControl
    {
        public ConfigurationView()
        {
            InitializeComponent();                        
        }
    }
}

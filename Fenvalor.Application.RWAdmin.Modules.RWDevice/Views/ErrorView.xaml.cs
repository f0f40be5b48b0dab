/*
 * Code-behind for a WPF user control whose only logic is loading its XAML-defined layout at
 * construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for ErrorView.xaml
    /// </summary>
    public partial class ErrorView : UserControl
    {
        public ErrorView()
        {
            // Loads the XAML markup; named child elements are null until this call runs.
            InitializeComponent();
            
        }
    }
}

/*
 * Code-behind for GeneralAuthView; its constructor only calls InitializeComponent, which builds
 * the control tree from the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for GeneralAuthView.xaml
    /// </summary>
    public partial class GeneralAuthView : UserControl
    {
        public GeneralAuthView()
        {
            InitializeComponent();
        }
    }
}

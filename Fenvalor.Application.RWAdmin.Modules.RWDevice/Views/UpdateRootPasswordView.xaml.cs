/*
 * Code-behind for UpdateRootPasswordView. The constructor builds the control tree from markup, and
 * the list's selection-change handler has an empty body, so selections run no code here.
 */
using Microsoft.Practices.Prism.Regions;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for UpdateRootPasswordView.xaml
    /// </summary>
    public partial class UpdateRootPasswordView : UserControl
    {
        public UpdateRootPasswordView()
        {
            InitializeComponent();
        }
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}

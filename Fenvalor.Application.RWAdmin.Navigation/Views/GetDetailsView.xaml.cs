/*
 * Code-behind for a user control that holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Fenvalor.Application.RWAdmin.Navigation.Views
{
    /// <summary>
    /// Interaction logic for GetDetailsView.xaml
    /// </summary>
    public partial class GetDetailsView : UserControl
    {
        public GetDetailsView()
        {
            // Builds the controls declared in the XAML; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}

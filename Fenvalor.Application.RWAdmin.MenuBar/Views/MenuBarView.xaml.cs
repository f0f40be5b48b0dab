/*
 * Code-behind for the menu bar user control; the constructor loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Fenvalor.Application.RWAdmin.MenuBar.Views
{
    public partial class MenuBarView : UserControl
    {
        public MenuBarView()
        {
            InitializeComponent();
        }
    }
}

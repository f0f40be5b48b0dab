using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Navigation.Views
{
    /// <summary>
    /// Interaction logic for TreeViewView.xaml
    /// </summary>
    public partial class TreeViewView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the TreeViewView class.
        /// </summary>
        public TreeViewView()
        {
            // Creates the tree, its context menu items and the detail tabs named in the XAML.
            InitializeComponent();
        }
    }
}

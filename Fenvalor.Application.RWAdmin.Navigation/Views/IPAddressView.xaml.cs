using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Navigation.ViewModels;
using Unity;

namespace Fenvalor.Application.RWAdmin.Navigation.Views
{
    /// <summary>
    /// Interaction logic for IPAddressView.xaml
    /// </summary>
    public partial class IPAddressView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the IPAddressView class.
        /// </summary>
        public IPAddressView()
        {
            // Creates the four octet text boxes. AddRWView and SearchParameterView both embed this
            // view.
            InitializeComponent();
        }
    }
}

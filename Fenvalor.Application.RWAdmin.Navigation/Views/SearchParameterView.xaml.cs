using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Navigation.ViewModels;
using Unity;

namespace Fenvalor.Application.RWAdmin.Navigation.Views
{
    /// <summary>
    /// Interaction logic for SearchParameterView.xaml
    /// </summary>
    public partial class SearchParameterView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the SearchParameterView class.
        /// </summary>
        public SearchParameterView()
        {
            // Creates lblHeader and the two embedded IPAddressView instances, IpNetwork and
            // IpSubnet.
            InitializeComponent();
        }
    }
}

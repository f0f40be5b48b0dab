using System.Windows.Controls;

namespace Fenvalor.Application.RWAdmin.Navigation.Views
{
    /// <summary>
    /// The AddRWView view class
    /// </summary>
    /// <createDate>03/26/2013</createDate>    
    public partial class AddRWView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the AddRWView class.
        /// </summary>
        public AddRWView()
        {
            // Creates the controls declared in AddRWView.xaml. Their named fields stay null until
            // this runs.
            InitializeComponent();
        }
    }
}

using System.Windows;

namespace Fenvalor.Application.RWAdmin.Shell
{
    /// <summary>
    /// The main window: four regions the modules fill.
    /// </summary>
    public partial class Shell : Window
    {
        public Shell()
        {
            InitializeComponent();
        }
    }
}

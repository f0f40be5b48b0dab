using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Unity;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for DevicePropertyView.xaml
    /// </summary>
    public partial class DevicePropertyView : UserControl
    {
        /// <summary>
        /// The configuration, property and status grids get their data through the XAML; the
        /// handlers below pass the edits of the configuration grid's cells to the view model's
        /// commands.
        /// </summary>
        public DevicePropertyView()
        {
            InitializeComponent();
        }

        private DevicePropertyViewModel ViewModel
        {
            get { return DataContext as DevicePropertyViewModel; }
        }

        /// <summary>
        /// Row of the cell an event comes from, or null.
        /// </summary>
        private static object RowItem(object pSource)
        {
            DependencyObject lElement = pSource as DependencyObject;
            while (lElement != null && !(lElement is DataGridRow))
            {
                lElement = VisualTreeHelper.GetParent(lElement);
            }
            return lElement == null ? null : ((DataGridRow)lElement).Item;
        }

        /// <summary>
        /// A cell taking focus records the row and its value before the edit.
        /// </summary>
        private void Property_GotFocus(object sender, RoutedEventArgs e)
        {
            object lItem = RowItem(e.OriginalSource);
            if (ViewModel != null && lItem != null && ViewModel.PropertyGotFocusCommand.CanExecute(lItem))
            {
                ViewModel.PropertyGotFocusCommand.Execute(lItem);
            }
        }

        /// <summary>
        /// A text or password cell wrote its value back: send it to the device.
        /// </summary>
        private void Property_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (ViewModel != null && !(e.TargetObject is ComboBox) && ViewModel.TargetUpdatedCommand.CanExecute(RowItem(e.TargetObject)))
            {
                ViewModel.TargetUpdatedCommand.Execute(RowItem(e.TargetObject));
            }
        }

        /// <summary>
        /// An entry picked in a drop-down cell by the user (not the grid's own row selection, nor
        /// a drop-down filled while its row is drawn).
        /// </summary>
        private void Property_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox lComboBox = e.OriginalSource as ComboBox;
            if (ViewModel != null && lComboBox != null && (lComboBox.IsKeyboardFocusWithin || lComboBox.IsDropDownOpen)
                && ViewModel.SelectionChangeCommand.CanExecute(lComboBox))
            {
                ViewModel.SelectionChangeCommand.Execute(lComboBox);
            }
        }
    }
}

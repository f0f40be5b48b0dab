/*
 * Declares an attached IsSelected boolean that any DependencyObject can carry, with static get and
 * set accessors for XAML and code.
 */
using System.Windows;
using System.Windows.Controls;

namespace Fenvalor.Application.RWAdmin.Common
{
    public class TreeViewExtensions : DependencyObject
    {
        public static bool GetIsSelected(DependencyObject obj)
        {
            // An object that never had the property set returns the registered default, false.
            return (bool)obj.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// Using a DependencyProperty as a backing store for IsSelected.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(TreeViewExtensions), new PropertyMetadata(false, RealSelectedChanged));

        private static void RealSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        { 
            
        }
    }
}

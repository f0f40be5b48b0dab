// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry): the attached properties
// that make an ItemsControl a drag source and a drop target. A drag starts when the left button
// moves an item past the system drag distance; over a drop target the DropHandler is asked with
// the dragged item and the item under the mouse, and its Effects decide whether the drop happens.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        private static object _dragItem;
        private static Point _dragStart;

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop),
            new UIPropertyMetadata(false, IsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop),
            new UIPropertyMetadata(false, IsDropTargetChanged));

        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement target)
        {
            return (bool)target.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        public static bool GetIsDropTarget(UIElement target)
        {
            return (bool)target.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(UIElement target, bool value)
        {
            target.SetValue(IsDropTargetProperty, value);
        }

        public static IDropTarget GetDropHandler(UIElement target)
        {
            return (IDropTarget)target.GetValue(DropHandlerProperty);
        }

        public static void SetDropHandler(UIElement target, IDropTarget value)
        {
            target.SetValue(DropHandlerProperty, value);
        }

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= DragSource_PreviewMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += DragSource_PreviewMouseMove;
            }
        }

        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            element.DragOver -= DropTarget_DragOver;
            element.Drop -= DropTarget_Drop;
            if ((bool)e.NewValue)
            {
                element.DragOver += DropTarget_DragOver;
                element.Drop += DropTarget_Drop;
            }
        }

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragItem = ItemUnder(e.OriginalSource as DependencyObject);
            _dragStart = e.GetPosition(null);
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragItem == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            Vector moved = e.GetPosition(null) - _dragStart;
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            object item = _dragItem;
            _dragItem = null;
            System.Windows.DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(DataFormat, item), DragDropEffects.Move);
        }

        /// <summary>
        /// This stub shows no drop adorner or insertion marker while dragging, unlike the real
        /// library.
        /// </summary>
        private static void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            DropInfo dropInfo = CreateDropInfo(sender, e);
            if (dropInfo != null)
                GetDropHandler((UIElement)sender).DragOver(dropInfo);
            e.Effects = dropInfo != null ? dropInfo.Effects : DragDropEffects.None;
            e.Handled = true;
        }

        private static void DropTarget_Drop(object sender, DragEventArgs e)
        {
            DropInfo dropInfo = CreateDropInfo(sender, e);
            if (dropInfo != null)
            {
                // As the real library does, the handler is asked again before the drop.
                GetDropHandler((UIElement)sender).DragOver(dropInfo);
                if (dropInfo.Effects != DragDropEffects.None)
                    GetDropHandler((UIElement)sender).Drop(dropInfo);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Null when the target has no handler or the data did not come from a drag source.
        /// </summary>
        private static DropInfo CreateDropInfo(object sender, DragEventArgs e)
        {
            // A target without a DropHandler never gets a drop in this stub, whereas the real
            // library falls back to its default handler, which moves items between the bound
            // collections.
            if (GetDropHandler((UIElement)sender) == null || !e.Data.GetDataPresent(DataFormat))
                return null;
            return new DropInfo(e.Data.GetData(DataFormat), ItemUnder(e.OriginalSource as DependencyObject));
        }

        /// <summary>
        /// The data item of the nearest item container (such as a TreeViewItem) above the element.
        /// </summary>
        private static object ItemUnder(DependencyObject element)
        {
            while (element != null)
            {
                ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(element);
                if (owner != null)
                    return owner.ItemContainerGenerator.ItemFromContainer(element);
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        /// <summary>
        /// Carries only the dragged item, the item under the mouse and the effects; the real
        /// IDropInfo also gives the insert position and the target collection, among other members.
        /// </summary>
        private class DropInfo : IDropInfo
        {
            public DropInfo(object data, object targetItem)
            {
                Data = data;
                TargetItem = targetItem;
                Effects = DragDropEffects.None;
            }

            public object Data { get; private set; }

            public object TargetItem { get; private set; }

            public DragDropEffects Effects { get; set; }
        }
    }
}

// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry): the drop-target contract
// a view model implements.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropInfo
    {
        /// <summary>
        /// The dragged item.
        /// </summary>
        object Data { get; }

        /// <summary>
        /// The item under the mouse, or null over an empty part of the target.
        /// </summary>
        object TargetItem { get; }

        /// <summary>
        /// Set by the drop handler in DragOver; None refuses the drop.
        /// </summary>
        DragDropEffects Effects { get; set; }
    }

    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);
        void Drop(IDropInfo dropInfo);
    }
}

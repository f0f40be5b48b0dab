// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry): the drop-target contract
// a view model implements.
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropInfo
    {
    }

    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);
        void Drop(IDropInfo dropInfo);
    }
}

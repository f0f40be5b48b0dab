using System.Collections.Generic;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Navigation.ViewModels
{
    /// <summary>
    /// The tree view view model.
    /// </summary>
    /// <createDate>03/15/2013</createDate>
    public partial class TreeViewViewModel : BaseViewModel, IDropTarget
    {
        #region Scan thread

        /// <summary>
        /// Get an enumerator to iterate through the whole tree
        /// </summary>
        /// <param name="tree">An ItemsControl that at least has its virtual rendering disabled recursively</param>
        /// <returns>An enumerator of all the TreeViewItems of the tree</returns>
        public static IEnumerable<TreeViewItem> GetExpandedTreeViewItems(ItemsControl tree)
        {
            for (int index = 0; index < tree.Items.Count; ++index)
            {
                // ContainerFromIndex returns null for an item whose container has not been
                // generated, such as a virtualized one. A container that is not a TreeViewItem
                // makes this cast throw.
                TreeViewItem currentTree = (TreeViewItem)tree.ItemContainerGenerator.ContainerFromIndex(index);

                // Items without a container are skipped along with their whole subtree.
                if (currentTree != null)
                {
                    // Each parent is yielded before its children, so the order is depth-first
                    // pre-order.
                    yield return currentTree;

                    // Only expanded nodes are descended into, because collapsed children may have
                    // no containers.
                    if (currentTree.IsExpanded == true)
                    {
                        foreach (TreeViewItem subTree in GetExpandedTreeViewItems(currentTree))
                        {
                            yield return subTree;
                        }
                    }
                }
            }
        }

        #endregion Scan thread
    }
}

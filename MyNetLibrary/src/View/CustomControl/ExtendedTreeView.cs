using System.Windows.Controls;

namespace MyNetLibrary.View.CustomControl
{
    public class ExtendedTreeView : System.Windows.Controls.TreeView
    {
        /// <summary>
        /// Creates or identifies the element that is used to display the given item.
        /// </summary>
        /// <returns>The element that is used to display the given item.</returns>
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            // Each container generated here is subscribed, so its hierarchy mouse-up is raised
            // again from the tree.
            var item = ExtendedTreeViewItem.CreateItemWithBinding();
            item.OnHierarchyMouseUp += OnChildItemMouseLeftButtonUp;
            return item;
        }

        void OnChildItemMouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.OnHierarchyMouseUp != null)
            {
                // The originating item is passed on as sender.
                this.OnHierarchyMouseUp(sender, e);
            }
        }

        public event System.Windows.Input.MouseEventHandler OnHierarchyMouseUp;
    }
}

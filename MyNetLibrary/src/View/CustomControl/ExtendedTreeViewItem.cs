using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace MyNetLibrary.View.CustomControl
{
    /// <summary>
    /// A tree view item that raises OnHierarchyMouseUp when the left mouse button comes up on it
    /// or, raised on through it, on any of its descendants.
    /// </summary>
    public class ExtendedTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Makes an item whose IsExpanded and IsSelected follow the data item's own.
        /// </summary>
        public static ExtendedTreeViewItem CreateItemWithBinding()
        {
            var item = new ExtendedTreeViewItem();
            item.SetBinding(IsExpandedProperty, new Binding("IsExpanded") { Mode = BindingMode.TwoWay });
            item.SetBinding(IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });
            return item;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            var item = CreateItemWithBinding();
            item.OnHierarchyMouseUp += OnChildItemMouseLeftButtonUp;
            return item;
        }

        void OnChildItemMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            this.OnHierarchyMouseUp?.Invoke(sender, e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // The mouse-up goes on to the ancestor items; marking it handled keeps them from
            // raising it as theirs.
            if (!e.Handled)
            {
                e.Handled = true;
                this.OnHierarchyMouseUp?.Invoke(this, e);
            }
        }

        public event MouseEventHandler OnHierarchyMouseUp;
    }
}

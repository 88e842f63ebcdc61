using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Media;
using System.Windows.Media.Animation;

namespace MyNetLibrary.View.CustomControl
{
    /// <summary>
    /// A combo box whose containers carry a check state. checkedSet and CheckedItems are kept in
    /// step from both directions: container Checked/UnChecked events update the property, and
    /// property writes update the containers.
    /// </summary>
    public class KeyboardZoneComboBox : MyComboBox
    {
        // Items currently checked
        private HashSet<object> checkedSet = new HashSet<object>();

        #region Initialize

        // Static Constructor
        static KeyboardZoneComboBox()
        {
            // This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KeyboardZoneComboBox),
                new FrameworkPropertyMetadata(typeof(KeyboardZoneComboBox)));
        }

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty ItemDisplayMemberPathProperty = DependencyProperty.Register("ItemDisplayMemberPath",
            typeof(string), typeof(KeyboardZoneComboBox), new PropertyMetadata(OnItemDisplayMemberPathValueChanged));

        /// <summary>
        /// Gets or sets the ItemDisplayMemberPath property. This dependency property
        /// indicates the Member to Display
        /// </summary>
        public string ItemDisplayMemberPath
        {
            get { return (string)GetValue(ItemDisplayMemberPathProperty); }
            set { SetValue(ItemDisplayMemberPathProperty, value); }
        }

        /// <summary>
        /// ItemDisplayMemberPath property changed handler.
        /// </summary>
        /// <param name="d">KeyboardZoneComboBox that changed its ItemDisplayMemberPath.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnItemDisplayMemberPathValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KeyboardZoneComboBox keyboardZoneComboBox = d as KeyboardZoneComboBox;
            if (keyboardZoneComboBox != null)
            {
                if (e.NewValue is string)
                {
                    string displayMemberPath = (string)e.NewValue;
                    // Only containers that already exist get the new path. Containers created
                    // later pick it up in GetContainerForItemOverride.
                    foreach (object item in keyboardZoneComboBox.ItemContainerGenerator.Items)
                    {
                        KeyboardZoneComboBoxItem keyboardZoneComboBoxItem = keyboardZoneComboBox.ItemContainerGenerator.ContainerFromItem(item) as KeyboardZoneComboBoxItem;
                        if (keyboardZoneComboBoxItem != null)
                        {
                            keyboardZoneComboBoxItem.DisplayMemberPath = displayMemberPath;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CanShowSeparatorVisibility Dependency Property: a Function&lt;object, bool&gt; that returns true
        /// if the item container for the given item should show its separator, false otherwise.
        /// </summary>
        public static readonly DependencyProperty CanShowSeparatorVisibilityProperty = DependencyProperty.Register("CanShowSeparatorVisibility",
            typeof(Func<object, bool>), typeof(KeyboardZoneComboBox));

        /// <summary>
        /// Gets an instance of Function&lt;object, bool&gt; - returns true, if the item container is the last item container that can show its separator, false otherwise.
        /// </summary>
        public Func<object, bool> CanShowSeparatorVisibility
        {
            get { return (Func<object, bool>)GetValue(CanShowSeparatorVisibilityProperty); }
            set { SetValue(CanShowSeparatorVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content",
            typeof(object), typeof(KeyboardZoneComboBox));

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly DependencyProperty CheckedItemsProperty = DependencyProperty.Register("CheckedItems",
            typeof(object[]), typeof(KeyboardZoneComboBox), new PropertyMetadata(null, OnCheckedItemsValueChanged));

        public object[] CheckedItems
        {
            get { return (object[])GetValue(CheckedItemsProperty); }
            set { SetValue(CheckedItemsProperty, value); }
        }

        private static void OnCheckedItemsValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KeyboardZoneComboBox keyboardZoneComboBox = d as KeyboardZoneComboBox;
            if (keyboardZoneComboBox != null)
            {
                // A null value leaves checkedSet and the containers as they were.
                object[] checkedItems = e.NewValue as object[];
                if (checkedItems != null)
                {
                    // The set is replaced, not edited. Duplicates in the array collapse into one
                    // entry, and items are matched by their own Equals/GetHashCode.
                    keyboardZoneComboBox.checkedSet = new HashSet<object>(checkedItems);

                    // Before the containers exist there is nothing to update.
                    // PrepareContainerForItemOverride applies checkedSet as each container is
                    // generated.
                    if (keyboardZoneComboBox.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    {
                        foreach (object item in keyboardZoneComboBox.ItemContainerGenerator.Items)
                        {
                            KeyboardZoneComboBoxItem keyboardZoneComboBoxItem = keyboardZoneComboBox.ItemContainerGenerator.ContainerFromItem(item) as KeyboardZoneComboBoxItem;
                            if (keyboardZoneComboBoxItem != null)
                            {
                                if (keyboardZoneComboBox.checkedSet.Contains(item))
                                {
                                    // IsChecked is written only when it differs. The
                                    // Checked/UnChecked handlers then find the set already
                                    // matching and do not write CheckedItems again, which ends the
                                    // round trip.
                                    if (!keyboardZoneComboBoxItem.IsChecked)
                                    {
                                        keyboardZoneComboBoxItem.IsChecked = true;
                                    }
                                }
                                else
                                {
                                    if (keyboardZoneComboBoxItem.IsChecked)
                                    {
                                        keyboardZoneComboBoxItem.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Item Container Operations

        /// <summary>
        /// Determines if the specified item is (or is eligible to be) 
        /// its own container.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>
        /// True if the item is (or is eligible to be) its own container, otherwise false.
        /// </returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already KeyboardZoneComboBoxItem are used as their own containers.
            // They do not pass through GetContainerForItemOverride.
            return (item is KeyboardZoneComboBoxItem);
        }

        /// <summary>
        /// Creates the container for an item.
        /// </summary>
        /// <returns>Returns <see cref="KeyboardZoneComboBoxItem"/>.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // New containers take the current ItemDisplayMemberPath, covering containers created
            // after that property changed.
            return new KeyboardZoneComboBoxItem() { DisplayMemberPath = ItemDisplayMemberPath };
        }

        /// <summary>
        /// Prepares the specified item to display. 
        /// </summary>
        /// <param name="element">The element used to display the specified item.</param>
        /// <param name="item">The item to display.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            KeyboardZoneComboBoxItem keyboardZoneComboBoxItem = element as KeyboardZoneComboBoxItem;
            if (keyboardZoneComboBoxItem != null)
            {
                // Attached here rather than in GetContainerForItemOverride, so that items that are
                // their own containers get them too. ClearContainerForItemOverride detaches them.
                keyboardZoneComboBoxItem.Checked += Item_Checked;
                keyboardZoneComboBoxItem.UnChecked += Item_UnChecked;

                if (item != null)
                {
                    if (this.CanShowSeparatorVisibility != null)
                    {
                        // The callback is asked once per prepared item. With no callback, the
                        // separator keeps the container's own value.
                        if (this.CanShowSeparatorVisibility(item))
                        {
                            keyboardZoneComboBoxItem.SeparatorVisibility = Visibility.Visible;
                        }
                    }

                    // Applies the checks held in checkedSet, including ones set through
                    // CheckedItems before this container existed.
                    if (this.checkedSet.Contains(item))
                    {
                        if (!keyboardZoneComboBoxItem.IsChecked)
                        {
                            keyboardZoneComboBoxItem.IsChecked = true;
                        }
                    }
                    else
                    {
                        if (keyboardZoneComboBoxItem.IsChecked)
                        {
                            keyboardZoneComboBoxItem.IsChecked = false;
                        }
                    }
                }
            }
        }

        private void Item_UnChecked(object sender, RoutedEventArgs e)
        {
            KeyboardZoneComboBoxItem comboBoxItem = sender as KeyboardZoneComboBoxItem;
            if (comboBoxItem != null)
            {
                // Maps the container back to its data item, so the set holds the same objects as
                // CheckedItems.
                object correspondingItem = this.ItemContainerGenerator.ItemFromContainer(comboBoxItem);
                // Publishes only on a real change. When the change came from
                // OnCheckedItemsValueChanged, the set already matches and nothing is written.
                if (this.checkedSet.Contains(correspondingItem))
                {
                    this.checkedSet.Remove(correspondingItem);
                    this.ItemsCheckedChanged(this.checkedSet);
                }
            }
        }

        private void Item_Checked(object sender, RoutedEventArgs e)
        {
            KeyboardZoneComboBoxItem comboBoxItem = sender as KeyboardZoneComboBoxItem;
            if (comboBoxItem != null)
            {
                object correspondingItem = this.ItemContainerGenerator.ItemFromContainer(comboBoxItem);
                if (!this.checkedSet.Contains(correspondingItem))
                {
                    this.checkedSet.Add(correspondingItem);
                    this.ItemsCheckedChanged(this.checkedSet);
                }
            }
        }

        private void ItemsCheckedChanged(HashSet<object> checkedSet)
        {
            // A new array is built each time, so the property sees a new reference and raises its
            // change. The order follows the HashSet, not the item list.
            this.CheckedItems = checkedSet.ToArray();
        }

        /// <summary>
        /// Undoes the effects of the PrepareContainerForItemOverride method.
        /// </summary>
        /// <param name="element">The container element.</param>
        /// <param name="item">The item.</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            KeyboardZoneComboBoxItem keyboardZoneComboBoxItem = element as KeyboardZoneComboBoxItem;
            if (keyboardZoneComboBoxItem != null)
            {
                // Detaches the handlers attached in PrepareContainerForItemOverride, so a cleared
                // container no longer changes checkedSet.
                keyboardZoneComboBoxItem.Checked -= Item_Checked;
                keyboardZoneComboBoxItem.UnChecked -= Item_UnChecked;
            }
        }
        #endregion
    }

}

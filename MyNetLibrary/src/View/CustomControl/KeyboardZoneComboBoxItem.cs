/*
 * A combo box item that uses its own theme style, shows one member of its data item as text, and
 * turns changes of its check state into bubbling Checked and UnChecked routed events. Setting
 * DisplayMemberPath swaps in a new content template each time it changes. Setting IsChecked to a
 * different value raises exactly one of the two events from the item itself, so an ancestor such
 * as the owning combo box can react to every item with one handler. SeparatorVisibility is a plain
 * value with no logic in this class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MyNetLibrary.View.CustomControl
{
    /// <summary>
    /// The container of a KeyboardZoneComboBox item: a combo box item with a check state and a
    /// separator under it.
    /// </summary>
    public class KeyboardZoneComboBoxItem : ComboBoxItem
    {
        /// <summary>
        /// Points the default style key at this type, so WPF looks for a style keyed by
        /// KeyboardZoneComboBoxItem rather than reusing the ComboBoxItem style.
        /// </summary>
        static KeyboardZoneComboBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KeyboardZoneComboBoxItem),
                new FrameworkPropertyMetadata(typeof(KeyboardZoneComboBoxItem)));
        }

        /// <summary>
        /// There is no default value, so the callback first runs when a path is set; until then the
        /// item shows its content the normal ComboBoxItem way.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register("DisplayMemberPath",
            typeof(string), typeof(KeyboardZoneComboBoxItem), new PropertyMetadata(OnDisplayMemberPathValueChanged));

        /// <summary>
        /// Path of the data item's member that the item shows.
        /// </summary>
        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        private static void OnDisplayMemberPathValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KeyboardZoneComboBoxItem item = (KeyboardZoneComboBoxItem)d;
            // The template is built in code as a single TextBlock whose Text is bound to the path,
            // so a path of Name shows the data item's Name; a null path is turned into an empty
            // one first.
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding((string)e.NewValue ?? ""));
            // Every change replaces ContentTemplate, so any template set elsewhere is overwritten
            // when the path changes.
            item.ContentTemplate = new DataTemplate() { VisualTree = text };
        }

        /// <summary>
        /// The callback only fires when the value actually changes, so setting the same value twice
        /// raises no second event.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked",
            typeof(bool), typeof(KeyboardZoneComboBoxItem), new PropertyMetadata(false, OnIsCheckedValueChanged));

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        private static void OnIsCheckedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KeyboardZoneComboBoxItem item = (KeyboardZoneComboBoxItem)d;
            // The item is the event source, and bubbling carries the event up through its
            // ancestors.
            item.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? CheckedEvent : UnCheckedEvent, item));
        }

        /// <summary>
        /// Collapsed by default, so no separator shows unless it is set.
        /// </summary>
        public static readonly DependencyProperty SeparatorVisibilityProperty = DependencyProperty.Register("SeparatorVisibility",
            typeof(Visibility), typeof(KeyboardZoneComboBoxItem), new PropertyMetadata(Visibility.Collapsed));

        public Visibility SeparatorVisibility
        {
            get { return (Visibility)GetValue(SeparatorVisibilityProperty); }
            set { SetValue(SeparatorVisibilityProperty, value); }
        }

        public static readonly RoutedEvent CheckedEvent = EventManager.RegisterRoutedEvent("Checked",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(KeyboardZoneComboBoxItem));

        /// <summary>
        /// These wrappers forward to AddHandler and RemoveHandler, so handlers attached in XAML or
        /// code are attached to the routed event.
        /// </summary>
        public event RoutedEventHandler Checked
        {
            add { AddHandler(CheckedEvent, value); }
            remove { RemoveHandler(CheckedEvent, value); }
        }

        public static readonly RoutedEvent UnCheckedEvent = EventManager.RegisterRoutedEvent("UnChecked",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(KeyboardZoneComboBoxItem));

        public event RoutedEventHandler UnChecked
        {
            add { AddHandler(UnCheckedEvent, value); }
            remove { RemoveHandler(UnCheckedEvent, value); }
        }
    }
}

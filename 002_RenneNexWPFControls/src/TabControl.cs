using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RenneNex.WPF.Controls
{
    /// <summary>
    /// A TabControl whose tab headers carry a close button, shown when the tab's item has Closable
    /// true (see Themes/Generic.xaml). The button raises TabItemClosing; unless a handler sets
    /// Cancel, the item is then removed. While IsDragSource is true a tab header can be dragged,
    /// carrying the tab's Content.
    /// </summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
        static TabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TabControl), new FrameworkPropertyMetadata(typeof(TabControl)));
        }

        public TabControl()
        {
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(CloseButton_Click));
        }

        public event EventHandler<TabItemCancelEventArgs> TabItemClosing;

        #region IsDragSource Dependency Property

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.Register("IsDragSource", typeof(bool), typeof(TabControl), new PropertyMetadata(false));

        public bool IsDragSource
        {
            get { return (bool)GetValue(IsDragSourceProperty); }
            set { SetValue(IsDragSourceProperty, value); }
        }
        #endregion

        /// <summary>
        /// Gives keyboard focus to the selected tab.
        /// </summary>
        public void FocusTab()
        {
            TabItem item = ItemContainerGenerator.ContainerFromIndex(SelectedIndex) as TabItem;
            if (item != null)
            {
                item.Focus();
            }
        }

        /// <summary>
        /// Selects the tab at index and gives it keyboard focus.
        /// </summary>
        public void FocusTab(int index)
        {
            SelectedIndex = index;
            FocusTab();
        }

        /// <summary>
        /// Only clicks of the header's close button (named PART_CloseButton) close a tab.
        /// </summary>
        void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement button = e.OriginalSource as FrameworkElement;
            if (button == null || button.Name != "PART_CloseButton")
            {
                return;
            }
            TabItem item = ContainerFromElement(button) as TabItem;
            if (item == null)
            {
                return;
            }
            e.Handled = true;
            TabItemCancelEventArgs args = new TabItemCancelEventArgs(item);
            if (TabItemClosing != null)
            {
                TabItemClosing(this, args);
            }
            if (!args.Cancel)
            {
                IList items = ItemsSource as IList ?? Items;
                items.Remove(ItemContainerGenerator.ItemFromContainer(item));
            }
        }

        #region tab drag

        Point _dragStart;
        TabItem _dragItem;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            _dragStart = e.GetPosition(this);
            _dragItem = ContainerFromElement((DependencyObject)e.OriginalSource) as TabItem;
        }

        /// <summary>
        /// A drag starts once the mouse has moved the system drag distance from where it was
        /// pressed on a tab header.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (!IsDragSource || _dragItem == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(this) - _dragStart;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            TabItem item = _dragItem;
            _dragItem = null;
            DragDrop.DoDragDrop(item, item.Content ?? item, DragDropEffects.Move);
        }
        #endregion
    }
}

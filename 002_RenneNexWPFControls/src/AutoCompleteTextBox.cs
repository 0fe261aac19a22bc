using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace RenneNex.WPF.Controls
{
    /// <summary>
    /// A TextBox with a drop-down list of suggestions taken from ItemsSource, which is bound from
    /// outside. The list is open while the box has keyboard focus and there are suggestions. Up and
    /// Down move through the list, Enter or a click puts the suggestion in Text and in
    /// SelectedSuggestion, Escape closes it. Focus stays in the box throughout.
    /// </summary>
    public class AutoCompleteTextBox : TextBox
    {
        private readonly ListBox _list = new ListBox() { Focusable = false, MaxHeight = 250 };
        private readonly Popup _popup;

        public AutoCompleteTextBox()
        {
            _list.SetBinding(MinWidthProperty, new Binding("ActualWidth") { Source = this });
            _list.PreviewMouseLeftButtonDown += List_PreviewMouseLeftButtonDown;
            _popup = new Popup() { Child = _list, PlacementTarget = this, Placement = PlacementMode.Bottom };
        }

        #region ItemsSource Dependency Property

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutoCompleteTextBox), new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AutoCompleteTextBox box = (AutoCompleteTextBox)d;
            box._list.ItemsSource = (IEnumerable)e.NewValue;
            box.UpdatePopup();
        }
        #endregion

        public static readonly DependencyProperty SelectedSuggestionProperty = DependencyProperty.Register("SelectedSuggestion", typeof(string), typeof(AutoCompleteTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The suggestion last chosen with Enter or a click.
        /// </summary>
        public string SelectedSuggestion
        {
            get { return (string)GetValue(SelectedSuggestionProperty); }
            set { SetValue(SelectedSuggestionProperty, value); }
        }

        void UpdatePopup()
        {
            _popup.IsOpen = IsKeyboardFocused && _list.Items.Count > 0;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            UpdatePopup();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            _popup.IsOpen = false;
        }

        /// <summary>
        /// Enter and Escape are left unhandled so key bindings of the window still see them.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!_popup.IsOpen)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Down:
                case Key.Up:
                    int index = _list.SelectedIndex + (e.Key == Key.Down ? 1 : -1);
                    _list.SelectedIndex = Math.Max(-1, Math.Min(index, _list.Items.Count - 1));
                    if (_list.SelectedItem != null)
                    {
                        _list.ScrollIntoView(_list.SelectedItem);
                    }
                    e.Handled = true;
                    break;
                case Key.Enter:
                    TakeSuggestion();
                    break;
                case Key.Escape:
                    _popup.IsOpen = false;
                    break;
            }
        }

        void List_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = ItemsControl.ContainerFromElement(_list, (DependencyObject)e.OriginalSource) as ListBoxItem;
            if (item != null)
            {
                _list.SelectedItem = item.Content;
                TakeSuggestion();
                e.Handled = true;
            }
        }

        void TakeSuggestion()
        {
            if (_list.SelectedItem == null)
            {
                return;
            }
            Text = _list.SelectedItem.ToString();
            CaretIndex = Text.Length;
            _popup.IsOpen = false;
            SelectedSuggestion = Text;
        }
    }
}

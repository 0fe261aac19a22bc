using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RenneNex.WPF.Controls
{
    /// <summary>
    /// A ListBox that does not scroll with the mouse wheel itself: the wheel is handed to the
    /// elements around it, so the scroller that holds the list scrolls instead.
    /// </summary>
    public class NoScrollListBox : ListBox
    {
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);
            if (e.Handled)
            {
                return;
            }
            e.Handled = true;
            UIElement parent = VisualTreeHelper.GetParent(this) as UIElement;
            if (parent != null)
            {
                parent.RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = this });
            }
        }
    }
}

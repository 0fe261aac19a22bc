using System.ComponentModel;
using System.Windows.Controls;

namespace RenneNex.WPF.Controls
{
    /// <summary>
    /// Passed with TabControl.TabItemClosing; setting Cancel keeps the tab open.
    /// </summary>
    public class TabItemCancelEventArgs : CancelEventArgs
    {
        public TabItemCancelEventArgs(TabItem tabItem)
        {
            TabItem = tabItem;
        }

        /// <summary>
        /// The tab to be closed; its Content is the item it shows.
        /// </summary>
        public TabItem TabItem { get; private set; }
    }
}

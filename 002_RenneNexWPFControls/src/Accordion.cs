using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RenneNex.WPF.Controls
{
    /// <summary>
    /// A list of expanders, each opened and closed as its caller decides (its item's binding).
    /// Items that are not Expanders are shown in one, with the item as header.
    /// </summary>
    public class Accordion : ItemsControl
    {
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is Expander;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new Expander();
        }

        /// <summary>
        /// Gives keyboard focus to the open expander.
        /// </summary>
        public void FocusExpander()
        {
            foreach (Expander expander in Expanders())
            {
                if (expander.IsExpanded)
                {
                    expander.Focus();
                    return;
                }
            }
        }

        IEnumerable<Expander> Expanders()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Expander expander = ItemContainerGenerator.ContainerFromIndex(i) as Expander;
                if (expander != null)
                {
                    yield return expander;
                }
            }
        }
    }
}

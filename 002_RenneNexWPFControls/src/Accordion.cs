using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RenneNex.WPF.Controls
{
    /// <summary>
    /// A list of expanders of which one is open at a time: opening one closes the others. Items
    /// that are not Expanders are shown in one, with the item as header.
    /// </summary>
    public class Accordion : ItemsControl
    {
        public Accordion()
        {
            AddHandler(Expander.ExpandedEvent, new RoutedEventHandler(Expander_Expanded));
        }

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

        /// <summary>
        /// Expanders nested inside an item's content are not this list's own and are let be.
        /// </summary>
        void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander opened = e.OriginalSource as Expander;
            if (opened == null || ItemContainerGenerator.IndexFromContainer(opened) < 0)
            {
                return;
            }
            foreach (Expander expander in Expanders())
            {
                if (expander != opened)
                {
                    expander.IsExpanded = false;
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

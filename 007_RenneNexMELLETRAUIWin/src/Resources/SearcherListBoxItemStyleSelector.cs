/*
 * Picks the container style for a searcher list item by resource key: the selected style when the
 * owning list's SearcherViewModel has article focus, otherwise the normal one. Any failure, such
 * as a missing resource or no owning list, is logged, and null is returned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.UI.Win.ViewModels;

namespace RenneNex.MELLETRA.UI.Win.Resources
{
    public class SearcherListBoxItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            try
            {
                string style = "SearcherListBoxItem";
                ItemsControl control = ItemsControl.ItemsControlFromItemContainer(container);
                SearcherViewModel searcherListViewModel = control.DataContext as SearcherViewModel;

                if (searcherListViewModel != null && searcherListViewModel.HasArticleFocus)
                {
                    style = "SearcherListBoxItemSelected";
                }
                return (Style)control.FindResource(style);
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
                return null;
            }
        }
    }

}

using System.Windows;
using System.Windows.Controls;
using RenneNex.MELLETRA.UI.Win.ViewModels;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwSearchResult.xaml
    /// </summary>
    public partial class vwSearchResult : UserControl
    {
        public vwSearchResult()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The headword a search positions on, or the one clicked, is brought into view.
        /// </summary>
        void lstResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstResults.SelectedItem != null)
                lstResults.ScrollIntoView(lstResults.SelectedItem);
        }
    }
}

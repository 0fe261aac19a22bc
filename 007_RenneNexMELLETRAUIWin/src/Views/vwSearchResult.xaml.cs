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
        /// <summary>
        /// Holds no logic beyond loading the markup of the result list.
        /// </summary>
        public vwSearchResult()
        {
            InitializeComponent();
        }
    }
}

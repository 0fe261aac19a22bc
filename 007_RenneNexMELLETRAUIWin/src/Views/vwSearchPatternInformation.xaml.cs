/*
 * Code-behind of the search pattern information view, which only loads its markup.
 */
using System.Windows.Controls;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwSearchPatternInformation.xaml
    /// </summary>
    public partial class vwSearchPatternInformation : UserControl
    {
        public vwSearchPatternInformation()
        {
            InitializeComponent();
        }
    }
}

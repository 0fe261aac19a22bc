using System.Windows.Controls;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwSeachPatternInformation.xaml
    /// </summary>
    public partial class vwSeachPatternInformation : UserControl
    {
        public vwSeachPatternInformation()
        {
            InitializeComponent();
        }
    }
}

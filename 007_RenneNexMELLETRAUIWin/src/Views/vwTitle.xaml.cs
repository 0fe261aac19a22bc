using System.Windows.Controls;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwTitle.xaml
    /// </summary>
    public partial class vwTitle : UserControl
    {
        public vwTitle()
        {
            InitializeComponent();
        }
    }
}

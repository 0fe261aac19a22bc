using System.Windows.Controls;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwHelp.xaml
    /// </summary>
    public partial class vwHelp : UserControl
    {
        public vwHelp()
        {
            InitializeComponent();
        }
    }
}

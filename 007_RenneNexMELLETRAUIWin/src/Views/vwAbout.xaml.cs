using System.Windows.Controls;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwAbout.xaml
    /// </summary>
    public partial class vwAbout : UserControl
    {
        public vwAbout()
        {
            InitializeComponent();
        }
    }
}

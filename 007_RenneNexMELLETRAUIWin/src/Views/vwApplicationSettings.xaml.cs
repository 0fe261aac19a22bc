/*
 * Code-behind for the application settings view; it only builds the XAML layout, with no logic.
 */
using System.Windows.Controls;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwApplicationSettings.xaml
    /// </summary>
    public partial class vwApplicationSettings : UserControl
    {
        public vwApplicationSettings()
        {
            InitializeComponent();
        }
    }
}

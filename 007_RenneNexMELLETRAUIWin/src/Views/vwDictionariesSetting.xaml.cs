/*
 * Code-behind for the dictionaries setting view; it only builds the XAML layout, with no logic.
 */
using System.Windows.Controls;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwDictionariesSetting.xaml
    /// </summary>
    public partial class vwDictionariesSetting : UserControl
    {
        public vwDictionariesSetting()
        {
            InitializeComponent();
        }
    }
}

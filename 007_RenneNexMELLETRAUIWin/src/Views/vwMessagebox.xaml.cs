using System.Windows;
using System.Windows.Controls;

using RenneNex.MELLETRA.Model.MELLETRAUserSetting;


namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwMessagebox.xaml
    /// </summary>
    public partial class vwMessagebox : UserControl
    {
        /// <summary>
        /// Holds no logic beyond loading its markup.
        /// </summary>
        public vwMessagebox()
        {
            InitializeComponent();
        }
    }
}

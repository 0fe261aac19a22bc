/*
 * Resource dictionary whose constructor fills it from its paired XAML markup.
 */
using System.Windows;
namespace RenneNex.MELLETRA.UI.Themes.Default
{
    public partial class Style : ResourceDictionary
    {
        public Style()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}

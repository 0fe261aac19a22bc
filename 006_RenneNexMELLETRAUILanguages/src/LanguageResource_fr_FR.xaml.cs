/*
 * Code-behind for a WPF resource dictionary whose constructor fills it with the entries declared
 * in its paired XAML.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace RenneNex.MELLETRA.UI.Languages
{    
    public partial class LanguageResource_fr_FR : ResourceDictionary
    {
        public LanguageResource_fr_FR()
        {
            this.InitializeComponent();
        }
    }
}

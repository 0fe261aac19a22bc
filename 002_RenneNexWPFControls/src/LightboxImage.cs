using System.Windows.Media;

namespace RenneNex.WPF.Controls
{
    /// <summary>
    /// One image of a Lightbox with its caption, declared as a child of the Lightbox in XAML.
    /// </summary>
    public class LightboxImage
    {
        public ImageSource ImageSource { get; set; }

        public string Caption { get; set; }
    }
}

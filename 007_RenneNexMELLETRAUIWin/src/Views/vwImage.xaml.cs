using System.Windows;
using System.Windows.Controls;
using RenneNex.MELLETRA.UI.Win.ViewModels;
using RenneNex.WPF.Controls;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwImage.xaml
    /// </summary>
    public partial class vwImage : UserControl
    {
        public vwImage()
        {
            InitializeComponent();
            DataContextChanged += vwImage_DataContextChanged;
        }

        /// <summary>
        /// The lightbox keeps this view for the next ImageViewModel, while a Lightbox keeps its
        /// position in the images, so each view model gets a new one. Images are fitted to 800 by
        /// 600, the size of the other popups. ShowImages runs after the Lightbox's own Loaded
        /// handler has picked the first image, and lets it page forward.
        /// </summary>
        private void vwImage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var ivm = DataContext as ImageViewModel;
            if (ivm == null)
                return;
            var lightbox = new Lightbox { ImageSources = ivm.Images, MaxImageWidth = 800, MaxImageHeight = 600 };
            lightbox.Loaded += (s, a) => lightbox.ShowImages();
            imageHost.Content = lightbox;
        }
    }
}

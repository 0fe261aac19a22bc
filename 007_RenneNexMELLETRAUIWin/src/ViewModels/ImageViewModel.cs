/*
 * Wraps each bitmap of an image link in a LightboxImage for vwImage, which builds its Lightbox
 * from Images; Close sends a HideLightBox notification through the default Messenger to whoever
 * has registered for it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Repository;
using RenneNex.WPF.Controls;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    /// <summary>
    /// The images of an image link, shown in the lightbox in the order of the link.
    /// </summary>
    public class ImageViewModel : BaseViewModel
    {
        private RelayCommand _closeCommand;

        public ImageViewModel(List<BitmapImage> images)
        {
            Trace.Instance.Verbose("ImageViewModel: construct.");
            // One LightboxImage per bitmap, in list order; an empty list gives an empty
            // collection.
            Images = new ObservableCollection<LightboxImage>(images.Select(i => new LightboxImage { ImageSource = i }));
        }

        public ObservableCollection<LightboxImage> Images { get; private set; }

        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    // Created on first use and kept; the notification carries this view model as
                    // its sender.
                    _closeCommand = new RelayCommand(() => Messenger.Default.Send(new NotificationMessage(this, "HideLightBox")));
                }
                return _closeCommand;
            }
        }
    }
}

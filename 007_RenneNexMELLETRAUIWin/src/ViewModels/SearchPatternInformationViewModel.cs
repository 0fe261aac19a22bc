/*
 * Sends a "HideLightBox" notification on the default messenger when its close command runs; it
 * keeps no other state.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public class SearchPatternInformationViewModel : BaseViewModel
    {
        public SearchPatternInformationViewModel()
            : base()
        {
            RenneNex.MELLETRA.Repository.Trace.Instance.Verbose("PrivateLexiconViewModel: construct.");
        }

        private RelayCommand _closeCommand;

        /// <summary>
        /// Hides the lightbox, as the application settings' close does.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Created on the first get and reused; the message names this view model as its
                // sender.
                return _closeCommand ?? (_closeCommand = new RelayCommand(() =>
                    Messenger.Default.Send(new NotificationMessage(this, "HideLightBox"))));
            }
        }

    }
}

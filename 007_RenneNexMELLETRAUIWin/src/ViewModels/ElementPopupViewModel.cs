/*
 * Backs the element popup. SetArticleData fills the article HTML, its configuration and the popup
 * width from an ElementPopupData, and SearchCommand sends a "HideLightBox" notification to close
 * the lightbox. Instance creates one shared object on first use, while the public constructor
 * still allows separate instances.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.UI.Win.Views;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public class ElementPopupViewModel : BaseArticleViewModel
    {
        private string _width;
        private static ElementPopupViewModel instance;
        private RelayCommand _searchCommand;

        public static ElementPopupViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ElementPopupViewModel();
                }
                return instance;
            }

        }
        public ElementPopupViewModel()
        {
            Trace.Instance.Verbose("ElementPopupViewModel: construct.");
        }

        public void SetArticleData(ElementPopupData elementData)
        {
            ArticleConfig = elementData.ArticleConfig;
            // Header and Footer wrap the article body in that order; a null part adds nothing to
            // the joined string.
            Article = elementData.Header + elementData.Article + elementData.Footer;
            Width = elementData.Width;
        }

        public string Width
        {
            get
            {
                return _width;
            }
            set
            {
                // Only a changed value raises PropertyChanged, so setting the same width twice
                // does not notify the view again.
                if (value != _width)
                {
                    _width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }
        /// <command name="SearchCommand"/>
        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // The command is created on first access and reused after that.
                    _searchCommand = new RelayCommand(() => CloseAndSearch());
                }
                return _searchCommand;
            }
        }
        private void CloseAndSearch()
        {
            Trace.Instance.Verbose("ElementPopupViewModel: CloseAndSearch");
            var message = new NotificationMessage(this, "HideLightBox");
            Messenger.Default.Send(message);
        }
    }
}

/*
 * Shows an article in a lightbox through one lazily created view model. A caller loads it with
 * SetArticleData, and its search command sends the headword as search criteria and then asks for
 * the lightbox to be hidden, both through the default MVVM Light messenger.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    /// <summary>
    /// Displays Lightbox with an article
    /// </summary>
    public class ArticlePopupViewModel : BaseArticleViewModel
    {
        private string _headWord;
        #region Singleton

        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static ArticlePopupViewModel instance;

        public static ArticlePopupViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ArticlePopupViewModel();
                }
                return instance;
            }
        }
        #endregion


        /// <summary>
        /// The constructor is private, so Instance is the only way to get this view model.
        /// </summary>
        private ArticlePopupViewModel()
        {
            Trace.Instance.Verbose("ArticlePopupViewModel: construct.");
        }

        /// <summary>
        /// articleData must not be null; all three values are copied from it.
        /// </summary>
        public void SetArticleData(ArticlePopupData articleData)
        {
            ArticleConfig = articleData.ArticleConfig;
            Article = articleData.Article;
            HeadWord = articleData.Headword;
        }

        public string HeadWord
        {
            get { return _headWord; }
            set
            {
                // Change notification is raised only for a new value, so loading the same headword
                // again triggers no update.
                if (value != _headWord)
                {
                    _headWord = value;
                    RaisePropertyChanged("HeadWord");
                }
            }
        }

        private RelayCommand _searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                // Built on the first read and cached after that.
                if (_searchCommand == null)
                {
                    _searchCommand = new RelayCommand(
                        () =>
                        {
                            CloseAndSearch();
                        }
                    );
                }
                return _searchCommand;
            }
        }


        private void CloseAndSearch()
        {
            Trace.Instance.Verbose("ArticlePopupViewModel: CloseAndSearch");
            // The headword is sent as search criteria before the hide request.
            var message = new NotificationMessage<string>(HeadWord, "SetSearchCriteria");
            Messenger.Default.Send(message);
            var hideMessage = new NotificationMessage(this, "HideLightBox");
            Messenger.Default.Send(hideMessage);
        }
    }
}

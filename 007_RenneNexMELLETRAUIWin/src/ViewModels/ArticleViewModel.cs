using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    /// <summary>
    /// The article beside the dictionary tabs. Messages meant for this view are sent to this type
    /// (the selected article, its configuration), so the popups, also BaseArticleViewModels, do
    /// not get them.
    /// </summary>
    public class ArticleViewModel : BaseArticleViewModel
    {
        public ArticleViewModel()
        {
            Trace.Instance.Verbose("ArticleViewModel: construct.");
        }
    }
}

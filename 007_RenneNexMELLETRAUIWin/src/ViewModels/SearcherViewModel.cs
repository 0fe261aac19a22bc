/*
 * Wraps one dictionary searcher for the result list. Its handlers for the searcher's Searching and
 * SearchResultChanged events keep the busy, expanded and count state current, and a selected
 * result is turned into an article. PublishArticle takes one of two paths by searcher type: a
 * smart-match searcher sends its result text back as new search criteria, and every other searcher
 * fetches article HTML, fills private-lexicon placeholders and sends the HTML with an
 * initialization script to ArticleViewModel. SelectedIndex publishes when it is set to a real row,
 * while PrivateSelectedIndex moves the selection without publishing.
 */
using System;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.UI.Win.Properties;
using System.Windows.Input;
using RenneNex.MELLETRA.Model.BradarenControls;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public class SearcherViewModel : BaseViewModel
    {
        #region fields
        private bool _isExpanded;
        private bool _isSearching;
        private IVDEWDictionary _parent; 
        private IDictionarySearcher _searcher;
        /// <summary>
        /// -1 means no row is selected; the SelectedIndex setter does not publish for this value.
        /// </summary>
        private int _selectedIndex = -1;
        private bool? _isMaximized = false;
        public event EventHandler<EventArgs> ArticleSelected;
        #endregion

        #region properties
        public IDictionarySearcher Searcher { get { return _searcher; } }
        #endregion

        #region constructors
        public SearcherViewModel(IDictionarySearcher searcher, IVDEWDictionary parent)
        {
            Trace.Instance.Verbose("SearcherViewModel: construct.");

            _searcher = searcher;
            _searcher.SearchResultChanged += _searcher_SearchResultChanged;
            _searcher.Searching += _searcher_Searching;
            _parent = parent;

            // A click publishes the current selection again, so clicking the row that is already
            // selected shows its article even though SelectedIndex does not change.
            ListBoxItemClick = new RelayCommand<MouseButtonEventArgs>(
                (e) =>
                    {
                        PublishArticle();    
                    }
                    );
        }

        private void _searcher_Searching(object sender, EventArgs e)
        {
            IsMaximized = false;
            // IsSearching copies the searcher's own flag at the moment the event arrives.
            IsSearching = _searcher.IsSearching;
        }

        private void _searcher_SearchResultChanged(object sender, EventArgs e)
        {
            IsMaximized = false;
            // The list collapses when the results become empty and expands when any arrive; for
            // example, ItemCount going from 0 to 5 sets IsExpanded to true, and going back to 0
            // sets it to false.
            if ((ItemCount == 0) && IsExpanded)
            {
                IsExpanded = false;
            }
            if ((ItemCount > 0) && (!IsExpanded))
            {
                IsExpanded = true;
            }
            // ItemCount, ItemCountDisplay and Result read straight from the searcher, so the view
            // refreshes them only when they are raised here.
            RaisePropertyChanged("ItemCount");
            RaisePropertyChanged("ItemCountDisplay");
            RaisePropertyChanged("Result");
        }
       
        /// <summary>
        /// Publishes the selected article
        /// </summary>
        public void PublishArticle()
        {
            

            // Returns early only when no row is selected and the searcher reports no result; if
            // either one holds, publishing goes on with the current index.
            if ((_selectedIndex<0)  && !_searcher.ResultFound)
            {
                return;
            }

            // A private-lexicon searcher also passes the index to PrivateLexiconViewModel through
            // a typed send, and then still builds the article below.
            if (_searcher is  PrivateLexiconSearcherElement)
            {
                // publish at PrivateLexiconViewmodel 
                Messenger.Default.Send<int, PrivateLexiconViewModel>(_selectedIndex);
            }
            // A smart-match result is not an article: its Data.Value becomes the new search text
            // through a "SetSearchCriteria" notification, and no article is sent.
            if (_searcher is SearchSmartMatch)
            {
                string text = _searcher.Result[_selectedIndex].Data.Value;
                var message = new NotificationMessage<string>(text, "SetSearchCriteria");
                Messenger.Default.Send(message);
                return;
            }

            string artikel = _searcher.GetArtikelHtmlByIndex(_selectedIndex);

            if (_searcher is PrivateLexiconSearcherElement)
            {
                // Replaces every example-label placeholder with the localized label_example
                // resource.
                artikel = artikel.Replace("{*label_example*}", Application.Current.FindResource("label_example").ToString());

                // Only the first placeholder is resolved, and only when it starts after position
                // 0; otherwise the HTML stays as it is. Example: "ab{@*key*@}" gives start 2, len
                // 6, tags "{@*key*@}" and cultureItem "key".
                int start = artikel.IndexOf("{@*");
                int len = artikel.IndexOf("*@}") - artikel.IndexOf("{@*");
                string tags = "";
                string cultureItem = "";

                if ((start > 0) && (len > 0))
                {
                    // Length len + 3 takes in the closing "*@}", and the key starts three
                    // characters after start and is len - 3 long, which drops the opening "{@*".
                    tags = artikel.Substring(start, len + 3);
                    cultureItem = artikel.Substring(start + 3, len - 3);
                    // FindResource throws when the key has no resource, so each placeholder key
                    // must exist in the loaded language resources; Replace swaps every copy of
                    // that same placeholder.
                    artikel = artikel.Replace(tags,Application.Current.FindResource(cultureItem).ToString());
                }
            }

            SetSelectedArticle(artikel);
        }

        /// <summary>
        /// Packs the HTML and its initialization script into a JokerInArticle, sends it only to
        /// ArticleViewModel recipients, then raises ArticleSelected.
        /// </summary>
        public void SetSelectedArticle(string articleHtml)
        {
            JokerInArticle jokerInArticle = default(JokerInArticle);
            jokerInArticle.ArticleHtml = articleHtml;
            jokerInArticle.InitializationJavascript = CreateArticleInitializationJavascript();
            Messenger.Default.Send<JokerInArticle, ArticleViewModel>(jokerInArticle);

            if (ArticleSelected != null)
            {
                ArticleSelected(this, new EventArgs());
            }
        }

        /// <summary>
        /// Builds a script call from the searcher's ArticleInitialization settings; it returns null
        /// when the searcher is not a SearcherElement, has no query result, or names neither known
        /// argument.
        /// </summary>
        private string CreateArticleInitializationJavascript()
        {
            SearcherElement searcherElement = _searcher as SearcherElement;
            if ((searcherElement == null) || (searcherElement.QueryResult == null))
            {
                return null;
            }
           
            // The Joker script takes the place of the Normal script when HasJoker is set.
            string javascript = searcherElement.ArticleInitialization.Normal;
            
            if (searcherElement.HasJoker)
            {
                javascript = searcherElement.ArticleInitialization.Joker;
            }
            
            if (!string.IsNullOrEmpty(searcherElement.ArticleInitialization.Argument))
            {
                if ("searchPattern" == searcherElement.ArticleInitialization.Argument)
                {
                    // Example: a script "highlight" with the pattern it's gives
                    // "highlight('its');".
                    javascript += "('" + CleanCriteria(searcherElement.HighlightPattern) + "');"; 
                    return javascript; 
                }
                if ("resultProperty" == searcherElement.ArticleInitialization.Argument)
                {
                    var id = searcherElement.ArticleInitialization.ResultProperty;
                    int resultindex = 0;
                    // The row comes from QueryResult.Initial when that is positive, otherwise from
                    // SelectedIndex when that is positive, otherwise row 0; for example, Initial 0
                    // with SelectedIndex 3 gives row 3, and a selection of -1 gives row 0.
                    if (searcherElement.QueryResult.Initial > 0)
                    {
                        resultindex = searcherElement.QueryResult.Initial;
                    }
                    else if (this.SelectedIndex > 0)
                    {
                        resultindex = this.SelectedIndex;
                    }
                    string value = searcherElement.QueryResult.Property(resultindex, (Repository.Torromex.TorromexWrapper.TorromexParameterId)id);
                    javascript += "('" + value + "');";
                    return javascript;
                }
            }
            return null;
        }

        /// <summary>
        /// Escapes backslashes and strips quotes and angle brackets so the pattern cannot end the
        /// quoted literal in the generated script.
        /// </summary>
        private string CleanCriteria(string criteria)
        {
            // Example: a\b"<x>'y becomes a\\bxy.
            return criteria.Replace("\\", "\\\\").Replace("'", "").Replace("\"", "").Replace("<", "").Replace(">", "");
        }

        #endregion

        #region public properties
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }

        public bool? IsMaximized
        {
            get { return _isMaximized; }
            set
            {
                if (_isMaximized != value)
                {
                    _isMaximized = value;
                    RaisePropertyChanged("IsMaximized");
                }
            }
        }

        public bool IsSearching
        {
            get { return _isSearching; }
            set 
            {
                if (_isSearching != value)
                {
                    _isSearching = value;
                    RaisePropertyChanged("IsSearching");
                }
            }
        }

        public string FullName 
        {
            get { return _searcher.TextLocale; }
        }

        public string ToolTip
        {
            get
            {
                string tooltip = _searcher.TooltipLocale;   
                // An empty tooltip becomes null, so the view shows no tooltip rather than an empty
                // one.
                return (String.IsNullOrEmpty(tooltip)) ? null : tooltip;
            }
        }

        public VirtualizingCollection<ResultData> Result
        {
            get { return _searcher.Result; } 
         }

        public long ItemCount
        {
            get { return _searcher.ItemCount; }
        }

        public string ItemCountDisplay
        {
            get
            {
                // Zero results show the localized label_noresults text; otherwise the count
                // appears in parentheses, so 12 gives "(12)".
                if (ItemCount == 0)
                {
                    return Application.Current.FindResource("label_noresults").ToString();  
                }
                return string.Format("({0})", ItemCount);
            }
        }

        [Obsolete("Maximizelabel now retrieved from a language resources")]
        public string MaximizeLabel
        {
            get { return ResLabels.MoreResults; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // A new index other than -1 publishes its article before PropertyChanged is
                // raised; setting the same index does nothing.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    if (_selectedIndex != -1)
                    {
                        PublishArticle();
                    }
                    RaisePropertyChanged("SelectedIndex");
                }
            }
        }

        /// <summary>
        /// Write-only twin of SelectedIndex that updates the selection and the view without
        /// publishing an article.
        /// </summary>
        private int PrivateSelectedIndex{set
        {           
            if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged("SelectedIndex");
                }
        }}


        /// <summary>
        /// When the searcher has found a result at a valid ItemIndex, selects and publishes it and
        /// returns true; otherwise it only moves the selection and returns false. The explicit
        /// PublishArticle covers the case where ItemIndex already equals the selection, since the
        /// setter does not publish then.
        /// </summary>
        public bool SetFlowOrderIndex(bool resultfound)
        {
            if ((_searcher.ItemIndex >= 0) && (_searcher.ResultFound))
            {
                SelectedIndex = _searcher.ItemIndex;
                PublishArticle();
                return true;
            }
            SetPrivateIndex();
            return false;
        }

        public void SetPrivateIndex()
        {
            // Setting -1 first turns the next assignment into a change, so PropertyChanged fires
            // even when ItemIndex equals the old selection.
            PrivateSelectedIndex = -1;
            PrivateSelectedIndex = _searcher.ItemIndex;
        }

        public RelayCommand<MouseButtonEventArgs> ListBoxItemClick { get; private set; }

        private bool _hasArticleFocus;
        public bool HasArticleFocus
        {
            get
            {
                return _hasArticleFocus;
            }
            set
            {
                if (_hasArticleFocus != value)
                {
                    _hasArticleFocus = value;
                    RaisePropertyChanged("HasArticleFocus");
                }
            }
        }
       

        #endregion
    }
}

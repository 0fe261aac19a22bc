/*
 * Combines a searcher's configuration, read from attributes such as resource, order and the
 * nullable joker and normal numbers, with the live state of its latest search. All result data
 * sits in a SearchResultSet that both constructors create, and the result members delegate to it.
 * Setting IsSearching to true clears the previous query result, and assigning QueryResult raises
 * SearchResultChanged so listeners can read Result, ItemIndex or article HTML. Properties without
 * a ConfigurationProperty attribute, such as HighlightPattern, SpecialLexPath, ResultFound and
 * HasJoker, are runtime values only.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using RenneNex.MELLETRA.Model.BradarenControls;
using RenneNex.MELLETRA.Repository.Torromex;
using System.Collections;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class SearcherElement : TranslatedConfigurationElement, IDictionarySearcher
    {
        #region NEW API
        private SearchResultSet _resultSet;
        public event EventHandler<EventArgs> SearchResultChanged;
        public event EventHandler<EventArgs> Searching;
        private bool _isSearching;
        public SearcherElement()
        { 
            // Created here because every result member below reads through _resultSet and would
            // throw if it were null.
            _resultSet = new SearchResultSet(); 
        }
        public SearcherElement(string text)
        {
            _resultSet = new SearchResultSet();
            Text = text;
        }

        [ConfigurationProperty("resource")]
        public string Resource
        {
            get { return (string)this["resource"]; }
            set { this["resource"] = value; }
        }

        [ConfigurationProperty("joker")]
        public int? Joker
        {
            get { return (int?)this["joker"]; }
            set { this["joker"] = value; }
        }

        [ConfigurationProperty("normal")]
        public int? Normal
        {
            get { return (int?)this["normal"]; }
            set { this["normal"] = value; }
        }

        [ConfigurationProperty("order")]
        public int Order
        {
            get { return (int)this["order"]; }
            set { this["order"] = value; }
        }

        [ConfigurationProperty("spaceconversion", IsRequired = false)]
        public bool Spaceconversion
        {
            get { return (bool)this["spaceconversion"]; }
            set { this["spaceconversion"] = value; }
        }

        [ConfigurationProperty("initialsearch", IsRequired = false)]
        public bool Initialsearch
        {
            get { return (bool)this["initialsearch"]; }
            set { this["initialsearch"] = value; }
        }

        [ConfigurationProperty("articleInitializationJavascript")]
        public ArticleInitialization ArticleInitialization
        {
            get { return (ArticleInitialization)this["articleInitializationJavascript"]; }
            set { this["articleInitializationJavascript"] = value; }
        }

        public string HighlightPattern
        {
            get;
            set;
        }

        public bool IsSearching
        {
            get
            {
                return _isSearching;
            }
            set
            {
                // Only a real change raises Searching, so setting the same value twice is silent;
                // the event carries no state, so listeners must read IsSearching.
                if (_isSearching != value)
                {
                    _isSearching = value;
                    if (Searching != null)
                    {
                        Searching(this, new EventArgs());
                    }

                    if (_isSearching == true)
                    {
                        // Clears the old result on the set directly, not through the QueryResult
                        // property, so SearchResultChanged is not raised here, while HasResult
                        // turns false at once.
                        _resultSet.QueryResult = null;
                    }
                }
            }
        }


        public TorromexSearcherQueryResult QueryResult
        {
            get { return _resultSet.QueryResult; }
            set
            {
                // Raised on every assignment, even when the same result or null is assigned again.
                _resultSet.QueryResult = value;
                if (SearchResultChanged != null)
                {
                    SearchResultChanged(this, new EventArgs());
                }
            }
        }
        

        public bool Buzzy
        {
            get { return _resultSet.Buzzy; }
        }

        public VirtualizingCollection<ResultData> Result
        {
            get { return _resultSet.Result; }
        }

        public bool HasResult
        {
            get { return QueryResult != null; }
        }

        public long ItemCount
        {
            get { return _resultSet.ItemCount; }
        }

        public string SpecialLexPath
        { get; set; }

        public int ItemIndex
        {
            get
            {
                if (QueryResult != null)
                {
                    // Without a query result the index falls back to 0.
                    return QueryResult.Initial;
                }
                return 0;
            }
        }

        public string GetArtikelHtmlByIndex()
        {
            // Reads QueryResult.Initial with no null check, so this overload needs a query result
            // to be present; HasResult tells whether one is.
            return GetArtikelHtmlByIndex(this._resultSet.QueryResult.Initial);
        }

        public string GetArtikelHtmlByIndex(int index)
        {
            return _resultSet.Article(index, false);
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// Starts the list at the query result's Initial entry; without a query result the list is
        /// empty.
        /// </summary>
        public ArrayList RenderAutoCompleteList(int sumResults)
        {
            return _resultSet.RenderAutoCompleteArray(this.ItemIndex, sumResults);
        }

        private bool _resultFound;

        /// <summary>
        /// A plain flag with no event, so setting it notifies nobody.
        /// </summary>
        public bool ResultFound
        {
            get { return _resultFound; }
            set { _resultFound = value; }
        }

        #endregion

        #region Properties (not loadable from config file)
        // Added for updating its value in view ** :

        public bool HasJoker { get; set; }
        #endregion

    }
}

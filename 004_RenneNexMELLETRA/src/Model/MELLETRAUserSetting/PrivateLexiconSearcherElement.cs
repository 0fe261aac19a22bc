/*
 * Exposes a user's private lexicon, stored in a file named by configuration, as a configuration
 * element that also acts as a dictionary searcher and as a paged items provider. The lexicon is
 * opened on first use, so the configuration must set filename before any lexicon member is
 * touched. Adding or deleting words writes straight through to the lexicon and signals
 * SearchResultChanged. A search stores the lexicon's match position in ItemIndex, and Searching is
 * raised as it starts and ends. Virtualizing collections pull entries back through FetchRange, and
 * article HTML is wrapped in the private-lexicon header and footer templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using RenneNex.MELLETRA.Model.HtmlTemplates;
using RenneNex.MELLETRA.Repository;
using TermMatcher;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    using UserLexicon = RenneNex.MELLETRA.ViewModel.UserLexicon;

    /// <summary>
    /// One object serves both the searcher contract and the items-provider contract, so search
    /// state and the list shown to the user come from the same lexicon.
    /// </summary>
    public class PrivateLexiconSearcherElement : TranslatedConfigurationElement, IDictionarySearcher, BradarenControls.IItemsProvider<ResultData>
    {
        #region EventHandlers
        public event EventHandler<EventArgs> SearchResultChanged;
        public event EventHandler<EventArgs> Searching;
        public event EventHandler<EventArgs> ResultFoundChanged;
        #endregion

        #region Konstructors
        public PrivateLexiconSearcherElement()
        {
            // The collection is given this element as its provider, so its items come from
            // FetchRange over the lexicon.
            _resultDatacollection = new BradarenControls.VirtualizingCollection<ResultData>(this);

        }
        #endregion

        #region properteis

        /// <summary>
        /// Read and written through the element's configuration indexer under the "filename" key,
        /// with a default used when the attribute is absent.
        /// </summary>
        [ConfigurationProperty("filename", IsRequired = true, DefaultValue = "MijnRenneNexPriveLexicon")]
        public String filename
        {
            get { return (String)this["filename"]; }
            set { this["filename"] = value; }
        }

        [ConfigurationProperty("text", IsRequired = true, DefaultValue = "Mijn woordenboek")]
        public override string Text
        {
            get { return (String)this["text"]; }
            set { this["text"] = value; }
        }

        [ConfigurationProperty("order", IsRequired = true)]
        public int Order
        {
            get { return (int)this["order"]; }
            set { this["order"] = value; }
        }

        public bool IsSearching
        {
            get { return _isSearching; }
            set
            {
                // Searching is raised only on a real change, so setting the same value twice
                // raises it once.
                if (_isSearching != value)
                {
                    _isSearching = value;
                    if (Searching != null)
                    {
                        Searching(this, new EventArgs());
                    }
                }
            }
        }

        public void AddWord(UserLexicon.PriveWoord privateword)
        {
            _userlexicon.AddWord(privateword, true);
            // Result is reset only when someone listens; its setter raises SearchResultChanged as
            // well, so each listener receives the event twice.
            if (SearchResultChanged != null)
            {
                Result = null;
                SearchResultChanged(this, new EventArgs());
            }
        }

        public void DeleteWord(int positie)
        {
            _userlexicon.DeleteWord(positie);

            if (SearchResultChanged != null)
            {
                Result = null;
                SearchResultChanged(this, new EventArgs());
            }
        }

        public void ClearLexicon()
        {
            // Unlike AddWord and DeleteWord, this raises no event and leaves Result as it is.
            _userlexicon.clear();
        }

        public void SearchUserLexicon(String pattern, String filter)
        {
            Trace.Instance.Verbose("PrivateLexiconElement: SearchUserLexicon pattern {0} with filter {1} ", pattern, filter);
            // Searching is raised only when the flag changes: once as the search starts and once as
            // it ends.
            IsSearching = true;
            if (pattern != null && _userlexicon != null)
            {
                // The position returned by the lexicon's search becomes ItemIndex, which callers
                // can use with GetKeywordByIndex or GetArtikelHtmlByIndex.
                ItemIndex = _userlexicon.search(pattern, filter);
                IsSearching = false;
                return;
            }
            // A null pattern stores -1, marking that no match position exists.
            ItemIndex = -1;
            IsSearching = false;
        }

        public void ExportLexicon(string fileName)
        {
            _userlexicon.Save(fileName);
        }

        public string HighlightPattern { get; set; }

        public object QueryResult
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Backing field for _userlexicon; it stays null until the first read of that property.
        /// </summary>
        private UserLexicon.UserLexiconClass _lexicon;

        /// <summary>
        /// Opened on first use, so filename is read after the configuration has set it.
        /// </summary>
        private UserLexicon.UserLexiconClass _userlexicon
        {
            get { return _lexicon ?? (_lexicon = new ViewModel.UserLexicon.UserLexiconClass(filename)); }
        }

        public int FetchCount()
        {
            return _userlexicon.Count;
        }

        public int Count { get { return _userlexicon.Count; } }

        public IList<ResultData> FetchRange(int startIndex, int count, out int overallCount)
        {
            // overallCount is always the full lexicon size, whatever startIndex is.
            overallCount = _userlexicon.Count;
            List<ResultData> items = new List<ResultData>(count);
            for (int i = 0; i < count; i++)
            {
                // The loop stops at the first position where WoordAt yields null. With startIndex
                // 10 and count 20, the list can therefore hold fewer than 20 items.
                if (_userlexicon.WoordAt(startIndex + i) == null)
                {
                    break;
                }
                items.Add(new ResultData(startIndex + i, _userlexicon.WoordAt(startIndex + i).Trefwoord));

            }
            return items;

        }

        private BradarenControls.VirtualizingCollection<ResultData> _resultDatacollection;
        public BradarenControls.VirtualizingCollection<ResultData> Result
        {
            get
            {
                // Each read builds a new collection bound to this element and replaces the stored
                // one; the getter never returns the value last assigned through the setter.
                return _resultDatacollection = new BradarenControls.VirtualizingCollection<ResultData>(this);

            }
            set
            {
                _resultDatacollection = value;
                if (SearchResultChanged != null)
                {
                    SearchResultChanged(this, new EventArgs());
                }
            }
        }

        public UserLexicon.PriveWoord GetKeywordByIndex(int index)
        {
            // Null is returned only when the count is below index; any other index is passed on to
            // WoordAt.
            if (_userlexicon == null || _userlexicon.Count < index)
                return null;

            return _userlexicon.WoordAt(index);
        }

        public void SearchInArtikel(string criteria)
        {

        }

        bool _isSearching;

        bool _resultFound;
        public bool HasResult
        {
            get
            {
                return !(QueryResult == null);
            }
        }

        public long ItemCount { get { return _userlexicon.Count; } }

        public string GetArtikelHtmlByIndex()
        {
            return null;
        }


        public string GetArtikelHtmlByIndex(int index)
        {
            // The article text at index is placed between the header and footer fragments of the
            // shared template instance.
            return HtmlTemplates.HtmlTemplates.Instance.PriveHeader + _userlexicon.show_Artikel_At(index) + HtmlTemplates.HtmlTemplates.Instance.PriveFooter;
        }

        public ArrayList RenderAutoCompleteList(int sumResult)
        {
            int overallResultCount;

            ArrayList items = new ArrayList();
            // Entries are taken from the start of the lexicon, not from ItemIndex. With sumResult
            // 5, at most the first five keywords are returned, each lowercased.
            IList<ResultData> autoCompleteList = FetchRange(0, sumResult, out overallResultCount);

            foreach (ResultData r in autoCompleteList)
            {
                items.Add(r.Value.ToLower());
            }

            return items;
        }

        /// <summary>
        /// Geeft aan of er een Resultaatlijst is gevonden.
        /// </summary>
        public bool ResultFound
        {
            get
            {
                return _resultFound;
            }
            set
            {
                _resultFound = value;
                // Unlike IsSearching, this event fires on every assignment, even when the value is
                // unchanged.
                if (ResultFoundChanged != null)
                {
                    ResultFoundChanged(this, new EventArgs());
                }
            }
        }

        public int ItemIndex
        {
            get;
            set;
            
        }

        public bool HasJoker
        {
            get;
            set;
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged is raised with the given property name, but only when a handler is
        /// attached.
        /// </summary>
        protected void FirePropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
}

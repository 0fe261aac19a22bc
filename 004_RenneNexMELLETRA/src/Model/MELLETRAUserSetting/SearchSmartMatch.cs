/*
 * A configurable dictionary searcher that keeps its results in a ResultSmartMatch created at
 * construction and exposes them through Result, ItemCount and HighlightPattern. Resource and Order
 * come from configuration, with Order required. Query handling is left to virtual members: here
 * QueryResult always reads null and its setter only raises SearchResultChanged, so HasResult is
 * false and ItemIndex is -1 unless a subclass overrides QueryResult. IsSearching raises Searching
 * each time its value actually changes.
 */
using System;
using System.Configuration;
using RenneNex.MELLETRA.Repository.Torromex;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.Model.BradarenControls;

using System.ComponentModel;
using RenneNex.MELLETRA.Model.MELLETRAArgument;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class SearchSmartMatch : TranslatedConfigurationElement, IDictionarySearcher
    {
        public event EventHandler<EventArgs> SearchResultChanged;
        public event EventHandler<EventArgs> Searching;

        public SearchSmartMatch()
        {
            _resultSet = new ResultSmartMatch();
        }
        /// <summary>
        /// The path is handed to the result set as its SpecialLexPath; the parameterless
        /// constructor leaves it unset.
        /// </summary>
        public SearchSmartMatch(string path)
        {
            _resultSet = new ResultSmartMatch();
            _resultSet.SpecialLexPath = path;
        }

        [ConfigurationProperty("resource")]
        public virtual string Resource
        {
            get { return (string)this["resource"]; }
            set
            {
                this["resource"] = value;
            }
        }
        [ConfigurationProperty("order", IsRequired = true)]
        public virtual int Order
        {
            get { return (int)this["order"]; }
            set
            {
                this["order"] = value;
            }
        }

        private ResultSmartMatch _resultSet;
        /// <summary>
        /// Reads and writes go straight through to the result set's Headword, so both always hold
        /// the same string.
        /// </summary>
        public string HighlightPattern
        {
            get { return _resultSet.Headword; }
            set { _resultSet.Headword = value; }
        }

        public virtual Repository.Torromex.TorromexSearcherQueryResult QueryResult
        {
            get { return null; }
            set
            {
                if (SearchResultChanged != null)
                {
                    SearchResultChanged(this, new EventArgs());
                }
            }
        }
        public VirtualizingCollection<ResultData> Result
        {
            get
            {
                return _resultSet.Result;
            }
        }

        public bool HasResult
        {
            get { return (QueryResult != null); }
        }
        public long ItemCount
        {
            get { return _resultSet.ItemCount; }
        }
        public int ItemIndex
        {
            // QueryResult is read twice here; with no result the index is -1, otherwise it is the
            // result's Initial value.
            get { return (QueryResult != null) ? QueryResult.Initial : -1; }
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string prop)
        {

            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        #endregion
        #region var

        private bool _resultFound;
        private bool _isSearching;
        #endregion

        public bool ResultFound
        {
            get
            {
                return _resultFound;
            }
            set
            {
                _resultFound = value;
            }
        }
        public bool HasJoker { get; set; }

        public string GetArtikelHtmlByIndex()
        {
            return null;
        }

        public virtual string GetArtikelHtmlByIndex(int index)
        {
            return null;
        }

        public virtual bool IsSearching
        {
            get
            {
                return _isSearching;
            }
            set
            {
                // Assigning the current value again does nothing, so Searching fires once per real
                // change: false to true and back to false gives two events.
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

    }
}

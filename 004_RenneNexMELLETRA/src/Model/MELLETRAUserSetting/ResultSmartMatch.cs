/*
 * Supplies suggestion rows to a VirtualizingCollection by matching Headword against the lexicon
 * file at SpecialLexPath with TermMatcher and serving pages of the matches as ResultData. Headword
 * and SpecialLexPath must be set before the first count or fetch. The match list is cached per
 * headword, so the repeated count and fetch calls a virtualizing list makes open the lexicon only
 * once per word.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using TermMatcher;
using RenneNex.MELLETRA.Model.Properties;
using RenneNex.MELLETRA.Model.BradarenControls;
using RenneNex.MELLETRA.Repository.Torromex;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    internal sealed class ResultSmartMatch : IItemsProvider<ResultData>
    {
        #region NEW METHOD
        public ResultSmartMatch()
        {
        }

        private VirtualizingCollection<ResultData> _resultDataCollection;
        public string Headword { get; set; }
        public string SpecialLexPath { get; set; }
        /// <summary>
        /// Returns the suggestions from startIndex on, at most count of them, each with its index in
        /// the list. It returns null when there are no suggestions.
        /// </summary>
        public IList<ResultData> FetchRange(int startIndex, int count, out int overallCount)
        {
            // The total is reported before paging, so it is set even when null is returned.
            overallCount = ItemCount;

            if (overallCount > 0)
            {
                List<TermSuggestion> results = InternalResult(Headword);
                if (results != null)
                {
                    IList<ResultData> list = new List<ResultData>();
                    // Example: with 12 matches, startIndex 10 and count 5, the loop stops at the
                    // list end and yields only indices 10 and 11; a startIndex past the end gives
                    // an empty list, not null.
                    for (int i = startIndex; i < results.Count && i < startIndex + count; i++)
                    {
                        list.Add(new ResultData(i, results[i].Text));
                    }

                    return list;
                }
            }
            return null;
        }

        public int Count
        {
            get { return ItemCount; }
        }

        public int ItemCount
        {
            get
            {
                if (InternalResult(Headword) != null)
                {
                    // The second InternalResult call hits the cache filled by the first, so this
                    // lexicon lookup happens at most once here.
                    return (from result in InternalResult(Headword) select result).Count();
                }
                else
                {
                    return 0;
                }
            }

        }

        string _previousword;
        List<TermSuggestion> _cacheList;

        /// <summary>
        /// Cached on the last headword: the lexicon is opened only when the word changes. If the
        /// file is missing, null is returned and no word is cached, so the next call tries again.
        /// </summary>
        private List<TermSuggestion> InternalResult(string headword)
        {
            // At the start both the cached word and a null Headword are null, so the check fails
            // and the null cache is returned without touching the file.
            if (_previousword != headword)
            {
                if (File.Exists(SpecialLexPath))
                {
                    TermMatcher.TermMatcher.OpenLexicon(SpecialLexPath);
                    // Matches on the Headword property rather than the parameter; every caller
                    // here passes Headword, so the two agree.
                    _cacheList = TermMatcher.TermMatcher.Match(Headword);
                    TermMatcher.TermMatcher.CloseLexicons();
                    _previousword = headword;
                }
                else
                {
                    _cacheList = null;
                    _previousword = null;
                }
            }

            return _cacheList;
        }

        public int FetchCount()
        {
            return ItemCount;
        }

        public VirtualizingCollection<ResultData> Result
        {
            get
            {
                // Each read builds a new VirtualizingCollection over this provider, so two reads
                // give two separate collections.
                _resultDataCollection = new VirtualizingCollection<ResultData>(this);
                return _resultDataCollection;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
}

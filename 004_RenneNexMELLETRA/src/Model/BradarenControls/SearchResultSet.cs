#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using RenneNex.MELLETRA.Model.BradarenControls;
using RenneNex.MELLETRA.Repository.Torromex;

#endregion

namespace RenneNex.MELLETRA.Model.BradarenControls
{
    /// <summary>
    /// Supplies paged headwords and articles from the current query result to a
    /// VirtualizingCollection.
    /// </summary>
    public class SearchResultSet : IItemsProvider<ResultData>
	{
		private const TorromexWrapper.TorromexParameterId superscriptProperty = TorromexWrapper.TorromexParameterId.torromexParameterIdHeadwordSuperscript;
		/// <summary>
		/// Format codes used by the searcher views. Any headword format other than 1 is treated as
		/// text.
		/// </summary>
		private const int htmlFormat = 1;
		private const int textFormat = 2;

		private int headwordFormat = textFormat;
		private int articleFormat = htmlFormat;
        private int headwordView = 0;
        private int articleView = 0;

		private TorromexSearcherQueryResult _searcherQueryResult;

		private VirtualizingCollection<ResultData> _resultDataCollection;
		

		public SearchResultSet()
		{
            _resultDataCollection = new VirtualizingCollection<ResultData>(this);
		}

		// Properties
		public int Count
		{
			get
			{
				return FetchCount();
			}
		}

		public string Headword
		{
			get;
			set;
		}


		/// <summary>
		/// The number of items available
		/// </summary>
		public int FetchCount()
		{
            // Zero when no query result is set.
            int overallCount = 0;

            if (_searcherQueryResult != null)
            {
                overallCount = _searcherQueryResult.Count;
            }

            return overallCount;
		}

        // method
        /// <summary>
        /// Retreives a range of items
        /// </summary>
        /// <param name="startIndex">The start index</param>
        /// <param name="count">The number of items to retrieve</param>
        /// <returns>The retrieved items</returns>
        public IList<ResultData> FetchRange(int startIndex, int count, out int overallCount)
        {
            overallCount = FetchCount();

            TorromexSearcherQueryResult queryResult = _searcherQueryResult;

            // Clips the range at the end of the results. For example, with 100 results, startIndex
            // 95 and count 10, only 5 items are fetched.
            if (queryResult != null && startIndex + count > queryResult.Count)
                count = queryResult.Count - startIndex;

            var list = new List<ResultData>(count);
			{
				int index = startIndex;
				int end = startIndex + count;
                // Without a query result, every requested index gets a placeholder. Both format
                // branches produce the same output.
                if (queryResult == null)
				{
					if (headwordFormat == htmlFormat)
					{
						while (index < end)
						{
							list.Add(new ResultData(index, "???"));
							index++;
						}
					}
					else
					{
						while (index < end)
						{
							list.Add(new ResultData(index, "???"));
							index++;
						}
					}
				}
				else
				{
					int view = headwordView;
					if (headwordFormat == htmlFormat)
					{
						string headword;
						while (index < end)
						{
							// In HTML headwords, "&" is escaped so the text stays valid markup.
							headword = queryResult.Headword(index, view).Replace("&", "&amp;");
							list.Add(new ResultData(index, headword));
							index++;
						}
					}
					else
					{
						string headword;
						while (index < end)
						{
							headword = queryResult.Headword(index, view);
							list.Add(new ResultData(index, headword));
							index++;
						}
					}
				}
			}
            return list;
        }

        // Selects a headwordview and determines the headword format
        private void SelectHeadwordView(int view)
        {
            if (_searcherQueryResult != null)
            {
                // Clamps the view into the range 0 to HeadwordViewCount - 1. With no views, the
                // result is 0.
                if (_searcherQueryResult.HeadwordViewCount <= view)
					view = _searcherQueryResult.HeadwordViewCount - 1;
                if (0 > view)
                    view = 0;
                headwordView = view;
				headwordFormat = _searcherQueryResult.HeadwordViewFormat(view);
                if (htmlFormat != headwordFormat)
					headwordFormat = textFormat;
            }
            else
            {
                headwordView = 0;
                headwordFormat = textFormat;
            }
        }

        // Selects a articleview and determines the article format
        private void SelectArticleView(int view)
        {
            // Also called with the current view, as the QueryResult setter does, so its format is
            // read from the new result.
            if (_searcherQueryResult != null)
            {
                if (_searcherQueryResult.ArticleViewCount <= view)
					view = _searcherQueryResult.ArticleViewCount - 1;
                if (0 > view)
                    view = 0;
                articleView = view;
                articleFormat = _searcherQueryResult.ArticleViewFormat(view);
            }
            else
            {
                articleView = 0;
                articleFormat = htmlFormat;
            }
        }
		
		public ArrayList RenderAutoCompleteArray(int index, int sumresult)
		{		
			// Builds a window centred on index. For example, index 50 with sumresult 10 fetches 10
			// items starting at 45. Near the start, the window is shifted to begin at 0.
			int halfavail = sumresult / 2;
			int firstindex = index - halfavail;
			int endIndex = index + halfavail;
			if (firstindex < 0) { firstindex = 0; }
			// If the window would run past the end, sumresult is raised to the total count, 0
			// without a query result. FetchRange then clips it at the end.
			if (endIndex > this.FetchCount()) { sumresult = this.FetchCount(); }
			int countDummy;
			ArrayList returnarray = new ArrayList();
			
			IList<ResultData> items = this.FetchRange(firstindex, sumresult, out countDummy);
			
			foreach (ResultData item in items)
			{
				// Suggestions are returned in lower case.
				returnarray.Add(item.Value.ToLower());
			}
			return returnarray;
		}

        /// <summary>
        /// Get an article of the current query result set
        /// </summary>
        /// <param name="itemIndex">Index of the item. Number from interval [0, ItemCount - 1]</param>
        /// <param name="raw">If true, no internal transformations should take place. Otherwise you will get an article which contains invisible and functional internal markup.</param>
        /// <returns>Article as a dynamic HTML string.</returns>
        public string Article(int itemIndex, bool raw)
        {
            if (_searcherQueryResult == null)
            {
                // With no query result, an empty HTML document is returned.
                return "<html></html>";
            }
            else if (htmlFormat == articleFormat)
            {
                // HTML articles are passed through. Any other format is wrapped in an xmp element
                // so its text is shown literally.
                return _searcherQueryResult.Article(itemIndex, articleView, raw);
            }
            else
                return "<html><body><xmp>" + _searcherQueryResult.Article(itemIndex, articleView, raw) + "</xmp></body></html>";
        }

		#region properties
		public long ItemCount
		{
			get
			{
				if (QueryResult != null)
					return QueryResult.Count;
				return 0;
			}
		}

        /// <summary>
        /// The current headword view in use
        /// </summary>
        public int HeadwordView
        {
            get { return headwordView; }
            set 
            {
                if (_searcherQueryResult != null && value != headwordView)
                {
                    SelectHeadwordView(value);
                }
            }
        }

        /// <summary>
        /// The current article view in use
        /// </summary>
        public int ArticleView
        {
            get { return articleView; }
            set 
            {
                if (_searcherQueryResult != null && value != articleView)
                {
                    SelectArticleView(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current queryresult
        /// </summary>
        public TorromexSearcherQueryResult QueryResult
        {
			get { return _searcherQueryResult; }
            set
            {
                // The previous result is disposed before it is replaced.
                if (QueryResult != null)
                {
                    QueryResult.Dispose();
                }
                _searcherQueryResult = value;
                // Both views are re-selected so their indexes and formats are checked against the
                // new result.
                SelectHeadwordView(headwordView);
                SelectArticleView(articleView);
                // Clearing the result replaces the collection, so no pages cached from the old
                // result remain.
                if (value == null)
                    _resultDataCollection = new VirtualizingCollection<ResultData>(this); 
            }
        }

        /// <summary>
        /// Gets the Buzzy state of the result collection
        /// </summary>
        public bool Buzzy
        {
            get { return _resultDataCollection.Buzzy; }
        }

        /// <summary>
        /// The virtualized collection converting user interface domain objects to search result set domain objects
        /// It is strongly recommended to bind only this property to other user interface components instead binding 
        /// domain layer internals.
        /// </summary>
        public VirtualizingCollection<ResultData> Result
        {
            get
            {
                return _resultDataCollection;
            }
        }
		#endregion
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void FirePropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}
		#endregion
	}
}

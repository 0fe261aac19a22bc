using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml.Serialization;

using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.Feed
{
    public class RssFeedManager
    {

        RssFeedReader _reader;

        /// <summary>
        /// The cache is static, so every manager shares one list and clearing it through any
        /// instance clears it for all.
        /// </summary>
        private static List<SyndicationItem> _feedCache;

        /// <summary>
        /// Guards the shared cache: the reader thread appends to it while the UI thread filters it.
        /// </summary>
        private static readonly object _feedCacheLock = new object();

        private List<string> _filters;

        public event EventHandler FeedDataChanged;


        private void NotificationEventHandler(GalaSoft.MvvmLight.Messaging.NotificationMessage message)
        {
            switch (message.Notification)
            {
                case "ClearFeedRequest":
                    ClearCache();
                    break;
                default:
                    break;
            }
        }


        public RssFeedManager(string locationUri)
        {
            RenneNex.MELLETRA.Repository.Trace.Instance.Verbose("RssFeedManager construct url:{0}", locationUri);
            _reader = new RssFeedReader(locationUri);
            _reader.FeedDataChanged += new EventHandler(_reader_FeedDataChanged);
            // Registering with true also delivers messages of derived types; the messenger holds
            // this manager only weakly.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, true, m => NotificationEventHandler(m));

        }


        /// <param name="filter">a keyword to filter messages by</param>
        public RssFeedManager(string locationUri, string filter)
            : this(locationUri)
        {
            RenneNex.MELLETRA.Repository.Trace.Instance.Verbose("RssFeedManager construct url:{0} filter:{1}", locationUri, filter);
            Filters.Add(filter);
            // This runs after the chained constructor has already registered, so this manager
            // registers a second time.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, true, m => NotificationEventHandler(m));
        }

        public RssFeedManager(string locationUri, List<string> filters)
            : this(locationUri)
        {
            RenneNex.MELLETRA.Repository.Trace.Instance.Verbose("RssFeedManager construct url:{0} filter:{1}", locationUri, filters);
            // The caller's list is kept as is, not copied, so later edits by the caller change the
            // filtering.
            Filters = filters;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, true, m => NotificationEventHandler(m));

        }

        /// <summary>
        /// the filter strings that are matched against the item titles
        /// </summary>
        public System.Collections.Generic.List<string> Filters
        {
            get 
            {
                if (_filters == null)
                {
                    _filters = new System.Collections.Generic.List<string>();
                }
                return _filters;
            }
            set { _filters = value; }
        }

        /// <summary>
        /// some bit of the datagram has recently loaded so we can correctly instance our feed items
        /// </summary>
        void _reader_FeedDataChanged(object sender, System.EventArgs e)
        {
            // The first load takes the reader's list itself, and the setter raises
            // FeedDataChanged, so this return still notifies.
            if (Result == null)
            {
                Result = _reader.Result;
                return;
            }
            lock (_feedCacheLock)
            foreach (var item in _reader.Result)
            {
                // A new comparer is built per item; items the comparer deems equal to a cached one
                // are skipped.
                if (!Result.Contains(item, new SyndicationItemComparer()))
                {
                    RenneNex.MELLETRA.Repository.Trace.Instance.Verbose("RssFeedManager feed item added :'{0}'", item.Title);                    
                    Result.Add(item);
                }
                else
                    RenneNex.MELLETRA.Repository.Trace.Instance.Verbose("RssFeedManager feed item skipped :'{0}'", item.Title);                    
            }
            if (this.FeedDataChanged != null)
                this.FeedDataChanged(this, new System.EventArgs());

        }


        /// <summary>
        /// upon a feed first request, returns an empty instance and begins process of populating cache
        /// else returns cached result
        /// </summary>
        public System.Collections.Generic.List<System.ServiceModel.Syndication.SyndicationItem> Result
        {
            get
            {
                // Reading Result before any load starts the reader and returns an empty list that
                // later loads append into.
                if (_feedCache == null)
                {
                    _reader.Start();
                    _feedCache = new System.Collections.Generic.List<SyndicationItem>();
                }
                return _feedCache;
            }
            set
            {
                lock (_feedCacheLock)
                {
                    _feedCache = value;
                }
                // The event is raised outside the lock, so handlers run on the thread that set the
                // value.
                if (this.FeedDataChanged != null)
                    this.FeedDataChanged(this, new System.EventArgs());
            }
        }

        public void ClearCache()
        {
            // Clearing only drops the reference; the next Result or FilteredResult read starts the
            // reader again.
            if (_feedCache != null)
                _feedCache = null;
        }

        /// <summary>
        /// filter using the Filters the given  (keywords)
        /// </summary>
        public System.Collections.Generic.List<SyndicationItem> FilteredResult
        {
            get
            {
                return GetFilteredResult();
            }
        }

        /// <summary>
        /// if there is no cache, Result starts the reader and the filter runs on its empty cache
        /// </summary>
        private System.Collections.Generic.List<System.ServiceModel.Syndication.SyndicationItem> GetFilteredResult()
        {
            // A title must equal a filter string exactly, case included; with no filters the
            // result is always empty.
            // Items without a title match no filter.
            lock (_feedCacheLock)
            {
                var query = from i in Result
                            where i.Title != null && Filters.Contains(i.Title.Text)
                            select i;

                return query.ToList<SyndicationItem>();
            }
        }

    }

}

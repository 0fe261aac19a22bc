using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Threading;
using System.Xml;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.Feed
{
    /// <summary>
    /// The rss feed reader receives an uri. If this uri points to the rss file then it will be 
    /// read on a background thread. A newly created list of items will be available
    /// with the Result property.
    /// </summary>
    public class RssFeedReader
    {
        private string _locationUri;
        private Thread _rssThread;
        private List<SyndicationItem> _result = null;
        private bool _reading = false;

        /// <summary>
        /// Fires when the Read method has been called
        /// </summary>
        public event EventHandler FeedReading;

        /// <summary>
        /// Fires when the Read method of the RSS succesfully processed the feed
        /// </summary>
        public event EventHandler FeedRead;

        /// <summary>
        /// Fires when the Result property has been set.
        /// </summary>
        public event EventHandler FeedDataChanged;

        /// <summary>
        /// The location is not checked here. If it is invalid, Read later ends without raising any
        /// event.
        /// </summary>
        public RssFeedReader(string locationUri)
        {
            Trace.Instance.Verbose("RssFeedReader: locationUri: {0}", locationUri);
            this._locationUri = locationUri;
        }

        private void Read()
        {
            try
            {
                _reading = true;
                Uri uri = null;
                // A relative or malformed location ends the read quietly. No event is raised and
                // Result keeps its previous items.
                if (Uri.TryCreate(_locationUri, UriKind.Absolute, out uri))
                {
                    if (uri.IsFile)
                    {
                        // A missing local file ends the read the same way. The finally block still
                        // resets _reading.
                        if (!File.Exists(uri.LocalPath))
                        {
                            return;
                        }
                    }

                    if (FeedReading != null)
                    {
                        FeedReading(this, new EventArgs());
                    }

                    XmlReaderSettings settings = new XmlReaderSettings();
                    
                    // A document longer than this makes the reader throw. The exception is logged
                    // below and Result is left unchanged.
                    settings.MaxCharactersInDocument = 65536; // was 8129 for security reasons, expanded for public holydays, which exceeded the size many times because of > 10 routes
						
                    SyndicationFeed feed;
                    using (XmlReader reader = XmlReader.Create(uri.OriginalString, settings))
                    {
                        feed = SyndicationFeed.Load(reader);
                    }
                    // Result is set before FeedRead, so FeedDataChanged fires first. All three
                    // events are raised on the reader thread. Handlers that touch the UI must go
                    // through the dispatcher.
                    Result = feed.Items.ToList<SyndicationItem>();

                    if (FeedRead != null)
                    {
                        FeedRead(this, new EventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.Instance.Error(ex);
            }
            finally
            {
                _reading = false;
            }
        }

        public void StopThread()
        {
            if (_rssThread == null)
                return;

            try
            {
                Trace.Instance.Error("RssManager: aborting RSS thread");
                // Abort raises ThreadAbortException inside Read. There it is logged and _reading
                // is reset in the finally block, so Start can run again. Result is left as it was.
                _rssThread.Abort();
            }
            catch (Exception ex)
            {
                Trace.Instance.Error("RssManager: thread abort failed: " + ex);
                Trace.Instance.Error(ex);
            }
        }

        public void Start()
        {
            // A call made while a read is in progress does nothing.
            if (!_reading)
            {
                _rssThread = new Thread(Read);
                // As a background thread, an unfinished read does not keep the process alive on
                // exit.
                _rssThread.IsBackground = true;
                _rssThread.Start();
            }
        }

        /// <summary>
        /// This property holds the result of the reading process wich was done by the Read method
        /// </summary>
        public List<SyndicationItem> Result
        {
            get
            {
                return _result;
            }

            set
            {
                _result = value;
                if (FeedDataChanged != null)
                {
                    FeedDataChanged(this, new EventArgs());
                }
            }
        }
    }
}

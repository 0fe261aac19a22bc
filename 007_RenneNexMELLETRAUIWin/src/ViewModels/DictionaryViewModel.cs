/*
 * Presents one dictionary element to WPF bindings, together with a news feed whose list also
 * carries license warnings for that dictionary. The constructor creates the feed manager and
 * subscribes to the element's license changes and to messenger notifications. Those two paths run
 * InitRssFeed, which either adds a warning item with a special link and locks the dictionary, or
 * unlocks it and adds feed filters. Bindings read FeedData and HasFeedData, which are re-announced
 * whenever the feed or the license state changes. Double-clicking a feed row runs FeedItemCommand,
 * which chooses license activation, the protection manager or the browser by the item's first
 * link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Diagnostics;
using System.Reflection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;
using Trace = RenneNex.MELLETRA.Repository.Trace;
using System.ComponentModel;
using System.Windows.Controls;
using RenneNex.MELLETRA.UI.Win.Properties;
using RenneNex.MELLETRA.Model;
using RenneNex.Library.Utility;
using RenneNex.MELLETRA.UI.Win.Feed;
using System.Windows;
using System.ServiceModel.Syndication;
using RenneNex.MELLETRA.Repository.License;
using RenneNex.MELLETRA.Repository.Mirage;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public class DictionaryViewModel : BaseDictionaryViewModel, IDictionaryViewModel
    {
        private int _selectedFeedIndex;
        private RssFeedManager _rssFeedManager;
        private RelayCommand<MouseButtonEventArgs> _feedItemCommand;
        private RelayCommand _closeFeedCommand;

        public DictionaryViewModel(BaseDictionaryElement dictionary)
            : base(dictionary)
        {
            Trace.Instance.Verbose("DictionaryViewModel: construct.");

            // The dictionary must be a DictionaryElement, because the license handler is attached
            // through this cast.
            var castdictionary = dictionary as DictionaryElement;
            castdictionary.LicenseChanged += new EventHandler<EventArgs>(castdictionary_LicenseChanged);
      
            // Must run before RssFeedManager is read below; until then the manager field is null.
            InitFeeds(); // create new feedmanager

            // -1 means no row is selected, so FeedItemCommand does nothing until the list sets a
            // real index.
            SelectedFeedIndex = -1;

            RssFeedManager.Filters.Add(string.Concat("MELLETRA ", Assembly.GetExecutingAssembly().GetName().Version)); // First visit popup, or new version popup            

            // Register for messages (e.g.: Notification about data changed.)
            Messenger.Default.Register<NotificationMessage>(this, true, m => this.NotificationEventHandler(m));
        }

        void castdictionary_LicenseChanged(object sender, EventArgs e)
        {
            // Re-evaluating on every license change keeps the Locked flag and the warning items in
            // step with the current license.
            InitRssFeed();
        }

        private void InitRssFeed()
        {
            Trace.Instance.Verbose("InitRssFeed");
            DictionaryElement dict = this.CastDictonairy;

            // CastDictonairy is null when the base dictionary is not a DictionaryElement; then
            // nothing is changed and no property change is raised.
            if (dict != null)
            {
                if (dict.License != null)
                {
                    // A license that is valid but not active is treated as expired; a null Valid
                    // or Active value does not match either test.
                    if (dict.License.Valid == true && dict.License.Active == false)
                    {
                        Trace.Instance.Verbose("InitRssFeed (LICENSES_EXPIRED_ON) -> Valid:{0} - Active:{1}", dict.License.Valid, dict.License.Active);
                        // The expired warning is added only once, even though this method runs
                        // again on every license change and notification.
                        if (RssFeedManager.Result.Find(c => c.Id == "LICENSES_EXPIRED_ON") == null)
                        {
                            Trace.Instance.Verbose("InitRssFeed (ErrorDescription) -> error:{0}", dict.License.ErrorDescription);
                            // The filter text equals the title of the item built below, for
                            // example dictionary "Abc" version 2 gives "Labc 2".
                            RssFeedManager.Filters.Add("L" + dict.DictionaryName.ToLower() + " " + dict.Version); // Filter use lowercase
                            Uri u = null;
                            if (dict.License.IsMirage)
                                u = new Uri("http://mir/" + dict.DictionaryName);
                            else
                                u = new Uri("http://LicManStart");

                            SyndicationItem i = new SyndicationItem("L" + dict.DictionaryName.ToLower() + " " + dict.Version, "", u, "LICENSES_EXPIRED_ON", DateTimeOffset.Now);
                            // The item summary is the localized resource text picked by
                            // CreateMultiLanguageError, not the raw code.
                            i.Summary = new TextSyndicationContent(CreateMultiLanguageError("LICENSES_EXPIRED_ON"));
                            RssFeedManager.Result.Add(i);
                            Trace.Instance.Verbose("InitRssFeed Add SyndicationItem");

                            // leave the dictionary there, but lockdown query
                            dict.Locked = true;
                        }
                        RssfeedChanged();
                        return;
                    }
                    else if (dict.License.ErrorDescription != null)
                    {
                        Trace.Instance.Verbose("InitRssFeed (ErrorDescription) -> error:{0}", dict.License.ErrorDescription);
                        Uri u = null;
                        if (dict.License.IsMirage)
                            u = new Uri("http://mir/" + dict.DictionaryName);
                        else
                            u = new Uri("http://LicManStart");

                        // This title has no version, so it differs from the expired item's title
                        // for the same dictionary.
                        RssFeedManager.Filters.Add("L" + dict.DictionaryName.ToLower()); // Filter use lowercase
                        // The error description itself becomes the item id, and it is also split
                        // by CreateMultiLanguageError for the summary text.
                        SyndicationItem i = new SyndicationItem("L" + dict.DictionaryName.ToLower(), "", u, dict.License.ErrorDescription, DateTimeOffset.Now);
                        i.Summary = new TextSyndicationContent(CreateMultiLanguageError(dict.License.ErrorDescription));
                        RssFeedManager.Result.Add(i);
                        Trace.Instance.Verbose("InitRssFeed Add SyndicationItem");

                        // leave the dictionary there, but lockdown query
                        dict.Locked = true;

                        RssfeedChanged();

                        return;
                    }
                }
                else
                {
                    Trace.Instance.Verbose("DictionaryViewModel - InitRssFeed no license.");
                }

                // Reached with no license or a license without errors, so a dictionary locked by
                // an earlier call is unlocked again here.
                dict.Locked = false;

                RssFeedManager.Filters.Add("DUMMYFILTER"); // First visit popup, or new version popup
                // if the feed option Rss is switch to show only updates then remove less important feeds
                if (UserSettings.Default.RssShowUpdates && RenneNex.MELLETRA.UI.Win.Properties.Settings.Default.EnableRssShowUpdates)
                {
                    RssFeedManager.Filters.Add("algemeen-nieuws"); // not important
                    RssFeedManager.Filters.Add(string.Concat("MELLETRA ", Assembly.GetExecutingAssembly().GetName().Version));
                    RssFeedManager.Filters.Add(dict.DictionaryName.ToLower() + " " + dict.Version); // Filter use lowercase
                }

                RssfeedChanged();

            }
        }

        /// <summary>
        /// Takes the text before the first ';' as an error code. A known code returns its resource
        /// text. Any other input returns the NO_ERROR_DISCRIPTION text, with the part after the
        /// first ';' appended when one exists. For example, "X;disk full" gives that text followed
        /// by "disk full".
        /// </summary>
        private string CreateMultiLanguageError(string error)
        {
            string[] strings = error.Split(';');
            switch (strings[0])
            {
                case "LICENSE_NOT_FOUND":
                case "INPUT_FILE_ERROR":
                case "LICENSES_EXPIRED_ON":
                case "NO_AVAILABLE_LICENSE":
                    return  Application.Current.FindResource(strings[0]).ToString();
            }
            if (strings.Count() >= 2)
            {
                return Application.Current.FindResource("NO_ERROR_DISCRIPTION").ToString() + strings[1];
            }
            return Application.Current.FindResource("NO_ERROR_DISCRIPTION").ToString();
        }

        public bool HasValidLicense  
        {
            // No license counts as valid; otherwise only License.Active decides, so a valid but
            // inactive license gives false.
            get { return CastDictonairy.License != null ? CastDictonairy.License.Active : true; }
        }

        private void RssfeedChanged()
        {
            RaisePropertyChanged("FeedData");
            RaisePropertyChanged("HasFeedData");
        }

        #region NotificationMessage handlers

        /// <summary>
        /// Both notifications turn the feed back on, even after CloseFeedCommand hid it, and then
        /// re-check the license.
        /// </summary>
        private void NotificationEventHandler(NotificationMessage mess)
        {
            switch (mess.Notification)
            {
                case "ResetFeedRequest":
                case "DataSetsInitialized":

      
                    Properties.UserSettings.Default.ShowRssFeed = true;

                    InitRssFeed();

                    // Raised again here because InitRssFeed raises nothing when the dictionary
                    // cast gives null.
                    RaisePropertyChanged("FeedData");
                    RaisePropertyChanged("HasFeedData");
                    break;
            }
        }

        #endregion

        public void InitFeeds()
        {
            // The feed address comes from the application settings. A later call replaces the
            // manager and its Filters and Result.
            _rssFeedManager = new RssFeedManager(Properties.Settings.Default.ApplicationFeedUri);
            _rssFeedManager.FeedDataChanged += new EventHandler(RssFeedManager_FeedDataChanged);
        }

        private void RssFeedManager_FeedDataChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("FeedData");
            RaisePropertyChanged("HasFeedData");
        }      

        public RssFeedManager RssFeedManager
        {
            get { return _rssFeedManager; }
        }

        public bool HasFeedData
        {
            get
            {
                if (_rssFeedManager == null || _rssFeedManager.Result == null)
                {
                    return false;
                }
                else
                {
                    // Rows must remain after filtering, and the user must not have closed the
                    // feed.
                    return _rssFeedManager.FilteredResult.Count() > 0 && Properties.UserSettings.Default.ShowRssFeed;
                }
            }
        }

        public List<SyndicationItem> FeedData
        {
            // Returns the manager's filtered list itself; FeedItemCommand indexes into it with
            // SelectedFeedIndex.
            get { return _rssFeedManager.FilteredResult; }
        }

        internal DictionaryElement CastDictonairy
        {
            // An as-cast, so this is null rather than an exception when the base dictionary has
            // another type.
            get { return BaseDictionary as DictionaryElement; }
        }

        public override string Resource
        {
            get { return CastDictonairy.Icon.Resource; }
        }

        public string Branded
        {
            get { return CastDictonairy.Branded; }
        }

        public string Series
        {
            get { return CastDictonairy.Icon.Series; }
        }

        public string Language
        {
            get { return CastDictonairy.Icon.Language; }
        }

        public ArticleCollection Article
        {
            get { return CastDictonairy.Article; }
        }

        public string FullName
        {
            get { return CastDictonairy.Text; }
        }

        public bool Visible
        {
            get { return CastDictonairy.Visible; }
            // Stored on the dictionary element; the view model keeps no copy of its own.
            set { CastDictonairy.Visible = value; }
        }

        public override int Order
        {
            get { return CastDictonairy.Order; }
            set { CastDictonairy.Order = value; }
        }

        public override DictionarySettingsViewModel Settings
        {
            // The handler is detached before it is attached again on each read of Settings, so
            // one change is forwarded once.
            get
            {
                // Created on the first read and reused afterwards, so every binding shares one
                // settings view model.
                if (_settings == null)
                    _settings = new DictionarySettingsViewModel(CastDictonairy);

                _settings.PropertyChanged -= new PropertyChangedEventHandler(_settings_PropertyChanged);
                _settings.PropertyChanged += new PropertyChangedEventHandler(_settings_PropertyChanged);
                RaisePropertyChanged("IsFiltered"); // IsFiltered is a vsummary property from Fields in dictionary selection form.
                return _settings;
            }
        }

        void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every settings change except Filters is re-raised under the same name, so bindings
            // on this view model see it too.
            if (e.PropertyName != "Filters")
                RaisePropertyChanged(e.PropertyName);
        }

        [Obsolete("Filterlabel is placed inside the language resource")]
        public string FilterLabel
        {
            get
            {
                return Properties.ResLabels.DictionarySettings_FilterLabel;
            }
        }

        /// <summary>
        /// selected rss feed index - used as command parameter
        /// </summary>
        public int SelectedFeedIndex
        {
            get { return _selectedFeedIndex; }
            set 
            { 
                _selectedFeedIndex = value;
                RaisePropertyChanged("SelectedFeedIndex");
            }
        }

        /// <summary>
        /// RelayCommand FeedItemCommand
        /// called when double clicking on a feed in the rss list
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> FeedItemCommand
        {
            get
            {
                if (_feedItemCommand == null)
                    _feedItemCommand = new RelayCommand<MouseButtonEventArgs>(p =>
                    {
                        if (SelectedFeedIndex >= 0)
                        {
                            // SelectedFeedIndex is the row index in the filtered list, so the item
                            // is looked up in FeedData rather than in the full result.
                            List<SyndicationItem> feedList = FeedData.ToList<SyndicationItem>();
                            var feedItem = feedList[SelectedFeedIndex];
                            var link = feedItem.Links;
                            // Only the first link of the item is examined; an item without links
                            // does nothing.
                            if (link.Count > 0)
                            {
                                if (link[0].Uri.OriginalString.StartsWith("http://mir/"))
                                {
                                    // Uses this view model's dictionary name, not the name carried
                                    // in the link.
                                    var file = LicenseFileContainer.GetLicenseFileForActivation(this.CastDictonairy.DictionaryName);
                                    file.Activate();
                                }
                                else
                                    if (link[0].Uri.OriginalString == "http://LicManStart")
                                    {
                                        // launch protect manage 
                                        LicenseChecker.OpenProtectionManager(this.CastDictonairy.DictionaryName);
                                    }
                                    else if (IsWebLink(link[0].Uri))
                                        Process.Start(link[0].Uri.OriginalString);
                            }
                        }
                    });
                return _feedItemCommand;
            }
            // Assignments are ignored; the command is always built lazily by the getter.
            private set { }
        }

        public ICommand CloseFeedCommand
        {
            get
            {
                if (_closeFeedCommand == null)
                    _closeFeedCommand = new RelayCommand(() =>
                    {
                        CloseFeedCommandExecute();
                    },
                    () => this.HasValidLicense == true);
                return _closeFeedCommand;
            }
        }

        private static bool IsWebLink(Uri uri)
        {
            // Relative URIs and schemes other than http or https are rejected, so such links are
            // never passed to Process.Start.
            return uri != null && uri.IsAbsoluteUri &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void CloseFeedCommandExecute()
        {
            Trace.Instance.Verbose("BaseArticleViewModel: CloseFeed");
            // This only hides the feed; the items and filters stay, and ResetFeedRequest or
            // DataSetsInitialized shows the feed again.
            UserSettings.Default.ShowRssFeed = false;
            RaisePropertyChanged("HasFeedData");
        }



    }
}

/*
 * Wraps a dictionary element as a selectable, bindable item whose SearcherViewModel children are
 * built lazily from the element and rebuilt after a "DataSetsInitialized" broadcast. The element's
 * IsSearchingChanged and ResultFoundChanged events are mirrored into IsSearching and ResultFound.
 * When a search ends while the item is selected, or the item becomes selected while no search
 * runs, SetIndexArticle waits on searchers backed by a SearcherElement. It then lets the first
 * searcher that accepts the flow-order index show its article and sets the rest to their private
 * index. Focus and filter requests leave through the FocusSearcher and ToggleFilter events, while
 * up/down navigation and article clearing are broadcast through the MVVM Light messenger.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.Library.Collections;
using RenneNex.MELLETRA.Model;
using RenneNex.MELLETRA.UI.Win.Properties;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public abstract class BaseDictionaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised by FocusSearcherCommand and null-checked there, so no subscriber is required.
        /// </summary>
        public event EventHandler<EventArgs> FocusSearcher;
        /// <summary>
        /// Raised by ShowFilterCommand when HasSettings allows it.
        /// </summary>
        public event EventHandler<EventArgs> ToggleFilter;
        public abstract string Resource { get; }
        public abstract int Order { get; set; }
        public bool IsFirstChild { get; set; }
        public bool IsLastChild { get; set; }

        BaseDictionaryElement _dictionary;

        /// <summary>
        /// Chains to the parameterless constructor first, so the commands and the messenger
        /// registration exist before the element's events are wired; the element must not be null
        /// because its events are subscribed at once.
        /// </summary>
        public BaseDictionaryViewModel(BaseDictionaryElement dictionary) : this()
        {
            _dictionary = dictionary;
            this._dictionary.ResultFoundChanged += new EventHandler<EventArgs>(_dictionary_ResultFoundChanged);
            this._dictionary.IsSearchingChanged += new EventHandler<EventArgs>(_dictionary_IsSearchingChanged);
        }

        /// <summary>
        /// Starts true and is cleared by the IsSearching setter the first time false is assigned,
        /// so it marks the span before the first search finishes.
        /// </summary>
        bool _isInitializing = true;

        public BaseDictionaryViewModel()
        {
            Trace.Instance.Verbose("BaseDictionaryViewModel: construct.");
            // Up and Down move nothing themselves; they broadcast a NotificationMessage with this
            // view model as sender for a list view to act on.
            UpCommand = new RelayCommand<RoutedEventArgs>((e) =>
            {
                // send message to listview to set focus on the lastChild.
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(this, "UpMessage"));
            });
            DownCommand = new RelayCommand<RoutedEventArgs>((e) =>
            {
                // send message to listview to set focus on the firstChild.
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(this, "DownMessage"));
            });

            Messenger.Default.Register<NotificationMessage>(this, true, (m) => NotificationEventHandler(m));            
        }

        /// <summary>
        /// Receives every NotificationMessage broadcast for this recipient; only
        /// "DataSetsInitialized" is acted on.
        /// </summary>
        void NotificationEventHandler(NotificationMessage mess)
        {            
            switch (mess.Notification)
            {
                case "DataSetsInitialized" :
                    // Dropping the cached collection makes the next Searchers read rebuild it from
                    // the element; raising "Searchers" prompts bindings to do that read.
                    this.BaseSearchers = null;
                    RaisePropertyChanged("Searchers");
                    break;

            }
        }


        /// <summary>
        /// Gets the BaseDictionary.
        /// </summary>
        public BaseDictionaryElement BaseDictionary
        {
            get
            {
                return _dictionary;
            }
        }

        /// <summary>
        /// Backing cache for Searchers; null means not built yet.
        /// </summary>
        public SortableObservableCollection<SearcherViewModel> BaseSearchers
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the UpCommand.
        /// </summary>
        public RelayCommand<RoutedEventArgs> UpCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the DownCommand.
        /// </summary>
        public RelayCommand<RoutedEventArgs> DownCommand
        {
            get;
            private set;
        }
        RelayCommand _focusSearcherCommand;

        /// <summary>
        /// Gets the FocusSearcherCommand.
        /// </summary>
        public RelayCommand FocusSearcherCommand
        {
            get
            {
                // Created on first read and reused afterwards; the setter discards any value.
                return _focusSearcherCommand ?? (_focusSearcherCommand = new RelayCommand(() => FocusSearcherCommandExecute()));
            }
            private set
            {
            }

        }

        void FocusSearcherCommandExecute()
        {
            if (FocusSearcher != null)
            {
                this.FocusSearcher(this, new EventArgs());
            }
        }

        bool _isResultFound;
        /// <summary>
        /// Mirrors the element's ResultFound and is handed to SetFlowOrderIndex in SetIndexArticle.
        /// </summary>
        public bool ResultFound
        {
            get
            {
                return _isResultFound;
            }
            set
            {
                if (_isResultFound != value)
                {
                    _isResultFound = value;
                    RaisePropertyChanged("ResultFound");
                }
            }
        }

        bool _isSelected;
        /// <summary>
        /// Gets/Sets IsSelected.
        /// </summary>
        public virtual bool IsSelected
        {

            get
            {
                return _isSelected;
            }
            // There is no equality check, so every assignment of true repeats the article update
            // and the title message, even when already selected.
            set
            {
                _isSelected = value;
                if (_isSelected)
                {
                    DoArticleUpdate();
                    // Delivered only to TitleViewModel recipients; the cast throws if the element
                    // does not implement IVDEWDictionary.
                    Messenger.Default.Send<string, TitleViewModel>(((IVDEWDictionary)_dictionary).Text);
                }
                RaisePropertyChanged("IsSelected");
                // The first selection switches InitializeChildren on, which expands searchers that
                // have items; deselecting never switches it back.
                if (!this.InitializeChildren && _isSelected)
                {
                    this.InitializeChildren = true;
                }
            }
        }

        bool _initializeChildren;
        /// <summary>
        /// Gets/Sets InitializeChildren.
        /// </summary>
        public virtual bool InitializeChildren
        {
            get
            {
                return _initializeChildren;
            }
            set
            {
                // The expansion runs on any change, including a change to false, and reading
                // Searchers here may build the collection.
                if (_initializeChildren != value)
                {
                    // no reason to expaned because it has no data.
                    foreach (var entry in this.Searchers)
                    {
                        if (entry.ItemCount > 0 && !entry.IsExpanded)
                            entry.IsExpanded = true;
                    }
                    _initializeChildren = value;
                    RaisePropertyChanged("InitializeChildren");
                }
            }
        }


        public SortableObservableCollection<SearcherViewModel> Searchers
        {
            get
            {
                // Built once and cached in BaseSearchers: a private dictionary yields one
                // searcher, a DictionaryElement one per flow-order slot, and any other element an
                // empty collection.
                if (this.BaseSearchers == null)
                {
                    BaseSearchers = new SortableObservableCollection<SearcherViewModel>();

                    if (this.BaseDictionary is PrivateDictionaryElement)
                    {
                        var priv = this.BaseDictionary as PrivateDictionaryElement;
                        SearcherViewModel svm = new SearcherViewModel(priv.Searcher, priv);
                        BaseSearchers.Add(svm);
                    }
                    else if (this.BaseDictionary is Model.MELLETRAUserSetting.DictionaryElement)
                    {
                        Model.MELLETRAUserSetting.DictionaryElement dict = this.BaseDictionary as Model.MELLETRAUserSetting.DictionaryElement;

                         

                        // With no searcher list the empty collection is returned and stays cached
                        // until a "DataSetsInitialized" reset.
                        if (dict.Searchers == null)
                        {
                            return BaseSearchers;
                        }

                        // Slots 0 to Count-1 are read in flow order, so the collection follows the
                        // flow order; empty slots are skipped, e.g. a null at slot 1 of 3 leaves
                        // two entries.
                        for (int i = 0; i < dict.Searchers.Count; i++)
                        {
                            if (dict.SearcherByFlowOrder(i) != null)
                            {
                                SearcherViewModel svm = new SearcherViewModel(dict.SearcherByFlowOrder(i), dict);
                                // Only DictionaryElement searchers are subscribed to
                                // ArticleSelected, so article-focus exclusivity covers just them.
                                svm.ArticleSelected += new EventHandler<EventArgs>(svm_ArticleSelected);
                                BaseSearchers.Add(svm);
                            }
                        }
                    }
                }
                return BaseSearchers;
            }

        }

        /// <summary>
        /// Leaves exactly one searcher, the sender, with HasArticleFocus set; if the sender is not
        /// in BaseSearchers, every flag is cleared.
        /// </summary>
        void svm_ArticleSelected(object sender, EventArgs e)
        {
            var selected = sender as SearcherViewModel;
            foreach (var svm in BaseSearchers)
            {
                svm.HasArticleFocus = svm == selected;

            }
        }

        bool _isSearching;
        public virtual bool IsSearching
        {
            get
            {
                return _isSearching;
            }
            set
            {
                // Only a real change raises the notification and runs the article update; the
                // IsInitializing check below runs on every assignment.
                if (_isSearching != value)
                {
                    _isSearching = value;
                    RaisePropertyChanged("IsSearching");
                    DoArticleUpdate();
                }
                if (IsInitializing && !value)
                {
                    IsInitializing = false;
                }
            }
        }

        public bool IsInitializing
        {
            get { return _isInitializing; }
            set
            {
                if (_isInitializing != value)
                {
                    _isInitializing = value;
                    RaisePropertyChanged("IsInitializing");
                }
            }
        }

        public bool IsFiltered
        {
            // Reads the field directly, so an override of Settings does not affect it; the setter
            // discards the value.
            get
            {
                if (_settings == null)
                {
                    return false;
                }
                return _settings.IsFiltered;
            }
            set
            {
            }
        }

        internal DictionarySettingsViewModel _settings;
        RelayCommand _showFilterCommand;
        bool _showFilter;
        public bool ShowFilter
        {
            get
            {
                return _showFilter;
            }
            set
            {
                if (value != _showFilter)
                {
                    _showFilter = value;
                    RaisePropertyChanged("ShowFilter");
                }
            }
        }

        public bool HasSettings
        {
            // True only when Settings and its Filters exist and hold at least one filter; this
            // also serves as the CanExecute of ShowFilterCommand.
            get
            {
                if (Settings == null || Settings.Filters == null)
                {
                    return false;
                }
                return Settings.Filters.Count > 0;
            }
        }

        public bool Closable
        {
            get;
            set;
        }

        public RelayCommand ShowFilterCommand
        {
            get
            {
                // ShowFilter is not changed by this command; it only raises ToggleFilter.
                return _showFilterCommand ?? (_showFilterCommand = new RelayCommand(() => ShowFilterExecute(), () => HasSettings));
            }
            private set { }
        }

        void ShowFilterExecute()
        {
            if (ToggleFilter != null)
            {
                this.ToggleFilter(this, new EventArgs());
            }
        }

        public virtual DictionarySettingsViewModel Settings
        {
            get
            {
                return _settings;
            }
        }
        
        /// <summary>
        /// Resets the Done-Flags and may trigger a new seach on the searchers that need it.
        /// </summary>
        void DoArticleUpdate()
        {
            // Does work only when no search is active and this item is selected, so it is reached
            // from IsSelected after a selection and from IsSearching when a search ends.
            if (IsSearching == false && this.IsSelected == true)
            {
                SetIndexArticle();
            }
        }

        void SetIndexArticle()
        {
            if (this.Searchers == null)
            {
                return;
            }
            bool found = false;
            // Runs synchronously on the thread that assigned IsSelected or IsSearching: a 25 ms
            // pause, then for each SearcherElement-backed searcher a poll of Buzzy every 25 ms
            // that moves on only once it reads true.
            Thread.Sleep(25);
            foreach (SearcherViewModel svm in this.Searchers)
            {
                bool ready = false;
                if (svm.Searcher is SearcherElement)
                    while (ready == false)
                    {
                        ready = ((SearcherElement)svm.Searcher).Buzzy;
                        Thread.Sleep(25);
                    }
            
               // The first searcher whose SetFlowOrderIndex returns true claims the result; each
               // later one gets SetPrivateIndex, and earlier ones that returned false get nothing
               // more. With three searchers where the second returns true: the first returns
               // false, the second claims, the third gets SetPrivateIndex.
               if (found == false)
                {
                    if (svm.SetFlowOrderIndex(this.ResultFound))
                        found = true;
                }
                else
                {
                    svm.SetPrivateIndex();                   
                }
            }

            // If no searcher claimed the result, "ArticleClear" is broadcast without a sender.
            if (found == false)
            {
                var mess = new NotificationMessage("ArticleClear");
                Messenger.Default.Send<NotificationMessage>(mess);
            }
        }

        void _dictionary_IsSearchingChanged(object sender, EventArgs e)
        {
            // Copies the element's state; the IsSearching setter then triggers the article update
            // and the IsInitializing clear.
            this.IsSearching = _dictionary.IsSearching;
        }

        void _dictionary_ResultFoundChanged(object sender, EventArgs e)
        {
            this.ResultFound = _dictionary.ResultFound;
        }
    }
}

/*
 * Runs the main window: the dictionary tabs, a lightbox overlay that hides the article while it is
 * shown, a loading mask, and the commands the view binds to. After construction, Init must be
 * called: it attaches handlers to MELLETRAMain, initializes it, builds the tabs through the lazy
 * Dictionaries getter, broadcasts "DataSetsInitialized" and selects tab 0. Other view models reach
 * this one through the MVVM Light Messenger, and several message handlers show a new view model in
 * the lightbox by setting LightBoxViewModel and then LightBoxVisible. _selectedTab is the shared
 * index that HasJavaToWord, HasExtraData, ShowExtraWindow and "ArticleConfig_Load" use to find the
 * current tab's first article.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.Library.Collections;
using RenneNex.MELLETRA.Model;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;
using RenneNex.WPF.Controls;
using Application = System.Windows.Application;
using Trace = RenneNex.MELLETRA.Repository.Trace;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    /// <summary>
    /// Owns the tab collection and the lightbox state. Its commands and message handlers either
    /// change that state or pass work on through the Messenger.
    /// </summary>
    public class MainWindowViewModel : BaseViewModel
    {
        private string _searchCriteria = string.Empty;
        /// <summary>
        /// -1 means no tab is selected yet. The article checks further down test for exactly this
        /// value before they index TabItems.
        /// </summary>
        private int _selectedTab = -1;        
        private bool _articleVisible = true;        
        /// <summary>
        /// Built on first read of Dictionaries. Once built, its last entry is always the settings
        /// tab, and SettingsLoaded inserts new tabs in front of it.
        /// </summary>
        private SortableObservableCollection<IDictionaryViewModel> _activeDictionaries;
        /// <summary>
        /// Holds dictionaries that are not visible. These are handed to the settings tab and are
        /// not shown as tabs.
        /// </summary>
        private SortableObservableCollection<IDictionaryViewModel> _inActiveDictionaries;
        /// <summary>
        /// Stays null until Init runs, so SearchCriteria and the "Research" message do nothing
        /// before then.
        /// </summary>
        private MELLETRAMain melletra;
        private bool _tabIsDragSource = true;
        private bool _lightBoxVisible;
        /// <summary>
        /// The view model shown inside the lightbox overlay. LightBoxVisible controls whether that
        /// overlay is shown.
        /// </summary>
        private BaseViewModel _lightBoxViewModel;
        private bool _showMask = true;
        private RelayCommand _copyWordToWordCommand;
        private RelayCommand _showApplicationSettingsCommand;
        private RelayCommand _closeRequestCommand;
        private RelayCommand _showExtraWindowCommand;
        private RelayCommand _showUpSellCommand;        
        private RelayCommand _showOnlineShopCommand;
        private RelayCommand _dropletCommand;
        private RelayCommand _showHelpCommand;
        private RelayCommand<TabItemCancelEventArgs> _tabClosingCommand;
        private bool _dropletVisible;
        /// <summary>
        /// Raised by FocusTabItemCommand so the view can move keyboard focus. This class does
        /// nothing else in response.
        /// </summary>
        public event EventHandler<EventArgs> FocusTabItem;
        public event EventHandler<EventArgs> FocusTabSettings;
        /// <summary>
        /// Can be raised several times during loading, from melletra_DataSetLoaded and from
        /// melletra_Initialized.
        /// </summary>
        public event EventHandler<EventArgs> MELLETRAInitialized;
        /// <summary>
        /// Stays in effect only until the first tab is selected, because SelectedTab then calls
        /// SetWindowTitle.
        /// </summary>
        private string _windowTitle = Properties.Settings.Default.WindowTitle;
        
        /// <summary>
        /// Only registers message handlers. Dataset loading starts in Init.
        /// </summary>
        public MainWindowViewModel()
        {
            Trace.Instance.Verbose("LightBoxBaseViewModel: construct.");

            // Subscribe for messsages 
            if (!IsInDesignMode)
            {
                // Any plain string sent through the Messenger becomes the new search text and,
                // through the SearchCriteria setter, starts a search.
                Messenger.Default.Register<string>(this, true, m => SearchCriteria = m);
                // The true flag also delivers types derived from NotificationMessage, such as
                // NotificationMessageAction. The "ShowAboutBox" case relies on this when it casts
                // the message.
                Messenger.Default.Register<NotificationMessage>(this, true, m => NotificationEventHandler(m));
                Messenger.Default.Register<NotificationMessage<string>>(this, true, m => NotificationEventHandler(m));
                Messenger.Default.Register<NotificationMessage<int>>(this, true, m => NotificationEventHandler(m));
                Messenger.Default.Register<NotificationMessage<List<BitmapImage>>>(this, true, m => NotificationEventHandler(m));
                Messenger.Default.Register<NotificationMessage<ArticlePopupData>>(this, false, m => NotificationEventHandler(m));
                Messenger.Default.Register<NotificationMessage<ElementPopupData>>(this, false, m => NotificationEventHandler(m));
                // Every DialogMessage ends up in a MessageboxViewModel inside the lightbox.
                Messenger.Default.Register<DialogMessage>(this, false, m => NotificationEventHandler(m));
            }
        }

        /// <summary>
        /// Must run once, after construction, before the tabs or commands are used.
        /// </summary>
        public void Init()
        {
            if (IsInDesignMode)
            {
                // melletra is still null in design mode, so this assignment starts no search.
                this.SearchCriteria = null;

                return;
            }                        

            // The handlers are attached before melletra.Init so that events raised during Init
            // reach this view model.
            this.melletra = MELLETRAMain.Instance;
            this.melletra.DataSetLoaded += new MELLETRAMain.DataSetLoadedEventArgs(melletra_DataSetLoaded);
            this.melletra.Initialized += new EventHandler<EventArgs>(melletra_Initialized);
            this.melletra.LicenseChanged += new MELLETRAMain.LicenseChangedEventArg(melletra_LicenseChanged);
            this.melletra.OnSettingsLoaded += SettingsLoaded;

            Stopwatch sw = new Stopwatch();
            sw.Start();            
            // DataSetLoaded, Initialized and LicenseChanged can fire while this call runs, so the
            // loading mask may already be gone when it returns.
            this.melletra.Init();
            // Bindings on TabItems read Dictionaries again, which builds the tab collection from
            // the user settings if that has not happened yet.
            this.RaisePropertyChanged("TabItems");

            // Send message to dictionaies and searchers that Dataset is loaded
            NotificationMessage m = new NotificationMessage("DataSetsInitialized");
            // Sent only after melletra.Init has returned, so recipients can assume the datasets
            // are available.
            Messenger.Default.Send(m);

            // Changing from -1 to 0 marks tab 0 as selected and sets the window title and drag
            // state. Tab 0 always exists because the settings tab is always added. If no
            // dictionary is visible, tab 0 is the settings tab and TabIsDragSource becomes false.
            this.SelectedTab = 0;

            // Initial focus for the selected tab
            BaseDictionaryViewModel bd = this.TabItems[0] as BaseDictionaryViewModel;

            // Set focus in the searcher at last index (everything)
            if(bd != null && bd.Searchers.Count > 0)
            { 
                // Expands the last searcher of the first tab.
                bd.Searchers[bd.Searchers.Count -1].IsExpanded = true;
            }

            sw.Stop();
        }

        /// <summary>
        /// Called once for each dataset that finishes loading. index is zero-based and total is the
        /// number of datasets.
        /// </summary>
        private void melletra_DataSetLoaded(Repository.Ini.Dataset set, int index, int total, bool succes)
        {
            int datasetPercentageForHide = Properties.Settings.Default.PercentageDatasetLoadedForHidingSplash;
            // Percentage of datasets done so far. With total 4 and index 1, 100d / 4 * 2 = 50.
            double datasetPercentage = (100d / total * (index + 1));            

            Trace.Instance.Verbose("MainwindowViewModel Percentage DatasetLoaded {0} hide after {1}", datasetPercentage, datasetPercentageForHide);

            // This is checked for every dataset event, so MELLETRAInitialized is raised once per
            // dataset at or past the threshold. melletra_Initialized can raise it again, so
            // handlers must tolerate repeats.
            if (datasetPercentage >= datasetPercentageForHide)
            {
                // The mask hides as soon as one loaded dataset reaches the configured percentage,
                // so it can disappear before every dataset is in.
                this.ShowMask = false;

                if (MELLETRAInitialized != null)
                    MELLETRAInitialized(this, new EventArgs()); 
            }

            // Start initial search - only to update the autocomplete box in the search view
            if (datasetPercentage == 100)
            {
                // The empty search only fills the autocomplete list. It runs only when this
                // setting is on and melletra has already been assigned.
                if (Properties.Settings.Default.InitializeSearchAfterLoad)
                {
                    if (melletra != null)
                        melletra.Search("");
                }
            }
        }

        /// <summary>
        /// Hides the mask and raises MELLETRAInitialized, whatever percentage the dataset events
        /// reached.
        /// </summary>
        private void melletra_Initialized(object sender, EventArgs e)
        {
            ShowMask = false;
           
            if (MELLETRAInitialized != null)
                MELLETRAInitialized(this, new EventArgs()); 
        }

        /// <summary>
        /// Passes the license change on as a "LicenseHasChanged" notification, so other view models
        /// can refresh.
        /// </summary>
        private void melletra_LicenseChanged(object sender, EventArgs e)
        {
            NotificationMessage m = new NotificationMessage("LicenseHasChanged");
            Messenger.Default.Send(m);
        }

        /// <summary>
        /// Hooked to Application.Exit only by the "RestartApplication" message. Starts a new
        /// process from the application's assembly path while this one shuts down, then unhooks
        /// itself.
        /// </summary>
        private void Current_Exit(object sender, ExitEventArgs e)
        {
            Process.Start(Application.ResourceAssembly.Location);
            Application.Current.Exit -= new ExitEventHandler(Current_Exit);
        }
       
        /// <summary>
        /// Replaces _queryCollection with melletra's joined list on the current thread's
        /// dispatcher, then notifies the obsolete QueryCollection property.
        /// </summary>
        private void egx_LanguageResults(int sender)
        {
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Normal,
            new Action(
                delegate
                {
                    _queryCollection = melletra.GetJoinedList();                    
                    this.RaisePropertyChanged("QueryCollection");
                }
            ));
        }

        /// <summary>
        /// Setting a new value searches right away once melletra exists. Assigning the same value
        /// again does nothing, which is why "Research" calls Search directly.
        /// </summary>
        public string SearchCriteria
        {
            get
            {
                return _searchCriteria;
            }
            set
            {
                if (_searchCriteria != value)
                {
                    _searchCriteria = value;

                    if (this.melletra != null)
                        this.melletra.Search(_searchCriteria, false);
                }
            }
        }

        /// <summary>
        /// Public backing field of QueryCollection. egx_LanguageResults fills it.
        /// </summary>
        public ArrayList _queryCollection;

        [Obsolete("This property is Obsolete the SeachViewModel handles the Querycollection used as Autocomplete list")]
        public ArrayList QueryCollection
        {
            get { return _queryCollection; }
        }

        /// <summary>
        /// Lazily builds both tab lists on first read and returns the same collection after that.
        /// Visible dictionaries are sorted by Order and the settings tab is added last. For
        /// example, visible dictionaries with Order 2, 0 and 1 become tabs 0, 1 and 2, and settings
        /// becomes tab 3.
        /// </summary>
        public SortableObservableCollection<IDictionaryViewModel> Dictionaries
        {
            get
            {
                if (this._activeDictionaries == null)
                {
                    this._activeDictionaries = new SortableObservableCollection<IDictionaryViewModel>();
                    this._inActiveDictionaries = new SortableObservableCollection<IDictionaryViewModel>();

                    IDictionaryViewModel tvm = null;
                   
                    // Parse settings, create DictionaryViewModel, and add them to a tempory list
                    foreach (IVDEWDictionary dictionary in Model.MELLETRAUserSetting.UserSetting.Instance.Dictionaries)
                    {
                        // Each entry from the user settings is treated as a BaseDictionaryElement.
                        // Its concrete type picks the view model below.
                        var element = (BaseDictionaryElement)dictionary;

                        if (element is DictionaryElement)
                        {
                            tvm = new DictionaryViewModel(element as DictionaryElement) {Closable = true};
                        }

                        if (element is PrivateDictionaryElement)
                        {
                           tvm = new PrivateDictionaryViewModel(element as PrivateDictionaryElement){Closable = true};
                        }

                        // The view model's Visible flag decides whether the entry becomes a tab or
                        // only shows up in the settings tab's inactive list.
                        if (tvm.Visible)
                        {
                            this._activeDictionaries.Add(tvm);
                        }
                        else
                        {
                            this._inActiveDictionaries.Add(tvm);
                        }
                    }

                    // Adddictionaries to the tabpane
                    this._activeDictionaries.Sort(e => e.Order);                    
                    
                    // The settings for the dictionaries are alwais the last tab
                    var dsvm = new DictionariesSettingViewModel(this._activeDictionaries, this._inActiveDictionaries) {Closable = false};
                    this._activeDictionaries.Add(dsvm);                    
                }
                return _activeDictionaries;
            }
        }

        /// <summary>
        /// Adds view models for dictionaries delivered through MELLETRAMain.OnSettingsLoaded. Any
        /// element that is not a DictionaryElement is wrapped as a private dictionary. Here
        /// visibility comes from the element's Visible flag, not the view model's.
        /// </summary>
        private void SettingsLoaded(IVDEWDictionary[] dictionaries)
        {
            IDictionaryViewModel tvm = null;

            foreach (IVDEWDictionary dictionary in dictionaries)
            {
                tvm = null;

                if (dictionary is DictionaryElement)
                {
                    tvm = new DictionaryViewModel(dictionary as DictionaryElement) { Closable = true };
                }
                else
                {
                    // The as-cast passes null to the constructor when the element is not a
                    // PrivateDictionaryElement.
                    tvm = new PrivateDictionaryViewModel(dictionary as PrivateDictionaryElement) { Closable = true };
                }

                if (dictionary.Visible)
                {
                    // Inserting at Count - 1 keeps the settings tab last. _activeDictionaries must
                    // already have been built by the Dictionaries getter before this handler
                    // runs, or this line throws.
                    this._activeDictionaries.Insert(this._activeDictionaries.Count -1, tvm); 
                }
                else
                { 
                    this._inActiveDictionaries.Add(tvm);
                }
            }
        }

        /// <summary>
        /// The collection the tab control binds to. It is null in design mode, otherwise the same
        /// instance Dictionaries returns.
        /// </summary>
        public SortableObservableCollection<IDictionaryViewModel> TabItems
        {
            get
            {
                if (IsInDesignMode)
                {
                    return null;                    
                }

                return this.Dictionaries;
            }
        }
                
        /// <summary>
        /// Unselects the previous tab, then selects the new one, updates the window title and sets
        /// the drag state. A value past the end is clamped to the last index, and a negative value
        /// is stored with no tab selected. With 5 tabs, setting 9 stores 4, selects the settings
        /// tab and turns TabIsDragSource off.
        /// </summary>
        public int SelectedTab
        {
            get
            {
                return this._selectedTab;
            }
            set
            {
                if (_selectedTab != value)
                {                    
                    // First set current tabitem's IsSelected property to false
                    if (_selectedTab >= 0 && _selectedTab <= this.TabItems.Count - 1)
                    {
                        this.TabItems[_selectedTab].IsSelected = false;
                    }

                    _selectedTab = value;

                    // Second set selected tabitem's IsSelected property to true
                    if (_selectedTab >= 0)
                    {
                        if (_selectedTab > TabItems.Count - 1)
                            _selectedTab = TabItems.Count - 1;

                        // The as-cast gives null for private dictionaries and the settings tab,
                        // and SetWindowTitle then uses the plain title.
                        this.SetWindowTitle(this.TabItems[_selectedTab] as DictionaryViewModel);

                        this.TabItems[_selectedTab].IsSelected = true;

                        // Set isDragsource of tabs, the settings must be a drop destination
                        this.TabIsDragSource = !(this.TabItems[_selectedTab] is DictionariesSettingViewModel);
                    }

                    // Raised after any clamping, so the view reads the index that was actually
                    // stored.
                    this.RaisePropertyChanged("SelectedTab");
                }
            }
        }

        /// <summary>
        /// Appends the dictionary's Branded text, after two spaces, to the base title when it is
        /// not empty. Otherwise only the base title is used.
        /// </summary>
        private void SetWindowTitle(DictionaryViewModel dvm)
        {
            if (dvm != null && !string.IsNullOrEmpty(dvm.Branded))
            {
                this.WindowTitle = "Woordkist Elektronische woordenboeken  " + dvm.Branded;
            }
            else
            {
                this.WindowTitle = "Woordkist Elektronische woordenboeken";
            }
        }

        /// <summary>
        /// The article's visibility. LightBoxVisible sets it to the opposite value, so the article
        /// and the lightbox are not shown together.
        /// </summary>
        public bool ArticleVisible
        {
            get
            {
                return _articleVisible;
            }
            set
            { 
                if(_articleVisible != value)
                {
                    _articleVisible = value;
                    this.RaisePropertyChanged("ArticleVisible");
                }
            }
        }

        /// <summary>
        /// Notifies on every assignment, including when the same instance is assigned again.
        /// </summary>
        public BaseViewModel LightBoxViewModel
        {
            get
            {
                return _lightBoxViewModel;
            }
            set
            {
                this._lightBoxViewModel = value;
                this.RaisePropertyChanged("LightBoxViewModel");
            }
        }

        /// <summary>
        /// Hides the article when the lightbox opens and shows it again when the lightbox closes.
        /// Nothing changes when the value is the same as before.
        /// </summary>
        public bool LightBoxVisible
        {
            get
            {
                return _lightBoxVisible;
            }
            set
            {
                if (_lightBoxVisible != value)
                {
                    _lightBoxVisible = value;
                    this.ArticleVisible = !value;
                    this.RaisePropertyChanged("LightBoxVisible");
                }
            }
        }

        public ICommand ShowHelpCommand
        {
            get
            {
                if (this._showHelpCommand == null)
                {
                    this._showHelpCommand = new RelayCommand(() => ShowHelp());
                }
                return this._showHelpCommand;
            }
        }

        /// <summary>
        /// Bound to the tab control's closing event. It receives the TabItemCancelEventArgs of the
        /// tab being closed.
        /// </summary>
        public ICommand TabClosingCommand
        {
            get
            {
                if (this._tabClosingCommand == null)
                {
                    this._tabClosingCommand = new RelayCommand<TabItemCancelEventArgs>(a => TabClosing(a));
                }
                return this._tabClosingCommand;
            }
        }

        /// <summary>
        /// Always cancels the control's own close. It then sends the tab's view model in a
        /// NotificationMessage with no notification text, so the close is handled elsewhere by
        /// recipients of that message.
        /// </summary>
        private void TabClosing(TabItemCancelEventArgs args)
        {
            Trace.Instance.Verbose("MainWindowViewModel: TabClosing");
            
            args.Cancel = true;

            // Content becomes null when the tab's content is not an IDictionaryViewModel.
            var m = new NotificationMessage<IDictionaryViewModel>(args.TabItem.Content as IDictionaryViewModel, null);
            Messenger.Default.Send(m);
        }

        private void ShowHelp()
        {
            Trace.Instance.Verbose("MAinWindowViewModel: ShowHelp");
            this.OpenExternalLink(Properties.Settings.Default.MELLETRAHelpUri);            
        }

        private void ShowOnlineShop()
        {
            Trace.Instance.Verbose("MAinWindowViewModel: ShowOnlineShop");
            this.OpenExternalLink(Properties.Settings.Default.RenneNexOnlineStore);

        }

        public ICommand DropletCommand
        {
            get
            {
                if (this._dropletCommand == null)
                {
                    this._dropletCommand = new RelayCommand(() => ToggleDropletVisibility());
                }
                return this._dropletCommand;
            }
        }

        /// <summary>
        /// Flips the droplet panel. The "HideDroplet" message can also close it.
        /// </summary>
        private void ToggleDropletVisibility()
        {
            Trace.Instance.Verbose("MainWindowViewModel: ToggleDroplet Visibility");            
            this.IsDropletVisible = !this.IsDropletVisible;
        }
        /// <summary>
        /// Built on first read. The private setter ignores its value, so the view can only ever get
        /// this one instance.
        /// </summary>
        public RelayCommand FocusTabItemCommand
        {
            get
            {
                if (this._focusTabItemCommand == null)
                {
                    this._focusTabItemCommand =
                        new RelayCommand(() => FocusTabItemCommandExecute());
                }
                return this._focusTabItemCommand;
            }
            private set
            {
            }
        }

        private RelayCommand _focusTabItemCommand;
        private RelayCommand _focusTabSettingCommand;

        /// <summary>
        /// Raises FocusTabItem only when a handler is attached.
        /// </summary>
        private void FocusTabItemCommandExecute()
        {
            if (FocusTabItem != null)
                FocusTabItem(this, new EventArgs()); 
        }

        public RelayCommand FocusTabSettingCommand
        {
            get
            {
                if (this._focusTabSettingCommand == null)
                {
                    this._focusTabSettingCommand =
                        new RelayCommand(() => FocusTabSettingCommandExecute());
                }
                return this._focusTabSettingCommand;
            }
            private set
            {
            }
        }

        private void FocusTabSettingCommandExecute()
        {
            if (FocusTabSettings != null)
                FocusTabSettings(this, new EventArgs());
        }

        /// <summary>
        /// The view disables this command while HasJavaToWord is false.
        /// </summary>
        public ICommand CopyWordToWordCommand
        {
            get
            {
                if (this._copyWordToWordCommand == null)
                {
                    // The second lambda is the can-execute check, read again each time the command
                    // state is queried.
                    this._copyWordToWordCommand = new RelayCommand(() => CopyWordToWord(), () => HasJavaToWord);
                }
                return this._copyWordToWordCommand;
            }
        }

        public ICommand ShowUpsellCommand
        {
            get
            {
                if (this._showUpSellCommand == null)
                {
                    this._showUpSellCommand = new RelayCommand(() => ShowUpsellCommandExecute());
                }
                return this._showUpSellCommand;
            }
        }

        public ICommand ShowOnlineShopCommand
        {
            get
            {
                if (this._showOnlineShopCommand == null)
                {
                    this._showOnlineShopCommand = new RelayCommand(() => ShowOnlineShop());
                }
                return this._showOnlineShopCommand;
            }
        }

        /// <summary>
        /// Shows the upsell page in the lightbox, through this class's own "ShowHelpBox" handler,
        /// when UpsellInLightBox is set. Otherwise it opens the link in the shell.
        /// </summary>
        private void ShowUpsellCommandExecute()
        {
            Trace.Instance.Verbose("MainWindowViewModel: Show Corporate Info");

            if (Properties.Settings.Default.UpsellInLightBox)
            {
                var m = new NotificationMessage<string>(this, Properties.Settings.Default.UpsellExternalLink, "ShowHelpBox");
                Messenger.Default.Send(m);
            }
            else
            {
                this.OpenExternalLink(Properties.Settings.Default.UpsellExternalLink);
            }            
        }

        /// <summary>
        /// True only when a tab is selected, it has at least one article, and the first article's
        /// selected text element has non-empty Javascript.
        /// </summary>
        public bool HasJavaToWord
        {
            get
            {
                if (this._selectedTab != -1 && this.TabItems[this._selectedTab].Article != null && this.TabItems[this._selectedTab].Article.Count > 0)
                {  
                    var article = this.TabItems[this._selectedTab].Article[0];
                    if (article != null && !string.IsNullOrEmpty(article.GetSelectedTextElement.Javascript))
                    {
                        return true;
                    }
                }

                return false;                
            }
        }

        /// <summary>
        /// Notifies on every assignment. Both loading handlers set it to false, possibly more than
        /// once.
        /// </summary>
        public bool ShowMask
        {
            get { return _showMask; }
            set 
            { 
                this._showMask = value;
                this.RaisePropertyChanged("ShowMask");
            }
        }

        /// <summary>
        /// Only broadcasts "WordToMsWord_Copy". No handler in this class acts on that notification.
        /// </summary>
        private void CopyWordToWord()
        {
            Trace.Instance.Verbose("MainWindowViewModel: Copy Text To MS Word");
            var m = new NotificationMessage("WordToMsWord_Copy");
            Messenger.Default.Send(m);
        }

        public ICommand ShowExtraWindowCommand
        {
            get
            {
                if (this._showExtraWindowCommand == null)
                {
                    this._showExtraWindowCommand = new RelayCommand(() => ShowExtraWindow(), () => HasExtraData);
                }
                return this._showExtraWindowCommand;
            }
        }

        /// <summary>
        /// True when the selected tab's first article links to extra content, meaning both
        /// Link.Extra.Base and Link.Extra.Entry are set. It enables ShowExtraWindowCommand.
        /// </summary>
        private bool HasExtraData
        {
            get
            {
                if (this._selectedTab != -1)
                {
                    var articles = this.TabItems[this._selectedTab].Article;

                    if (articles != null && articles.Count > 0)
                    {                        
                        if (articles[0] != null && !string.IsNullOrEmpty(articles[0].Link.Extra.Base) && 
                                    !string.IsNullOrEmpty(articles[0].Link.Extra.Entry))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Finds the extra file and shows it either in the shell or in the lightbox. The checks
        /// here match HasExtraData, except that this method does not check that the article list is
        /// non-empty.
        /// </summary>
        private void ShowExtraWindow()
        {
            Trace.Instance.Verbose("MainWindowViewModel: Show Extra Info");

            if (this._selectedTab != -1)
            {
                var article = this.TabItems[this._selectedTab].Article[0];
                if (article != null && !string.IsNullOrEmpty(article.Link.Extra.Base) && !string.IsNullOrEmpty(article.Link.Extra.Entry))
                {
                    // Looks first under the process's current directory, as
                    // CurrentDirectory/Base/Entry.
                    var file = System.IO.Path.Combine(Environment.CurrentDirectory, article.Link.Extra.Base, article.Link.Extra.Entry);
                    // Falls back to the article's own base directory only when the first path does
                    // not exist and BaseDirectory is set.
                    if (!System.IO.File.Exists(file) && article.BaseDirectory != null)
                    {
                        file = System.IO.Path.Combine(article.BaseDirectory, article.Link.Extra.Base, article.Link.Extra.Entry);
                    }

                    if (!string.IsNullOrEmpty(file))
                    {
                        // Display the webpage externally for extension like *.htm*                        
                        if (Properties.Settings.Default.ExternalExtensions.IndexOf(Path.GetExtension(file).ToLower()) >= 0)
                        {
                            this.OpenExternalLink(file);    
                        }
                        else
                        {
                            var m = new NotificationMessage<string>(this, file, "ShowHelpBox");
                            Messenger.Default.Send(m);    
                        }
                    }
                }
            }
        }

        public ICommand ShowApplicationSettingsCommand
        {
            get
            {
                if (this._showApplicationSettingsCommand == null)
                {
                    this._showApplicationSettingsCommand = new RelayCommand(() => ShowApplicationSettings());
                }
                return this._showApplicationSettingsCommand;
            }
        }

        /// <summary>
        /// Hides the lightbox, which shows the article again through LightBoxVisible.
        /// </summary>
        public ICommand CloseRequestCommand
        {
            get
            {
                if (_closeRequestCommand == null)
                {
                    _closeRequestCommand = new RelayCommand(() => { this.LightBoxVisible = false; });
                }
                return _closeRequestCommand;
            }
        }

        /// <summary>
        /// The popup view models are shared instances, so each popup message overwrites the data
        /// shown by the one before.
        /// </summary>
        private void NotificationEventHandler(NotificationMessage<ArticlePopupData> mess)
        {
            switch (mess.Notification)
            {
                case "ShowArticlePopup":
                    // The popup keeps the configuration of the article whose link was clicked.
                    ArticlePopupViewModel.Instance.SetArticleData(mess.Content);
                    this.LightBoxViewModel = ArticlePopupViewModel.Instance;
                    LightBoxVisible = true;
                    break;
            }
        }

        private void NotificationEventHandler(NotificationMessage<ElementPopupData> mess)
        {
            switch (mess.Notification)
            {
                case "ShowElementPopup":
                    ElementPopupViewModel.Instance.SetArticleData(mess.Content);                    
                    this.LightBoxViewModel = ElementPopupViewModel.Instance;
                    LightBoxVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Lets other view models select a tab by index. Indexes out of range and the settings tab
        /// are ignored.
        /// </summary>
        private void NotificationEventHandler(NotificationMessage<int> mess)
        {
            switch (mess.Notification)
            {
                case "SelectedTabIndex":
                    // Prevent selection anf focus of the Dictionary settings
                    if(mess.Content >= 0 && mess.Content < TabItems.Count)
                    if (!(TabItems[mess.Content] is DictionariesSettingViewModel))
                    { 
                        // Make sure the event is send with the correct tabitem selected. 
                        Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Normal,
                        new Action(
                            delegate
                            {
                                // Runs through the dispatcher, so the IsSelected and title updates
                                // in the SelectedTab setter happen there.
                                SelectedTab = mess.Content;                                
                            }));
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Wraps any DialogMessage in a new MessageboxViewModel and opens the lightbox. No
        /// notification text is checked here.
        /// </summary>
        private void NotificationEventHandler(DialogMessage mess)
        {
            this.LightBoxViewModel = new MessageboxViewModel(mess);
            LightBoxVisible = true;            
        }

        private void NotificationEventHandler(NotificationMessage<List<BitmapImage>> mess)
        {
            switch (mess.Notification)
            {
                // Shows the sent bitmaps in a new ImageViewModel in the lightbox.
                case "ShowImages":
                    this.LightBoxViewModel = new ImageViewModel(mess.Content);
                    LightBoxVisible = true;
                    break;
            }
        }
        
        /// <summary>
        /// "ShowHelpBox" is also sent by this class itself, from ShowUpsellCommandExecute and
        /// ShowExtraWindow.
        /// </summary>
        private void NotificationEventHandler(NotificationMessage<string> mess)
        {
            switch (mess.Notification)
            {
                case "ShowHelpBox":
                    // Load up
                    this.LightBoxViewModel = new HelpViewModel(mess.Content);                    
                    LightBoxVisible = true;
                    break;
                case "ExcuteWordToMsWord_Copy":
                    // Launch Word > Search 
                    melletra.WriteToMsWordDocument(mess.Content);
                    break;
                case "OpenExternalLink":
                    // Show the external link
                    this.OpenExternalLink(mess.Content.ToString());
                    break;
            }
        }

        /// <summary>
        /// Hands the link to Process.Start, which opens URLs and files with their default handler.
        /// Failures are logged and not rethrown, so a bad link does not stop the caller.
        /// </summary>
        private void OpenExternalLink(string link)
        {
            var psi = new ProcessStartInfo();
            psi.FileName = link;
            psi.UseShellExecute = true;
            try
            {
                Process.Start(link);                
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }                                    
        }
        
        /// <summary>
        /// Handles plain notifications. Messages derived from NotificationMessage also arrive here
        /// because of the registration flag.
        /// </summary>
        private void NotificationEventHandler(NotificationMessage mess)
        {
            switch (mess.Notification)
            {
                // Runs the current criteria again, even though the SearchCriteria setter would
                // skip a search for an unchanged value.
                case "Research":
                    if (this.melletra != null)
                        this.melletra.Search(this._searchCriteria, false);
                    break;
                case "ShowAboutBox":
                    // The cast gives null when the message is a plain NotificationMessage and not
                    // a NotificationMessageAction.
                    this.LightBoxViewModel = new AboutViewModel(mess as NotificationMessageAction);
                    LightBoxVisible = true;
                    break;
                case "SearchPatternInfo":
                    this.LightBoxViewModel = new SearchPatternInformationViewModel();
                    this.LightBoxVisible = true;
                    break;
                case "HideLightBox":
                    this.LightBoxVisible = false;
                    break;
                case "HideDroplet":
                    this.IsDropletVisible = false;
                    break;
                case "ArticleConfig_Load":
                    // Get selected tab article config and send it to the WordconvertviewModel
                    // Make sure its a DictionaryViewModel
                    if (this._selectedTab != -1 && this.TabItems[this._selectedTab].Article != null && this.TabItems[this._selectedTab].Article.Count > 0)
                    {
                        // Sends the selected tab's first article only to recipients of type
                        // ArticleViewModel.
                        Messenger.Default.Send<ArticleElement, ArticleViewModel>(this.TabItems[this._selectedTab].Article[0]);
                    }
                    break;
                case "RestartApplication":
                    // The Exit handler must be attached before Shutdown, so Current_Exit starts
                    // the new instance while this one closes.
                    Application.Current.Exit += new ExitEventHandler(Current_Exit);
                    Application.Current.Shutdown();
                    break;
            }
        }
      
        /// <summary>
        /// Creates a new settings view model each time, so values not saved from an earlier opening
        /// are not kept.
        /// </summary>
        private void ShowApplicationSettings()
        {
            Trace.Instance.Verbose("MainWindowViewModel: Show Application Settings");
            this.LightBoxViewModel = new ApplicationSettingsViewModel();
            LightBoxVisible = true;
        }


        /// <summary>
        /// Raises the notification on every assignment, even when the value does not change.
        /// </summary>
        public bool IsDropletVisible
        {
            get
            {
                return _dropletVisible;
            }
            set
            {
                if(_dropletVisible != value)
                {
                    _dropletVisible = value;                    
                }
                RaisePropertyChanged("IsDropletVisible");
            }
        }

        /// <summary>
        /// Bound to the tab control's drag behavior. SelectedTab sets it whenever the selected tab
        /// changes.
        /// </summary>
        public bool TabIsDragSource
        {
            get
            {
                return _tabIsDragSource;
            }
            set
            {
                if (_tabIsDragSource != value)
                {
                    _tabIsDragSource = value;                    
                    RaisePropertyChanged("TabIsDragSource");
                }
            }
        }

        /// <summary>
        /// Compares through the getter and notifies only on a real change, so setting the same
        /// title again does not refresh the binding.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return _windowTitle;
            }
            set
            {
                if (WindowTitle != value)
                {
                    _windowTitle = value;
                    RaisePropertyChanged("WindowTitle");
                }
            }
        }

        /// <summary>
        /// Always returns -1, and the setter ignores what it is given.
        /// </summary>
        public double FontSize
        {
            get
            {
                return -1;                
            }
            set
            {
            }
        }

    }
}

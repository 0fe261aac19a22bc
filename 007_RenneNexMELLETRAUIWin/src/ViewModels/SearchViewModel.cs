/*
 * Drives the search box. Text typed into AutoSuggest is debounced by a one-shot timer, after which
 * a background thread asks the MELLETRAMain singleton for suggestions, and the LanguageResults
 * event brings the joined list back on the UI dispatcher into QueryCollection. A committed
 * SearchCriteria cancels any pending suggestion search, is sent to MainWindowViewModel, and is
 * recorded in a most-recent-last history that the next/previous commands walk with a 1-based
 * position. Other view models can set the text through messenger broadcasts, and about/help
 * requests leave as NotificationMessages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model;
using RenneNex.MELLETRA.Repository;
using System.Threading;
using System.Windows.Threading;
using RenneNex.MELLETRA.UI.Win.Properties;
using System.Windows.Controls;
using RenneNex.WPF.Controls;
using System.Timers;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public class SearchViewModel : BaseViewModel, INotifyPropertyChanged
    {

        #region Private fields

        /// <summary>
        /// Null in the designer, since it is only assigned outside design mode.
        /// </summary>
        MELLETRAMain melletra;
        public List<string> _complete;
        private System.Timers.Timer _keyboardDelayTimer;
        #endregion
        #region Private EventHandlers
        public event EventHandler<EventArgs> FocusSearchTextBox;
        #endregion

        #region Public Fields
        /// <summary>
        /// Last suggestion list from GetJoinedList; reset to null whenever AutoSuggest changes.
        /// </summary>
        public ArrayList _queryCollection;
        #endregion

        #region "Constructor"

        public SearchViewModel()
        {
            Trace.Instance.Verbose("SearchViewModel: construct.");
            // The interval comes from the KeyboardDelay setting in milliseconds; with AutoReset
            // false, each Start fires Elapsed at most once.
            _keyboardDelayTimer = new System.Timers.Timer(Settings.Default.KeyboardDelay);
            _keyboardDelayTimer.Elapsed += new ElapsedEventHandler(_keyboardDelayTimer_Elapsed);
            _keyboardDelayTimer.AutoReset = false;
            AboutCommand = new RelayCommand<RoutedEventArgs>((e) =>
            {
                var aboutMessage = new NotificationMessageAction(this, "ShowAboutBox", AboutBox_Callback);
                Messenger.Default.Send<NotificationMessageAction>(aboutMessage);
                // The routed event is marked handled after the request is sent; AboutBox_Callback
                // is the action the receiver can invoke to hide the light box.
                e.Handled = true;
            });
            NextHistoryCommand = new RelayCommand(() => NextHistoryItem(), () => HasNextHistory);
            HelpCommand = new RelayCommand<RoutedEventArgs>(e =>
            {
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(this, "SearchPatternInfo"));
            });
            Messenger.Default.Register<NotificationMessage<string>>(this, true, (m) => NotificationEventHandler(m));
            Messenger.Default.Register<NotificationMessage>(this, true, (m) => NotificationEventHandler(m));
            // A plain string sets SearchCriteria first and then AutoSuggest, so the timer stopped
            // by the first is restarted by the second when the text differs.
            Messenger.Default.Register<string>(this, true, (m) => AutoSuggest = SearchCriteria = m);
            if (!this.IsInDesignMode)
            {
                melletra = MELLETRAMain.Instance;
                // Skipped in the designer so the design surface never touches the MELLETRAMain
                // singleton.
                melletra.LanguageResults += new MELLETRAMain.LanguageResultEventArg(egx_LanguageResults);
            }
        }
        #endregion

        private void NotificationEventHandler(NotificationMessage mess)
        {
            switch (mess.Notification)
            {
                case "WipeHistory" :
                    SearchHistory.Clear();
                    // Position 0 makes HasPreviousHistory and HasNextHistory report nothing to
                    // navigate.
                    _historyPosition = 0;
                    break;
            }
        }

        private void NotificationEventHandler(NotificationMessage<string> mess)
        {
            switch (mess.Notification)
            {
                case "SetSearchCriteria":
                    var val = mess.Content.ToString();
                    // Same order as the plain string registration: commit first, then AutoSuggest
                    // restarts the suggestion timer.
                    SearchCriteria = val;
                    AutoSuggest = val;
                    break;
                    
            }
        }

        #region "Public Methods"
        public void AboutBox_Callback()
        {
            var mess = new NotificationMessage(this, "HideLightBox");
            Messenger.Default.Send<NotificationMessage>(mess);
        }

        public void Help_Callback(string val)
        {
            var mess = new NotificationMessage(this, "HideLightBox");
            Messenger.Default.Send<NotificationMessage>(mess);
        }
        #endregion

        void _keyboardDelayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // process..
            _keyboardDelayTimer.Stop();

            // Elapsed is raised on a thread-pool thread, not the UI thread; the search runs on a
            // new thread with the text read at this moment.
            ParameterizedThreadStart threadStart = new ParameterizedThreadStart(AutoSuggestSearch);
            Thread thread = new Thread(threadStart);
            thread.Start(AutoSuggest);
        }

        void AutoSuggestSearch(object data)
        {
            // Results come back through the LanguageResults event, not from this call.
            melletra.Search(data as string, true);
        }

        
        void egx_LanguageResults(int sender)
        {
            // Push request to the UI thread so it will fire UI Bound events.                        
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                _queryCollection = melletra.GetJoinedList();                
                RaisePropertyChanged("QueryCollection");
            }));
        }

        #region PrivateDictionary Searcher State Properties

        public ArrayList QueryCollection
        {
            get
            {
                return this._queryCollection;
            }
        }


        string _autoSuggest;
        /// <summary>
        /// Gets/Sets AutoSuggestcriteria.
        /// </summary>
        public string AutoSuggest
        {
            get
            {
                return _autoSuggest;
            }
            set
            {
                // Each change restarts the delay, so typing "a", "b", "c" within the delay yields
                // one search for "abc" after the last keystroke.
                if (_autoSuggest != value)
                {
                    _autoSuggest = value;
                    _queryCollection = null;
                    RaisePropertyChanged("QueryCollection");
                    _keyboardDelayTimer.Stop();
                    _keyboardDelayTimer.Start();
                    RaisePropertyChanged("AutoSuggest");
                }
            }
        }

        string _searchCriteria = string.Empty;
        /// <summary>
        /// Gets/Sets SearchCriteria.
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
                    // Stopping first keeps a pending suggestion search from firing for text that
                    // is being committed.
                    _keyboardDelayTimer.Stop();
                    _searchCriteria = value;
                    // Delivered only to MainWindowViewModel recipients.
                    Messenger.Default.Send<string, MainWindowViewModel>(_searchCriteria);
                    AddToHistory(_searchCriteria);
                    RaisePropertyChanged("SearchCriteria");
                }
            }
        }

        public string FocusedItem
        {
            get { return "txtSearch"; }
        }

        private IList<string> _searchHistory;
        public IList<string> SearchHistory
        {
            get
            {
                // Created on first read, so HasHistory never sees null.
                if (this._searchHistory == null)
                {
                    this._searchHistory = new List<string>();
                }
                return this._searchHistory;
            }
            set
            {
                this._searchHistory = value;
            }
        }

        private int _historyPosition;
        public int HistoryPosition
        {
            get
            {
                return _historyPosition;
            }
            set
            {
                _historyPosition = value;
            }
        }

        public bool HasHistory
        {
            get
            {
                return this.SearchHistory.Count > 0;
            }
        }

        public bool HasPreviousHistory
        {
            get
            {
                // The position is 1-based and index position-1 is shown, so stepping back needs a
                // position above 1.
                return HasHistory && _historyPosition > 1;
            }
        }

        public bool HasNextHistory
        {
            get
            {
                // Reads the field directly; HasHistory, evaluated first, has already created it
                // through SearchHistory.
                return HasHistory && _historyPosition < _searchHistory.Count;
            }
        }

        public void NextHistoryItem()
        {
            Trace.Instance.Verbose("PrivateDictionaryViewModel: Next History SearchItem");
            // At the end the position stays put and the last entry is re-applied. Setting
            // AutoSuggest starts the timer, and SearchCriteria then stops it when its value
            // changes. ChangeByHistory keeps AddToHistory from reordering the list.
            if (HasNextHistory) 
            {
                HistoryPosition += 1;
            }
            if (HasHistory)
            {
                ChangeByHistory = true;
                AutoSuggest = _searchHistory[_historyPosition - 1];
                SearchCriteria = this.AutoSuggest;
                ChangeByHistory = false;
            }
        }

        public void PreviousHistoryItem()
        {
            Trace.Instance.Verbose("PrivateDictionaryViewModel: Previous History SearchItem");
            // With history [a,b,c] at position 3, this moves to 2 and applies "b"; at position 1
            // it stays and re-applies "a".
            if (HasPreviousHistory) 
            {
                HistoryPosition -= 1;
            }
            if (HasHistory)
            {
                ChangeByHistory = true;
                AutoSuggest = _searchHistory[_historyPosition - 1];
                SearchCriteria = this.AutoSuggest;
                ChangeByHistory = false;
            }
        }

        /// <summary>
        /// True only while history navigation is assigning text.
        /// </summary>
        private bool ChangeByHistory;
        private void AddToHistory(string s)
        {
            if (ChangeByHistory)
            {
                return;
            }
            // A repeated term moves to the end, e.g. [a,b,c] plus "a" becomes [b,c,a]; the
            // position then points at the newest entry.
            if (this.SearchHistory.Contains(s))
            {
               
                this.SearchHistory.Remove(s);
            }
            this.SearchHistory.Add(s);
            _historyPosition = SearchHistory.Count;
        }

        RelayCommand _searchCommand;

        /// <summary>
        /// Gets the SearchCommand.
        /// </summary>
        public RelayCommand SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new RelayCommand(() => SearchCommandExecute()));
            }
            private set {                   
            }
        }

        private void SearchCommandExecute()
        {
            // Only raises FocusSearchTextBox; no search starts here.
            if (FocusSearchTextBox != null)
            {
                this.FocusSearchTextBox(this, new EventArgs());
            }
        }

        public RelayCommand<RoutedEventArgs> HelpCommand
        {
            get;
            private set;
        }

        public RelayCommand<RoutedEventArgs> AboutCommand
        {
            get;
            private set;
        }

        public ICommand NextHistoryCommand
        {
            get;
            private set;
        }

        private RelayCommand _previousHistoryCommand;

        public ICommand PreviousHistoryCommand
        {
            get
            {
                // Created on first read; CanExecute follows HasPreviousHistory.
                return _previousHistoryCommand ?? (_previousHistoryCommand = new RelayCommand(() => PreviousHistoryItem(), () => HasPreviousHistory));
            }
        }
        #endregion
    }
}

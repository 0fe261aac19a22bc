/*
 * Backs the application settings view. Theme and language lists and selections come from
 * ResourceUtil, while font size limits and the RSS update switch come from the application
 * settings. Each command lazily builds one RelayCommand on first access and reuses it. Closing,
 * clearing history, refreshing the feed and the private lexicon import and export are only
 * announced as NotificationMessages through the MVVM Light Messenger; whatever registered for
 * those strings does the work.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.ResourceBase;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public sealed class ApplicationSettingsViewModel : BaseViewModel
    {

        public ApplicationSettingsViewModel()
            : base()
        {
            Trace.Instance.Verbose("ApplicationSettingsViewModel: construct.");
        }

        /// <summary>
        /// Runs CloseWindow, which sends HideLightBox with this view model as sender rather than
        /// closing a window itself.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new RelayCommand(() => this.CloseWindow());
                return _closeCommand;
            }
        }

        private RelayCommand _closeCommand;

        #region Themes

        public List<IResourceAttribute> Themes
        {
            get
            {
                return ResourceUtil.Themes;
            }
            set
            {
            }
        }

        /// <summary>
        /// Reads and writes ResourceUtil.SelectedTheme directly and writes only when the new value
        /// is a different reference; no PropertyChanged is raised here.
        /// </summary>
        public IResourceAttribute SelectedSkin
        {
            get
            {
                System.Diagnostics.Debug.WriteLine("ApplicationSettingsViewModel: SelectedSkin GET :" + ResourceUtil.SelectedTheme.Name);
                return ResourceUtil.SelectedTheme;
            }
            set
            {
                System.Diagnostics.Debug.WriteLine("ApplicationSettingsViewModel: SelectedSkin SET :" + value.Name);
                if (value != ResourceUtil.SelectedTheme)
                {
                    ResourceUtil.SelectedTheme = value;
                }
            }
        }
        #endregion

        #region Languages

        public List<IResourceAttribute> Languages
        {
            get
            {
                return ResourceUtil.Languages;
            }
        }

        /// <summary>
        /// On a real change the language is stored first, then ClearFeedRequest, ResetFeedRequest
        /// and LanguageChanged are sent in that order. Assigning the current language again sends
        /// nothing.
        /// </summary>
        public IResourceAttribute SelectedLanguage
        {
            get
            {
                return ResourceUtil.SelectedLanguage;
            }
            set
            {
                if (value != ResourceUtil.SelectedLanguage)
                {
                    System.Diagnostics.Debug.WriteLine("ApplicationSettingsViewModel: SelectedLanguage :" + value.Description);
                    ResourceUtil.SelectedLanguage = value;

                    NotificationMessage messageCFR = new NotificationMessage("ClearFeedRequest");
                    Messenger.Default.Send<NotificationMessage>(messageCFR);

                    NotificationMessage msg = new NotificationMessage("ResetFeedRequest");
                    Messenger.Default.Send<NotificationMessage>(msg);

                    NotificationMessage messageLM = new NotificationMessage("LanguageChanged");
                    Messenger.Default.Send<NotificationMessage>(messageLM);
                }
            }
        }
        #endregion

        #region FontSize
        /// <summary>
        /// Font size bounds read from application settings; they cannot be changed here.
        /// </summary>
        public double MinFontSize
        {
            get
            {
                return Properties.Settings.Default.MinFontSize;
            }
        }

        public double MaxFontSize
        {
            get
            { 
                return Properties.Settings.Default.MaxFontSize;
            }
        }
        #endregion

        /// <summary>
        /// Hides the theme picker when there is nothing to choose: 0 or 1 themes give Collapsed,
        /// and 2 or more give Visible.
        /// </summary>
        public Visibility ThemeVisibility
        {
            get
            {
                if (ResourceUtil.Themes.Count <= 1)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public bool EnableShowUpdates
        {
            get
            {
                return Properties.Settings.Default.EnableRssShowUpdates;
            }
        }

        /// <summary>
        /// The getter reports false whenever EnableRssShowUpdates is off, whatever the user setting
        /// holds. The setter has no equality check: each assignment stores the value, sends
        /// ClearFeedRequest and then ResetFeedRequest, and raises PropertyChanged, even when the
        /// value is unchanged.
        /// </summary>
        public bool ShowUpdates
        {
            get
            {
                if (!Properties.Settings.Default.EnableRssShowUpdates)
                    return false;

                return Properties.UserSettings.Default.RssShowUpdates;
            }
            set
            {
                Properties.UserSettings.Default.RssShowUpdates = value;

                NotificationMessage messageCFR = new NotificationMessage("ClearFeedRequest");
                Messenger.Default.Send<NotificationMessage>(messageCFR);
                NotificationMessage msg = new NotificationMessage("ResetFeedRequest");
                Messenger.Default.Send<NotificationMessage>(msg);

                RaisePropertyChanged("ShowUpdates");
            }
        }

        public ICommand SearchHistoryCommand
        {
            get
            {
                if (_searchHistoryCommand == null)
                    _searchHistoryCommand = new RelayCommand(() => HistoryCommandExecute());
                return _searchHistoryCommand;
            }
        }

        private RelayCommand _searchHistoryCommand;

        public ICommand RefreshFeedCommand
        {
            get
            {
                if (_refreshFeedCommand == null)
                    _refreshFeedCommand = new RelayCommand(() => RefreshCommandExecute());
                return _refreshFeedCommand;
            }
        }

        private RelayCommand _refreshFeedCommand;
		
		#region Private lexicon

		public ICommand ImportPrivateLexiconCommand
        {
            get
            {
                if (_importPrivateLexiconCommand == null)
                    _importPrivateLexiconCommand = new RelayCommand(() => ImportPrivateLexiconCommandExecute());
                return _importPrivateLexiconCommand;
            }
        }

        private RelayCommand _importPrivateLexiconCommand;

		public ICommand ExportPrivateLexiconCommand
        {
            get
            {
                if (_exportPrivateLexiconCommand == null)
                    _exportPrivateLexiconCommand = new RelayCommand(() => ExportPrivateLexiconCommandExecute());
                return _exportPrivateLexiconCommand;
            }
        }

        private RelayCommand _exportPrivateLexiconCommand;
		#endregion
		
        private void CloseWindow()
        {
            Trace.Instance.Verbose("ApplicationSettingsViewModel: CloseWindow");
            NotificationMessage messageHLBX = new NotificationMessage(this, "HideLightBox");
            Messenger.Default.Send<NotificationMessage>(messageHLBX);
        }

        /// <summary>
        /// Because ShowUpdates sends its messages on every assignment, setting it to true triggers
        /// a feed clear and reset. It also leaves the user's RssShowUpdates setting at true.
        /// </summary>
        private void RefreshCommandExecute()
        {
            Trace.Instance.Verbose("ApplicationSettingsViewModel: Refresh Feed");

            // Forces a change
            ShowUpdates = true;
        }

        /// <summary>
        /// Only announces WipeHistory; the history itself is cleared by whatever registered for
        /// that message.
        /// </summary>
        private void HistoryCommandExecute()
        {
            Trace.Instance.Verbose("ApplicationSettingsViewModel: HistoryCommand Clear History");
            NotificationMessage messageClearHistory = new NotificationMessage("WipeHistory");
            Messenger.Default.Send<NotificationMessage>(messageClearHistory);
        }

		/// <summary>
		/// Export and import only log and broadcast their message; the actual handling is left to
		/// the message's recipients.
		/// </summary>
		private void ExportPrivateLexiconCommandExecute()
        {
            Trace.Instance.Verbose("ApplicationSettingsViewModel: Export private lexicon");
			
            NotificationMessage msg = new NotificationMessage("ExportPrivateLexicon");
            Messenger.Default.Send(msg);
        }

        private void ImportPrivateLexiconCommandExecute()
        {
            Trace.Instance.Verbose("ApplicationSettingsViewModel: Import private lexicon");
			
            Messenger.Default.Send(new NotificationMessage("ImportPrivateLexicon"));
        }
    }
}

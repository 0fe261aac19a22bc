/*
 * Acts as the view-model behind an HTML article viewer. It holds the article HTML and a
 * per-article configuration, and it drives the viewer only by assigning JavaScript text to
 * EvalJavaScript, whose setter raises a change notification for the view to act on. The
 * configuration and article content arrive over the MVVM Light messenger, and notification strings
 * such as FontSize_Show, ArticleClear and LanguageChanged trigger font, clear and tooltip work.
 * Commands for print, font size, fold/unfold and in-article search are built lazily and are gated
 * on fields of ArticleConfig. NavigatingCommand intercepts link navigation in the viewer and
 * routes custom hosts to sound playback, image, article and element popups, or a help box, sending
 * the results back over the messenger.
 */
namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using System.Windows.Media.Imaging;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using RenneNex.MELLETRA.Model;
    using System.IO;
    using System.Windows.Forms;
    using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
    using RenneNex.MELLETRA.Repository;

    /// <summary>
    /// This class contains Article properties and commands.
    /// </summary>
    public class BaseArticleViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised by SearchCommand so a view can move keyboard focus to its search box; nothing
        /// happens when no handler is attached.
        /// </summary>
        public event EventHandler<EventArgs> FocusSearchTextBox;

        private bool MediaPlaying { get; set; }
        /// <summary>
        /// Characters that IsLogicalExpression treats as logical operators.
        /// </summary>
        private readonly char[] logicals = new char[] { '+', '|' };
        /// <summary>
        /// Wildcard characters; static so the static IsJokerExpression can read them.
        /// </summary>
        private static readonly char[] jokers = new char[] { '*', '?' };
        /// <summary>
        /// Null means no article configuration; most members below then return early, return null
        /// or report false.
        /// </summary>
        private ArticleElement _articleConfig;
        private string _article;
        private string _evalJavaScript;
        private string _searchArticleCriteria;
        private string _url;
        #region Public

        public BaseArticleViewModel()
        {
            Trace.Instance.Verbose("BaseArticleViewModel: construct.");
            // In design mode no messenger registrations are made, so the instance only shows
            // placeholder text.
            if (IsInDesignMode)
            {
                // Code runs in Blend --> create design time data.
                this.Article = "Article Place Holder";
                return;
            }
            else
            {
                // Code runs "for real"
                Messenger.Default.Register<JokerInArticle>(this, true, m => NotificationJokerAndArticle(m));
                // Stores the configuration without raising a property change; dependent properties
                // are recomputed on their next read.
                Messenger.Default.Register<ArticleElement>(this, false, e => { this.ArticleConfig = e; });

                Messenger.Default.Register<NotificationMessage>(this, true, m => NotificationEventHandler(m));
            }
        }

        /// <summary>Handles the notification Joker and Article message.</summary>
        private void NotificationJokerAndArticle(JokerInArticle jia)
        {
            // Article is set first, so its setter runs AddDoubleClick against whatever
            // ArticleConfig is current; the script is kept for the later FontSize_Show handling.
            Article = jia.ArticleHtml;
            InitializationJavascript = jia.InitializationJavascript;
        }

        /// <summary>Processes notification messages received.</summary>
        /// <param name="m"></param>
        private void NotificationEventHandler(NotificationMessage m)
        {
            // Notification strings not listed here are ignored.
            switch (m.Notification)
            {
                case "FontSize_Show":
                    {
                        // ContentChangeExecute assigns the fold or unfold call first, and each
                        // later assignment to EvalJavaScript raises its own change, so the view is
                        // sent the fold state, then the font style, then the initialization script
                        // when one is present.
                        if (ArticleConfig == null) { return; };
                        ContentChangeExecute();

                        EvalJavaScript = FontSizeScript;
                        if (!String.IsNullOrEmpty(InitializationJavascript))
                        {
                            EvalJavaScript = InitializationJavascript;
                        }
                        break;
                    }
                case "WordToMsWord_Copy":
                    {
                        if (ArticleConfig == null) { return; };

                        // Semicolons are stripped so the configured script can sit inside the
                        // GetSelectedText parentheses; the leading var with a new GUID makes the
                        // script text differ on every request.
                        if (!String.IsNullOrEmpty(ArticleConfig.GetSelectedTextElement.Javascript))
                        {
                            EvalJavaScript = "var x = \"" + System.Guid.NewGuid().ToString() + "\"; window.external.GetSelectedText(" + ArticleConfig.GetSelectedTextElement.Javascript.Replace(";", "") + ")";
                        }
                        break;
                    }
                case "ArticleClear":
                    // Clearing the configuration first means the Article setter's null branch runs
                    // with no configuration.
                    this.ArticleConfig = null;
                    this.Article = null;
                    break;
                case "LanguageChanged":
                    // Refresh tooltips
                    RaisePropertyChanged("IncreaseFontSizeTooltip");
                    RaisePropertyChanged("DecreaseFontSizeTooltip");
                    break;
            }
        }

        /// <summary>
        /// Filled from JokerInArticle; when non-empty, FontSize_Show sends it after the font-size
        /// script.
        /// </summary>
        public string InitializationJavascript { get; set; }
        /// <summary>
        /// Builds a script that appends a style element to the page head, using el.styleSheet when
        /// present and a text node otherwise. Example: Css "art", Size 12 and Unit "pt" give siz
        /// "12pt " and the rule ".art{font-size:12pt ;}". Returns null when no configuration is
        /// loaded.
        /// </summary>
        public string FontSizeScript
        {
            get
            {
                if (ArticleConfig == null) return null; else
                    return "var x = \"" + System.Guid.NewGuid().ToString() + "\"; var nam=\"" + ArticleConfig.Fontsize.Css + "\"; var siz=\"" + ArticleConfig.Fontsize.Size + ArticleConfig.Fontsize.Unit + " \"; var css=\"."
                          + "\"+nam+\"{font-size:\"+siz+\";}\"; var el=document.createElement(\"style\"); el.type=\"text/css\";if (el.styleSheet) {el.styleSheet.cssText = css;} else {el.appendChild(document.createTextNode(css));}document.getElementsByTagName(\"head\")[0].appendChild(el);";
            }
        }
        
        /// <summary>
        /// Has no change notification; HasFontProperty, HasContentFoldUnfold and the print and
        /// tooltip properties read it on each access.
        /// </summary>
        public ArticleElement ArticleConfig
        {
            get { return _articleConfig; }
            set { _articleConfig = value; }
        }
        /// <summary>Indicates the article has high lighting and find possibilities.</summary>
        public bool HasJoker { get; set; }
        /// <summary>Gets or sets the Article.</summary>
        public string Article
        {
            get { return _article; }
            set
            {
                // Because the stored text carries a GUID suffix, an incoming raw HTML string will
                // not equal it, so assigning the same article twice processes it twice. A new
                // value sends ArticleConfig_Load before AddDoubleClick reads ArticleConfig.
                if (_article != value)
                {
                    if (value != null)
                    {
                        // Remeber the configuration for future use in this session
                        NotificationMessage m = new NotificationMessage("ArticleConfig_Load");
                        Messenger.Default.Send(m);

                        // Add the ondblclick event in the body tag
                        _article = AddDoubleClick(value);

                        // Unique string to trigger the right 'setter' everytime.
                        _article += string.Format("<!--{0}/-->", System.Guid.NewGuid());
                        RaisePropertyChanged("Article");
                        RaisePropertyChanged("IncreaseFontSizeTooltip");
                        RaisePropertyChanged("DecreaseFontSizeTooltip");
                    }
                }
                // A null value, as sent by ArticleClear, stores an empty html document plus a
                // unique comment, so the view always gets a change, even when the article was
                // already cleared; the tooltips are not refreshed here.
                if (value == null)
                {
                    _article = "<html></html>";
                    _article += string.Format("<!--{0}/-->", System.Guid.NewGuid());
                    RaisePropertyChanged("Article");
                }
            }
        }
        /// <summary>Adds the ondblclick event in the body tag.</summary>
        private string AddDoubleClick(string article)
        {
            // Returns the input unchanged when the article or configuration is null, or when no
            // selected-text script is configured.
            if ((article != null) && (ArticleConfig != null))
            {
                if (!String.IsNullOrEmpty(ArticleConfig.GetSelectedTextElement.Javascript))
                {
                    // Only the exact tag "<body>" without attributes is matched. Example: the
                    // script "getSel();" yields
                    // ondblclick="window.external.DoubleClick(getSel())".
                    article = article.Replace("<body>", "<body ondblclick=\"window.external.DoubleClick("
                                                                + ArticleConfig.GetSelectedTextElement.Javascript.Replace(";", "")
                                                            + ")\">");
                }
            }
            return article;
        }

        /// <summary>Gets or sets the Url.</summary>
        public string Url
        {
            get { return _url; }
            set
            {
                // Raises a change only when the value really differs, unlike EvalJavaScript.
                if (_url != value)
                {
                    _url = value;
                    RaisePropertyChanged("Url");
                }
            }
        }

        /// <summary>
        /// The only channel for sending script to the viewer; the setter raises a change even when
        /// the same text is assigned again.
        /// </summary>
        public string EvalJavaScript
        {
            get { return _evalJavaScript; }
            set
            {
                _evalJavaScript = value;
                RaisePropertyChanged("EvalJavaScript");
            }
        }

        /// <summary>
        /// Ignores its arguments and returns null.
        /// </summary>
        public object InvokeScriptInHtmlViewer(String scriptname, object[] args)
        {
            return null;
        }


        #region Print Command

        private RelayCommand _print;
        public ICommand Print
        {
            get
            {
                if (_print == null)
                {
                    // Once Article has been assigned at all, including with null, its stored text
                    // is non-empty, so HasArticle and this CanExecute stay true from then on.
                    _print = new RelayCommand(() => PrintPage(), () => { return HasArticle; });
                }
                return _print;
            }
        }
        #endregion Print Command

        #region Increase Font Command

        private RelayCommand _increaseFont;
        public ICommand IncreaseFont
        {
            get
            {
                if (_increaseFont == null)
                {
                    // The && order matters: CanIncreaseFontSize dereferences
                    // ArticleConfig.Fontsize without a null check, and HasFontProperty is false
                    // when ArticleConfig is null.
                    _increaseFont = new RelayCommand(() => FontSize(true), () => { return HasFontProperty && CanIncreaseFontSize(); });
                }
                return _increaseFont;
            }
        }

        public bool HasFontProperty
        {
            get
            {
                // Needs both the CSS class name and the unit; Size itself is not checked.
                if ((ArticleConfig != null) && (!String.IsNullOrEmpty(ArticleConfig.Fontsize.Css)) && (!String.IsNullOrEmpty(ArticleConfig.Fontsize.Unit)))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>Determines if the view contains an article to print.</summary>
        /// <returns></returns>
        public bool HasArticle { get { return !String.IsNullOrEmpty(Article) || !String.IsNullOrEmpty(Url); } }

        #endregion Increase Font Command

        #region Decrease Font Command

        private RelayCommand _decreaseFont;
        public ICommand DecreaseFont
        {
            get
            {

                if (_decreaseFont == null)
                {
                    _decreaseFont = new RelayCommand(() => FontSize(false),
                                                    () =>
                                                        {
                                                            // Same short-circuit order as IncreaseFont:
                                                            // HasFontProperty guards CanDecreaseFontSize against
                                                            // a null configuration.
                                                            return HasFontProperty && CanDecreaseFontSize();
                                                        });
                }
                return _decreaseFont;
            }
        }
        #endregion Decrease Font Command

        #region Content Switch Command

        private RelayCommand _contentChange;
        private RelayCommand _contentSwitchChange;
        private bool _ischecked;
        /// <summary>
        /// Chooses fold or unfold in ContentChangeExecute; it is toggled only by
        /// ContentSwitchChange and raises no change notification.
        /// </summary>
        public bool IsChecked { get { return _ischecked; } set { _ischecked = value; } }
        public ICommand ContentSwitchChange
        {
            get
            {
                if (_contentSwitchChange == null)
                {
                    // Available only when both the fold and the unfold scripts are configured.
                    _contentSwitchChange = new RelayCommand(() => ContentSwitchChangeExecute(), () => { return HasContentFoldUnfold; });
                }
                return _contentSwitchChange;
            }
        }


        private RelayCommand _searchCommand;
        public RelayCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // Has no CanExecute, so it is always executable.
                    _searchCommand = new RelayCommand(() => SearchCommandExecute());
                }
                return _searchCommand;
            }
            // Assignments are discarded; the getter always returns the lazily built command.
            private set { }
        }
        private void SearchCommandExecute()
        {
            if (FocusSearchTextBox != null)
            {
                FocusSearchTextBox(this, new EventArgs());
            }
        }

        private void ContentSwitchChangeExecute()
        {
            Trace.Instance.Verbose("BaseArticleViewModel: ContentSwitchChangeExecute");
            // Toggled before running, so the script for the new state is executed.
            IsChecked = !IsChecked;
            ContentChangeExecute();
        }


        public ICommand ContentChange
        {
            get
            {
                if (_contentChange == null)
                {
                    // Runs the script for the current IsChecked state without toggling it.
                    _contentChange = new RelayCommand(() => ContentChangeExecute(), () => { return HasContentFoldUnfold; });
                }
                return _contentChange;
            }
        }

        /// <summary>Determines if the ContexUnfoldFold can be executed.</summary>
        /// <returns></returns>
        public bool HasContentFoldUnfold
        {
            get
            {
                // Both scripts are required, because ContentChangeExecute may pick either one.
                if ((ArticleConfig != null)
                    && (!String.IsNullOrEmpty(ArticleConfig.UnFoldContext.Javascript))
                    && (!String.IsNullOrEmpty(ArticleConfig.FoldContext.Javascript)))
                {
                    return true;
                }
                return false;
            }
        }

        #endregion Content Switch Command

        #region Search Article Command

        private RelayCommand _searchArticleCommand;
        public ICommand SearchArticleCommand
        {
            get
            {
                if (_searchArticleCommand == null)
                {
                    // Executable only with non-empty criteria, although a criteria string that
                    // cleaning empties is still handled by SearchArticleExecute.
                    _searchArticleCommand = new RelayCommand(() => SearchArticleExecute(SearchArticleCriteria), () => { return !String.IsNullOrEmpty(SearchArticleCriteria); });
                }
                return _searchArticleCommand;
            }
        }

        /// <summary>Determines if expression has a joker (*?) character.</summary>
        public static bool IsJokerExpression(string expression)
        {
            // A null expression throws NullReferenceException.
            return expression.IndexOfAny(jokers) >= 0;
        }

        /// <summary>Determines if expression has a logical (+|) character.</summary>
        public bool IsLogicalExpression(string expression)
        {
            // Works like IsJokerExpression but reads the instance field logicals.
            return expression.IndexOfAny(logicals) >= 0;
        }

        /// <summary>Execute the Find function.</summary>
        public void SearchArticleExecute(string criteria)
        {
            Trace.Instance.Verbose("BaseArticleViewModel: SearchArticleExecute");

            // Cleaning runs before the configuration guard, so a null criteria throws there.
            // Example: "'ho*s'" becomes "ho*s", which has a joker, so the Joker function is called
            // with 'ho*s'.
            string cleanCriteria = CleanCriteria(criteria);

            if (ArticleConfig == null) { return; }   // Guard

            // When cleaning removes everything, for example "<>", the Normal function is called
            // with no argument.
            if (String.IsNullOrEmpty(cleanCriteria))
            {
                ExecuteJavaScript(ArticleConfig.searchInArticle.Normal);
                return;
            }

            if (IsJokerExpression(cleanCriteria))
            {
                ExecuteJavaScript(ArticleConfig.searchInArticle.Joker, cleanCriteria);
                return;
            }

            ExecuteJavaScript(ArticleConfig.searchInArticle.Normal, cleanCriteria);
        }

        private string CleanCriteria(string criteria)
        {
            // Drops both quote kinds and angle brackets, because ExecuteJavaScript places the
            // criteria inside a single-quoted argument within a double-quoted eval string.
            return criteria.Replace("'", "").Replace("\"", "").Replace("<", "").Replace(">", "");
        }

        #endregion Search Article Command

        #region Properties
        public string PrintArticlePage { get; set; }		// Guid to trigger print page.
        public string SearchArticleCriteria
        {
            get { return _searchArticleCriteria; }
            set
            {
                _searchArticleCriteria = value;
                RaisePropertyChanged("SearchArticleCriteria");
            }
        }
        #endregion Properties

        #endregion Public

        #region Private

        private void PrintPage()
        {
            Trace.Instance.Verbose("BaseArticleViewModel: PrintPage");
            // PrintFooter is re-announced so the view reads the current footer. PrintArticlePage
            // is then given a unique value and announced, and it is cleared without notification
            // so the next print is again a change.
            RaisePropertyChanged("PrintFooter");
            PrintArticlePage = "print" + System.Guid.NewGuid().ToString();
            RaisePropertyChanged("PrintArticlePage");
            PrintArticlePage = "";
        }

        /// <summary>Gets the footer from the config file.</summary>
        public string PrintFooter
        {
            get
            {
                // Null when the configuration, its Print section or the footer is missing or
                // empty.
                if ((ArticleConfig == null) || (ArticleConfig.Print == null) || (String.IsNullOrEmpty(ArticleConfig.Print.Footer))) { return null; }
                return ArticleConfig.Print.Footer;
            }
        }
        /// <summary>Gets the header from the config file.</summary>
        public string PrintHeader
        {
            get
            {
                if ((ArticleConfig == null) || (ArticleConfig.Print == null) || (String.IsNullOrEmpty(ArticleConfig.Print.Header))) { return null; }
                return ArticleConfig.Print.Header;
            }
        }

        /// <summary>Gets a value indicating if user could increase fontsize</summary>
        /// <returns></returns>
        private bool CanIncreaseFontSize()
        {
            // When ArticleConfiguation is smaller than max then we can still increase
            return ArticleConfig.Fontsize.Size < Properties.Settings.Default.MaxFontSize;
        }

        /// <summary>
        /// Dereferences ArticleConfig directly; callers check it first. Example: with MinFontSize 8
        /// and Size 8 this returns false.
        /// </summary>
        private bool CanDecreaseFontSize()
        {
            // When ArticleConfiguation is bigger than min then we can still decrease
            return ArticleConfig.Fontsize.Size > Properties.Settings.Default.MinFontSize;
        }

        /// <summary>
        /// Changes Size by one within the settings bounds, then always resends FontSizeScript.
        /// Example: with Size 11 and MaxFontSize 12, an increase gives 12; a further increase
        /// leaves 12 unchanged but still resends the script.
        /// </summary>
        private void FontSize(bool increase)
        {
            if (increase) { Trace.Instance.Verbose("BaseArticleViewModel: Increase font size"); };
            if (!increase) { Trace.Instance.Verbose("BaseArticleViewModel: Decrease font size"); };

            if (ArticleConfig == null) { return; }   // Guard
            if (increase)
            {
                // Size is changed in place on the ArticleConfig object, so later FontSizeScript
                // and tooltip reads use the new value.
                if (CanIncreaseFontSize()) { ArticleConfig.Fontsize.Size = ArticleConfig.Fontsize.Size + 1; }
            }
            else
            {
                if (CanDecreaseFontSize()) { ArticleConfig.Fontsize.Size = ArticleConfig.Fontsize.Size - 1; }
            }

            EvalJavaScript = FontSizeScript;

            // Refresh tooltips
            RaisePropertyChanged("IncreaseFontSizeTooltip");
            RaisePropertyChanged("DecreaseFontSizeTooltip");
        }

        /// <summary>Switch between fold and unfold version.</summary>
        public void ContentChangeExecute()
        {
            // Also called by the FontSize_Show notification, which reapplies the current fold
            // state.
            Trace.Instance.Verbose("BaseArticleViewModel: ContentChangeExecute");

            if (ArticleConfig == null) { return; } // guard

            // It is assumed that when the setting is on folded then the current state is folded.
            // After execution we toggle the state that was just executed.
            if (IsChecked)
            {
                // Holds the last fold or unfold script run; this method is the only writer.
                _previousContextState = ArticleConfig.FoldContext.Javascript;
            }
            else
            {
                _previousContextState = ArticleConfig.UnFoldContext.Javascript;
            }
            ExecuteJavaScript(_previousContextState);
        }

        /// <summary>
        /// With no argument the result has the form eval("name");, which evaluates the configured
        /// text itself.
        /// </summary>
        public void ExecuteJavaScript(String jsName)
        {
            ExecuteJavaScript(jsName, null);
        }


        private string _previousContextState;

        /// <summary>Tooltips for fontsize  buttons are language based</summary>
        public String IncreaseFontSizeTooltip
        {
            get
            {
                // Falls back to an empty placeholder when no configuration is loaded. Example:
                // Size 12 fills the resource's format with "13".
                string newSize = string.Empty;
                // Convert from double
                if (ArticleConfig != null) { newSize = (ArticleConfig.Fontsize.Size + 1).ToString(); }

                // FindResource throws when the key is missing from the application resources.
                return String.Format(App.Current.FindResource("tooltip_articleIncreaseFontsize").ToString(), newSize);
            }
        }
        /// <summary>Tooltips for fontsize  buttons are language based</summary>
        public String DecreaseFontSizeTooltip
        {
            get
            {
                // Example: Size 12 fills the resource's format with "11".
                string newSize = string.Empty;
                // Convert from double
                if (ArticleConfig != null) { newSize = (ArticleConfig.Fontsize.Size - 1).ToString(); }

                return String.Format(App.Current.FindResource("tooltip_articleDecreaseFontsize").ToString(), newSize);
            }
        }

        /// <summary>
        /// Example: ("find", "abc") yields eval("find('abc');"); and ("find", null) yields
        /// eval("find");. The argument is inserted as it stands, so callers remove quote characters
        /// beforehand, as CleanCriteria does.
        /// </summary>
        public void ExecuteJavaScript(String jsName, String jsArgument)
        {
            String s = "eval(\"";
            s += jsName;
            if (jsArgument != null)
            {
                s += "('";
                s += jsArgument;
                s += "');\");";
            }
            else
            {
                s += "\");";
            }
            this.EvalJavaScript = s;
        }

        #region NavigatingCommand

        private RelayCommand<NavigatingCancelEventArgs> _navigatingCommand;
        public RelayCommand<NavigatingCancelEventArgs> NavigatingCommand
        {
            get
            {
                if (this._navigatingCommand == null)
                {
                    // Built once per instance; the view binds it to its navigating event and
                    // receives the arguments it cancels.
                    this._navigatingCommand = new RelayCommand<NavigatingCancelEventArgs>(e => this.ProcessLink(e));
                }

                return this._navigatingCommand;
            }

            private set
            {
            }
        }

        /// <summary>Processes the link.</summary>
        /// <param name="e">The <see cref="System.Windows.Navigation.NavigatingCancelEventArgs" /> instance containing the event data.</param>
        private void ProcessLink(NavigatingCancelEventArgs e)
        {
            // Links are dispatched on Uri.Host. Setting Cancel stops the viewer from navigating,
            // and a link that matches no branch and does not contain "_y" navigates normally.
            if (e.Uri == null) { return; }		// Guard
            
            // Check if link is a sound link
            if (e.Uri.Host == "spraak")  
            {
                e.Cancel = true;
                // The id is the original string after its first 14 characters. The pronounce base
                // becomes the subdirectory when set; ArticleConfig is dereferenced without a null
                // check.
                String id = e.Uri.OriginalString.Substring(14);
                                String subdir = "";
                                if (!String.IsNullOrEmpty(ArticleConfig.Link.Pronounce.Base))
                                {
                                    subdir = ArticleConfig.Link.Pronounce.Base;
                                }
                Mp3.Play(id, subdir);
				return;
            }

            // Check if link is a image link
            if (e.Uri.Host == "kader")  
            {
				e.Cancel = true;
                string[] ids;
                // Uri.Query includes its leading '?', which Substring(1) removes; an empty query
                // makes Substring(1) throw. The rest is split on commas, and each id gives one
                // bitmap.
                String query = e.Uri.Query.Substring(1);
                ids = query.Split(',');
                List<BitmapImage> images = new List<BitmapImage>();

                foreach (String id in ids)
                {

                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CreateOptions = BitmapCreateOptions.None;
                bitmap.CacheOption = BitmapCacheOption.Default;
                // GetImage is passed the configuration moniker with each id, and its stream is
                // decoded by EndInit.
                bitmap.StreamSource = MELLETRAMain.Instance.GetImage(ArticleConfig.Moniker, id);

                bitmap.EndInit();

                    images.Add(bitmap);
                }
                // All bitmaps go out in a single ShowImages message.
                NotificationMessage<List<BitmapImage>> notification = new NotificationMessage<List<BitmapImage>>(images, "ShowImages");
                Messenger.Default.Send(notification);
				return;
            }

            // Goto-link
            if (e.Uri.Host == "goto")  
            {
                    e.Cancel = true;
                // The full URI is split on '?'; without a query part the navigation is cancelled
                // and nothing else happens.
                String[] keyValue = new String[2];
                    String  link = e.Uri.ToString();
                    String[] linkParts = link.Split('?');
                    if (linkParts.Length < 2)
                    {
                        e.Cancel = true;
                        return;
                    }
                    String query = linkParts[1];
                    // Pairs are split on '&' and then on '='; keys other than q and betid are
                    // skipped.
                    String[] queries = query.Split('&');

                    foreach (String pair in queries)
                    {
                        keyValue = pair.Split('=');
                        if (keyValue[0] == "q" && keyValue.Length > 1)
                        {
                            string requestedArticle = MELLETRAMain.Instance.SearchArticle(ArticleConfig.Moniker, keyValue[1]);
                            if (!String.IsNullOrEmpty(requestedArticle))
                            {
                                // The headword is the text after the last underscore, skipping
                                // three more characters. Example: "x_abcword" gives
                                // LastIndexOf('_') 1, start index 5 and the headword "word".
                                string requestedHeadword = keyValue[1].Substring(keyValue[1].LastIndexOf('_') + 4);
                                ArticlePopupData apData = new ArticlePopupData { Article = requestedArticle, Headword = requestedHeadword, ArticleConfig = ArticleConfig };
                                NotificationMessage<ArticlePopupData> nm = new NotificationMessage<ArticlePopupData>(apData, "ShowArticlePopup");
                                Messenger.Default.Send(nm);
                                continue;
                }
                            else
                            {
                                // An article that is not found ends the loop, so the remaining
                                // pairs, including any betid, are not processed.
                                return;
                    }
                        }
                        if (keyValue[0] == "betid" && keyValue.Length > 1)
                        {
                        	// The Send overload with a target type delivers the value only to
                        	// recipients of type ArticlePopupViewModel.
                        	Messenger.Default.Send<string, ArticlePopupViewModel>(keyValue[1]);
                        }
                    }
                    return;
                }

            if (e.Uri.Host == "tabvw")
            {
                e.Cancel = true;
                String URLName = null;
                String lang = null;
                string[] keyValue = new String[2];

                // The link must carry both lang and url; when a key repeats, the last occurrence
                // wins. A missing pair cancels the navigation without any further action.
                String query = e.Uri.Query.Substring(1);
                String[] queries = query.Split('&');

                foreach (String pair in queries)
                {
                    keyValue = pair.Split('=');
                    if (keyValue[0] == "lang" && keyValue.Length > 1)
                    {
                        lang = keyValue[1];
                    }
                    else if (keyValue[0] == "url" && keyValue.Length > 1)
                    {
                    URLName = keyValue[1];
              }
                }

                if (lang != null && URLName != null)
                {

                    String subdir = "";
					// If its value is null, passing it to the Path.Combine method results in an exception. 
					// This is because Path.Combine assumes that you're using your current directory when the path is null 
					// and it throws the exception because a null (Nothing in Visual Basic) path is not valid.
                    if (!String.IsNullOrEmpty(ArticleConfig.Link.Extra.Base))
                    {
                        subdir = ArticleConfig.Link.Extra.Base;
                    }

                    // The file name must stay inside the configured folder both as written and
                    // after URL-decoding; otherwise the link is dropped silently.
                    String folder = Path.Combine(ArticleConfig.BaseDirectory, subdir);
                    if (!IsInsideFolder(folder, URLName) || !IsInsideFolder(folder, Uri.UnescapeDataString(URLName)))
                    {
                        return;
                    }

                    // The help box receives the combined path, and the message carries this
                    // view-model as its sender.
                    String filename = Path.Combine(ArticleConfig.BaseDirectory, subdir, URLName);

                    // Calls ShowHelpBox in View for opening a popup
                    NotificationMessage<String> notification = new NotificationMessage<String>(this, filename, "ShowHelpBox");
                    Messenger.Default.Send(notification);
                    return;
                }

            }
            else if (e.Uri.Host == "www.rennenex.nl")
            {
                // A link to this one fixed host opens in the external browser through the shell.
                e.Cancel = true;
                // Launch webbrowser with URL.
                System.Diagnostics.Process.Start(e.Uri.OriginalString);
            }
                    

            // Check if link is a popup link
            else if (e.Uri.ToString().Contains("_y"))
            {
                // A "_y" anywhere in the URI marks an element popup; the popup view-model itself
                // cancels it and does nothing else.
                if (this.GetType() == typeof(ArticlePopupViewModel))
                {
                // Ignore the request, popup is already open....
                e.Cancel = true;
            }
            else
            {
                e.Cancel = true;
                string[] parts = new string[3];

                String args = e.Uri.ToString();
                // Example: "javascript:pop_y('p1')" splits into "javascript", "pop_y", "'p1'" and
                // "", so parts[2] with its quotes removed gives the id "p1".
                parts = args.Split(':', '(', ')', ',');
                
                // The article is loaded into a WinForms browser, and messages are pumped with
                // DoEvents until loading is complete, so its DOM can be read synchronously.
                WebBrowser wb = new WebBrowser();
                wb.DocumentText = this.Article;
                do { Application.DoEvents(); } while (wb.ReadyState != WebBrowserReadyState.Complete);
                HtmlElement element = wb.Document.GetElementById(parts[2].Replace("'", ""));

                // Style-info to force that popup text is always in the midle.
                String cssPopupText = "<style type=text/css>html, body{ height:95% }</style>";
                // Create correct HTML contents; an id not found in the article leaves it empty.
                String html2Show = element == null ? "" : "<table height=\"100%\" align=\"center\" ><tbody><tr><td> " +
                      element.InnerHtml +
                      "</td></tr></table>";

                // The popup size is fixed and passed as strings.
                string popupWidth = "800";
                string popupHeight = "600";
                if (!String.IsNullOrEmpty(html2Show))
                {
                    // The header reuses the article's head content, so the popup keeps its styles,
                    // plus the centering style; the popup is sent only when the element was found.
                    ElementPopupData epData = new ElementPopupData
                                                  {
                                                      Header =
                                                          "<html><head>" +
                                                          wb.Document.GetElementsByTagName("head")[0].InnerHtml +
                                                          cssPopupText +
                                                          "</head><body>",
                                                      Article = html2Show,
                                                      ArticleConfig = ArticleConfig,
                                                      Footer = "</body></html>",
                                                      Width = popupWidth,
                                                          Height = popupHeight
                                                  };
                    NotificationMessage<ElementPopupData> nm = new NotificationMessage<ElementPopupData>(epData, "ShowElementPopup");
                    Messenger.Default.Send(nm);
                        }
                // The browser is disposed whether or not a popup was sent.
                wb.Dispose();
                        }
                    }
                }

        /// <summary>Determines if the file name, resolved against the folder, lies within that folder.</summary>
        private static bool IsInsideFolder(string folder, string name)
        {
            // An empty folder resolves to the current directory. The added separator keeps
            // "C:\data" from matching "C:\database\x".
            string root = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(Path.Combine(root, name));
            // Example: folder "C:\a" and name "..\b.htm" resolve to "C:\b.htm", which does not
            // start with "C:\a\", so the result is false. The comparison ignores case.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        #endregion NavigatingCommand

        #endregion Private
    }


    /// <summary>
    /// Reuses the whole article view-model for a page shown by URL; the base constructor runs first
    /// and makes the messenger registrations before Url is set.
    /// </summary>
    public class HelpViewModel : BaseArticleViewModel
    {
        public HelpViewModel(String url)
        {
            Trace.Instance.Verbose("HelpViewModel: construct.");
            this.Url = url;
        }
    }

}

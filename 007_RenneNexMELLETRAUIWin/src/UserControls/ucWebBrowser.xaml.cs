/*
 * Wraps a WPF WebBrowser so it can be driven through dependency properties: setting Url navigates
 * to an address, setting HtmlText shows an HTML string, setting EvalJavaScript runs script in the
 * page, and setting PrintArticlePage prints it with the PrintHeader and PrintFooter texts. HTML
 * strings get a small script appended that declares a global ExecuteScript function, which
 * ExecScript later calls through InvokeScript. HTML that arrives while the current document has no
 * body is parked in pendingHtml and navigated from the LoadCompleted handler. Each load ends with
 * the bubbling LoadComplete routed event, and load state is broadcast through the MVVM Light
 * Messenger.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using mshtml;
using RenneNex.Library.Utility;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.UserControls
{
    /// <summary>
    /// Interaction logic for ucWebBrowser.xaml
    /// </summary>
    public partial class ucWebBrowser : UserControl
    {
        /// <summary>
        /// Appended to every HTML string shown through NavigateToString; it declares the global
        /// function named by cCustomScriptName, which evaluates the text passed to it. Pages
        /// reached through Url do not get this function.
        /// </summary>
        private const string cCustomScript = "<script>function ExecuteScript(script) { eval(script); }</script>";

        private const string cCustomScriptName = "ExecuteScript";
		
        #region BrowserEmulationMode
        /// <summary>
        /// Specifies the version of the WebBrowser control's emulation mode.
        /// </summary>
        private enum BrowserEmulationVersion : uint
        {
            /// <summary>
            /// Indicates the default emulation mode.
            /// </summary>
            Default = 0,

            /// <summary>
            /// Indicates IE7 emulation mode.
            /// </summary>
            Version7 = 7000,
            
            /// <summary>
            /// Indicates IE8 emulation mode.
            /// </summary>
            Version8 = 8000,

            /// <summary>
            /// Indicates IE8 Standard emulation mode.
            /// </summary>
            Version8Standards = 8888,

            /// <summary>
            /// Indicates IE9 emulation mode.
            /// </summary>
            Version9 = 9000,

            /// <summary>
            /// Indicates IE9 Standard emulation mode.
            /// </summary>
            Version9Standards = 9999,

            /// <summary>
            /// Indicates IE10 emulation mode.
            /// </summary>
            Version10 = 10000,

            /// <summary>
            /// Indicates IE10 Standards emulation mode.
            /// </summary>
            Version10Standards = 10001,

            /// <summary>
            /// Indicates IE11 emulation mode.
            /// </summary>
            Version11 = 11000,

            /// <summary>
            /// Indicates IE11 edge emulation mode.
            /// </summary>
            Version11Edge = 11001,
        }
		#endregion
		
        #region Events
        /// <summary>
        /// Bubbling routed event raised by RaiseLoadCompleteEvent after each LoadCompleted of the
        /// inner browser, so parent elements can handle it without a reference to this control.
        /// </summary>
        public static readonly RoutedEvent LoadCompleteEvent = EventManager.RegisterRoutedEvent("LoadComplete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ucWebBrowser));
        /// <summary>
        /// Receives the inner browser's own NavigatingCancelEventArgs object, so a handler that
        /// sets Cancel stops that navigation.
        /// </summary>
        public event EventHandler<NavigatingCancelEventArgs> Navigating;
        #endregion
		
		#region DependencyProperties
        public static readonly DependencyProperty PrintHeaderProperty = DependencyProperty.Register("PrintHeader", typeof(string), typeof(ucWebBrowser), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// WPF calls the change callbacks only when the value actually changes, so assigning the
        /// same URL, script or print value twice acts only once.
        /// </summary>
        public static readonly DependencyProperty UrlProperty = DependencyProperty.Register("Url", typeof(string), typeof(ucWebBrowser), new UIPropertyMetadata(null, Url_Changed));
        public static readonly DependencyProperty PrintFooterProperty = DependencyProperty.Register("PrintFooter", typeof(string), typeof(ucWebBrowser), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty HtmlTextProperty = DependencyProperty.Register("HtmlText", typeof(string), typeof(ucWebBrowser), new UIPropertyMetadata(string.Empty, HtmlText_Changed));
        public static readonly DependencyProperty EvalJavaScriptProperty = DependencyProperty.Register("EvalJavaScript", typeof(string), typeof(ucWebBrowser), new UIPropertyMetadata(string.Empty, EvalJavaScript_Changed));
        public static readonly DependencyProperty PrintArticlePageProperty = DependencyProperty.Register("PrintArticlePage", typeof(string), typeof(ucWebBrowser), new UIPropertyMetadata(string.Empty, PrintArticlePage_Changed));
        #endregion
		
        public event RoutedEventHandler LoadComplete
        {
            add { AddHandler(LoadCompleteEvent, value); }
            remove { RemoveHandler(LoadCompleteEvent, value); }
        }

        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        /// <summary>
        /// Navigates the inner browser directly to the address. Null or empty values are ignored
        /// and the current page stays.
        /// </summary>
        private static void Url_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucWebBrowser wb = d as ucWebBrowser;
            if (!String.IsNullOrEmpty(wb.Url))
            {
                wb.webBrowser.Navigate(wb.Url);
            }
        }

        /// <summary>
        /// Every dependency property change of this control passes through here; only HtmlText
        /// changes lead to NavigateToString.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == HtmlTextProperty)
            {
                NavigateToString(HtmlText);
            }
        }

        public string HtmlText
        {
            get { return (string)GetValue(HtmlTextProperty); }
            set { SetValue(HtmlTextProperty, value); }
        }

        public string EvalJavaScript
        {
            get { return (string)GetValue(EvalJavaScriptProperty); }
            set { SetValue(EvalJavaScriptProperty, value); }
        }

        public string PrintArticlePage
        {
            get { return (string)GetValue(PrintArticlePageProperty); }
            set { SetValue(PrintArticlePageProperty, value); }
        }

        public string PrintHeader
        {
            get { return (string)GetValue(PrintHeaderProperty); }
            set { SetValue(PrintHeaderProperty, value); }
        }

        public string PrintFooter
        {
            get { return (string)GetValue(PrintFooterProperty); }
            set { SetValue(PrintFooterProperty, value); }
        }

        private static void HtmlText_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs the new script text in the current page through ExecScript. Only null is skipped,
        /// so clearing the property to an empty string still passes the empty string on.
        /// </summary>
        private static void EvalJavaScript_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucWebBrowser wb = d as ucWebBrowser;
            if (e.NewValue != null)
            {
                wb.ExecScript(e.NewValue.ToString());
            }
        }

        /// <summary>
        /// Any change to a non-null value prints the current document, so a caller triggers another
        /// print by assigning a different string. The user's Internet Explorer page setup header
        /// and footer are swapped in only around the print call.
        /// </summary>
        private static void PrintArticlePage_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucWebBrowser wb = d as ucWebBrowser;
            if (e.NewValue != null)
            {
                // Due to a security risk by printing the header and footer registry settings are used:
                // http://msdn.microsoft.com/en-us/library/aa965878.aspx

                string pageSetupKey = @"Software\Microsoft\Internet Explorer\PageSetup";
                // Opened writable because the values are changed and then restored. If the key is
                // missing, rk is null and printing goes ahead without touching the header or
                // footer.
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(pageSetupKey, true))
                {
                    object oldFooter = null;
                    object oldHeader = null;
                    if (rk != null)
                    {
                        // The old footer and header are kept and written back after the print
                        // command. Header and footer are written only when not null.
                        oldFooter = rk.GetValue("footer");
                        oldHeader = rk.GetValue("header");
                        // PrintHeader and PrintFooter default to empty strings, not null, so
                        // unless they are set to null they replace the stored values.
                        if (wb.PrintFooter != null)
                        {
                            rk.SetValue("footer", wb.PrintFooter);
                        }

                        if (wb.PrintHeader != null)
                        {
                            rk.SetValue("header", wb.PrintHeader);
                        }
                    }

                    IHTMLDocument2 doc = wb.webBrowser.Document as IHTMLDocument2;
                    // Print is called with showUI set to true; the registry values are written
                    // back once this call returns.
                    doc.execCommand("Print", true, null);

                    if (rk != null)
                    {
                        // A value that was not stored before is removed again.
                        if (oldFooter != null)
                            rk.SetValue("footer", oldFooter);
                        else
                            rk.DeleteValue("footer", false);
                        if (oldHeader != null)
                            rk.SetValue("header", oldHeader);
                        else
                            rk.DeleteValue("header", false);
                    }
                }
            }
        }
		
        #region LoadCompleted

        /// <summary>
        /// Holds the HTML set for navigation while the document body was not yet available.
        /// </summary>
        private string pendingHtml = null;
		
        /// <summary>
        /// Runs after every load of the inner browser. If no HTML is pending and the document has a
        /// body, FontSize_Show is sent. If HTML is pending, it is navigated with the script helper
        /// now that the first document has finished loading, which leads to one more LoadCompleted
        /// later.
        /// </summary>
        private void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            HTMLDocument doc = webBrowser.Document as HTMLDocument;
            if (doc != null && doc.body != null && pendingHtml == null)
            {
                // Show FontSize after navigate, NOT in case of HtmlText
                NotificationMessage messageFSS = new NotificationMessage("FontSize_Show");
                Messenger.Default.Send<NotificationMessage>(messageFSS);
            }

            // pendingHtml is cleared here, so the load started by this call is handled as an
            // ordinary one. LoadComplete is raised for every load, including this one.
            if (pendingHtml != null)
            {
                webBrowser.NavigateToString(pendingHtml + cCustomScript);
                pendingHtml = null;
            }
            RaiseLoadCompleteEvent();
        } // webBrowser_LoadCompleted
        #endregion

        private void Document_DoubleClick(object sender, EventArgs e)
        {
            MessageBox.Show("double click!");
        }

        /// <summary>
        /// Does nothing in the designer. Otherwise it calls the page's ExecuteScript function,
        /// which exists only in documents shown through NavigateToString.
        /// </summary>
        private void ExecScript(string script)
        {
            if (this.IsInDesignMode())
                return;

            webBrowser.InvokeScript(cCustomScriptName, new object[] { script });
        }

        private void RaiseLoadCompleteEvent()
        {
            var domDoc = webBrowser.Document;
            RoutedEventArgs eventArgs = new RoutedEventArgs(LoadCompleteEvent);
            RaiseEvent(eventArgs);
        }

        /// <summary>
        /// The emulation value is written before InitializeComponent creates the inner WebBrowser
        /// from XAML; the handlers are attached afterwards, once webBrowser exists.
        /// </summary>
        public ucWebBrowser()
        {
            SetBrowserEmulationMode();

            InitializeComponent();

            webBrowser.LoadCompleted += webBrowser_LoadCompleted;
            webBrowser.Navigating += webBrowser_Navigating;

            webBrowser.Loaded += webBrowser_Loaded;

        }

        /// <summary>
        /// Configures the emulation mode of the WebBrowser control.
        /// </summary>
        private static void SetBrowserEmulationMode()
        {
            // Only the executable's file name, for example App.exe, is used as the value name
            // under the per-user feature key, so the setting applies to any process started from
            // an executable with that name.
            var fileName = System.IO.Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);

            const string userFeatureControlKey =
                @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
            // CreateSubKey opens the key or creates it if absent; the value is rewritten each time
            // this control is constructed.
            using (RegistryKey featureControlKey = Registry.CurrentUser.CreateSubKey(
                   userFeatureControlKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                featureControlKey.SetValue(fileName, BrowserEmulationVersion.Version8Standards,
                                           RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// If the WebBrowser control is loaded, we can set previously downloaded articles
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void webBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            // Tells listeners through the Messenger that the inner browser has loaded; the control
            // itself keeps no loaded flag.
            NotificationMessage msg = new NotificationMessage("Webbrowser_Loaded");
            Messenger.Default.Send(msg);
        }

        private void webBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (Navigating != null)
                Navigating(this, e);
        }

        /// <summary>
        /// Null or empty HTML is ignored. If a document exists but its body is null, the HTML is
        /// stored in pendingHtml for webBrowser_LoadCompleted. With no document, or with a body, it
        /// is navigated at once and any older pending HTML is discarded. Example: if HtmlText is
        /// set twice before the first page has a body, only the second string is kept.
        /// </summary>
        private void NavigateToString(string html)
        {
            if (!String.IsNullOrEmpty(html))
            {
                HTMLDocument doc = webBrowser.Document as HTMLDocument;
                if (doc != null)
                {
                    if (doc.body == null)
                    {
                        pendingHtml = html;
                        return;
                    }
                }
				
                pendingHtml = null;
                webBrowser.NavigateToString(html + cCustomScript);
            }
        }
    }
}

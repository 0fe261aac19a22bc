/*
 * A WPF user control for showing an article. The constructor wraps the embedded web browser so
 * that double-clicks and text selections come back as events. On first load, the control binds the
 * ArticleViewModel's commands to Ctrl shortcuts on the host window and lets the view model ask for
 * focus on the search box. A double-clicked word is sent through the MVVM Light messenger to
 * SearchViewModel recipients, and selected text is sent as a notification message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.UI.Win.Support;
using RenneNex.MELLETRA.UI.Win.ViewModels;
using RenneNex.Library.Utility;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwArticle.xaml
    /// </summary>
    public partial class vwArticle : UserControl
    {
        public vwArticle()
        {
            InitializeComponent();

            // The browser handlers are attached before the design-mode check, so they are wired in
            // the designer too.
            WebBrowserSupport browserSupport = new WebBrowserSupport(ucWebBrowser.webBrowser);
            browserSupport.DoubleClicked += new DoubleClickHandler(browser_DoubleClicked);
            browserSupport.TextSelected += new TextSelectedHandler(browser_TextSelected);
            if (!this.IsInDesignMode()) {
                Loaded += vwArticle_Loaded;
                DataContextChanged += vwArticle_DataContextChanged;
            }
        }

        private void vwArticle_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            var v = this.DataContext as ArticleViewModel;
            if (v == null)
                return;
            
        }

        private void vwArticle_Loaded(object sender, RoutedEventArgs e)
        {
            var myWindow = Window.GetWindow(this);
            // If the DataContext is not yet an ArticleViewModel, the method returns while still
            // subscribed, so a later Loaded retries the wiring.
            var avm = this.DataContext as ArticleViewModel;
            if (avm == null)
                return;
            // Hooked on the first load only; a later load would subscribe and add the bindings again.
            Loaded -= vwArticle_Loaded;
            avm.FocusSearchTextBox += avm_FocusSearchTextBox;
            
            // The bindings go on the window rather than this control, so the shortcuts fire
            // wherever focus is inside that window. Window.GetWindow can return null, in which
            // case no bindings are added.
            var keyBinding = new KeyBinding(avm.DecreaseFont, new KeyGesture(Key.OemMinus, ModifierKeys.Control));
            if(myWindow!=null)
                    myWindow.InputBindings.Add(keyBinding);
            keyBinding = new KeyBinding(avm.IncreaseFont, new KeyGesture(Key.OemPlus, ModifierKeys.Control));
            if(myWindow!=null)
                    myWindow.InputBindings.Add(keyBinding);
            keyBinding = new KeyBinding(avm.Print, new KeyGesture(Key.P, ModifierKeys.Control));
            if(myWindow!=null)
                    myWindow.InputBindings.Add(keyBinding);
            keyBinding = new KeyBinding(avm.ContentSwitchChange, new KeyGesture(Key.K, ModifierKeys.Control));



            if (myWindow!=null)
                            myWindow.InputBindings.Add(keyBinding);
            keyBinding = new KeyBinding(avm.SearchCommand, new KeyGesture(Key.F, ModifierKeys.Control));
            if(myWindow!=null)
                    myWindow.InputBindings.Add(keyBinding);
        }

        private void avm_FocusSearchTextBox(object sender, EventArgs e)
        {
            // Selecting before focusing lets typing replace the previous search text.
            txtSearch.SelectAll();
            txtSearch.Focus();
        }

        void browser_TextSelected(object sender, DoubleClickEventArg doubleClickEventArg)
        {
            // Recipients pick out this message by its notification string, the second argument.
            NotificationMessage<String> myMessage =
                new NotificationMessage<string>(doubleClickEventArg.Text,
                                                 "ExcuteWordToMsWord_Copy");
            Messenger.Default.Send(myMessage);
        }

        void browser_DoubleClicked(object sender, DoubleClickEventArg doubleClickEventArg)
        {

            // Only recipients registered for the SearchViewModel type get the double-clicked word.
            Messenger.Default.Send<string, SearchViewModel>(doubleClickEventArg.Text);
        }       
    }
}

/*
 * Code-behind of the article popup that listens to its embedded web browser. A double-clicked word
 * is sent as a plain string to SearchViewModel recipients, and selected text is broadcast with the
 * "ExcuteWordToMsWord_Copy" notification.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.UI.Win.Support;
using RenneNex.MELLETRA.UI.Win.ViewModels;

namespace RenneNex.MELLETRA.UI.Win.Views
{
    /// <summary>
    /// Interaction logic for vwArticlePopup.xaml
    /// </summary>
    public partial class vwArticlePopup : UserControl
    {
        public vwArticlePopup()
        {
            InitializeComponent();

            // Created after InitializeComponent, because ucWebBrowser exists only once the markup
            // has been loaded.
            var browserSupport = new WebBrowserSupport(ucWebBrowser.webBrowser);
            browserSupport.DoubleClicked += browser_DoubleClicked;
            browserSupport.TextSelected += browser_TextSelected;
        }

        private void browser_TextSelected(object sender, DoubleClickEventArg doubleClickEventArg)
        {
            // Any recipient registered for NotificationMessage<string> may receive this, and the
            // notification text decides which one acts on it.
            var messageText = new NotificationMessage<string>(doubleClickEventArg.Text, "ExcuteWordToMsWord_Copy");
            Messenger.Default.Send(messageText);
        }

        private void browser_DoubleClicked(object sender, DoubleClickEventArg doubleClickEventArg)
        {
            // This typed send reaches only recipients registered as SearchViewModel.
            Messenger.Default.Send<string, SearchViewModel>(doubleClickEventArg.Text);
        }
    }
}

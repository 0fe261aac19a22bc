/*
 * Turns a drop of text into a "SetSearchCriteria" notification and a close request into a
 * "HideDroplet" notification, both sent on the default MVVM Light messenger. The view model holds
 * no state of its own beyond the close command, so whatever acts on the messages must be
 * registered elsewhere.
 */
using System.Windows.Input;
using System.Windows;
using System.Xml.Serialization;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public class DropLetViewModel : BaseViewModel
    {
        RelayCommand<RoutedEventArgs> _closeCommand;

        #region Constructor
        public DropLetViewModel()
        {
            RenneNex.MELLETRA.Repository.Trace.Instance.Verbose("DropLetViewModel: construct.");

            HandleDropCommand = new RelayCommand<DragEventArgs>((e) =>
            {
                // Passing true lets data that can be converted to text count as text; a drop with
                // no text form is ignored and sends nothing.
                if (e.Data.GetDataPresent("Text", true))
                {
                    string droppedText = e.Data.GetData("Text", true).ToString();
                    // Receivers match on the "SetSearchCriteria" notification string; the dropped
                    // text travels as the message content.
                    GalaSoft.MvvmLight.Messaging.NotificationMessage<string> nm = new GalaSoft.MvvmLight.Messaging.NotificationMessage<string>(droppedText, "SetSearchCriteria");
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<GalaSoft.MvvmLight.Messaging.NotificationMessage<string>>(nm);
                }
            });
        }
        #endregion

        #region Public Properties
        public RelayCommand<DragEventArgs> HandleDropCommand { get; private set; }
        #endregion


        #region Droplet CloseCommand
        public ICommand CloseCommand
        {
            get
            {
                // The command is built on the first get and the same instance is returned after
                // that.
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand<RoutedEventArgs>((e) =>
                        {
                            HideDroplet();
                        });
                }
                return _closeCommand;
            }
        }

        /// <summary>
        /// 02.09.2011
        /// important to know the mainwindow can handle the hide
        /// </summary>
        void HideDroplet()
        {
            RenneNex.MELLETRA.Repository.Trace.Instance.Verbose("DropletViewModel: Hide");
            // The droplet does not hide itself; it only broadcasts, so nothing happens if no
            // recipient is registered.
            GalaSoft.MvvmLight.Messaging.NotificationMessage nm = new GalaSoft.MvvmLight.Messaging.NotificationMessage("HideDroplet");
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<GalaSoft.MvvmLight.Messaging.NotificationMessage>(nm);
        }

        #endregion
    }
}

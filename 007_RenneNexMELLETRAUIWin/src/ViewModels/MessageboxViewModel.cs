#region

using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using RenneNex.MELLETRA.Repository;

#endregion

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    ///<summary>
    /// The Messagebox Model for the view
    ///</summary>
    public class MessageboxViewModel : BaseViewModel
    {
        #region Private Fields

        private DialogMessage _message;
        private RelayCommand _okCommand;
        private RelayCommand _cancelCommand;

        #endregion

        #region Constructors

        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="message">The dialog message to show.</param>
        public MessageboxViewModel(DialogMessage message)
        {
            Trace.Instance.Verbose("MessageboxViewModel: construct.");
            // The message is kept as given and every property reads it, so it must not be null.
            _message = message;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the OkVisible property
        /// </summary>
        public bool OkVisible
        {
            // Both OK and OKCancel show the OK button, so any other button set such as YesNo shows
            // neither button.
            get { return _message.Button == MessageBoxButton.OK || _message.Button == MessageBoxButton.OKCancel; }
        }

        ///<summary>
        /// Gets the CancelVisable property
        ///</summary>
        public bool CancelVisible
        {
            // Cancel appears only when both buttons are offered; a lone OK dialog has no Cancel.
            get { return _message.Button == MessageBoxButton.OKCancel; }
        }

        /// <summary>
        /// Gets the Message property
        /// </summary>
        public string Message
        {
            get { return _message.Content; }
        }

        ///<summary>
        /// Gets the Caption property
        ///</summary>
        public string Caption
        {
            get { return _message.Caption; }
        }

        ///<summary>
        /// Gets the OkCommand
        ///</summary>
        public ICommand OkCommand
        {
            // The command is built on first read and then reused, so the bound button keeps one
            // instance.
            get { return _okCommand ?? (_okCommand = new RelayCommand(() => OkCommandHandle())); }
        }

        ///<summary>
        /// Gets the CancelCommand
        ///</summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(() => CancelCommandHandle())); }
        }

        #endregion

        #region Private Functions

        private void OkCommandHandle()
        {
            // The answer goes back only through the message's callback; this view model keeps no
            // result of its own.
            _message.ProcessCallback(MessageBoxResult.OK);
        }

        private void CancelCommandHandle()
        {
            _message.ProcessCallback(MessageBoxResult.Cancel);
        }

        #endregion
    }
}

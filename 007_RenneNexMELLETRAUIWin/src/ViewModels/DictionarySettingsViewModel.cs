/*
 * Exposes a dictionary section's filter groups and searchers for binding, and reports whether any
 * filter bit is checked. A click on a group item broadcasts a "Research" notification and then
 * refreshes IsFiltered. A "DataSetsInitialized" notification refreshes Searchers, Filters and
 * IsFiltered, because the view reads them straight from the section.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public class DictionarySettingsViewModel : BaseViewModel
    {
        private BaseDictionaryElement _section;

        public DictionarySettingsViewModel(BaseDictionaryElement section)
        {
            Trace.Instance.Verbose("DictionarySettingsViewModel: construct.");
            _section = section;

            GroupItemClickCommand = new RelayCommand<System.Windows.RoutedEventArgs>(

                (e) =>
                      {
                          var message = new NotificationMessage(this, "Research");
                          Messenger.Default.Send(message); 
                          RaisePropertyChanged("IsFiltered");
                      }
                    );

            // Registered with receiveDerivedMessagesToo set to true, so derived notification types
            // arrive here too; the handler ignores every notification text except
            // "DataSetsInitialized".
            Messenger.Default.Register<NotificationMessage>(this, true, (m) => NotificationEventHandler(m));
        }

        private void NotificationEventHandler(NotificationMessage mess)
        {
            switch (mess.Notification)
            {
                case "DataSetsInitialized":
                    RaisePropertyChanged("Searchers");
                    RaisePropertyChanged("Filters");
                    RaisePropertyChanged("IsFiltered");
                    break;
            }
        }

        public GroupFilterCollection Filters { get { return _section.Filters; } }
        /// <summary>
        /// Only a DictionaryElement has searchers; any other section yields null, which the bound
        /// view must accept.
        /// </summary>
        public SearcherCollection Searchers { get { return (_section is DictionaryElement) ?  ((DictionaryElement)_section).Searchers : null; } }

        public bool IsFiltered
        {
            get { return IsFilterChecked(); }
            // The setter does nothing, because the value is always recomputed from the filters; a
            // two-way binding cannot change it.
            set { }
        }

        /// <summary>
        /// Returns true at the first checked bit in any group; with no groups or no bits it returns
        /// false.
        /// </summary>
        private bool IsFilterChecked()
        {
            foreach (GroupElement ge in _section.Filters)
            {
                foreach (BitElement be in ge.Group)
                {
                    if (be.Checked)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <command name="GroupItemClickCommand"/>
        public RelayCommand<System.Windows.RoutedEventArgs> GroupItemClickCommand { get; private set; }
    }
}

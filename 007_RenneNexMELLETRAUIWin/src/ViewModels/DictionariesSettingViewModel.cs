/*
 * Keeps two caller-owned dictionary lists in step: the active list and the inactive list. The
 * active list must also hold this view model, whose position ends the range of dictionaries that
 * can be moved. The four commands act on the two selection properties, and a dictionary can also
 * reach Deactivate from outside through the messenger. Every change to a list ends in Apply. Apply
 * renumbers Order from the list positions, saves the user settings and sends a "Research" message,
 * so callers need no separate save step.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.Library.Collections;
using RenneNex.MELLETRA.Model;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    /// <summary>
    /// The last tab: moves the dictionaries between the active list (the tabs) and the inactive
    /// list and orders the active ones. Each change sets Visible and Order, is saved to the user
    /// settings and searches again.
    /// </summary>
    public class DictionariesSettingViewModel : BaseViewModel, IDictionaryViewModel
    {
        /// <summary>
        /// The same collection instances the constructor received, so each Insert, Remove and Move
        /// here is seen at once by whatever else holds or binds to them.
        /// </summary>
        private SortableObservableCollection<IDictionaryViewModel> _activeDictionaries;
        private SortableObservableCollection<IDictionaryViewModel> _inActiveDictionaries;
        private IDictionaryViewModel _selectedActive;
        private IDictionaryViewModel _selectedInActive;
        private RelayCommand _activateCommand;
        private RelayCommand _deactivateCommand;
        private RelayCommand _moveUpCommand;
        private RelayCommand _moveDownCommand;

        public DictionariesSettingViewModel(SortableObservableCollection<IDictionaryViewModel> active, SortableObservableCollection<IDictionaryViewModel> inactive)
        {
            Trace.Instance.Verbose("DictionariesSettingViewModel: construct.");
            _activeDictionaries = active;
            _inActiveDictionaries = inactive;
            // Deactivate refuses this view model, so its own entry stays shown.
            Visible = true;

            // A closed tab arrives here (MainWindowViewModel.TabClosing) and goes to the inactive list.
            Messenger.Default.Register<NotificationMessage<IDictionaryViewModel>>(this, (m) => Deactivate(m.Content));
        }

        #region IDictionaryViewModel

        /// <summary>
        /// This entry has no articles, series or language, so these members return null.
        /// </summary>
        public ArticleCollection Article { get { return null; } }
        public bool IsSelected { get; set; }
        public bool Visible { get; set; }
        public int Order { get; set; }
        public bool IsFirstChild { get; set; }
        public bool IsLastChild { get; set; }
        public string FullName { get { return ResourceUtil.GetStringFromResource("label_dictionariessetting"); } }
        public string Resource { get { return Properties.Settings.Default.DictionarySettingsResource; } }
        public string Series { get { return null; } }
        public string Language { get { return null; } }
        public bool Closable { get; set; }

        #endregion

        /// <summary>
        /// The tabs; the view hides this view model's own entry (Closable false).
        /// </summary>
        public SortableObservableCollection<IDictionaryViewModel> ActiveDictionaries { get { return _activeDictionaries; } }

        public SortableObservableCollection<IDictionaryViewModel> InActiveDictionaries { get { return _inActiveDictionaries; } }

        public IDictionaryViewModel SelectedActive
        {
            get { return _selectedActive; }
            set { _selectedActive = value; RaisePropertyChanged("SelectedActive"); }
        }

        public IDictionaryViewModel SelectedInActive
        {
            get { return _selectedInActive; }
            set { _selectedInActive = value; RaisePropertyChanged("SelectedInActive"); }
        }

        public ICommand ActivateCommand
        {
            // Enabled only while an inactive dictionary is selected.
            get { return _activateCommand ?? (_activateCommand = new RelayCommand(() => Activate(SelectedInActive), () => SelectedInActive != null)); }
        }

        public ICommand DeactivateCommand
        {
            // The settings entry itself can't be deactivated, so it never leaves the active list.
            get { return _deactivateCommand ?? (_deactivateCommand = new RelayCommand(() => Deactivate(SelectedActive), () => SelectedActive != null && SelectedActive != this)); }
        }

        public ICommand MoveUpCommand
        {
            // A step of -1 moves the selected dictionary one tab toward the front, and +1 moves it
            // one tab toward the back.
            get { return _moveUpCommand ?? (_moveUpCommand = new RelayCommand(() => Move(-1), () => CanMove(-1))); }
        }

        public ICommand MoveDownCommand
        {
            get { return _moveDownCommand ?? (_moveDownCommand = new RelayCommand(() => Move(1), () => CanMove(1))); }
        }

        /// <summary>
        /// Inserted before this view model, which stays the last tab.
        /// </summary>
        private void Activate(IDictionaryViewModel dictionary)
        {
            _inActiveDictionaries.Remove(dictionary);
            dictionary.Visible = true;
            // Inserting at this view model's index pushes it one place right. For example,
            // activating C in [A, B, settings] gives [A, B, C, settings].
            _activeDictionaries.Insert(_activeDictionaries.IndexOf(this), dictionary);
            Apply();
        }

        private void Deactivate(IDictionaryViewModel dictionary)
        {
            // Remove returns false when the dictionary isn't in the active list, such as a second
            // message for an already closed tab. Nothing is then added, changed or saved twice.
            if (dictionary == null || dictionary == this || !_activeDictionaries.Remove(dictionary))
                return;
            dictionary.Visible = false;
            _inActiveDictionaries.Add(dictionary);
            Apply();
        }

        /// <summary>
        /// Moves within the dictionaries before this view model.
        /// </summary>
        private bool CanMove(int step)
        {
            // Example with [A, B, C, settings], where settings is at index 3. C at 2 with step +1
            // reaches 3, which is not below 3, so it is blocked. A at 0 with step -1 reaches -1,
            // which is also blocked. A null selection gives index -1 and disables both moves.
            int index = _activeDictionaries.IndexOf(SelectedActive);
            return SelectedActive != this && index >= 0 && index + step >= 0 && index + step < _activeDictionaries.IndexOf(this);
        }

        private void Move(int step)
        {
            int index = _activeDictionaries.IndexOf(SelectedActive);
            // CanMove has already checked both indexes, so this swaps neighbours with one Move
            // notification.
            _activeDictionaries.Move(index, index + step);
            Apply();
        }

        /// <summary>
        /// Order follows the tab position; saved, then the search runs again so newly shown
        /// dictionaries get results.
        /// </summary>
        private void Apply()
        {
            // Position becomes Order. In [A, B, settings], A gets 0 and B gets 1. The settings
            // entry is skipped, and inactive dictionaries keep their last Order.
            for (int i = 0; i < _activeDictionaries.Count; i++)
            {
                if (_activeDictionaries[i] != this)
                    _activeDictionaries[i].Order = i;
            }
            UserSetting.Instance.Save();
            Messenger.Default.Send(new NotificationMessage(this, "Research"));
        }
    }
}

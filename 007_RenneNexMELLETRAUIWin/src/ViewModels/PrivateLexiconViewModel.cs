/*
 * View model for editing one private lexicon word and its blocks of translation, example and
 * translated example. A 1-based CurrentBlockPosition picks the block, where 0 means none chosen
 * yet, and ArrangeNextPreviousState works out the navigation and edit flags again after each move,
 * add or delete, so the relay commands enable correctly. Int messages on the messenger load
 * another word from the lexicon. Save puts the edited word into the lexicon and broadcasts a new
 * search and a request to close the editor. IDataErrorInfo marks an empty keyword as invalid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model.UserLexicon;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.ViewModel.UserLexicon;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public class PrivateLexiconViewModel : BaseViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Set by the caller; when true, Save first deletes the word at _index, so the edited word
        /// replaces the original instead of being added a second time.
        /// </summary>
        public bool isEditMode;
        private PriveWoord _word;
        private PrivateLexiconSearcherElement _privateLexicon;
        /// <summary>
        /// Lexicon index of the loaded word, set by ChangePrivewoord and used by Save in edit mode.
        /// </summary>
        private int _index;
        private RelayCommand _hideEditorCommand;
        private RelayCommand _addBlockCommand;
        private RelayCommand _nextBlockCommand;
        private RelayCommand _deleteBlockCommand;
        private RelayCommand _previousBlockCommand;
        /// <summary>
        /// 1-based position of the current block; 0 means no block is selected, as right after a
        /// word is loaded.
        /// </summary>
        private int _blockPosition;
        private List<WoordSoortData> _woordsoorten;
        /// <summary>
        /// Culture for which _woordsoorten was built; when the current culture differs, the list is
        /// built again.
        /// </summary>
        private string _cultureName;
        private bool _hasPreviousBlock;
        private bool _hasNextBlock;
        private bool _canDeleteBlock;
        private bool _canEdit;

        public PrivateLexiconViewModel(PriveWoord word, PrivateLexiconSearcherElement privateLexicon)
        {
            Trace.Instance.Verbose("PrivateLexiconViewModel: construct.");
            _word = word;
            _privateLexicon = privateLexicon;
            // Any int sent on the default messenger is taken as a lexicon index and loads that
            // word.
            Messenger.Default.Register<int>(this, true, m => ChangePrivewoord(m));    
        }

        private void ChangePrivewoord(int index)
        {
            _index = index;
            Privewoord = _privateLexicon.GetKeywordByIndex(index);
        }

        public bool HasWords
        {
            get
            {
                // Asks the lexicon for its count on every read; nothing is cached.
                return _privateLexicon.FetchCount() > 0;
            }
        }

        #region Delete block command
        public ICommand DeleteBlockCommand
        {
            get
            {
                if (_deleteBlockCommand == null)
                {
                    // CanExecute reads the CanDeleteBlock flag, which ArrangeNextPreviousState
                    // keeps current, as it does the flags for the other block commands.
                    _deleteBlockCommand = new RelayCommand(() => DeleteCurrentBlock(), () => CanDeleteBlock);
                }

                return _deleteBlockCommand;
            }
        }

        private void DeleteCurrentBlock()
        {
            Trace.Instance.Verbose("PrivateDictionaryViewModel: Delete block");
            DeleteBlock();
            ArrangeNextPreviousState();
        }
        #endregion

        public ICommand PreviousBlockCommand
        {
            get
            {
                if (_previousBlockCommand == null)
                {
                    _previousBlockCommand = new RelayCommand(() => ShowPreviousBlock(), () => HasPreviousBlock);
                }

                return _previousBlockCommand;
            }

        }

        private void ShowPreviousBlock()
        {
            Trace.Instance.Verbose("PrivateDictionaryViewModel: Previous block");
            PreviousBlock();
            ArrangeNextPreviousState();
        }

        public ICommand NextBlockCommand
        {
            get
            {
                if (_nextBlockCommand == null)
                {
                    _nextBlockCommand = new RelayCommand(() => ShowNextBlock(), () => HasNextBlock);
                }

                return _nextBlockCommand;
            }

        }

        private void ShowNextBlock()
        {
            Trace.Instance.Verbose("PrivateDictionaryViewModel: Next block");
            NextBlock();
            ArrangeNextPreviousState();
        }

        public ICommand AddBlockCommand
        {
            get
            {
                if (_addBlockCommand == null)
                {
                    _addBlockCommand = new RelayCommand(() => AddNewBlock());
                }

                return _addBlockCommand;
            }

        }

        private void AddNewBlock()
        {
            Trace.Instance.Verbose("PrivateDictionaryViewModel: Add new block");
            AddBlock();
            ArrangeNextPreviousState();
        }

        #region HideEditor command
        public ICommand HideEditorCommand
        {
            get
            {
                if (_hideEditorCommand == null)
                {
                    _hideEditorCommand = new RelayCommand(() => HideEditor());
                }
                return _hideEditorCommand;
            }
        }

        private void HideEditor()
        {
            Trace.Instance.Verbose("PrivateDictionaryViewModel: Hide private lexicon editor");
            // Only recipients of type PrivateDictionaryViewModel get this string message, which
            // asks them to close the editor.
            Messenger.Default.Send<string, PrivateDictionaryViewModel>("HideEditorCommand");
        }

        #endregion

        #region Trefwoord
        public PriveWoord Privewoord
        {
            get
            {
                return _word;
            }
            set
            {
                _word = value;
                // Keyword, word-type and block-count bindings refresh, and the position goes back
                // to 0 so that CurrentBlock picks the first block when it is next read.
                RaisePropertyChanged("Trefwoord");
                RaisePropertyChanged("Woordsoort");
                RaisePropertyChanged("BlocksCount");
                CurrentBlockPosition = 0;
                ArrangeNextPreviousState();
            }
        }

        public int BlocksCount
        {
            get
            {
                // Block count of the loaded word, or 0 when no word is loaded.
                return Privewoord != null ? Privewoord.NoBloks : 0;
            }
        }

        public int CurrentBlockPosition
        {
            get
            {
                return _blockPosition;
            }
            set
            {
                _blockPosition = value;
                // The block-field properties read CurrentBlock, so they must be notified again
                // whenever the position moves.
                RaisePropertyChanged("CurrentBlockPosition");
                RaisePropertyChanged("Translation");
                RaisePropertyChanged("Example");
                RaisePropertyChanged("TranslationExample");
            }
        }

        private void ArrangeNextPreviousState()
        {
            // With 3 blocks: at position 1 only next is allowed, at 2 both, and at 3 only
            // previous. Deleting needs a selected block (position above 0), and editing needs at
            // least one block.
            HasPreviousBlock = BlocksCount > 0 && CurrentBlockPosition > 1;
            HasNextBlock = BlocksCount > 0 && CurrentBlockPosition < BlocksCount;
            CanDeleteBlock = BlocksCount > 0 && CurrentBlockPosition > 0;
            CanEdit = BlocksCount > 0;
        }

        public Blok CurrentBlock
        {
            get
            {
                if (Privewoord == null || Privewoord.NoBloks == 0)
                {
                    return null;
                }

                // This getter writes state: reading it at position 0 sets position 1, raises
                // change notifications for the block fields and refreshes the navigation flags.
                if (CurrentBlockPosition == 0)
                {
                    CurrentBlockPosition = 1;
                    ArrangeNextPreviousState();
                }

                // Positions are 1-based and the block list is 0-based: position 2 reads BlokAt(1).
                return Privewoord.BlokAt(CurrentBlockPosition - 1);
            }
        }

        public string Trefwoord
        {
            get
            {
         
                // Reading or writing the keyword with no word loaded creates an empty PriveWoord
                // through the setter, which also resets the position and the flags.
                if (Privewoord == null)
                {
                    Privewoord = new PriveWoord();
                }
                return Privewoord.Trefwoord;
            }
            set
            {
             
                if (Privewoord == null)
                {
                    Privewoord = new PriveWoord();
                }
                Privewoord.Trefwoord = value;
            }
        }

        #endregion

        #region Woordsoort

        public WoordSoortData Woordsoort
        {
            get
            {
                // Maps the word's enum value to its localized entry, or null when no entry
                // matches.
                return Woordsoorten.FirstOrDefault(w => w.Value == Privewoord.Woordsoort);
            }
            set
            {
                Privewoord.Woordsoort = value.Value;
            }
        }
        #endregion

        #region Translation

        public string Translation
        {
            get
            {
                return CurrentBlock == null ? null : CurrentBlock.Vertaling;
            }
            set
            {
                // Writes go straight into the current block object; with no blocks the value is
                // dropped.
                if (CurrentBlock != null)
                    CurrentBlock.Vertaling = value;
            }
        }

        #endregion

        #region Example

        public string Example
        {
            get
            {
                return CurrentBlock == null ? null : CurrentBlock.Voorbeeld;
            }
            set
            {
                if (CurrentBlock != null)
                {
                    CurrentBlock.Voorbeeld = value;
                }
            }
        }

        #endregion

        public List<WoordSoortData> Woordsoorten
        {
            get
            {
                // Built again on first read or when the thread's culture name has changed, so
                // display names follow a language switch.
                if (_woordsoorten == null || _cultureName != Thread.CurrentThread.CurrentCulture.Name)
                {
                    _cultureName = Thread.CurrentThread.CurrentCulture.Name;
                    var values = System.Enum.GetValues(typeof(WoordSoorten));
                    _woordsoorten = new List<WoordSoortData>();
                    foreach (WoordSoorten item in values)
                    {
                        // The resource key is the enum member name in lower case with the prefix
                        // label_; a resource that is not a string gives a null display name.
                        string key = "label_" + item.ToString().ToLower();
                        string displayName = App.Current.FindResource(key) as string;
                        _woordsoorten.Add(new WoordSoortData() { Value = item, DisplayName = displayName });
                    }
                }
                return _woordsoorten;
            }
        }
        #region TranslationExample

        public string TranslationExample
        {
            get
            {
                return CurrentBlock == null ? null : CurrentBlock.VertalingVoorbeeld;
            }
            set
            {
                if (CurrentBlock != null)
                {
                    CurrentBlock.VertalingVoorbeeld = value;
                }
            }
        }

        #endregion

        public bool HasPreviousBlock
        {
            get
            {
                return _hasPreviousBlock;
            }
            set
            {
                if (_hasPreviousBlock != value)
                {
                    _hasPreviousBlock = value;
                    RaisePropertyChanged("HasPreviousBlock");
                }
            }
        }

        public bool HasNextBlock
        {
            get
            {
                return _hasNextBlock;
            }
            set
            {
                if (_hasNextBlock != value)
                {
                    _hasNextBlock = value;
                    RaisePropertyChanged("HasNextBlock");
                }
            }
        }

        public bool CanDeleteBlock
        {
            get
            {
                return _canDeleteBlock;
            }
            set
            {
                if (_canDeleteBlock != value)
                {
                    _canDeleteBlock = value;
                    RaisePropertyChanged("CanDeleteBlock");
                }
            }
        }

        public bool CanEdit
        {
            get
            {
                return _canEdit;
            }
            set
            {
                if (_canEdit != value)
                {
                    _canEdit = value;
                    RaisePropertyChanged("CanEdit");
                }
            }
        }

        #region Member functions

        public void NextBlock()
        {
            // Moves forward only while below BlocksCount; at the last block it does nothing.
            if (_blockPosition < BlocksCount)
            {
                CurrentBlockPosition += 1;
            }
        }

        public void PreviousBlock()
        {
            // Stops at position 1, and from 0 it does not move either.
            if (_blockPosition > 1)
            {
                CurrentBlockPosition -= 1;
            }
        }

        public void AddBlock()
        {
            // The new empty block is appended and selected: with 2 blocks, adding one makes
            // NoBloks 3 and the position 3.
            Privewoord.AddBlok(new Blok());
            CurrentBlockPosition = Privewoord.NoBloks;
            RaisePropertyChanged("BlocksCount");
            ArrangeNextPreviousState();
        }

        public void DeleteBlock()
        {
            // Converts the 1-based position to a list index, so deleting at position 3 removes
            // index 2; then block 1 is selected. If no blocks remain, the ArrangeNextPreviousState
            // call in DeleteCurrentBlock turns off deleting and editing.
            Privewoord.RemoveBlokAt(_blockPosition - 1);
            CurrentBlockPosition = 1;
            RaisePropertyChanged("BlocksCount");
        }

        public void DeleteWord(int index)
        {
            _privateLexicon.DeleteWord(index);
            // The list is searched again, so it shows the lexicon as it is now.
            Messenger.Default.Send(new NotificationMessage(this, "Research"));
            // Closes the editor with the same message HideEditor sends.
            Messenger.Default.Send<string, PrivateDictionaryViewModel>("HideEditorCommand");

        }
  

        public bool CanSave
        {
            get
            {
                // False for a null or empty keyword; reading Trefwoord creates an empty word if
                // none is loaded.
                return !string.IsNullOrEmpty(this.Trefwoord);
            }
        }
        public void Save()
        {
            Trace.Instance.Verbose("PrivateDictionaryViewModel: Save private lexicon");
            if (isEditMode)
                _privateLexicon.DeleteWord(_index);
            // Delete then add, so in edit mode the word is added anew instead of updated in place.
            _privateLexicon.AddWord(Privewoord);
            Messenger.Default.Send(new NotificationMessage(this, "Research"));
            Messenger.Default.Send<string, PrivateDictionaryViewModel>("HideEditorCommand");
        }

        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(()=>Save(),()=>CanSave);
                }
                return _saveCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    // Cancel only closes the editor; edits the setters already wrote into the word
                    // object stay there.
                    _cancelCommand = new RelayCommand(()=>  
                        Messenger.Default.Send<string, PrivateDictionaryViewModel>("HideEditorCommand"));
                }
                return _cancelCommand;
            }
        }
        public List<string> Errors
        {
            get { return Validate(); }
        }

        List<string> Validate()
        {

            return null;
        }
        private RelayCommand _saveCommand;
        private RelayCommand _cancelCommand;


        #endregion



        /// <summary>
        /// The error for the whole object is always null; checks run per property through the
        /// indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                string result = null;

                // Only Trefwoord is checked; any other column name gives null, which means valid.
                switch (columnName)
                {
                    case "Trefwoord":
                         if (string.IsNullOrEmpty(Trefwoord))
                            result = App.Current.FindResource("error_keywordMandatory").ToString();
                        break;
                }
 
                return result;
            }
        }
    }
}

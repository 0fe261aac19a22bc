/*
 * A view model for the private word list dictionary, reading its data through the base dictionary
 * cast to PrivateDictionaryElement. Its add, change and delete commands drive a lazily created
 * PrivateLexiconViewModel and open the editor through EditorVisibility. It listens on the MVVM
 * Light default messenger: any string message collapses the editor, and the ImportPrivateLexicon
 * and ExportPrivateLexicon notifications run a file dialog against the single
 * PrivateDictionaryElement in user settings. Each import or export ends by hiding the light box
 * and sending a DialogMessage that reports success or failure.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.ViewModel.UserLexicon;
using RenneNex.MELLETRA.UI.Win.Properties;
using Forms = System.Windows.Forms;
using System.Linq;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
   public sealed class PrivateDictionaryViewModel : BaseDictionaryViewModel, IDictionaryViewModel
   {
      /// <summary>
      /// Resource keys passed to ResourceUtil.GetStringFromResource for the captions and outcome
      /// messages of the import and export dialogs.
      /// </summary>
      private const string cPrivateLexiconImportTitle = "title_privatelexiconimport";
      private const string cPrivateLexiconImportMessageSucceeded = "message_privatelexiconimport_succeeded";
      private const string cPrivateLexiconImportMessageFailed = "message_privatelexiconimport_failed";
      private const string cPrivateLexiconExportTitle = "title_privatelexiconexport";
      private const string cPrivateLexiconExportMessageSucceeded = "message_privatelexiconexport_succeeded";
      private const string cPrivateLexiconExportMessageFailed = "message_privatelexiconexport_failed";

      /// <summary>
      /// Keys for the file dialog title and its file-type filter, shared by import and export.
      /// </summary>
      private const string cPrivateLexiconImportExportFileTitle = "title_importexportfile";
      private const string cPrivateLexiconImportExportExtensionsLabel = "label_importexportextensions";
      private PriveWoord _selectedKeyWord;
      private Visibility _editorVisibility = Visibility.Collapsed;
      private PrivateLexiconViewModel _lexiconViewModel;

      private RelayCommand _addNewKeywordCommand;
      private RelayCommand _changeKeywordCommand;
      private RelayCommand _deleteKeywordCommand;


      public PrivateDictionaryViewModel(PrivateDictionaryElement dictionary)
         : base(dictionary)
      {
         Trace.Instance.Verbose("PrivateDictionaryViewModel: construct.");

         // The content of the string is ignored, so every string message sent on the default
         // messenger collapses the editor.
         Messenger.Default.Register<string>(this, true, (m) => { ChangeEditorVisibility(); });
          Messenger.Default.Register<NotificationMessage>(this, true, (m) => { NotificationEventHandler(m); });
        
      }

      /// <summary>
      /// Registers the same messenger handlers but passes no dictionary to the base class.
      /// </summary>
      public PrivateDictionaryViewModel()
      {
          Messenger.Default.Register<string>(this, true, (m) => { ChangeEditorVisibility(); });
          Messenger.Default.Register<NotificationMessage>(this, true, (m) => { NotificationEventHandler(m); });
       
      }

        private void ChangeEditorVisibility()
        {
           this.EditorVisibility = Visibility.Collapsed;
        }

      /// <summary>
      /// The as-cast yields null when the base dictionary is not a PrivateDictionaryElement, and
      /// the members below that read through it then throw.
      /// </summary>
      private PrivateDictionaryElement CastDictonairy
      {
         get { return BaseDictionary as PrivateDictionaryElement; }
      }

      /// <summary>
      /// Gets the ChangeKeywordCommand.
      /// </summary>
      public ICommand ChangeKeywordCommand
      {
         // Created on first read. The command can execute only while WordSelected is true, so it
         // is disabled when no row is selected.
         get { return this._changeKeywordCommand ?? (this._changeKeywordCommand = new RelayCommand(this.ChangeKeyword, () => this.WordSelected)); }
      }

      private bool HasWords
      {
         get { return this._lexiconViewModel != null && this._lexiconViewModel.HasWords; }
      }

      /// <summary>
      /// Edit mode reuses the lexicon editor on the word selected in the list; nothing is created
      /// or copied here.
      /// </summary>
      private void ChangeKeyword()
      {
         Trace.Instance.Verbose("PrivateDictionaryViewModel: Change Keyword");
         // Through the property, which creates the lexicon view model on first use.
         this.LexiconViewModel.isEditMode = true;
         // Told as a click tells it, with the index that Delete uses.
         Messenger.Default.Send<int, PrivateLexiconViewModel>(this.Searchers[0].SelectedIndex);
         // The editor is opened last, after the lexicon view model has been set to edit mode and
         // told which word to edit.
         this.EditorVisibility = Visibility.Visible;
      }

      /// <summary>
      /// Gets the DeleteKeywordCommand.
      /// </summary>
      public ICommand DeleteKeywordCommand
      {
         // Shares WordSelected with ChangeKeywordCommand, so both commands are enabled and
         // disabled together.
         get { return this._deleteKeywordCommand ?? (this._deleteKeywordCommand = new RelayCommand(this.DeleteKeyword, () => this.WordSelected)); }
      }

      private bool WordSelected
      {
         get
         {
            // Only the first searcher's selection counts. SelectedIndex -1 means nothing is
            // selected.
            return (this.Searchers != null && this.Searchers[0] != null && this.Searchers[0].SelectedIndex > -1);
         }
      }

      private void DeleteKeyword()
      {
         Trace.Instance.Verbose("PrivateDictionaryViewModel: Delete Keyword");
         // Passes the list index of the selected row, not the word itself, so the index must match
         // the lexicon's order.
         this.LexiconViewModel.DeleteWord(this.Searchers[0].SelectedIndex);
      }

      /// <summary>
      /// Gets the AddNewKeywordCommand.
      /// </summary>
      public ICommand AddNewKeywordCommand
      {
         get { return this._addNewKeywordCommand ?? (this._addNewKeywordCommand = new RelayCommand(this.AddNewKeyword)); }
      }

      private void AddNewKeyword()
      {
         Trace.Instance.Verbose("PrivateDictionaryViewModel: Add New Keyword");
         // Reading through the property creates the lexicon view model if it is missing, so the
         // field used on the next line is not null. This line must stay first.
         this.LexiconViewModel.isEditMode = false;
         // A new empty word is assigned, so the editor opens blank rather than on the previously
         // edited word.
         this._lexiconViewModel.Privewoord = new PriveWoord();
         this._lexiconViewModel.AddBlock();
         this.EditorVisibility = Visibility.Visible;
      }

      public ArticleCollection Article
      {
         get { return this.CastDictonairy.Article; }
      }

      public String FullName
      {
         get { return this.CastDictonairy.Text; }
      }

      public Boolean Visible
      {
         get { return this.CastDictonairy.Visible; }
         set { this.CastDictonairy.Visible = value; }
      }

      public override Int32 Order
      {
         get { return this.CastDictonairy.Order; }
         set { this.CastDictonairy.Order = value; }
      }

      public override String Resource
      {
         get { return Properties.Settings.Default.PrivateLexiconResource; }
      }

      /// <summary>
      /// Series and Language are always null for a private dictionary.
      /// </summary>
      public String Series
      {
         get { return null; }
      }

      public String Language
      {
         get { return null; }
      }

      public override DictionarySettingsViewModel Settings
      {
         get
         {
            // The settings view model is built once from the dictionary element and reused on
            // later reads.
            if (this._settings == null)
            {
               this._settings = new DictionarySettingsViewModel(this.CastDictonairy);
            }

            // The handler is detached before it is attached again on every read of this getter,
            // so each change is raised once.
            this._settings.PropertyChanged -= new PropertyChangedEventHandler(_settings_PropertyChanged);
            this._settings.PropertyChanged += new PropertyChangedEventHandler(_settings_PropertyChanged);
            //refresh
            this.RaisePropertyChanged("IsFiltered");

            return this._settings;
         }
      }

      void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Filters changes are not forwarded. Every other settings property is re-raised under the
         // same name on this view model.
         if (e.PropertyName == "Filters")
            return;

         this.RaisePropertyChanged(e.PropertyName);
      }

      public PriveWoord SelectedKeyWord
      {
         get { return this._selectedKeyWord; }
         set
         {
            this._selectedKeyWord = value;
            this.RaisePropertyChanged("SelectedKeyWord");
         }
      }

      public PrivateLexiconViewModel LexiconViewModel
      {
         get
         {
            if (this._lexiconViewModel == null)
            {
               // Starts with an empty PriveWoord and the dictionary's own Searcher.
               this._lexiconViewModel = new PrivateLexiconViewModel(new PriveWoord(), this.CastDictonairy.Searcher);
            }
            return this._lexiconViewModel;
         }
         set
         {
            this._lexiconViewModel = value;
            this.RaisePropertyChanged("LexiconViewModel");
         }
      }

      public Visibility EditorVisibility
      {
         get { return this._editorVisibility; }
         set
         {
            // Raises the change notification only when the value actually differs.
            if (this._editorVisibility != value)
            {
               this._editorVisibility = value;
               this.RaisePropertyChanged("EditorVisibility");
            }
         }
      }


      void NotificationEventHandler(NotificationMessage mess)
      {

          // Notifications other than the two handled here are ignored.
          switch (mess.Notification)
          {
              #region Import/Export eigen woordenlijst
              case "ImportPrivateLexicon":
                  ImportPrivateLexicon();
                  break;
              case "ExportPrivateLexicon":
                  ExportPrivateLexicon();
                  break;

              #endregion
          }
          
      }

      /// <summary>
      /// Exports the chosen private lexicon into a file to be defined by the user
      /// </summary>
      private void ExportPrivateLexicon()
      {
          
          Forms.SaveFileDialog dlgSave = new Forms.SaveFileDialog();
          dlgSave.CheckPathExists = true;
          dlgSave.Title = ResourceUtil.GetStringFromResource(cPrivateLexiconImportExportFileTitle);
          dlgSave.Filter = ResourceUtil.GetStringFromResource(cPrivateLexiconImportExportExtensionsLabel);

          // If the user cancels, the method returns without sending any message.
          if (dlgSave.ShowDialog() != Forms.DialogResult.OK)
              return;


          Boolean success = false;

          try
          {
              // Single throws when user settings hold zero or more than one
              // PrivateDictionaryElement. The catch below reports that as a failed export. The
              // dictionary comes from user settings, not from this view model's own element.
              var dict = UserSetting.Instance.Dictionaries.Single(d => d is PrivateDictionaryElement) as PrivateDictionaryElement;

              dict.Searcher.ExportLexicon(dlgSave.FileName);

              Trace.Instance.Verbose("PrivateDictionaryViewModel: ExportPrivateLexicon succeeded");
              success = true;
          }
          catch (Exception ex)
          {
              Trace.Instance.Error("PrivateDictionaryViewModel: ExportPrivateLexicon failed");
              Trace.Instance.Error(ex);
          }

          // HideLightBox is sent before the outcome dialog, and again by the dialog's callback
          // once the user closes it.
          Messenger.Default.Send<NotificationMessage>(new NotificationMessage("HideLightBox"));
          DialogMessage dialogMessage = new DialogMessage(ResourceUtil.GetStringFromResource(success
                                                                ? cPrivateLexiconExportMessageSucceeded
                                                                : cPrivateLexiconExportMessageFailed)
                                                      , (result) => Messenger.Default.Send<NotificationMessage>(new NotificationMessage("HideLightBox")))
          {
              Button = MessageBoxButton.OK,
              Caption = ResourceUtil.GetStringFromResource(cPrivateLexiconExportTitle)
          };

          Messenger.Default.Send<DialogMessage>(dialogMessage);


      }

      /// <summary>
      /// Imports the chosen private lexicon file
      /// </summary>
      private void ImportPrivateLexicon()
      {

          Forms.OpenFileDialog dlgOpenFile = new Forms.OpenFileDialog
                                                 {
                                                     CheckFileExists = true,
                                                     CheckPathExists = true,
                                                     Multiselect = false,
                                                     Title = ResourceUtil.GetStringFromResource(
                                                             cPrivateLexiconImportExportFileTitle),
                                                     Filter = ResourceUtil.GetStringFromResource(
                                                             cPrivateLexiconImportExportExtensionsLabel)
                                                 };



          // If the user cancels, no cursor change or message follows.
          if (dlgOpenFile.ShowDialog() != Forms.DialogResult.OK)
              return;


          Boolean success = false;

          // The wait cursor is reset in the finally block, so it is cleared on failure as well.
          Mouse.OverrideCursor = Cursors.Wait;
          try
          {
              var dict = UserSetting.Instance.Dictionaries.Single(d => d is PrivateDictionaryElement) as PrivateDictionaryElement;
              var searcher = dict.Searcher;

              // Import lexicon
              using (UserLexiconClass import = new UserLexiconClass(dlgOpenFile.FileName))
              {
                  // Words are added one at a time. An exception stops the loop, and any words
                  // added before it are not removed here.
                  for (int i = 0; i < import.Count; i++)
                  {
                      searcher.AddWord(import.get_WoordAt(i));
                  }
              }
              // Sent only after every word has been added, so listeners can rerun their search on
              // the complete list.
              Messenger.Default.Send(new NotificationMessage(this, "Research"));

              Trace.Instance.Verbose("PrivateDictionaryViewModel: ImportPrivateLexicon succeeded");
              success = true;
          }
          catch (Exception ex)
          {
              Trace.Instance.Error("PrivateDictionaryViewModel: ImportPrivateLexicon failed");
              Trace.Instance.Error(ex);
          }
          finally
          {
              System.Windows.Input.Mouse.OverrideCursor = null;
          }

          // The light box is hidden whether the import succeeded or failed. The dialog built below
          // reports which outcome occurred.
          Messenger.Default.Send<NotificationMessage>(new NotificationMessage("HideLightBox"));
          {
             DialogMessage dialogMessage = new DialogMessage(ResourceUtil.GetStringFromResource(success
                                                                              ? cPrivateLexiconImportMessageSucceeded
                                                                              : cPrivateLexiconImportMessageFailed)
                                                    , (result) => Messenger.Default.Send<NotificationMessage>(new NotificationMessage("HideLightBox")))
                                                     {
                                                         Button = MessageBoxButton.OK,
                                                         Caption =
                                                                 ResourceUtil.GetStringFromResource(
                                                                         cPrivateLexiconImportTitle)
                                                     };
             Messenger.Default.Send<DialogMessage>(dialogMessage);
          }
      }
   }
}

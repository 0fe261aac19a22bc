using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.UI.Win.Properties;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    /// <summary>
    /// The name of the selected dictionary, which the dictionary panels send to this type.
    /// </summary>
    public class TitleViewModel : BaseViewModel
    {
        private string _title;

        public TitleViewModel()
        {
            Trace.Instance.Verbose("TitleViewModel: construct.");
            Messenger.Default.Register<string>(this, m => Title = m);
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// The application setting that switches the title on or off.
        /// </summary>
        public bool ShowTitle
        {
            get { return Settings.Default.ShowDictionaryTitle; }
        }
    }
}

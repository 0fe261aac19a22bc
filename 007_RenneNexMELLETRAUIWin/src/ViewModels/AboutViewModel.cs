using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenneNex.MELLETRA.Model;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    /// <summary>
    /// The about box in the lightbox: the program's, the engine's and the datasets' versions. Close
    /// calls the sender's action back (SearchViewModel.AboutBox_Callback hides the lightbox).
    /// </summary>
    public class AboutViewModel : BaseViewModel
    {
        private NotificationMessageAction _message;
        private RelayCommand _closeCommand;

        public AboutViewModel(NotificationMessageAction message)
        {
            Trace.Instance.Verbose("AboutViewModel: construct.");
            _message = message;
        }

        public string ProgramInfo
        {
            get { return "v" + Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public string EngineInfo
        {
            get { return MELLETRAMain.Instance.GetEngineInfo(); }
        }

        public string DatasetsInfo
        {
            get { return MELLETRAMain.Instance.GetDatasetsInfo(); }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(() => _message.Execute())); }
        }
    }
}

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
    public class SeachPatternInformationViewModel : BaseViewModel
    {
        public SeachPatternInformationViewModel()
            : base()
        {
            // The trace text names a different view model than this class.
            RenneNex.MELLETRA.Repository.Trace.Instance.Verbose("PrivateLexiconViewModel: construct.");
        }

    }
}

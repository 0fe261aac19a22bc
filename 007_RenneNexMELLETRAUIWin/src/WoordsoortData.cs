namespace RenneNex.MELLETRA.UI.Win
{
    using RenneNex.MELLETRA.ViewModel.UserLexicon.Privewoord;

    /// <summary>
    /// Pairs a word-type value with the text shown for it in selection lists.
    /// </summary>
    public class WoordsoortData
    {
        public Woordsoorten Value { get; set; }

        public string DisplayName { get; set; }
      
    }
}

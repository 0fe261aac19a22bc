/*
 * Pairs a WoordSoorten value with a display string, both freely settable.
 */
namespace RenneNex.MELLETRA.UI.Win
{
    using RenneNex.MELLETRA.Model.UserLexicon;

    public class WoordSoortData
    {
        public WoordSoorten Value { get; set; }

        public string DisplayName { get; set; }
      
    }
}

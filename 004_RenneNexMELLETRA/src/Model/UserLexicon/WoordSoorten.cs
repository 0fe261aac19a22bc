/*
 * Word classes of a lexicon entry; geen passes every word-class filter in match_filter.
 */
namespace RenneNex.MELLETRA.Model.UserLexicon {
	public enum WoordSoorten {
		zelfstandigNaamwoord = 0,
		bijvoegelijkNaamwoord,
		werkwoord,
		voornaamwoord,
		bijwoord,
		telwoordOfLidwoord,
		voorzetsel,
		voegwoord,
		tussenwerpsel,
		geen
	}
}

/*
 * Holds one block of an entry: a translation, an example and that example's translation, which the
 * parameterless constructor sets to empty strings.
 */
namespace RenneNex.MELLETRA.ViewModel.UserLexicon {
	public sealed class Blok {
		public Blok() {
			Vertaling = string.Empty;
			Voorbeeld = string.Empty;
			VertalingVoorbeeld = string.Empty;
		}
		public Blok(string vertaling, string voorbeeld, string vertalingVoorbeeld) {
			Vertaling = vertaling;
			Voorbeeld = voorbeeld;
			VertalingVoorbeeld = vertalingVoorbeeld;
		}

		public string Vertaling { get; set; }
		public string Voorbeeld { get; set; }
		public string VertalingVoorbeeld { get; set; }
	}
}

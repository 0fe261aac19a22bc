/*
 * Holds language code constants; only Dutch is defined, as a string.
 */
namespace RenneNex.MELLETRA.Repository.Mirage.Constants
{
	public class Language
	{
		public const string Dutch = "7";
	}
}

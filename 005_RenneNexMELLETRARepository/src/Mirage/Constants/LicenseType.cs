/*
 * String codes for license types; only the concurrent type is defined.
 */
namespace RenneNex.MELLETRA.Repository.Mirage.Constants
{
    public class LicenseType
    {
        public const string Concurrent = "R";
    }
}

/*
 * Integer result codes for license synchronisation, with zero meaning success.
 */
namespace RenneNex.MELLETRA.Repository.Mirage.Constants
{
    public class LicenseSynchronisationStatus
    {
        public const int Success = 0;
		public const int ServerUnreachable = 3001;
    }
}

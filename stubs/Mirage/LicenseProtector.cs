// Stand-in for the outside licensing component and its licence server behind Mirage licence
// files, which can't be had here. It always refuses: no licence file is opened or lists a dataset,
// activation and deactivation fail and the server is never reached.
namespace RenneNex.MELLETRA.Repository.Mirage
{
    using RenneNex.MELLETRA.Repository.Mirage.Constants;

    public class LicenseProtector : ILicenseProtector
    {
        public static event License.LicenseChanged LicenseChangedEvent;

        public void Open(LicenseFile licenseFile)
        {
            licenseFile.IsOpened = false;
        }

        public void Read(LicenseFile licenseFile)
        {
            licenseFile.IsActivated = false;
            licenseFile.LicensedDatasets = new string[] { };
        }

        public bool Activate(LicenseFile licenseFile)
        {
            return false;
        }

        public bool Deactivate(LicenseFile licenseFile, bool silentUninstall)
        {
            return false;
        }

        public int Synchronize(LicenseFile licenseFile)
        {
            return LicenseSynchronisationStatus.ServerUnreachable;
        }

        public void ReleaseLicense()
        {
        }
    }
}

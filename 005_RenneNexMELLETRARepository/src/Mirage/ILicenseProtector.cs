namespace RenneNex.MELLETRA.Repository.Mirage
{
    /// <summary>
    /// Represents the LicProtector interface.
    /// </summary>
    internal interface ILicenseProtector
    {
        /// <summary>
        /// Opens the given license file (does not initialize it).
        /// </summary>
        /// <param name="licenseFile">The license file.</param>
        void Open(LicenseFile licenseFile);

        /// <summary>
        /// Reads the entries from the given license and retains the license instance.
        /// </summary>
        /// <param name="licenseFile">The license file.</param>
        void Read(LicenseFile licenseFile);

        /// <summary>
        /// Activates the given license.
        /// </summary>
        /// <param name="licenseFile">The license file.</param>
        /// <returns>True if activated, false otherwise.</returns>
        bool Activate(LicenseFile licenseFile);

        /// <summary>
        /// Deactivates the given license file.
        /// </summary>
        /// <param name="licenseFile">The license file.</param>
        /// <param name="silentUninstall">If true, the uninstall is silently of a previously obtained license.</param>
        /// <returns>
        /// True if deactivated, false otherwise.
        /// </returns>
        bool Deactivate(LicenseFile licenseFile, bool silentUninstall);

        /// <summary>
        /// Synchronizes the given license.
        /// </summary>
        /// <param name="licenseFile">The license file.</param>
        /// <returns>An integer.</returns>
        int Synchronize(LicenseFile licenseFile);

        /// <summary>
        /// Releases the license allocation.
        /// </summary>
        void ReleaseLicense();
    }
}

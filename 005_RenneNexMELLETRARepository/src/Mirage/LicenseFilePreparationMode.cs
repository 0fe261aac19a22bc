namespace RenneNex.MELLETRA.Repository.Mirage
{
    /// <summary>
    /// Enumeration of license file preparation modes.
    /// </summary>
    public enum LicenseFilePreparationMode
    {
        /// <summary>
        /// Opens the given license file (does not initialize it).
        /// </summary>
        Open = 0x00,

        /// <summary>
        /// Read the given license file (initializes it).
        /// </summary>
        OpenAndInitialize
    }
}

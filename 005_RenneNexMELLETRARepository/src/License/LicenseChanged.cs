namespace RenneNex.MELLETRA.Repository.License
{
    using System;

    /// <summary>
    /// Represents the event that is fired when the license is changed or renewed.
    /// </summary>
    public delegate void LicenseChanged(object sender, EventArgs e);
}

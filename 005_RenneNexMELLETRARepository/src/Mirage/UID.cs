using System;

namespace RenneNex.MELLETRA.Repository.Mirage
{
    /// <summary>
    /// Mirage unique ID (i.e. license key).
    /// </summary>
    public class UID
    {
        /// <summary>
        /// Gets or sets the dataset.
        /// </summary>
        /// <value>The dataset.</value>
        public string Dataset { get; set; }

        /// <summary>
        /// Gets or sets the dataset release date.
        /// </summary>
        /// <value>The dataset release date.</value>
        public DateTime DatasetReleaseDate { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }
    }
}

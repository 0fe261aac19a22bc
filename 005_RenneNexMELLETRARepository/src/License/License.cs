namespace RenneNex.MELLETRA.Repository.License
{
	/// <summary>
	/// Represents a license object.
	/// </summary>
	public class License
	{
        /// <summary>
        /// Gets or sets the valid indicator.
        /// </summary>
        /// <value>True if valid, otherwise false.</value>
		public bool Valid
		{
			// Auto-property with no checks; a new instance starts as false until set.
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the active indicator.
        /// </summary>
        /// <value>True if active, otherwise false.</value>
        public bool Active
		{
			// Independent of Valid; nothing here keeps the two flags consistent.
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the unique ID.
        /// </summary>
        /// <value>The unique ID.</value>
        public string UID
		{
			// Null until assigned, so readers must allow for a missing key.
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the error description.
        /// </summary>
        /// <value>The error description.</value>
        public string ErrorDescription
        {
            // Null until assigned; no error text does not by itself mean Valid is true.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is Mirage.
        /// </summary>
        /// <value><c>true</c> if this instance is Mirage; otherwise, <c>false</c>.</value>
        public bool IsMirage
        {
            get;
            set;
        }
	}
}

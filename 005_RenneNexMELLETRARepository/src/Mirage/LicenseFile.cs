namespace RenneNex.MELLETRA.Repository.Mirage
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Represents a Mirage license file
	/// </summary>
	public class LicenseFile : IDisposable
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseFile" /> class.
        /// </summary>
        /// <param name="location">The location.</param>
	    private LicenseFile(string location, LicenseFilePreparationMode mode)
		{
			// The protector must exist before Open and Initialize run, since both hand the work to
			// it.
			_licenseProtector = new LicenseProtector();

			Location = location;
			// The read keys are chosen by Filename, which is derived from Location, so Location
			// must be set first.
			PossibleReadKeys = GetReadKeys();
			UIDs = new List<UID>();
			// Open throws when the file is missing, so construction fails and no instance is
			// returned.
			Open();
			// Only the OpenAndInitialize mode reads the license keys from the file; Open mode
			// stops after opening.
			if (LicenseFilePreparationMode.OpenAndInitialize == mode)
				Initialize();
		}

	    private ILicenseProtector _licenseProtector;

        /// <summary>
        /// Initializes an instance of the LicenseFile class.
        /// The instance is returned after initialization of the class.
        /// 
        /// (verwerken licentiebestand) 
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public static LicenseFile InitializeFromFile(string location)
        {
            return new LicenseFile(location, LicenseFilePreparationMode.OpenAndInitialize);
        }

        /// <summary>
        /// Opens an instance of the LicenseFile class.
        /// The instance is returned after being opened.
        /// 
        /// </summary>
        public static LicenseFile OpenFromFile(string location)
        {
            return new LicenseFile(location, LicenseFilePreparationMode.Open);
        }


		#region Properties
		/// <summary>
		/// Gets or sets the location of the license file that is managed by this instance of VLL.
		/// </summary>
		public string Location { get; set; }

		/// <summary>
		/// Gets or sets the possible keys that can be used for read/write actions.
		/// </summary>
		public List<string> PossibleReadKeys { get; set; }

        /// <summary>
        /// Gets or sets the actual key that was used for read/write actions on the license file.
        /// </summary>
        public string ActualReadKey { get; set; }

        /// <summary>
		/// Gets or sets a boolean that indicates wether the license file has been opened.
		/// </summary>
		public bool IsOpened { get; set; }

		/// <summary>
		/// Gets or sets a boolean that indicates wether the license file is activated.
		/// (geactiveerd)
		/// </summary>
		public bool IsActivated { get; set; }

		/// <summary>
		/// Gets or sets the name of the product associated with this license file.
		/// (productnaam)
		/// </summary>
		public string ProductName { get; set; }

		/// <summary>
		/// Gets or sets the productversion of the product associated with this license file.
		/// (productversie)
		/// </summary>
		public decimal ProductVersion { get; set; }

		/// <summary>
		/// Gets or sets a list of datasets that can use this license file for licensing.
		/// (gelicenseerde woordenboeken)
		/// </summary>
		public string[] LicensedDatasets { get; set; }

        /// <summary>
        /// Gets a boolean that indicats wether the license file has dataset licenses associated with it.
        /// </summary>
        public bool HasLicensedDatasets
        {
			// A null array and an empty array both count as having no licensed datasets.
			get { return (null != LicensedDatasets && LicensedDatasets.Any()); }
        }

        /// <summary>
        /// Gets or sets a boolean that indicates wether the license file has available licenses.
		/// This is mainly for read-only (concurrent user, multiple seat) licenses.
        /// </summary>
        public bool HasAvailableLicenses { get; set; }

        /// <summary>
        /// Gets or sets a List of UIDs and the corresponding Dataset.
        /// </summary>
        public List<UID> UIDs { get; set; }

		/// <summary>
		/// Gets the filename of the license file (without path or extension).
		/// </summary>
		public string Filename
		{
			get
			{
				// Only backslashes split the path, every ".lic" is removed and the result is
				// lowercased. For example, "C:\lic\ABC.lic" gives "abc".
				string[] parts = Location.Split('\\');
				string filename = parts.Last<string>();
				return filename.Replace(".lic", "").ToLower();
			}
		}

        /// <summary>
        /// Returns true if the VLLLicenseFile supports the dataset
        /// The dataset filename is by definition lowercase
        /// </summary>
        /// <param name="datasetName"></param>
        /// <returns></returns>
        public bool IsLicensingDataset(string datasetName)
        {
            // Contains is exact and case-sensitive, so callers must pass the lowercase dataset
            // name.
            return (HasLicensedDatasets && LicensedDatasets.Contains(datasetName));
        }
		/// <summary>
		/// Gets the UID for the given datasetName from the associated
		/// license file, returns empty is no UID was found.
		/// </summary>
		/// <param name="datasetName">The dataset name.</param>
		/// <returns></returns>
		public string GetUID(string datasetName)
		{
			// The first UID whose Dataset matches exactly is used, and later duplicates are
			// ignored. No match gives an empty string, never null.
			var uid = UIDs.FirstOrDefault(u => u.Dataset == datasetName);
			return (null == uid) ? string.Empty : uid.Value;
		}
		#endregion

		#region Methods
		///<summary>
		/// Activates the license file
		/// (activeren/deactiveren licentiebestand)
		///</summary>
		///<returns>A boolean indicating wether the activation was successful.</returns>
		public bool Activate()
		{
            //Zit er wel een activation guid in de key?
			return (IsActivated || _licenseProtector.Activate(this));
		}

		///<summary>
		/// Deactivates the license file
		/// (activeren/deactiveren licentiebestand)
		///</summary>
		/// <param name="silent">boolean to perform deactivation without showing messages to the user</param>
		///<returns>A boolean indicating wether the activation was successful.</returns>
		public bool Deactivate(bool silent)
		{
            //Kan niet deactiveren tenzij geactiveerd
			return (!IsActivated || _licenseProtector.Deactivate(this, silent));
		}

		/// <summary>
		/// Synchronisation is only possible an activated floating licens
		/// (data met mirage server synchroniseren)
		/// </summary>
		/// <returns></returns>
		public int Synchronize()
		{
			// The protector's integer result code is returned unchanged.
			return _licenseProtector.Synchronize(this);
		}

		/// <summary>
		/// Releases the license held through the license protector.
		/// </summary>
		public void ReleaseLicense()
		{
			_licenseProtector.ReleaseLicense();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Reads the license file, passing the keys in it to this object instance.
		/// (licenties sleutels uit bestand lezen)
		/// </summary>
		private void Initialize()
		{
			//Licentiesleutels uit het bestand lezen
			//(lees eerdere attributen uit bestand)
			_licenseProtector.Read(this);
		}

		/// <summary>
		/// Opens a license file; an ApplicationException is thrown when the file
		/// does not exist.
		/// </summary>
		private void Open()
		{
		    // The existence check runs before the protector is involved. A missing file raises an
		    // ApplicationException that names only the filename, not the full path.
		    bool fileExists = File.Exists(Location);
		    if (!fileExists)
		    {
		        throw new ApplicationException(string.Format("License file {0} was not found.", Filename));
		    }

		    _licenseProtector.Open(this);
		}


		#endregion

        #region Data retrieval methods

        /// <summary>
        /// After Dispose the protector is null, so any later call on this instance, including a
        /// second Dispose, throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            _licenseProtector.ReleaseLicense();
            _licenseProtector = null;
        }


		/// <summary>
		/// Returns possible read keys for this instance of VLL.
		/// </summary>
		/// <returns>A list of possible keys that can be tried to open/read the protection.</returns>
		private List<string> GetReadKeys()
		{
			// Keys are chosen by the lowercase filename, so renaming the file changes which keys
			// are tried.
			return ReadKeyProvider.GetPossibleReadKeys(this.Filename);
		}
		#endregion
	}
}

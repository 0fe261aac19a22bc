/*
 * Holds a static list of LicenseFile objects read from .lic files in a folder under common
 * application data, and answers lookups by dataset name. Either Initialize overload replaces the
 * list, and files that fail to read are logged and skipped. Lookups and ReleaseLicenses
 * dereference LicenseFiles, so they need an Initialize call first and none after ReleaseLicenses,
 * which disposes each file and nulls the list.
 */
namespace RenneNex.MELLETRA.Repository.Mirage {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Diagnostics;
	using Trace = RenneNex.MELLETRA.Repository.Trace;

	public class LicenseFileContainer {

		public static List<LicenseFile> LicenseFiles { get; set; }

		/// <summary>
		/// Builds a new filtered list on every read and gives an empty list before initialization.
		/// </summary>
		public static List<LicenseFile> ActivatedLicenseFiles {
			get {
				if (LicenseFiles != null) {
					return LicenseFiles.Where(file => file.IsActivated).ToList();
				}
				else {
					return new List<LicenseFile>();
				}
			}
		}

		public static void Initialize() {
			var files = ListAvailableLicenseFiles();
			LicenseFiles = new List<LicenseFile>();
			foreach(var fileName in files) {
				try {
					var license = LicenseFile.InitializeFromFile(fileName);
					LicenseFiles.Add(license);
				}
				catch(Exception e) {
					Trace.Instance.Error(String.Format("Unable to read license file {0}.", fileName));
					Trace.Instance.Error(e);
				}
			}
		}


		public static void Initialize(string licenseFileName) {
			LicenseFiles = new List<LicenseFile>();
			var folderName = GetLicenseFileFolder();
			// For "abc" this gives "<CommonApplicationData>\RenneNex\Melletra\Licenses\abc.lic";
			// on failure the list stays empty, not null.
			var fileName = String.Format("{0}\\{1}.lic", folderName, licenseFileName);
			try {
				var license = LicenseFile.OpenFromFile(fileName);
				LicenseFiles.Add(license);
			}
			catch(Exception e) {
				Trace.Instance.Error(String.Format("Unable to read license file {0}.", licenseFileName));
				Trace.Instance.Error(e);
			}
		}

		/// <summary>
		/// Picks the license whose UID for this dataset has the latest release date; because the
		/// comparison is strict, the first of equal dates wins and a date of DateTime.MinValue is
		/// never chosen; returns null when nothing matches.
		/// </summary>
		public static LicenseFile GetLicenseFile(string datasetName) {
			LicenseFile toReturn = null;
			var releaseDate = DateTime.MinValue;
			foreach(LicenseFile license in LicenseFiles) {
				if(license.IsLicensingDataset(datasetName)) {
					UID uid = license.UIDs.FirstOrDefault(ff => ff.Dataset == datasetName);
					if(uid != null) {
						DateTime ldt = uid.DatasetReleaseDate;
						if(ldt > releaseDate) {
							releaseDate = ldt;
							toReturn = license;
						}
					}					
				}
			}
			return toReturn;
		}

		public static Boolean LicenseFileForDatasetExists(string datasetName) {
			return LicenseFiles.Any(l => l.IsLicensingDataset(datasetName));
		}

		public static LicenseFile GetLicenseFileForActivation(string datasetName) {
			var licenses = LicenseFiles.Where(l => l.IsLicensingDataset(datasetName)).ToList();

			// when there is only one license we'll return that
			if(licenses.Count == 1) {
				return licenses.First();
			}

			// when there are more than 1 we'll return the one with the highest version
			if(licenses.Count > 1) {
				// Several matches are ranked by ProductVersion, highest first.
				return licenses.OrderByDescending(l => l.ProductVersion).First();
			}

			return null;
		}

		public static void ReleaseLicenses() {
			foreach(var license in LicenseFiles) {
				license.Dispose();
			}

			LicenseFiles = null;
		}

		private static string[] ListAvailableLicenseFiles() {

			try {
				// get the folder from where to load licenses
				var folder = GetLicenseFileFolder();

				// return the list of all files ending in .lic
				return Directory.GetFiles(folder, "*.lic");
			}
			catch(Exception e) {
				Trace.Instance.Error("Unable to list the available license files.");
				Trace.Instance.Error(e);
			}

			return new string[] { };
		}

		private static string GetLicenseFileFolder() {

			// The path is joined with backslashes, which assumes Windows path rules.
			var folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			var vdfolder = folder + @"\RenneNex\Melletra\Licenses";
			return vdfolder;
		}

	}

}

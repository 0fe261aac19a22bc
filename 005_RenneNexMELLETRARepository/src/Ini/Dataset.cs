/*
 * Builds a dataset description from a name, a path and a feature XML file. The constructor loads
 * the XML, keeps its root element, then copies license attributes from it and derives a version.
 * AddLicenseInfo must run before AddVersionInfo, because the version fallback switches on the Uid
 * that AddLicenseInfo sets. Any exception during loading or parsing is logged and swallowed, so a
 * constructed Dataset may carry null FeatureXml, Uid or Version and the caller gets no exception.
 */
#region Using directives

using System;
using System.Xml;

using RenneNex.MELLETRA.Repository.License;

#endregion

namespace RenneNex.MELLETRA.Repository.Ini
{
	public sealed class Dataset
	{
		#region Members
		/// <summary>
		/// Not set here; TorromexObject.LoadDatasets assigns it when a license is extracted or
		/// built, and it stays null for rejected datasets.
		/// </summary>
		public License.License License { get; set; }
		/// <summary>
		/// Root element of the loaded feature XML; stays null when loading failed.
		/// </summary>
		public XmlNode FeatureXml { get; set; }
		#endregion

		#region Constructor
        public Dataset(string name, string fullPathName, string featurexmlpath)
		{
			// Name and path are assigned before the try block, so they are set even when the XML
			// cannot be loaded.
			this.Name = name;
			this.FullPathName = fullPathName;

            try
            {
                Trace.Instance.Verbose("Load '" + featurexmlpath + "'  featurexml");
                
                XmlDocument doc = new XmlDocument();

                // XmlDocument.Load throws on a missing file or malformed XML; the catch below
                // turns that into a log entry.
                doc.Load(featurexmlpath);
                FeatureXml = doc.DocumentElement;

                // Order matters: this sets Uid, which AddVersionInfo falls back on when there is
                // no version attribute.
                AddLicenseInfo(FeatureXml);

                AddVersionInfo(FeatureXml);
            }
            catch (Exception ex)
            {
                // After a failure, properties keep whatever was set before it, typically null, and
                // Version is not defaulted to "0".
                Trace.Instance.Error("Error while loading '" + featurexmlpath + "'  featurexml");
                Trace.Instance.Error(ex);
            }
		}
        #endregion

        #region Attributes

        #region Properties
        public string Name { get; private set; }
        public string FullPathName { get; private set; }
        /// <summary>
        /// Copied from the "esd" attribute and later passed to LicenseChecker.GetPassword together
        /// with FullPathName.
        /// </summary>
        public string LcCrc32 { get; private set; }
        public string Version { get; private set; }
        /// <summary>
        /// Not set anywhere in this class.
        /// </summary>
        public bool Loaded { get; set; }
        public string Uid { get; set; }
        public string Branded { get; set; }
        public string LcDll { get; set; }
        /// <summary>
        /// Set only from the "mir" attribute; stays false when the attribute is missing.
        /// </summary>
        public bool IsMirage { get; set; }
        #endregion Properties
        #endregion Attributes

        #region Private methods
        #region Private license methods

        /// <summary>
        /// Each attribute is copied only when present, matched by exact name, so an absent
        /// attribute leaves its property at the default null or false.
        /// </summary>
        private void AddLicenseInfo(XmlNode rootNode)
        {
            if (rootNode.Attributes.GetNamedItem("uid") != null)
            {
                this.Uid = rootNode.Attributes.GetNamedItem("uid").Value;
            }
            if (rootNode.Attributes.GetNamedItem("branded") != null)
            {
                this.Branded = rootNode.Attributes.GetNamedItem("branded").Value;
            }
            if (rootNode.Attributes.GetNamedItem("esd") != null)
            {
                this.LcCrc32 = rootNode.Attributes.GetNamedItem("esd").Value;
            }
            if (rootNode.Attributes.GetNamedItem("mir") != null)
            {
                string value = rootNode.Attributes.GetNamedItem("mir").Value;
                // An empty value counts as absent: mir="" gives false, while any non-empty value
                // such as mir="1" gives true.
                IsMirage = (!string.IsNullOrEmpty(value));
            }
        }

        /// <summary>
        /// Version precedence: an explicit "version" attribute wins, then a lookup on Uid, then
        /// "0".
        /// </summary>
        private void AddVersionInfo(XmlNode rootNode)
        {
            if (rootNode.Attributes.GetNamedItem("version") != null)
            {
                this.Version = rootNode.Attributes.GetNamedItem("version").Value;
            }
            else if (!String.IsNullOrEmpty(Uid))
            {
                // The match is an exact, case-sensitive string comparison, so a uid in another
                // letter case falls to the default; several uids share the same version.
                switch (this.Uid)
                {
                    case "2D8DF095-0210-462E-9966-36AF1EE865EE": { Version = "3.2010.84"; break; }
                    case "91031D8B-7A33-4EB5-A3AC-D0283A8F9BA0": { Version = "3.2011.1"; break; }
                    case "AEC8F3A2-C51E-43D3-AE04-0DF89D76D0F6": { Version = "3.2012.3"; break; }
                    case "38EE8750-A108-4F7B-AB4A-00D9444BDB70": { Version = "3.2010.87"; break; }
                    case "B5B4D89F-A6DA-44ED-A1B5-0C2A37B1BA22": { Version = "3.2011.1"; break; }
                    case "AED6BF8D-44B6-4494-86C4-198BEB59B1D2": { Version = "3.2012.3"; break; }
                    case "746996F3-21A6-4BA3-AD8A-DD349429A578": { Version = "3.2010.125"; break; }
                    case "A02CDAD3-3B5B-4D27-B6EC-01B6D5B76078": { Version = "3.2011.1"; break; }
                    case "D80E9300-06D0-4E2E-BDDF-6F8A654E83CE": { Version = "3.2012.3"; break; }
                    case "50957A53-4B88-4F78-B25E-292CF1606FDB": { Version = "3.2010.121"; break; }
                    case "006ECE8A-5EB3-4315-91BC-AEF708F01EA8": { Version = "3.2011.1"; break; }
                    case "5761B387-87C9-4E89-823D-EA58CB3CCD42": { Version = "3.2012.3"; break; }
                    case "48A587EB-0F47-4918-8C17-9FB72C8D218F": { Version = "3.2010.88"; break; }
                    case "AC958F8F-C7C2-4407-889D-4FE0749686E9": { Version = "3.2011.1"; break; }
                    case "869B701A-4833-422C-9795-C2116436EF0D": { Version = "3.2012.4"; break; }
                    case "71BCB2F5-B17A-466B-8A5E-ACA9B3F95FDB": { Version = "3.2010.94"; break; }
                    case "DA7A2917-9098-4F3F-AEFA-DF8A1D295A92": { Version = "3.2011.1"; break; }
                    case "6610E60F-DBE0-4A96-9387-269BA86D8793": { Version = "3.2012.4"; break; }
                    case "E96BCBEB-8C81-46A1-85FC-9F5C38F762F0": { Version = "3.2010.104"; break; }
                    case "A7C24742-6A25-481F-82B6-92AD5CB25C02": { Version = "3.2011.1"; break; }
                    case "54BE5434-DB39-48B9-97CF-417F835EC1C2": { Version = "3.2012.3"; break; }
                    case "062FA979-573F-48B9-9C80-7DFABF59A136": { Version = "3.2011.1"; break; } // K
                    case "E3F567BE-5310-4E23-81EF-AF0FF09556DB": { Version = "3.2012.4"; break; } // K
                    case "53AFF3F3-4A75-44A7-AE9F-8E77AF3E080F": { Version = "3.2011.1"; break; } // K
                    case "B12C8BA4-B49B-44F6-942E-1045DF3E9383": { Version = "3.2012.4"; break; } // K
                    case "986059A3-FEFD-4776-ACBC-6B8A2648423D": { Version = "14.2010.101"; break; }
                    case "023DFFAD-CAE3-4846-917A-5018C638D8EB": { Version = "14.2011.1"; break; }
                    case "9AA52337-5C05-4D49-B618-11996E0BDC97": { Version = "14.2012.6"; break; }
                    case "859530C1-43EE-4AFB-8423-3A88CB718D79": { Version = "1.2010.20"; break; }
                    case "B4D607FD-B0F4-41F7-B76C-9596BE8C93D0": { Version = "1.2011.1"; break; }
                    case "CBC90D4E-7275-4B74-8254-E6FEBD4EB0EF": { Version = "1.2012.4"; break; }
                    case "D52E4DCE-452B-4FE3-8606-21244579659C": { Version = "1.2010.21"; break; }
                    case "E9FE6ED0-3285-4851-AF73-A8D7C5F6B57F": { Version = "1.2011.1"; break; }
                    case "D7BFB3A9-D2C1-4140-8699-0AFFF4DA2E23": { Version = "1.2012.4"; break; }
                    // An unknown uid yields "0", the same as a missing uid.
                    default: { Version = "0"; break; }
                }
            }
            else
            {
                // Also reached when the uid attribute is present but empty, since the check uses
                // IsNullOrEmpty.
                Version = "0";
            }
        }
        #endregion Private license methods
        #endregion Private methods
    }
}

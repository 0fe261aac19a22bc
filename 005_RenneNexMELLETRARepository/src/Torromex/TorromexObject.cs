/*
 * Holds the loaded datasets, their selection state and the search and image entry points over the
 * native library. LoadDatasets runs first: it chooses a license path for each dataset, wraps
 * accepted ones in TorromexDataset, raises DatasetLoaded once per input index and removes rejected
 * ones from the caller's list. Select and SelectAll maintain noSelected, and Search runs only when
 * exactly one dataset is selected. NormalSearch then queries that dataset, through a short-lived
 * TorromexFilter when a filter is set and not ignored. Native file handles come from
 * TorromexCache, which Dispose tears down.
 */
#region USing directives

using System;
using System.Collections.Generic;

using System.IO;
using RenneNex.MELLETRA.Repository.Ini;
using RenneNex.MELLETRA.Repository.License;
using RenneNex.MELLETRA.Repository.Mirage;

#endregion

namespace RenneNex.MELLETRA.Repository.Torromex
{
    public class TorromexObject : IDisposable
    {
        /// <summary>
        /// The numeric values, not the declaration order, are what reach the native searcher calls,
        /// which receive them cast to int.
        /// </summary>
        public enum SearcherNo
        {
            TrefwPosition = 0,
            TrefwJoker = 2,
            FormExact = 5,
            WordFormSimpleJoker = 6,
            FullTextJoker = 4,
            HvertExact = 15,
            HvertJoker = 16,
            LxeId = 19,
            LemidBoektrefwoordLemma = 14
        }

        #region Private memberdata

        /// <summary>
        /// Delegate type for DatasetLoaded: it receives the index in the list passed to
        /// LoadDatasets, the dataset, and whether it was accepted.
        /// </summary>
        public delegate void DatasetLoadedEventArgs(int sequencenr, Dataset dataset, bool succes);

        private List<TorromexDataset> torromexDatasets;
        /// <summary>
        /// Count of selected datasets, rebuilt by Select; Search depends on it, so flipping
        /// Selected on a TorromexDataset directly would leave it stale.
        /// </summary>
        private int noSelected;
        /// <summary>
        /// When true, NormalSearch skips both the empty-pattern rewrite and the filter and queries
        /// the searcher directly.
        /// </summary>
        private bool ignoreFilter = false;

        #endregion

        public event DatasetLoadedEventArgs DatasetLoaded;

        #region Constructor

        public TorromexObject()
        {
            this.torromexDatasets = new List<TorromexDataset>();
            this.noSelected = 0;
            this.ignoreFilter = false;
        }

        #endregion

        #region Methods and properties

        public string GetVersionInfoString()
        {
            // With this setting on, callers get null instead of a version string and must handle
            // it.
            if (Properties.Settings.Default.SkipVersionChecks)
            {
                return null;
            }
            // Any failure is logged and then rethrown, so callers still see the exception.
            try
            {
                string torromexVersion = TorromexWrapper.Version();
                string ucdVersion = TorromexWrapper.UcdVersion();
                string ucaVersion = TorromexWrapper.UcaVersion();
                string cldrVersion = TorromexWrapper.CldrVersion();

                return String.Format("{0}, Ucd {1}, Uca {2}, Cldr {3}", torromexVersion, ucdVersion, ucaVersion, cldrVersion);
            }
            catch(Exception ex)
            {
                // Log known exceptions
                // * TorromexVersionException - for a given TorromexDll the TorromexWrapper has a different version
                // * TorromexUnicodeVersionException - for a given TorromexDll the Unicode version has no match (downwards compatible)
                // * TorromexUcaVersionException - for a given TorromexDll the Uca version has no match
                // * TorromexCldrVersionExceptions - for a given TorromexDll the Cldr version has no match
                // and handle the exception in the MainForm in order to help debugging the problem
                
                Trace.Instance.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Checks wether a dataset is already selected or not
        /// </summary>
        /// <returns>true if dataset is already selected!</returns>
        public bool IsDataSetSelected(string moniker)
        {
            // Returns the Selected flag of the first dataset with this moniker; an unknown moniker
            // gives false.
            foreach (TorromexDataset dataset in torromexDatasets)
            {
                if (dataset.Moniker == moniker)
                    return dataset.Selected;
            }
            return false;
        }

        public void SelectAll(bool select)
        {
            // A null moniker makes Select touch every dataset.
            this.Select(null, select);
        }

        public string GetSelectedPath()
        {
            // Returns the path of the first selected dataset in load order, or null when none is
            // selected.
            foreach (TorromexDataset dataset in this.torromexDatasets)
            {
                if (dataset.Selected)
                    return dataset.FullPathName;
            }
            return null;
        }

        /// <summary>
        /// Select one or all datasets, using the moniker as singular primary key
        /// </summary>
        /// <param name="moniker">Moniker of the dataset to select.
        ///	Select all the datasets if moniker is null
        /// </param>
        /// <param name="select">Select or deselect a dataset</param>
        public void Select(string moniker, bool select)
        {
            // The count is rebuilt on every call over all datasets, including ones this call
            // leaves alone: with A already selected, Select("B", true) leaves A and B selected and
            // noSelected at 2.
            this.noSelected = 0;

            foreach (TorromexDataset dataset in this.torromexDatasets)
            {
                // Filter on moniker, except when (moniker==null)
                if (moniker == null || dataset.Moniker == moniker)
                {
                    dataset.Selected = select;
                }

                if (dataset.Selected)
                {
                    this.noSelected++;
                }
            }
        }

        /// <summary>
        /// Holds the filter from the latest Search call; NormalSearch reads it.
        /// </summary>
        private string Filter { get; set; }

        public TorromexSearcherQueryResult Search(string pattern, SearcherNo searcherNo, string filter)
        {
            // Stored before the selection check, so it is replaced even when no search runs.
            Filter = filter;

            TorromexSearcherQueryResult result = null;

            // only searches when exactly one dataset is selected
            if (0 < this.noSelected)
            {
                // With none or two or more selected, Search returns null without querying;
                // SelectAll(true) over two datasets makes every Search return null.
                if (1 == this.noSelected)
                {
                    result = NormalSearch(pattern, searcherNo);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a memory stream holding the gif for the moniker and resourcename
        /// </summary>
        /// <param name="moniker">the moniker of the dataset</param>
        /// <param name="resourceName">The resource name</param>
        /// <returns>MemoryStream with read pointer at start of ResourceName data</returns>
        public MemoryStream GetImage(string moniker, string resourceName)
        {
            // Only the first dataset matching the moniker and passing IsValid is used; null is
            // returned when none matches, the resource is missing, or any native call reports an
            // error.
            foreach (TorromexDataset imageDataset in this.torromexDatasets)
            {
                if (imageDataset.Moniker == moniker && imageDataset.IsValid())
                {
                    uint resourceNo = 0;

                    IntPtr hFile = TorromexCache.Instance.GetHandle(imageDataset);

                    TorromexWrapper.TorromexErr outErr;
                    // The error code is checked before found, so native failures are logged, while
                    // a plain not-found returns null silently.
                    bool found = TorromexWrapper.ResourceFind(hFile, resourceName, out resourceNo, out outErr);
                    if (outErr != TorromexWrapper.TorromexErr.torromexErrNone)
                    {
                        Trace.Instance.Error("ResourceFind failed: resource " + resourceName + " not found, error=" + outErr);
                        return null;
                    }

                    if (false == found)
                    {
                        return null;
                    }

                    // The byte count sizes the buffer exactly, so the read below fetches the whole
                    // resource from offset 0.
                    uint size = TorromexWrapper.ResourceBytes(hFile, resourceNo, out outErr);
                    if (outErr != TorromexWrapper.TorromexErr.torromexErrNone)
                    {
                        Trace.Instance.Error("ResourceBytes failed: resource=" + resourceName + ", resourceNo=" + resourceNo + ", error=" + outErr);
                        return null;
                    }

                    byte[] buffer = new byte[size];
                    TorromexWrapper.ResourceRead(hFile, resourceNo, 0, buffer, (uint)buffer.Length, out outErr);
                    if (outErr != TorromexWrapper.TorromexErr.torromexErrNone)
                    {
                        Trace.Instance.Error("ResourceRead failed: resource=" + resourceName + ", resourceNo=" + resourceNo + ", error=" + outErr);
                        return null;
                    }

                    // The stream wraps the filled buffer with its position at 0, as the summary
                    // promises.
                    return new MemoryStream(buffer);
                }
            }
            return null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Queries the first selected dataset; Search has already ensured it is the only one.
        /// </summary>
        private TorromexSearcherQueryResult NormalSearch(string pattern, SearcherNo searcherNo)
        {
            // Exception: when filtering, and doing an empty search, use all-the-search
            if (!this.ignoreFilter && !String.IsNullOrEmpty(Filter))
            {
                // With a filter active, an empty position search becomes a joker search for "*",
                // so the filter is applied across all entries: pattern "" with TrefwPosition
                // becomes "*" with TrefwJoker.
                if (String.IsNullOrEmpty(pattern) && SearcherNo.TrefwPosition == searcherNo)
                {
                    pattern = "*";
                    searcherNo = SearcherNo.TrefwJoker;
                }
            }

            foreach (TorromexDataset dataset in this.torromexDatasets)
            {
                if (dataset.Selected)
                {
                    TorromexSearcherQueryResult result = null;
                    
                    if (!this.ignoreFilter && !String.IsNullOrEmpty(Filter))
                    {
                        // A filter is created per search and disposed right after the query, so
                        // the native filter does not outlive the call.
                        TorromexFilter filter = new TorromexFilter(TorromexCache.Instance.GetHandle(dataset), (int)searcherNo, Filter);
                        result = filter.Query(pattern);
                        filter.Dispose();
                    }
                    else
                    {
                        result = SearcherQuery(TorromexCache.Instance.GetHandle(dataset), pattern, searcherNo);
                    }

                    // A null result from a failed native call is passed straight back to Search.
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the unfiltered native searcher on one file handle, returning null when the native
        /// call reports an error.
        /// </summary>
        private TorromexSearcherQueryResult SearcherQuery(IntPtr handle, string pattern, SearcherNo searcherNo)
        {
            Trace.Instance.Verbose("TORROMEXObject: NormalSearch('{0}','{1}')", new object[] { pattern, searcherNo });

            TorromexWrapper.TorromexErr outErr;
            IntPtr hResult = TorromexWrapper.SearcherQuery(handle, (int)searcherNo, pattern, out outErr);
            if (TorromexWrapper.TorromexErr.torromexErrNone != outErr)
            {
                Trace.Instance.Error("SearcherQuery() failed: " + outErr);
                return null;
            }
            return new TorromexSearcherQueryResult(hResult);
        }

        /// <summary>
        /// The decision order differs by uid. With a uid, a branded dataset is accepted as is, an
        /// esd value goes through LicenseChecker, and anything else is rejected. Without a uid, mir
        /// takes the Mirage license file path, then esd goes through LicenseChecker, and anything
        /// else is rejected. Each dataset raises DatasetLoaded exactly once, with true when
        /// accepted.
        /// </summary>
        public void LoadDatasets(List<Dataset> datasets)
        {
            //Line, monitoren misbruik
            LicenseFileContainer.Initialize();
            // Removal is deferred until after the loop, so the index i reported to DatasetLoaded
            // stays the dataset's position in the list as passed in.
            List<Dataset> datasetsToBeRemoved = new List<Dataset>();
            //End line, monitoren misbruik

            for (int i = 0; i < datasets.Count; i++)
            {
                Dataset dataSet = datasets[i];

                // The uid check comes first, so a dataset carrying both uid and mir never reaches
                // the Mirage branch.
                if (dataSet.Uid != null)
                {
                    if (dataSet.Branded != null)
                    {
                        // Branded datasets are accepted with their XML uid and no license check,
                        // and dataSet.License stays unset.
                        TorromexDataset vd = new TorromexDataset(dataSet.Name, dataSet.FullPathName, dataSet.Uid, dataSet);
                        this.torromexDatasets.Add(vd);
                        //Loads the datasets
                        if (DatasetLoaded != null)
                            DatasetLoaded(i, dataSet, true);

                        Trace.Instance.Info("The current dataset '" + dataSet.Name + "' is branded by '" + dataSet.Branded + "'.");
                        continue;
                    }

                    else if (dataSet.LcCrc32 != null)
                    {
                        // The password is derived from the path and the esd value; a null license
                        // from Extract means rejection.
                        string password = LicenseChecker.GetPassword(dataSet.FullPathName, dataSet.LcCrc32);
                        License.License license = LicenseChecker.Extract(password);
                        if (license != null)
                        {
                            dataSet.License = license;

                            // Here the TorromexDataset gets the extracted license UID rather than
                            // the uid attribute.
                            TorromexDataset vd = new TorromexDataset(dataSet.Name, dataSet.FullPathName, license.UID, dataSet);
                            this.torromexDatasets.Add(vd);
                            //Loads the datasets
                            if (DatasetLoaded != null)
                                DatasetLoaded(i, dataSet, true);
                        }
                        else
                        {
                            Trace.Instance.Info("License checker failed on dataset '" + dataSet.Name + "' and removed.");
                            datasetsToBeRemoved.Add(dataSet);
                            if (DatasetLoaded != null)
                                DatasetLoaded(i, dataSet, false);
                        }
                         
                        continue;
                    } else
                    {
                        // A uid without branded or esd attributes is rejected.
                        Trace.Instance.Info("No branding attribute present in '" + dataSet.Name + "' is removed from the list.");
                        datasetsToBeRemoved.Add(dataSet);
                        //Loads the datasets
                        if (DatasetLoaded != null)
                            DatasetLoaded(i, dataSet, false);
                        continue;
                    }
                }

                if (dataSet.IsMirage)
                {
                    // A null result is split further by LicenseFileForDatasetExists: true still
                    // accepts the dataset with a placeholder license, false rejects it.
                    var licenseFile = LicenseFileContainer.GetLicenseFile(dataSet.Name);

                    if (licenseFile == null)
                    {
                        if (LicenseFileContainer.LicenseFileForDatasetExists(dataSet.Name))
                        {
                            Trace.Instance.Info(
                                "Dataset {0} is licensed by Mirage but no (activated) license file was found.",
                                dataSet.Name);
                            //Voor monitoren: geef er gewoon toegang toe
                            var license1 = new License.License { Active = true, Valid = true, UID = string.Empty, ErrorDescription = "LICENSE_NOT_FOUND", IsMirage = true};
                            // The placeholder is active and valid with an empty UID;
                            // ErrorDescription records why no real license was used.
                            dataSet.License = license1;

                            TorromexDataset vd = new TorromexDataset(dataSet.Name, dataSet.FullPathName, license1.UID, dataSet);
                            this.torromexDatasets.Add(vd);
                            //Loads the datasets
                            if (DatasetLoaded != null)
                                DatasetLoaded(i, dataSet, true);
                        }
                        else
                        {
                            Trace.Instance.Error(
                                string.Format(
                                    "Dataset {0} is licensed by Mirage but there isn't any license file for it.",
                                    dataSet.Name));

                            datasetsToBeRemoved.Add(dataSet);
                            if (DatasetLoaded != null)
                                DatasetLoaded(i, dataSet, false);
                            //Verwijderen uit lijst
                        }
                        continue;
                    }
                    // An activated file with no free licenses is also accepted, with a placeholder
                    // license marked NO_AVAILABLE_LICENSE.
                    if (licenseFile.IsActivated && !licenseFile.HasAvailableLicenses)
                    {
                        Trace.Instance.Info(
                            "Dataset {0} (concurrent) is activated but no licenses were available.",
                            dataSet.Name);
                        //Voor monitoren: geef er gewoon toegang toe
                        var license1 = new License.License() { Active = true, Valid = true, UID = string.Empty, ErrorDescription = "NO_AVAILABLE_LICENSE", IsMirage = true}; 
                        dataSet.License = license1;

                        TorromexDataset vd = new TorromexDataset(dataSet.Name, dataSet.FullPathName, license1.UID, dataSet);
                        this.torromexDatasets.Add(vd);
                        //Loads the datasets
                        if (DatasetLoaded != null)
                            DatasetLoaded(i, dataSet, true);

                        continue;
                    }
                    // GetUID returns an empty string when no UID entry names this dataset, which
                    // rejects it below.
                    string uid = licenseFile.GetUID(dataSet.Name);
                    if (string.IsNullOrEmpty(uid))
                    {
                        Trace.Instance.Info(
                            "License file for dataset {0} was found and was Active, but no UID was found.",
                            dataSet.Name);

                        datasetsToBeRemoved.Add(dataSet);
                        if (DatasetLoaded != null)
                            DatasetLoaded(i, dataSet, false);
                    }
                    else
                    {
                        //Maak de actieve licentie
                        var license = new License.License { Active = true, Valid = true, UID = uid };

                        //Zet in de dataset instantie
                        dataSet.License = license;

                        // This license carries the UID from the license file and sets neither
                        // ErrorDescription nor IsMirage.
                        TorromexDataset vd = new TorromexDataset(dataSet.Name, dataSet.FullPathName, license.UID, dataSet);
                        this.torromexDatasets.Add(vd);
                        //Loads the datasets
                        if (DatasetLoaded != null)
                            DatasetLoaded(i, dataSet, true);
                    }
                    continue;
                }

                // Reached only for datasets without a uid and without mir; handled like the
                // uid-plus-esd case.
                if (dataSet.LcCrc32 != null)
                {
                    string password = LicenseChecker.GetPassword(dataSet.FullPathName, dataSet.LcCrc32);
                    License.License license = LicenseChecker.Extract(password);
                    if (license != null)
                    {
                        dataSet.License = license;

                        TorromexDataset vd = new TorromexDataset(dataSet.Name, dataSet.FullPathName, license.UID, dataSet);
                        this.torromexDatasets.Add(vd);
                        //Loads the datasets
                        if (DatasetLoaded != null)
                            DatasetLoaded(i, dataSet, true);
                    }
                    else
                    {
                        Trace.Instance.Info("License checker failed on dataset '" + dataSet.Name + "' and removed.");
                        datasetsToBeRemoved.Add(dataSet);
                        if (DatasetLoaded != null)
                            DatasetLoaded(i, dataSet, false);
                    }
                }
                else
                {
                    // No uid, mir or esd attribute: rejected.
                    datasetsToBeRemoved.Add(dataSet);
                    //Loads the datasets
                    if (DatasetLoaded != null)
                        DatasetLoaded(i, dataSet, false);

                    Trace.Instance.Info("No UID/esd/mir attribute present '" + dataSet.Name + "' is removed from the list.");
                }

            }
            // Dataset does not override Equals, so Remove deletes these exact instances from the
            // caller's list.
            foreach(var dataSet in datasetsToBeRemoved)
            {
                datasets.Remove(dataSet);
            }
        }

        /// <summary>
        /// Read by NormalSearch on every search; setting it takes effect on the next call.
        /// </summary>
        public bool IgnoreFilter
        {
            get { return this.ignoreFilter; }
            set { this.ignoreFilter = value; }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the shared TorromexCache singleton rather than state owned by this object;
        /// torromexDatasets is left as is.
        /// </summary>
        public void Dispose()
        {
            TorromexCache.Instance.Dispose();
        }

        #endregion
    }
}

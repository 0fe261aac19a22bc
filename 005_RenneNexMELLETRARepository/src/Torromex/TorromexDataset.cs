#region Using directives

using System;
using System.IO;
using RenneNex.MELLETRA.Repository.Ini;

#endregion

namespace RenneNex.MELLETRA.Repository.Torromex
{
    /// <summary>
    /// A dataset admitted by TorromexObject.LoadDatasets: the dictionary file with the password
    /// (licence UID) it is opened with.
    /// </summary>
    public class TorromexDataset
    {
        public TorromexDataset(string moniker, string fullPathName, string password, Dataset dataset)
        {
            this.Moniker = moniker;
            this.FullPathName = fullPathName;
            this.Password = password;
            this.Dataset = dataset;
        }

        public string Moniker { get; private set; }
        public string FullPathName { get; private set; }
        public string Password { get; private set; }
        public Dataset Dataset { get; private set; }
        public bool Selected { get; set; }

        /// <summary>
        /// A dataset can be opened when its dictionary file exists.
        /// </summary>
        public bool IsValid()
        {
            return !String.IsNullOrEmpty(FullPathName) && File.Exists(FullPathName);
        }
    }
}

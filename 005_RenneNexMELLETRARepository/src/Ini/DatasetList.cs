#region Using directives

using System.Collections.Generic;

#endregion

namespace RenneNex.MELLETRA.Repository.Ini
{
    /// <summary>
    /// A plain list of datasets; the list itself does not keep names unique.
    /// </summary>
    public class DatasetList : List<Dataset>
    {
        public DatasetList()
        { }

        /// <summary>
        /// Check existence of a dataset for an already known name
        /// </summary>
        /// <param name="name">name of the dataset</param>
        /// <returns>
        /// true if the dataset was already added to the dataset list, return false if it isn't
        /// </returns>
        public bool DatasetExists(string name)
        {
            // Linear scan comparing names exactly and case-sensitively; an empty list gives false.
            foreach (Dataset ds in this)
            {
                if (ds.Name == name)
                    return true;
            }
            return false;
        }
    }
}

/*
 * Represents one dictionary in the user settings, keyed by its name, combining persisted
 * attributes (name, version, font size) with in-memory state such as branding, the lock flag, the
 * license and display text. Its filter, searcher and article collections are created lazily on
 * first read and then reused. Changing the version or the license raises an event, and
 * SearcherByFlowOrder picks a searcher from Searchers by its Order value.
 */
using System;
using System.Configuration;
using RenneNex.MELLETRA.Model.MELLETRAArgument;
using RenneNex.MELLETRA.Repository.Torromex;
using RenneNex.MELLETRA.Repository.License;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public sealed class DictionaryElement : BaseDictionaryElement, IVDEWDictionary
    {
        public event EventHandler<EventArgs> VersionNumberChanged;
        public event EventHandler<EventArgs> LicenseChanged;

        /// <summary>
        /// Get or set name of dictionary , F7 or H10 is possible
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string DictionaryName
        {
            // ToString is called on the stored value, and IsKey makes this name the element's
            // identity within its containing collection.
            get { return this["name"].ToString(); }
            set { this["name"] = value; }
        }
        /// <summary>
        /// Get or set the version of dictionary
        /// </summary>
        [ConfigurationProperty("version")]
        public string Version
        {
            get { return this["version"].ToString(); }
            set
            {
                // Handlers run before the new value is stored, so a handler that reads Version
                // still sees the previous version; the event arguments are null.
                if (this.VersionNumberChanged != null)
                {
                    this.VersionNumberChanged(this, null);
                }
                this["version"] = value;
            }
        }
        /// <summary>
        /// Get or set the dictionary fontsize
        /// </summary>
        [ConfigurationProperty("fontsize")]
        public double FontSize
        {
            get { return (double)this["fontsize"]; }
            set
            {
                this["fontsize"] = value;
            }
        }
        /// <summary>
        /// These auto-properties carry no ConfigurationProperty attribute, so they live only in
        /// memory and are neither read from nor written to the configuration file.
        /// </summary>
        public string Branded { get; set; }
        public bool Locked { get; set; }
        /// <summary>
        /// RenneNex License
        /// </summary>
        public License License
        {
            get
            {
                return _license;
            }
            set
            {
                // Unlike Version, the license is stored first and LicenseChanged fires afterwards,
                // with null event arguments.
                _license = value;
                if (LicenseChanged != null)
                {
                    LicenseChanged.Invoke(this, null);
                }
            }
        }
        public string Text { get; set; }
        /// <summary>
        /// Get the GroupFilterCollection actual
        /// </summary>
        public override GroupFilterCollection Filters
        {
            get
            {
                if (_filters == null)
                {
                    _filters = new GroupFilterCollection();
                }
                return _filters;
            }
        }

        private GroupFilterCollection _filters;
        private License _license;
        private SearcherCollection _searchers;
        private ArticleCollection _articles;

        /// <summary>
        /// Get the SearcherCollection actual
        /// </summary>
        public SearcherCollection Searchers
        {
            get
            {
                // While Locked is true this returns null instead of a collection; a collection
                // already built is kept and returned again once Locked is false.
                if (Locked)
                    return null;
                if (_searchers == null)
                {
                    _searchers = new SearcherCollection();
                }
                return _searchers;
            }
        }
        /// <summary>
        /// Get the ArticleCollection actual
        /// </summary>
        public ArticleCollection Article
        {
            get
            {
                if (_articles == null)
                {
                    _articles = new ArticleCollection();
                }
                // Each read stamps the first article with this dictionary's name as its Moniker,
                // so a renamed dictionary shows up on the next access.
                if ((_articles.Count > 0) && (_articles[0] != null))
                {
                    _articles[0].Moniker = this.DictionaryName;
                }
                return _articles;
            }
        }
        public SearcherElement AutoSearcher { get; set; }
        public IconElement Icon { get; set; }

        internal void SetFontSize(double size)
        {
            this.FontSize = size;
        }


        /// <summary>
        /// Get the searcher with the given flow order
        /// </summary>
        public IDictionarySearcher SearcherByFlowOrder(int floworder)
        {
            // Linear scan returning the first searcher whose Order equals floworder; null entries
            // are skipped, and with orders 1, 2 and 3 a floworder of 4 returns null.
            foreach (IDictionarySearcher searcher in Searchers)
            {
                if (searcher != null && searcher.Order == floworder)
                    return searcher;
            }

            return null;
        }
    }
}

/*
 * Configures the user's private dictionary, whose name is fixed in code rather than read from
 * configuration, together with the collection of its article views. The searcher, text and filters
 * come from the configuration file, while Locked and AutoSearcher are runtime-only. Reading
 * Article stamps the dictionary name onto the first article, so code that uses that article's
 * Moniker has to obtain the article through this property.
 */
namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    using System.Configuration;

    public sealed class PrivateDictionaryElement : BaseDictionaryElement, IVDEWDictionary
    {
        public PrivateDictionaryElement()
        {
        }

        public bool Locked
        {
            get;
            set;
        }

        /// <summary>
        /// Always returns null and ignores assignments, so this dictionary has no automatic
        /// searcher.
        /// </summary>
        public SearcherElement AutoSearcher
        {
            get { return null; }
            set { }
        }

        public string DictionaryName
        {
            get { return "privatelexicon"; }
        }

        [ConfigurationProperty("searcher", IsDefaultCollection = false)]
        public PrivateLexiconSearcherElement Searcher
        {
            get { return this["searcher"] as PrivateLexiconSearcherElement; }
            set { this["searcher"] = value; }
        }

        [ConfigurationProperty("text", IsRequired = true, DefaultValue = "Mijn woordenboek")]
        public string Text
        {
            get { return (string)this["text"]; }
            set { this["text"] = value; }
        }

        [ConfigurationProperty("filter", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(GroupFilterCollection), AddItemName = "group")]
        public override GroupFilterCollection Filters
        {
            get { return this["filter"] as GroupFilterCollection; }
        }

        [ConfigurationProperty("article", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(ArticleCollection), AddItemName = "view", ClearItemsName = "view   ")]
        public ArticleCollection Article
        {
            get
            {
                ArticleCollection articles = this["article"] as ArticleCollection;
                // The checks cover a missing collection, an empty one and a null first entry; only
                // the element at index 0 gets the name, and later articles keep whatever Moniker
                // they had.
                if (articles != null && articles.Count > 0 && articles[0] != null)
                {
                    articles[0].Moniker = DictionaryName;
                }
                return articles;
            }
        }
    }

    /// <summary>
    /// Ordered list of article views keyed by their Text, so two views with the same text share one
    /// key; the int indexer reads by position.
    /// </summary>
    [ConfigurationCollection(typeof(ArticleElement))]
    public class ArticleCollection : ConfigurationElementCollection
    {
        #region public methods
        public ArticleElement this[int idx]
        {
            get
            {
                return (ArticleElement)BaseGet(idx);
            }
        }
        #endregion
        #region private methods
        protected override ConfigurationElement CreateNewElement()
        {
            return new ArticleElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ArticleElement)element).Text;
        }

        public void Add(ArticleElement element)
        {
            BaseAdd(element);
        }
        #endregion
    }
}

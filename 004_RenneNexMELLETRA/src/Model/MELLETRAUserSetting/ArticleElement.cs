/*
 * Describes one article entry of a dictionary in the configuration file: each property reads or
 * writes a named attribute or child element through the ConfigurationElement indexer, so the name
 * in each attribute must match the key used in its accessor. Nested parts such as printing,
 * translations, font size, links and folding are typed child elements. Moniker is the one value
 * not stored in configuration and is filled in at run time.
 */
using System.Configuration;
using RenneNex.MELLETRA.Model.Properties;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class ArticleElement : ConfigurationElement
    {
        public ArticleElement()
        {
        }

        [ConfigurationProperty("text")]
        public string Text
        {
            get { return (string)this["text"]; }
            set { this["text"] = value; }
        }

        [ConfigurationProperty("channel")]
        public string Channel
        {
            get { return (string)this["channel"]; }
            set { this["channel"] = value; }
        }

        [ConfigurationProperty("print", IsRequired = false)]
        public PrintElement Print
        {
            get { return (PrintElement)this["print"]; }
            set { this["print"] = value; }
        }

        [ConfigurationProperty("translation", IsDefaultCollection = false)]
        public TranslationCollection Translation
        {
            // The as cast yields null instead of throwing if the stored value is not a
            // TranslationCollection.
            get { return this["translation"] as TranslationCollection; }
            set { this["translation"] = value; }
        }

        [ConfigurationProperty("fontSize", IsDefaultCollection = false)]
        public FontSizeElement Fontsize
        {
            get { return this["fontSize"] as FontSizeElement; }
            set { this["fontSize"] = value; }
        }

        [ConfigurationProperty("link", IsDefaultCollection = false)]
        public ArticleViewGroup Link
        {
            get { return this["link"] as ArticleViewGroup; }
            set { this["link"] = value; }
        }

        [ConfigurationProperty("searchInArticle", IsDefaultCollection = false)]
        public SearchInArticleElement searchInArticle
        {
            get { return this["searchInArticle"] as SearchInArticleElement; }
            set { this["searchInArticle"] = value; }
        }

        [ConfigurationProperty("foldContext", IsDefaultCollection = false)]
        public FoldContextElement FoldContext
        {
            // FoldContext and UnFoldContext share the FoldContextElement type but read separate
            // keys, so the two settings are configured independently.
            get { return this["foldContext"] as FoldContextElement; }
            set { this["foldContext"] = value; }
        }

        [ConfigurationProperty("unfoldContext", IsDefaultCollection = false)]
        public FoldContextElement UnFoldContext
        {
            get { return this["unfoldContext"] as FoldContextElement; }
            set { this["unfoldContext"] = value; }
        }

        [ConfigurationProperty("getSelectedText", IsDefaultCollection = false)]
        public GetSelectedTextElement GetSelectedTextElement
        {
            get { return this["getSelectedText"] as GetSelectedTextElement; }
            set { this["getSelectedText"] = value; }
        }

        /// <summary>
        /// Without a ConfigurationProperty attribute this is neither loaded nor saved;
        /// PrivateDictionaryElement.Article sets it on the first article to that dictionary's name
        /// each time the collection is read.
        /// </summary>
        public string Moniker
        {
            get;
            set;
        }

        [ConfigurationProperty("basedirectory")]
        public string BaseDirectory
        {
            get { return (string)this["basedirectory"]; }
            set { this["basedirectory"] = value; }
        }
    }
}

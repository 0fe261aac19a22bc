/*
 * Holds the normal and joker search strings for searching inside an article, both optional in the
 * configuration.
 */
using System.Configuration;


namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class SearchInArticleElement : ConfigurationElement
    {
        public SearchInArticleElement()
        {
        }
        /// <summary>
        /// Fills both values in code, while the parameterless constructor serves the configuration
        /// loader.
        /// </summary>
        public SearchInArticleElement(string normal, string joker)
        {
            this.Normal = normal;
            this.Joker = joker;
        }
        [ConfigurationProperty("normal", IsRequired = false)]
        public string Normal
        {
            get { return (string)this["normal"]; }
            set
            {
                this["normal"] = value;
            }
        }

        [ConfigurationProperty("joker", IsRequired = false)]
        public string Joker
        {
            get { return (string)this["joker"]; }
            set
            {
                this["joker"] = value;
            }
        }
    }
}

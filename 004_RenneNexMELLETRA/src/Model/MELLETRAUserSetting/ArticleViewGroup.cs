/*
 * Groups five link settings for the article view (pronounce, kader, goto, extra and external),
 * each a nested LinkElement with prefix, base, searcher and entry attributes.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class ArticleViewGroup : ConfigurationElement
    {
        [ConfigurationProperty("pronounce", IsDefaultCollection = false)]
        public LinkElement Pronounce
        {
            get
            {
                // The "as" cast yields null instead of throwing when the stored value is not a
                // LinkElement; the other four getters behave the same way.
                return this["pronounce"] as LinkElement;
            }
            // Assigning replaces the nested element as a whole under the same attribute name.
            set
            {
                this["pronounce"] = value;
            }
        }

        [ConfigurationProperty("kader", IsDefaultCollection = false)]
        public LinkElement Kader
        {
            get
            {
                return this["kader"] as LinkElement;
            }
            set
            {
                this["kader"] = value;
            }
        }

        [ConfigurationProperty("goto", IsDefaultCollection = false)]
        public LinkElement Goto
        {
            get
            {
                return this["goto"] as LinkElement;
            }
            set
            {
                this["goto"] = value;
            }
        }

        [ConfigurationProperty("extra", IsDefaultCollection = false)]
        public LinkElement Extra
        {
            get
            {
                return this["extra"] as LinkElement;
            }
            set
            {
                this["extra"] = value;
            }
        }

        [ConfigurationProperty("external", IsDefaultCollection = false)]
        public LinkElement External
        {
            get
            {
                return this["external"] as LinkElement;
            }
            set
            {
                this["external"] = value;
            }
        }
    }
}

/*
 * Holds one configuration element with optional text and javascript attributes and a nested
 * translation collection, each read and written by attribute name through the base element's
 * property store.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class FoldContextElement : ConfigurationElement
    {
        public FoldContextElement()
        {

        }

        [ConfigurationProperty("translation", IsRequired = false)]
        public TranslationCollection Translation
        {
            // These casts depend on the names used here matching the names in the
            // ConfigurationProperty attributes.
            get { return (TranslationCollection)this["translation"]; }
            set { this["translation"] = value; }
        }

        [ConfigurationProperty("text", IsRequired = false)]
        public string Text
        {
            get { return (string)this["text"]; }
            set { this["text"] = value; }
        }

        [ConfigurationProperty("javascript", IsRequired = false)]
        public string Javascript
        {
            get { return (string)this["javascript"]; }
            set { this["javascript"] = value; }
        }
    }
}

/*
 * Names an icon through three string attributes, resource, series and language, stored in the
 * element's property bag.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class IconElement : ConfigurationElement
    {
        /// <summary>
        /// None of the three attributes is marked required, so any of them may be absent from the
        /// configuration.
        /// </summary>
        [ConfigurationProperty("resource")]
        public string Resource
        {
            get { return (string)this["resource"]; }
            set
            {
                this["resource"] = value;
            }
        }

        [ConfigurationProperty("series")]
        public string Series
        {
            get { return (string)this["series"]; }
            set
            {
                this["series"] = value;
            }
        }

        [ConfigurationProperty("language")]
        public string Language
        {
            get { return (string)this["language"]; }
            set
            {
                this["language"] = value;
            }
        }
    }
}

/*
 * Configuration element for a link made of prefix, base, searcher and entry strings, usable from a
 * configuration file or built in code.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class LinkElement : ConfigurationElement
    {
        /// <summary>
        /// The parameterless constructor lets the configuration system create the element when
        /// reading a file.
        /// </summary>
        public LinkElement()
        {
        }
        /// <summary>
        /// Sets only prefix and base; searcher and entry stay unset until assigned.
        /// </summary>
        public LinkElement(string prefix, string sbase)
        {
            this.Prefix = prefix;
            this.Base = sbase;
        }

        [ConfigurationProperty("prefix")]
        public string Prefix
        {
            get { return (string)this["prefix"]; }
            set
            {
                this["prefix"] = value;
            }
        }

        [ConfigurationProperty("base")]
        public string Base
        {
            get { return (string)this["base"]; }
            set
            {
                this["base"] = value;
            }
        }

        [ConfigurationProperty("searcher")]
        public string Searcher
        {
            get { return (string)this["searcher"]; }
            set
            {
                this["searcher"] = value;
            }
        }

        [ConfigurationProperty("entry")]
        public string Entry
        {
            get { return (string)this["entry"]; }
            set
            {
                this["entry"] = value;
            }
        }
    }
}

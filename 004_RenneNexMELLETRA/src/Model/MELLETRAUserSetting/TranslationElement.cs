/*
 * A configuration element that pairs a language with a text and an optional tooltip, each stored
 * by attribute name in the base element's property store.
 */
using System;
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class TranslationElement : ConfigurationElement
    {
        public TranslationElement()
        {
        }

        public TranslationElement(string lang, string text)
        {
            // Both values go through the property setters, so they land in the same store that a
            // configuration file fills.
            Lang = lang;
            Text = text;
        }

        public TranslationElement(string lang, string text, string tooltip)
            : this(lang, text)
        {
            // A null or empty tooltip is not written, so the attribute is left unset instead of
            // holding an empty value.
            if (!String.IsNullOrEmpty(tooltip))
                Tooltip = tooltip;
        }

        [ConfigurationProperty("lang", IsRequired = false)]
        public string Lang
        {
            get { return (string)this["lang"]; }
            set { this["lang"] = value; }
        }

        [ConfigurationProperty("text", IsRequired = false)]
        public string Text
        {
            get { return (string)this["text"]; }
            set { this["text"] = value; }
        }

        [ConfigurationProperty("tooltip", IsRequired = false)]
        public string Tooltip
        {
            get { return (string)this["tooltip"]; }
            set { this["tooltip"] = value; }
        }
    }
}

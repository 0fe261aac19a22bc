/*
 * Describes a font-size setting read from configuration as a CSS class, a numeric size, a unit and
 * per-language translations, and raises an in-assembly notification whenever the size is assigned.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public sealed class FontSizeElement : ConfigurationElement
    {
        /// <summary>
        /// DictionaryElement.SetFontSize has this same signature, so it can be attached as a
        /// handler.
        /// </summary>
        internal delegate void FontSizeChanged(double size);

        [ConfigurationProperty("css")]
        public string Css
        {
            get { return (string)this["css"]; }
            set
            {
                this["css"] = value;
            }
        }

        [ConfigurationProperty("size")]
        public double Size
        {
            get { return (double)this["size"]; }
            set
            {
                // The value is stored before handlers run, so a handler reading Size sees the new
                // value; every assignment raises the event, even when the size is unchanged.
                this["size"] = value;
                if (OnFontSizeChanged != null)
                {
                    OnFontSizeChanged(value);
                }
            }
        }

        [ConfigurationProperty("unit")]
        public string Unit
        {
            get { return (string)this["unit"]; }
            set{
                this["unit"] = value;
            }
        }

        [ConfigurationProperty("translation", IsDefaultCollection = false, IsRequired = false)]
        public TranslationCollection Translation
        {
            get { return (TranslationCollection)this["translation"]; }
            set { this["translation"] = value; }
        }

        internal event FontSizeChanged OnFontSizeChanged;
    }
}

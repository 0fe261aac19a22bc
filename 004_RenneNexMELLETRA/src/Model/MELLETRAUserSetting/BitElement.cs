/*
 * A configuration entry with a translated text, a required integer number and a checked flag that
 * reads false when the attribute is absent.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class BitElement : TranslatedConfigurationElement
    {
        public BitElement()
            : base()
        {
        }

        /// <summary>
        /// Sets the text through the base class and the required number, leaving Checked at its
        /// default.
        /// </summary>
        public BitElement(string text, int number)
        :base()
        {
            Text = text;
            Number = number;
        }

        [ConfigurationProperty("number", IsRequired = true)]
        public int Number
        {
            get { return (int)this["number"]; }
            set { this["number"] = value; }
        }

        [ConfigurationProperty("checked", IsRequired = false, DefaultValue=false)]
        public bool Checked
        {
            get { return (bool)this["checked"]; }
            set { this["checked"] = value; }
        }

    }
}

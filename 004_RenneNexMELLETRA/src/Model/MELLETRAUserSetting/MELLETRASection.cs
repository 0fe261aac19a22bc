using System.Configuration;
using TermMatcher;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{

    /// <summary>
    /// Section of user setting
    /// </summary>
    public sealed class MELLETRASection : ConfigurationSection
    {

        /// <summary>
        /// Constructor of VDEWsection
        /// </summary>
        public MELLETRASection()
        {
            // Every construction of this section initializes TermMatcher, including each time the
            // configuration file is opened. UserSetting.Exit terminates it.
            TermMatcher.TermMatcher.Initialize();
        }

        /// <summary>
        /// Gets or sets the private dictionary object from userSetting
        /// </summary>
        [ConfigurationProperty("privatedictionary")]
        public PrivateDictionaryElement PrivateDictionary
        {
            get
            {
                // The "as" cast yields null if the stored element is not a
                // PrivateDictionaryElement.
                return this["privatedictionary"] as PrivateDictionaryElement;
            }
            set
            {
                this["privatedictionary"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the dictionaries object from userSetting
        /// </summary>
        [ConfigurationProperty("dictionaries")]
        [ConfigurationCollection(typeof(DictionaryElementCollection), AddItemName = "dictionary")]
        public DictionaryElementCollection Dictionaries
        {
            // In the settings file, each entry of this collection is written under the element
            // name "dictionary".
            get
            {
                return this["dictionaries"] as DictionaryElementCollection;
            }
            set
            {
                this["dictionaries"] = value;
            }
        }
    }
}

/*
 * A configuration collection of TranslationElement entries, keyed by language, that supports reads
 * by position and adding new entries.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    [ConfigurationCollection(typeof(TranslationElement))]
    public class TranslationCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new TranslationElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Entries are identified by their Lang value, so two entries with the same Lang share
            // one key.
            return ((TranslationElement)element).Lang;
        }

        public TranslationElement this[int idx]
        {
            get { return (TranslationElement)BaseGet(idx); }
        }

        public void Add(TranslationElement element)
        {
            BaseAdd(element);
        }
    }
        
}

/*
 * Holds DictionaryElement entries from configuration, keyed by DictionaryName; the framework calls
 * CreateNewElement for each entry it loads.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    #region Dictionarycoll.
    public sealed class DictionaryElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new DictionaryElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // An element of another type makes the as cast yield null, and this line then throws a
            // NullReferenceException.
            return (element as DictionaryElement).DictionaryName;
        }

        public void Add(DictionaryElement element)
        {
            BaseAdd(element);
        }

        public void Remove(string key)
        {
            BaseRemove(key);
        }
    }
    #endregion
}

/*
 * Keeps a configuration collection of BitElement entries, keyed by each entry's Text. The public
 * Add, Clear and Remove methods pass straight to the base collection's protected calls, and
 * CreateNewElement supplies the BitElement instances that are read into it.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    /// <summary>
    /// Represents a collection of filters.
    /// </summary>
    public class BitCollection : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.AddRemoveClearMap; }
        }

        public BitElement this[int index]
        {
            get
            {
                return (BitElement)BaseGet(index);
            }
            set
            {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }

                // Replaces the entry at index: any entry already there is removed first, so the
                // new one takes its place instead of being inserted ahead of it.
                BaseAdd(index, value);
            }
        }

        public void Add(BitElement element)
        {
            BaseAdd(element);
        }

        public void Clear()
        {
            BaseClear();
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new BitElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The key is Text, so Remove(BitElement) and Remove(string) both find entries by that
            // value.
            return ((BitElement)element).Text;
        }

        public void Remove(BitElement element)
        {
            BaseRemove(element.Text);
        }

        public void Remove(string name)
        {
            BaseRemove(name);
        }

        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }
    }
}

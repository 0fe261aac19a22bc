/*
 * A configuration collection of searchers that uses add/remove/clear syntax and keys every element
 * by its Text. Elements read from configuration are created as SearcherElement, while Add and
 * Remove also accept SearchSmartMatch objects added in code; removal by element or by name goes
 * through the same Text key.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class SearcherCollection : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.AddRemoveClearMap;
            }
        }
        public SearcherElement this[int index]
        {
            get { return (SearcherElement)this.BaseGet(index); }
            set
            {
                // Replaces the entry at the index: an existing entry is removed first, then the
                // new one is inserted at that position, so the count is unchanged.
                if (this.BaseGet(index) != null)
                    this.BaseRemoveAt(index);
                this.BaseAdd(index, value);
            }
        }

        public void Add(SearcherElement element)
        {
            this.BaseAdd(element);
        }

        public void Add(SearchSmartMatch element)
        {
            this.BaseAdd(element);
        }

        public void Clear()
        {
            this.BaseClear();
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new SearcherElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Both kinds of element are keyed by Text, so a SearchSmartMatch and a SearcherElement
            // with the same Text share one key.
            if (element is SearchSmartMatch)
                return ((SearchSmartMatch)element).Text;
                
            return ((SearcherElement)element).Text;
        }

        public void Remove(SearcherElement element)
        {
            BaseRemove(element.Text);
        }
        
        public void Remove(SearchSmartMatch element)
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

/*
 * Configuration collection of GroupElement entries keyed by each element's Text; CreateNewElement
 * supplies the instances the configuration system loads, the indexer reads by position, and Add
 * appends through BaseAdd.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
	[ConfigurationCollection(typeof(GroupElement))]
    public class GroupFilterCollection : ConfigurationElementCollection
    {
		protected override ConfigurationElement CreateNewElement()
        {
            return new GroupElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
           return ((GroupElement)element).Text;
        }

        public GroupElement this[int idx]
        {
            get
            {
                return (GroupElement)BaseGet(idx);
            }
        }

        public void Add(GroupElement element)
        {
            BaseAdd(element);
        }
    }
}

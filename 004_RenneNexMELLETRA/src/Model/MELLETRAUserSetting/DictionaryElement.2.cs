using System;
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class TranslationElement : ConfigurationElement
    {
        public TranslationElement()
        {
        }

        public TranslationElement(string lang, string Base)
        {
            Lang = lang;
            Text = Base;
        }

        public TranslationElement(string lang, string Base, string tooltip)
            : this(lang, Base)
        {
            // The tooltip is set only when it is non-empty, so a missing tooltip leaves the
            // property at its configuration default.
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

    public class GroupElement : TranslatedConfigurationElement
    {
        /// <summary>
        /// Builds a little-endian hex byte mask with one bit set: whole bytes of "00" come first,
        /// then the byte holding the bit. Example: bit 10 gives "00" followed by 1 &lt;&lt; 2 =
        /// "04", so "0004". A negative bit number gives no leading bytes and a shift result that is
        /// not meaningful.
        /// </summary>
        public string FilterBitToHexString(int torromexFilterBitNo)
        {
            string res = "";
            int torromexFilterBitNo1 = torromexFilterBitNo;
            int torromexHexLen = torromexFilterBitNo1 / 8;
            for (int i = 0; i < torromexHexLen; i++)
                res += "00";
            res += String.Format("{0:X2}", 1 << (torromexFilterBitNo1 - torromexHexLen * 8));
            return res;
        }

        [ConfigurationProperty("group")]
        [ConfigurationCollection(typeof(GroupFilterCollection), AddItemName = "bit")]
        public BitCollection Group
        {
            get { return (BitCollection)this["group"]; }
        }
    }

    /// <summary>
    /// Represents a collection of filters.
    /// </summary>
    public class BitCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// AddRemoveClearMap tells the configuration system to use add/remove/clear elements, with
        /// keys taken from GetElementKey.
        /// </summary>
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
                // The setter replaces an element in place: it removes the old one at that index
                // before inserting, so the count does not change.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }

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
            // Text is the key, so Remove(string) and duplicate detection are both based on the
            // bit's text.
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

    public class FoldContextElement : ConfigurationElement
    {
        public FoldContextElement()
        {

        }

        [ConfigurationProperty("translation", IsRequired = false)]
        public TranslationCollection Translation
        {
            get { return (TranslationCollection)this["translation"]; }
            set { this["translation"] = value; }
        }

        [ConfigurationProperty("text", IsRequired = false)]
        public string Text
        {
            get { return (string)this["text"]; }
            set { this["text"] = value; }
        }

        [ConfigurationProperty("javascript", IsRequired = false)]
        public string Javascript
        {
            get { return (string)this["javascript"]; }
            set { this["javascript"] = value; }
        }
    }
}

/*
 * A translated configuration element that holds a collection of bits under the "group" key.
 */
using System;
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class GroupElement : TranslatedConfigurationElement
    {
        public string FilterBitToHexString(int torromexFilterBitNo)
        {
            string res = "";
            // Each whole byte below the bit becomes "00", then comes the byte holding it: bit 10
            // gives "00" then 1<<2 as "04", so "0004".
            int zeroBytes = torromexFilterBitNo / 8;
            for (int i = 0; i < zeroBytes; i++)
                res += "00";
            res += String.Format("{0:X2}", 1 << (torromexFilterBitNo - zeroBytes * 8));
            return res;
        }

        [ConfigurationProperty("group")]
        [ConfigurationCollection(typeof(GroupFilterCollection), AddItemName = "bit")]
        public BitCollection Group
        {
            get { return (BitCollection)this["group"]; }
        }
    }
}

/*
 * Holds four configuration attributes for article setup: normal and joker strings, an argument
 * string and an integer result property, each read and written through the element's property bag.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    public class ArticleInitialization : ConfigurationElement
    {
        [ConfigurationProperty("normal", IsRequired = false)]
        public string Normal
        {
            get { return (string)this["normal"]; }
            set
            {
                this["normal"] = value;
            }
        }

        [ConfigurationProperty("joker")]
        public string Joker
        {
            get { return (string)this["joker"]; }
            set
            {
                this["joker"] = value;
            }
        }

       [ConfigurationProperty("argument")]
        public string Argument
        {
            get { return (string)this["argument"]; }
            set
            {
                this["argument"] = value;
            }
        }

       /// <summary>
       /// The getter casts the stored value to int, so the attribute must convert to a whole number
       /// when the configuration is loaded.
       /// </summary>
       [ConfigurationProperty("resultProperty")]
       public int ResultProperty
       {
           get { return (int)this["resultProperty"]; }
           set
           {
               this["resultProperty"] = value;
           }
       }

    }
}

/*
 * Configuration element with optional css, size and unit attributes, stored through the base
 * indexer; absent ones read as "none", 10 and "pt", and the 10d default keeps size a double for
 * the getter's cast.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
	public class FontsizeElement : ConfigurationElement
	{
		[ConfigurationProperty("css", IsRequired = false, DefaultValue = "none")]
		public string Css
    {
      get
      {
				return (string)this["css"];
      }
			set 
			{
				this["css"] = value;
			}
    }

		[ConfigurationProperty("size", IsRequired = false, DefaultValue = 10d)]
		public double Size
    {
      get
      {
				return (double)this["size"];
      }
			set 
			{
				this["size"] = value;
			}
    }

		[ConfigurationProperty("unit", IsRequired = false, DefaultValue = "pt")]
		public string Unit
    {
      get
      {
				return (string)this["unit"];
      }
			set 
			{
				this["unit"] = value;
			}
    }

	}
}

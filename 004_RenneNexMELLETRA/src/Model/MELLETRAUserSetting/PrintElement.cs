using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
	/// <summary>
	/// Header and footer text used for printing. Both are optional and may be absent from the
	/// settings file.
	/// </summary>
	public class PrintElement : ConfigurationElement
	{
		public PrintElement()
		{
		}

		/// <summary>
		/// Gets or sets the footersetting from userSetting
		/// </summary>
		[ConfigurationProperty("footer", IsRequired = false)]
		public string Footer
    {
      get
      {
				return (string)this["footer"];
      }
			set 
			{
				this["footer"] = value;
			}
    }

		/// <summary>
		/// Gets or sets the headersetting from userSetting
		/// </summary>
		[ConfigurationProperty("header", IsRequired = false)]
		public string Header
		{
			get
			{
				return (string)this["header"];
			}
			set
			{
				this["header"] = value;
			}
		}

	}
}

using System;
using System.Configuration;
using System.Globalization;
using System.Threading;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
	/// <summary>
	/// A label with an untranslated text and tooltip, plus optional translations selected by
	/// language.
	/// </summary>
	public class TranslatedConfigurationElement : ConfigurationElement
	{
		public TranslatedConfigurationElement()
		{
		}

		/// <summary>
		/// Gets or sets the text from userSetting
		/// </summary>
		[ConfigurationProperty("text", IsRequired = true)]
		public virtual string Text
		{
			get
			{
				return (string)this["text"];
			}
			set
			{
				this["text"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the tooltip from userSetting
		/// </summary>
		[ConfigurationProperty("tooltip", IsRequired = false)]
		public virtual string Tooltip
		{
			get
			{
				return (string)this["tooltip"];
			}
			set
			{
				this["tooltip"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the translations from userSetting
		/// </summary>
		[ConfigurationProperty("translation", IsRequired = false)]
		public TranslationCollection Translation
		{
			get
			{
				return (TranslationCollection)this["translation"];
			}
			set
			{
				this["translation"] = value;
			}
		}

		/// <summary>
		/// Only the language part of the culture name is compared, so "nl-BE" matches a translation
		/// with lang "nl". The first match wins. If nothing matches, the untranslated Text is
		/// returned.
		/// </summary>
		public string GetText(CultureInfo cult)
		{
			foreach (TranslationElement translation in Translation)
			{
				if (translation.Lang == cult.Name.Split(new char[] { '-' })[0])
					return translation.Text;
			}
			return Text;
		}

		/// <summary>
		/// Gets the text with is set corresponding to the Locale
		/// </summary>
		public string TextLocale
		{
			get
			{
				foreach (TranslationElement translation in Translation)
				{
					// Same lookup as GetText, but it uses the current thread culture.
					if (translation.Lang == Thread.CurrentThread.CurrentCulture.Name.Split(new char[] { '-' })[0])
						return translation.Text;
				}
				return Text;

			}
		}

		/// <summary>
		/// Gets the tooltip with is set corresponding to the Locale
		/// </summary>
		public string TooltipLocale
		{
			get
			{
				foreach (TranslationElement translation in Translation)
				{
					// The first translation whose language matches is returned even if its tooltip
					// is not set. The untranslated Tooltip is used only when no language matches.
					if (translation.Lang == Thread.CurrentThread.CurrentCulture.Name.Split(new char[] { '-' })[0])
						return translation.Tooltip;
				}
				return Tooltip;

			}
		}
	}
}

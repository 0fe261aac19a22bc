/*
 * Configuration element with three optional settings read and written through the
 * ConfigurationElement indexer: a translation collection, a text string and a javascript string.
 * Nothing here acts on them.
 */
using System.Configuration;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
  public class GetSelectedTextElement : ConfigurationElement
  {
    public GetSelectedTextElement() { }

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

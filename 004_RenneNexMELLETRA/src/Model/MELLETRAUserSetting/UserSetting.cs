/*
 * Keeps one lazily created instance that loads the per-user melletraSection, matches its
 * dictionary entries to the installed datasets and exposes them as an Order-sorted array, then
 * writes the section back on Save. Initialize must run before Save writes anything, since Save
 * copies from the section Initialize loaded; until then Dictionaries is an empty array. Exit ends
 * the TermMatcher started when a MELLETRASection is constructed.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.Repository.Ini;
using RenneNex.MELLETRA.Repository.Torromex;
using RenneNex.MELLETRA.ViewModel.Readers;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
    /// <summary>
    /// Class to hold user setting on disk
    /// </summary>
    public sealed class UserSetting
    {

        #region fields
        MELLETRASection _section;

        /// <summary>
        /// Singleton instance
        /// </summary>
        static UserSetting _instance;
        #endregion

        /// <summary>
        /// Singleton accessor
        /// </summary>
        public static UserSetting Instance
        {
            get
            {
                // Created on first access; later calls return the same object.
                if (_instance == null) { _instance = new UserSetting(); }
                return _instance;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private UserSetting()
        {
            Dictionaries = new IVDEWDictionary[0];
        }

        /// <summary>
        /// Gets the dictionary section of the user settings
        /// </summary>
        public IVDEWDictionary[] Dictionaries { get; private set; }

        /// <summary>
        /// Writes the user setting to disk
        /// </summary>
        public void Save()
        {
            // Opens the configuration anew and copies the loaded section's private dictionary and
            // dictionary list into it; Modified mode writes only changed settings.
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            MELLETRASection customSection = configuration.Sections["melletraSection"] as MELLETRASection;

            if (_section != null)
            {
                customSection.PrivateDictionary = _section.PrivateDictionary;
                customSection.Dictionaries = _section.Dictionaries;
                configuration.Save(ConfigurationSaveMode.Modified);
            }
        }

        /// <summary>
        /// Relase resources
        /// </summary>
        public void Exit()
        {
            TermMatcher.TermMatcher.Terminate();
        }

        /// <summary>
        /// Initialisation of the section used by the BradarenControls
        /// </summary>
        /// <param name="datasetList">DatasetList, list of all the installed dictionaries</param>
        internal void Initialize(DatasetList datasetList)
        {

            Trace.Instance.Verbose("Usersetting : initialize dictionary settings");
            
			Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            // The configuration must declare melletraSection, because the code below uses _section
            // without a null check.
            _section = configuration.GetSection("melletraSection") as MELLETRASection;

            // Make sure the dictionaries are the installed dictionaries
            if (_section.Dictionaries.Count > 0)
            {
                // Names are gathered first and removed afterwards, so the collection is not
                // changed while it is being enumerated.
                List<string> removeDictionaryNameList = new List<string>();
                foreach (DictionaryElement dictionary in _section.Dictionaries)
                {
                    if (!datasetList.Exists(d => d.Name == dictionary.DictionaryName))
                        removeDictionaryNameList.Add(dictionary.DictionaryName);
                };
                foreach (var name in removeDictionaryNameList)
                {
                    Trace.Instance.Verbose("Usersetting: remove non exisiting dictionary {0}", name);
                    _section.Dictionaries.Remove(name);
                }
            }

            // Create a list of the dictionaries
            var list = _section.Dictionaries.Cast<IVDEWDictionary>().ToList();

            // nextOrder holds the index of the dictionaries
            int nextOrder = 0;
            // With no stored dictionaries nextOrder stays 0, even if the private dictionary has an
            // Order; otherwise stored Orders 0, 1, 4 and a private Order 2 give 5.
            if (list.Count > 0)
            {
                // nextOrder starts after the highest stored Order, the private dictionary's included.
                // Dictionaries added below are numbered onward from it.
                nextOrder = System.Math.Max(list.Max(d => d.Order), _section.PrivateDictionary.Order) + 1;
            }

            FeatureXmlReader featurereader = new FeatureXmlReader();

            foreach (Dataset dataset in datasetList)
            {
                // Each installed dataset reuses its stored entry, matched by name. A missing one
                // gets the next Order and goes into the section, so Save persists it, and into
                // list, so Dictionaries shows it.
                DictionaryElement dictionary = list.FirstOrDefault(d => d.DictionaryName == dataset.Name) as DictionaryElement;
                if (dictionary == null)
                {
                    Trace.Instance.Verbose("Usersetting: add exisiting dictionary {0}", dataset.Name);
                    dictionary = new DictionaryElement();
                    dictionary.DictionaryName = dataset.Name;
                    dictionary.Order = nextOrder++;
                    _section.Dictionaries.Add(dictionary);
                    list.Add(dictionary);
                }

                // Called for every dataset, whether its entry is new or stored.
                featurereader.ReadFeatureXml(dataset, dictionary);
            }

            // create private dictionary entry
            CreatePrivateDictionary(ref nextOrder);

            // add private dictionary
            list.Add(_section.PrivateDictionary);

            // OrderBy is stable, so entries with equal Order keep list order: stored and added
            // entries first, the private dictionary last.
            Dictionaries = list.OrderBy(i => i.Order).ToArray();
        }

        /// <summary>
        /// Keeps a stored private dictionary, raising order to its Order only when that is higher;
        /// otherwise builds a default one with one article view and one filter group.
        /// </summary>
        private void CreatePrivateDictionary(ref int order)
        {
            // IsPresent is true only when the element was read from the loaded configuration file.
            if (_section.PrivateDictionary.ElementInformation.IsPresent)
            {
                if (_section.PrivateDictionary.Order > order)
                    order = _section.PrivateDictionary.Order;
            }
            else
            {
                _section.PrivateDictionary.Searcher = new PrivateLexiconSearcherElement() { };
                // Takes order + 1, so with nextOrder 5 the private dictionary gets Order 6 and
                // order becomes 6.
                _section.PrivateDictionary.Order = order = order + 1;

                GetSelectedTextElement getselectedtext = new GetSelectedTextElement();
                getselectedtext.Javascript = "gxx3.st()";

                ArticleElement article = new ArticleElement();
                article.Channel = "0";
                article.Text = "Classic";
                article.GetSelectedTextElement = getselectedtext;
                // Size and unit match the FontsizeElement defaults, but the css class is set to
                // "ga" instead of "none".
                article.Fontsize.Size = 10;
                article.Fontsize.Unit = "pt";
                article.Fontsize.Css = "ga";

                _section.PrivateDictionary.Article.Add(article);

                GroupElement group = new GroupElement();

                group.Text = "Woordsoort";
                // Nine labelled entries, each tied to a TorromexFilterBitNo value, form the group
                // added to the private dictionary's filters.
                group.Group.Add(new BitElement("zelfstandig naamwoord", (int)TorromexWrapper.TorromexFilterBitNo.ZelfstandigNaamwoordLidwoord));
                group.Group.Add(new BitElement("bijvoegelijk naamwoord", (int)TorromexWrapper.TorromexFilterBitNo.BijvoegelijkNaamwoord));
                group.Group.Add(new BitElement("werkwoord", (int)TorromexWrapper.TorromexFilterBitNo.Werkwoord));
                group.Group.Add(new BitElement("voornaamwoord", (int)TorromexWrapper.TorromexFilterBitNo.Voornaamwoord));
                group.Group.Add(new BitElement("bijwoord", (int)TorromexWrapper.TorromexFilterBitNo.Bijwoord));
                group.Group.Add(new BitElement("telwoord of lidwoord", (int)TorromexWrapper.TorromexFilterBitNo.Telwoord));
                group.Group.Add(new BitElement("voorzetsel", (int)TorromexWrapper.TorromexFilterBitNo.Voorzetsel));
                group.Group.Add(new BitElement("voegwoord", (int)TorromexWrapper.TorromexFilterBitNo.Voegwoord));
                group.Group.Add(new BitElement("tussenwerpsel", (int)TorromexWrapper.TorromexFilterBitNo.Tussenwerpsel));
                _section.PrivateDictionary.Filters.Add(group);
            }
        }
    }
}

/*
 * Scans the theme and language folders named in the settings once each, loads every DLL there and
 * collects the matching assembly attributes, remembering which assembly each attribute came from.
 * The selected theme and language default to the one whose name is stored in the user settings,
 * else the first found, and are null when nothing was found. Setting one stores its name and
 * applies it at once: a theme through App.ApplySkin with a pack URI into its assembly, a language
 * by switching the thread's cultures and swapping the merged resource dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using RenneNex.MELLETRA.UI.Win.Properties;
using RenneNex.ResourceBase;

namespace RenneNex.MELLETRA.UI.Win
{
    /// <summary>
    /// Finds the themes and languages by their attributes in the assemblies of the folders that the
    /// settings name, and keeps the chosen ones in the application's resources and user settings.
    /// </summary>
    public static class ResourceUtil
    {
        private static List<IResourceAttribute> _themes;
        private static List<IResourceAttribute> _languages;
        /// <summary>
        /// Filled by Find and read by both setters, so a value given to SelectedTheme or
        /// SelectedLanguage must come from Themes or Languages.
        /// </summary>
        private static readonly Dictionary<IResourceAttribute, Assembly> _assemblies = new Dictionary<IResourceAttribute, Assembly>();
        private static IResourceAttribute _selectedTheme;
        private static IResourceAttribute _selectedLanguage;
        /// <summary>
        /// The language dictionary merged last, kept so that the next change can take it out again.
        /// </summary>
        private static ResourceDictionary _languageDictionary;

        /// <summary>
        /// The same instances on every call, so callers can compare them.
        /// </summary>
        public static List<IResourceAttribute> Themes
        {
            get { return _themes ?? (_themes = Find(Settings.Default.ThemeDirectory, typeof(StyleResourceAttribute))); }
        }

        public static List<IResourceAttribute> Languages
        {
            get { return _languages ?? (_languages = Find(Settings.Default.LanguageResourceDirectory, typeof(LocalizationResourceAttribute))); }
        }

        public static IResourceAttribute SelectedTheme
        {
            get
            {
                // Only the first read looks up the stored name; later reads return the cached
                // choice.
                if (_selectedTheme == null)
                    _selectedTheme = Themes.FirstOrDefault(t => t.Name == UserSettings.Default.SelectedTheme) ?? Themes.FirstOrDefault();
                return _selectedTheme;
            }
            set
            {
                // The skin URI uses the text after the last dot of ResourceClassPath: 'A.B.Dark'
                // gives 'Dark'; with no dot, LastIndexOf gives -1, so the whole path is used.
                _selectedTheme = value;
                UserSettings.Default.SelectedTheme = value.Name;
                // The theme's dictionary is the page of its style class, at the root of its assembly.
                string className = value.ResourceClassPath.Substring(value.ResourceClassPath.LastIndexOf('.') + 1);
                ((App)Application.Current).ApplySkin(new Uri(String.Format("pack://application:,,,/{0};component/{1}.xaml",
                    _assemblies[value].GetName().Name, className), UriKind.Absolute));
            }
        }

        public static IResourceAttribute SelectedLanguage
        {
            get
            {
                if (_selectedLanguage == null)
                    _selectedLanguage = Languages.FirstOrDefault(l => l.Name == UserSettings.Default.SelectedLanguage) ?? Languages.FirstOrDefault();
                return _selectedLanguage;
            }
            set
            {
                _selectedLanguage = value;
                UserSettings.Default.SelectedLanguage = value.Name;

                // Both cultures are switched, so formatting and UI lookups follow the language;
                // the cast holds because Languages only collects LocalizationResourceAttributes.
                CultureInfo culture = ((LocalizationResourceAttribute)value).Culture;
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;

                var dictionary = (ResourceDictionary)_assemblies[value].CreateInstance(value.ResourceClassPath);
                var resources = Application.Current.Resources.MergedDictionaries;
                // The previous language's dictionary is removed before the new one is added, so
                // only one language dictionary is merged at a time.
                if (_languageDictionary != null)
                    resources.Remove(_languageDictionary);
                resources.Add(dictionary);
                _languageDictionary = dictionary;
            }
        }

        public static string GetStringFromResource(string key)
        {
            // FindResource throws when no resource has the key; a resource that is not a string
            // gives null.
            return Application.Current.FindResource(key) as string;
        }

        private static List<IResourceAttribute> Find(string folder, Type attributeType)
        {
            var result = new List<IResourceAttribute>();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            // A missing folder gives an empty list, and the selection getters then return null.
            if (!Directory.Exists(path))
                return result;

            foreach (string file in Directory.GetFiles(path, "*.dll"))
            {
                Assembly assembly = Assembly.LoadFrom(file);
                // Only attributes declared on the assembly itself count; one assembly can supply
                // several.
                foreach (IResourceAttribute attribute in assembly.GetCustomAttributes(attributeType, false))
                {
                    _assemblies[attribute] = assembly;
                    result.Add(attribute);
                }
            }
            return result;
        }
    }
}

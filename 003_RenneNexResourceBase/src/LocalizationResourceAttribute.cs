using System;
using System.Resources;
using System.Globalization;

namespace RenneNex.ResourceBase
{
    /// <summary>
    /// Defines a localization resource resolver
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = true)]
    public class LocalizationResourceAttribute : System.Attribute, IResourceAttribute
    {
        /// <summary>
        /// CultureInfo is not a valid attribute argument type, so Culture can only be given through
        /// the constructor's culture-name string, not as a named argument.
        /// </summary>
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Defines the locale name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the implementors description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Optional path to a strongly typed resource class
        /// </summary>
        public string ResourceClassPath { get; set; }

        /// <summary>
        /// Defines a locale provider used for localization.  
        /// </summary>
        /// <param name="culture">Culture name.</param>
        public LocalizationResourceAttribute(string culture)
        {
            // Runs when the attribute is read by reflection, so an unknown culture name throws
            // there.
            Culture = new CultureInfo(culture);
        }
    }
}

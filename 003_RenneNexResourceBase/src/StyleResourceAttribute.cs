using System;
using System.Windows.Media;

namespace RenneNex.ResourceBase
{
    /// <summary>
    /// Defines an attribute to enable a Style provider.  i.e. An object used to load or modify the visual appearance of user interface elements based on some other configuration parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = true)]
    public class StyleResourceAttribute : System.Attribute, IResourceAttribute
    {
        
        /// <summary>
        /// Name of the module (aka resource dictionary)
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
        /// Base color used for seeding a theme.
        /// </summary>
        public Color BaseColor { get; set; }

        /// <summary>
        /// Creates a style provider
        /// </summary>
        /// <param name="name">Name of the module.</param>
        public StyleResourceAttribute(string name)
        {
            // The name is stored as given, with no check for null or duplicates. BaseColor is not
            // set here and keeps default(Color) unless assigned.
            Name = name;
        }

    }
}

using System;
using System.Resources;

namespace RenneNex.ResourceBase
{
    /// <summary>
    /// Declares a named object resource dictionary for the assembly; several may be declared on one
    /// assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = true)]
    public class ObjectResourceAttribute : System.Attribute, IResourceAttribute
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
        /// Creates an object resource provider
        /// </summary>
        /// <param name="name">Name of the module.</param>
        public ObjectResourceAttribute(string name)
        {
            Name = name;
        }
    }
}

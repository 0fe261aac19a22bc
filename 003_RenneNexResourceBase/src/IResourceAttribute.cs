namespace RenneNex.ResourceBase
{
    /// <summary>
    /// Common shape shared by the localization, object and style declarations, letting a host
    /// handle all three alike.
    /// </summary>
    public interface IResourceAttribute
    {
        /// <summary>
        /// Name of the module (aka resource dictionary)
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the implementors description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Optional path to a strongly typed resource class
        /// </summary>
        string ResourceClassPath { get; set; }
    }
}

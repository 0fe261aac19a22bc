using RenneNex.ResourceBase;

// The program finds the theme by this attribute and creates the dictionary named by ResourceClassPath.
[assembly: StyleResource("Default", Description = "Default", ResourceClassPath = "RenneNex.MELLETRA.UI.Themes.Default.Style")]

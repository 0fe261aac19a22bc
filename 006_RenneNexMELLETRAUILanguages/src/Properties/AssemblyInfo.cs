using RenneNex.ResourceBase;

// The program finds the languages by these attributes and creates the dictionary named by ResourceClassPath.
[assembly: LocalizationResource("de-DE", Name = "de-DE", Description = "Deutsch", ResourceClassPath = "RenneNex.MELLETRA.UI.Languages.LanguageResource_de_DE")]
[assembly: LocalizationResource("fr-FR", Name = "fr-FR", Description = "Français", ResourceClassPath = "RenneNex.MELLETRA.UI.Languages.LanguageResource_fr_FR")]
[assembly: LocalizationResource("nl-NL", Name = "nl-NL", Description = "Nederlands", ResourceClassPath = "RenneNex.MELLETRA.UI.Languages.LanguageResource_nl_NL")]

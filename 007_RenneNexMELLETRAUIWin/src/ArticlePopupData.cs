using RenneNex.MELLETRA.Model.MELLETRAUserSetting;

namespace RenneNex.MELLETRA.UI.Win
{
    /// <summary>
    /// Value type, like ElementPopupData: the article a goto link found, its headword and the
    /// article configuration of the selected dictionary.
    /// </summary>
    public struct ArticlePopupData
    {
        public string Article { get; set; }
        public string Headword { get; set; }
        public ArticleElement ArticleConfig { get; set; }
    }
}

/*
 * Holds the text parts, article configuration and size strings for an element popup;
 * ElementPopupViewModel.SetArticleData joins Header, Article and Footer into one article and takes
 * Width.
 */
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;

namespace RenneNex.MELLETRA.UI.Win
{
    public struct ElementPopupData
    {
        public string Header { get; set; }
        public string Article { get; set; }
        public ArticleElement ArticleConfig { get; set; }
        public string Element { get; set; }
        public string Footer { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
    }
}

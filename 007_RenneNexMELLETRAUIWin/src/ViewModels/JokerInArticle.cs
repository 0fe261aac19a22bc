/*
 * Value type bundling article HTML with its initialization JavaScript; both fields are null in a
 * default instance.
 */
namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
  public struct JokerInArticle
  {
    public string InitializationJavascript;
    public string ArticleHtml;
  }
}

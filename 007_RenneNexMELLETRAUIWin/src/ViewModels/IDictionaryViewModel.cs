/*
 * Contract for a dictionary view model, pairing an article collection with editable display state
 * and read-only descriptive strings.
 */
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Model;
using RenneNex.MELLETRA.UI.Win.Support;

namespace RenneNex.MELLETRA.UI.Win.ViewModels
{
  public interface IDictionaryViewModel
  {
    ArticleCollection Article {get;}

    /// <summary>
    /// Order, first/last-child flags and closability are settable here, so callers set them.
    /// </summary>
    bool IsSelected {get; set;}
    bool Visible {get; set;}
    int Order {get;set;}
    bool IsFirstChild {get;set; }
    bool IsLastChild {get;set; }
    string FullName {get;}
    string Resource {get;}
    string Series {get;}
    string Language {get;}
    bool Closable {get;set;}
  }

}

/*
 * Views-namespace text-selection event signature that reuses DoubleClickEventArg as its payload
 * type.
 */
using RenneNex.MELLETRA.UI.Win.Support;

namespace RenneNex.MELLETRA.UI.Win.Views
{
  public delegate void ArticleTextSelected(object sender, DoubleClickEventArg doubleClickEventArg);
}

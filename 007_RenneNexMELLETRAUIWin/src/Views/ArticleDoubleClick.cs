/*
 * Views-namespace event signature, identical in shape to Support's DoubleClickHandler, carrying
 * sender and DoubleClickEventArg.
 */
using RenneNex.MELLETRA.UI.Win.Support;

namespace RenneNex.MELLETRA.UI.Win.Views
{
  public delegate void ArticleDoubleClick(object sender, DoubleClickEventArg doubleClickEventArg);
}

/*
 * Event signature for text selection; it carries the same DoubleClickEventArg payload as
 * DoubleClickHandler.
 */
namespace RenneNex.MELLETRA.UI.Win.Support
{
  public delegate void TextSelectedHandler(object sender, DoubleClickEventArg doubleClickEventArg);
}

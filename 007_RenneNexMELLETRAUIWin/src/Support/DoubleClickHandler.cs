/*
 * Event signature that passes the sender and a DoubleClickEventArg to double-click subscribers.
 */
namespace RenneNex.MELLETRA.UI.Win.Support
{
  public delegate void DoubleClickHandler(object sender, DoubleClickEventArg doubleClickEventArg);
}

/*
 * Event signature that passes the sender and a single char key to each subscriber.
 */
namespace RenneNex.MELLETRA.UI.Win.Support
{
  public delegate void TranslateAcceleratorHandler(object sender, char key);
}

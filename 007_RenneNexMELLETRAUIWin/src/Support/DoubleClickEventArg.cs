using System;

namespace RenneNex.MELLETRA.UI.Win.Support
{
  /// <summary>
  /// Carries the text the article page handed over: the double-clicked word or the selection.
  /// </summary>
  public class DoubleClickEventArg : EventArgs
  {
    public DoubleClickEventArg(string text)
    {
      Text = text;
    }

    public string Text { get; private set; }
  }
}

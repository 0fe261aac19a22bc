using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace RenneNex.MELLETRA.UI.Win.Support
{
  /// <summary>
  /// The object the article page reaches as window.external. The page calls DoubleClick from its
  /// body's ondblclick and GetSelectedText from the copy script; both are passed on as events.
  /// The browser holds this object, so it lives as long as the browser does.
  /// </summary>
  [ComVisible(true)]
  public class WebBrowserSupport
  {
    public event DoubleClickHandler DoubleClicked;
    public event TextSelectedHandler TextSelected;

    public WebBrowserSupport(WebBrowser webBrowser)
    {
      webBrowser.ObjectForScripting = this;
    }

    public void DoubleClick(string text)
    {
      if (DoubleClicked != null)
        DoubleClicked(this, new DoubleClickEventArg(text));
    }

    public void GetSelectedText(string text)
    {
      if (TextSelected != null)
        TextSelected(this, new DoubleClickEventArg(text));
    }
  }
}

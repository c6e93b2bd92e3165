/*
 * Exposes the basic and notice web views through the static Instance, which Awake sets and
 * OnDestroy clears.
 */
using UnityEngine;

namespace Quaretra
{
  public class WebView : MonoBehaviour
  {
    public static WebView Instance { get; private set; }

    public Webview.WebviewRoot basicWebView;
    public Webview.WebviewRoot noticeWebView;

    public enum WebViewType : int 
    {
      Basic,
      Notice,
    }

    void Awake()
    {
      Instance = this;
    }

    void OnDestroy()
    {
      Instance = null;
    }

  }

}

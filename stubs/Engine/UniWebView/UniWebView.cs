// Stand-in for the UniWebView plug-in: a plain stand-in that shows nothing and keeps the URL it
// was asked to load.
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebView : MonoBehaviour
{
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event ShouldCloseDelegate OnShouldClose;

    public string url { get; private set; }

    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        this.url = url;
    }

    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f) => true;

    /// <summary>The player's close (the back button or the toolbar's Done): asks OnShouldClose.</summary>
    public void Close() => OnShouldClose?.Invoke(this);
}

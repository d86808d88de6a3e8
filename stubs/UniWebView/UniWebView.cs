// Stand-in for UniWebView: keeps its page and whether it shows; Escape asks OnWebViewShouldClose.
using UnityEngine;

public struct UniWebViewEdgeInsets {
    public int top, left, bottom, right;
    public UniWebViewEdgeInsets(int top, int left, int bottom, int right) {
        this.top = top;
        this.left = left;
        this.bottom = bottom;
        this.right = right;
    }
}

public static class UniWebViewHelper {
    public static int screenHeight = 1920;
}

public class UniWebView : MonoBehaviour, IScreenLine {
    public event System.Func<UniWebView, bool> OnWebViewShouldClose;
    public UniWebViewEdgeInsets insets;
    public string html, url;
    public bool shown;

    public void LoadHTMLString(string htmlString, string baseUrl) {
        html = htmlString;
        url = baseUrl;
    }
    public void Show() { shown = true; }
    public void Hide() { shown = false; }
    public string ScreenLine { get { return shown ? "webview: " + url : null; } }

    // The web view takes the back key while it shows, so the scene behind does not see it.
    void Update() {
        if (!shown || !Input.GetKeyDown(KeyCode.Escape)) return;
        Input.keys.Remove(KeyCode.Escape);
        if (OnWebViewShouldClose == null || OnWebViewShouldClose(this)) Hide();
    }
}

/*
 * Shows the privacy policy and terms-of-use agreement until the player accepts it. Acceptance is
 * stored in PlayerPrefs, so later launches start with the panel hidden. The same panel also hosts
 * a web view: ShowPP and ShowToU fetch the legal page in a coroutine owned by the web view and
 * fall back to the bundled text. HideWebView, or the Android back callback, closes it again. The
 * hidden flag mirrors whether the panel is showing, and SettingsUI reads it to block its back
 * button.
 */
using UnityEngine;
using System.Collections;

public class AgreementUI : MonoBehaviour
{
    public UniWebView webView;
    public TextAsset pptouText;
    public GameObject agreementButtons;
    public GameObject closeWebViewButton;

    /// <summary>
    /// True whenever the panel is inactive; HideWebView recomputes it from whether the agreement
    /// buttons are still showing.
    /// </summary>
    public bool hidden;

    static string baseUrl = "http://www.legal-docs.example/legal/priv_tou.html";

	// Use this for initialization
	public void Start () {
        // A stored 0, or no stored value, means the agreement has not been accepted yet.
        if (PlayerPrefs.GetInt("PP_TOU_Accepted", 0) == 0) {
            gameObject.SetActive(true);
            agreementButtons.SetActive(true);
            hidden = false;
        }
        else {
            gameObject.SetActive(false);
            agreementButtons.SetActive(false);
            hidden = true;
        }

        closeWebViewButton.SetActive(false);
        
        // fix webview insets
        webView.insets = new UniWebViewEdgeInsets(webView.insets.top + Mathf.RoundToInt(UniWebViewHelper.screenHeight * 0.1f),webView.insets.left,webView.insets.bottom,webView.insets.right);
        webView.OnWebViewShouldClose += WebViewAndroidBackClick;
	}

    public void AgreeClick() {
        PlayerPrefs.SetInt("PP_TOU_Accepted", 1);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
        agreementButtons.SetActive(false);
        hidden = true;
    }
    
    public bool WebViewAndroidBackClick(UniWebView wv) {
        if (closeWebViewButton.activeSelf) {
        	HideWebView ();
        }
        // Always returns false so the web view never closes itself; it is hidden through
        // HideWebView, and only when the close button is showing.
        return false;
    }

    public void HideWebView() {
        webView.Hide();
        // The fetch coroutine runs on the web view, so stopping its coroutines abandons a pending
        // download before it can call Show.
        webView.StopAllCoroutines();
        // While the agreement is still unaccepted its buttons are active, so the panel stays
        // visible after the web view closes.
        hidden = !agreementButtons.activeSelf;
        closeWebViewButton.SetActive(false);
        gameObject.SetActive(!hidden);
    }

    IEnumerator ShowWebView(string url) {
        gameObject.SetActive(true);
        closeWebViewButton.SetActive(true);
        hidden = false;

        WWW www = new WWW(url);
		yield return www;
		// On a failed request the bundled text is shown instead, still with url passed as the base
		// address.
		if (www.error != null) {
			webView.LoadHTMLString(pptouText.text, url);
		}
		else {
			webView.LoadHTMLString(www.text, url);
		}
		webView.Show();
    }
    
    public void ShowPP() {
        webView.StartCoroutine(ShowWebView(baseUrl + "#textBox_priv_a"));
    }
    
    public void ShowToU() {
        webView.StartCoroutine(ShowWebView(baseUrl + "#textBox_tou_a"));
    }
}

using UnityEngine;
using UnityEngine.UI;

// The loading scene's text, shown by TransitionScene.
public class LoadingUI : MonoBehaviour {
    static LoadingUI _i;

    public Text loadingText;

    void Awake() {
        _i = this;
        loadingText.gameObject.SetActive(false);
    }

    // The old scene is gone by now, so the save also holds what its OnDestroy wrote.
    public static void Show() {
        GM.SG.SaveToDisk();
        _i.loadingText.text = GM.L._("Loading");
        _i.loadingText.gameObject.SetActive(true);
    }
}

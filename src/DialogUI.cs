using UnityEngine;
using UnityEngine.UI;

// The Dialog scene: shows "Dialog.<id>.Line<n>" click by click, then loads the next level.
public class DialogUI : MonoBehaviour {
    static string _id;
    static string _nextLevel;

    public Text dialogText;

    int _line;

    public static bool DidShow(string id) {
        return GM.SG.GetEvent("Dialog." + id);
    }

    public static void ShowDialog(string id, string nextLevel) {
        _id = id;
        _nextLevel = nextLevel;
        Application.LoadLevel("Dialog");
    }

    void Start() {
        NextLine();
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) NextLine();
    }

    void NextLine() {
        _line++;
        string text = GM.L._("Dialog." + _id + ".Line" + _line);
        if (text != "") {
            dialogText.text = text;
            return;
        }
        // The loading scene on the way to the next level writes the save.
        GM.SG.SetEvent("Dialog." + _id, true);
        enabled = false;
        GM.AM.LoadLevel(_nextLevel);
    }
}

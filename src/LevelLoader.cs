using UnityEngine;

// GM.AM: every level goes through the loading scene (TransitionScene).
public class LevelLoader {
    public void LoadLevel(string name) {
        TransitionScene.SceneToLoad = name;
        Application.LoadLevel("Loading");
    }

    public void ReloadLevel() {
        LoadLevel(Application.loadedLevelName);
    }
}

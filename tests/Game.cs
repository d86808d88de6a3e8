using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example host does, in a fresh data folder, and keeps what it prints.
public static class Game {
    public static List<string> printed = new List<string>();

    // setup edits a fresh save (and prefs) before the game starts on it.
    public static string Start(string scene, Action<SaveGame> setup = null, string data = null) {
        Player.Reset();
        TitleUI.onBoardSelect = TitleUI.onSettings = false;
        TransitionScene.SceneToLoad = string.Empty;
        printed.Clear();
        Player.Print = printed.Add;
        data = data ?? Directory.CreateTempSubdirectory().FullName;
        if (setup != null) {
            Application.persistentDataPath = data;
            GM.Init();
            setup(GM.SG);
            GM.SG.SaveToDisk();
        }
        Program.Start(data, scene);
        return data;
    }

    public static bool Shows(string text) {
        return Player.Screen().Exists(line => line.Contains(text));
    }
}

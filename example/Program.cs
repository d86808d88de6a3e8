// The example host: stands in for the engine's player and the scene files. It builds the scenes in
// code, loads the first one and reads typed input, one command a line:
//   click NAME | tap | touch | key KEYCODE | wait SECONDS | screen
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
    public static void Main(string[] args) {
        string scene = "Title";
        string data = Environment.GetEnvironmentVariable("GAME_DATA");
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--data") data = args[++i];
            else scene = args[i];
        }
        Start(data ?? Application.persistentDataPath, scene);

        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null) {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0]) {
            case "click":
                if (!Player.Click(arg)) Console.WriteLine("no active object: " + arg);
                break;
            case "tap":
                Player.Tap();
                break;
            case "touch":
                Player.Touch();
                break;
            case "key":
                Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "wait":
                Player.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "screen":
                foreach (string s in Player.Screen()) Console.WriteLine("  " + s);
                break;
            case "":
                break;
            default:
                Console.WriteLine("commands: click NAME, tap, touch, key KEYCODE, wait SECONDS, screen");
                break;
            }
        }
        // The end of the input stands for the player closing the game.
        Player.Close();
    }

    // Sets the data folder, starts the game's managers, registers the scene builders and loads the
    // first scene. The tests start the game the same way.
    public static void Start(string dataPath, string scene) {
        Application.persistentDataPath = dataPath;
        GM.Init();
        TitleScenes.Register();
        MapScene.Register();
        Player.Load(scene);
    }
}

/*
 * Static holders for the game's managers and fixed tables; Init builds the language data first,
 * loads the save, creates the level loader and puts the SoundManager on an object kept across
 * scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

// Game-wide services and constants; Init is called once at start.
public static class GM {
    public static SoundManager S;
    public static LanguageManager L;
    public static SaveGame SG;
    public static LevelLoader AM;
    public static bool paused;

    public static readonly string[] BOARDS = { "PirateCove", "AncientRuins", "PirateTomb", "Jungle", "ShipWreck", "Volcano", "ShipWreck_Kraken" };
    public static readonly string[] BOSS_LEVELS = { "PirateCove_Boss", "AncientRuins_Boss", "PirateTomb_Boss", "Jungle_Boss", "ShipWreck_Boss", "Kraken_Boss" };
    /// <summary>
    /// Upper limits per skill item; Hull's 5 is what SaveGame.ResetBoard refills to and what
    /// StatusUI shows as the maximum.
    /// </summary>
    public static readonly Dictionary<string, int> ITEM_MAX = new Dictionary<string, int> {
        { "Hull", 5 }, { "CardsDisabled", 99 }, { "MoveCardsReversed", 99 }
    };

    public static void Init() {
        paused = false;
        L = new LanguageManager();
        SG = SaveGame.Load();
        AM = new LevelLoader();
        GameObject go = new GameObject("SoundManager");
        Object.DontDestroyOnLoad(go);
        S = go.AddComponent<SoundManager>();
    }
}

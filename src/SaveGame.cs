/*
 * Holds all progress in public fields, which System.Text.Json writes and reads because of
 * IncludeFields. The constructor runs ResetBoard, so a new save starts with full hull and an empty
 * board, and Load returns such a save when no file exists. ResetBoard clears only the current
 * board's state, while Reset wipes everything and writes the file at once.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

// The player's progress, kept as JSON in persistentDataPath/save.json.
public class SaveGame {
    public enum BattleState { None, BattleLost, BossBattleLost, PuzzleLost }

    public class Character {
        public int xp;
    }

    public int completedBoards;
    public int mapBoard;
    public int mapSeed;
    public int mapPos;
    public int mapTargetPos;
    public string mapUnresolvedCard;
    public List<string> mapCards = new List<string>();
    public int mapTurnsSinceBattle;
    public BattleState battleState;
    public int gold;
    public Dictionary<string, int> skillItems = new Dictionary<string, int>();
    public Dictionary<string, bool> events = new Dictionary<string, bool>();
    public Dictionary<string, Character> characters = NewCrew();

    static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

    static string FilePath {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    public SaveGame() {
        ResetBoard();
    }

    public static SaveGame Load() {
        // Errors while reading or parsing the file pass to the caller.
        if (!File.Exists(FilePath)) return new SaveGame();
        return JsonSerializer.Deserialize<SaveGame>(File.ReadAllText(FilePath), _options);
    }

    public void SaveToDisk() {
        File.WriteAllText(FilePath, JsonSerializer.Serialize(this, _options));
    }

    static Dictionary<string, Character> NewCrew() {
        Dictionary<string, Character> crew = new Dictionary<string, Character>();
        foreach (string name in new[] { "Jeff", "Clarence", "Polly" }) crew[name] = new Character();
        return crew;
    }

    public bool BoardUnlocked(int i) {
        // Board 0 is always open; board i opens once index i-1 is set in completedBoards, e.g.
        // board 2 needs index 1.
        return i == 0 || BoardCompleted(i - 1);
    }

    public bool BoardCompleted(int i) {
        return ClassUtils.BitmaskSetAtIndex(completedBoards, i);
    }

    public int GetSkillItem(string name) {
        int value;
        // A missing name yields 0, so IncSkillItem on a new name stores just the increment; no cap
        // from GM.ITEM_MAX is applied.
        skillItems.TryGetValue(name, out value);
        return value;
    }

    public void SetSkillItem(string name, int value) {
        skillItems[name] = value;
    }

    public void IncSkillItem(string name, int value) {
        SetSkillItem(name, GetSkillItem(name) + value);
    }

    public bool GetEvent(string id) {
        bool value;
        // Unknown events read as false.
        events.TryGetValue(id, out value);
        return value;
    }

    public void SetEvent(string id, bool value) {
        events[id] = value;
    }

    // A fresh board: full hull, no statuses, no cards, no seed.
    public void ResetBoard() {
        SetSkillItem("Hull", GM.ITEM_MAX["Hull"]);
        SetSkillItem("CardsDisabled", 0);
        SetSkillItem("MoveCardsReversed", 0);
        // Gold, completed boards, events and crew xp survive a board reset; mapTargetPos goes to
        // -1 rather than 0.
        mapSeed = mapPos = mapTurnsSinceBattle = 0;
        mapTargetPos = -1;
        mapUnresolvedCard = "";
        mapCards.Clear();
        battleState = BattleState.None;
    }

    public void Reset() {
        completedBoards = mapBoard = gold = 0;
        skillItems.Clear();
        events.Clear();
        // A new crew of three with 0 xp each replaces the old one.
        characters = NewCrew();
        ResetBoard();
        SaveToDisk();
    }
}

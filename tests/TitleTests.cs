/*
 * Drives the title flow end to end through the Game and Player harness. Scenes are started by
 * name, an optional setup edits the SaveGame first, and the returned string is saved data that can
 * be passed back to Game.Start to mimic a relaunch. Assertions read the visible screen through
 * Game.Shows, the log of side effects in Game.printed (level loads, sounds, movies, tracking
 * events) and the loaded level name. StartTitle accepts the terms in advance so most tests skip
 * the agreement screen; Agreement starts Title directly to see it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests {
    /// <summary>
    /// The terms flag is written inside the setup callback so it exists before the title scene
    /// reads it. The result is the save data used for relaunches.
    /// </summary>
    static string StartTitle(Action<SaveGame> setup = null) => Game.Start("Title", s => {
        PlayerPrefs.SetInt("PP_TOU_Accepted", 1);
        if (setup != null) {
            setup(s);
        }
    });

    /// <summary>
    /// The 2 s wait lets the panel switch finish before the test looks for the next screen's
    /// buttons.
    /// </summary>
    static void Open(string button) {
        Player.Click(button);
        Player.Wait(2);
    }

    static bool Printed(string line) => Game.printed.Contains(line);
    static bool Shows(string text) => Game.Shows(text);

    static void AssertShows(params string[] texts) {
        foreach (string text in texts) {
            Assert.True(Game.Shows(text), "Not shown: " + text);
        }
    }

    static void ClickAll(params string[] names) {
        foreach (string name in names) {
            Player.Click(name);
        }
    }

    static string Level => Application.loadedLevelName;
    /// <summary>
    /// Finds a named child under the "Board_" object for one board.
    /// </summary>
    static GameObject BoardPart(string board, string part) => Player.Find("Board_" + board).transform.Find(part).gameObject;

    [Fact]
    public void Intro() {
        Game.Start("CN_Intro");
        // The intro must hold for three steps and move on only on a tap.
        Player.Step(3);
        Assert.Equal("CN_Intro", Level);
        Player.Tap();
        Assert.Equal("SN_Intro", Level);
        Game.Start("Intro_Movie");
        Player.Wait(1);
        // The order matters: the movie level loads, plays intro.mp4, then hands over to SN_Intro.
        Assert.Equal(new[] { "level: Intro_Movie", "movie: intro.mp4", "level: SN_Intro" }, Game.printed);
    }

    [Fact]
    public void TitleMenus() {
        StartTitle();
        Player.Wait(1.1f);
        // After 1.1 s, one of two voice lines must have played.
        Assert.True(Printed("sound: Title_VO1") || Printed("sound: Title_VO2"));
        AssertShows("GameLogo [Logo_EN]");
        Open("PlayButton");
        Assert.True(Printed("upsight: game_play"));
        Assert.NotNull(Player.Find("BoardBackButton"));
        Assert.Null(Player.Find("PlayButton"));
        // Escape steps back one panel at a time. Only the third press, on the main menu, quits.
        Player.Key(KeyCode.Escape);
        Player.Wait(2);
        Open("SettingsButton");
        Assert.NotNull(Player.Find("MoreSettingsButton"));
        Assert.Null(Player.Find("BoardBackButton"));
        Player.Key(KeyCode.Escape);
        Player.Wait(2);
        Assert.False(Player.quit);
        Player.Key(KeyCode.Escape);
        Assert.True(Player.quit);
    }

    [Fact]
    public void LogoAndVoiceSettings() {
        StartTitle(s => {
            GM.L.Language = "DE";
            SoundManager.VOEnabled = false;
        });
        Player.Wait(2);
        AssertShows("GameLogo [Logo_DE]");
        // With voice turned off in the save, no logged line may mention VO at all.
        Assert.DoesNotContain(Game.printed, line => line.Contains("VO"));
    }

    [Fact]
    public void EndingShowsOnce() {
        // With only bit 5 of completedBoards set, the ending dialog plays and then returns to
        // Title. Relaunching from the saved data must stay on Title, so the ending is recorded as
        // seen.
        string data = StartTitle(s => s.completedBoards = 1 << 5);
        Player.Step();
        AssertShows("DialogText: The sea monster");
        Player.Tap();
        Player.Tap();
        Player.Step(4);
        Assert.Equal("Title", Level);
        Game.Start("Title", null, data);
        Player.Step(4);
        Assert.Equal("Title", Level);
    }

    [Fact]
    public void Agreement() {
        // There is no setup here, so the terms flag is not set and the agreement screen must
        // appear.
        string data = Game.Start("Title");
        AssertShows("AgreeButton");
        ClickAll("AgreeTermsButton");
        var webView = Player.Find("WebView").GetComponent<UniWebView>();
        AssertShows("webview: http://www.legal-docs.example/legal/priv_tou.html#textBox_tou_a");
        Assert.Contains("id=\"textBox_tou_a\"", webView.html);
        ClickAll("CloseWebViewButton");
        Assert.False(webView.shown);
        AssertShows("AgreeButton");
        ClickAll("AgreeButton");
        Assert.False(Shows("Agreement"));
        // The acceptance must survive a relaunch from the saved data.
        Game.Start("Title", null, data);
        Assert.False(Shows("Agreement"));
        ClickAll("PrivacyButton");
        AssertShows("#textBox_priv_a");
        Assert.Null(Player.Find("AgreeButton"));
        // Escape must close the privacy page without quitting and without leaving its close button
        // behind.
        Player.Key(KeyCode.Escape);
        Assert.False(webView.shown || Shows("CloseWebView") || Player.quit);
    }

    [Fact]
    public void Settings() {
        string data = StartTitle();
        Open("SettingsButton");
        // Each button toggles its setting off. The relaunch later checks that all three stay off
        // in the saved data.
        ClickAll("MoreSettingsButton", "MusicButton", "SoundButton", "VoButton");
        AssertShows("MusicIcon [MusicOff]", "SoundIcon [SoundOff]", "VoIcon [VoOff]");
        ClickAll("BackButton", "MoreGamesButton");
        Assert.True(Printed("upsight: game_moregames"));
        ClickAll("TermsButton", "BackButton");
        // The terms page opens over the settings panel, so BackButton must still exist underneath
        // it.
        Player.Wait(2);
        Assert.NotNull(Player.Find("BackButton"));
        ClickAll("CloseWebViewButton", "PrivacyPolicyButton");
        AssertShows("#textBox_priv_a");
        ClickAll("CloseWebViewButton", "BackButton");
        Player.Wait(2);
        Assert.NotNull(Player.Find("PlayButton"));
        Game.Start("Title", null, data);
        Open("SettingsButton");
        ClickAll("MoreSettingsButton");
        AssertShows("MusicIcon [MusicOff]", "SoundIcon [SoundOff]", "VoIcon [VoOff]");
        ClickAll("MusicButton");
        AssertShows("MusicIcon [MusicOn]");
        ClickAll("BackButton", "CreditsButton");
        Assert.Equal("Credits", Level);
    }

    [Fact]
    public void LanguageSwitch() {
        StartTitle();
        Open("SettingsButton");
        // LanguageButton cycles English → Deutsch → English → Deutsch here. BackButton then
        // reloads Title with the German loading text.
        ClickAll("MoreSettingsButton", "LanguageButton");
        AssertShows("LanguageButtonText: Deutsch");
        ClickAll("LanguageButton");
        AssertShows("LanguageButtonText: English");
        ClickAll("LanguageButton", "BackButton");
        AssertShows("LoadingText: Lädt...");
        Player.Step();
        Assert.Equal("Title", Level);
        // After the reload, the settings panel is open again instead of the main menu, and German
        // switches voice off.
        AssertShows("GameLogo [Logo_DE]", "BackButton");
        Assert.False(Shows("AgreementText") || Shows("PlayButton"));
        Assert.False(SoundManager.VOEnabled);
        ClickAll("MoreSettingsButton");
        AssertShows("LanguageButtonText: Deutsch");
        // Switching back to English and reloading must turn voice on again.
        ClickAll("LanguageButton", "BackButton");
        Player.Step(3);
        Assert.True(SoundManager.VOEnabled);
    }

    [Fact]
    public void ResetSaveTwice() {
        StartTitle(s => s.gold = 9);
        Open("SettingsButton");
        // The first click only arms the reset: the label turns red and asks for confirmation, and
        // it reverts after 1 s.
        ClickAll("MoreSettingsButton", "ResetSaveButton");
        var label = Player.Find("ResetSaveButtonText").GetComponent<Text>();
        Assert.Equal(("Reset save?", Color.red), (label.text, label.color));
        Player.Wait(1);
        Assert.Equal(("Reset save", Color.white), (label.text, label.color));
        ClickAll("ResetSaveButton");
        // A click after the revert only re-arms the reset, so gold stays 9. The next click inside
        // the window wipes the save and reloads through Loading.
        Assert.Equal(9, GM.SG.gold);
        ClickAll("ResetSaveButton");
        Assert.Equal(0, SaveGame.Load().gold);
        Player.Step(3);
        Assert.True(Printed("level: Loading") && Level == "Title");
    }

    [Fact]
    public void BoardPicker() {
        // A value of 3 marks bits 0 and 1, so boards 0 and 1 are complete and board 2, PirateTomb,
        // is the next playable one. Jungle stays locked, with a blank name and the locked sprite.
        StartTitle(s => s.completedBoards = 3);
        Open("PlayButton");
        Assert.NotNull(Player.Find("Board_Volcano"));
        Assert.True(BoardPart("AncientRuins", "CompletedImage").activeSelf);
        Assert.False(BoardPart("PirateTomb", "CompletedImage").activeSelf || BoardPart("PirateTomb", "LockImage").activeSelf);
        Assert.True(BoardPart("Jungle", "LockImage").activeSelf);
        Assert.Equal("", BoardPart("Jungle", "BoardNameText").GetComponent<Text>().text);
        Assert.Equal("Board_Locked", BoardPart("Jungle", "BoardImage").GetComponent<Image>().sprite.name);
        Assert.Equal("Pirate Tomb", BoardPart("PirateTomb", "BoardNameText").GetComponent<Text>().text);
        // A click on a locked board does nothing. PirateTomb opens the dialog level and stores
        // board index 2.
        ClickAll("Board_Jungle");
        Assert.Equal("Title", Level);
        ClickAll("Board_PirateTomb");
        Assert.Equal("Dialog", Level);
        Assert.Equal(2, GM.SG.mapBoard);
    }

    [Fact]
    public void SwitchBoards() {
        // Board 0 is in progress with seed 7 and position 3, and its intro dialog has been seen.
        // Choosing another board must ask for confirmation.
        StartTitle(s => {
            s.completedBoards = 1;
            s.mapSeed = 7;
            s.mapPos = 3;
            s.SetEvent("Dialog.Intro", true);
        });
        Open("PlayButton");
        Assert.True(BoardPart("PirateCove", "SelectedImage").activeSelf);
        Assert.False(BoardPart("AncientRuins", "SelectedImage").activeSelf);
        ClickAll("Board_AncientRuins");
        AssertShows("ConfirmTitle: SWITCH BOARDS?");
        ClickAll("NoButton");
        Assert.False(Shows("ConfirmTitle"));
        Assert.Equal((0, 7, 3, "Title"), (GM.SG.mapBoard, GM.SG.mapSeed, GM.SG.mapPos, Level));
        ClickAll("Board_AncientRuins", "YesButton");
        // Confirming moves to board 1, resets seed and position to zero, and goes straight to
        // Loading.
        Assert.Equal((1, 0, 0, "Loading"), (GM.SG.mapBoard, GM.SG.mapSeed, GM.SG.mapPos, Level));
    }

    [Fact]
    public void FirstPlayDialog() {
        // On the first play, the intro dialog runs before Loading and Map. After a relaunch from
        // the saved data, the same click skips the dialog.
        string data = StartTitle();
        Open("PlayButton");
        ClickAll("Board_PirateCove");
        Player.Step();
        AssertShows("DialogText: Captain!");
        Player.Tap();
        AssertShows("DialogText: Pick a card");
        Player.Tap();
        Assert.Equal("Loading", Level);
        AssertShows("LoadingText: Loading...");
        Player.Step();
        Assert.Equal("Map", Level);
        Game.Start("Title", null, data);
        Open("PlayButton");
        ClickAll("Board_PirateCove");
        Assert.Equal("Loading", Level);
    }

    [Fact]
    public void Reload() {
        StartTitle();
        Open("PlayButton");
        Game.printed.Clear();
        // The reload must go through Loading and back to Title with the board picker open again.
        GM.AM.ReloadLevel();
        Player.Step(4);
        Assert.Equal(new[] { "level: Loading", "level: Title" }, Game.printed.FindAll(line => line.StartsWith("level")));
        Assert.NotNull(Player.Find("BoardBackButton"));
        // Starting Loading directly must also end on Title.
        Game.Start("Loading");
        Player.Step(3);
        Assert.Equal("Title", Level);
    }

    /// <summary>
    /// At effect volume 1, a scroll speed of 50 is silent and 500 gives 0.25. At effect volume 0.5,
    /// a speed of 5000 gives 0.5. Volume is compared to three decimal places.
    /// </summary>
    [Theory, InlineData(50f, 1f, 0f), InlineData(500f, 1f, 0.25f), InlineData(5000f, 0.5f, 0.5f)]
    public void ScrollSound(float speed, float effects, float volume) {
        StartTitle(s => SoundManager.EffectVolume = effects);
        Open("PlayButton");
        Player.Find("BoardSelectPanel").GetComponent<ScrollRect>().velocity = new Vector2(-speed, 0);
        Player.Step();
        Assert.Equal(volume, Player.Find("BoardSelectUI").GetComponent<AudioSource>().volume, 3);
    }
}

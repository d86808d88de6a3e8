using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests {
    static string Start(System.Action<SaveGame> f = null) {
        return Game.Start("Title", s => { PlayerPrefs.SetInt("PP_TOU_Accepted", 1); f?.Invoke(s); });
    }
    static void Open(string b) { Player.Click(b); Player.Wait(2); }
    static bool Has(string s) { return Game.printed.Contains(s); }
    static bool Sh(string s) { return Game.Shows(s); }
    static void C(params string[] n) { foreach (string x in n) Player.Click(x); }
    static bool Offs { get { return Sh("MusicIcon [MusicOff]") && Sh("SoundIcon [SoundOff]") && Sh("VoIcon [VoOff]"); } }
    static string Lv { get { return Application.loadedLevelName; } }
    static GameObject P(string b, string p) { return Player.Find("Board_" + b).transform.Find(p).gameObject; }

    [Fact]
    public void Intro() {
        Game.Start("CN_Intro");
        Player.Step(3);
        Assert.Equal("CN_Intro", Lv);
        Player.Tap();
        Assert.Equal("SN_Intro", Lv);
        Game.Start("Intro_Movie");
        Player.Wait(1);
        Assert.Equal(new[] { "level: Intro_Movie", "movie: intro.mp4", "level: SN_Intro" }, Game.printed);
    }

    [Fact]
    public void Title() {
        Start();
        Player.Wait(1.1f);
        Assert.True(Has("sound: Title_VO1") || Has("sound: Title_VO2"));
        Assert.True(Sh("GameLogo [Logo_EN]"));
        Open("PlayButton");
        Assert.True(Has("upsight: game_play"));
        Assert.NotNull(Player.Find("BoardBackButton"));
        Assert.Null(Player.Find("PlayButton"));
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
    public void LogoVo() {
        Start(s => { GM.L.Language = "DE"; SoundManager.VOEnabled = false; });
        Player.Wait(2);
        Assert.True(Sh("GameLogo [Logo_DE]"));
        Assert.DoesNotContain(Game.printed, p => p.Contains("VO"));
    }

    [Fact]
    public void EndingOnce() {
        string d = Start(s => s.completedBoards = 1 << 5);
        Player.Step();
        Assert.True(Sh("DialogText: The sea monster"));
        Player.Tap(); Player.Tap(); Player.Step(4);
        Assert.Equal("Title", Lv);
        Game.Start("Title", null, d);
        Player.Step(4);
        Assert.Equal("Title", Lv);
    }

    [Fact]
    public void Agreement() {
        string d = Game.Start("Title");
        Assert.True(Sh("AgreeButton"));
        C("AgreeTermsButton");
        UniWebView w = Player.Find("WebView").GetComponent<UniWebView>();
        Assert.True(Sh("webview: http://www.legal-docs.example/legal/priv_tou.html#textBox_tou_a"));
        Assert.Contains("id=\"textBox_tou_a\"", w.html);
        C("CloseWebViewButton");
        Assert.False(w.shown);
        Assert.True(Sh("AgreeButton"));
        C("AgreeButton");
        Assert.False(Sh("Agreement"));
        Game.Start("Title", null, d);
        Assert.False(Sh("Agreement"));
        C("PrivacyButton");
        Assert.True(Sh("#textBox_priv_a"));
        Assert.Null(Player.Find("AgreeButton"));
        Player.Key(KeyCode.Escape);
        Assert.False(w.shown || Sh("CloseWebView") || Player.quit);
    }

    [Fact]
    public void Settings() {
        string d = Start();
        Open("SettingsButton");
        C("MoreSettingsButton", "MusicButton", "SoundButton", "VoButton");
        Assert.True(Offs);
        C("BackButton", "MoreGamesButton");
        Assert.True(Has("upsight: game_moregames"));
        C("TermsButton", "BackButton");
        Player.Wait(2);
        Assert.NotNull(Player.Find("BackButton"));
        C("CloseWebViewButton", "PrivacyPolicyButton");
        Assert.True(Sh("#textBox_priv_a"));
        C("CloseWebViewButton", "BackButton");
        Player.Wait(2);
        Assert.NotNull(Player.Find("PlayButton"));
        Game.Start("Title", null, d);
        Open("SettingsButton");
        C("MoreSettingsButton");
        Assert.True(Offs);
        C("MusicButton");
        Assert.True(Sh("MusicIcon [MusicOn]"));
        C("BackButton", "CreditsButton");
        Assert.Equal("Credits", Lv);
    }

    [Fact]
    public void Language() {
        Start();
        Open("SettingsButton");
        C("MoreSettingsButton", "LanguageButton");
        Assert.True(Sh("LanguageButtonText: Deutsch"));
        C("LanguageButton");
        Assert.True(Sh("LanguageButtonText: English"));
        C("LanguageButton", "BackButton");
        Player.Step(3);
        Assert.Equal("Title", Lv);
        Assert.True(Has("level: Loading"));
        Assert.True(Sh("GameLogo [Logo_DE]") && Sh("BackButton"));
        Assert.False(SoundManager.VOEnabled);
        C("MoreSettingsButton");
        Assert.True(Sh("LanguageButtonText: Deutsch"));
        C("LanguageButton", "BackButton");
        Player.Step(3);
        Assert.True(SoundManager.VOEnabled);
    }

    [Fact]
    public void ResetSave() {
        Start(s => s.gold = 9);
        Open("SettingsButton");
        C("MoreSettingsButton", "ResetSaveButton");
        Text t = Player.Find("ResetSaveButtonText").GetComponent<Text>();
        Assert.True(t.text == "Reset save?" && t.color == Color.red);
        Player.Wait(1);
        Assert.True(t.text == "Reset save" && t.color == Color.white);
        C("ResetSaveButton");
        Assert.Equal(9, GM.SG.gold);
        C("ResetSaveButton");
        Assert.Equal(0, SaveGame.Load().gold);
        Player.Step(3);
        Assert.True(Has("level: Loading") && Lv == "Title");
    }

    [Fact]
    public void Picker() {
        Start(s => s.completedBoards = 3);
        Open("PlayButton");
        Assert.NotNull(Player.Find("Board_Volcano"));
        Assert.True(P("AncientRuins", "CompletedImage").activeSelf && !P("PirateTomb", "CompletedImage").activeSelf);
        Assert.False(P("PirateTomb", "LockImage").activeSelf);
        Assert.True(P("Jungle", "LockImage").activeSelf);
        Assert.Equal("", P("Jungle", "BoardNameText").GetComponent<Text>().text);
        Assert.Equal("Board_Locked", P("Jungle", "BoardImage").GetComponent<Image>().sprite.name);
        Assert.Equal("Pirate Tomb", P("PirateTomb", "BoardNameText").GetComponent<Text>().text);
        C("Board_Jungle");
        Assert.Equal("Title", Lv);
        C("Board_PirateTomb");
        Assert.Equal("Dialog", Lv);
        Assert.Equal(2, GM.SG.mapBoard);
    }

    [Fact]
    public void Switch() {
        Start(s => { s.completedBoards = 1; s.mapSeed = 7; s.mapPos = 3; s.SetEvent("Dialog.Intro", true); });
        Open("PlayButton");
        Assert.True(P("PirateCove", "SelectedImage").activeSelf && !P("AncientRuins", "SelectedImage").activeSelf);
        C("Board_AncientRuins");
        Assert.True(Sh("ConfirmTitle: SWITCH BOARDS?"));
        C("NoButton");
        Assert.False(Sh("ConfirmTitle"));
        Assert.True(GM.SG.mapBoard == 0 && GM.SG.mapSeed == 7 && GM.SG.mapPos == 3 && Lv == "Title");
        C("Board_AncientRuins", "YesButton");
        Assert.True(GM.SG.mapBoard == 1 && GM.SG.mapSeed == 0 && GM.SG.mapPos == 0 && Lv == "Loading");
    }

    [Fact]
    public void Loading() {
        string d = Start();
        Open("PlayButton");
        C("Board_PirateCove");
        Player.Step();
        Assert.True(Sh("DialogText: Captain!"));
        Player.Tap();
        Assert.True(Sh("DialogText: Pick a card"));
        Player.Tap();
        Player.Step();
        Assert.True(Lv == "Loading" && Sh("LoadingText: Loading..."));
        Player.Step(2);
        Assert.Equal("Map", Lv);
        Game.Start("Title", null, d);
        Open("PlayButton");
        C("Board_PirateCove");
        Assert.Equal("Loading", Lv);
    }

    [Fact]
    public void Reload() {
        Start();
        Open("PlayButton");
        Game.printed.Clear();
        GM.AM.ReloadLevel();
        Player.Step(4);
        Assert.Equal(new[] { "level: Loading", "level: Title" }, Game.printed.FindAll(p => p.StartsWith("level")));
        Assert.NotNull(Player.Find("BoardBackButton"));
        Game.Start("Loading");
        Player.Step(3);
        Assert.Equal("Title", Lv);
    }

    [Theory]
    [InlineData(50f, 1f, 0f)]
    [InlineData(500f, 1f, 0.25f)]
    [InlineData(5000f, 0.5f, 0.5f)]
    public void Scroll(float v, float fx, float vol) {
        Start(s => SoundManager.EffectVolume = fx);
        Open("PlayButton");
        Player.Find("BoardSelectPanel").GetComponent<ScrollRect>().velocity = new Vector2(-v, 0);
        Player.Step();
        Assert.Equal(vol, Player.Find("BoardSelectUI").GetComponent<AudioSource>().volume, 3);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using S = MapManager.States;
using B = SaveGame.BattleState;
using T = MapNode.Type;

public class MapTests : IDisposable {
    public void Dispose() => Assert.Equal(0, Player.errors);
    static string Lv => Application.loadedLevelName;
    static bool Sh(string s) => Game.Shows(s);
    static S St => (S)MapManager.I.StateMachine.GetState();
    static SaveGame G => GM.SG;
    static BattleParams P => BattleManager.battleParams;
    static void Until(Func<bool> f) { for (int i = 0; i < 600 && !f(); i++) Player.Step(); }
    static MapNode N(int i) => Player.Find("MapNode_" + i).GetComponent<MapNode>();
    static MapNode[] Ns => Player.Find("MapNodeContainer").GetComponentsInChildren<MapNode>();
    static string Types => string.Join(",", Ns.Select(n => n.type + (n.onLand ? "L" : "")));
    static void Tap() { Until(() => Sh("Tap to go on")); Player.Tap(); }
    static string Go(Action<SaveGame> f = null) {
        BattleManager.battleParams = new BattleParams();
        return Game.Start("Map", s => {
            PlayerPrefs.SetInt("DebugSkipTutorials", 1);
            s.mapSeed = 5;
            s.SetEvent("Dialog.ClarenceCard", true);
            f?.Invoke(s);
            for (int i = 1; i < 3; i++) s.SetEvent("Dialog." + GM.BOARDS[s.mapBoard] + i, true);
        });
    }
    [Fact]
    public void Start() {
        string d = Game.Start("Map", s => PlayerPrefs.SetInt("DebugSkipTutorials", 1));
        string t = Types;
        Player.Wait(1);
        Assert.True(GM.paused && G.mapSeed != 0);
        Until(() => Lv == "Dialog");
        Player.Step();
        Assert.True(Sh("DialogText: Welcome to the cove."));
        var c = G.mapCards.ToList();
        Assert.True(c.Count == 3 && c[0] == "Cards/BuyersGuide" && c.All(p => Resources.Load<MapCardSpec>(p).IsActionCard));
        Player.Tap();
        Until(() => Lv == "Map");
        Game.Start("Map", null, d);
        Assert.Equal(t, Types);
        Player.Wait(1);
        Assert.True(St == S.MapTurnStart && !GM.paused);
        Assert.Equal(c, G.mapCards);
    }
    [Fact]
    public void Turn() {
        Go(s => s.mapCards.Add("Cards/FullSail"));
        for (int i = 1; i < 12; i++) N(i).AssignType(T.Shark);
        Player.Wait(1);
        Player.Touch();
        Assert.Equal(S.Roll, St);
        var r = new List<string>();
        Func<string> t = () => Player.Find("DiceResult").GetComponent<Text>().text;
        Until(() => t() != "");
        Assert.DoesNotContain("sound: ShipMove", Game.printed);
        Until(() => { r.Add(t()); return St == S.CardSelect; });
        int p = G.mapPos;
        Assert.Equal(Enumerable.Range(1, p).Reverse().Select(i => i + ""), r.Where(x => x != "").Distinct());
        Assert.True(p > 1 && p < 7 && Sh("Boss in " + (43 - p)) && Sh("Card0: * Full Sail"));
        Player.Click("Card0");
        Tap();
        Assert.True(G.mapPos == p + 2 && Sh("Hull 4/5"));
        Player.Wait(1);
        Assert.Equal(S.MapTurnStart, St);
    }
    [Theory, InlineData(60, "BuyCard", 10), InlineData(40, "NotEnoughGold", 40)]
    public void Buy(int g, string snd, int left) {
        Go(s => s.gold = g);
        Player.Wait(1);
        Player.Click("BuyButton");
        Assert.Contains("sound: " + snd, Game.printed);
        Player.Wait(1);
        Assert.True(St == S.MapTurnStart && G.gold == left && Sh("Gold " + left) && Sh("Card0: ") == g > 50);
        Assert.Equal(g > 50 ? 1 : 0, G.mapCards.Count(p => Resources.Load<MapCardSpec>(p).IsActionCard));
    }
    [Fact]
    public void Discard() {
        Go(s => { s.mapCards.AddRange(Enumerable.Repeat("Cards/FullSail", 7)); s.mapUnresolvedCard = "Cards/Rope"; });
        Tap();
        Assert.True(Sh("Too many cards!") && Sh("Card0: * ") && Sh("Card7: * Rope") && !Sh("SkipButton"));
        Player.Click("Card7");
        Assert.True(St == S.MapTurnStart && !Sh("BuyButton") && G.mapCards.Count == 7 && !G.mapCards.Contains("Cards/Rope"));
    }
    [Theory, InlineData("Bounty", 10, 40), InlineData("Thieves", 10, 0), InlineData("Repair", 0, 0)]
    public void Card(string c, int g, int g2) {
        Go(s => { s.gold = g; s.mapUnresolvedCard = "Cards/" + c; });
        Until(() => Sh("DrawnCard: " + c));
        Tap();
        Player.Wait(1);
        Assert.True(G.gold == g2 && G.GetSkillItem("Hull") == 5 && G.mapUnresolvedCard == "" && St == S.MapTurnStart);
    }
    [Theory]
    [InlineData(B.BattleLost, 3, 20, 2, 20, "Map")]
    [InlineData(B.BossBattleLost, 3, 43, 2, 33, "Map")]
    [InlineData(B.BattleLost, 1, 20, 5, 0, "Title")]
    public void Lost(B b, int h, int p, int h2, int p2, string lvl) {
        Go(s => { s.battleState = b; s.SetSkillItem("Hull", h); s.mapPos = p; });
        P.mapCardBonus = "x";
        Player.Wait(.6f);
        Until(() => G.mapPos == p2 && Lv == lvl);
        Assert.True(G.GetSkillItem("Hull") == h2 && G.mapPos == p2 && Lv == lvl && P.mapCardBonus == "");
        Assert.Equal(lvl == "Title", G.mapSeed == 0);
    }
    [Theory, InlineData(0), InlineData(1)]
    public void Nodes(int done) {
        Action<SaveGame> f = s => s.completedBoards = done;
        Go(f);
        var t = Ns.Select(x => x.type).ToList();
        int n = t.Count;
        Assert.Equal(Resources.Load<MapBoardSpec>("Boards/PirateCove").nodes.Length, n);
        for (int i = 0; i < n; i++) {
            T? e = i == n - 1 ? T.Boss : i == 0 || done == 0 && i < 15 ? T.Normal : i % 12 == 0 ? T.Shop : null;
            Assert.True(e == null ? t[i] < T.Shop : t[i] == e);
        }
        Assert.Contains(T.Battle, t);
        string a = Types;
        Go(f);
        Assert.Equal(a, Types);
    }
    [Theory]
    [InlineData("Thieves", "Card0", 50, "")]
    [InlineData("Thieves", "SkipButton", 20, "")]
    [InlineData("ManOverboard", "Card1", 50, "")]
    [InlineData("Pirates", "Card2", 50, "damage_all")]
    public void Respond(string c, string b, int g, string bonus) {
        Go(s => { s.gold = 50; s.mapCards.AddRange(new[] { "Cards/SaltedBeef", "Cards/Rope", "Cards/Cannonade" }); s.mapUnresolvedCard = "Cards/" + c; });
        Until(() => Sh("SkipButton"));
        Assert.True(Sh("Card0: * ") && Sh("Card1: * ") == (c == "ManOverboard") && Sh("Card2: * ") == (bonus != ""));
        Player.Click(b);
        Player.Wait(1.5f);
        Assert.True(G.gold == g && G.GetSkillItem("CardsDisabled") == 0 && P.mapCardBonus == bonus);
        Assert.True(bonus == "" ? G.battleState == B.None && St == S.MapTurnStart : G.battleState == B.BattleLost);
    }
    [Theory, InlineData(0, 24), InlineData(2, 23)]
    public void MoveShop(int sir, int to) {
        Go(s => { s.mapPos = 20; s.mapTargetPos = 21; s.mapCards.Add("Cards/BuyersGuide"); s.SetSkillItem("MoveCardsReversed", sir); });
        N(20).AssignType(0); N(22).AssignType(0); N(23).AssignType(T.Treasure);
        var sh = Player.Find("Ship").GetComponent<MapShip>();
        Assert.True(sh.Position == N(20).transform.position && sh.FacingDirection == N(21).transform.position - N(20).transform.position && Sh("Boss in 23") && Sh("StatusSirens") == sir > 0);
        Until(() => St == S.CardSelect);
        Assert.Equal(21, G.mapPos);
        Player.Click("Card0");
        Until(() => G.mapPos != 21);
        Assert.Equal(to, G.mapPos);
    }
    [Theory, InlineData("ShopYesButton", "Shop"), InlineData("ShopNoButton", "Map")]
    public void Shop(string b, string lvl) {
        Go(s => { s.mapPos = 23; s.mapTargetPos = 24; });
        Until(() => Sh("ShopText"));
        Player.Click(b);
        Player.Wait(.5f);
        Assert.Equal(lvl == "Shop", Sh("BannerText: SHOP"));
        Player.Wait(1.5f);
        Assert.True(Lv == lvl && (lvl == "Shop" || St == S.MapTurnStart));
    }
    [Theory, InlineData("GhostShip", "BATTLE!", 4, false), InlineData("ExploreRuins", "EXPLORE!", 1, true)]
    public void Leave(string c, string ban, int id, bool ex) {
        Go(s => s.mapUnresolvedCard = "Cards/" + c);
        Tap();
        Player.Wait(.5f);
        Assert.True(Sh("BannerText: " + ban) && G.battleState == (ex ? B.PuzzleLost : B.BattleLost));
        Until(() => Lv == "Battle");
        Assert.True(P.boardId == id && P.isExplore == ex && P.enemySetId == (ex ? "" : "Ghosts") && (P.levelType == Level.Type.PuzzlePlatforms) == ex);
    }
    [Theory, InlineData(0, 42, 0), InlineData(5, 58, 6)]
    public void Boss(int b, int p, int id) {
        Go(s => { s.mapBoard = b; s.mapPos = p; s.SetEvent("Dialog.Volcano3", true); });
        Player.Wait(1);
        Player.Click("DiceButton");
        Until(() => Sh("BannerText: BOSS BATTLE!"));
        Assert.Equal(B.BossBattleLost, G.battleState);
        Until(() => Lv != "Map");
        Player.Step();
        Assert.True(P.boardId == id && P.levelId == GM.BOSS_LEVELS[b]);
        Assert.Equal(b == 0, Sh("DialogText: The cove's boss waits."));
        Player.Tap();
        Until(() => Lv == "Battle");
        Assert.Equal(b == 0, G.GetEvent("Dialog.PirateCove3"));
    }
    [Theory, InlineData("DebugShopButton", "Shop"), InlineData("DebugBattleButton", "Battle"), InlineData("DebugExploreButton", "Battle"), InlineData("DebugSkipToBossButton", "Map")]
    public void Debug(string b, string lvl) {
        Go();
        Player.Wait(1);
        Player.Click(b);
        Player.Wait(2);
        Assert.True(Lv == lvl && Game.printed.Contains("level: Loading") && P.isExplore == b.Contains("Explore"));
        Assert.Equal(lvl == "Map", Sh("Boss in 2"));
    }
    [Fact]
    public void Banner() {
        Go();
        Until(() => Sh("BannerText: SET SAIL!"));
        Player.Wait(1);
        Assert.True(Sh("BannerText: SET SAIL!"));
        Player.Wait(.5f);
        Assert.False(Sh("BannerText"));
        MapManager.I.mapUI.bannerUI.ShowWithDiceBonus("A", "B");
        Player.Wait(3);
        Assert.True(Sh("BannerText: A") && Sh("DiceBonusText: B") && Game.printed.Contains("sound: DiceBonus"));
        Player.Tap();
        Player.Wait(.5f);
        Assert.False(Sh("BannerText"));
    }
}

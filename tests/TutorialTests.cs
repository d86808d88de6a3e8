using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;
using static TutorialUI;

public class TutorialTests : IDisposable {
    public void Dispose() => Assert.Equal(0, Player.errors);
    static bool Sh(string s) => Game.Shows(s);
    static void T(int n = 1) { for (; n > 0; n--) { Player.Wait(.3f); Player.Tap(); } }
    static void Map(Action<SaveGame> f) {
        Game.Start("Map", s => { s.mapSeed = 5; s.SetEvent("Dialog.PirateCove1", true); f(s); });
        Player.Wait(1);
    }
    [Fact]
    public void MapIntro() {
        Map(s => { });
        Assert.True(GM.paused && Sh("TutorialText: Ahoy") && !Sh("Card0"));
        Player.Wait(.3f);
        Player.Click("DiceButton");
        T();
        Assert.True(Sh("DiceButton") && GM.paused && Sh("TutorialText: Take these") && Sh("Card0: Rope") && Sh("Card1: Salted Beef") && Sh("Card2: Take the Wheel"));
        T(4);
        Assert.True(Sh("TutorialText: The boss is") && Sh("TutorialArrow: ^ BossDistanceText"));
        Player.Click("DiceButton");
        for (int i = 0; i < 300 && !Sh("TutorialText: After"); i++) Player.Step();
        T(2);
        Assert.True(Sh("TutorialText: Play a movement"));
        Player.Click("Card2");
        Assert.False(Sh("TutorialText"));
        Player.Wait(1);
        Assert.True(Sh("TutorialText: The ship moves on.") && GM.SG.GetEvent("Tutorial.Map.Intro"));
        T();
        Assert.True(GM.SG.GetEvent("Tutorial.Map.Move"));
    }
    [Theory, InlineData(1), InlineData(0)]
    public void Once(int skip) {
        Map(s => { PlayerPrefs.SetInt("DebugSkipTutorials", skip); s.SetEvent("Tutorial.Map.Intro", skip == 0); });
        Assert.True(Sh("DiceButton") && !GM.paused && !Sh("TutorialText") && GM.SG.mapCards.Count == 0);
    }
    static void Battle() {
        Player.Register("B", () => {
            var m = Obj("Jeff_Moves", Make<BattleManager>("BM", null).transform);
            Txt("Jeff_Basic_UI", m.transform, "x");
            m.SetActive(false);
            foreach (var n in new[] { "Jeff", "BattleTile_2_3", "BattleTile_4_3" }) Obj(n, null);
            var t = Make<TutorialUI>("Tut", null);
            t.gameObject.AddComponent<CanvasGroup>();
            t.tutorialText = Txt("TutorialText", t.transform, "");
            t.tutorialBubble = Rect(t.tutorialText);
            t.tutorialArrowPrefab = Make<TutorialArrow>("TutorialArrow", null);
            t.tutorialArrowPrefab.gameObject.AddComponent<Text>();
            Player.Prefab(t.tutorialArrowPrefab.gameObject);
        });
        Game.Start("B");
        I.Show("Battle.RollResult");
        Player.Wait(.5f);
    }
    [Fact]
    public void BattleEvents() {
        Battle();
        T(2);
        Assert.True(Sh("TutorialArrow: ^ Jeff") && !Sh("TutorialText"));
        Event_JeffSelect();
        Assert.True(Sh("Jeff_Basic_UI") && Sh("TutorialText: Select Jeff.") && !Sh("TutorialArrow"));
        T(3);
        Assert.True(Sh("TutorialArrow: ^ BattleTile_2_3") && !Sh("TutorialText"));
        Event_JeffMove();
        T(2);
        Assert.True(Sh("TutorialArrow: ^ Jeff_Basic_UI") && !Sh("TutorialText"));
        Event_JeffSkillSelect();
        T();
        Assert.True(Sh("TutorialText: Choose his skill") && Sh("TutorialArrow: v BattleTile_4_3"));
        Event_JeffAttack();
        Assert.True(Sh("TutorialText: Well done!"));
        T();
        Player.Wait(.3f);
        Assert.True(GM.SG.GetEvent("Tutorial.Battle.RollResult") && !GM.paused && !Sh("TutorialText"));
    }
    [Fact]
    public void Unawaited() {
        Battle();
        Action[] e = { Event_JeffSelect, Event_JeffMove, Event_JeffSkillSelect, Event_JeffAttack, Event_ClickDice, Event_PlayMapCard, Event_FinishMove };
        for (int i = 0; i < 2; i++) {
            var s = Player.Screen();
            foreach (var a in e.Skip(i)) a();
            Player.Step();
            Assert.Equal(s, Player.Screen());
            T();
        }
    }
}

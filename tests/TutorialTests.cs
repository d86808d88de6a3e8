/*
 * Checks the map and battle tutorials. xUnit runs Dispose after each test, which fails it if the
 * harness logged any errors. StartMap fixes seed 5 and marks the first map dialog as seen, so the
 * map opens straight into the tutorial. StartBattle builds a minimal battle scene whose object
 * names match what the tutorial points arrows at, then starts the "Battle.RollResult" sequence.
 * The static Event_ methods stand for player actions; the tests check that each one advances the
 * tutorial only when the tutorial is waiting for it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;
using static TutorialUI;

public class TutorialTests : IDisposable {
    public void Dispose() => Assert.Equal(0, Player.errors);

    static bool Shows(string text) => Game.Shows(text);

    static void AssertShows(params string[] texts) {
        foreach (string text in texts) {
            Assert.True(Game.Shows(text), "Not shown: " + text);
        }
    }

    /// <summary>
    /// Waits 0.3 s before each tap, the spacing every tutorial step here relies on.
    /// </summary>
    static void TapLines(int lines = 1) {
        for (int i = 0; i < lines; i++) {
            Player.Wait(.3f);
            Player.Tap();
        }
    }

    static void StartMap(Action<SaveGame> setup) {
        Game.Start("Map", s => {
            s.mapSeed = 5;
            s.SetEvent("Dialog.PirateCove1", true);
            setup(s);
        });
        Player.Wait(1);
    }

    static void StartBattle() {
        Player.Register("B", () => {
            var moves = Obj("Jeff_Moves", Make<BattleManager>("BM", null).transform);
            Txt("Jeff_Basic_UI", moves.transform, "x");
            moves.SetActive(false);
            foreach (string name in new[] { "Jeff", "BattleTile_2_3", "BattleTile_4_3" }) {
                Obj(name, null);
            }
            var tutorial = Make<TutorialUI>("Tut", null);
            tutorial.gameObject.AddComponent<CanvasGroup>();
            tutorial.tutorialText = Txt("TutorialText", tutorial.transform, "");
            tutorial.tutorialBubble = Rect(tutorial.tutorialText);
            tutorial.tutorialArrowPrefab = Make<TutorialArrow>("TutorialArrow", null);
            tutorial.tutorialArrowPrefab.gameObject.AddComponent<Text>();
            // The arrow template is registered as a prefab, so arrows appear as copies that show
            // their target's name.
            Player.Prefab(tutorial.tutorialArrowPrefab.gameObject);
        });
        Game.Start("B");
        TutorialUI.I.Show("Battle.RollResult");
        Player.Wait(.5f);
    }

    [Fact]
    public void MapIntroFirstTurn() {
        StartMap(s => { });
        // The intro pauses the game and shows no cards until the dice step.
        Assert.True(GM.paused && Shows("TutorialText: Ahoy") && !Shows("Card0"));
        Player.Wait(.3f);
        Player.Click("DiceButton");
        TapLines();
        Assert.True(GM.paused);
        AssertShows("DiceButton", "TutorialText: Take these", "Card0: Rope", "Card1: Salted Beef", "Card2: Take the Wheel");
        TapLines(4);
        AssertShows("TutorialText: The boss is", "TutorialArrow: ^ BossDistanceText");
        Player.Click("DiceButton");
        // Steps at most 300 frames while waiting for the next line, so a stalled tutorial fails
        // instead of hanging.
        for (int i = 0; i < 300 && !Shows("TutorialText: After"); i++) {
            Player.Step();
        }
        TapLines(2);
        AssertShows("TutorialText: Play a movement");
        Player.Click("Card2");
        Assert.False(Shows("TutorialText"));
        Player.Wait(1);
        AssertShows("TutorialText: The ship moves on.");
        Assert.True(GM.SG.GetEvent("Tutorial.Map.Intro"));
        TapLines();
        Assert.True(GM.SG.GetEvent("Tutorial.Map.Move"));
    }

    [Fact]
    public void IntroPastItsCardsStaysSeenAfterClose() {
        StartMap(s => { });
        Player.Click("DiceButton");
        TapLines();
        AssertShows("TutorialText: Take these");
        // Closing right after the cards are granted and relaunching from the persisted data must
        // neither repeat the intro nor lose the three cards.
        Player.Close();
        Game.Start("Map", null, Application.persistentDataPath);
        Player.Wait(1);
        Assert.False(Shows("TutorialText"));
        Assert.Equal(new[] { "Cards/Rope", "Cards/SaltedBeef", "Cards/TakeTheWheel" }, GM.SG.mapCards);
    }

    /// <summary>
    /// Skipping through the debug setting and having seen the intro before must both give no pause,
    /// no tutorial text and no cards.
    /// </summary>
    [Theory, InlineData(1), InlineData(0)]
    public void TutorialsShowOnceAndNotWhenSkipped(int skip) {
        StartMap(s => {
            PlayerPrefs.SetInt("DebugSkipTutorials", skip);
            s.SetEvent("Tutorial.Map.Intro", skip == 0);
        });
        AssertShows("DiceButton");
        Assert.False(GM.paused || Shows("TutorialText"));
        Assert.Empty(GM.SG.mapCards);
    }

    [Fact]
    public void BattleTutorialEvents() {
        StartBattle();
        TapLines(2);
        // Each arrow phase hides the text until its event fires, and the event removes the arrow.
        Assert.True(Shows("TutorialArrow: ^ Jeff") && !Shows("TutorialText"));
        Event_JeffSelect();
        AssertShows("Jeff_Basic_UI", "TutorialText: Select Jeff.");
        Assert.False(Shows("TutorialArrow"));
        TapLines(3);
        Assert.True(Shows("TutorialArrow: ^ BattleTile_2_3") && !Shows("TutorialText"));
        Event_JeffMove();
        TapLines(2);
        Assert.True(Shows("TutorialArrow: ^ Jeff_Basic_UI") && !Shows("TutorialText"));
        Event_JeffSkillSelect();
        TapLines();
        AssertShows("TutorialText: Choose his skill", "TutorialArrow: v BattleTile_4_3");
        Event_JeffAttack();
        AssertShows("TutorialText: Well done!");
        TapLines();
        Player.Wait(.3f);
        Assert.True(GM.SG.GetEvent("Tutorial.Battle.RollResult"));
        Assert.False(GM.paused || Shows("TutorialText"));
    }

    [Fact]
    public void UnawaitedEventsDoNothing() {
        StartBattle();
        Action[] events = {
            Event_JeffSelect, Event_JeffMove, Event_JeffSkillSelect, Event_JeffAttack,
            Event_ClickDice, Event_PlayMapCard, Event_FinishMove
        };
        // Fires every event before any tap, then fires all but Event_JeffSelect after one tapped
        // line. Neither round may change the screen.
        for (int i = 0; i < 2; i++) {
            var before = Player.Screen();
            foreach (Action fire in events.Skip(i)) {
                fire();
            }
            Player.Step();
            Assert.Equal(before, Player.Screen());
            TapLines();
        }
    }
}
